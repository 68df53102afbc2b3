/*
 * Once per fixed step during a hoopy level, this waits for all loops to be collected and then
 * opens the exit a single time. Opening the exit adds a radar marker, moves the pickup marker onto
 * the exit, shows beacons and allows landing. It then shows either a camera cut with an instructor
 * message or a toast.
 */
using UnityEngine;
using System.Collections.Generic; // for using lists

public class Game_Hoopy : MonoBehaviour {
	
	public static bool didShowExitMessage = false;
	public static void fixedTick() {
		
		if(DeleteTestStuff.current == null || !DeleteTestStuff.current.isHoopy) {
			return;
		}
		
		// didShowExitMessage is checked before the loop test, so the exit setup runs only on the
		// first step after all loops are collected and stays done until cleanup resets the latch.
		if(didShowExitMessage) {
			return;
		}
		
		if(LoopScript.did_get_all_loops) {
			didShowExitMessage = true;
			
			 MeshRadar.registerTarget(BoardingTriggers.exitTrigger.gameObject, false, false, true, false, false);
			
			BoardingTriggers.pickupTrigger.transform.position = BoardingTriggers.exitTrigger.transform.position;
			
			BoardingTriggers.exitTrigger.gameObject.SetActive(true);
			
			BoardingTriggers.exitTrigger.SetActive(true);
			BoardingTriggers.exitTrigger.showBeacons();

			LevelScript.canLand = true;
			
			if(DeleteTestStuff.showTutorial || DeleteTestStuff.current.doForceShowExit) {
				if(!DeleteTestStuff.current.isHerc) {
					CameraFollow2D.self.camLookTarget = DeleteTestStuff.current.cam_exit_looktarg.transform;
					CameraFollow2D.self.camPosTarget  = DeleteTestStuff.current.cam_exit_targpos.transform;
					CameraFollow2D.instantUpdate();
				}
				
				Persistent.Toast("");
				Instructor.flashTimed("Now land safely!"); //external string so can reference the length
			} else {
				Persistent.Toast("Now land safely!");
			}
		}
	}
	
	public static void cleanup() { //static reset!
	
		didShowExitMessage = false;
	}
}
