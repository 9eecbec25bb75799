// Stand-in for the Unity engine: renderers, sound, particles and GUI, plain holders of the values set.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object { }

	public class AudioClip : Object { }

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material;
	}

	public class AudioSource : Component
	{
		public AudioClip clip, lastOneShot;
		public bool loop, isPlaying;
		public float volume = 1;
		public void Play() => isPlaying = true;
		public void PlayOneShot(AudioClip clip) => lastOneShot = clip;
	}

	public class ParticleSystem : Component
	{
		public float emissionRate;
	}

	public class GUIText : Component
	{
		public string text = "";
		public int fontSize;
		public Color color = new Color(1, 1, 1);
	}

	public class GUIStyle
	{
		public int fontSize;
	}

	public class GUISettings
	{
		public Color cursorColor;
	}

	public class GUISkin
	{
		public GUISettings settings = new GUISettings();
	}

	public static class GUI
	{
		public static GUISkin skin = new GUISkin();
		public static List<string> fields = new List<string>();

		// Applies the text typed this frame ('\b' deletes) up to maxLength, and keeps what is drawn for the host.
		public static string TextField(Rect position, string text, int maxLength, GUIStyle style)
		{
			foreach (char c in Input.inputString)
				text = c != '\b' ? text + c : text.Length > 0 ? text.Substring(0, text.Length - 1) : text;
			if (text.Length > maxLength) text = text.Substring(0, maxLength);
			fields.Add(text);
			return text;
		}
	}
}
