// The missile rules: which target is taken, pending pairs, the pool, and the refusals.
using UnityEngine;
using Xunit;

/// <summary>
/// Sets up the missile level with the chinook hovering at height 1.5 facing the crates, then checks
/// which target is chosen and when firing is refused.
/// </summary>
public class MissileTests
{
	static void hoverFacingTargets()
	{
		Steps.Start("missile");
		Play.Frames(60);
		Steps.Hover();
		Play.Move(0, 1.5f, 12);
		Play.Frames(200);
	}

	static void fire()
	{
		// Presses Space for one frame and gives one more frame before the test reads the result.
		Play.Frames(1, KeyCode.Space);
		Play.Frames(1);
	}

	[Fact]
	public void TheTargetNearestTheLineAheadIsTaken()
	{
		hoverFacingTargets();
		Assert.Equal("crate_0", TargetLocator.most_central_target.name);
		Motorcycle_Controller.self.transform.LookAt(new Vector3(4, 1.5f, 20));
		Assert.Equal("crate_1", TargetLocator.most_central_target.name);
		Motorcycle_Controller.self.transform.LookAt(new Vector3(0, 1.5f, 0));
		// Looking back at the origin leaves no target chosen at all.
		Assert.Null(TargetLocator.most_central_target);
	}

	[Fact]
	public void NoShotTooLowNorWhileReloading()
	{
		Steps.Start("missile");
		// Without hovering, the chinook is still too low to fire 260 frames after start, and no
		// missile is left pending.
		Play.Frames(260);
		fire();
		Assert.Equal("Too low!", Steps.Text("toast"));
		Assert.Equal(0, Game_Missile.numPendingMissiles);

		Steps.Hover();
		Play.Move(0, 1.5f, 12);
		Play.Frames(5);
		// A second shot five frames after the first is refused as reloading.
		fire();
		Play.Frames(5);
		fire();
		Assert.Equal("Reloading...", Steps.Text("toast"));
	}
}
