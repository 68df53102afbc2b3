// Plays Unity's part: loads a mission's level through the game's LevelManager and runs the player
// loop on commands, one a line: hold KEY[+KEY...] N, wait N, move X Y Z, show NAME [NAME...], quit.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class Play
{
	public static readonly Dictionary<string, int> defaultLevels = new Dictionary<string, int> {
		{ "tutorial", 1 }, { "herc", 2 }, { "transport", 4 }, { "parachute", 5 }, { "hoops", 6 }, { "missile", 7 },
		{ "nudge", 8 }, { "rescue", 9 }, { "magnet", 19 }, { "freeplay", 41 }, { "drive", 42 }
	};

	/// <summary>Loads the mission's level (its default level unless one is given).</summary>
	public static void Start(string mission, int level = -1, bool editor = false)
	{
		if (level < 0) level = defaultLevels[mission];
		Engine.Clear();
		Engine.quit = false;
		Engine.isEditor = editor;
		Engine.Hold();
		Time.timeScale = 1f;
		Engine.levelLoader = levelName => Scenes.Build(mission, level);
		LevelManager.loadLevel(level);
	}

	public static void Frames(int count, params KeyCode[] keys)
	{
		Engine.Hold(keys);
		for (int i = 0; i < count && !Engine.quit; i++) Engine.Frame();
		Engine.Hold();
	}

	/// <summary>Puts the vehicle there at rest, as the editor's scene view does.</summary>
	public static void Move(float x, float y, float z)
	{
		Rigidbody body = Motorcycle_Controller.self.body;
		body.transform.position = new Vector3(x, y, z);
		body.velocity = Vector3.zero;
		body.angularVelocity = Vector3.zero;
	}

	/// <summary>Runs one command line; false once the run is over.</summary>
	public static bool Run(string line)
	{
		string[] w = line.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return !Engine.quit;
		switch (w[0]) {
		case "hold":
			List<KeyCode> keys = new List<KeyCode>();
			foreach (string k in w[1].Split('+')) keys.Add((KeyCode)Enum.Parse(typeof(KeyCode), k, true));
			Frames(int.Parse(w[2]), keys.ToArray());
			break;
		case "wait":
			Frames(int.Parse(w[1]));
			break;
		case "move":
			Move(number(w[1]), number(w[2]), number(w[3]));
			break;
		case "show":
			for (int i = 1; i < w.Length; i++) show(w[i]);
			break;
		case "quit":
			return false;
		default:
			Console.WriteLine("unknown command: " + line);
			break;
		}
		return !Engine.quit;
	}

	static float number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	static string fixed2(float f) { return f.ToString("F2", CultureInfo.InvariantCulture); }

	/// <summary>Prints what the screen would show of the named scene objects, or of the radar's blips;
	/// changes nothing.</summary>
	static void show(string name)
	{
		if (name == "radar") {
			Transform radar = MooHud.self.radar_quad.transform;
			if (radar.childCount == 0) Console.WriteLine("radar: no blips");
			foreach (Transform blip in radar) Console.WriteLine("radar: " + blip.name + " at " + blip.localPosition);
			return;
		}
		bool found = false;
		foreach (GameObject g in Engine.SceneObjects()) {
			if (g.name != name) continue;
			found = true;
			string line = name + ": " + (g.activeInHierarchy ? "active" : "inactive") + " at " + g.transform.position
				+ " heading " + g.transform.eulerAngles.y.ToString("F0", CultureInfo.InvariantCulture);
			if (g.rigidbody != null) line += ", speed " + fixed2(g.rigidbody.velocity.magnitude);
			Renderer renderer = g.GetComponent<Renderer>();
			if (renderer != null) line += renderer.enabled ? ", drawn" : ", not drawn";
			Light light = g.GetComponent<Light>();
			if (light != null) line += ", intensity " + fixed2(light.intensity);
			Console.WriteLine(line);
		}
		if (!found) Console.WriteLine(name + ": not there");
	}

	public static string Result()
	{
		if (Motorcycle_Controller.hasFinished) return "complete";
		if (Motorcycle_Controller.hasCrashed) return "failed: " + Moo_LevelFailed.reasonString;
		return "playing";
	}
}
