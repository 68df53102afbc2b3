// Cars: the player's jeep in the drive mission, computer drivers on their routes, and the roll
// correction of CarScript.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class CarTests
{
	static CarScript levelCar(string name, string mission = "transport")
	{
		Steps.Start(mission);
		Play.Frames(1);
		return GameObject.Find(name).GetComponent<CarScript>();
	}

	/// <summary>Gives the driver a new route through the points, as a scene object with them as children.</summary>
	static Vector3[] route(CarScript car, params Vector3[] points)
	{
		GameObject route = new GameObject("test_route");
		foreach (Vector3 p in points) new GameObject("point").transform.parent = route.transform;
		for (int i = 0; i < points.Length; i++) route.transform.GetChild(i).position = points[i];
		car.myDriver.setWaypointString("test_route");
		return points;
	}

	static float across(CarScript car, Vector3 point)
	{
		Vector3 d = car.transform.position - point;
		d.y = 0;
		return d.magnitude;
	}

	/// <summary>Runs frames until the car is within reach of the point; false if it never gets there.</summary>
	static bool reaches(CarScript car, Vector3 point, int frames)
	{
		for (int i = 0; i < frames; i++) {
			Play.Frames(1);
			if (across(car, point) < AIDriver.REACH) return true;
		}
		return false;
	}

	static Vector3 at(string name) { return GameObject.Find(name).transform.position; }

	[Fact]
	public void TheThrottleDrivesTheJeepTheArrowsSteerItAndAfterACrashTheThrottleRestarts()
	{
		CarScript jeep = levelCar("static_jeep_1", "drive");
		Play.Frames(50, KeyCode.W);
		Assert.True(jeep.transform.position.z > 5f);
		Assert.True(jeep.forwardSpeed > 2f);
		Play.Frames(40, KeyCode.RightArrow);
		Assert.True(jeep.transform.forward.x > 0.3f);
		Play.Frames(80, KeyCode.LeftArrow);
		Assert.True(jeep.transform.forward.x < -0.3f);

		jeep.transform.position = new Vector3(0, 0.3f, 0);
		Play.Frames(40);
		Assert.StartsWith("failed: ", Play.Result());
		Play.Frames(1, KeyCode.S);
		Play.Frames(50);
		Assert.Equal("playing", Play.Result());
		Assert.True(LevelManager.playing);
	}

	[Fact]
	public void AJeepFollowsItsTwoWaypointRouteAndLoops()
	{
		CarScript jeep = levelCar("static_jeep_2");
		// The scene holds jeep 2 at its first waypoint until the first item is delivered.
		Game_Grabbing.numDropped = 1;
		Assert.True(reaches(jeep, at("waypoint_0"), 250));
		Assert.True(reaches(jeep, at("waypoint_1"), 250));
		Assert.True(reaches(jeep, at("waypoint_0"), 250));
	}

	[Fact]
	public void ADriverWaitsAtAPauseWaypointUntilItsItemIsDelivered()
	{
		CarScript jeep = levelCar("static_jeep_3");
		jeep.myDriver.pauseForItem = new List<int> { 0 };
		Vector3[] points = route(jeep, new Vector3(15, 0, -1), new Vector3(15, 0, 3));
		Assert.True(reaches(jeep, points[0], 150));
		Play.Frames(50);
		Assert.True(across(jeep, points[0]) < AIDriver.REACH);
		Assert.True(jeep.myDriver.brakeDown);
		Game_Grabbing.numDropped = 1;
		Assert.True(reaches(jeep, points[1], 150));
	}

	[Fact]
	public void WithoutLoopingADriverStopsAtTheLastWaypoint()
	{
		CarScript jeep = levelCar("static_jeep_3");
		jeep.myDriver.doLoop = false;
		Vector3[] points = route(jeep, new Vector3(15, 0, -1), new Vector3(15, 0, 3));
		Assert.True(reaches(jeep, points[1], 200));
		Play.Frames(50);
		Assert.True(across(jeep, points[1]) < AIDriver.REACH);
		Assert.True(jeep.body.velocity.magnitude < 0.1f);
	}

	[Fact]
	public void ACarWithAnEmptyRouteStands()
	{
		CarScript jeep = levelCar("static_jeep_2");
		Vector3 start = jeep.transform.position;
		jeep.myDriver.setWaypointString(string.Empty);
		Play.Frames(100);
		Assert.False(jeep.myDriver.accelDown || jeep.myDriver.brakeDown);
		Assert.True(across(jeep, start) < 0.05f);
	}

	/// <summary>Raising one side by 20 degrees gives wheel travels differing by about 0.35 a side:
	/// the two sides' sums differ by more than the cut-off of 0.5, one left wheel against one right
	/// wheel does not.</summary>
	[Theory]
	[InlineData(20f)]
	[InlineData(-20f)]
	public void ALeaningCarLoosensTheGripOnTheSideItLeansTo(float roll)
	{
		CarScript car = levelCar("static_jeep_3");
		Play.Frames(50);
		car.transform.rotation = Quaternion.AngleAxis(roll, car.transform.forward) * car.transform.rotation;
		Play.Frames(2);
		bool leansLeft = car.suspensionFL.transform.position.y < car.suspensionFR.transform.position.y;
		float leaningSide = leansLeft ? car.slideFactorFLtarg + car.slideFactorRLtarg : car.slideFactorFRtarg + car.slideFactorRRtarg;
		float otherSide = leansLeft ? car.slideFactorFRtarg + car.slideFactorRRtarg : car.slideFactorFLtarg + car.slideFactorRLtarg;
		Assert.True(leaningSide < otherSide - 0.5f);
	}

	[Fact]
	public void ACarInStickyModeKeepsGravityAlongItsDownUntilItLeavesIt()
	{
		CarScript car = levelCar("static_jeep_1");
		car.m_sticky = true;
		Play.Frames(1);
		Vector3 sticky = Physics.gravity;
		car.m_sticky = false;
		Play.Frames(1);
		Assert.True(sticky.y < -100f);
		Assert.Equal(-9.8f, Physics.gravity.y);
	}

	[Fact]
	public void ACarRolledInTheAirIsTurnedBackTowardLevel()
	{
		CarScript car = levelCar("static_jeep_3");
		Play.Frames(50);
		car.transform.position += Vector3.up * 5;
		car.transform.rotation = Quaternion.AngleAxis(30, car.transform.forward) * car.transform.rotation;
		Play.Frames(10);
		float roll = car.transform.localEulerAngles.z;
		Assert.True(roll < 20 || roll > 340);
	}
}
