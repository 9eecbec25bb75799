/*
 * Builds each level's scene by hand, in place of loaded scene files. Register stores the three
 * builders in Application.levels, so Scene.Load(n) calls the nth one. Each builder makes a main
 * camera and its scripted objects, fills the scripts' public fields with blank materials, clips
 * and templates, and links them to each other. Prefab objects are taken out of Scene.roots, so
 * only copies made from them take part in frames, physics and tag lookups. Child objects also
 * leave the roots, because setting a parent removes them from that list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The levels in build order, each built with the objects and wiring its scripts look up. Art and
/// effects are blank objects.
/// </summary>
public static class Levels
{
	/// <summary>
	/// The list index is the level number: 0 is Instructions, 1 is Game and 2 is Highscores.
	/// </summary>
	public static void Register() => Application.levels = new List<Action> { Instructions, Game, Highscores };

	static void Instructions()
	{
		MainCamera(0);
		new GameObject("instructions").AddComponent<InstructionsScript>();
	}

	// Ships 1, 2, 3 stand at x 0, -4, 4 on y 0, 2 units below the camera's middle: a powerup left
	// more than 3 units below it is destroyed.
	static void Game()
	{
		MainCamera(2);
		// One input object serves all three ships; each ship's script gets a reference to it
		// through inputHandlerObject.
		GameObject input = new GameObject("inputHandler");
		input.AddComponent<inputHandler>();
		// Ship 1 is kept because the generator's spaceshipTransform starts out pointing at it.
		GameObject ship1 = Ship(1, 0, input);
		Ship(2, -4, input);
		Ship(3, 4, input);

		// The tag lets the generator be found with FindGameObjectsWithTag.
		GameObject generator = new GameObject("levelGenerator") { tag = "LevelGenerator" };
		GenerateRandomtrack track = generator.AddComponent<GenerateRandomtrack>();
		track.spaceshipTransform = ship1.transform;
		track.planet = new[] { Planet("planetA"), Planet("planetB") };
		GameObject brake = Prefab("brakePowerup");
		// The mesh is a child of the template, so Copy clones it along with the template when the
		// powerup is instantiated.
		Child(brake, "brakeMesh").AddComponent<Renderer>();
		// As a trigger, an overlapping ship makes Physics.Simulate send OnTriggerEnter rather than
		// OnCollisionEnter.
		brake.AddComponent<Collider>().isTrigger = true;
		PowerupBrakeScript brakeScript = brake.AddComponent<PowerupBrakeScript>();
		brakeScript.brakeSound = Clip("brake");
		brakeScript.pickUpSound = Clip("pickup");
		brakeScript.pickupEffect = Prefab("pickupEffect").transform;
		GameObject plain = Prefab("powerup");
		plain.AddComponent<Collider>().isTrigger = true;
		PowerupScript plainScript = plain.AddComponent<PowerupScript>();
		plainScript.pickUpSound = Clip("pickup");
		plainScript.sparkPrefab = Prefab("spark").transform;
		track.Powerups = new[] { brake.transform, plain.transform };
		// Entry 0 of Unlocks, UnlocksBlockNum and UnlockSpaceshipNum together describe the only
		// unlock: this template with the numbers 3 and 2.
		track.Unlocks = new[] { Prefab("unlock2").transform };
		track.UnlocksBlockNum = new[] { 3 };
		track.UnlockSpaceshipNum = new[] { 2 };
		track.hsTextText = Text("hsTextText", "Highscore");
		track.hsText = Text("hsText", "");
		track.lsTextText = Text("lsTextText", "Last score");
		track.lsText = Text("lsText", "");
		track.dteText = Text("dteText", "0");
		// Alpha 0 hides this text: Program.Show prints only texts whose alpha is above 0.
		track.dteText.color = new Color(1, 1, 1, 0);

		GameObject manager = new GameObject("spaceShipManager");
		manager.AddComponent<AudioSource>();
		spaceShipManager managerScript = manager.AddComponent<spaceShipManager>();
		managerScript.lockedMaterial = new Material { name = "locked" };
		managerScript.unlockedEffect = Prefab("unlockedEffect").transform;
		managerScript.unlockedSound = Clip("unlocked");
	}

	// The back button stands at pixel (240, 100).
	static void Highscores()
	{
		MainCamera(0);
		HighscoresScript highscores = new GameObject("highscores").AddComponent<HighscoresScript>();
		highscores.yournameText = Text("yournameText", "Your name:");
		highscores.highscoresText = Text("highscoresText", "");
		highscores.customGuiStyle = new GUIStyle();
		GameObject back = new GameObject("backbtn");
		// With the camera at y 0 and 0.03 units per pixel, pixel (240, 100) maps to x
		// (240-240)*0.03 = 0 and y (100-400)*0.03 = -9.
		back.transform.position = new Vector3(0, -9, 0);
		// The collider gives a raycast something to hit. A radius of 1 reaches about 33 pixels
		// around the button's centre.
		back.AddComponent<Collider>().radius = 1;
	}

	static GameObject Ship(int number, float x, GameObject input)
	{
		GameObject ship = new GameObject("ship" + number) { tag = "Player" };
		ship.transform.position = new Vector3(x, 0, 0);
		// Physics.Simulate skips kinematic bodies, so the ship stays still until something clears
		// this flag.
		ship.AddComponent<Rigidbody>().isKinematic = true;
		ship.AddComponent<Collider>();
		ship.AddComponent<AudioSource>();
		// These names are what Transform.Find looks up, for example "spaceship_z_rotator".
		GameObject rotator = Child(ship, "spaceship_z_rotator");
		Child(rotator, "spaceship_z_rotator_pivotpoint");
		GameObject mesh = Child(rotator, "spaceship_mesh");
		mesh.AddComponent<Renderer>();
		Child(mesh, "spaceship_mesh_pivotpoint");

		satelite_stripped script = ship.AddComponent<satelite_stripped>();
		script.spaceShipNumber = number;
		script.Facc = 10;
		script.thrustFade = 0.9f;
		script.unlockedMaterial = new Material { name = "ship" + number };
		script.explosionPrefab = Prefab("hitEffect").transform;
		script.deathExplosionPrefab = Prefab("deathExplosion").transform;
		script.thrustStartSound = Clip("thrustStart");
		script.thrustLoopSound = Clip("thrustLoop");
		script.explosionSound = Clip("explosion");
		script.smallBumpSound = Clip("bump");
		script.fireEffect1 = Child(ship, "fire1").AddComponent<ParticleSystem>();
		script.fireEffect2 = Child(ship, "fire2").AddComponent<ParticleSystem>();
		script.fireEffect3 = Child(ship, "fire3").AddComponent<ParticleSystem>();
		// The loop sound sits on a separate root object rather than a child. FollowTransform keeps
		// it at the ship's position.
		script.thrustLoopAudio = new GameObject("thrustLoop" + number);
		script.thrustLoopAudio.AddComponent<AudioSource>();
		script.thrustLoopAudio.AddComponent<FollowTransform>().targetTransform = ship.transform;
		script.inputHandlerObject = input;
		return ship;
	}

	// A planet: a parent scaled by the generator, and a child named Planet whose mass pulls the ship.
	static GameObject Planet(string name)
	{
		GameObject planet = Prefab(name);
		GameObject body = Child(planet, "Planet");
		// The tag goes on the child, not on the parent that is returned.
		body.tag = "Planet";
		body.AddComponent<Rigidbody>().isKinematic = true;
		body.AddComponent<Collider>();
		return planet;
	}

	// The camera shows 24 units of height on the 480x800 screen.
	static void MainCamera(float y)
	{
		GameObject camera = new GameObject("Main Camera") { tag = "MainCamera" };
		// At z -10 the camera's rays run along +z, so objects at z 0 lie ahead of the ray origin,
		// as Raycast requires.
		camera.transform.position = new Vector3(0, y, -10);
		// An orthographic size of 12 over 800 pixels gives 24/800 = 0.03 world units per pixel.
		camera.AddComponent<Camera>().orthographicSize = 12;
	}

	static GameObject Prefab(string name)
	{
		GameObject prefab = new GameObject(name);
		// The constructor put the object into Scene.roots. Removing it keeps the template out of
		// Scene.All, so it gets no Start, Update, physics or tag hits.
		Scene.roots.Remove(prefab);
		return prefab;
	}

	static GameObject Child(GameObject parent, string name)
	{
		GameObject child = new GameObject(name);
		child.transform.parent = parent.transform;
		return child;
	}

	static GUIText Text(string name, string text)
	{
		GUIText guiText = new GameObject(name).AddComponent<GUIText>();
		guiText.text = text;
		return guiText;
	}

	static AudioClip Clip(string name) => new AudioClip { name = name };
}
