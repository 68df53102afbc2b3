// Stand-in for the Unity engine: not Unity's code. Time, input, logging, saved preferences,
// resources and the application, as the game calls them.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public sealed class Time
	{
		public static float time { get; internal set; }
		public static int frameCount { get; internal set; }
		public static float deltaTime { get { return fixedDeltaTime * timeScale; } }
		public static float fixedDeltaTime { get { return 0.02f; } }
		public static float timeScale = 1f;
	}

	public sealed class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
	}

	public enum KeyCode
	{
		None, Return, Escape, Space, UpArrow, DownArrow, RightArrow, LeftArrow, LeftShift, LeftControl,
		A, B, D, F, G, S, T, V, W, X, Z
	}

	/// <summary>Answers for the keys the host holds this frame; there is no touch screen.</summary>
	public sealed class Input
	{
		internal static HashSet<KeyCode> held = new HashSet<KeyCode>();
		internal static HashSet<KeyCode> heldBefore = new HashSet<KeyCode>();
		public static bool multiTouchEnabled;
		public static int touchCount { get { return 0; } }
		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return held.Contains(key) && !heldBefore.Contains(key); }
	}

	/// <summary>Kept in a file in the working directory, so a later run sees an earlier run's values.</summary>
	public sealed class PlayerPrefs
	{
		const string file = "PlayerPrefs.txt";
		static Dictionary<string, int> values;

		static Dictionary<string, int> load()
		{
			if (values != null) return values;
			values = new Dictionary<string, int>();
			if (File.Exists(file)) {
				foreach (string line in File.ReadAllLines(file)) {
					int eq = line.LastIndexOf('=');
					if (eq > 0) values[line.Substring(0, eq)] = int.Parse(line.Substring(eq + 1));
				}
			}
			return values;
		}

		static void save()
		{
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, int> p in values) lines.Add(p.Key + "=" + p.Value);
			File.WriteAllLines(file, lines);
		}

		public static int GetInt(string key, int defaultValue)
		{
			int v;
			return load().TryGetValue(key, out v) ? v : defaultValue;
		}
		public static void SetInt(string key, int value) { load()[key] = value; save(); }
		public static void DeleteAll() { load().Clear(); save(); }
	}

	public sealed class Resources
	{
		internal static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		/// <summary>The prefab the host registered under that name.</summary>
		public static Object Load(string path, Type systemTypeInstance)
		{
			GameObject g;
			return prefabs.TryGetValue(path, out g) ? g : null;
		}
	}

	public enum SystemLanguage { English }

	public sealed class Application
	{
		public static bool isEditor { get { return Engine.isEditor; } }
		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
		/// <summary>Destroys the scene's objects and has the host build the named level, after the current frame.</summary>
		public static void LoadLevel(string levelName) { Engine.loadLevel(levelName); }
		public static void Quit() { Engine.quit = true; }
	}

	public sealed class WWW
	{
		public static string EscapeURL(string s) { return System.Net.WebUtility.UrlEncode(s); }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }
}
