/*
 * Drives level 1 with host steps in Program.Run's format and checks the ship scripts' fields,
 * rigid bodies, sounds and saved scores. Touches, waits and keys pass through the stub frame loop,
 * so each frame runs FixedUpdate and physics before Update. One fixed step lasts 0.02 s while
 * frameTime equals Scene.deltaTime.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class FlightTests : GameTest
{
	[Fact]
	public void TouchStartsAnUnlockedShipButNotALockedOne()
	{
		// Pixel (107, 333) maps to world (-3.99, -0.01), within ship 2's radius of 0.5 at (-4, 0).
		// Ship 2 is locked, so the touch must not start it.
		Load(1, "touch 107 333 1");
		Assert.False(Ship(2).levelStarted);
		Assert.True(Ship(2).rigidbody.isKinematic);
		satelite_stripped ship = StartShip();
		Assert.True(ship.levelStarted);
		Assert.False(ship.rigidbody.isKinematic);
		Assert.Same(ship.transform, Track().spaceshipTransform);
		AudioSource loop = ship.thrustLoopAudio.audio;
		Assert.True(loop.isPlaying && loop.loop);
		Assert.Same(ship.thrustLoopSound, loop.clip);
	}

	[Fact]
	public void FingerThrustsRightOrLeftTiltsTheShipAndTheCameraFollows()
	{
		satelite_stripped ship = StartShip();
		// Pixel x 400 is past half the 480-pixel width, so thrust is +1 for 25 frames, or 0.5 s.
		Run("touch 400 400 25");
		Assert.Equal(1, ship.thrusting);
		Assert.True(ship.transform.position.x > 0.5f);
		Assert.True(ship.transform.Find("spaceship_z_rotator").up.x > 0.05f);
		Assert.Equal(ship.thrustParticleEmissionRate, ship.fireEffect1.emissionRate);
		float loud = ship.thrustLoopAudio.audio.volume;
		Assert.True(loud > 0.9f);
		// dte matches y one fixed step back, because each step runs FixedUpdate before
		// Physics.Simulate moves the ship.
		Assert.Equal(ship.transform.position.y - ship.rigidbody.velocity.y * Scene.deltaTime, ship.dte, 3);
		// The camera keeps the 2-unit offset it had at setup, with the camera at y 2 and the ships
		// at y 0.
		Assert.Equal(2 + ship.dte, Camera.main.transform.position.y, 3);
		float x = ship.transform.position.x;
		// Pixel x 80 is under 240, so thrust turns to -1.
		Run("touch 80 400 40");
		Assert.Equal(-1, ship.thrusting);
		Assert.True(ship.transform.position.x < x);
		// Two frames without touches leave thrust at 0, which also shuts off the particles and
		// lowers the loop's volume.
		Run("wait 2");
		Assert.Equal(0, ship.thrusting);
		Assert.Equal(0, ship.fireEffect1.emissionRate);
		Assert.True(ship.thrustLoopAudio.audio.volume < loud);
	}

	[Fact]
	public void VerticalPushFadesToFconstAtVmax()
	{
		satelite_stripped ship = StartShip();
		ship.rigidbody.velocity = new Vector3(0, ship.vmax, 0);
		Run("wait 1");
		// One frame runs exactly one fixed step, so the velocity gains Fconst * 0.02 on top of
		// vmax.
		Assert.Equal(ship.vmax + ship.Fconst * Scene.deltaTime, ship.rigidbody.velocity.y, 4);
	}

	[Fact]
	public void EdgeBounceTurnsSidewaysSpeedInwardAtSeventyPercentWithThrustOff()
	{
		satelite_stripped ship = StartShip();
		ship.transform.position = new Vector3(8, 0, 0);
		ship.rigidbody.velocity = new Vector3(10, 0, 0);
		// The finger stays on the right half, yet thrusting reads 0: the bounce holds thrust off.
		// Speed 10 at 70% becomes 7 pointing inward.
		Run("touch 400 400 4");
		Assert.Equal(-7, ship.rigidbody.velocity.x, 3);
		Assert.Equal(0, ship.thrusting);
		Assert.Same(ship.smallBumpSound, ship.audio.lastOneShot);
		// Once the hold ends, right thrust comes back and raises x speed above -7.
		Run("touch 400 400 4", "wait 3");
		Assert.True(ship.rigidbody.velocity.x > -7);
		ship.transform.position = new Vector3(-8, 0, 0);
		ship.rigidbody.velocity = new Vector3(5, 0, 0);
		Run("wait 1");
		// At the left edge, speed 5 becomes 5 * 0.7 = 3.5 pointing +x.
		Assert.Equal(3.5f, ship.rigidbody.velocity.x, 3);
	}

	[Fact]
	public void FastCrashKillsStoresAndPostsTheScoreAndReloads()
	{
		using Server server = new Server("200 OK", "");
		satelite_stripped ship = StartShip();
		ship.transform.position = new Vector3(0, 5, 0);
		ship.rigidbody.velocity = new Vector3(0, 10, 0);
		// The planet's centre is 2.6 units above the ship, which flies up at speed 10, well above
		// the death speed.
		Track().NewPlanet(2, new Vector3(0, 7.6f, 0));
		Run("wait 2");
		Assert.False(ship.levelStarted);
		Assert.NotNull(Find("hitEffect"));
		Assert.NotNull(Find("deathExplosion"));
		Assert.Equal(5, PlayerPrefs.GetInt("Highscore"));
		Assert.Equal(5, PlayerPrefs.GetInt("Lastscore"));
		Assert.StartsWith("GET http://highscores.example/addscore.php?name=anonymous&score=5&hash=", server.requests.Single());
		// Fifty-five frames, 1.1 s, let the reload run, so level 1 is rebuilt with new ship
		// objects.
		Run("wait 55");
		Assert.NotSame(ship, Ship(1));
		Assert.Equal("5", Text("hsText"));
	}

	[Fact]
	public void BumpBelowMinDeathSpeedOnlySounds()
	{
		satelite_stripped ship = StartShip();
		ship.transform.position = new Vector3(0, 5, 0);
		ship.rigidbody.velocity = new Vector3(0, 4, 0);
		// At speed 4 the same kind of contact stays below the death speed: it gives a sound and an
		// effect but the ship stays alive.
		Track().NewPlanet(2, new Vector3(0, 7.55f, 0));
		Run("wait 1");
		Assert.Same(ship.smallBumpSound, ship.audio.lastOneShot);
		Assert.NotNull(Find("hitEffect"));
		Run("wait 60");
		Assert.True(ship.levelStarted);
		Assert.Same(ship, Ship(1));
	}

	[Fact]
	public void FollowTransformCopiesPositionAndWithFaceForwardTheForward()
	{
		satelite_stripped ship = StartShip();
		GameObject loop = ship.thrustLoopAudio;
		((FollowTransform)loop.GetComponent(typeof(FollowTransform))).faceForward = true;
		// A 90° turn about up points the ship's forward along +x, which the follower must copy.
		ship.transform.rotation = Quaternion.AngleAxis(90, Vector3.up);
		Run("wait 10");
		Assert.Equal(ship.transform.position, loop.transform.position);
		Assert.Equal(1, loop.transform.forward.x, 3);
	}

	[Fact]
	public void EscapeOrMenuQuits()
	{
		Load(1, "key Escape");
		Assert.True(Application.quit);
		// Application.quit is static and stops every later frame, so each case clears it first.
		Application.quit = false;
		Load(1, "key Menu");
		Assert.True(Application.quit);
		Application.quit = false;
		// A 0.005 s frame can pass without any fixed step, so Escape must still quit when no
		// FixedUpdate runs in that frame.
		Scene.frameTime = 0.005f;
		Run("key Escape");
		Assert.True(Application.quit);
	}
}
