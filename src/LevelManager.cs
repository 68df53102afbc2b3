using UnityEngine;

/// <summary>
/// Level and session state: which level is loaded, whether it is being played, and the load,
/// complete, crash and restart transitions. Levels are numbered as BriefReader indexes them.
/// </summary>
public class LevelManager {
	
	public const int FREEPLAY_LEVEL = 41;
	public const int DRIVING_LEVEL = 42;
	
	public static bool playing = false;
	public static bool loading = false;
	public static bool has_selected_one_level = false;
	public static bool isDriving = false;
	public static bool isFreeplay = false;
	public static int currentLevelID = -1;
	public static bool bikeDidLoad = false;
	
	/// <summary>
	/// Statics outlive scenes, so every mission's state is reset before the next scene loads.
	/// </summary>
	public static void loadLevel(int levelID) {
		DeleteTestStuff.cleanup();
		BoardingTriggers.cleanup();
		BoatScript.cleanup();
		BoatScript.boats.Clear();
		CarScript.allCars.Clear();
		Game_Drive.cleanup();
		Game_Grabbing.cleanUp();
		Game_Herc.cleanUp();
		Game_Hoopy.cleanup();
		Game_Magnet.cleanUp();
		Game_Missile.cleanup();
		Game_Nudge.cleanup();
		Game_Passenger.cleanUp();
		Game_Tutorial.cleanup();
		MeshRadar.cleanup();
		TargetLocator.cleanup();
		LoopScript.cleanup();
		
		currentLevelID = levelID;
		has_selected_one_level = true;
		isFreeplay = levelID == FREEPLAY_LEVEL;
		isDriving = levelID == DRIVING_LEVEL;
		playing = false;
		loading = true;
		bikeDidLoad = false;
		Moo_Brief.shownOneBrief = true;
		
		Application.LoadLevel("level" + levelID);
	}
	
	/// <summary>
	/// The new scene is there once LoadLevel's frame has ended: its points and brief are read then.
	/// </summary>
	public static void RegisterSceneDidLoad() {
		AirportManager.findPoints();
		BriefReader.setValuesForLevel(currentLevelID);
	}
	
	public static void RegisterLevelDidLoad() {
		loading = false;
		playing = true;
	}
	
	public static void RegisterBikeDidLoad() {
		bikeDidLoad = true;
	}
	
	/// <summary>
	/// Ends the level in success once; play stops, so later calls change nothing.
	/// </summary>
	public static void LevelComplete() {
		if (!playing) { return; }
		playing = false;
		Motorcycle_Controller.setFinished();
		if (PlayerPrefs.GetInt("levelMax", 0) < currentLevelID + 1) {
			PlayerPrefs.SetInt("levelMax", currentLevelID + 1);
		}
		Persistent.Toast("Level complete");
	}
	
	/// <summary>
	/// Fails the level once, with the reason the caller put in Moo_LevelFailed.
	/// </summary>
	public static void LevelCrash() {
		if (!playing) { return; }
		playing = false;
		Motorcycle_Controller.setCrashed();
		Persistent.Toast(Moo_LevelFailed.reasonString);
	}
	
	public static void restartLevel() {
		loadLevel(currentLevelID);
	}
}
