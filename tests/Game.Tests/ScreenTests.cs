// Messages, camera cuts and sounds on their way to the screen.
using UnityEngine;
using Xunit;

public class ScreenTests
{
	[Fact]
	public void ATransportDropCutsToTheDropThenToastsTheNextItem()
	{
		Steps.Start("transport");
		Play.Frames(200);
		Steps.Hover();
		Play.Move(0, 1.5f, 12);
		Play.Frames(10);
		Play.Move(0, 2, 20);
		Play.Frames(60);
		Play.Move(0, 2, 25);
		Play.Frames(2);
		// Right after the drop the Instructor is busy and the camera sits exactly at
		// cam_dropping_pos.
		Assert.True(Instructor.isBusy);
		Assert.Equal(GameObject.Find("cam_dropping_pos").transform.position, Camera.main.transform.position);
		// After 248 more steps the cut has ended and no toast is shown yet, and the "next item"
		// toast appears within a further 100 steps.
		Play.Frames(248);
		Assert.False(Instructor.isBusy);
		Assert.Equal(string.Empty, Steps.Text("toast"));
		Play.Frames(100);
		Assert.Equal("Get the next item...", Steps.Text("toast"));
	}

	[Fact]
	public void TimedFlashesEndAndLongerTextsLastLonger()
	{
		Steps.Start("hoops");
		Play.Frames(200);
		// The icon appears at once, and the ten-step flash stays busy through nine steps and ends
		// on the tenth, leaving the text empty.
		Instructor.flashTimed("Go!", 10, "radar");
		Assert.Equal("radar", Steps.Text("instruction_icon"));
		Play.Frames(9);
		Assert.True(Instructor.isBusy);
		Play.Frames(1);
		Assert.False(Instructor.isBusy);
		Assert.Equal(string.Empty, Steps.Text("instruction"));

		Assert.True(stepsShown("Go!") < stepsShown("Make your way to the exit landing zone!"));

		// An indefinite flash stays up through 500 steps and ends only when it is hidden
		// explicitly.
		Instructor.flashIndefinite("Lift to gain height...", "throttle_up");
		Play.Frames(500);
		Assert.True(Instructor.isBusy);
		Instructor.hideAllInstruction();
		Assert.False(Instructor.isBusy);
	}

	/// <summary>
	/// Counts the steps until the Instructor stops being busy, with a limit of 500 so an
	/// instruction that never ends fails the assert instead of looping forever.
	/// </summary>
	static int stepsShown(string text)
	{
		Instructor.flashTimed(text);
		int steps = 0;
		while (Instructor.isBusy && steps < 500) {
			Play.Frames(1);
			steps++;
		}
		Assert.False(Instructor.isBusy);
		return steps;
	}

	[Fact]
	public void ALevelSetsItsSkyAndRain()
	{
		Steps.Start("hoops");
		DeleteTestStuff setup = GameObject.Find("level_setup").GetComponent<DeleteTestStuff>();
		setup.enableRain = true;
		setup.skyDay = false;
		setup.skyNight = true;
		// One step is enough for the setup flags to apply, turning the rain on and the sun's
		// intensity down to zero for the night sky.
		Play.Frames(1);
		Assert.True(GameObject.Find("rain").activeSelf);
		Assert.Equal(0f, GameObject.Find("sun").GetComponent<Light>().intensity);
	}
}
