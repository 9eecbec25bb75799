/*
 * Shared base for the xUnit tests. Each test object's constructor resets the game's static state:
 * it registers levels, clears the quit flag, sets the frame time, seeds a new random generator and
 * points PlayerPrefs at a new temp file. The static helpers load a level, feed scripted input
 * steps one by one to Program.Run, and find scene objects and their components by name. Server
 * listens on loopback as the HTTP proxy so that tests can check score requests. Parallel runs are
 * turned off because all of this state is static and shared.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// Loads the example's levels with fresh PlayerPrefs and feeds them the example's input steps.
public abstract class GameTest
{
	protected GameTest()
	{
		Levels.Register();
		Application.quit = false;
		Scene.frameTime = Scene.deltaTime;
		UnityEngine.Random.generator = new System.Random();
		// Each test gets its own empty prefs file, so prefs written by one test are not seen by
		// the next.
		PlayerPrefs.path = Path.GetTempFileName();
	}

	protected static void Load(int level, params string[] steps)
	{
		Scene.Load(level);
		Run(steps);
	}

	protected static void Run(params string[] steps) => Array.ForEach(steps, Program.Run);

	protected static GameObject Find(string name) => Scene.All().FirstOrDefault(g => g.name == name);

	/// <summary>
	/// Find yields null for an unknown name, so this and the helpers built on it throw instead of
	/// returning null.
	/// </summary>
	protected static GUIText Label(string name) => (GUIText)Find(name).GetComponent(typeof(GUIText));

	protected static string Text(string name) => Label(name).text;

	protected static satelite_stripped Ship(int number) => (satelite_stripped)Find("ship" + number).GetComponent(typeof(satelite_stripped));

	protected static GenerateRandomtrack Track() => (GenerateRandomtrack)Find("levelGenerator").GetComponent(typeof(GenerateRandomtrack));

	// Taps ship 1, which stands at pixel (240, 333).
	protected static satelite_stripped StartShip()
	{
		Load(1, "touch 240 333 1");
		return Ship(1);
	}

	/// <summary>
	/// Swaps Console.Out for a buffer while the action runs, then puts the old writer back and
	/// returns what was written.
	/// </summary>
	protected static string Printed(Action action)
	{
		TextWriter console = Console.Out;
		StringWriter printed = new StringWriter();
		Console.SetOut(printed);
		action();
		Console.SetOut(console);
		return printed.ToString();
	}
}

// Answers HTTP on 127.0.0.1 as the game's proxy, keeping the request lines.
public sealed class Server : IDisposable
{
	/// <summary>
	/// Port 0 lets the system choose a free port, which is read back after Start to build the proxy
	/// address.
	/// </summary>
	readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
	public readonly List<string> requests = new List<string>();

	public Server(string status, string body)
	{
		listener.Start();
		HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
		Task.Run(() => {
			// Serves one connection at a time. It keeps only the request line, skips headers up to
			// the blank line, then answers with the fixed status and body.
			while (true) {
				using TcpClient client = listener.AcceptTcpClient();
				StreamReader reader = new StreamReader(client.GetStream());
				lock (requests) requests.Add(reader.ReadLine());
				while (reader.ReadLine() != "") { }
				client.GetStream().Write(Encoding.UTF8.GetBytes($"HTTP/1.1 {status}\r\nContent-Length: {body.Length}\r\nConnection: close\r\n\r\n{body}"));
			}
		});
	}

	/// <summary>
	/// Stops accepting connections, but HttpClient.DefaultProxy still names this port until a later
	/// Server replaces it.
	/// </summary>
	public void Dispose() => listener.Stop();
}
