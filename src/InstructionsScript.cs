/*
 * Any key press loads the scene at build index 1.
 */
using UnityEngine;

[System.Serializable]
public class InstructionsScript : MonoBehaviour {
	public virtual void Start () {
	
	}
	
	public virtual void Update () {
		if (Input.anyKey) {
			Application.LoadLevel(1);
		}
	}
}
