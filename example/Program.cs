using System;
using UnityEngine;

/// <summary>
/// Does the engine's part: loads a level (argument, default 0), reads steps from standard input,
/// runs the frames and prints the screen after each step.
/// </summary>
public static class Program
{
	public static void Main(string[] args)
	{
		Levels.Register();
		Scene.Load(args.Length > 0 ? int.Parse(args[0]) : 0);
		string line;
		while (!Application.quit && (line = Console.ReadLine()) != null) {
			Run(line);
			Show();
		}
	}

	// One step: "touch X Y N", "wait N", "key NAME" or "type TEXT" (\b types a backspace).
	public static void Run(string line)
	{
		string[] words = line.Split(' ');
		switch (words[0]) {
		case "touch":
			Vector2 position = new Vector2(float.Parse(words[1]), float.Parse(words[2]));
			Frames(int.Parse(words[3]), i => Input.touches.Add(new Touch { phase = i == 0 ? TouchPhase.Began : TouchPhase.Stationary, position = position }));
			break;
		case "wait":
			Frames(int.Parse(words[1]), i => { });
			break;
		case "key":
			Frames(1, i => Input.keyDown = Enum.Parse<KeyCode>(words[1]));
			break;
		case "type":
			Frames(1, i => Input.inputString = line.Substring(5).Replace("\\b", "\b"));
			break;
		}
	}

	static void Frames(int count, Action<int> input)
	{
		for (int i = 0; i < count && !Application.quit; i++) {
			input(i);
			Scene.Step();
			Input.touches.Clear();
			Input.keyDown = KeyCode.None;
			Input.inputString = "";
		}
	}

	static void Show()
	{
		Console.WriteLine("level " + Application.loadedLevel);
		foreach (GameObject g in Scene.All()) {
			GUIText text = g.GetComponent(typeof(GUIText)) as GUIText;
			if (text != null && text.color.a > 0)
				Console.WriteLine(g.name + ": " + text.text);
		}
		GUI.fields.ForEach(field => Console.WriteLine("field: " + field));
		foreach (GameObject ship in GameObject.FindGameObjectsWithTag("Player"))
			Console.WriteLine($"{ship.name} {ship.transform.position.x:0.00} {ship.transform.position.y:0.00}");
	}
}
