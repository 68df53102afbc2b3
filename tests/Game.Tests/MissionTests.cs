// Every mission played from its start to the level's end in the host's scene, on keys and moves.
using UnityEngine;
using Xunit;

/// <summary>
/// Plays each mission from Steps.Start to completion by holding keys and placing the chinook with
/// Play.Move. It checks each mission's counters along the way and finishes with landAtExit.
/// Key-free frame counts are waits for passengers, ropes, drops and missiles to finish.
/// </summary>
public class MissionTests
{
	/// <summary>Passengers of the herc and parachute missions walk off first.</summary>
	static void landAtExit(int frames = 100)
	{
		Play.Move(0, 0.3f, 30);
		Play.Frames(frames);
		Assert.Equal("complete", Play.Result());
	}

	[Fact]
	public void TutorialTeachesEachControlThenTheRadar()
	{
		Steps.Start("tutorial");
		// Each key is held after a wait of 131 or 186 frames, in the order S, W, up arrow, left
		// arrow, A.
		Play.Frames(131);
		Play.Frames(5, KeyCode.S);
		Play.Frames(186);
		Play.Frames(15, KeyCode.W);
		Play.Frames(186);
		Play.Frames(5, KeyCode.UpArrow);
		Play.Frames(186);
		Play.Frames(5, KeyCode.LeftArrow);
		Play.Frames(186);
		Play.Frames(5, KeyCode.A);
		Play.Frames(200);
		Assert.Equal("Fly to the blip on the radar!", Steps.Text("instruction"));
		Play.Move(0, 2, 14);
		Play.Frames(100);
		Assert.Equal("complete", Play.Result());
	}

	[Fact]
	public void HercPassengersWalkAboardAtThePickupAndOffAtTheExit()
	{
		Steps.Start("herc");
		Play.Frames(100);
		// Passengers board at z 10, and the state is flight after 700 frames. Landing at the exit
		// completes only after another 200 frames.
		Play.Move(0, 0.3f, 10);
		Play.Frames(700);
		Assert.Equal(Game_Herc.gameState.flight, Game_Herc.gState);
		Play.Move(0, 0.3f, 30);
		Play.Frames(100);
		Assert.Equal("playing", Play.Result());
		Play.Frames(200);
		Assert.Equal("complete", Play.Result());
	}

	[Fact]
	public void HercBlockageClearedWithMissilesThenTheExit()
	{
		Steps.Start("herc", 3);
		Play.Frames(100);
		Play.Move(0, 0.3f, 10);
		Play.Frames(200);
		Play.Frames(30, KeyCode.LeftArrow);
		Play.Frames(100);
		Steps.Hover();
		Play.Move(0, 1.5f, 22);
		Play.Frames(60);
		// The exit trigger stays inactive until the missile fired from z 22 has had its hundred
		// frames.
		Assert.False(BoardingTriggers.exitTrigger.gameObject.activeSelf);
		Play.Frames(1, KeyCode.Space);
		Play.Frames(100);
		Assert.True(BoardingTriggers.exitTrigger.gameObject.activeSelf);
		landAtExit(300);
	}

	[Fact]
	public void ParachuteDropAfterBoardingThenTheExit()
	{
		Steps.Start("parachute");
		Play.Frames(100);
		Play.Move(0, 0.3f, 10);
		Play.Frames(200);
		Play.Frames(30, KeyCode.LeftArrow);
		Play.Frames(100);
		Play.Move(0, 2, 25);
		Play.Frames(300);
		Assert.True(LevelScript.canLand);
		landAtExit(300);
	}

	[Fact]
	public void RescueLiftsEachCastawayByRopeThenTheDropAndTheExit()
	{
		Steps.Start("rescue");
		Play.Frames(100);
		Steps.Hover();
		Play.Move(0, 1.2f, 20);
		Play.Frames(200);
		Play.Move(3, 1.2f, 20);
		Play.Frames(300);
		Assert.Equal(2, Game_Passenger.numCollected);
		Play.Move(0, 2, 25);
		Play.Frames(2);
		// Renaming each parachuter found lets the next Find reach another one; two are counted,
		// and all are gone 120 frames later.
		int parachuters = 0;
		GameObject parachuter;
		while ((parachuter = GameObject.Find("parachuter")) != null) {
			parachuter.name = "counted";
			parachuters++;
		}
		Assert.Equal(2, parachuters);
		Play.Frames(120);
		Assert.Null(GameObject.Find("counted"));
		Play.Frames(180);
		landAtExit();
	}

	[Fact]
	public void TransportCarriesEachItemToTheDropZoneThenTheExit()
	{
		Steps.Start("transport");
		Play.Frames(200);
		GameObject jeep = GameObject.Find("static_jeep_1");
		jeep.GetComponent<Game_Grabbing>().landingObject = null;
		Steps.Hover();
		// Each pass hooks an item at x 0, then at x 6, carries it over z 20 and lets it go at z
		// 25.
		for (int i = 0; i < 2; i++) {
			Play.Move(i * 6, 1.5f, 12);
			Play.Frames(10);
			Play.Move(0, 2, 20);
			Play.Frames(60);
			Play.Move(0, 2, 25);
			Play.Frames(320);
		}
		Assert.Equal(2, Game_Grabbing.numDropped);
		// Without a landing spot the jeep falls where it was let go.
		Assert.True(jeep.transform.position.y < 0.5f);
		landAtExit();
	}

	[Fact]
	public void MagnetCollectsEverySpikeThenTheDropAndTheExit()
	{
		Steps.Start("magnet");
		Play.Frames(200);
		Steps.Hover();
		Play.Move(0, 1.6f, 12);
		Play.Frames(100);
		Play.Move(6, 1.6f, 12);
		Play.Frames(160);
		// All maxPins spikes must be lifted across the two passes at x 0 and x 6.
		Assert.Equal(Game_Magnet.maxPins, Game_Magnet.numLifted);
		Play.Move(0, 2, 25);
		Play.Frames(300);
		landAtExit();
	}

	[Fact]
	public void MissilePairsBombEveryTargetThenTheExit()
	{
		Steps.Start("missile");
		Play.Frames(60);
		// Each bombed target takes its objective blip off the radar: two blips at first, one after
		// the first pair, none after the second.
		Assert.Equal(2, RadarTests.blips("blip_objective"));
		Steps.Hover();
		Play.Move(0, 1.5f, 12);
		Play.Frames(200);
		Play.Frames(1, KeyCode.Space);
		Play.Frames(60);
		Assert.Equal(1, RadarTests.blips("blip_objective"));
		Play.Frames(1, KeyCode.Space);
		Play.Frames(100);
		Assert.Equal(2, TargetLocator.numTargsExploded());
		Assert.Equal(0, RadarTests.blips("blip_objective"));
		landAtExit();
	}

	[Fact]
	public void NudgeKnocksEachTargetOffItsSpotThenTheExit()
	{
		Steps.Start("nudge");
		Play.Frames(200);
		Steps.Hover();
		// Each target is approached at x 0, then at x 5, and pushed with the up arrow for 250
		// frames.
		for (int i = 0; i < 2; i++) {
			Play.Move(i * 5, 1.8f, 9);
			Play.Frames(20);
			Play.Frames(250, KeyCode.UpArrow);
			if (i == 0) {
				// The pickup pointer has moved on to the next target.
				Assert.Equal(1, Game_Nudge.numNudged);
				Vector3 next = GameObject.Find("nudge_target_1").transform.position;
				// Only x and z are compared, to two decimals; the pickup trigger's height is not
				// checked.
				Assert.Equal(next.x, BoardingTriggers.pickupTrigger.transform.position.x, 2);
				Assert.Equal(next.z, BoardingTriggers.pickupTrigger.transform.position.z, 2);
			}
		}
		Play.Frames(100);
		Assert.Equal(2, Game_Nudge.numNudged);
		landAtExit();
	}

	[Fact]
	public void HoopsFlownInTurnThenTheExit()
	{
		Steps.Start("hoops");
		Play.Frames(60);
		Steps.Hover();
		for (int i = 0; i < 3; i++) {
			Play.Move(0, 2, 6 + i * 7);
			Play.Frames(200, KeyCode.UpArrow);
		}
		// Three of three points, each number wrapped by TT.blue.
		Assert.Equal("[Points:" + TT.blue("3") + "/" + TT.blue("3") + "]", Steps.Text("mission_line"));
		landAtExit();
	}

	[Fact]
	public void FreeplayEndsOnStoppingInThePickupArea()
	{
		Steps.Start("freeplay");
		// With levelMax already at 50, the freeplay finish must leave it unchanged. Stopping at
		// the pickup spot ends freeplay.
		PlayerPrefs.SetInt("levelMax", 50);
		Play.Frames(80);
		Play.Move(0, 0.3f, 10);
		Play.Frames(80);
		Assert.Equal("complete", Play.Result());
		Assert.Equal(50, PlayerPrefs.GetInt("levelMax", 0));
	}
}
