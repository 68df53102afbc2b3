/*
 * Runs a boarding level as a static state machine that each fixedTick call advances through
 * gameState, while every instance is a passenger figure that walks along named waypoints into and
 * out of the plane. The phases run in this order: approach, pinching (the plane is made kinematic
 * and pulled onto the pickup trigger), pickup (passengers run in and are counted), flight,
 * unpinching at the exit trigger, dropoff (passengers walk out and are counted again), and
 * finished. Static fields carry the shared state: gState, the tick countdown in
 * control_frame_count, the pinch timestamp, the cleanupList of passengers, the boarding count and
 * one-shot hint flags. Passengers join cleanupList in Start, and cleanUp destroys them and returns
 * the statics to the start phase.
 */
using UnityEngine;
using System.Collections.Generic;

public class Game_Herc : MonoBehaviour {

	/// <summary>
	/// Per-passenger phase. Update moves a passenger only in running or exiting, and donesies is
	/// where an exiting passenger stops. The two rope states are read only by the hanger-on counts.
	/// </summary>
	public enum charState
	{
		idle = 0,
		waving,
		running,
		inside,
		exiting,
		gettingRope,
		doingRope,
		donesies
	}
	
	/// <summary>
	/// The state blocks in fixedTick are separate ifs in declaration order, so a transition made in
	/// one block lets the next block run in the same tick. For example, start can fall through to
	/// start2, which runs its first-frame delay() straight away.
	/// </summary>
	public enum gameState
	{
		start = 0,
		start2,
		pinching,
		pickup,
		flight,
		unpinching,
		dropoff,
		finished
	}
	
	public const int standard_delay = 60;
	public static int numPassengersBoarded = 0;
	/// <summary>
	/// Tick countdown for delay()/delayLong(). -1 means idle. It starts at 0, so the first
	/// unguarded tick takes it to -1 and raises firstFrameAfterDelay.
	/// </summary>
	static int control_frame_count = 0;
	/// <summary>
	/// Time.time when a pinch completed, or -1. It gates the gear sounds and the staggered start of
	/// idle passengers in Update, and flight resets it every tick.
	/// </summary>
	static float control_pinch_time = -1;
	static bool firstFrameAfterDelay = false;	// because ontriggerenter coolisions (doy)
	
	/// <summary>
	/// One-shot flags for the missile switch and for hints. cleanUp clears them for the next level.
	/// </summary>
	static bool setMissileMode = false;
	static bool unSetMissileMode = false;
	static bool shownWiggle = false;
	static bool shownBrake = false;
	static bool hiddenReBrake = false;
	static bool shownReThrottle = false;
	
	static bool didThisOnce = false;
	
	static bool shownPullup = false;
	static bool hiddenPullup = false;
	
	static bool shownCollect = false;
	
	static bool shownReBrake = false;
	
	static bool shownReverse = false;
	static bool hiddenReverse = false;
	
	static bool shownSlowDown = false;
	static bool hiddenSlowDown = false;
	
	static bool shownHintGoBack = false;
	
	/// <summary>
	/// Backing field. Update writes it directly for idle to running, so animDirty stays unset and
	/// the doingWalking edge starts the walk animation instead.
	/// </summary>
	charState _myState;
	
	static bool altMesg = false;
	
	static bool didSound1 = false;
	static bool didSound2 = false;
	static bool didSound3 = false;
	static bool didSound4 = false;

	/// <summary>
	/// True during the first fixedTick after gState changes, and cleared at the end of every
	/// unguarded tick.
	/// </summary>
	static public bool firstFrame = true;

	/// <summary>
	/// The countdown reaches -1 only after running down. The worked example sits above the
	/// bookkeeping at the end of fixedTick.
	/// </summary>
	static private bool delayOver {
		get { return control_frame_count == -1; }
	}
	
	static void delay() {
		control_frame_count = standard_delay;
	}
	
	static void delayLong() {
		control_frame_count = 240;
	}
	
	/// <summary>
	/// Writing _gState directly skips the firstFrame reset, so the new phase's first-frame block
	/// would not run.
	/// </summary>
	static public gameState _gState = gameState.start;
	static public gameState gState {
		get { return _gState; }
		set {
			_gState = value;
			firstFrame = true;
		}
	}
	
	public charState myState {
		get { return _myState; }
		// Tells Update to restart the idle or walk animation for the new state on its next pass.
		set { animDirty = true; _myState = value; }
	}
	
	public bool waterBound = false; // a kludge
	
	static bool lastInPickupArea = false;
	static bool lastInExitArea = false;
	
	/// <summary>
	/// Loaded from PlayerPrefs only when the tutorial is off. It is compared with the live tilt
	/// setting to decide whether the one-time alternative-controls skip message appears. cleanUp
	/// does not reset it.
	/// </summary>
	static bool originalControlSchemeWasTilt = false;
	static bool originalControlSchemeChanged = false;

	public float willingDistance = 1.5f;
	
	bool animDirty = false;
	
	/// <summary>
	/// Makes unRegister remove the radar target at most once.
	/// </summary>
	bool unregistered = false;
	
	bool didStopWaving = false;
	
	/// <summary>
	/// Orders the passengers. Each one starts running myId × 0.8 s after the pinch, and a lower id
	/// has right of way when two overlap.
	/// </summary>
	public int myId = 0;
	
	float ropeAnimTime = -1;
	/// <summary>
	/// Set while the passenger is counted as inside the plane. Stuck passengers are ignored by the
	/// stalling check in Update.
	/// </summary>
	bool stuckToPlane = false;
	
	GameObject targetObject;
	
	/// <summary>
	/// Incremented each Update while playing. doTargeting re-evaluates the target only when this is
	/// a multiple of 8 or there is no target.
	/// </summary>
	int fC = 0;
	
	bool doingWalking = false;
	bool lastWalking = false;
	
	float ropeHeightOffset = 0;
	
	List<GameObject> visitedObjects = new List<GameObject>();
	/// <summary>
	/// Number N in the waypoint name "ctarg_N". Boarding steps it down toward 0 and exiting steps
	/// it up, starting from 10.
	/// </summary>
	int waypointTargID = 10;
	/// <summary>
	/// Time.time until which a stalled passenger moves at reduced speed, or -1.
	/// </summary>
	float myWaitDelay = -1;

	/// <summary>
	/// Tick countdown armed by attemptDrop and paused while Instructor is busy. Starting from 1, it
	/// reaches -1 on the second non-busy tick, which unlocks landing and reveals the exit.
	/// </summary>
	static public float triggerShowExit = -1;
	/// <summary>
	/// Lets attemptDrop act once per level, until cleanUp clears it.
	/// </summary>
	static bool doneEnding = false;

	static public int numLifted = 0;

	/// <summary>
	/// Drop-point levels only. It turns on the exit trigger and moves the pickup trigger onto it,
	/// teleports the plane to the drop point and hides the point. It then switches the camera to
	/// the drop view, spawns one parachuter per passenger with the same timeout as the timed flash,
	/// and arms the exit reveal.
	/// </summary>
	static public void attemptDrop() {
		if(doneEnding) return;
		if(!DeleteTestStuff.current.hercUsesDropPoint) return;
		doneEnding = true;
		int tDelay = 120;
		BoardingTriggers.exitTrigger.gameObject.SetActive(true);
		BoardingTriggers.pickupTrigger.transform.position = BoardingTriggers.exitTrigger.transform.position;
		Motorcycle_Controller.self.transform.position = DeleteTestStuff.current.droppoint.transform.position;
		DeleteTestStuff.current.droppoint.gameObject.SetActive(false);
		CameraFollow2D.self.camLookTarget = DeleteTestStuff.current.cam_dropping_looktarg.transform;
		CameraFollow2D.self.camPosTarget = DeleteTestStuff.current.cam_dropping_targpos.transform;
		CameraFollow2D.instantUpdate();
		Instructor.flashTimed (string.Empty, tDelay, string.Empty);
		createParachuters (tDelay);
		triggerShowExit = 1;
	}
	
	/// <summary>
	/// The early returns also skip the countdown bookkeeping at the end, so delays and firstFrame
	/// stay frozen while any guard fails, for example while a level loads.
	/// </summary>
	static public void fixedTick() {
		if(!DeleteTestStuff.current) return;
		if(!DeleteTestStuff.current.isHerc) return;
		if(!Motorcycle_Controller.self) return;
		if(!LevelScript.shown_hint_intro) return;
		if(LevelManager.loading || !Motorcycle_Controller.goodToGo) return;

		if(!Instructor.isBusy && triggerShowExit > -1) {
			triggerShowExit--;
			if(triggerShowExit == -1) {
				LevelScript.canLand = true;
				if(DeleteTestStuff.showTutorial || DeleteTestStuff.current.doForceShowExit) {
					CameraFollow2D.self.camLookTarget = DeleteTestStuff.current.cam_exit_looktarg.transform;
					CameraFollow2D.self.camPosTarget = DeleteTestStuff.current.cam_exit_targpos.transform;
					CameraFollow2D.instantUpdate();
					BoardingTriggers.exitTrigger.SetActive(true);
					BoardingTriggers.exitTrigger.showBeacons();
					Instructor.flashTimed ("Make your way to the exit landing zone!" , 104, string.Empty);
				} else {
					Persistent.Toast ("Get to the landing zone!");
				}
				MeshRadar.removeTarget(DeleteTestStuff.current.droppoint);
				MeshRadar.registerTarget(BoardingTriggers.exitTrigger.gameObject, false, false, true, false, false);
			}
		}
		
		// Editor shortcuts. X and Z toggle missile mode. V drops the plane above the pickup and
		// starts pinching. B places it beside the exit and starts unpinching, unless LeftShift is
		// held, in which case it only moves the plane.
		if(Persistent.inEditor) {
			if(Input.GetKey(KeyCode.X)) {
				DeleteTestStuff.current.isMissile = true;
			}
			if(Input.GetKey(KeyCode.Z)) {
				DeleteTestStuff.current.isMissile = false;
			}
			if(Input.GetKey(KeyCode.V)) {
				Instructor.hideAllInstruction();
				Motorcycle_Controller.self.transform.position = BoardingTriggers.pickupTrigger.transform.position + Vector3.up;
				BoardingTriggers.pickupTrigger.clearBeacons();
				gState = gameState.pinching;
			}
			if(Input.GetKey(KeyCode.B)) {
				Instructor.hideAllInstruction();
				Motorcycle_Controller.self.transform.position = BoardingTriggers.exitTrigger.transform.position + Vector3.up * 0.5f + new Vector3(0.1f, 0f, 0.1f);
				if(!Input.GetKey(KeyCode.LeftShift)) {
					BoardingTriggers.exitTrigger.clearBeacons();
					gState = gameState.unpinching;
				}
			}
		}
		
		if(gState == gameState.start) {
			// Shows only the pickup zone: pickup beacons on, exit trigger and drop point off, and
			// loops hidden on hoop levels.
			if(firstFrame) {
				BoardingTriggers.pickupTrigger.showBeacons();
				BoardingTriggers.pickupTrigger.SetActive(true);
				BoardingTriggers.exitTrigger.clearBeacons();
				BoardingTriggers.exitTrigger.SetActive(false);
				DeleteTestStuff.current.droppoint.gameObject.SetActive(false);
				if(DeleteTestStuff.current.isHoopy) {
					LoopScript.hideAllLoops();
				}
			}
			
			// Without the tutorial the level moves to start2 in this same tick, and the stored
			// tilt preference is read on this path only.
			if (!DeleteTestStuff.current.doShowTutorial){
				gState = gameState.start2;
				if(PlayerPrefs.GetInt("originalControlSchemeWasTilt", 0) == 1) {
					originalControlSchemeWasTilt = true;
				}
			} else {
				// Tutorial path: an intro message and camera fly-to plus a 240-tick delay. The
				// phase ends when that delay runs out, or earlier on levels above 1 once throttle
				// passes 0.44.
				if(firstFrame) {
					BoardingTriggers.pickupTrigger.showBeacons();
					if (DeleteTestStuff.current.doShowIntro || DeleteTestStuff.current.doShowTutorial) {
						string msg = DeleteTestStuff.current.instructionText;
						Instructor.flashTimed(msg, 160, string.Empty);

						CameraFollow2D.self.camLookTarget = DeleteTestStuff.current.cam_intro_looktarg.transform;
						CameraFollow2D.self.camPosTarget = DeleteTestStuff.current.cam_intro_targpos.transform;
						CameraFollow2D.instantUpdate();

						delayLong();
					}
				}
				if(delayOver || (ControlHandler.throttleAmount > 0.44f && LevelManager.currentLevelID > 1)) {
					gState = gameState.start2;
				}
			}
		}
		
		if(gState == gameState.start2) {
			if(firstFrame) {
				delay();
			}
			// firstFrameAfterDelay is true for one tick, so the wind warning appears at most once
			// per start2 on level ids 2 and up.
			if(firstFrameAfterDelay && LevelManager.currentLevelID >=2) {
				if(AirportManager.currentWindPoint != null) {
					Persistent.Toast(TT.red("Caution: ") + "windy weather!");
				}
			}
			if(delayOver) {
				// Stopped means speed below 1.
				float speed = Motorcycle_Controller.self.body.velocity.magnitude;
				bool stopped = speed < 1f;
#region unboarded passengers hint
				// On the first levels only, drifting more than 50 units from the pickup trigger
				// shows the go-back hint once and turns on the radar.
				if(LevelManager.currentLevelID < 2 && !shownHintGoBack) {
					float d0 = (Motorcycle_Controller.self.transform.position - BoardingTriggers.pickupTrigger.transform.position).magnitude;
					if (d0 > 50f) {
						shownHintGoBack = true;
						Instructor.flashTimed("Go back for the passengers!", 180, "radar");
						if(MooHud.self.radar_quad != null) {
							MooHud.self.radar_quad.SetActive(true);
						}
					}
				}
#endregion
				if (!BoardingTriggers.inPickupArea) {
					if(ControlHandler.brakeDown) {
						Instructor.hideAllInstruction();
					}
				}
				// Landing means speed under 1 inside the pickup area. Freeplay completes the level
				// here; other modes zero pitch and roll, keep the heading, and begin pinching.
				if (BoardingTriggers.inPickupArea && stopped) {
					Instructor.hideAllInstruction();
					if(LevelManager.isFreeplay) {
						LevelManager.LevelComplete();
						gState = gameState.finished;
					} else {
						gState = gameState.pinching;
						Motorcycle_Controller.self.rigidbody.transform.localEulerAngles = new Vector3(0f, Motorcycle_Controller.self.rigidbody.transform.localEulerAngles.y, 0f);
						BoardingTriggers.pickupTrigger.clearBeacons();
						BoardingTriggers.pickupTrigger.SetActive(false);
						MeshRadar.removeTarget (BoardingTriggers.pickupTrigger.gameObject);
					}
				}
			}
		}
		
		if(gState == gameState.pinching) {
			ControlHandler.resetJoysticks();
			// subPinch nudges the plane a little each tick and returns true once both heading and
			// position are within tolerance.
			bool didPinch = subPinch(BoardingTriggers.pickupTrigger.gameObject);
			if(didPinch) {
				finishSubPinch();
				gState = gameState.pickup;
				control_pinch_time = Time.time;
				// Puts the camera on the side that matches which way the plane ended up facing the
				// trigger.
				if(planeIsBackwards) {
					CameraFollow2D.self.camPosTarget = Motorcycle_Controller.self.camTargPosRight.transform;
				} else {
					CameraFollow2D.self.camPosTarget = Motorcycle_Controller.self.camTargPosLeft.transform;
				}
			}
		}
		
		if(gState == gameState.pickup) {
			// Plays once, 1.84 s after the pinch finished.
			if(!didSound1 && Time.time > control_pinch_time + 1.84f) {
				didSound1 = true;
					SoundHandler.playClip(SoundHandler.self.clip_gear_up, true, 0.28416f);
			}
			// Runs on the single tick after the delay and sets altMesg only if the control scheme
			// changed and this PlayerPrefs key was never set, so the message shows once ever.
			if(firstFrameAfterDelay) {
				originalControlSchemeChanged = originalControlSchemeWasTilt != ControlHandler.tilt_enabled;
				if(originalControlSchemeChanged && PlayerPrefs.GetInt("shownAltControlsMessage1", 0) == 0) {
					PlayerPrefs.SetInt("shownAltControlsMessage1", 1);
					altMesg = true;
				}
			}
			if(LevelManager.currentLevelID == 2 || (LevelManager.currentLevelID >= 2 && altMesg)) {
				if(MooHud.self.radar_quad != null) {
					MooHud.self.radar_quad.SetActive(false);
				}
				if(MooHud.self.velo_quad != null) {
					MooHud.self.velo_quad.SetActive(false);
				}
				if(MooHud.self.altimeter_quad != null) {
					MooHud.self.altimeter_quad.SetActive(false);
				}
				if(ControlHandler.tilt_enabled) {
					Instructor.flash("Shake to skip!", string.Empty, false);
				} else {
					Instructor.flash("Wiggle to skip!", "joystick_horz", false);
				}
			} else {
				Instructor.flash("Passengers are boarding!", string.Empty, false);
				if(MooHud.self.radar_quad != null) {
					MooHud.self.radar_quad.SetActive(false);
				}
				if(MooHud.self.velo_quad != null) {
					MooHud.self.velo_quad.SetActive(false);
				}
				if(MooHud.self.altimeter_quad != null) {
					MooHud.self.altimeter_quad.SetActive(false);
				}
			}
			// Called every tick so the plane stays kinematic and held on the trigger while
			// passengers board.
			ControlHandler.self.throttleStick.reset();
			subPinch(BoardingTriggers.pickupTrigger.gameObject);
			// Start hid passengers on levels other than id 0, so they are made visible here. On
			// later levels without tilt, the joystick is shown for the wiggle skip.
			if(firstFrame) {
				foreach(Game_Herc herc in cleanupList) {
					herc.gameObject.SetActive(true);
				}
				ControlHandler.resetJoysticks();
				ControlHandler.hideControls(true);
				if(!ControlHandler.tilt_enabled && LevelManager.currentLevelID > 1) {
					ControlHandler.subSet(ControlHandler.self.joystick, true);
				}
				delay();
			}
			// Skip: a large enough stick input after the delay teleports everyone inside. The
			// count is then forced to maxPassengers, because stickToPlane also increments it for
			// passengers already inside.
			if(delayOver && LevelManager.currentLevelID > 1) {
				if(ControlHandler.horzAmount > 0.45f || ControlHandler.vertAmount > 0.8f) {
					foreach(Game_Herc herc in cleanupList) {
						herc.myState = charState.inside;
						herc.stickToPlane();
					}
					numPassengersBoarded = maxPassengers;
				}
			}
			
			
			// All passengers boarded (with none registered, 0 == 0 passes on the first tick). The
			// count resets to 0 so dropoff can reuse it, and the next goal depends on the level
			// type: drop point, exit beacons or loops.
			if(numPassengersBoarded == maxPassengers) {
				finishSubPinch();
				Instructor.hideAllInstruction();
				ControlHandler.showControls(true);
				gState = gameState.flight;
				numPassengersBoarded = 0;
				MooHud.showGameStuff(true);

				MeshRadar.registerTarget(BoardingTriggers.exitTrigger.gameObject, false, false, false, false, false);
				if(DeleteTestStuff.current.hercUsesDropPoint) {
					DeleteTestStuff.current.droppoint.SetActive(true);
				} else {
					if(!DeleteTestStuff.current.isHoopy) {
						BoardingTriggers.exitTrigger.showBeacons();
						BoardingTriggers.exitTrigger.SetActive(true);
					} else {
						LoopScript.showAllLoops();
					}
				}
				
				if(!didSound2) {
					didSound2 = true;
					SoundHandler.playClip(SoundHandler.self.clip_gear_down, true, 0.28416f);
				}
				
				Motorcycle_Controller.self.showBackGuys();
			}
		}
		
		if(gState == gameState.flight) {
			// Held at -1 during flight so no idle passenger's run timer can fire.
			control_pinch_time = -1;
			if(firstFrame) {
				delay();
			}
			
			if(delayOver) {
				// Once per level after the delay, shows the objective, with a camera fly-to when
				// the tutorial or the forced flag is on, otherwise a toast.
				if(!shownReThrottle) {
					shownReThrottle = true;
					if(DeleteTestStuff.current.hercUsesDropPoint) {
						if(DeleteTestStuff.showTutorial || DeleteTestStuff.forceShowDropzone) {
							CameraFollow2D.self.camLookTarget = DeleteTestStuff.current.cam_dropzone_looktarg.transform;
							CameraFollow2D.self.camPosTarget = DeleteTestStuff.current.cam_dropzone_targpos.transform;
							CameraFollow2D.instantUpdate();
							Instructor.flashTimed ("Get to the dropzone!" , 104, string.Empty);
						} else {
							Persistent.Toast ("Get to to the dropzone!");
						}
					} else {
						string msg = "Get to the landing area!";
						if(DeleteTestStuff.current.isHoopy) {
							msg = "Follow the waypoints!";
						}
						if(DeleteTestStuff.showTutorial || DeleteTestStuff.forceShowExit) {
							CameraFollow2D.self.camLookTarget = DeleteTestStuff.current.cam_exit_looktarg.transform;
							CameraFollow2D.self.camPosTarget = DeleteTestStuff.current.cam_exit_targpos.transform;
							CameraFollow2D.instantUpdate();
							Instructor.flashTimed (msg , 104, string.Empty);
						} else {
							Persistent.Toast (msg);
						}
					}
				}
				
				// On levels that allow it, missile mode switches on once the plane comes within
				// 8.5 units of the exit trigger.
				if(DeleteTestStuff.current.hercAlsoMissile && !setMissileMode) {
					bool missileCheck = (Motorcycle_Controller.self.transform.position - BoardingTriggers.exitTrigger.transform.position).magnitude < 8.5f;
					if(missileCheck) {
						setMissileMode = true;
						DeleteTestStuff.current.isMissile = true;
					}
				}
				
				// The hints below hide each other in a chain: each one waits on the earlier flag
				// and sets its own, so each hides at most once.
				if(!didThisOnce && shownReThrottle && !shownPullup && !shownBrake && ControlHandler.horzAmount > 0.74f) {
					didThisOnce = true;
					Instructor.hideAllInstruction();
				}
				
				if(shownPullup && !hiddenPullup && ControlHandler.downDown && ControlHandler.vertAmount > 0.5f) {
					hiddenPullup = true;
					Instructor.hideAllInstruction();
					Debug.Log("this is happening too");
				}
				
				if(hiddenPullup && !shownCollect && Motorcycle_Controller.altitude > 2f) {
					shownCollect = true;
					Instructor.flash("Hit every waypoint for a bonus!", "radar", false);
				}
				
				if(shownReBrake && !hiddenReBrake && Motorcycle_Controller.self.onWater && ControlHandler.brakeDown) {
					Instructor.hideAllInstruction();
					Debug.Log("third thing is happening");
					hiddenReBrake = true;
				}
				
			}
			
			float speed = Motorcycle_Controller.self.body.velocity.magnitude;
			bool stopped = speed < 1f;
			// Landing at the exit uses the same under-1 speed test as the pickup.
			if(BoardingTriggers.inExitArea && stopped) {
				Instructor.hideAllInstruction();
				gState = gameState.unpinching;
				BoardingTriggers.exitTrigger.clearBeacons();
				MeshRadar.removeTarget (BoardingTriggers.exitTrigger.gameObject);
			}
		}
		
		if(gState == gameState.unpinching) {
			ControlHandler.resetJoysticks();
			bool didPinch = subPinch(BoardingTriggers.exitTrigger.gameObject);
			// When the plane is aligned it is leveled and enters dropoff. The timer restarts for
			// the gear sound, and every passenger is placed at the plane's finalTargetObject in
			// the exiting state.
			if(didPinch) {
				finishSubPinch();

				Motorcycle_Controller.self.rigidbody.transform.localEulerAngles = new Vector3(0f, Motorcycle_Controller.self.rigidbody.transform.localEulerAngles.y, 0f);

				gState = gameState.dropoff;
				MooHud.showGameStuff(true);
				control_pinch_time = Time.time;
				if(MooHud.self.radar_quad != null) {
					MooHud.self.radar_quad.SetActive(false);
				}
				if(MooHud.self.velo_quad != null) {
					MooHud.self.velo_quad.SetActive(false);
				}
				if(MooHud.self.altimeter_quad != null) {
					MooHud.self.altimeter_quad.SetActive(false);
				}
				if(!didSound3) {
					didSound3 = true;
					SoundHandler.playClip(SoundHandler.self.clip_gear_up, true, 0.28416f);
				}
				if(planeIsBackwards) {
					CameraFollow2D.self.camPosTarget = Motorcycle_Controller.self.camTargPosRight.transform;
				} else {
					CameraFollow2D.self.camPosTarget = Motorcycle_Controller.self.camTargPosLeft.transform;
				}
				foreach(Game_Herc herc in cleanupList) {
					herc.myState = charState.exiting;
					herc.unparent();
				}
			}
		}
		
		if(gState == gameState.dropoff) {
			// The second gear sound, 4.4 s after the exit pinch.
			if(!didSound4 && Time.time > control_pinch_time + 4.4f) {
				didSound4 = true;
					SoundHandler.playClip(SoundHandler.self.clip_gear_down, true, 0.28416f);
			}
			subPinch(BoardingTriggers.exitTrigger.gameObject);

			if(firstFrame) {
				ControlHandler.resetJoysticks();
				ControlHandler.hideControls(true);
				delay();
			}
			
			// Same once-ever alternative-controls check as in pickup, keyed separately and limited
			// to level ids 2 and up.
			bool doInstruct = false;
			if(firstFrameAfterDelay) {
				if(LevelManager.currentLevelID >= 2) {
					originalControlSchemeChanged = originalControlSchemeWasTilt != ControlHandler.tilt_enabled;
					if(originalControlSchemeChanged && PlayerPrefs.GetInt("shownAltControlsMessage2", 0) == 0) {
						PlayerPrefs.SetInt("shownAltControlsMessage2", 1);
						doInstruct = true;
					}
				}
			}
			if(LevelManager.currentLevelID == 2 || doInstruct) {
				if(ControlHandler.tilt_enabled) {
					Instructor.flash("Shake to skip!", string.Empty, false);
				} else {
					Instructor.flash("Wiggle to skip!", "joystick_horz", false);
				}
			}
			// On every level id from 1, a horizontal stick above 0.74 or a vertical one above 0.8
			// skips the walk-out.
			bool wiggled = (LevelManager.currentLevelID >= 1 && (ControlHandler.horzAmount > 0.74f || ControlHandler.vertAmount > 0.8f));
			// Exiting passengers raise numPassengersBoarded in Update when they reach
			// firstTartetObject, so the level completes once all are out or the player skips.
			if(numPassengersBoarded == maxPassengers || wiggled) {
				finishSubPinch();
				gState = gameState.finished;
				LevelManager.LevelComplete();
			}
		}
		
		// Cleared before the countdown so it lasts exactly one tick. For example, if delay() runs
		// in tick 1, the count ends that tick at 59 and reaches -1 at the end of tick 61, so
		// delayOver and firstFrameAfterDelay are both true during tick 62.
		firstFrameAfterDelay = false;
		if(control_frame_count > -1) {
			control_frame_count--;
			if(control_frame_count == -1) {
				firstFrameAfterDelay = true;
			}
		}
		firstFrame = false;
		lastInPickupArea = BoardingTriggers.inPickupArea;
		lastInExitArea = BoardingTriggers.inExitArea;
	}
	
	/// <summary>
	/// Every passenger adds itself in Start. Its Count is maxPassengers, and cleanUp destroys the
	/// entries.
	/// </summary>
	static public List<Game_Herc> cleanupList = new List<Game_Herc>();
	/// <summary>
	/// Returns the shared state to the start phase between levels. planeIsBackwards, the lastIn
	/// flags and the stored control scheme are left as they are.
	/// </summary>
	static public void cleanUp() {
		firstFrame = true;
		for(int x = 0; x < cleanupList.Count; x++) {
			// Entries whose objects were already destroyed compare equal to null under Unity's
			// overloaded operator and are skipped.
			if(cleanupList[x] != null) {
				GameObject.Destroy(cleanupList[x].gameObject);
			}
		}
		cleanupList.Clear();
		numLifted = 0;
		triggerShowExit = -1;
		doneEnding = false;
		firstFrameAfterDelay = false;
		control_frame_count = -1;
		gState = gameState.start;
		numPassengersBoarded = 0;
		control_pinch_time = -1;

		shownWiggle = false;
		shownBrake = false;
		hiddenReBrake = false;
		shownReThrottle = false;
		
		didThisOnce = false;
		
		shownPullup = false;
		hiddenPullup = false;
		
		shownCollect = false;
		
		shownReBrake = false;
		
		shownReverse = false;
		hiddenReverse = false;
		
		lastInExitArea = false;
		
		shownSlowDown = false;
		hiddenSlowDown = false;
		
		shownHintGoBack = false;
		
		altMesg = false;
		setMissileMode = false;
		unSetMissileMode = false;
		
		didSound1 = false;
		didSound2 = false;
		didSound3 = false;
		didSound4 = false;
	}
	
	static public int maxPassengers {
		get {
			return cleanupList.Count;
		}
	}
	
	/// <summary>
	/// Counts passengers in a rope state, on rescue levels only; elsewhere it returns 0.
	/// </summary>
	static public int numHangersOn {
		get {
			int rTotal = 0;
			if(DeleteTestStuff.current != null) {
				if(DeleteTestStuff.current.isRescue) {
					foreach(Game_Herc herc in cleanupList) {
						if(herc == null) continue;
						if(herc.myState == charState.gettingRope || herc.myState == charState.doingRope) {
							rTotal++;
						}
					}
				}
			}
			
			return rTotal;
		}
	}
	
	/// <summary>
	/// Same as numHangersOn but also counts running passengers.
	/// </summary>
	static public int numHangersOnOrWalkers {
		get {
			int rTotal = 0;
			if(DeleteTestStuff.current != null) {
				if(DeleteTestStuff.current.isRescue) {
					foreach(Game_Herc herc in cleanupList) {
						if(herc == null) continue;
						if(herc.myState == charState.gettingRope || herc.myState == charState.doingRope || herc.myState == charState.running) {
							rTotal++;
						}
					}
				}
			}
			return rTotal;
		}
	}
	
	/// <summary>
	/// Spawns one "parachuter" resource per registered passenger near the plane, each with the
	/// given timeout. Each is 0.05 lower than the last, so index 2 sits 0.1 below the plane.
	/// </summary>
	static public void createParachuters(int timeoutTime) {
		if(Motorcycle_Controller.self) {
			for(int i = 0; i < maxPassengers; i++) {
				GameObject newGuy = (GameObject)GameObject.Instantiate(Resources.Load("parachuter", typeof(GameObject)));
				newGuy.GetComponent<Parachuter>().timeoutTime = timeoutTime;
				float height = 1f;
				float angle = ((float)i / maxPassengers) / Mathf.PI * 2f;
				float x = Mathf.Sin(angle) * height;
				float z = Mathf.Sin(angle) * height;
				float h2 = i * -0.05f;
				newGuy.transform.position = new Vector3(x, h2, z) + Motorcycle_Controller.self.transform.position;
			}
		}
	}
	
	/// <summary>
	/// Wraps an angle into -180..180 by whole turns, e.g. 270 becomes -90 and -190 becomes 170.
	/// Exactly ±180 is returned as given.
	/// </summary>
	static float normalisedRotation(float inRotation) {
		float rVal = inRotation;
		while(rVal < -180) {
			rVal += 360;
		}
		while(rVal > 180) {
			rVal -= 360;
		}
		return rVal;
	}
	
	/// <summary>
	/// True when the last pinch found the plane facing more than 90° away from the trigger's
	/// heading.
	/// </summary>
	static public bool planeIsBackwards = false;
	
	/// <summary>
	/// One step per call: rotate 4% of the way toward the trigger heading (or its reverse when
	/// backwards) and move 0.01 toward a point 0.15 along the trigger's forward (behind it when
	/// backwards) and 0.10 up. Example: trigger at 10°, plane at 200° gives -160 - 10 = -170, which
	/// is backwards, so the target heading is 190°. A plane 1 unit off needs about 90 calls to get
	/// within 0.1.
	/// </summary>
	static public bool pinchTowardsTrigger(GameObject inTrigger, Rigidbody planeBody) {
		float triggerAngle = normalisedRotation(inTrigger.transform.eulerAngles.y);
		float planeAngle = normalisedRotation(planeBody.transform.eulerAngles.y);
		
		float angleAbove = normalisedRotation(planeAngle - triggerAngle);
		float angleBelow = 0f;
		
		bool above0 = true; // this is if its coming at it from the other direction
		if(Mathf.Abs(angleAbove) > 90f) {
			above0 = false;
			angleBelow = Mathf.Abs(angleAbove) - 180;
			if(angleAbove > 0f) {
				angleBelow *= -1f;
			}
		} else {
			above0 = true;
			angleBelow = -angleAbove;
		}
		
		planeIsBackwards = !above0;
		Vector3 thisAngle = Motorcycle_Controller.self.transform.localEulerAngles;
		Vector3 thatAngle = new Vector3(0f, planeIsBackwards ? triggerAngle + 180 : triggerAngle, 0f);
		
		Quaternion firstQ = Quaternion.Euler(thisAngle.x, thisAngle.y, thisAngle.z);
		Quaternion secondQ = Quaternion.Euler(thatAngle.x, thatAngle.y, thatAngle.z);
		Quaternion LerpedQuaternion = Quaternion.Lerp(firstQ, secondQ, 0.04f);
		
		Motorcycle_Controller.self.rigidbody.MoveRotation(LerpedQuaternion);
		
		bool turnDone = false;
		
		// Uses the angle measured before this call's rotation: within 1° when facing along the
		// trigger, or beyond 178° when facing against it.
		if(above0) {
			turnDone = Mathf.Abs(angleAbove) < 1f;
		}
		if(!above0) {
			turnDone = Mathf.Abs(angleAbove) > 178f;
		}
		
		Vector3 targetVector = inTrigger.transform.position;
		if(above0) {
			targetVector += (inTrigger.transform.forward * 0.15f);
		} else {
			targetVector += (inTrigger.transform.forward * -0.15f);
		}
		targetVector += (Vector3.up * 0.10f);
		
		Vector3 diff = targetVector - planeBody.transform.position;
		float minDist = 0.1f;
		
		// Moves only when farther than minDist, so the step cannot keep jittering around the
		// target.
		if(diff.magnitude > minDist) {
			Motorcycle_Controller.self.rigidbody.MovePosition(Motorcycle_Controller.self.rigidbody.position + diff.normalized * 0.01f);
		}
		
		bool posDone = diff.magnitude <= minDist;
		
		return turnDone && posDone;
	}
	
	/// <summary>
	/// Turns off the plane's force flags and makes its body kinematic so MovePosition and
	/// MoveRotation drive it. finishSubPinch must follow to hand the plane back to physics.
	/// </summary>
	static bool subPinch(GameObject inGo) {
		Motorcycle_Controller.self.cancelPlaneForces = true;
		Motorcycle_Controller.self.cancelHeliForces = true;
		if(!Motorcycle_Controller.self.body.isKinematic) {
			Motorcycle_Controller.self.body.isKinematic = true;
		}
		return pinchTowardsTrigger(inGo, Motorcycle_Controller.self.body);
	}
	
	static void finishSubPinch() {
		Motorcycle_Controller.self.cancelPlaneForces = false;
		Motorcycle_Controller.self.cancelHeliForces = false;
		if(Motorcycle_Controller.self.body.isKinematic) {
			Motorcycle_Controller.self.body.isKinematic = false;
		}
	}
	
	/// <summary>
	/// IndexOf keeps a passenger from being registered twice. Passengers stay hidden on levels
	/// other than id 0 until the pickup phase shows them.
	/// </summary>
	public void Start () {
		if(cleanupList.IndexOf(this) == -1) {
			cleanupList.Add(this);
			if(LevelManager.currentLevelID != 0) {
				gameObject.SetActive(false);
			}
		}
		animDirty = true;
	}
	
	/// <summary>
	/// Hides the passenger and counts it as boarded. Update calls it when a runner reaches the
	/// plane, and the skip path calls it for everyone.
	/// </summary>
	void stickToPlane() {
		gameObject.SetActive(false);
		myState = charState.inside;
		numPassengersBoarded++;
		stuckToPlane = true;
	}
	
	/// <summary>
	/// Reappears at the plane's finalTargetObject and walks the route in reverse, toward
	/// firstTartetObject.
	/// </summary>
	void unparent() {
		gameObject.SetActive(true);
		transform.position = Motorcycle_Controller.self.finalTargetObject.transform.position;
		myState = charState.exiting;
		stuckToPlane = false;
	}
	
	/// <summary>
	/// With decrement set, first steps waypointTargID (down to 0 when boarding, up to 10 when
	/// exiting), then looks for walkPoints named "ctarg_" plus the id. If none match it keeps
	/// stepping, and past the end it returns firstTartetObject when exiting (id 7 or more) or
	/// finalTargetObject when boarding (id 0). Example: boarding at 5 with no ctarg_5 tries 4, 3
	/// and so on. The id change persists.
	/// </summary>
	public GameObject getNearestTargPoint(bool decrement = false, bool exiting = false) {
		if(exiting) {
			if(decrement) {
				if(waypointTargID < 10) {
					waypointTargID++;
				}
			}
		} else {
			if(decrement) {
				if(waypointTargID > 0) {
					waypointTargID--;
				}
			}
		}
		List<GameObject> overlapObjs = new List<GameObject>();
		while(true) {
			foreach(GameObject go in Motorcycle_Controller.self.walkPoints) {
				string test = "ctarg_" + waypointTargID.ToString();
				if(go.name == test) {
					overlapObjs.Add(go);
				}
			}
			
			// we should only have 2 or 1 of these guys!
			if(overlapObjs.Count > 0) break;
			
			if(exiting) {
				if(waypointTargID < 7) {
					waypointTargID++;
				} else {
					return Motorcycle_Controller.self.firstTartetObject;
				}
			} else {
				if(waypointTargID > 0) {
					waypointTargID--;
				} else {
					return Motorcycle_Controller.self.finalTargetObject;
				}
			}
		}
		// With two or more matches, the nearer of the first two is chosen.
		if(overlapObjs.Count == 1) return overlapObjs[0];
		
		// hopefully we'll have 2:
		// deduce the closest one:
		float d1 = (overlapObjs[0].transform.position - transform.position).magnitude;
		float d2 = (overlapObjs[1].transform.position - transform.position).magnitude;
		if(d1 < d2) return overlapObjs[0];
		
		return overlapObjs[1];
	}
	
	/// <summary>
	/// When the passenger is within 0.05 squared distance (about 0.22 units) of its target, it
	/// advances to the next waypoint in its direction, stopping once the target is the end object
	/// for that direction.
	/// </summary>
	void doTargeting(bool reverse = false) {
		if(fC % 8 == 0 || targetObject == null) {
			if(targetObject == null) {
				targetObject = getNearestTargPoint(reverse);
			}
			if(targetObject == null) {
				Debug.LogError ("Game_Herc: Couldn't find a target object on obj:");
				Debug.Log(this);
				return;
			}
			float distSqr = (targetObject.transform.position - transform.position).sqrMagnitude;
			if(distSqr < 0.05f) {
				if(!reverse) {
					if(targetObject != Motorcycle_Controller.self.finalTargetObject) {
						targetObject = getNearestTargPoint (true);
					}
				}
				if(reverse) {
					if(targetObject != Motorcycle_Controller.self.firstTartetObject) {
						targetObject = getNearestTargPoint (true, reverse);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Moves this passenger each frame while the level is playing, driven by its own state and the
	/// shared control_pinch_time.
	/// </summary>
	public void Update () {
		// this should REALLY go somewhere else!
		if(!DeleteTestStuff.current) return;
		if(!DeleteTestStuff.current.isHerc) return;
		if(!Motorcycle_Controller.self) return;
		if(LevelManager.playing && Motorcycle_Controller.self) {
			fC++;
			if(_myState == charState.idle) {
				if(animDirty) {
					doIdle();
					animDirty = false;
				}
				
				doTargeting();
				
				// bugger it:
				Vector3 targPos = new Vector3(targetObject.transform.position.x, transform.position.y, targetObject.transform.position.z);
				transform.LookAt(targPos);
				
				// Staggered start: for example, myId 3 starts running 2.4 s after the pinch.
				if(control_pinch_time != -1 && Time.time > control_pinch_time + (myId * 0.8f)) {
					_myState = charState.running;
					doingWalking = true;
				}
			}
			
			if(_myState == charState.running || _myState == charState.exiting) {
				if(animDirty) {
					animDirty = false;
					doWalk();
				}
				if(doingWalking && !lastWalking) {
					doWalk();
				} else if(!doingWalking && lastWalking) {
					doIdle();
				}
				
				doTargeting(_myState == charState.exiting);
				
				bool stalling = false;
				// The passenger's own entry never matches because its id is not lower than itself,
				// so only a lower-id passenger closer than 0.1 that is not inside causes a stall.
				foreach(Game_Herc herc in cleanupList) {
					float d = (transform.position - herc.transform.position).magnitude;
					if(d < 0.1f && herc.myId < myId && !herc.stuckToPlane) {
						stalling = true;
					}
				}
				
				if(stalling) {
					myWaitDelay = Time.time + 0.1f;
				} else {
					doingWalking = true;
				}
				
				// Speed is 0.4 × 1.4 = 0.56 units/s, dropping to 0.3 units/s for 0.1 s after each
				// stall.
				float delayFac = 1.4f;
				if(myWaitDelay != -1) {
					if(Time.time < myWaitDelay) {
						delayFac = 0.75f;
					}
				}
				
				Vector3 towards = targetObject.transform.position - transform.position;
				transform.position += towards.normalized * Time.deltaTime * delayFac * 0.4f;
				
				doingWalking = true;
				Vector3 targPos = targetObject.transform.position - transform.position;
				targPos.y = 0f;
				Quaternion firstQ = Quaternion.LookRotation(targPos);
				transform.rotation = Quaternion.Lerp(transform.rotation, firstQ, Time.deltaTime * 8f);
				
				// A runner within 0.2 of the plane's finalTargetObject boards.
				if(_myState == charState.running) {
					float dt = (Motorcycle_Controller.self.finalTargetObject.transform.position - transform.position).magnitude;
					if(dt < 0.2f) {
						stickToPlane();
					}
				}
				
				// An exiting passenger within 1 of firstTartetObject counts toward dropoff
				// completion and becomes donesies, so Update stops moving it.
				if(_myState == charState.exiting) {
					float dt = (Motorcycle_Controller.self.firstTartetObject.transform.position - transform.position).magnitude;
					if(dt < 1f) {
						numPassengersBoarded++;
						myState = charState.donesies;
					}
				}
				
				lastWalking = doingWalking;
			}
		}
	}
	
	void doWalk() {
		// Random playback speed between 1.4 and 1.8 per call, so passengers do not step in unison.
		float speedMod = 1.4f + Random.value * 0.4f;
		AnimationState walkAnim = animation.PlayQueued("walk", QueueMode.PlayNow);
		walkAnim.speed = speedMod;
	}
	
	void doIdle() {
		// Idle playback speed between 0.74 and 1.14.
		float speedMod = 0.74f + Random.value * 0.4f;
		AnimationState idleAnim = animation.PlayQueued("idle", QueueMode.PlayNow);
		idleAnim.speed = speedMod;
	}
	
	void unRegister() {
		if(!unregistered) {
			unregistered = true;
			MeshRadar.removeTarget(gameObject);
		}
	}
}
