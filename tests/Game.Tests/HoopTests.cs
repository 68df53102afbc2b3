// Hoops out of turn, hoops shown and hidden, and the parachuters of a drop.
using UnityEngine;
using Xunit;

public class HoopTests
{
	[Fact]
	public void AHoopFlownOutOfTurnDoesNotCount()
	{
		Steps.Start("hoops");
		Play.Frames(60);
		Play.Frames(25, KeyCode.W);
		Play.Move(0, 2, 13);
		Play.Frames(200, KeyCode.UpArrow);
		Assert.True(Motorcycle_Controller.self.transform.position.z > 16f);
		Assert.Equal(0, LoopScript.currentId);
	}

	[Fact]
	public void HoopsHideAndShowTogether()
	{
		Steps.Start("hoops");
		Play.Frames(1);
		LoopScript.hideAllLoops();
		Assert.Null(GameObject.Find("hoop_1"));
		LoopScript.showAllLoops();
		Assert.NotNull(GameObject.Find("hoop_2"));
	}

	[Fact]
	public void TheDropMakesAParachuterPerCastawayThatLeavesAfterItsTimeout()
	{
		Steps.Start("rescue");
		Play.Frames(100);
		Play.Frames(25, KeyCode.W);
		Play.Move(0, 1.2f, 20);
		Play.Frames(200);
		Play.Move(3, 1.2f, 20);
		Play.Frames(300);
		Play.Move(0, 2, 25);
		Play.Frames(2);
		int made = 0;
		GameObject parachuter;
		while ((parachuter = GameObject.Find("parachuter")) != null) {
			parachuter.name = "counted";
			made++;
		}
		Assert.Equal(Game_Passenger.maxPassengers, made);
		Play.Frames(120);
		Assert.Null(GameObject.Find("counted"));
	}
}
