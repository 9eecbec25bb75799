/*
 * Builds an endless vertical track while the ship's satelite_stripped component reports that the
 * level has started. Each time that component's dte passes the next multiple of blockHeight, one
 * planet is spawned a fixed distance above it, and powerups and still-locked unlock items are
 * placed between planets. Spawned planets go into that component's gos list, which is capped at
 * three, so the oldest planet instance is destroyed. Start must run first to size the texts and
 * drop unlock items whose spaceship is already unlocked. Scores and unlock flags come from
 * PlayerPrefs, with zero as the default.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class GenerateRandomtrack : MonoBehaviour {

	public GameObject[] planet;
	public Transform spaceshipTransform;
	public float minsize = 1.5f;
	public float maxsize = 2.5f;
	
	public Rigidbody spaceshipRigidbody;
	
	public int numberOfPlanets;
	public float upDist = 25;
	public float maxsideDist = 7;
	public float blockHeight = 10;
	public UnityScript.Lang.Array Planets = new UnityScript.Lang.Array();
	
	public GUIText dteText;
	public GUIText hsText;
	public GUIText hsTextText;
	public GUIText lsText;
	public GUIText lsTextText;
	
	public bool alternateLeftRight = true;
	
	public float relScoreTextSize = 0.06f;
	public float relDteTextSize = 0.6f;
	
	// stuff for powerups
	public Transform[] Powerups;
	int powerupsNum;
	
	/// <summary>
	/// Number of blocks between powerup spawns; after each spawn it grows by
	/// blocksPerPowerupIncrease up to maxBlocksPerPowerup, so the defaults give 2, 12, 22, 32, 42,
	/// 50.
	/// </summary>
	public int blocksPerPowerup = 2;
	public int blocksPerPowerupIncrease = 10;
	public int maxBlocksPerPowerup = 50;
	int blockCounter = 1;
	/// <summary>
	/// Index into Powerups, wrapped to 0 after the last entry so spawns repeat the array in order.
	/// </summary>
	int currentPowerUp;
	
	// extra stuff for unlocks
	public Transform[] Unlocks;
	/// <summary>
	/// Start rebuilds this and Unlocks together from the still-locked entries, so their indexes
	/// stay paired; UnlockSpaceshipNum is only read before that and is not filtered.
	/// </summary>
	public int[] UnlocksBlockNum;
	public int[] UnlockSpaceshipNum;
	int unlocksNum;
	
	float G;
	
	float chanceOnInterstitial = 0.2f;
	float minimumScoreForInterstitial = 100;
	
	bool levelStarted;
	
	/// <summary>
	/// Index of the next block to fill; block n is generated once dte exceeds n*blockHeight.
	/// </summary>
	int currentBlock;
	/// <summary>
	/// Either 0 or 1, flipped after each planet when alternateLeftRight is set.
	/// </summary>
	int lr;
	
	public virtual void Start () {
		InitGame();
		
		numberOfPlanets = planet.Length;
		
		hsText.text = GetHighscore().ToString();
		lsText.text = GetLastscore().ToString();
		
		// score text is size dependent
		hsTextText.fontSize = (int)(relScoreTextSize * Screen.width);
		hsText.fontSize = (int)(relScoreTextSize * Screen.width);
		lsTextText.fontSize = (int)(relScoreTextSize * Screen.width);
		lsText.fontSize = (int)(relScoreTextSize * Screen.width);
		
		// distance to end is size dependent
		dteText.fontSize = (int)(relDteTextSize * Screen.width);
		
		float coin = Random.value;
		
		powerupsNum = Powerups.Length;
		
		UnityScript.Lang.Array lockedUnlocks = new UnityScript.Lang.Array();
		UnityScript.Lang.Array lockedUnlockBlocks = new UnityScript.Lang.Array();
		
		unlocksNum = Unlocks.Length;
		for (int i = 0; i < unlocksNum; i ++){
			// An entry stays only if its ship flag is not 1; a missing key reads as 0, so every
			// entry is kept on a first run.
			if (GetUnlocked(UnlockSpaceshipNum[i]) != 1)
			{
				lockedUnlocks.Push(Unlocks[i]);
				lockedUnlockBlocks.Push(UnlocksBlockNum[i]);
			}
		}
		Unlocks = lockedUnlocks.ToBuiltin (typeof(Transform)) as Transform[];
		UnlocksBlockNum = lockedUnlockBlocks.ToBuiltin(typeof(int)) as int[];
		unlocksNum = Unlocks.Length;
	}
	
	public virtual void InitGame () {
		spaceshipRigidbody = spaceshipTransform.rigidbody;
		G = (spaceshipTransform.GetComponent(typeof(satelite_stripped)) as satelite_stripped).gravityStrength;
	}
	
	public virtual void Update () {
		if ((spaceshipTransform.GetComponent(typeof(satelite_stripped)) as satelite_stripped).levelStarted) // the game has started
		{
			if (!levelStarted)
			{
				StartCoroutine(FadeOutHighScore());
				StartCoroutine(FadeInScore());
				levelStarted = true;
			}
			
			// Only one block is generated per frame because currentBlock rises by one below; a
			// large jump in dte is caught up over the following frames.
			if ((spaceshipTransform.GetComponent(typeof(satelite_stripped)) as satelite_stripped).dte > currentBlock*blockHeight)
			{
				// Mass is uniform in [minsize, maxsize), 1.5 to 2.5 by default; NewPlanet also
				// derives the scale from it.
				float pM = Random.value*(maxsize-minsize) + minsize;
				
				float lr_rand = 0;
				if (alternateLeftRight)
				{
					// With lr 0 this gives [0,1), the right side; with lr 1 it gives [-1,0), the
					// left side. For example, a value of 0.4 with lr 1 gives -0.6, and times
					// maxsideDist 7 that is x = -4.2.
					lr_rand = Random.value-lr;
					lr = 1-lr;
				}
				else
					lr_rand = Random.value*2-1;
				
				float randomX = lr_rand * maxsideDist;
				
				// For block 3 with the defaults, 3*10+25 = 55, lowered by up to 2, so y lies in
				// (53, 55].
				Vector3 pPos = new Vector3(randomX, currentBlock*blockHeight+upDist - 2*Random.value, 0);
				
				NewPlanet(pM, pPos);
				
				// every few blocks, instantiate a powerup
				if ((!(spaceshipTransform.GetComponent(typeof(satelite_stripped)) as satelite_stripped).pickedUpPowerup) && (blockCounter == blocksPerPowerup))
				{
					// Skipped while a powerup is active. It is placed half a block below this
					// planet, minus one more unit: block 3 gives 55-5-1 = 49.
					float offsetHeight = currentBlock*blockHeight+upDist - 0.5f*blockHeight - 1;
					Instantiate(Powerups[currentPowerUp], new Vector3(0, offsetHeight, 0), Quaternion.identity);
					currentPowerUp ++;
					
					if (currentPowerUp > powerupsNum-1)
						currentPowerUp = 0;
					
					// increase the frequency of powerups
					if (blocksPerPowerup < maxBlocksPerPowerup)
					{
						// Once the cap is reached this branch is skipped, and the counter is
						// instead wrapped back to 1 below when it passes blocksPerPowerup.
						blocksPerPowerup = Mathf.Min(blocksPerPowerup + blocksPerPowerupIncrease, maxBlocksPerPowerup);
						blockCounter = 1;
					}
					
					
				}
				// The counter runs from 1 to blocksPerPowerup; a spawn that falls while a powerup
				// is active is dropped, not deferred.
				blockCounter ++;
				// reset the blockcounter
				if (blockCounter > blocksPerPowerup)
					blockCounter = 1;
					
					
				for (int i = 0; i < unlocksNum; i ++)
				{
					// Unlock items use the same between-planet height as powerups.
					if (currentBlock == UnlocksBlockNum[i])
					{
						float offsetHeight = currentBlock*blockHeight+upDist - 0.5f*blockHeight - 1;
							Instantiate(Unlocks[i], new Vector3(0, offsetHeight, 0), Quaternion.identity);	
					}
				}
				
				currentBlock ++;		
			}
			
			dteText.text = Mathf.Floor((spaceshipTransform.GetComponent(typeof(satelite_stripped)) as satelite_stripped).dte).ToString();
		}	
	}
	
	public virtual void NewPlanet(float pM, Vector3 pPos) 
	{

		// randomly choose a planet!
		int ptype = Random.Range(0, numberOfPlanets);
		
		// Random.Range with ints excludes the upper bound, so each index of planet can be chosen.
		GameObject newPlanet = Instantiate(planet[ptype], pPos, Quaternion.identity) as GameObject;
		
		// Each prefab needs a child named Planet with a Rigidbody; rotation and mass go on the
		// child while scale goes on the root.
		Transform newPlanetChild = newPlanet.transform.Find("Planet");
		
		// every planet rotates in some way!
		newPlanetChild.rotation = Quaternion.AngleAxis(Random.Range(0,360), Vector3.up);

		// we need to set the mass of the planet!	
		newPlanetChild.rigidbody.mass = pM;
		// Scale is twice the mass, so pM 2 gives scale 4.
		newPlanet.transform.localScale = 2*pM*Vector3.one;
	
		(spaceshipTransform.GetComponent(typeof(satelite_stripped)) as satelite_stripped).gos.Add(newPlanetChild.gameObject);
		
		// Keeps at most three planets in gos: the oldest entry is removed and its parent, the
		// whole prefab instance, is destroyed.
		if ((spaceshipTransform.GetComponent(typeof(satelite_stripped)) as satelite_stripped).gos.length > 3)
		{
			GameObject go = (spaceshipTransform.GetComponent(typeof(satelite_stripped)) as satelite_stripped).gos.Shift() as GameObject;
			Destroy(go.transform.parent.gameObject);
		}
	}
	
	public virtual IEnumerator FadeOutHighScore()
	{
		Color lsColor = lsText.color;
		lsColor.a = 0;
		lsText.color = lsColor;
		Color lsTextColor = lsTextText.color;
		lsTextColor.a = 0;
		lsTextText.color = lsTextColor;
		float alph1 = 1.0f;
		// Steps alpha down by 0.1 every 0.05 s, reaching about zero after roughly half a second;
		// the last score texts are hidden at once instead.
		while (alph1 >= -0.1f)
		{
			Color hsColor = hsText.color;
			hsColor.a = alph1;
			hsText.color = hsColor;
			Color hsTextColor = hsTextText.color;
			hsTextColor.a = alph1;
			hsTextText.color = hsTextColor;
			yield return new WaitForSeconds(0.05f);
			alph1 -= 0.1f;
		}
	}
	
	public virtual IEnumerator FadeInScore()
	{
		float alph2 = 0.0f;
		while (alph2 <= 1.0f)
		{
			Color dteColor = dteText.color;
			dteColor.a = alph2;
			dteText.color = dteColor;
			yield return new WaitForSeconds(0.05f);
			alph2 += 0.1f;
		}
	}
	
	public virtual int GetHighscore()
	{
		if (!PlayerPrefs.HasKey("Highscore"))
			PlayerPrefs.SetInt("Highscore", 0);
		// A missing key is created as 0, so a first run shows 0.
		return PlayerPrefs.GetInt("Highscore");
	}
	
	public virtual int GetLastscore()
	{
		if (!PlayerPrefs.HasKey("Lastscore"))
			PlayerPrefs.SetInt("Lastscore", 0);
		return PlayerPrefs.GetInt("Lastscore");
	}
	
	public virtual int GetUnlocked(int ssnum)
	{
		// The key is per ship, so ssnum 3 reads unlocked3; a value of 1 means unlocked.
		string unlockstring = "unlocked" + ssnum;
		
		if (!PlayerPrefs.HasKey(unlockstring))
			PlayerPrefs.SetInt(unlockstring, 0);
		return PlayerPrefs.GetInt(unlockstring);
	}
	
}
