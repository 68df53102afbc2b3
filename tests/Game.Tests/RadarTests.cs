// The radar: objectives come and go; blips follow the heading, the range and the rim.
using UnityEngine;
using Xunit;

public class RadarTests
{
	/// <summary>
	/// The radar quad's children are the blips, looked up through MooHud.self on every access so
	/// each test sees the HUD of the level it has just started.
	/// </summary>
	static Transform radar { get { return MooHud.self.radar_quad.transform; } }

	/// <summary>
	/// Counts only the radar's direct children whose name matches exactly, because enumerating a
	/// Transform yields its immediate children only.
	/// </summary>
	internal static int blips(string kind)
	{
		int count = 0;
		foreach (Transform b in radar) {
			if (b.name == kind) count++;
		}
		return count;
	}

	/// <summary>
	/// Returns the first matching child or null, and the callers dereference the result straight
	/// away, so a missing blip fails the test with a null reference.
	/// </summary>
	static Transform blip(string kind)
	{
		foreach (Transform b in radar) {
			if (b.name == kind) return b;
		}
		return null;
	}

	[Fact]
	public void ACastawayLeavesTheRadarWhenLifted()
	{
		Steps.Start("rescue");
		Play.Frames(5);
		// The rescue level shows two objective blips at first, and lifting the castaway removes
		// exactly one of them.
		Assert.Equal(2, blips("blip_objective"));
		Steps.Hover();
		Play.Move(0, 1.2f, 20);
		Play.Frames(100);
		Assert.Equal(1, blips("blip_objective"));
	}

	[Fact]
	public void BlipsTurnWithTheHeadingAndStopAtTheRim()
	{
		Steps.Start("hoops");
		Play.Frames(5);
		GameObject ahead = new GameObject("ahead");
		ahead.transform.position = new Vector3(0, 0, 25);
		GameObject far = new GameObject("far");
		far.transform.position = new Vector3(0, 0, -500);
		MeshRadar.registerTarget(ahead, false, true, false, false, false);
		MeshRadar.registerTarget(far, false, false, true, false, false);
		Play.Frames(1);
		Transform special = blip("blip_special"), exit = blip("blip_exit");
		// The target 25 units ahead is drawn at y 0.25, while the one 500 units behind would fall
		// far outside the quad and is held at -0.5, the rim.
		Assert.Equal(0.25f, special.localPosition.y, 2);
		Assert.Equal(-0.5f, exit.localPosition.y, 2);

		// Turning the motorcycle 90 degrees about y moves the ahead blip from the top of the radar
		// to the left side, at x -0.25 and y 0.
		Motorcycle_Controller.self.transform.eulerAngles = new Vector3(0, 90, 0);
		Play.Frames(1);
		Assert.Equal(-0.25f, special.localPosition.x, 1);
		Assert.Equal(0f, special.localPosition.y, 1);
	}

	[Fact]
	public void ReRegisteringChangesTheKindAndGoneTargetsDropOut()
	{
		Steps.Start("hoops");
		Play.Frames(5);
		// This count already includes the level's own blips, so both later checks are made
		// relative to it.
		int before = radar.childCount;
		GameObject target = new GameObject("target");
		MeshRadar.registerTarget(target, true, false, false, false, false);
		// Registering the same object a second time replaces its kind rather than adding a blip,
		// so the radar gains only one child, and it is an exit blip.
		MeshRadar.registerTarget(target, false, false, true, false, false);
		Play.Frames(1);
		Assert.Equal(before + 1, radar.childCount);
		Assert.Equal(1, blips("blip_exit"));
		// Destroy only takes effect at the end of the frame, so the test waits two frames before
		// expecting the radar to be back to its earlier size.
		Object.Destroy(target);
		Play.Frames(2);
		Assert.Equal(before, radar.childCount);
	}
}
