/*
 * A brake pickup. When the Player-tagged ship touches it, it hides and plays a sound and effect.
 * It then pushes the ship's velocity downward for brakeLength frames while squashing its height.
 * During that time it sets the ship's pickedUpPowerup flag, which holds back new powerup spawns.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class PowerupBrakeScript : MonoBehaviour {
	
	public AudioClip brakeSound;
	public Vector3 brakePower = 0.1f*Vector3.down;
	public int brakeLength = 30;
	
	public Transform pickupEffect;
	public AudioClip pickUpSound;
	
	bool pickedUp = false;
	
	public virtual void Start () {
	
	}
	
	public virtual void Update () {
		// Removes itself once it is more than 3 units below the camera, unless it was picked up
		// and its coroutine still runs on this object.
		if (Camera.main.transform.position.y - transform.position.y > 3)
		{
			if (!pickedUp)
				Destroy(this.gameObject);
		}
		
	}
	
	public virtual IEnumerator OnTriggerEnter(Collider other) {
		if ((other.gameObject.tag == "Player") && (!pickedUp))
		{
			ToggleVisibility();
			other.audio.PlayOneShot(pickUpSound);
			
			Instantiate(pickupEffect, transform.position, Quaternion.identity);
			
			yield return new WaitForSeconds(0.1f);
			
			StartCoroutine(DoPowerUpThings(other.gameObject));
			pickedUp = true;
		}
	}
	
	public virtual IEnumerator DoPowerUpThings(GameObject spaceship) {
		(spaceship.GetComponent(typeof(satelite_stripped)) as satelite_stripped).pickedUpPowerup = true;
		
		spaceship.audio.PlayOneShot(brakeSound);

		float initY = spaceship.transform.localScale.y;
		for(var i = 0; i < brakeLength; i++) {
			// VelocityChange ignores mass, so 30 frames of 0.1 lower the velocity by 3 units/s in
			// total.
			spaceship.rigidbody.AddForce(brakePower, ForceMode.VelocityChange);
			
			// Height follows a parabola: 1.0 at i 0, 0.9 at i 15, and back near 1.0 at the end.
			float ySize = 0.9f + 0.1f*Mathf.Pow(2f*i/brakeLength-1,2);
			
			Vector3 scale = spaceship.transform.localScale;
			scale.y = initY * ySize;
			spaceship.transform.localScale = scale;
			
			yield return null;
		}
		
		Vector3 finalScale = spaceship.transform.localScale;
		finalScale.y = initY;
		spaceship.transform.localScale = finalScale;
		
		(spaceship.GetComponent(typeof(satelite_stripped)) as satelite_stripped).pickedUpPowerup = false;
		
		Destroy(this.gameObject);
	}
	
	
	public virtual void ToggleVisibility(){
	 foreach (Component rendererObj in gameObject.GetComponentsInChildren(typeof(Renderer))){
	  ((Renderer)rendererObj).enabled = !((Renderer)rendererObj).enabled;
	 }
	}
}
