/*
 * Tests the screens away from the track: the MD5 helper, the score post, the highscores screen
 * (level 2) with its name field and back touch, the error path, the instructions screen (level 0)
 * and the banner ad stub. Each test drives the scene through GameTest helpers and checks label
 * text, prefs, the loaded level, console output or the requests the proxy saw.
 */
using System.Collections;
using UnityEngine;
using Xunit;

public class ScreenTests : GameTest
{
	[Fact]
	public void Md5SumIsTheLowercaseHexHash()
	{
		Assert.Equal("9e107d9d372bb6826bd81d3542a419d6", md5functions.Md5Sum("The quick brown fox jumps over the lazy dog"));
	}

	[Fact]
	public void PostScoreSendsNameScoreAndHash()
	{
		using Server server = new Server("200 OK", "");
		IEnumerator post = HighscoresScript.postScore("bob", 42);
		// Steps the coroutine by hand to its end with no scene running it, so the request has been
		// sent by the time the loop stops.
		while (post.MoveNext()) { }
		Assert.Equal("GET http://highscores.example/addscore.php?name=bob&score=42&hash=bae9d0fad35a16275149ca1c06f1784a HTTP/1.1", Assert.Single(server.requests));
	}

	[Fact]
	public void HighscoresScreenListsScoresKeepsANineCharacterNameAndGoesBack()
	{
		using Server server = new Server("200 OK", "bob 50\n");
		Load(2, "wait 1");
		Assert.Equal("Loading Scores", Text("highscoresText"));
		// Nine backspaces clear the field, then ten letters are typed, and only the first nine are
		// kept in both the prefs and the GUI field.
		Run("wait 1", "type " + new string('\b', 9) + "maximilian");
		Assert.Equal("bob 50\n", Text("highscoresText"));
		Assert.Equal("maximilia", PlayerPrefs.GetString("Name"));
		Assert.Equal("maximilia", Assert.Single(GUI.fields));
		// A touch at (240, 100) goes back to level 1.
		Run("touch 240 100 1");
		Assert.Equal(1, Application.loadedLevel);
	}

	[Fact]
	public void ServerErrorIsPrintedAndLoadingScoresStays()
	{
		using Server server = new Server("500 Internal Server Error", "oops");
		// With a 500 reply the error is printed after two frames, and the label keeps its loading
		// text instead of showing the body.
		Assert.Contains("There was an error getting the high score", Printed(() => Load(2, "wait 2")));
		Assert.Equal("Loading Scores", Text("highscoresText"));
	}

	[Fact]
	public void InstructionsGoToTheGameOnATouchOrAKey()
	{
		Load(0, "wait 1");
		Assert.Equal(0, Application.loadedLevel);
		Run("touch 10 10 1");
		Assert.Equal(1, Application.loadedLevel);
		// Reloads level 0 to check that a Space key leaves it just as a touch does.
		Load(0, "key Space");
		Assert.Equal(1, Application.loadedLevel);
	}

	[Fact]
	public void DrawBannerAdPrintsTestJs()
	{
		Assert.Equal("test js\n", Printed(() => new GameObject("ad").AddComponent<testfunction>().DrawBannerAd()));
	}
}
