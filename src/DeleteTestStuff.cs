/*
 * Sets up a level scene from the settings on this component: mode flags, weather, and the routes,
 * start markers, pause lists and looping of up to three jeeps and three lorries found by scene
 * name. Start stores the instance in current and destroys its object when LevelManager reports no
 * selected level. The first LateUpdate copies the settings into shared statics and other managers,
 * places and configures each vehicle's AIDriver, attaches Game_Grabbing to carried objectives on
 * transport levels, hands static_jeep_1 to the camera and throttle on drive levels, and logs
 * repeat plays. cleanup strips Game_Grabbing from the same six vehicles and disables their driving
 * scripts.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
public class DeleteTestStuff : MonoBehaviour {

	/// <summary>
	/// These four statics are overwritten from the matching do* fields on the first LateUpdate, so
	/// until then they hold whatever the previous level left in them.
	/// </summary>
	public static bool showIntro = false;
	public static bool showTutorial;

	public static bool forceShowExit;
	public static bool forceShowDropzone;

	void Start(){
		current = this;
		if(!LevelManager.has_selected_one_level){
			Destroy (this.gameObject);
		}
	}
	/// <summary>
	/// Work is done once, guarded by didSet, in the first LateUpdate, so the Start methods of
	/// objects already in the scene have run before it.
	/// </summary>
	void LateUpdate(){
		if(didSet==false){
			didSet=true;
			LevelManager.RegisterLevelDidLoad();
			if( LevelManager.currentLevelID > -1 ){
				if( LevelManager.currentLevelID < Motorcycle_Controller.timeArray.Length ){
				}
			}
			Motorcycle_Controller.timeLeft = Motorcycle_Controller.timeAllowed;

			showIntro=doShowIntro;
			showTutorial=doShowTutorial;

			forceShowExit = doForceShowExit;
			forceShowDropzone = doForceShowDropzone;

			DayNightManager.setNormalised(dayNight);

			CameraFollow2D.enableRain(enableRain);
			// Both sky calls come after setNormalised, and if both flags are true setDay is called
			// last.
			if(skyNight==true){
				DayNightManager.setNight();
			}
			if(skyDay==true){
				DayNightManager.setDay();
			}
			// Each named vehicle needs an AIDriver; an empty path is still passed to
			// setWaypointString, but only a non-empty one turns the vehicle's scripts on through
			// enableStatic.
			setWaypoint("static_jeep_1",pathJeep1);
			setWaypoint("static_jeep_2",pathJeep2);
			setWaypoint("static_jeep_3",pathJeep3);
			
			setWaypoint("static_lorry_1",pathLorry1);
			setWaypoint("static_lorry_2",pathLorry2);
			setWaypoint("static_lorry_3",pathLorry3);
			
			// A missing marker gives null, and setVPos then moves that vehicle to the origin and
			// removes it from the radar instead of placing it.
			posJeep1 = GameObject.Find("area_jeep1_pos");
			posJeep2 = GameObject.Find("area_jeep2_pos");
			posJeep3 = GameObject.Find("area_jeep3_pos");
			
			posLorry1 = GameObject.Find("area_lorry1_pos");
			posLorry2 = GameObject.Find("area_lorry2_pos");
			posLorry3 = GameObject.Find("area_lorry3_pos");
			
			setVPos("static_jeep_1", posJeep1);
			setVPos("static_jeep_2", posJeep2);
			setVPos("static_jeep_3", posJeep3);
			
			setVPos("static_lorry_1", posLorry1);
			setVPos("static_lorry_2", posLorry2);
			setVPos("static_lorry_3", posLorry3);
			
			// targetString and targetObjects are parallel: targetObjects[i] starts as the
			// placement marker for the named object, and once the name is found the slot is
			// replaced by the object itself, which gets Game_Grabbing and is moved onto the
			// marker; for a name not found the marker stays in the slot.
			if(isTransport==true){
				for(int i=0;i<targetString.Count;i++){
					GameObject go = GameObject.Find(targetString[i]);
					if(go!=null){
						GameObject landingTarget = targetObjects[i];
						go.AddComponent<Game_Grabbing>();
						targetObjects[i]=go;
						enableStatic(go);
						
						go.transform.position = landingTarget.transform.position;
						go.transform.rotation = landingTarget.transform.rotation;
						
					} else {
						//objective is dead
					}
				}
				// Pairs each entry with landingObject at the same index, so landingObject needs at
				// least as many items as targetObjects; an already set landingObject is kept, and
				// slots still holding a marker are only touched if that marker has a
				// Game_Grabbing.
				for(int i=0;i<targetObjects.Count;i++){
					Game_Grabbing gg = targetObjects[i].GetComponent<Game_Grabbing>();
					if(gg!=null){
						if(gg.landingObject==null){
							gg.landingObject = landingObject[i];
						}
					}
				}
			}
			setPauseList("static_jeep_1",jeep1PauseForItem);
			setPauseList("static_jeep_2",jeep2PauseForItem);
			setPauseList("static_jeep_3",jeep3PauseForItem);
			
			setPauseList("static_lorry_1",lorry1PauseForItem);
			setPauseList("static_lorry_2",lorry2PauseForItem);
			setPauseList("static_lorry_3",lorry3PauseForItem);

			setLooping("static_jeep_1",loopJeep1);
			setLooping("static_jeep_2",loopJeep2);
			setLooping("static_jeep_3",loopJeep3);
			
			setLooping("static_lorry_1",loopLorry1);
			setLooping("static_lorry_2",loopLorry2);
			setLooping("static_lorry_3",loopLorry3);

			// driveObject is static, so it is cleared first to drop the vehicle from an earlier
			// level.
			driveObject = null;
			if(isDrive==true){
				// static_jeep_1 must exist on drive levels, since go is used without a null check;
				// clearing its waypoint string does not call enableStatic.
				GameObject go = GameObject.Find("static_jeep_1");
				driveObject = go;
				CameraFollow2D.self.camLookTarget = go.transform;
				CameraFollow2D.self.camPosTarget = go.transform.FindChild("posTarg");
				CameraFollow2D.self.camPosFixed = go.transform.FindChild("posTargFixed");

				setWaypoint("static_jeep_1",string.Empty);

				ControlHandler.self.throttleStick.pushup(true);
			}

			// levelMax is compared with the zero-based level ID while the message adds one:
			// levelMax 5 and ID 2 logs a repeat of level 3, followed by one type message for each
			// mode flag that is true.
			if(PlayerPrefs.GetInt("levelMax",0) > LevelManager.currentLevelID){
				GoogleAnalytics.LogEvent("User repeated level: " + (LevelManager.currentLevelID + 1));
				if(isDrive==true){
					GoogleAnalytics.LogEvent("User repeated level Type: Driving");
				}
				if(isHoopy==true){
					GoogleAnalytics.LogEvent("User repeated level Type: Hoops");
				}
				if(isMagnet==true){
					GoogleAnalytics.LogEvent("User repeated level Type: Magnet");
				}
				if(isMissile==true){
					GoogleAnalytics.LogEvent("User repeated level Type: Missile");
				}
				if(isNudge==true){
					GoogleAnalytics.LogEvent("User repeated level Type: Nudge");
				}
				if(isRescue==true){
					GoogleAnalytics.LogEvent("User repeated level Type: Rescue");
				}
				if(isTransport==true){
					GoogleAnalytics.LogEvent("User repeated level Type: Transport");
				}
				if(isTutorial==true){
					GoogleAnalytics.LogEvent("User repeated level Type: Tutorial");
				}

			}
		}
	}

	/// <summary>
	/// Assigned before the level check in Start, so it is set even when the object is then
	/// destroyed.
	/// </summary>
	public static DeleteTestStuff current;
	public GameObject cam_intro_targpos;
	public GameObject cam_intro_looktarg;

	public GameObject cam_dropzone_targpos;
	public GameObject cam_dropzone_looktarg;
	
	public GameObject cam_dropping_targpos;
	public GameObject cam_dropping_looktarg;

	public GameObject cam_exit_targpos;
	public GameObject cam_exit_looktarg;

	public string instructionText;

	public GameObject droppoint;
	public List<GameObject> altDropPoints = new List<GameObject>();

	public float timeAlloted=120f;
	
	public bool doShowIntro;
	public bool doShowTutorial;
	public bool doForceShowExit;
	public bool doForceShowDropzone;
	public bool doHideWalkway;
	public bool doHideOtherWalkway;
	
	public bool isTutorial;
	public bool isRescue;
	public bool isMissile;
	public bool isSeaplane;
	public bool isHoopy;
	public bool isTransport;
	public bool isMagnet;
	public bool isNudge;
	public bool isDrive;
	public bool isHerc;
	public bool hercUsesDropPoint;
	public bool hercAlsoMissile;
	public bool fasterTransportDrops;
	public bool startEarly;
	public float dayNight=1f;
	public bool enableRain;
	public bool enableLightning;
	public bool skyDay=true;
	public bool skyNight;

	public List<string> targetString = new List<string>();
	public List<GameObject> targetObjects = new List<GameObject>();
	public List<GameObject> landingObject = new List<GameObject>();

	public string pathJeep1=string.Empty;
	public string pathJeep2=string.Empty;
	public string pathJeep3=string.Empty;

	public string pathLorry1=string.Empty;
	public string pathLorry2=string.Empty;
	public string pathLorry3=string.Empty;

	public bool openDoorOnPickup;
	public bool openDoorOnDropoff;

	/// <summary>
	/// Filled from the area_*_pos markers in LateUpdate, replacing any value stored here.
	/// </summary>
	[HideInInspector]
	public GameObject posJeep1;
	[HideInInspector]
	public GameObject posJeep2;
	[HideInInspector]
	public GameObject posJeep3;
	[HideInInspector]
	public GameObject posLorry1;
	[HideInInspector]
	public GameObject posLorry2;
	[HideInInspector]
	public GameObject posLorry3;

	public List<int> jeep1PauseForItem = new List<int>();
	public List<int> jeep2PauseForItem = new List<int>();
	public List<int> jeep3PauseForItem = new List<int>();

	public List<int> lorry1PauseForItem = new List<int>();
	public List<int> lorry2PauseForItem = new List<int>();
	public List<int> lorry3PauseForItem = new List<int>();

	public bool loopJeep1=true;
	public bool loopJeep2=true;
	public bool loopJeep3=true;

	public bool loopLorry1=true;
	public bool loopLorry2=true;
	public bool loopLorry3=true;

	public bool useAlternatePickupMessage;
	public string alternatePickupMessage=string.Empty;

	bool didSet;

	public static GameObject driveObject;

	/// <summary>
	/// Vehicles not present in the scene are skipped by cleanStatic.
	/// </summary>
	public static void cleanup(){
		cleanStatic("static_jeep_1");
		cleanStatic("static_jeep_2");
		cleanStatic("static_jeep_3");
		cleanStatic("static_lorry_1");
		cleanStatic("static_lorry_2");
		cleanStatic("static_lorry_3");
	}
	public static void cleanStatic(string inString){
		GameObject go = GameObject.Find(inString);
		if(go!=null){
			if(go.GetComponent<Game_Grabbing>() != null){
				// DestroyImmediate removes the component within this call, so a later AddComponent
				// in the same frame does not meet the old one.
				DestroyImmediate(go.GetComponent<Game_Grabbing>());
			}
			enableStatic(go, false);
		}
	}
	public static void enableStatic(GameObject go, bool inVal=true){
		AIDriver driver = go.GetComponent<AIDriver>();
		if(driver !=null) {
			driver.enabled=inVal;
		}
		CarScript car = go.GetComponent<CarScript>();
		if(car !=null) {
			car.enabled=inVal;
		}
		// Only enabling touches the Rigidbody, making it non-kinematic; disabling leaves
		// isKinematic as it was.
		if(go.rigidbody!=null){
			if(inVal){
				go.rigidbody.isKinematic=false;
			}
		}
	}
	public static void setWaypoint(string inObject, string inWaypoint){
		GameObject go = GameObject.Find(inObject);
		if(go!=null){
			AIDriver driver = go.GetComponent<AIDriver>();
			driver.setWaypointString(inWaypoint);
			if(inWaypoint!=string.Empty){
				enableStatic(go);
			}
		}
	}
	public static void setPauseList(string inObject, List<int> pauseList){
		GameObject go = GameObject.Find(inObject);
		if(go!=null){
			AIDriver driver = go.GetComponent<AIDriver>();
			// Assigns the list reference itself, so the driver and this component share one list.
			driver.pauseForItem=pauseList;
		}
	}
	public static void setLooping(string inObject, bool doLoop){
		GameObject go = GameObject.Find(inObject);
		if(go!=null){
			AIDriver driver = go.GetComponent<AIDriver>();
			driver.doLoop=doLoop;
		}
	}
	public static void setVPos(string inObject, GameObject inTarget){
		GameObject go = GameObject.Find(inObject);
		if(go!=null){
			if(inTarget!=null){
				go.transform.position = inTarget.transform.position;
				go.transform.rotation = inTarget.transform.rotation;
				// Placed vehicles get a radar entry; vehicles without a marker lose theirs in the
				// branch below.
				MeshRadar.registerTarget(go, false, true, false, false, false);
			} else {
				go.transform.position = Vector3.zero;
				MeshRadar.removeTarget(go);
			}
			// Velocities are zeroed after the move so the vehicle carries no motion from before
			// it.
			if(go.rigidbody){
				go.rigidbody.angularVelocity = Vector3.zero;
				go.rigidbody.velocity = Vector3.zero;
			}
		}
	}
}
