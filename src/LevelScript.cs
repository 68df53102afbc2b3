using UnityEngine;

/// <summary>
/// The game controller in each level's scene: ticks every mission each fixed step and completes the
/// level when the vehicle comes to rest in the exit area once a mission has opened it.
/// </summary>
public class LevelScript : MonoBehaviour {
	
	public static bool canLand = false;
	public static bool shown_hint_intro = false;
	
	public static bool validState() {
		return LevelManager.playing && !LevelManager.loading && Motorcycle_Controller.goodToGo;
	}
	
	void Awake() {
		canLand = false;
		shown_hint_intro = false;
	}
	
	void OnLevelWasLoaded(int level) {
		LevelManager.RegisterSceneDidLoad();
	}
	
	void FixedUpdate() {
		if (LevelManager.playing) {
			shown_hint_intro = true;
		}
		
		Game_Tutorial.fixedTick();
		Game_Herc.fixedTick();
		Game_Passenger.fixedTick();
		Game_Grabbing.fixedTick();
		Game_Magnet.fixedTick();
		Game_Missile.fixedTick();
		Game_Nudge.fixedTick();
		Game_Hoopy.fixedTick();
		BoatScript.staticUpdate();
		Billboarder.StaticUpdate();
		
		// Herc levels finish through Game_Herc's own unloading at the exit.
		if (canLand && DeleteTestStuff.current != null && !DeleteTestStuff.current.isHerc && Motorcycle_Controller.self != null) {
			bool stopped = Motorcycle_Controller.self.body.velocity.magnitude < 1f;
			if (Motorcycle_Controller.self.onGround && stopped && BoardingTriggers.inExitArea) {
				LevelManager.LevelComplete();
			}
		}
	}
}
