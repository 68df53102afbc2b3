// The slips mended in the game's code: each test fails on the slip.
using UnityEngine;
using Xunit;

public class SlipTests
{
	[Fact]
	public void JeepThreeStartsAtItsOwnSpot()
	{
		Steps.Start("transport");
		Play.Frames(1);
		Vector3 spot = GameObject.Find("area_jeep3_pos").transform.position;
		Vector3 jeep = GameObject.Find("static_jeep_3").transform.position;
		Assert.Equal(spot.x, jeep.x, 1);
		Assert.Equal(spot.z, jeep.z, 1);
	}

	[Fact]
	public void AfterTheFirstNudgeThePointerMovesToTheNextTarget()
	{
		Steps.Start("nudge");
		Play.Frames(200);
		Steps.Hover();
		Play.Move(0, 1.8f, 9);
		Play.Frames(20);
		Play.Frames(250, KeyCode.UpArrow);
		Assert.Equal(1, Game_Nudge.numNudged);
		Vector3 next = GameObject.Find("nudge_target_1").transform.position;
		Vector3 pointer = BoardingTriggers.pickupTrigger.transform.position;
		Assert.Equal(next.x, pointer.x, 2);
		Assert.Equal(next.z, pointer.z, 2);
	}

	[Fact]
	public void SteeringHidesTheFlightHintOnALaterLevel()
	{
		Steps.Start("herc");
		Play.Frames(100);
		DeleteTestStuff.forceShowExit = true;
		Play.Move(0, 0.3f, 10);
		Play.Frames(200);
		Play.Frames(30, KeyCode.LeftArrow);
		while (Steps.Text("instruction") != "Get to the landing area!") Play.Frames(1);
		Play.Frames(2, KeyCode.LeftArrow);
		Assert.Equal(string.Empty, Steps.Text("instruction"));
	}
}
