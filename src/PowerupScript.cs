/*
 * On contact with the Player-tagged object it spawns sparkPrefab, plays a sound on that object,
 * calls DoPowerUpThings and destroys itself.
 */
using UnityEngine;

[System.Serializable]
public class PowerupScript : MonoBehaviour {
	
	public AudioClip pickUpSound;
	public Transform sparkPrefab;
	
	public virtual void Start () {
	
	}
	
	public virtual void Update () {
	
	}
	
	public virtual void OnTriggerEnter(Collider other) {
		if (other.gameObject.tag == "Player")
		{
			Instantiate(sparkPrefab, transform.position, Quaternion.identity);
			
			other.audio.PlayOneShot(pickUpSound);
			
			DoPowerUpThings(other.gameObject);
			
			Destroy(this.gameObject);
		}
	}
	
	/// <summary>
	/// Empty here, so pickup has no further effect.
	/// </summary>
	public virtual void DoPowerUpThings(GameObject spaceship) {
	}
}
