// The slips mended in the game's code: each test fails on the slip (the nudge pointer is checked in
// the nudge mission's test).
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
	public void SteeringHidesTheFlightHintOnALaterLevel()
	{
		Steps.Start("herc");
		Play.Frames(100);
		DeleteTestStuff.forceShowExit = true;
		Play.Move(0, 0.3f, 10);
		Play.Frames(200);
		Play.Frames(30, KeyCode.LeftArrow);
		for (int i = 0; i < 300 && Steps.Text("instruction") != "Get to the landing area!"; i++) Play.Frames(1);
		Assert.Equal("Get to the landing area!", Steps.Text("instruction"));
		Play.Frames(2, KeyCode.LeftArrow);
		Assert.Equal(string.Empty, Steps.Text("instruction"));
	}
}
