using UnityEngine;
using System.Collections;

[System.Serializable]
public class HighscoresScript : MonoBehaviour {
	public GUIText yournameText;
	public GUIText highscoresText;
	
	public float relScoreTextSize = 0.06f;
	
	string myNameString = "anonymous";
	public GUIStyle customGuiStyle;
	string secretKey = "YOUR_SECRET_KEY";
	
	public string addScoreUrl = "http://highscores.example/addscore.php?";
	public string highscoreUrl = "http://highscores.example/display.php";

	public virtual void Start () {
		// score text is size dependent
		yournameText.fontSize = (int)(relScoreTextSize * Screen.width);
		highscoresText.fontSize = (int)(relScoreTextSize * Screen.width);
		customGuiStyle.fontSize = (int)(relScoreTextSize * Screen.width);
		
		StartCoroutine(getScores());

		if (!PlayerPrefs.HasKey("Name"))
			PlayerPrefs.SetString("Name", "anonymous");
		myNameString = PlayerPrefs.GetString("Name");
	}
	
	public virtual void Update () {
		if (Input.anyKey) {
			Vector2 touchPosition = Vector2.zero;

			// Only a touch in the Began phase sets the position. Without one it stays zero and the
			// ray is cast from the screen corner.
			for(int i=0;i<Input.touchCount;i++){
				if(Input.GetTouch(i).phase == TouchPhase.Began || Input.GetTouch(i).phase == TouchPhase.Moved || Input.GetTouch(i).phase == TouchPhase.Stationary){
					if(Input.GetTouch(i).phase == TouchPhase.Began) 
						touchPosition = Input.GetTouch(i).position;
				}
			}
			
			Ray ray = Camera.main.ScreenPointToRay(new Vector3(touchPosition.x, touchPosition.y, 0));
			RaycastHit hit;
			if (Physics.Raycast(ray, out hit))
			{
				// The back button is identified by its object name.
				if (hit.collider.gameObject.name == "backbtn")
					Application.LoadLevel(1);
			}
		}
	}
	
	public virtual void OnGUI() {
		//we need a nice color for the cursor
		GUI.skin.settings.cursorColor = new Color(0.32f, 0.34f, 0.63f);

		string nameHolder = myNameString;
		// The name is limited to 9 characters.
		myNameString = GUI.TextField(new Rect(0.5f*Screen.width, 0.12f*Screen.height, 0.5f*Screen.width, 0.2f*Screen.width), myNameString, 9, customGuiStyle);
		
		// save the new name if the user has changed the name
		if (nameHolder != myNameString)
			PlayerPrefs.SetString("Name", myNameString);
	}
	
	public virtual int GetHighscore()
	{
		if (!PlayerPrefs.HasKey("Highscore"))
			PlayerPrefs.SetInt("Highscore", 0);
		return PlayerPrefs.GetInt("Highscore");
	}
	
	/// <summary>
	/// Static, so a MonoBehaviour must run it through StartCoroutine.
	/// </summary>
	public static IEnumerator postScore(string playerName, int score) {
		
		string secretKey = "YOUR_SECRET_KEY"; // Edit this value and make sure it's the same as the one stored on the server
		string addScoreUrl = "http://highscores.example/addscore.php?"; //be sure to add a ? to your url
		
		// The server must hash the same string: name, score as decimal text, then the key, in that
		// order.
		string hash = md5functions.Md5Sum(playerName + score + secretKey);

	    // The name is escaped because it is free text typed by the player.
	    string highscore_url = addScoreUrl + "name=" + WWW.EscapeURL(playerName) + "&score=" + score + "&hash=" + hash;
	
		// Post the URL to the site and create a download object to get the result.
		WWW hs_post = new WWW(highscore_url);
		yield return hs_post; // Wait until the download is done
		if (!string.IsNullOrEmpty(hs_post.error)) {
			print("There was an error posting the high score: " + hs_post.error);
		}
	}
	
	public virtual IEnumerator getScores() {
		
		highscoresText.text = "Loading Scores";
		WWW hs_get = new WWW(highscoreUrl);
		yield return hs_get;
		if (!string.IsNullOrEmpty(hs_get.error)) {
			print("There was an error getting the high score: " + hs_get.error);
		}
		else {
	    	// The response text is shown exactly as the server sends it.
	    	highscoresText.text = hs_get.text;
		}
	}
}
