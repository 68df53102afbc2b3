// Hoops out of turn, and hoops shown and hidden.
using UnityEngine;
using Xunit;

/// <summary>
/// Flies the chinook through hoops with Play.Move and the up arrow, then checks LoopScript's count
/// and whether the hoops can be found.
/// </summary>
public class HoopTests
{
	[Fact]
	public void AHoopFlownOutOfTurnDoesNotCount()
	{
		Steps.Start("hoops");
		Play.Frames(60);
		Steps.Hover();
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
}
