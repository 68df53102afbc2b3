// The keyboard standing in for the on-screen controls, through the game's own flight model.
using UnityEngine;
using Xunit;

/// <summary>
/// Drives the game with held keys through Play.Frames. It reads back the chinook's transform and
/// altitude, the throttle, the stall sound and which on-screen controls are active.
/// </summary>
public class ControlTests
{
	[Fact]
	public void HeldKeysClimbFlyForwardAndTurnTheChinook()
	{
		// Sixty frames let the level start before any key. W then raises the throttle, and fifty
		// free frames let the climb carry on.
		Steps.Start("hoops");
		Play.Frames(60);
		Transform heli = Motorcycle_Controller.self.transform;
		Play.Frames(40, KeyCode.W);
		Play.Frames(50);
		Assert.True(heli.position.y > 1f);
		Assert.True(Motorcycle_Controller.altitude > 0.5f);

		float z = heli.position.z;
		Play.Frames(50, KeyCode.UpArrow);
		Assert.True(heli.position.z > z + 0.3f);

		// Holding A must give a yaw between 300 and 350 degrees, which is a turn of 10 to 60
		// degrees below 0.
		Play.Frames(50, KeyCode.A);
		float yaw = heli.eulerAngles.y;
		Assert.True(yaw > 300f && yaw < 350f);
	}

	[Fact]
	public void DroppingBelowTwoAfterFlyingHighWarnsWithTheStallSoundThenClears()
	{
		Steps.Start("hoops");
		Play.Frames(60);
		Play.Frames(60, KeyCode.W);
		Play.Frames(150);
		Assert.True(Motorcycle_Controller.altitude > 2.5f);
		// The jump to a height of 2.1 after climbing above 2.5 must bring the toast and the stall
		// clip within two frames, and the clip must stop within ten more.
		Play.Move(0, 2.1f, 0);
		Play.Frames(2);
		Assert.Equal("Low Altitude!", Steps.Text("toast"));
		Assert.True(stall().isPlaying);
		Play.Frames(10);
		Assert.False(stall().isPlaying);
	}

	static AudioSource stall()
	{
		// Returns null if no source holds the stall clip, in which case the isPlaying checks
		// throw.
		foreach (AudioSource s in SoundHandler.self.GetComponents<AudioSource>()) {
			if (s.clip == SoundHandler.self.clip_stall) return s;
		}
		return null;
	}

	[Fact]
	public void TheThrottleMovesAboutOnePerSecondWithinItsRange()
	{
		Steps.Start("hoops");
		Play.Frames(1);
		// A push-up sets the throttle to 0.5. Ten frames of W bring it to 0.7, so at one unit per
		// second each frame is 0.02 seconds: 10 × 0.02 = 0.2.
		ControlHandler.self.throttleStick.pushup(true);
		Assert.Equal(0.5f, ControlHandler.throttleAmount);
		Play.Frames(10, KeyCode.W);
		Assert.Equal(0.7f, ControlHandler.throttleAmount, 3);
		// Sixty frames of S would take 1.2 off the 0.7 held, so reading exactly 0 shows the
		// throttle is clamped at its floor.
		Play.Frames(60, KeyCode.S);
		Assert.Equal(0f, ControlHandler.throttleAmount);
		ControlHandler.self.throttleStick.pushup(true);
		ControlHandler.self.throttleStick.reset();
		Assert.Equal(0f, ControlHandler.throttleAmount);
	}

	[Fact]
	public void SubSetShowsJustTheTaughtControl()
	{
		Steps.Start("hoops");
		Play.Frames(1);
		// subSet with the joystick shows it alone. showControls then brings back the others, and
		// hideControls hides them all.
		ControlHandler.subSet(ControlHandler.self.joystick, true);
		Assert.True(ControlHandler.self.joystick.gameObject.activeSelf);
		Assert.False(ControlHandler.self.throttleStick.gameObject.activeSelf);
		Assert.False(ControlHandler.self.btn_fire.activeSelf);
		ControlHandler.showControls(true);
		Assert.True(ControlHandler.self.throttleStick.gameObject.activeSelf);
		Assert.True(ControlHandler.self.btnRotRight2.activeSelf);
		ControlHandler.hideControls(true);
		Assert.False(ControlHandler.self.joystick.gameObject.activeSelf);
	}
}
