// Stand-in for the Unity engine: the scene, the frame loop, levels, input, PlayerPrefs and WWW.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;

namespace UnityEngine
{
	// The host's side: the objects in the scene, and one frame run in Unity's order.
	public static class Scene
	{
		// The fixed step; a frame lasts frameTime, so a frame may run no fixed step or several.
		public const float deltaTime = 0.02f;
		public static float frameTime = deltaTime;
		public static float time, fixedTime;
		public static List<GameObject> roots = new List<GameObject>();
		internal static List<GameObject> doomed = new List<GameObject>();
		static List<(MonoBehaviour owner, IEnumerator routine, float resumeAt)> routines = new List<(MonoBehaviour, IEnumerator, float)>();

		public static IEnumerable<GameObject> All() => roots.ToList().SelectMany(Tree);
		internal static IEnumerable<GameObject> Tree(GameObject g) => g.transform.children.ToList().SelectMany(c => Tree(c.gameObject)).Prepend(g);
		internal static List<T> Find<T>() => All().SelectMany(g => g.components.OfType<T>()).ToList();

		static bool Alive(GameObject g)
		{
			Transform root = g.transform;
			while (root.parent != null) root = root.parent;
			return roots.Contains(root.gameObject);
		}

		// Calls a message by name on the object's scripts; one that returns IEnumerator runs as a coroutine.
		internal static void Send(GameObject g, string message, params object[] args)
		{
			foreach (MonoBehaviour script in g.components.OfType<MonoBehaviour>().ToList())
				Call(script, message, args);
		}

		static void Call(MonoBehaviour script, string message, params object[] args)
		{
			MethodInfo method = script.GetType().GetMethod(message, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
			if (method != null && method.Invoke(script, args) is IEnumerator routine)
				script.StartCoroutine(routine);
		}

		internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine.MoveNext())
				routines.Add((owner, routine, time + (routine.Current is WaitForSeconds wait ? wait.seconds : frameTime)));
		}

		public static void Step()
		{
			time += frameTime;
			List<MonoBehaviour> scripts = Find<MonoBehaviour>();
			foreach (MonoBehaviour script in scripts.Where(s => !s.started)) {
				script.started = true;
				Call(script, "Start");
			}
			for (; fixedTime + deltaTime <= time + 1e-4f; fixedTime += deltaTime) {
				scripts.ForEach(s => Call(s, "FixedUpdate"));
				Physics.Simulate();
			}
			scripts.ForEach(s => Call(s, "Update"));
			foreach (var entry in routines.Where(r => r.resumeAt <= time + 1e-4f).ToList()) {
				routines.Remove(entry);
				StartCoroutine(entry.owner, entry.routine);
			}
			GUI.fields.Clear();
			scripts.ForEach(s => Call(s, "OnGUI"));
			foreach (GameObject g in doomed)
				if (g.transform.parent != null) g.transform.parent.children.Remove(g.transform); else roots.Remove(g);
			doomed.Clear();
			// Coroutines stop with their object.
			routines.RemoveAll(r => !Alive(r.owner.gameObject));
			if (Application.levelToLoad >= 0) Load(Application.levelToLoad);
		}

		// Empties the scene and builds level n with the host's builder.
		public static void Load(int n)
		{
			roots.Clear();
			routines.Clear();
			Physics.touching.Clear();
			GUI.fields.Clear();
			Application.levelToLoad = -1;
			Application.loadedLevel = n;
			Application.levels[n]();
		}
	}

	public static class Application
	{
		public static List<Action> levels = new List<Action>();
		public static int loadedLevel;
		public static int levelToLoad = -1;
		public static bool quit;
		public static void LoadLevel(int n) => levelToLoad = n;
		public static void Quit() => quit = true;
	}

	public enum TouchPhase { Began, Moved, Stationary }

	public enum KeyCode { None, Escape, Menu, Space }

	public struct Touch
	{
		public TouchPhase phase;
		public Vector2 position;
	}

	// The host sets the fingers, the key pressed and the text typed for each frame.
	public static class Input
	{
		public static List<Touch> touches = new List<Touch>();
		public static KeyCode keyDown = KeyCode.None;
		public static string inputString = "";
		public static bool anyKey => touches.Count > 0 || keyDown != KeyCode.None;
		public static int touchCount => touches.Count;
		public static Touch GetTouch(int i) => touches[i];
		public static bool GetKeyDown(KeyCode key) => key == keyDown;
	}

	// Ints and strings as "key=value" lines in a plain text file.
	public static class PlayerPrefs
	{
		static string file = "PlayerPrefs.txt";
		static Dictionary<string, string> values;

		public static string path { get => file; set { file = value; values = null; } }

		static Dictionary<string, string> Values {
			get {
				if (values == null) {
					values = new Dictionary<string, string>();
					if (File.Exists(file))
						foreach (string line in File.ReadAllLines(file))
							values[line.Substring(0, line.IndexOf('='))] = line.Substring(line.IndexOf('=') + 1);
				}
				return values;
			}
		}

		public static bool HasKey(string key) => Values.ContainsKey(key);
		public static int GetInt(string key) => int.TryParse(GetString(key), out int value) ? value : 0;
		public static void SetInt(string key, int value) => SetString(key, value.ToString());
		public static string GetString(string key) => Values.TryGetValue(key, out string value) ? value : "";

		public static void SetString(string key, string value)
		{
			Values[key] = value;
			File.WriteAllLines(file, Values.Select(p => p.Key + "=" + p.Value));
		}
	}

	// An HTTP GET; reading text or error waits for the answer.
	public class WWW
	{
		Task<HttpResponseMessage> request;
		string body, failure;

		public WWW(string url) { request = new HttpClient().GetAsync(url); }

		void Finish()
		{
			if (request == null) return;
			try {
				HttpResponseMessage response = request.Result;
				body = response.Content.ReadAsStringAsync().Result;
				if (!response.IsSuccessStatusCode) failure = (int)response.StatusCode + " " + response.ReasonPhrase;
			} catch (Exception e) {
				failure = e.GetBaseException().Message;
			}
			request = null;
		}

		public string text { get { Finish(); return body; } }
		public string error { get { Finish(); return failure; } }
		public static string EscapeURL(string s) => WebUtility.UrlEncode(s);
	}
}
