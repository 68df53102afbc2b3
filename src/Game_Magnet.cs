/*
 * Runs the magnet level: pins start idle, fly toward the motorcycle's magnet once in range, then
 * stick to it. When every registered pin is stuck, a countdown opens the drop zone. Each pin adds
 * itself to the static cleanupList on Start, and that list's size is the pin total. fixedTick,
 * called each step from outside, points the pickup marker at the nearest idle pin, runs the
 * countdown and, after a drop, opens the exit once the instructor is free. attemptDrop releases
 * the carried pins as physics objects, and cleanUp destroys them and resets all static state.
 */
using UnityEngine;
using System.Collections.Generic; // for using lists

public class Game_Magnet : MonoBehaviour {
	public enum PinState {
		idle,
		flying,
		stuck
	}
	
	/// <summary>
	/// Equals the number of pins that have run Start, so a pin not yet started is not counted;
	/// numLifted reaching this value ends collection.
	/// </summary>
	public static int maxPins {
		get
		{ return cleanupList.Count;}
	}
	
	public static List<Game_Magnet> cleanupList = new List<Game_Magnet>();
	
	public PinState currentState;
	/// <summary>
	/// Set when the drop-zone countdown ends; it stops the nearest-pin search in fixedTick and
	/// stops attemptDrop from showing its toast.
	/// </summary>
	private static bool collectedAll = false;
	public static int numLifted = 0;
	
	/// <summary>
	/// Highest pileID among started pins; fixedTick scans piles 0 through this value inclusive.
	/// </summary>
	public static int highestPileID = 0;
	public int pileID;
	
	/// <summary>
	/// Raised by a successful drop; fixedTick acts on it only once Instructor.isBusy clears, so the
	/// exit appears after the drop-camera message.
	/// </summary>
	public static bool doShowMessageAfterCinematic = false;
	
	/// <summary>
	/// Latches the first successful drop so attemptDrop cannot run the drop twice.
	/// </summary>
	public static bool hadValidDropoff = false;
	
	/// <summary>
	/// Fixed-step countdown where -1 means idle; set to 40 when the last pin sticks, and the drop
	/// zone opens on the step it returns to -1.
	/// </summary>
	public static int exitTimer=-1;
	
	/// <summary>
	/// Lets fixedTick hide the drop point on the first step after cleanUp.
	/// </summary>
	public static bool firstFrame = false;
	
	public static void clearCurrent() {
	}
	
	/// <summary>
	/// Drops the load only when every pin is stuck and no drop has happened yet; calls made while
	/// the instructor is busy are ignored.
	/// </summary>
	public static void attemptDrop() {
		
		if(Instructor.isBusy) {
			return;
		}
		
		// With 5 started pins, the drop succeeds as soon as numLifted is 5, even while the
		// drop-zone countdown is still running.
		if(!hadValidDropoff && numLifted == maxPins) {
			hadValidDropoff = true;
			
			DeleteTestStuff.current.droppoint.transform.gameObject.SetActive(false);
			
			CameraFollow2D.self.camLookTarget = DeleteTestStuff.current.cam_dropping_looktarg.transform;
			CameraFollow2D.self.camPosTarget = DeleteTestStuff.current.cam_dropping_targpos.transform;
			CameraFollow2D.instantUpdate();
			
			Instructor.flashTimed("", 90); //external string so can reference the length
			
			doShowMessageAfterCinematic = true;
			
			//OK! reset position
			Motorcycle_Controller.self.transform.position = DeleteTestStuff.current.droppoint.transform.position;
			
			Motorcycle_Controller.doStopDangling();

			// Each pin gets its collider back, leaves the magnet and gains a new Rigidbody, since
			// FixedUpdate destroyed its Rigidbody when it stuck.
			foreach(Game_Magnet f in cleanupList) {
				f.collider.enabled = true;
				 // reparent them for good.
				f.transform.parent = null;
				f.gameObject.AddComponent<Rigidbody>();
			}

			// it's weird that we track motorcycle stuff in game core scripts...
			Motorcycle_Controller.self.magnetObject.transform.parent = null;

		} else if(!collectedAll)  {
			Persistent.Toast("Collect everything first!");
		}
	}
	
	public void Start() {
		// IndexOf keeps the list free of duplicates, which maxPins depends on.
		if(cleanupList.IndexOf(this) == -1) {
			cleanupList.Add(this);
		}

		// release
		transform.parent = null;
		
		if(pileID > highestPileID) {
			highestPileID = pileID;
		}
		
		MeshRadar.registerTarget(gameObject, true, false, false, false, false);
	}
	
	/// <summary>
	/// Destroys every tracked pin, reattaches the magnet to the motorcycle and zeroes the counters;
	/// firstFrame makes the next fixedTick hide the drop point.
	/// </summary>
	public static void cleanUp() {
		exitTimer = -1;
		firstFrame = true;
		
		for(int i=0; i<cleanupList.Count; ++i) {
			if(cleanupList[i] != null) {
				Destroy(cleanupList[i].gameObject);
			}
		}
		
		if(Motorcycle_Controller.self != null && Motorcycle_Controller.self.magnetObject != null) {
			Motorcycle_Controller.self.magnetObject.transform.parent = Motorcycle_Controller.self.transform;
		}
		cleanupList.Clear();
		numLifted = 0;
		highestPileID = 0;
		doShowMessageAfterCinematic = false;
		hadValidDropoff = false;
		collectedAll = false;
	}
	
	public static void fixedTick() {
		
		// track closest bits, using highestPileID

		if(DeleteTestStuff.current == null || !DeleteTestStuff.current.isMagnet || Motorcycle_Controller.self == null) {
			return;
		}
		
		if(firstFrame) {
			DeleteTestStuff.current.droppoint.gameObject.SetActive(false);
			firstFrame = false;
		}
		
		if(!Instructor.isBusy && doShowMessageAfterCinematic) {
			doShowMessageAfterCinematic = false;
			
			if(DeleteTestStuff.showTutorial || DeleteTestStuff.forceShowExit) {
				Instructor.flashTimed("Make your way to the exit landing zone!"); //external string so can reference the length
				CameraFollow2D.self.camLookTarget = BoardingTriggers.exitTrigger.transform;
				CameraFollow2D.self.camPosTarget = DeleteTestStuff.current.cam_exit_targpos.transform;
				CameraFollow2D.instantUpdate();
			} else {
				Persistent.Toast("Now land safely!");
			}
			
			LevelScript.canLand = true;
			BoardingTriggers.exitTrigger.gameObject.SetActive(true);
			
			BoardingTriggers.pickupTrigger.transform.position = BoardingTriggers.exitTrigger.transform.position;
            MeshRadar.removeTarget(DeleteTestStuff.current.droppoint);
            MeshRadar.registerTarget(BoardingTriggers.exitTrigger.gameObject, false, false, true, false, false);
		}
		
		
		// Runs until collection ends: it finds the nearest pile that still has an idle pin and
		// moves the pickup marker onto that pin.
		if(!collectedAll && DeleteTestStuff.current != null && DeleteTestStuff.current.isMagnet) {
			
			int indexToGet = -1;
			float closestToGet = -1;
			Game_Magnet foundClosest = null;
			
			// The bound is inclusive, so pile highestPileID is searched too; one idle pin per pile
			// stands for the whole pile.
			for(int i=0; i<=highestPileID; ++i) {
				
				Game_Magnet searched = anyPinFromPile(i, false, true); //Actually, check #idle, bc not fixed frame-wise!!!
				
				if(searched != null) {
					float dist = (searched.transform.position - Motorcycle_Controller.self.transform.position ).magnitude;
					
					// A closestToGet of -1 means nothing has been found yet, so the first
					// candidate always wins.
					if(closestToGet == -1 || dist < closestToGet ) {
						indexToGet = i;
						closestToGet = dist;
						foundClosest = searched;
					}
				}
			}
			
			if(indexToGet != -1) {
				BoardingTriggers.pickupTrigger.transform.position = foundClosest.transform.position;
			}
			
			// The countdown lives inside the collection block, so collectedAll turns true only
			// when it expires: from 40 it takes 41 steps to reach -1.
			if(exitTimer > -1) {
				exitTimer--;
				if(exitTimer==-1) {
					
	                MeshRadar.registerTarget(DeleteTestStuff.current.droppoint, false, true, false, false, false); // isBeing, isSpecial
	                BoardingTriggers.pickupTrigger.transform.position = DeleteTestStuff.current.droppoint.transform.position;
					DeleteTestStuff.current.droppoint.gameObject.SetActive(true);
					
					if(DeleteTestStuff.showTutorial || DeleteTestStuff.current.doForceShowDropzone) {
						CameraFollow2D.self.camLookTarget = DeleteTestStuff.current.droppoint.transform;
						CameraFollow2D.self.camPosTarget =  DeleteTestStuff.current.cam_dropzone_targpos.transform;
						CameraFollow2D.instantUpdate();
						Instructor.flashTimed("Get to the drop zone!"); //external string so can reference the length
					} else {
						Persistent.Toast("Get to the dropzone!");
					}

					collectedAll = true;
				}
				
			}
		}
	}
	
	
	
		
	/// <summary>
	/// Returns the first pin in the pile that matches: a stuck pin when mustBePickedUp is set,
	/// otherwise an idle pin when mustBeUntouched is set, otherwise any pin. If both flags are set,
	/// mustBePickedUp wins. Returns null when nothing matches.
	/// </summary>
	public static Game_Magnet anyPinFromPile(int inPile, bool mustBePickedUp, bool mustBeUntouched) {
		foreach(Game_Magnet pin in cleanupList) {

			if(pin.pileID == inPile) {
				
				if(mustBePickedUp) {
					if(pin.currentState == PinState.stuck) {
						return pin;
					}
				} else if(mustBeUntouched) {
					if(pin.currentState == PinState.idle) {
						return pin;
					}
				} else {
					return pin;
				}
			}
		}
		return null;
	}
	
	/// <summary>
	/// Per-pin state machine: a pin stays idle until the magnet is within 1.2481632 units, then
	/// flies toward it each step, then becomes stuck once within 0.1 units.
	/// </summary>
	void FixedUpdate () {
        
		if(DeleteTestStuff.current == null || !DeleteTestStuff.current.isMagnet || Motorcycle_Controller.self == null) {
			return;
		}
		
		if(currentState == PinState.idle) {
			Vector3 dist = (Motorcycle_Controller.self.magnetObject.transform.position - transform.position);
			bool closeEnough = (dist.magnitude < 1.2481632f);
			if(closeEnough) {
				MeshRadar.removeTarget(gameObject);
				currentState = PinState.flying;
				
				// Child objects are hidden as soon as the pin starts flying.
				foreach(Transform child in transform) {
					child.gameObject.SetActive(false);
				}
			}
		}
		
		if(currentState == PinState.flying) {
			Vector3 dist = (Motorcycle_Controller.self.magnetObject.transform.position - transform.position);
			
			// Velocity scales with the offset, so the pin slows as it closes in; an offset of
			// length 0.5 gives a speed of 10.
			rigidbody.velocity = dist * 20f;
			
			if(dist.magnitude < 0.1f) {
				currentState = PinState.stuck;
				
				// The Rigidbody is removed and the collider disabled so the parented pin moves
				// with the magnet instead of under physics.
				Destroy(rigidbody);
				collider.enabled = false;
				
				transform.parent = Motorcycle_Controller.self.magnetObject.transform;
				
				++numLifted;
				if(numLifted == maxPins) {
					// dance!!!! then delay till the end of their moving to remove(?).
					exitTimer = 40;
				}
			}
		}
	}
}
