/*
 * Runs the passengers of a rescue level. Each instance adds itself to a shared static list in
 * Start. Its Update then steps it through idle, running, gettingRope, doingRope and donesies as
 * the vehicle's rope marker comes near, lifts it up to the vehicle and counts it in numLifted.
 * When the last one is lifted, the drop point is enabled; attemptDrop then spawns parachuters and
 * arms the exit countdown that the static fixedTick runs. cleanUp destroys every instance and
 * resets the statics, so the next level starts with an empty list and fresh countdowns.
 */
using UnityEngine;
using System.Collections.Generic;

public class Game_Passenger : MonoBehaviour {

	public bool waterBound;
	public enum charState { idle, waving, running, gettingRope, doingRope, donesies }
	private bool hasRegisteredSelf=false;
	private bool animDirty=false;
	private bool unregistered=false;
	private bool didStopWaving=false;
	private charState _myState = charState.idle;
	public charState myState {
		get { return _myState; }
		// Setting through the property marks animDirty, so the next Update runs the new state's
		// one-time animation setup; writing _myState directly skips that unless animDirty is set
		// by hand.
		set { animDirty=true; _myState=value; }
	}
	public float willingDistance=1.5f;
	private bool lastWalking=false;
	/// <summary>
	/// Time at which the rope-grab animation ends; -1 means no grab is timed.
	/// </summary>
	private float ropeAnimTime=-1;
	private float ropeHeightOffset=-1;
	/// <summary>
	/// Counted down by fixedTick while the instructor is idle, and -1 means off. attemptDrop sets
	/// it to 1, so the exit prompt fires on the second idle tick (1 → 0 → -1).
	/// </summary>
	public static float triggerShowExit=-1;
	/// <summary>
	/// Starting at 60, it reaches -1 on the 61st fixedTick call, and that call shows the intro.
	/// </summary>
	public static int triggerShowIntro=60;
	private static bool doneEnding=false;
	public static int numLifted=0;
	
	public static int maxPassengers {
		get {
			// Entries are never removed before cleanUp, so destroyed or lifted passengers still
			// count toward this total.
			return cleanupList.Count;
		}
	}

	// those hanging onto the rope
	public static int numHangersOn {
		get {
			int tot=0;
			// Outside a rescue level this and the next two counters return 0 without scanning the
			// list.
			if (DeleteTestStuff.current!=null && DeleteTestStuff.current.isRescue) {
				foreach (Game_Passenger p in cleanupList) {
					if (p!=null) {
						if (p.myState==charState.gettingRope || p.myState==charState.doingRope) {
							tot++;
						}
					}
				}
			}
			return tot;
		}
	}

	// those walking or hanging around
	public static int numHangersOnOrWalkers {
		get {
			int tot=0;
			if (DeleteTestStuff.current!=null && DeleteTestStuff.current.isRescue) {
				foreach (Game_Passenger p in cleanupList) {
					if (p!=null) {
						if (p.myState==charState.gettingRope || p.myState==charState.doingRope || p.myState==charState.running) {
							tot++;
						}
					}
				}
			}
			return tot;
		}
	}

	// all the guys already lifted
	public static int numCollected {
		get {
			int tot=0;
			if (DeleteTestStuff.current!=null && DeleteTestStuff.current.isRescue) {
				foreach (Game_Passenger p in cleanupList) {
					if (p!=null) {
						if (p.myState==charState.donesies) {
							tot++;
						}
					}
				}
			}
			return tot;
		}
	}

	/// <summary>
	/// Filled by Start and emptied only by cleanUp; it serves as both the passenger total and the
	/// list to destroy.
	/// </summary>
	public static List<Game_Passenger> cleanupList=new List<Game_Passenger> ();
	
	public static void createParachuters(int timeoutTime) {
		if (Motorcycle_Controller.self!=null) {
			// One parachuter per registered passenger, each handed the same timeout; with no
			// passengers nothing is spawned.
			for (int i=0; i<maxPassengers; i++) {
				GameObject newParachuter=(GameObject)GameObject.Instantiate(Resources.Load("parachuter",typeof(GameObject)));
				Parachuter para=newParachuter.GetComponent<Parachuter>();
				para.timeoutTime=timeoutTime;
				float rad=1;
				float ang=((float)i/maxPassengers)/(Mathf.PI)*2;
				float xp=Mathf.Sin(ang)*rad;
				float zp=Mathf.Sin(ang)*rad;
				// Each one sits 0.05 lower than the last relative to the vehicle, for example
				// index 3 gets y -0.15.
				float yp=(i*-0.05f);
				newParachuter.transform.position=new Vector3(xp,yp,zp)+Motorcycle_Controller.self.transform.position;
			}
		}
	}

	public static void attemptDrop() {
		// doneEnding makes the ending run once until cleanUp clears it.
		if (doneEnding==true)  return;

		// numLifted is raised in Update as each passenger finishes the lift.
		if (numLifted==maxPassengers) { // did get everyone
			doneEnding=true;
			int howLong=120;
			BoardingTriggers.exitTrigger.gameObject.SetActive(true);
			BoardingTriggers.pickupTrigger.transform.position=BoardingTriggers.exitTrigger.transform.position;
			Motorcycle_Controller.self.transform.position=DeleteTestStuff.current.droppoint.transform.position;
			DeleteTestStuff.current.droppoint.gameObject.SetActive(false);

			CameraFollow2D.self.camLookTarget=DeleteTestStuff.current.cam_dropping_looktarg.transform;
			CameraFollow2D.self.camPosTarget=DeleteTestStuff.current.cam_dropping_targpos.transform;
			CameraFollow2D.instantUpdate();
			// The flash duration (120) is also the parachuters' timeoutTime.
			Instructor.flashTimed(string.Empty,howLong,string.Empty);

			createParachuters(howLong);		
			// Arms the exit countdown that fixedTick runs.
			triggerShowExit=1;

		} else { // didnt get everyone
			Persistent.Toast("Rescue everyone first!");
		}
	}

	static public bool firstFrame = true;

	public static void fixedTick() {
		if (DeleteTestStuff.current==null || !DeleteTestStuff.current.isRescue)  return;
		if (Motorcycle_Controller.self==null)  return;

		// One-time level setup that hides the drop point and exit and takes the pickup trigger off
		// the radar; cleanUp sets firstFrame back to true.
		if (firstFrame==true) {
			firstFrame=false;
			DeleteTestStuff.current.droppoint.gameObject.SetActive(false);
			BoardingTriggers.exitTrigger.clearBeacons();
			BoardingTriggers.exitTrigger.SetActive(false);
			MeshRadar.removeTarget(BoardingTriggers.pickupTrigger.gameObject);
		}

		if (triggerShowIntro>-1) {
			triggerShowIntro--;
			if (triggerShowIntro==-1) {
				// The camera move and instruction only happen when the level asks for an intro or
				// is a tutorial.
				if (DeleteTestStuff.current.doShowIntro || DeleteTestStuff.current.isTutorial) {
					Instructor.hideAllInstruction();
					Instructor.flashTimed(DeleteTestStuff.current.instructionText,104,string.Empty);
					CameraFollow2D.self.camLookTarget=DeleteTestStuff.current.cam_intro_looktarg.transform;
					CameraFollow2D.self.camPosTarget=DeleteTestStuff.current.cam_intro_targpos.transform;
					CameraFollow2D.instantUpdate();
				}
			}

		}
	
		// The exit countdown pauses while the instructor is busy, so the exit prompt waits until
		// the current message is over.
		if (!Instructor.isBusy) {
			if (triggerShowExit>-1) {
				triggerShowExit--;
				if (triggerShowExit==-1) {
					LevelScript.canLand=true;
					if (DeleteTestStuff.showTutorial) {
						CameraFollow2D.self.camLookTarget=DeleteTestStuff.current.cam_exit_looktarg.transform;
						CameraFollow2D.self.camPosTarget=DeleteTestStuff.current.cam_exit_targpos.transform;
						CameraFollow2D.instantUpdate();
						Instructor.flashTimed("Make your way to the exit landing zone!",104,string.Empty);
					} else {
						Persistent.Toast("Get to the landing zone!");
					}
					BoardingTriggers.exitTrigger.SetActive(true);
					BoardingTriggers.exitTrigger.showBeacons();
					MeshRadar.removeTarget(DeleteTestStuff.current.droppoint);
					MeshRadar.registerTarget(BoardingTriggers.exitTrigger.gameObject,
					                                      false,
					                                      false,true,false,false);
				}
			}
		}
	}


	public static void cleanUp() {
		firstFrame = true;
		// Destroys the objects first, then clears the list; the static counters and countdowns go
		// back to their start values.
		for (int i=0; i<cleanupList.Count; i++) {
			if (cleanupList[i]!=null) {
				GameObject.Destroy(cleanupList[i].gameObject);
			}
		}
		cleanupList.Clear();
		numLifted=0;
		triggerShowExit=-1;
		doneEnding=false;
		triggerShowIntro=60;
	}

	public void Start () {
		// Guards against adding the same instance twice.
		if (cleanupList.IndexOf(this) == -1) {
			cleanupList.Add(this);
		}
		// Makes the idle branch randomise the wave speed on the first frame.
		animDirty=true;
	} // Start

	public void Update () {
		if (DeleteTestStuff.current==null || !DeleteTestStuff.current.isRescue)  return;
		if (Motorcycle_Controller.self==null)  return;
		if (LevelManager.playing && Motorcycle_Controller.self!=null) {

			// Radar registration waits for the first frame of actual play rather than Start.
			if (hasRegisteredSelf==false) {
				hasRegisteredSelf=true;
				MeshRadar.registerTarget(gameObject,true,false,false,false,false);
			}

			if (_myState==charState.idle) { // just chillin
				if (animDirty) {
					if (animation["WavingHelp"]!=null) {
						// Wave speed is randomised between 0.74 and 1.14.
						animation["WavingHelp"].speed=0.74f+Random.value*0.4f;
					}
					animDirty=false;
				}
				Vector3 vtemp=new Vector3(Motorcycle_Controller.self.transform.position.x,
				                          transform.position.y,
				                          Motorcycle_Controller.self.transform.position.z);
				transform.LookAt(vtemp);
		
				// try to pickup
				Vector3 dirToRope=Motorcycle_Controller.self.ropeMarker.transform.position-transform.position;
				// Zeroing y makes this a horizontal distance.
				dirToRope.Scale(new Vector3(1,0,1));
				float disToRope=dirToRope.magnitude;
				float yDif=Mathf.Abs(Motorcycle_Controller.self.transform.position.y-transform.position.y);
				float dif=1.7444f;
				if (DeleteTestStuff.current.isRescue) {
					// With willingDistance 1.5, a rope marker within 1.5 horizontally and the
					// vehicle within 1.7444 vertically starts the run; within 7.5, the passenger
					// stops waving once.
					if (disToRope<willingDistance && yDif<dif) {
						myState=charState.running;
					} else if (disToRope<willingDistance*5 && didStopWaving==false) {
						didStopWaving=true;
						// stop waving
						animation.Play("idle");
					}
				}
			}

			if (_myState==charState.running) {
				if (animDirty) {
					animDirty=false;
					animation.Play("walk");
				}
				Vector3 dirToRope=Motorcycle_Controller.self.ropeMarker.transform.position-transform.position;
				dirToRope.Scale(new Vector3(1,0,1));
				float disToRope=dirToRope.magnitude;
				float yDif=Mathf.Abs(Motorcycle_Controller.self.transform.position.y-transform.position.y);

				// is player grabbing on? give up
				if (Game_Grabbing.currentGrabbable!=null) {
					animDirty=true;
					_myState=charState.idle;
				}

				bool walking=false;
				// Within 0.2 horizontally the passenger takes the rope.
				if (disToRope<0.2f && yDif<1.7444f) {
					myState=charState.gettingRope;
				} else if (disToRope<willingDistance) {
					// pursue!
					float newy=transform.position.y;
					// Water-bound passengers never step forward; they only turn to face the rope.
					if (waterBound==false) {
						int layerMask=5120;
						RaycastHit hitInfo;
						// Casts down from 2 units above a point slightly ahead, up to 14 units. A
						// step is taken only when the ground there is within 0.1 of the current
						// height, so the passenger never walks up or down ledges.
						bool hitGround=Physics.Raycast(transform.position+Vector3.up*2+transform.forward*Time.deltaTime*0.4f,Vector3.up*-1,out hitInfo,14,layerMask);
						if (hitGround) {
							newy=hitInfo.point.y;
							if (Mathf.Abs(newy-transform.position.y)<0.1f) {
								transform.position=new Vector3(transform.position.x,newy,transform.position.z);
								transform.position+=transform.forward*Time.deltaTime*0.4f;
								walking=true;
							}
						}
					}
					Vector3 vtemp=Motorcycle_Controller.self.ropeMarker.transform.position;
					transform.LookAt(new Vector3(vtemp.x,
					                             transform.position.y,
					                             vtemp.z));
				} // getting close
				// Walk and idle clips are switched only when the walking flag changes.
				if (walking && lastWalking==false) {
					animation.Play("walk");
				} else if (walking==false && lastWalking==true) {
					animation.Play("idle");
				}
				lastWalking=walking;
			} // running

			if (_myState==charState.gettingRope) {
				if (animDirty) {
					animDirty=false;
					// The grab animation runs for 0.4 seconds before the lift starts.
					ropeAnimTime=Time.time+0.4f;
					animation.Play("RopeGrab");
					// A passenger on the rope is no longer a radar target.
					unRegister();
				}
				if (ropeAnimTime>-1 && Time.time>ropeAnimTime) {
					animation.Stop();
					myState=charState.doingRope;
					// Starting gap between the vehicle body and the passenger, which shrinks
					// during the lift.
					ropeHeightOffset=Motorcycle_Controller.self.body.transform.position.y-transform.position.y;
				}
			} 
			if (_myState==charState.doingRope) {
				animDirty=false;
				transform.position=Motorcycle_Controller.self.transform.position-new Vector3(0,
				                                                                             ropeHeightOffset,
				                                                                             0);
				// The gap shrinks by one unit per second; a gap of 2.1 reaches 0.1 after 2
				// seconds.
				ropeHeightOffset-=Time.deltaTime;
				if (ropeHeightOffset<0.1f) {
					myState=charState.donesies;
					// The object is deactivated but stays in cleanupList, so maxPassengers does
					// not drop.
					gameObject.SetActive(false);
					numLifted++;
					// The last lifted passenger enables the drop point, shows it on the radar and
					// moves the pickup trigger there for attemptDrop.
					if (numLifted==maxPassengers) {
						DeleteTestStuff.current.droppoint.gameObject.SetActive(true);
						MeshRadar.registerTarget(DeleteTestStuff.current.droppoint,false,
						                         true,false,false,false);
						BoardingTriggers.pickupTrigger.transform.position=DeleteTestStuff.current.droppoint.transform.position;

						if (DeleteTestStuff.showTutorial) {
							CameraFollow2D.self.camLookTarget=DeleteTestStuff.current.cam_dropzone_looktarg.transform;
							CameraFollow2D.self.camPosTarget=DeleteTestStuff.current.cam_dropzone_targpos.transform;
							CameraFollow2D.instantUpdate();
							Instructor.flashTimed("Get to the drop zone!",104,string.Empty);
						} else {
							Persistent.Toast("Get to the drop zone!");
						}

					}
				} // upped
			} // hanging onto rope
		} // playing
	} // Update

	void unRegister() {
		// The flag makes the radar removal happen once per instance.
		if (unregistered==false) {
			unregistered=true;
			MeshRadar.removeTarget(gameObject);
		}
	} // unRegister


} // Game_Passenger
