/*
 * Flies a player ship through planet gravity. Start measures the left and right screen edges and
 * finds the child rotator and mesh, which InitGame then needs for its pivot lookups. InitGame
 * gives this transform to the level generator, records the planets and start positions, and sets
 * levelStarted. After that, each physics step adds up gravity, sets a climbing force, adds
 * sideways thrust, tilts the mesh, moves the camera up with the ship and bounces off screen edges.
 * A hard enough collision calls explode and death, which save scores to PlayerPrefs and reload the
 * scene.
 */
using UnityEngine;
using System.Collections;
[System.Serializable]
public class satelite_stripped : MonoBehaviour
{
	// Ship forces
	public float Fconst = 0.1f;
	/// <summary>
	/// Scales an extra upward force that fades linearly to zero as vertical speed reaches vmax.
	/// </summary>
	public int Facc;

	// maxspeed
	public int vmax = 20;

	// Total force 
	public Vector3 netForce = Vector3.zero;
	
	//Gravity strength
	public float gravityStrength = 5;
	/// <summary>
	/// Exponent on the squared distance in the gravity sum, so 1 gives inverse-square falloff and
	/// 0.5 gives inverse-distance.
	/// </summary>
	public float gravityPower = 1;
	
	/// <summary>
	/// FixedUpdate does nothing until InitGame sets this, and death clears it again.
	/// </summary>
	public bool levelStarted = false;
	
	private GameObject levelGenerator;
	private bool giftizMissionCompleted = false;
	private float giftizMissionScore = 300;
	
	public Transform explosionPrefab;
	public Transform deathExplosionPrefab;
	
	/// <summary>
	/// Height climbed since InitGame, recomputed each physics step; death uses it as the score.
	/// </summary>
	public float dte = 0;
	
	/// <summary>
	/// Planets are collected once in InitGame, and only these are included in the gravity sum.
	/// </summary>
	public UnityScript.Lang.Array gos;
	
	public AudioClip thrustStartSound;
	public AudioClip thrustLoopSound;
	public AudioClip explosionSound;
	public AudioClip smallBumpSound;
	
	/// <summary>
	/// Chooses the tilt style in FixedUpdate; spaceShipManager also reads it to key this ship's
	/// unlock flags.
	/// </summary>
	public int spaceShipNumber;
	
	public Material unlockedMaterial;
	public bool unlocked;
	
	public Material shieldMaterial;
	


	//	Spaceship meshparent
	
	private Transform spaceshipmesh;
	private Transform spaceshipzrotator;
	private Transform spaceshipmeshpivot;
	private Transform spaceshipzrotatorpivot;
	

	
	private Vector3 initialCameraPosition;
	private Vector3 initialPosition;
	
	public float minDeathSpeed = 5;
	
	public float drivingforce = 8;
	public float forceMultiplier = 2;
	
	public ParticleSystem fireEffect1;
	public ParticleSystem fireEffect2;
	public ParticleSystem fireEffect3;
	
	public GameObject thrustLoopAudio;
	
	/// <summary>
	/// Per-step retention factor for the thrust loop volume: 0 jumps straight to full or silent,
	/// while 0.9 rises from 0 to 0.1, then 0.19, and so on.
	/// </summary>
	public float thrustFade = 0.0f;
	
	/// <summary>
	/// Velocity sampled on the previous step; the difference from the new sample drives the mesh
	/// tilt.
	/// </summary>
	Vector3 displocal = Vector3.up;
	Vector3 olddisplocal;

	/// <summary>
	/// Signed sideways thrust: the sign sets the direction and the size scales the engine force.
	/// </summary>
	public float thrusting = 0.0f;
	
	private float leftScreenEdge;
	private float rightScreenEdge;
	private bool canBounce = true;
	
	public GameObject inputHandlerObject;
	
	public bool pickedUpPowerup = false;
	
	public float thrustParticleEmissionRate = 5;
			
	// Use this for initialization
	public virtual void  Start ()
	{
		// get screenedges
		Vector3 screenMin = Camera.main.ScreenToWorldPoint(new Vector3(0, 0.3f*Screen.height, transform.position.z - Camera.main.transform.position.z));
		// Edges are sampled at 30% of screen height at the ship's depth, then pulled 0.3 units
		// inward so the bounce happens while the ship is still visible.
		leftScreenEdge = screenMin.x + 0.3F;
		Vector3 screenMax = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, 0.3f*Screen.height, transform.position.z - Camera.main.transform.position.z));
		rightScreenEdge = screenMax.x - 0.3F;

		// Found by exact child name; InitGame and FixedUpdate dereference these.
		spaceshipzrotator = transform.Find("spaceship_z_rotator");
		spaceshipmesh = spaceshipzrotator.transform.Find("spaceship_mesh");
		
		// turn off fire stuff
		fireEffect1.emissionRate = 0 ;
		// Engines start silent, and FixedUpdate turns emission back on only on steps with thrust.
		fireEffect2.emissionRate = 0 ;
		fireEffect3.emissionRate = 0 ;
	}
	
	public virtual void  InitGame ()
	{
		// Only the first object tagged LevelGenerator is used, and it gets this transform before
		// its own InitGame runs.
		GameObject[] levelGenerators = GameObject.FindGameObjectsWithTag("LevelGenerator");
		
		((GenerateRandomtrack)levelGenerators[0].GetComponent(typeof(GenerateRandomtrack))).spaceshipTransform = transform;
		((GenerateRandomtrack)levelGenerators[0].GetComponent(typeof(GenerateRandomtrack))).InitGame();
	
		// Turns on physics response; death sets the body kinematic again.
		rigidbody.isKinematic = false;
		
		// These are the reference points for camera tracking and for the dte score.
		initialCameraPosition = Camera.main.transform.position;
		initialPosition = transform.position;
		spaceshipzrotatorpivot = spaceshipzrotator.transform.Find("spaceship_z_rotator_pivotpoint");
		spaceshipmeshpivot = spaceshipmesh.transform.Find("spaceship_mesh_pivotpoint");
		
		//  store all planet locations
		gos = GameObject.FindGameObjectsWithTag("Planet");
	
		// Plays a one-shot start sound and then a looping thrust sound, whose volume FixedUpdate
		// fades.
		audio.PlayOneShot(thrustStartSound);
		thrustLoopAudio.audio.clip = thrustLoopSound;
		thrustLoopAudio.audio.loop = true;
		thrustLoopAudio.audio.Play();
		
		levelStarted = true;
	}
		
	// FixedUpdate is called when the Spaceship is controlled
    public virtual void  FixedUpdate ()
    {
		// Emission is reset on every step and turned back on below only while thrusting.
		if (levelStarted) {
			fireEffect1.emissionRate = 0 ;
			fireEffect2.emissionRate = 0 ;
			fireEffect3.emissionRate = 0 ;
		
			// Get the net force
			netForce = Vector3.zero;	
			
			Vector3 dir = Vector3.zero;
					
			// Compute Gravitation from planets
			foreach (GameObject planet in gos) {
				dir = (planet.transform.position - transform.position);
				// Pull is the planet's mass over the squared distance raised to gravityPower; for
				// example, mass 10 at distance 2 with power 1 gives 10/4 = 2.5 toward the planet.
				netForce += (planet.rigidbody.mass/Mathf.Pow(dir.sqrMagnitude, gravityPower))*dir.normalized;
			}
			
			olddisplocal = displocal;
			// Because displocal starts as Vector3.up, the first step's change is measured from
			// that value.
			displocal = rigidbody.velocity;
			
			Vector3 deltadisplocal = displocal-olddisplocal;
			float zangle = 0;
			var zangleaxis = displocal.normalized;
			
			// Ships 1 and 3 tilt by the size of the velocity change, ship 7 keeps a fixed axis
			// with no tilt, and the others tilt against the sideways change, so a change of 2 in x
			// gives -1.
			if (spaceShipNumber == 1) {
				zangle = deltadisplocal.magnitude;
			} else if (spaceShipNumber == 7) {
				zangle = 0;
				zangleaxis = Vector3.forward;
			} else if (spaceShipNumber == 3) {
				zangle = deltadisplocal.magnitude;
			} else {
				zangle = -0.5f*deltadisplocal.x;
			}
			
			// Turns the rotator so its up axis follows the direction of travel.
			spaceshipzrotator.rotation = Quaternion.LookRotation (Vector3.forward, zangleaxis);
			
			// The tilt is added to the mesh on every step, 10 degrees per unit of zangle, about
			// the mesh pivot.
			spaceshipmesh.RotateAround(spaceshipmeshpivot.position, spaceshipmeshpivot.up, 10*zangle);

			// Gravity is scaled by gravityStrength and the ship's mass; the next line then
			// replaces its vertical part, so planets pull only in x and z. With Fconst 0.1, Facc
			// 10, vmax 20 and a vertical speed of 10, the upward force is 0.1 + 10*0.5 = 5.1, and
			// at 20 or faster it is only Fconst.
			netForce = gravityStrength*rigidbody.mass*netForce;

			// Add force of vertical arrows
			netForce.y = Fconst + Facc*Mathf.Max(0, 1-rigidbody.velocity.y/vmax);
				

			// Add engines
			if (thrusting != 0) {

				// Engine force grows with climbing speed once forceMultiplier*vy passes
				// drivingforce; with the defaults, 2*6 = 12 beats 8.
				float force = Mathf.Max(drivingforce, forceMultiplier*rigidbody.velocity.y);
				netForce += new Vector3(force*thrusting, 0,0);
				
				fireEffect1.emissionRate = thrustParticleEmissionRate;
				fireEffect2.emissionRate = thrustParticleEmissionRate;
				fireEffect3.emissionRate = thrustParticleEmissionRate;
				
				// Eases the loop volume toward 1 while thrusting; the else branch eases it toward
				// 0.
				thrustLoopAudio.audio.volume = thrustFade*thrustLoopAudio.audio.volume + (1 - thrustFade);
			} else {
				thrustLoopAudio.audio.volume = thrustFade*thrustLoopAudio.audio.volume;
			}
			
			rigidbody.AddForce (netForce);
					
			// Update the camera position based on the spaceship position
			var displ = transform.position - initialPosition;
			// The camera follows only the ship's vertical movement and keeps its starting x and z.
			Camera.main.transform.position = initialCameraPosition + new Vector3(0, displ.y, 0);
			
			// screenbounds check
			if (transform.position.x > rightScreenEdge && canBounce) {
				// At the right edge: play the bump, cut thrust briefly, and block further bounces
				// for 0.2 s so the ship can move back inside.
				audio.PlayOneShot(smallBumpSound);
				Vector3 velocity = rigidbody.velocity;
				// Abs makes the rebound point inward at 70% speed even if the ship was already
				// moving back.
				velocity.x = -0.7f*Mathf.Abs(velocity.x); // bounce
				rigidbody.velocity = velocity;
				StartCoroutine(((inputHandler)(inputHandlerObject.GetComponent(typeof(inputHandler)))).TurnOffThrust(0.1f));
				StartCoroutine(TurnOffBounce(0.2f));
			} if (transform.position.x < leftScreenEdge && canBounce) {
				audio.PlayOneShot(smallBumpSound);
				Vector3 velocity = rigidbody.velocity;
				velocity.x = 0.7f*Mathf.Abs (velocity.x); // bounce
				rigidbody.velocity = velocity;
				StartCoroutine(((inputHandler)(inputHandlerObject.GetComponent(typeof(inputHandler)))).TurnOffThrust(0.1f));
				StartCoroutine(TurnOffBounce(0.2f));
			}
			
			// The score is the height gained relative to the start position.
			dte = transform.position.y - initialPosition.y;
		}
    }
    
    // Keys are read once a frame, which FixedUpdate may skip
    public virtual void  Update ()
    {
		if( Input.GetKeyDown( KeyCode.Escape ) ){
			Application.Quit();
		}
		if( Input.GetKeyDown( KeyCode.Menu) ){
			Application.Quit ();
		}
    }
    
    public virtual IEnumerator  TurnOffBounce (float turnOffTime )
    {
		 	// Bounces stay disabled while the wait runs.
		 	canBounce = false;
       yield return new WaitForSeconds (turnOffTime) ;
       canBounce = true;
    }

    // called when showing explosion prefab in death sequence
    public virtual void  explode (Vector3 deathCollisionDir )
    {
		// Spawned one unit along negative z from the ship.
		Instantiate(deathExplosionPrefab, transform.position-Vector3.forward, transform.rotation);
		audio.PlayOneShot(explosionSound);
		
		// Mutes the thrust loop right away.
		thrustLoopAudio.audio.volume = 0;

    }

	// called when ship is dead, switches level
    public virtual IEnumerator  death (Vector3 deathCollisionDir )
    {
		// high scores
		if (dte > GetHighscore()) {
			// Set highscore
			SetHighscore((int)dte);
			
			// Gives players with no stored name the name anonymous before posting.
			if (!PlayerPrefs.HasKey("Name")) {
					PlayerPrefs.SetString ("Name", "anonymous");
			}
			
			// The local score is truncated but the posted one is rounded, so dte 12.6 saves 12 and
			// posts 13.
			StartCoroutine(HighscoresScript.postScore(PlayerPrefs.GetString("Name"), Mathf.RoundToInt(dte)));
		} 
		
		// set lastscore
		SetLastscore((int)dte);

	
		// Hides the mesh and freezes the body while the explosion plays.
		spaceshipmesh.gameObject.renderer.enabled = false;
		rigidbody.isKinematic = true;
		
		// Stops FixedUpdate; this runs before the first yield, so it happens during the collision
		// call.
		levelStarted = false;
		
		// After one second the current scene reloads, which resets all of this state.
		yield return new WaitForSeconds( 1);
		
		// change level
		Application.LoadLevel(Application.loadedLevel);
    }

    public virtual void  OnCollisionEnter ( Collision collision )
    {
		var contact = collision.contacts[0];
		// Only the first contact is used, and speed is measured along its normal.
		var impactSpeed = Vector3.Dot(collision.relativeVelocity, contact.normal);
		
		// Below 2 the hit is ignored; above minDeathSpeed it is fatal; between the two it makes a
		// bump.
		if (impactSpeed > 2) {

        	// Aligns the effect's up axis with the surface normal.
        	var rot = Quaternion.FromToRotation(Vector3.up, contact.normal);
        	Instantiate(explosionPrefab, transform.position, rot);
        	
        	//Stop collision physics on spaceship
        	if (impactSpeed > minDeathSpeed) {
				// Cuts input thrust for a second and zeroes local thrust so no engine force or
				// flame appears during death.
				StartCoroutine(((inputHandler)(inputHandlerObject.GetComponent(typeof(inputHandler)))).TurnOffThrust(1));
				thrusting = 0;
				fireEffect1.emissionRate = 0 ;
				fireEffect2.emissionRate = 0 ;
				fireEffect3.emissionRate = 0 ;
				
				explode(contact.normal);
				StartCoroutine(death(contact.normal));
			} else {
			
				audio.PlayOneShot(smallBumpSound);
			}
		}
    }
  
	// return highscore
 	public virtual int  GetHighscore ()
 	{
		// Creates the key with 0 on first read, so a first score above 0 becomes the highscore.
		if (!PlayerPrefs.HasKey("Highscore")) {
			PlayerPrefs.SetInt ("Highscore", 0);
		}
		
		return PlayerPrefs.GetInt ("Highscore");
	}
		
	public virtual void  SetHighscore ( int scoreValue  )
	{
		PlayerPrefs.SetInt ("Highscore", scoreValue);
	}
	
	// return lastscore
 	public virtual int  GetLastscore ()
 	{
		if (!PlayerPrefs.HasKey("Lastscore")) {
			PlayerPrefs.SetInt ("Lastscore", 0);
		}
		
		return PlayerPrefs.GetInt ("Lastscore");
	}
		
	public virtual void  SetLastscore ( int scoreValue  )
	{
		PlayerPrefs.SetInt ("Lastscore", scoreValue);
	}	
}
