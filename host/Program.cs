// The start: dotnet run --project host -- MISSION [LEVEL] [--editor], then commands on standard input.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Checks the mission against Play.defaultLevels, starts play, prints the placed objects, then
/// passes each standard-input line to Play.Run until input ends or Run returns false, and prints
/// the result.
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		List<string> words = new List<string>(args);
		bool editor = words.Remove("--editor");
		if (words.Count == 0 || !Play.defaultLevels.ContainsKey(words[0])) {
			Console.Error.WriteLine("usage: host MISSION [LEVEL] [--editor]; MISSION one of " + string.Join(", ", Play.defaultLevels.Keys));
			return 2;
		}
		// A level that is not an integer makes int.Parse throw; with no level, -1 is passed.
		Play.Start(words[0], words.Count > 1 ? int.Parse(words[1]) : -1, editor);
		foreach (GameObject g in Scenes.placed) Console.WriteLine("placed: " + g.name + " at " + g.transform.position);
		string line;
		while ((line = Console.ReadLine()) != null && Play.Run(line)) { }
		Console.WriteLine("result: " + Play.Result());
		return 0;
	}
}
