/*
 * Component whose DrawBannerAd only prints a fixed test message.
 */
using UnityEngine;

[System.Serializable]
public class testfunction : MonoBehaviour
{
	public virtual void  Start (){}
	public virtual void  Update (){}
	
	public virtual void  DrawBannerAd (){
		print("test js");
	}
}
