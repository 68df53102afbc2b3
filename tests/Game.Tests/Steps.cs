// Shared by the tests: a mission's level in the host's scene, stepped with Play.Frames.
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Steps
{
	/// <summary>Loads the mission's level with no saved progress.</summary>
	public static void Start(string mission, int level = -1)
	{
		PlayerPrefs.DeleteAll();
		Play.Start(mission, level);
	}

	/// <summary>Raises the throttle from nothing to the hover band.</summary>
	public static void Hover() { Play.Frames(25, KeyCode.W); }

	public static string Text(string objectName) { return GameObject.Find(objectName).GetComponent<TextMesh>().text; }
}
