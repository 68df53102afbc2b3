// Loading and playing a level, finishing, crashing, restarting; pausing and leaving.
using UnityEngine;
using Xunit;

/// <summary>
/// Runs the hoops level through its whole course with Steps and Play. It checks LevelManager's
/// flags, the toast and brief texts, the stored levelMax, Time.timeScale and Engine.quit.
/// </summary>
public class LevelFlowTests
{
	[Fact]
	public void ALoadedLevelShowsItsBriefThenPlays()
	{
		Steps.Start("hoops");
		Assert.True(LevelManager.loading);
		Play.Frames(1);
		Assert.True(LevelManager.playing);
		Assert.False(LevelManager.loading);
		Play.Frames(25);
		Assert.Equal("06: Precision Flying", Steps.Text("brief_title"));
		Assert.Equal(6, LevelManager.currentLevelID);
	}

	[Fact]
	public void LandingAtTheExitCompletesOnlyOnceTheExitIsOpen()
	{
		Steps.Start("hoops");
		PlayerPrefs.SetInt("levelMax", 3);
		Play.Frames(60);
		// Landing at the exit spot while canLand is false leaves the result at playing; only
		// setting canLand lets the next frames complete the level.
		Play.Move(0, 0.3f, 30);
		Play.Frames(60);
		Assert.Equal("playing", Play.Result());

		LevelScript.canLand = true;
		Play.Frames(2);
		Assert.Equal("complete", Play.Result());
		Assert.Equal("Level complete", Steps.Text("toast"));
		// levelMax rises from 3 to 7, one past the completed level 6 reported by currentLevelID.
		Assert.Equal(7, PlayerPrefs.GetInt("levelMax", 0));

		// A second LevelComplete after the level is done must not toast again, so the cleared
		// toast stays empty.
		Persistent.Toast(string.Empty);
		LevelManager.LevelComplete();
		Assert.Equal(string.Empty, Steps.Text("toast"));
	}

	[Fact]
	public void ACrashFailsOnceAndTheThrottleRestartsTheLevel()
	{
		Steps.Start("hoops");
		Play.Frames(60);
		Steps.Hover();
		Play.Move(-7.2f, 1, 10);
		Play.Frames(100, KeyCode.LeftArrow);
		Assert.Equal("failed: You crashed!", Play.Result());

		// A later crash with another reason must not replace the first failure's toast.
		Moo_LevelFailed.reasonString = "Waterlogged!";
		LevelManager.LevelCrash();
		Assert.Equal("You crashed!", Steps.Text("toast"));

		// After the fail screen, two frames of W restart level 6 with the chinook back at z 0.
		Play.Frames(40);
		Play.Frames(2, KeyCode.W);
		Play.Frames(2);
		Assert.Equal("playing", Play.Result());
		Assert.Equal(6, LevelManager.currentLevelID);
		Assert.Equal(0f, Motorcycle_Controller.self.transform.position.z, 1);
	}

	[Fact]
	public void TheNoFlyZoneCountsDownToAFailUnlessLeft()
	{
		Steps.Start("hoops");
		// A zone the chinook starts in is entered before play begins, and left after.
		GameObject zone = GameObject.Find("no_fly_zone");
		Vector3 spot = zone.transform.position;
		zone.transform.position = Vector3.zero;
		Play.Frames(1);
		zone.transform.position = spot;
		Play.Frames(59);
		Steps.Hover();
		// Crossing from x 41 to x 39 shows Safe Zone. A stay of 1200 frames back at x 41 then ends
		// in a fail.
		Play.Move(41, 2, 0);
		Play.Frames(5);
		Play.Move(39, 2, 0);
		Play.Frames(5);
		Assert.Equal("Safe Zone", Steps.Text("toast"));
		Play.Move(41, 2, 0);
		Play.Frames(1200);
		Assert.Equal("failed: You abandoned the mission!", Play.Result());
	}

	[Fact]
	public void SinkingIntoTheSeaIsWaterlogged()
	{
		Steps.Start("hoops");
		Play.Frames(60);
		// Dropped at z 50, the chinook ends the level as Waterlogged within a hundred frames.
		Play.Move(0, 1, 50);
		Play.Frames(100);
		Assert.Equal("failed: Waterlogged!", Play.Result());
	}

	[Fact]
	public void ANewLevelStartsFromCleanState()
	{
		Steps.Start("hoops");
		Play.Frames(60);
		Steps.Hover();
		Play.Move(0, 2, 6);
		Play.Frames(200, KeyCode.UpArrow);
		// A passed hoop, a busy instructor and an open exit are all left set here, and loadLevel
		// must clear them by the next frame.
		Assert.Equal(1, LoopScript.currentId);
		Instructor.flashIndefinite("hint", string.Empty);
		LevelScript.canLand = true;

		LevelManager.loadLevel(6);
		Play.Frames(1);
		Assert.Equal(0, LoopScript.currentId);
		Assert.False(LevelScript.canLand);
		Assert.False(Instructor.isBusy);
	}

	[Fact]
	public void EscapePausesThenReturnResumesAndEscapeAgainQuits()
	{
		Steps.Start("hoops");
		Play.Frames(60);
		Play.Frames(1, KeyCode.Escape);
		Play.Frames(1);
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal("Exit?", Steps.Text("exit_screen"));
		// While paused, held W must advance neither the fixed-step count nor the throttle.
		int fixedSteps = Motorcycle_Controller.getFixedFrameCount();
		float throttle = ControlHandler.throttleAmount;
		Play.Frames(10, KeyCode.W);
		Assert.Equal(fixedSteps, Motorcycle_Controller.getFixedFrameCount());
		Assert.Equal(throttle, ControlHandler.throttleAmount);

		Play.Frames(1, KeyCode.Return);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(string.Empty, Steps.Text("exit_screen"));

		// The free frame between the two Escape presses lets the exit screen open, so the second
		// press quits.
		Play.Frames(1, KeyCode.Escape);
		Play.Frames(1);
		Play.Frames(1, KeyCode.Escape);
		Assert.True(Engine.quit);
	}
}
