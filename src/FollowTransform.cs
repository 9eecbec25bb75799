/*
 * Each frame copies the target's position onto this object, and also its forward direction when
 * faceForward is set.
 */
using UnityEngine;

[System.Serializable]
public class FollowTransform : MonoBehaviour {

	public bool faceForward = false;
	public Transform targetTransform;
	Transform thisTransform;
	
	public virtual void  Start (){
		thisTransform = transform;
	}
	
	public virtual void  Update (){
		thisTransform.position = targetTransform.position;
		if (faceForward) {
			thisTransform.forward = targetTransform.forward;
		}
	}
}
