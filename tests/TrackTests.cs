/*
 * Tests the track in level 1. As the ship climbs, planets are placed on alternating sides and only
 * three are kept; HUD texts fade; powerups and unlock pickups appear; the brake and plain powerups
 * take effect; and ships show locked or unlocked materials. Climb moves the ship by hand one block
 * per frame and records the x of the highest planet after each frame, so these tests don't depend
 * on flying physics.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using Xunit;

public class TrackTests : GameTest
{
	// Lifts the ship a block a frame, at rest and off the middle where powerups stand.
	static float[] Climb(satelite_stripped ship, int first, int count) => Enumerable.Range(first, count).Select(block => {
		// Block n puts the ship at y = 10n + 1, just past the block's start; for example, block 3
		// gives y = 31. Zeroing the velocity keeps it from drifting during the frame.
		ship.transform.position = new Vector3(-6, 10 * block + 1, 0);
		ship.rigidbody.velocity = Vector3.zero;
		Run("wait 1");
		return GameObject.FindGameObjectsWithTag("Planet").OrderBy(p => p.transform.position.y).Last().transform.position.x;
	}).ToArray();

	[Fact]
	public void TrackPlacesAlternatingPlanetsKeepsThreeAndFadesTheTexts()
	{
		satelite_stripped ship = StartShip();
		Run("wait 40");
		// After 40 frames hsText has faded below zero alpha, lsText sits at zero, and dteText is
		// still nearly opaque.
		Assert.True(Label("hsText").color.a < 0);
		Assert.Equal(0, Label("lsText").color.a);
		Assert.True(Label("dteText").color.a > 0.8f);
		float[] newest = Climb(ship, 1, 2);
		Assert.NotNull(Find("brakePowerup"));
		newest = newest.Concat(Climb(ship, 3, 3)).ToArray();
		// Index 0 is block 1, so even indices are blocks 1, 3 and 5, whose newest planet lies left
		// of centre; blocks 2 and 4 lie at or right of it.
		Assert.All(newest.Where((x, block) => block % 2 == 0), x => Assert.True(x < 0));
		Assert.All(newest.Where((x, block) => block % 2 == 1), x => Assert.True(x >= 0));
		Assert.Equal(3, GameObject.FindGameObjectsWithTag("Planet").Length);
		Assert.Equal(3, ship.gos.length);
		Assert.NotNull(Find("unlock2"));
		Assert.Equal(Mathf.Floor(ship.dte).ToString(), Text("dteText"));
		// With Next returning max - 1, the planet chosen for the new block is the one whose parent
		// is planetB.
		Random.generator = new Highest();
		Track().NewPlanet(2, new Vector3(0, 80, 0));
		Assert.Equal("planetB", ship.gos.Cast<GameObject>().Last().transform.parent.gameObject.name);
	}

	// Random.value gives 1, its top.
	class Highest : System.Random
	{
		public override int Next(int min, int max) => max - 1;
	}

	[Fact]
	public void UnlockPickupIsPlacedOnlyForALockedShip()
	{
		PlayerPrefs.SetInt("unlocked2", 1);
		Climb(StartShip(), 1, 5);
		Assert.Null(Find("unlock2"));
	}

	[Fact]
	public void BrakePowerupHidesSoundsThenSlowsAndSquashesTheShipAndGoes()
	{
		satelite_stripped ship = StartShip();
		// Half a unit above the ship, so the pickup is touched within the next frame.
		PowerupBrakeScript brake = (PowerupBrakeScript)((Transform)Object.Instantiate(Track().Powerups[0], ship.transform.position + new Vector3(0, 0.5f, 0), Quaternion.identity)).GetComponent(typeof(PowerupBrakeScript));
		Run("wait 1");
		Assert.False(brake.transform.Find("brakeMesh").gameObject.renderer.enabled);
		Assert.Same(brake.pickUpSound, ship.audio.lastOneShot);
		Assert.NotNull(Find("pickupEffect"));
		Run("wait 10");
		Assert.True(ship.pickedUpPowerup);
		Assert.True(ship.transform.localScale.y < 1);
		Assert.Same(brake.brakeSound, ship.audio.lastOneShot);
		float vy = ship.rigidbody.velocity.y;
		Run("wait 1");
		// The expected push is the thrust formula for one frame: if vy equals vmax it is just
		// Fconst times deltaTime. The brake's y is then added, and the result is compared to three
		// decimals.
		float push = (ship.Fconst + ship.Facc * (1 - vy / ship.vmax)) * Scene.deltaTime;
		Assert.Equal(vy + push + brake.brakePower.y, ship.rigidbody.velocity.y, 3);
		// After 30 more frames the effect is over: the scale is back to 1, the flag is cleared and
		// the powerup object is gone.
		Run("wait 30");
		Assert.Equal(1, ship.transform.localScale.y);
		Assert.False(ship.pickedUpPowerup);
		Assert.Null(Find("brakePowerup"));
		// Placed relative to the camera rather than near the ship, it is still gone after one
		// frame.
		Object.Instantiate(Track().Powerups[0], Camera.main.transform.position + new Vector3(5, -4, 10), Quaternion.identity);
		Run("wait 1");
		Assert.Null(Find("brakePowerup"));
	}

	[Fact]
	public void PlainPowerupSparksSoundsAndGoes()
	{
		satelite_stripped ship = StartShip();
		Object.Instantiate(Track().Powerups[1], ship.transform.position + new Vector3(0, 0.5f, 0), Quaternion.identity);
		Run("wait 1");
		Assert.NotNull(Find("spark"));
		Assert.Same(((PowerupScript)Track().Powerups[1].GetComponent(typeof(PowerupScript))).pickUpSound, ship.audio.lastOneShot);
		Assert.Null(Find("powerup"));
	}

	[Fact]
	public void ShipsShowTheirLockAndAFreshUnlockRevealsOnceWithSound()
	{
		PlayerPrefs.SetInt("unlocked2", 1);
		// The fresh flag marks ship 2 to get a one-time reveal even though it is already unlocked.
		PlayerPrefs.SetInt("freshunlocked2", 1);
		Load(1, "wait 1");
		spaceShipManager manager = (spaceShipManager)Find("spaceShipManager").GetComponent(typeof(spaceShipManager));
		Renderer Mesh(int number) => Find("ship" + number).transform.Find("spaceship_z_rotator/spaceship_mesh").gameObject.renderer;
		Assert.Same(Ship(1).unlockedMaterial, Mesh(1).material);
		Assert.Same(manager.lockedMaterial, Mesh(2).material);
		Assert.Same(manager.lockedMaterial, Mesh(3).material);
		Assert.True(Ship(2).unlocked);
		Assert.False(Ship(3).unlocked);
		// After 25 frames ship 2 switches to its unlocked material, with the reveal effect and the
		// manager's sound.
		Run("wait 25");
		Assert.Same(Ship(2).unlockedMaterial, Mesh(2).material);
		Assert.NotNull(Find("unlockedEffect"));
		Assert.Same(manager.unlockedSound, manager.audio.lastOneShot);
		// Reloading shows no second reveal, yet ship 2 stays unlocked.
		Load(1, "wait 25");
		Assert.Null(Find("unlockedEffect"));
		Assert.Same(Ship(2).unlockedMaterial, Mesh(2).material);
	}
}
