/*
 * Runs the nudge level, where objects must be pushed out of place. Each non-inert object joins
 * nudges on Start. After more than 100 of its own fixed steps, an object checks whether it has
 * moved far enough; if so, it sheds its children as physics objects and adds to numNudged.
 * fixedTick, called each step from outside, hides the exit once, shows the intro 61 steps after
 * reset and keeps the pickup marker on the nearest unmoved object. It opens the exit 41 steps
 * after the final nudge. cleanup destroys spawned objects, resets static state and creates
 * explodedTags, which each nudge needs.
 */
using UnityEngine;
using System.Collections.Generic; // for using lists

public class Game_Nudge : MonoBehaviour {
	
	/// <summary>
	/// Everything destroyed on cleanup: each nudge object plus every child it sheds.
	/// </summary>
	public static List<GameObject> cleanupList = new List<GameObject>();
	
	/// <summary>
	/// Holds only non-inert objects; its size is the total that numNudged must reach.
	/// </summary>
	public static List<Game_Nudge> nudges = new List<Game_Nudge>();
	public static int maxNudges {
		get
		{ return nudges.Count;}
	}
	
	/// <summary>
	/// Counts down in fixedTick; the intro shows when it passes from 0 to -1, which is 61 steps
	/// after reset.
	/// </summary>
	public static int triggerShowIntro = 60;
	public static bool  doneFinalNudge = false;
	public static int   numNudged = 0;

    public static bool hiddenStuff = false;
	public static bool firstFrame = true;
	public static int exitTimer=-1;

	public int myTag;
	public static int[] explodedTags;
	
	private static int explodedTagsMax = 50; //hmm... use path list instead?
	public static int getMaxTags(int magicVal){
		if(magicVal == 4242424) {
            return explodedTagsMax;
		}
		return 0;
	}
	
	public float m_moveDistance = 1f;
	private Vector3 startPoint;
	private bool hasBeenMoved = false;
	private int fixedFrameCount = 0;
	public  bool inert = false;
	
	void Start () {
		cleanupList.Add(gameObject);
		
		startPoint = transform.position;
		
		if(!inert) {
			nudges.Add(this);
            MeshRadar.registerTarget(gameObject, true, false, false, false, false);
		}
	}
	
	void FixedUpdate () {
        if(DeleteTestStuff.current == null || !DeleteTestStuff.current.isNudge || Motorcycle_Controller.self == null) {
            return;
        }
		
		if(firstFrame) {
			firstFrame = false;
		}
		
		// sqrMagnitude is compared with m_moveDistance as given, so the default of 1 means 1 unit
		// of travel, while a value of 2 would mean about 1.41 units.
		if(fixedFrameCount > 100 && !hasBeenMoved) {
			if((startPoint - transform.position).sqrMagnitude > m_moveDistance) {
                MeshRadar.removeTarget(gameObject);
				
				hasBeenMoved = true;
				
				collider.material = Persistent.self.mat_notslippy;

				explodedTags[myTag]++;

				// Children are walked from last to first because clearing each one's parent
				// removes it from this transform during the loop.
				for(int i= transform.childCount-1; i>-1; --i) {
					Transform child = transform.GetChild(i);
					
					child.collider.enabled = true;
					
					child.gameObject.AddComponent<Rigidbody>();
					cleanupList.Add(child.gameObject);
					
					child.parent = null;
				}
				
				// Inert objects still break apart but do not count toward completion.
				if(!inert) {
					++numNudged;
					if(numNudged == maxNudges) {
						doneFinalNudge = true;
						exitTimer = 40;
					} else {
						Persistent.Toast("Get the next one!");
                        MeshRadar.removeTarget(gameObject);
					}
				}
			}
		}
		
		++fixedFrameCount;
	}
	
	
	public static void fixedTick() { //called by gamecontroller
		
        if(DeleteTestStuff.current == null || !DeleteTestStuff.current.isNudge || Motorcycle_Controller.self == null) {
            return;
        }
		
		if(!hiddenStuff) {
			hiddenStuff = true;
			
            MeshRadar.removeTarget(BoardingTriggers.pickupTrigger.gameObject);
			BoardingTriggers.exitTrigger.SetActive(false);
		}
		
		
		if(triggerShowIntro > -1) {
			triggerShowIntro --;

			if(triggerShowIntro == -1) {
				
				if(DeleteTestStuff.current.doShowIntro || DeleteTestStuff.current.isTutorial) {
					Instructor.hideAllInstruction();
					
					string introtext = DeleteTestStuff.current.instructionText;
					
					Instructor.flashTimed(introtext); //external string so can reference the length
				
					CameraFollow2D.self.camLookTarget = DeleteTestStuff.current.cam_intro_looktarg.transform;
					CameraFollow2D.self.camPosTarget  = DeleteTestStuff.current.cam_intro_targpos.transform;
					CameraFollow2D.instantUpdate();
				}
			}
		}
		
		// The closest-target search runs every step until the final nudge is done.
		if(numNudged< maxNudges && !doneFinalNudge) {
			
			// track closest unmoved nudge
			float closestToGet = -1;
			Game_Nudge foundClosest = null;

			// Squared distance is enough to pick the nearest object.
			foreach(Game_Nudge searched in nudges) {
				if(!searched.hasBeenMoved) {
					float dist = (searched.transform.position - Motorcycle_Controller.self.transform.position ).sqrMagnitude;
					
					// A closestToGet of -1 means nothing has been found yet, so the first unmoved
					// object always wins.
					if(closestToGet == -1 || dist < closestToGet ) {
						closestToGet = dist;
						foundClosest = searched;
					}
				}				
			}
			
			if(Motorcycle_Controller.self != null && Motorcycle_Controller.self.magnetObject != null) {
				Motorcycle_Controller.self.wreckingBall.transform.parent = Motorcycle_Controller.self.transform;
			}
			
			if(foundClosest != null) {
				if(BoardingTriggers.pickupTrigger != null) {
					BoardingTriggers.pickupTrigger.transform.position = foundClosest.transform.position;
				}
			} else {
				Persistent.Toast("error getting next object...");
			}
		}
		
		// The countdown is set to 40 by the final nudge and opens the exit on the step it reaches
		// -1.
		if(exitTimer > -1) {
			exitTimer--;
			if(exitTimer==-1) {
	            MeshRadar.registerTarget(BoardingTriggers.exitTrigger.gameObject, false, false, true, false, false);
	            BoardingTriggers.pickupTrigger.transform.position = BoardingTriggers.exitTrigger.transform.position;

				BoardingTriggers.exitTrigger.gameObject.SetActive(true);
				
				LevelScript.canLand = true;
				
				Motorcycle_Controller.doStopDangling();
				
				if(DeleteTestStuff.showTutorial) {
					CameraFollow2D.self.camLookTarget = DeleteTestStuff.current.cam_exit_looktarg.transform;
					CameraFollow2D.self.camPosTarget  = DeleteTestStuff.current.cam_exit_targpos.transform;
					CameraFollow2D.instantUpdate();
	
					Persistent.Toast("");
					Instructor.flashTimed("Now land safely!"); //external string so can reference the length
				} else {
					Persistent.Toast("Now land safely!");
				}
			}
			
		}
	}

	
	public static void cleanup() {
		
		firstFrame = true;
		for(int i=0; i<cleanupList.Count; ++i) {
			if(cleanupList[i] != null) {
				Destroy(cleanupList[i]);
			}
		}
		cleanupList.Clear();
		
		nudges.Clear();
		numNudged = 0;
		doneFinalNudge = false;
		hiddenStuff = false;
		
		exitTimer=-1;
		triggerShowIntro = 60;
		
		// explodedTags is created once and zeroed on every cleanup; each myTag must be below
		// explodedTagsMax.
		if(explodedTags == null){
			explodedTags = new int[explodedTagsMax];
		}
		for(int i=0; i<explodedTagsMax; i++){
			explodedTags[i]=0;
		}
	}
}
