/*
 * Shows each player ship as locked or unlocked at scene start, using PlayerPrefs flags keyed by
 * each ship's spaceShipNumber. Start first unlocks ship 1. It then reads the unlocked flag of
 * every Player-tagged object and sets its material and its unlocked field to match. When a
 * fresh-unlock flag is set, the flag is cleared at once and a coroutine shows the locked material,
 * waits 0.4 s, spawns an effect and swaps in the unlocked material. Only the first ship revealed
 * in a pass plays the sound.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class spaceShipManager : MonoBehaviour
{	
	public Material lockedMaterial;
	public Transform unlockedEffect;
	public AudioClip unlockedSound;
	
	private UnityScript.Lang.Array Spaceships;
	// Use this for initialization
	
	public virtual void  Start ()
	{
		// Ship 1 is written as unlocked on every start.
		SetUnlocked(1, 1);
	
		var playSound = true;
		Spaceships = GameObject.FindGameObjectsWithTag("Player");
		
		foreach (GameObject go in Spaceships) {
			var shipnum = ((satelite_stripped)(go.GetComponent(typeof(satelite_stripped)))).spaceShipNumber;
			var ssMesh = go.transform.Find("spaceship_z_rotator/spaceship_mesh").gameObject;
			
			if (GetUnlocked(shipnum) == 1) {
				if (GetFreshUnlocked(shipnum) == 1) {
					SetFreshUnlocked(shipnum, 0);
					StartCoroutine(FreshUnlocked(go.transform.position, ssMesh, ((satelite_stripped)(go.GetComponent(typeof(satelite_stripped)))).unlockedMaterial, playSound));
					// Later fresh reveals in this loop stay silent.
					playSound = false;
				} else {
					ssMesh.renderer.material = ((satelite_stripped)(go.GetComponent(typeof(satelite_stripped)))).unlockedMaterial;
				}
				((satelite_stripped)(go.GetComponent(typeof(satelite_stripped)))).unlocked = true;
			} else {
				ssMesh.renderer.material = lockedMaterial;
				((satelite_stripped)(go.GetComponent(typeof(satelite_stripped)))).unlocked = false;
			}
		}
	}
	
	public virtual IEnumerator  FreshUnlocked ( Vector3 pos, GameObject ssMesh, Material mat, bool playSound  )
	{
		ssMesh.renderer.material = lockedMaterial;
		yield return new WaitForSeconds(0.4f) ;
		Instantiate(unlockedEffect, pos, Quaternion.identity);
		ssMesh.renderer.material = mat;
		if (playSound) audio.PlayOneShot(unlockedSound);
	}
	
	// Update is called once per frame
	public virtual void  Update ()
	{
	
	}
	
	// unlock accessors
	public virtual int  GetUnlocked ( int ssnum  )
	{
		// For example, ship 3 uses the key unlocked3; a missing key is stored as 0, which counts
		// as locked.
		var key = "unlocked" + ssnum;
		if (!PlayerPrefs.HasKey(key)) {
			PlayerPrefs.SetInt (key, 0);
		}
		
		return PlayerPrefs.GetInt (key);
	}	

	public virtual int  GetFreshUnlocked ( int ssnum  )
	{
		var key = "freshunlocked" + ssnum;
		if (!PlayerPrefs.HasKey(key)) {
			PlayerPrefs.SetInt (key, 0);
		}
		
		return PlayerPrefs.GetInt (key);
	}	
		
	public virtual void  SetUnlocked ( int ssnum, int val  )
	{
		var key = "unlocked" + ssnum;
		PlayerPrefs.SetInt (key, val);
	}
	
	public virtual void  SetFreshUnlocked ( int ssnum, int val  )
	{
		var key = "freshunlocked" + ssnum;
		PlayerPrefs.SetInt (key, val);
	}		
}
