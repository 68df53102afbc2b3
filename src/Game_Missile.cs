/*
 * Runs the missile level. fixedTick, called each fixed step from outside, first hides the exit,
 * then shows targets, handles fire input, plays the intro once and shows a fire hint when the
 * player first comes in range. Each fire launches two missiles, one on each side, then starts a
 * 40-step reload; numPendingMissiles blocks firing while launched missiles are still counted. Each
 * target holds health and explodes once when it reaches zero, incrementing its tag's counter in
 * explodedTags. preShowEnd starts a 44-step delay after which showEnd opens the exit. cleanup must
 * run before any target explodes, since it creates explodedTags.
 */
using UnityEngine;
using System.Collections.Generic; // for using lists

public class Game_Missile : MonoBehaviour {
	
	public static int  numPendingMissiles;
	private static int missileTimer = -1;

	private static bool last_closeEnough;
	private static bool shownFireHint;
	private static bool hiddenStuff;

	public float startHealth = 10f;
	
	public static int[] explodedTags;
	/// <summary>
	/// Returns explodedTagsMax only for that exact argument; any other value returns 0.
	/// </summary>
	public static int getMaxTags(int magicVal){
		if(magicVal == 4242424) {
			return explodedTagsMax;
		}
		return 0;
	}
	private static int explodedTagsMax = 50; //hmm... use path list instead?
	public static bool didShowIntro = false;
	public bool bombed = false;
	private float _health;
	/// <summary>
	/// Health at or below zero explodes the target once: it fires at its position, drops the radar
	/// marker, hides the renderer and turns its collider into a trigger. myTag must be below
	/// explodedTagsMax.
	/// </summary>
	public float health {
		get {
			return _health;
		}
		set {
			_health = value;
			if(_health <= 0) {
				if(!bombed) {
                    MissileHandler.fireAt(transform.position);
                    MeshRadar.removeTarget(gameObject);
					renderer.enabled = false;
					collider.isTrigger = true;
					explodedTags[myTag]++;
				}
				bombed = true;
			}
		}
	}
	
	public int myTag;
	
	private static int endTimer = -1;
	
	public static void cleanup() {
		numPendingMissiles = 0;
		missileTimer = -1;
		
		last_closeEnough = false;
		shownFireHint = false;
		hiddenStuff = false;
		
		didShowIntro = false;
		
		endTimer=-1;
		
		// The array is created once and reused, then zeroed; its length stays at explodedTagsMax.
		if(explodedTags == null){
			explodedTags = new int[explodedTagsMax];
		}
		for(int i=0; i<explodedTagsMax; i++){
			explodedTags[i]=0;
		}
	}
	
	void Start() {
		TargetLocator.registerTarget(this);
		bombed = false;
		_health = startHealth;
	}
	
	/// <summary>
	/// Restores starting health so the target can be exploded again.
	/// </summary>
	public void cleanup_self() {
		bombed = false;
		_health = startHealth;
		if(this != null) {
			if(gameObject != null) {
                MeshRadar.removeTarget(gameObject);
			}
		}
	}
    
    public static void fixedTick() {
        if(DeleteTestStuff.current == null || !DeleteTestStuff.current.isMissile || Motorcycle_Controller.self == null) {
            return;
        }
        
        if (LevelScript.validState()) {
			
			// preShowEnd sets this to 44; showEnd runs on the step the count moves from 0 to -1,
			// which is 45 steps later.
			if(endTimer > -1) {
				endTimer--;
				if(endTimer==-1) {
					showEnd();
				}
			}
			
			
			// On the first valid step, the exit is hidden and the pickup marker is removed from
			// radar.
			if(!hiddenStuff) {
				hiddenStuff = true;
				
	            BoardingTriggers.exitTrigger.SetActive(false);
                MeshRadar.removeTarget(BoardingTriggers.pickupTrigger.gameObject);
			}
			
            TargetDisplay.showTargets(Motorcycle_Controller.self.gameObject, Motorcycle_Controller.self.transform.forward, Motorcycle_Controller.self.transform.up * -1);

			checkMissile();
			
			if(!didShowIntro && !DeleteTestStuff.current.isHerc) {
				didShowIntro = true;
				Instructor.hideAllInstruction();
				
				string introtext = DeleteTestStuff.current.instructionText;
				
				
				Instructor.flashTimed(introtext); //external string so can reference the length
				
				
				if(!DeleteTestStuff.current.isHerc) {
					CameraFollow2D.self.camLookTarget = DeleteTestStuff.current.cam_intro_looktarg.transform;
					CameraFollow2D.self.camPosTarget  = DeleteTestStuff.current.cam_intro_targpos.transform;
					
					CameraFollow2D.instantUpdate();
				}
			}
			
			// The hint can appear only before any target has exploded. It shows only on the step
			// closeEnough turns true, so staying in range does not repeat it.
			if(!shownFireHint && TargetLocator.numTargsExploded() == 0 ) {
				bool hercMode = DeleteTestStuff.current.isHerc;
				
				// The player is in range within 5 units of the airport midpoint, or within 8 units
				// of the exit trigger in herc mode.
				bool closeEnough = (Motorcycle_Controller.self.transform.position - AirportManager.currentMidPoint.transform.position).magnitude < 5;
				
				if(hercMode) {
					closeEnough = (Motorcycle_Controller.self.transform.position - BoardingTriggers.exitTrigger.transform.position).magnitude < 8;
				}
				
				if(closeEnough && !last_closeEnough) {
					
					if(hercMode) {
						Motorcycle_Controller.self.transform.LookAt(BoardingTriggers.exitTrigger.transform);
						if(DeleteTestStuff.current.doShowTutorial) {
							Instructor.flashTimed("Shake or tap to clear the blockage!", 160); //external string so can reference the length
							ControlHandler.self.throttleStick.pushup(true);
							ControlHandler.self.btn_fire.gameObject.SetActive(true);
						}
					} else {
						Motorcycle_Controller.self.transform.LookAt(AirportManager.currentMidPoint.transform);
						if(DeleteTestStuff.showTutorial) {
							Instructor.flashTimed("Shake or tap to fire!", 60); //external string so can reference the length
							ControlHandler.self.throttleStick.pushup(true);
							ControlHandler.self.btn_fire.gameObject.SetActive(true);
						}
					}
					
					shownFireHint = true;
				}
				last_closeEnough = closeEnough;
			}
		}
	}
    
	/// <summary>
	/// The reload timer counts down each step. Fire input launches only when the timer is -1 and no
	/// missiles are pending; otherwise a toast explains the wait, unless the instructor is busy.
	/// </summary>
	private static void checkMissile() {
		
		if(missileTimer >-1) {
			--missileTimer;
		}
		
		if(ControlHandler.launchButtonPushed()) {
			if(missileTimer == -1) {
				if(numPendingMissiles == 0) {
					
					// Launches right and left of the motorcycle. Each launch that passes the
					// altitude check resets missileTimer to 40 and adds one pending missile.
					fireMissile(1);
					fireMissile(-1);
					
				} else if(!Instructor.isBusy) {
					
					Persistent.Toast("Wait ...");
					
				}
			} else if(!Instructor.isBusy){
				
				Persistent.Toast("Reloading...");
			}
		}
	}
	
	private static void fireMissile(float inSign) {
		
		// low check
		if(Motorcycle_Controller.altitude < 0.24816f) {
			Persistent.Toast("Too low!");
			return;
		}
		
		// great, set timer and go.
		missileTimer = 40;
		GameObject mis =  PoolManager.make("missile");
		Missile comp = mis.GetComponent<Missile>();
		
		// helpful offset
		comp.transform.position = Motorcycle_Controller.self.transform.position + Motorcycle_Controller.self.transform.right*inSign*0.24f + Motorcycle_Controller.self.transform.up*-0.24f+Motorcycle_Controller.self.transform.forward * 0.24f;
		
		comp.transform.forward = Motorcycle_Controller.self.transform.forward;
		comp.gameObject.SetActive(true);
		
        comp.launch(TargetLocator.most_central_target);

		// register incoming. that's it... 
		++numPendingMissiles;
	}
	
	/// <summary>
	/// An end delay that is already running is not restarted.
	/// </summary>
	public static void preShowEnd() {
		if(endTimer == -1) {
			endTimer = 44;
		}
	}
	
	public static void showEnd() {
		
		// In herc mode the exit only gets beacons, and clearing isMissile makes fixedTick return
		// early from then on. Otherwise landing is enabled and the exit gets a radar marker.
		if(DeleteTestStuff.current.isHerc) {
            BoardingTriggers.exitTrigger.SetActive(true);
            BoardingTriggers.exitTrigger.showBeacons();
			
			DeleteTestStuff.current.isMissile = false;
		} else {
			LevelScript.canLand = true;
            BoardingTriggers.exitTrigger.gameObject.SetActive(true);

			BoardingTriggers.pickupTrigger.transform.position = BoardingTriggers.exitTrigger.transform.position;
            MeshRadar.registerTarget(BoardingTriggers.exitTrigger, false, false, true, false, false);
		}
		
		if(!DeleteTestStuff.current.isHerc) {
			if(DeleteTestStuff.showTutorial || DeleteTestStuff.forceShowExit) {
				CameraFollow2D.self.camLookTarget = DeleteTestStuff.current.cam_exit_looktarg.transform;
				CameraFollow2D.self.camPosTarget  = DeleteTestStuff.current.cam_exit_targpos.transform;
				CameraFollow2D.instantUpdate();
	
				Persistent.Toast("");
				Instructor.flashTimed("Now land safely!"); //external string so can reference the length
			} else {
				Persistent.Toast("Now land safely!");
			}
		} else {
			Persistent.Toast("Now land safely!");
		}
	}
}
