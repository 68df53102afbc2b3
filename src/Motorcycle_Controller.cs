/*
 * Flies a player craft that blends helicopter and aeroplane handling on a Rigidbody with four
 * WheelColliders, and keeps the level's crash, finish and timeout state in static fields that
 * other code reads through goodToGo, hasCrashed and hasFinished. Start places the craft, freezes
 * it and keeps or destroys the level's chain, magnet, wrecking ball and rope attachments. Update
 * registers the craft, latches crashes, handles the restart press and sets engine audio pitch.
 * FixedUpdate unfreezes the craft once Update has counted more than one frame, refreshes the
 * MooHud text, then runs dampenPlane, doCombined, doHelicopter and doAnimations in that order.
 * doCombined measures altitude and ground or water contact, and the later steps read what it
 * leaves in altitude and onGround. The static self points at the live instance for the static
 * helpers, and a second instance reaching the end of Start would take it over.
 */
using UnityEngine;

public class Motorcycle_Controller : MonoBehaviour
{
	public const float MIN_PICKUP_DISTANCE = 3f;

	public GameObject backMan1;
	public GameObject backMan2;
	public GameObject cockpitObject;
	public GameObject wheels1;
	public GameObject wheels2;

	public GameObject[] walkPoints;



	public GameObject finalTargetObject;
	public GameObject firstTartetObject;

	/// <summary>
	/// Angle in degrees for the rear door's local X rotation; rearDoorActual eases toward
	/// rearDoorTarg in doAnimations and moves only in levels where DeleteTestStuff.current.isHerc
	/// sets a target.
	/// </summary>
	public GameObject 	rearDoorObject		;
	public float 		rearDoorTarg		;
	public float		rearDoorActual		;

	public GameObject HeliPuffer;

	/// <summary>
	/// When either cancel flag is true, dampenPlane does nothing and the matching force and
	/// angular-velocity changes in the flight steps are skipped, so other code can steer the body
	/// without this script fighting it.
	/// </summary>
	[HideInInspector]
	public bool cancelPlaneForces = false;

	[HideInInspector]
	public bool cancelHeliForces = false;

	/// <summary>
	/// In rescue levels this is recomputed every fixed step in doAnimations; rope and ropeMarker
	/// are switched on or off only when it differs from lastPickupState.
	/// </summary>
	public bool pickupState;
	public GameObject rope;
	public GameObject ropeMarker;

	public GameObject[] tracers;
	public GameObject[] tracerMarkers;

	/// <summary>
	/// X scale of the first tracer marker, read in Start; doAnimations pulses every marker around
	/// this value.
	/// </summary>
	float tracerMarkerInitialScale;

	public Material tracerMat;

	public GameObject engineBit;

	public bool isFake = false;
	public Renderer[] skinSources;

	public GameObject santaHat;

	public GameObject projector;
		
	public GameObject propellor1;
	public GameObject propellor2;
	public GameObject propellor3;
	public GameObject propellor4;

	public Rigidbody body;

	public WheelCollider wheel_front_left;
	public WheelCollider wheel_front_right;

	public WheelCollider wheel_rear_left;
	public WheelCollider wheel_rear_right;

	public GameObject[] flap_left;
	public GameObject[] flap_right;
	public GameObject[] flap_mid;
	/// <summary>
	/// flap_actual moves 1/20 of the way to flap_targ each fixed step; fold_actual below moves 1/14
	/// of the way to fold_targ.
	/// </summary>
	float flap_targ;
	float flap_actual;

	public GameObject[] fold_left;
	public GameObject[] fold_right;
	public GameObject[] fold_mid;
	float fold_targ;
	float fold_actual;

	/// <summary>
	/// fold_actual as it was before this step's easing.
	/// </summary>
	float lastFoldActual;

	

	public GameObject[] wingFlaps_Left;
	public GameObject[] wingFlaps_Right;
	public GameObject elevators;
	public GameObject elevators2;
	public GameObject rudder;
	public GameObject rudder2;
	public float aileronLtarg;
	public float aileronRtarg;
	public float elevatorsTarg;
	public float rudderTarg;
	public float aileronLactual;
	public float aileronRactual;
	public float elevatorsActual;
	public float rudderActual;


	public GameObject camTargPosFixed;
	public GameObject camTargPos;
	public GameObject camTargPosUP;
	public GameObject camTargPosRight;
	public GameObject camTargPosLeft;

	/// <summary>
	/// Multiplies the lift, roll and pitch forces in both flight models.
	/// </summary>
	public float chaseOverride = 3f;
	public float sluggishnessOverride = 1f;
	[HideInInspector]
	public bool locked = true;

	/// <summary>
	/// Shared hit result for the ground and water raycasts in doCombined.
	/// </summary>
	RaycastHit hit;
	
	AudioSource propSource;
	
	float pitch;

	AudioSource waterSource;
	AudioClip waterClip;

	/// <summary>
	/// Copied from ControlHandler.osPlaneAmount each fixed step; helicopterPercent is set to 1
	/// minus it, so the two blend weights always sum to 1.
	/// </summary>
	float airplanePercent;
	bool lastOnGround;
	bool lastOnWater;
	public bool onGround;
	public bool onWater;
	/// <summary>
	/// Counts consecutive fixed steps with onGround false and resets to 0 on contact.
	/// </summary>
	int timeOffGround;
	bool lastTracerState;
	bool lastPickupState;
	float sidewaysCurveTarg;
	float sidewaysCurveActual;
	public float forwardsCurveTarg;
	public float forwardsCurveActual;
	float antiGravActual;
	float last_altitude;
	bool overWater;
	bool has_been_high;
	public float enginePercentCombined;
	public float enginePercentAeroplane;
	public float enginePercentHelicopter;
	public float engineTargAeroplane;
	public float engineTargHelicopter;
	float pitchTarg;
	float pitchPercent;
	float fallingSpeed;
	float hoverForceActual;
	float lastFallingSpeed;
	bool foldingOut;
	bool foldingIn;
	bool lastFoldingIn;
	/// <summary>
	/// Lets the first ground landing pass without the touch clip.
	/// </summary>
	bool ignoreLandingSoundOnce = true;
	/// <summary>
	/// -1 means idle; inNoFlyZone arms it at 10 and FixedUpdate counts it down once every 100 fixed
	/// steps.
	/// </summary>
	int noFlyTimer = -1;
	float helicopterPercent = 1f;
	/// <summary>
	/// -1 means idle; set to 51 when a low-altitude dip is detected, then counted down in
	/// doAnimations.
	/// </summary>
	int low_alt_timer = -1;
	float maxSpeed = 6f;
	float forwardForce = 1200f;
	public float upwardForce = 420f;
	public float hoverForce = 50f;
	/// <summary>
	/// Landing limit compared with lastFallingSpeed in doCombined when the craft touches ground or
	/// water in plane mode.
	/// </summary>
	float maxFallingSpeed = 0.8f;
	/// <summary>
	/// Starts true so the gear-down clip does not play on the first fixed step, when the craft is
	/// usually on the ground.
	/// </summary>
	bool lastFoldingOut = true;


	/// <summary>
	/// Set only at the end of Start's non-fake path; the static members dereference it, and most of
	/// them check it for null first.
	/// </summary>
	public static Motorcycle_Controller self;


	#region"Chain"

	public GameObject waterTrail1;
	public GameObject waterTrail2;
	public GameObject waterTrailMiddle;

	public GameObject chainTopA;
	public GameObject chainTopB;

	public GameObject chainMidA;
	public GameObject chainMidB;

	public GameObject chainBottomA;
	public GameObject chainBottomB;

	public GameObject chainExtraA;
	public GameObject chainExtraB;

	/// <summary>
	/// Local positions of the chain links as authored, snapshot by getPositions and restored by
	/// setPositions.
	/// </summary>
	Vector3 chainPosTopA;
	Vector3 chainPosTopB;

	Vector3 chainPosMidA;
	Vector3 chainPosMidB;

	Vector3 chainPosBottomA;
	Vector3 chainPosBottomB;

	Vector3 chainPosExtraA;
	Vector3 chainPosExtraB;

	public GameObject magnetObject;
	public GameObject magnetVanity;
	public GameObject wreckingBall;
	public GameObject wreckingVanity;

	/// <summary>
	/// Each figure is checked for null, so either may be left unassigned.
	/// </summary>
	public void hideBackGuys()
	{
		if(backMan1 != null)
		{
			backMan1.gameObject.SetActive(false);
		}
		if(backMan2 != null)
		{
			backMan2.gameObject.SetActive(false);
		}
	}

	public void showBackGuys()
	{
		if(backMan1 != null)
		{
			backMan1.gameObject.SetActive(true);
		}
		if(backMan2 != null)
		{
			backMan2.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Must run while the links are still in their authored places, because setPositions later puts
	/// them back to exactly these values.
	/// </summary>
	public void getPositions()
	{
		chainPosTopA = chainTopA.transform.localPosition;
		chainPosTopB = chainTopB.transform.localPosition;

		chainPosMidA = chainMidA.transform.localPosition;
		chainPosMidB = chainMidB.transform.localPosition;

		chainPosBottomA = chainBottomA.transform.localPosition;
		chainPosBottomB = chainBottomB.transform.localPosition;

		chainPosExtraA = chainExtraA.transform.localPosition;
		chainPosExtraB = chainExtraB.transform.localPosition;
	}

	/// <summary>
	/// Restores each link's recorded local position and clears its local rotation; the values are
	/// relative to whatever parent the link has at that moment.
	/// </summary>
	public void setPositions()
	{
		chainTopA.transform.localPosition = chainPosTopA;
		chainTopA.transform.localEulerAngles = Vector3.zero;

		chainTopB.transform.localPosition = chainPosTopB;
		chainTopB.transform.localEulerAngles = Vector3.zero;

		chainMidA.transform.localPosition = chainPosMidA;
		chainMidA.transform.localEulerAngles = Vector3.zero;

		chainMidB.transform.localPosition = chainPosMidB;
		chainMidB.transform.localEulerAngles = Vector3.zero;

		chainBottomA.transform.localPosition = chainPosBottomA;
		chainBottomA.transform.localEulerAngles = Vector3.zero;

		chainBottomB.transform.localPosition = chainPosBottomB;
		chainBottomB.transform.localEulerAngles = Vector3.zero;


		chainExtraA.transform.localPosition = chainPosExtraA;
		chainExtraA.transform.localEulerAngles = Vector3.zero;

		chainExtraB.transform.localPosition = chainPosExtraB;
		chainExtraB.transform.localEulerAngles = Vector3.zero;

	}

	/// <summary>
	/// Moves the middle, bottom and extra links under inTransform; the two top links are not
	/// touched. Passing null puts the links at the root of the scene.
	/// </summary>
	public void parentChains(Transform inTransform)
	{
		chainMidA.transform.parent = inTransform;
		chainMidB.transform.parent = inTransform;
		chainBottomA.transform.parent = inTransform;
		chainBottomB.transform.parent = inTransform;


		chainExtraA.transform.parent = inTransform;
		chainExtraB.transform.parent = inTransform;
	}

	/// <summary>
	/// DestroyImmediate removes the links at once instead of at the end of the frame.
	/// </summary>
	public void destroyChain()
	{
		DestroyImmediate(chainTopA);
		DestroyImmediate(chainTopB);
		DestroyImmediate(chainMidA);
		DestroyImmediate(chainMidB);
		DestroyImmediate(chainBottomA);
		DestroyImmediate(chainBottomB);


		DestroyImmediate(chainExtraA);
		DestroyImmediate(chainExtraB);
	}

	/// <summary>
	/// Parents the links under the craft so setPositions restores them relative to it, then
	/// detaches them so they keep those world positions but no longer follow the craft's transform.
	/// </summary>
	public void releaseChain()
	{
		parentChains(transform);
		setPositions();
		parentChains(null);
	}

	/// <summary>
	/// Same as releaseChain without the final detach, so the links end up parented to the craft
	/// again.
	/// </summary>
	public void reclaimChain()
	{
		parentChains(transform);
		setPositions();
	}
	#endregion"Chain"

	#region"Crash & Finish"

	public static float[] timeArray = {70f,85f,90f,140f,150f,110f,50f,50f,210f,160f,60f,140f,50f,50f,100f,80f,80f,100f,140f,110f,500f,500f,500f,500f,500f,500f,500f,500f,500f,500f};

	public static float timeAllowed = 120f;
	public static float timeLeft = 120f;

	public static float bikePos = 0f;

	public static bool isControllable = true;

	/// <summary>
	/// Local-space velocity components of the body, written by doHelicopter every fixed step.
	/// </summary>
	public static float forwardSpeed;
	public static float sideSpeed;
	
	/// <summary>
	/// crash is the request raised by setCrashed; Update turns it into crashed while the craft is
	/// controllable, and hasCrashed reports either flag.
	/// </summary>
	static bool crash = false;

	/// <summary>
	/// The flags are static and keep their values across scene loads, so Start clears them for each
	/// new run.
	/// </summary>
	static void resetGameFlags()
	{
		crash = false;
		crashed = false;
		finished = false;
		doingTimeout = false;
		timeoutCount = -1;
	}

	/// <summary>
	/// True only when self and DeleteTestStuff.current exist and every passenger is collected; a
	/// level with maxPassengers of 0 never counts as past the midpoint.
	/// </summary>
	public static bool pastMidPoint {
		get
		{

			if(self == null)
			{
				return false;
			}
			
			if( DeleteTestStuff.current == null )
			{
				return false;
			}

			return Game_Passenger.numCollected == Game_Passenger.maxPassengers && Game_Passenger.maxPassengers>0;
		}
	}

	/// <summary>
	/// False while the craft is locked, after finish or crash, during a timeout, or when
	/// LevelManager.playing is false.
	/// </summary>
	public static bool goodToGo {

		get
		{
			return isControllable && hasFinished == false && hasCrashed == false && doingTimeout == false && LevelManager.playing;
		}
	}

	public bool isGoodToGo()
	{
		return goodToGo;
	}


	public static void  setCrashed()	 	{ crash = true; }
	/// <summary>
	/// Dereferences self, so it must only be called after Start has set it; it freezes the body's
	/// position and rotation as well as removing control.
	/// </summary>
	public static void  setFinished()	
	{ 
		finished=true;	
		isControllable = false; 
		self.rigidbody.constraints = RigidbodyConstraints.FreezePosition | RigidbodyConstraints.FreezeRotation;
	}

	static bool finished = false;
	static bool doingTimeout = false;

	public static bool hasFinished { get{ return finished;}}
	
	static bool crashed = false;

	public static bool hasCrashed { get {return crash||crashed;}}

	public static bool isDoingTimeout { get { return doingTimeout; } }
	
	/// <summary>
	/// -1 means idle; FixedUpdate counts it down and calls LevelManager.LevelComplete on the step
	/// it goes from 0 to -1. resetGameFlags puts it back to idle.
	/// </summary>
	static int timeoutCount = -1;

	/// <summary>
	/// Each call while goodToGo resets the countdown to 10, so staying in the zone keeps restarting
	/// it.
	/// </summary>
	public void inNoFlyZone()
	{
		if(isGoodToGo())
		{
			noFlyTimer = 10;
		}
	}

	/// <summary>
	/// Cancels a running countdown; both calls are ignored unless goodToGo is true.
	/// </summary>
	public void outNoFlyZone()
	{
		if(isGoodToGo())
		{
			noFlyTimer = -1;
			Persistent.Toast("Safe Zone");
		}
	}
	
	#endregion"Crash & Finish"

	#region "Warm Start"
	bool didWarmStart = false;

	/// <summary>
	/// Jumps both engine levels straight to their current targets instead of letting doCombined
	/// ease them up, and pushes the throttle stick up.
	/// </summary>
	public void warmStart()
	{
		didWarmStart = true;
		enginePercentAeroplane = engineTargAeroplane;
		enginePercentHelicopter = engineTargHelicopter;
		ControlHandler.self.throttleStick.pushup(true);
	}
	
	#endregion"Warm Start"

	bool didRegister = false;

	/// <summary>
	/// Update frames spent in the crashed state; reset to 0 on any frame that is not crashed.
	/// </summary>
	int crashCounter = 0;

	void Start()
	{
		stopDangling = false;

		// Levels 0, 1 and 5 begin with the warm start.
		if(LevelManager.currentLevelID == 0 || LevelManager.currentLevelID == 5 || LevelManager.currentLevelID == 1)
		{
			warmStart();
		}

		#region"Dumb fake"

		// A fake craft only gets a kinematic body and skips all setup, so self, the camera and the
		// chain are never touched by it.
		if(isFake)
		{
			body.isKinematic = true;
			return;
		}

		if(tracerMarkers != null && tracerMarkers.Length > 0)
		{
			tracerMarkerInitialScale = tracerMarkers[0].transform.localScale.x;
		}



		// Clears the static crash, finish and timeout state left by any earlier run.
		resetGameFlags();

		setSkin(AirportManager.selectedAirplaneId);

		if(AirportManager.currentStartPoint != null)
		{
			// Lifted 0.8 above the start point so the wheels do not begin inside the ground.
			transform.position = AirportManager.currentStartPoint.transform.position + new Vector3(0,0.8f,0f);
			transform.rotation = AirportManager.currentStartPoint.transform.rotation;
		}

		if(didWarmStart == false)
		{
			// Bit mask for layers 4, 10 and 12; the same mask is used by every raycast in this
			// class.
			int layerMask = (1 << 4) | (1 << 10) | (1 << 12);

			RaycastHit hit;

			// Without a warm start the craft is dropped onto whatever lies within 8 units below
			// it, 0.25 above the hit point.
			if(Physics.Raycast(body.transform.position , Vector3.up * -1, out hit, 8f, layerMask))
			{
				body.transform.position = hit.point + Vector3.up * 0.25f;
			}
		}

		if(SoundHandler.self != null)
		{
			// A second AudioSource is added for water sound, but only when a SoundHandler exists;
			// pause and unpause check waterSource for null because of this.
			waterSource = gameObject.AddComponent<AudioSource>();
			waterSource.rolloffMode = AudioRolloffMode.Linear;
			waterSource.playOnAwake = false;
			waterSource.clip = SoundHandler.self.clip_water_external;
		}

		
		bikePos = 0f;

		// With no level selected the object is destroyed; Destroy takes effect at the end of the
		// frame, so the dangler setup below still runs.
		if(LevelManager.has_selected_one_level== false)
		{
			Destroy(gameObject);
		}
		else
		{
			// The body stays frozen until FixedUpdate removes the constraints.
			body.rigidbody.constraints = RigidbodyConstraints.FreezePosition | RigidbodyConstraints.FreezeRotation;
			
			Input.multiTouchEnabled = true;
			
			crash = false;
			crashed = false;
			isControllable = false;
			locked = true;
			
			CameraFollow2D.self.camPosFixed = camTargPosFixed.transform;
			CameraFollow2D.self.camLookTarget = body.transform;
			CameraFollow2D.self.camPosTarget = camTargPos.transform;
			
			
			// Snaps the camera to its targets so the level does not open with a camera move.
			CameraFollow2D.instantUpdate();
			
			propSource = body.GetComponent<AudioSource>();
			
			self = this;
		}
		#endregion"Dumb fake"

		if(DeleteTestStuff.current != null)
		{
			#region"danglers"
			if(DeleteTestStuff.current.isTransport || DeleteTestStuff.current.isMagnet || DeleteTestStuff.current.isNudge)
			{
				// getPositions has to come before releaseChain so the snapshot holds the authored
				// layout, not a detached one.
				getPositions();
				releaseChain();

				// For chain levels the camera target is moved 8 up and 12 to the craft's right.
				camTargPos.transform.position += Vector3.up * 8f + transform.right * 12f;

			}
			else
			{
				destroyChain();
			}

			if(!DeleteTestStuff.current.isMagnet)
			{
				Destroy(magnetObject);
				Destroy(magnetVanity);
			}
			else
			{
				// The magnet is detached from the craft so fixedUpdateDangler can move it in world
				// space.
				magnetObject.gameObject.transform.parent = null;
			}
			if(!DeleteTestStuff.current.isNudge)
			{
				Destroy(wreckingBall);
				Destroy(wreckingVanity);
			}
			else
			{
				// The wrecking ball is detached in the same way and moved by fixedUpdateDangler.
				wreckingBall.gameObject.transform.parent = null;
			}
			if(DeleteTestStuff.current.isRescue == false)
			{
				Destroy(rope);
				Destroy(ropeMarker);
			}
			#endregion"danglers"
		}
	}

	/// <summary>
	/// Targets the midpoint of the two extra links, raised by 0.8 minus altitude when altitude is
	/// below 0.8, then lowered by 0.2. For example, at altitude 0.3 the target sits 0.5 - 0.2 = 0.3
	/// above the midpoint. The magnet is moved with MovePosition; anything else gets a velocity of
	/// 20 times the gap, so an object 0.5 away moves at 10 units per second toward the target.
	/// </summary>
	public void fixedUpdateDangler(GameObject physObject, GameObject vanityObject)
	{
		bool offsetDown = true;

		if(physObject.rigidbody != null)
		{
			Vector3 midChainPos = ( chainExtraA.transform.position + chainExtraB.transform.position )* 0.5f;

			if(altitude < 0.8f)
			{
				midChainPos.y += 0.8f-altitude;
			}


			if(offsetDown)
			{
				midChainPos.y += -0.2f;
			}

			if(DeleteTestStuff.current.isMagnet)
			{
				physObject.rigidbody.MovePosition(midChainPos);
			}
			else
			{
				Vector3 deltaloc = ( midChainPos-physObject.transform.position );

				physObject.rigidbody.velocity = deltaloc * 20f;
			}
		}
	}

	/// <summary>
	/// The physics object turns toward the direction from link B to link A at a rate of
	/// deltaTime*10 per frame. The vanity object copies its rotation and is placed each frame on
	/// the same midpoint target fixedUpdateDangler uses, so the visible piece follows the target
	/// while the physics piece chases it.
	/// </summary>
	public void updateDangler(GameObject physObject, GameObject vanityObject)
	{	
		bool offsetDown = true;
		if(physObject.rigidbody != null)
		{			
			Vector3 delta = chainExtraA.transform.position - chainExtraB.transform.position;

			Quaternion newRot = Quaternion.LookRotation(delta);



			physObject.transform.rotation = Quaternion.Lerp(physObject.transform.rotation,newRot,Time.deltaTime*10f);

				

						
		
			vanityObject.transform.rotation = physObject.transform.rotation;
			
			Vector3 midChainPos	= ( chainExtraA.transform.position + chainExtraB.transform.position )* 0.5f;

			if(altitude < 0.8f)
			{
				midChainPos.y += 0.8f-altitude;
			}

			if(offsetDown)
			{
				midChainPos.y += -0.2f;
			}


			vanityObject.transform.position = midChainPos;
		}
	}

	/// <summary>
	/// Static and cleared in Start; once set, Update and FixedUpdate stop driving the danglers.
	/// </summary>
	public static bool stopDangling = false;

	/// <summary>
	/// Static height above the nearest hit below the wheels, written by doCombined every fixed
	/// step; 0 whenever the craft counts as grounded.
	/// </summary>
	public static float altitude = 0f;

	/// <summary>
	/// Hands the magnet and wrecking ball to the physics engine: each is made non-kinematic and its
	/// vanity object is parented to it at its centre, with the vanity's own Rigidbody removed.
	/// </summary>
	public static void doStopDangling()
	{

		stopDangling = true;

		if(self != null)
		{
			if(self.magnetObject != null)
			{
				self.magnetObject.rigidbody.isKinematic = false;
				if(self.magnetVanity != null)
				{
					self.magnetVanity.transform.parent = self.magnetObject.transform;
					self.magnetVanity.transform.localPosition = Vector3.zero;
					Destroy(self.magnetVanity.rigidbody);
				}
			}
			if(self.wreckingBall != null)
			{
				self.wreckingBall.rigidbody.isKinematic = false;
				if(self.wreckingVanity != null)
				{
					self.wreckingVanity.transform.parent = self.wreckingBall.transform;
					self.wreckingVanity.transform.localPosition = Vector3.zero;
					Destroy(self.wreckingVanity.rigidbody);
				}
			}
		}


	}

	void Update()
	{
		if(stopDangling == false && DeleteTestStuff.current != null)
		{
			if(DeleteTestStuff.current.isMagnet)
			{
				
				updateDangler(magnetObject,magnetVanity);
			}
			if(DeleteTestStuff.current.isNudge)
			{
				updateDangler(wreckingBall,wreckingVanity);
			}
		}

		// Holding G spawns three puff effects one unit above the craft on every frame.
		if(Input.GetKey(KeyCode.G))
		{
			Puff.makeCone(transform.position + Vector3.up, transform.localEulerAngles);
			Puff.makeWide(transform.position + Vector3.up, transform.localEulerAngles);
			Puff.makeSphere(transform.position + Vector3.up, transform.localEulerAngles);
		}

		if(isFake)
		{
			return;
		}

		// The first non-fake Update only registers with LevelManager and returns, so frameCount
		// starts counting on the next frame.
		if(!didRegister)
		{
			didRegister = true;
			LevelManager.RegisterBikeDidLoad();
			return;
		}

		if(crashed)
		{
			crashCounter++;
		}
		else
		{
			crashCounter = 0;
		}

		if(LevelManager.playing && LevelManager.loading == false)
		{
			Persistent.checkEscapeKeyForExitScreen();
		}


		// After more than 30 crashed frames, a throttle press restarts the level, but only after a
		// frame with no touches has been seen. This stops the touch that caused the crash from
		// also restarting.
		if(crashCounter > 30)
		{
			if(Input.touchCount == 0)
			{
				had_a_small_period_where_nothing_was_getting_touched = true;
			}
			if(had_a_small_period_where_nothing_was_getting_touched)
			{
				bool doIt = false;
				if(ControlHandler.throttleDown)
				{
					doIt = true;
				}

				if(doIt)
				{
					LevelManager.restartLevel();
				}
			}
		}

		// Turns a crash request into the crashed state once: the camera stops looking at the
		// craft, the event is logged and control is removed.
		if(isControllable && crash && crashed == false )
		{
			CameraFollow2D.self.camLookTarget = null;

			GoogleAnalytics.LogEvent("Crash on level: "+LevelManager.currentLevelID);
			
			isControllable = false;
			crashed = true;
		}

		if(!goodToGo)
		{
			pitchTarg = 0;
		}
		else if(onGround == true)
		{
			pitchTarg = enginePercentAeroplane;
		}
		else
		{
			pitchTarg = enginePercentAeroplane;
		}
		// Engine sound follows the engine level, closing 1/10 of the gap each frame; it falls to 0
		// when not goodToGo.
		pitchPercent += (pitchTarg - pitchPercent)/10f;

		// The base pitch decays by 2 per second and is clamped to 0.5–1.8 before pitchPercent is
		// added.
		pitch -= Time.deltaTime * 2f;
		
		pitch = Mathf.Clamp(pitch, 0.5f, 1.8f);
		
		propSource.pitch = pitch + pitchPercent;
		
		frameCount ++;
	}

	int frameCount = 0;

	bool had_a_small_period_where_nothing_was_getting_touched = false;

	bool paused = false;

	/// <summary>
	/// Stops game time and mutes both audio sources; the static call does nothing to the audio when
	/// self is null.
	/// </summary>
	public static void  pause()
	{
		Time.timeScale = 0;

		if(self != null)
		{
			self.paused = true;
			self.propSource.volume = 0f;
			if(self.waterSource)
			{
				self.waterSource.volume = 0f;
			}
		}
	}
	public static void  unpause()
	{
		Time.timeScale = 1;

		if(self != null)
		{
			self.paused = false;
			self.propSource.volume = 1f;
			if(self.waterSource)
			{
				self.waterSource.volume = 1f;
			}
		}
	}

	int fixedFrameCount = 0;

	/// <summary>
	/// Returns -1 when no controller has finished Start.
	/// </summary>
	public static int getFixedFrameCount()
	{
		if(self != null)
		{
			return self.fixedFrameCount;
		}
		return -1;
	}
	
	/// <summary>
	/// Formats with one optional decimal and then pads, so 3 becomes "3.0", 12.34 becomes "12.3"
	/// and 0.5 becomes "0.5" (".5" with a leading "0" added).
	/// </summary>
	static string formatTime(float inVal)
	{
		string returnValue = inVal.ToString("#.#");

		if(inVal < 0.1f)
		{
			returnValue = "0.0";
		}

		if(inVal<1f)
		{
			returnValue = "0"+returnValue;
		}


		if(returnValue.IndexOf(".") == -1)
		{
			returnValue += ".0";
		}
		
		return returnValue;
	}
	
	bool forceUpdateCounter = false;

	/// <summary>
	/// Each fixed step drives the danglers, updates the blend weights and timeout, unlocks the
	/// craft when ready, refreshes the MooHud text and runs the flight steps unless a crash is
	/// pending.
	/// </summary>
	void FixedUpdate () 
	{
		if(stopDangling == false && DeleteTestStuff.current != null)
		{
			if(DeleteTestStuff.current.isMagnet)
			{
				fixedUpdateDangler(magnetObject,magnetVanity);
			}
			if(DeleteTestStuff.current.isNudge)
			{
				fixedUpdateDangler(wreckingBall,wreckingVanity);
			}
		}

			
		airplanePercent = ControlHandler.osPlaneAmount;
		
		helicopterPercent = 1f-airplanePercent;
		
		// Counts down only while armed, so LevelComplete fires once, on the step the count goes
		// from 0 to -1.
		if(timeoutCount > -1)
		{
			timeoutCount--;
			if(timeoutCount == -1)
			{
				LevelManager.LevelComplete();
			}
		}



		if(!paused)
		{	
			// frameCount comes from Update, so the body is released only after Update has run more
			// than once since registering.
			if(locked && isControllable == false && frameCount > 1)
			{
				locked = false;
				isControllable = true;
				body.rigidbody.constraints = RigidbodyConstraints.None;
				if(LevelManager.has_selected_one_level)
				{
					propSource.Play();
				}
			}
			// Drive levels and fakes stop here; the return also skips the fixedFrameCount
			// increment at the end.
			if(isFake || DeleteTestStuff.current.isDrive)
			{
				return;
			}
			
			if(goodToGo== true)
			{
				if(DeleteTestStuff.current.isTransport)
				{
					// Removes 8% of each chain link's velocity per fixed step, which damps the
					// swinging in transport levels.
					chainMidA.rigidbody.velocity *= 0.92f;
					chainMidB.rigidbody.velocity *= 0.92f;
					chainBottomA.rigidbody.velocity *= 0.92f;
					chainBottomB.rigidbody.velocity *= 0.92f;
				
					chainExtraA.rigidbody.velocity *= 0.92f;
					chainExtraB.rigidbody.velocity *= 0.92f;
				}


				// Every 100 fixed steps an armed countdown shows a warning, alternating between
				// the two messages on even and odd values. It shows 10 down to 0, then fails the
				// level when it reaches -1.
				if(fixedFrameCount % 100 == 0)
				{
					if(noFlyTimer>-1)
					{
						if(noFlyTimer % 2 == 0)
						{
							Persistent.Toast("Turn back! ("+noFlyTimer+")");
						}
						else
						{
							Persistent.Toast("Low Cabin Pressure! ("+noFlyTimer+")");
						}
						noFlyTimer--;
						if(noFlyTimer == -1)
						{
							Persistent.crash_reason = Persistent.CRASH_REASON_OOB;

							Moo_LevelFailed.reasonString = "You abandoned the mission!";

							LevelManager.LevelCrash();
						}
					}
				}

				// frameCount changes only in Update, so several fixed steps within one frame can
				// all pass this test; forceUpdateCounter forces one refresh and is cleared here.
				if(frameCount % 10 == 0 || forceUpdateCounter)
				{
					forceUpdateCounter = false;

					if(AirportManager.currentEndPoint != null)
					{
						if(LevelManager.isDriving)
						{
							MooHud.setText("Drive Time!");
						}

						if(LevelManager.isFreeplay)
						{
							MooHud.setText("Free Play");
						}

						// Shows LoopScript.currentId out of highestId+1.
						if(DeleteTestStuff.current.isHoopy)
						{
							int maxVal = LoopScript.highestId+1;
							int val = LoopScript.currentId;

							string formatted = "[Points:"+TT.blue(val.ToString())+"/"+TT.blue(maxVal.ToString())+"]";

							MooHud.setText(formatted);
						}



						if(DeleteTestStuff.current.isRescue)
						{
							// Three rescue states: passengers still hanging on before the midpoint
							// show only the saved count; past the midpoint shows distance to the
							// end point; otherwise the saved count and the flat distance to the
							// midpoint are shown.
							if(Game_Passenger.numHangersOn > 0 && !Motorcycle_Controller.pastMidPoint)
							{
								MooHud.setText("Saved: "+TT.red( Game_Passenger.numCollected+"" )+"/"+TT.blue(Game_Passenger.maxPassengers+""));
							}
							else if(Motorcycle_Controller.pastMidPoint)
							{
								float dist = (AirportManager.currentEndPoint.transform.position - Motorcycle_Controller.self.transform.position).magnitude;
								
								MooHud.setText(string.Format("Distance: {0}", TT.blue(TT.formatDistance(dist)+"m") ));
							}
							else
							{
								Vector3 distToMid = AirportManager.currentMidPoint.transform.position - Motorcycle_Controller.self.transform.position;
								// Zeroing Y makes this a horizontal distance, so height does not
								// count.
								distToMid.Scale(new Vector3(1,0,1));
								float dist = distToMid.magnitude;

								string formatted = "Saved: "+TT.red( Game_Passenger.numCollected+"" )+"/"+TT.blue(Game_Passenger.maxPassengers+"");
								formatted+="\n"+"Distance: "+TT.blue(TT.formatDistance(dist))+"m";
								
								MooHud.setText(formatted);
							}
						}
						
						if(DeleteTestStuff.current.isTransport)
						{
							// Once every target object has been dropped, the text switches to the
							// distance to the exit trigger; before that it shows which object is
							// current and the distance to the target or, while carrying, to the
							// drop point.
							if(Game_Grabbing.numDropped == DeleteTestStuff.current.targetObjects.Count)
							{
								float dist = (transform.position - BoardingTriggers.exitTrigger.transform.position).magnitude;

								MooHud.setText(string.Format("Exit Distance: {0}", TT.blue(TT.formatDistance(dist)+"m") ));
							}
							else
							{
								string objFormatted = "Object "+(Game_Grabbing.targetIndex+1) + " of "+DeleteTestStuff.current.targetObjects.Count+"\n";

								if(Game_Grabbing.currentGrabbable == null)
								{
									if(Game_Grabbing.currentTarget != null)
									{
										float dist = (transform.position - Game_Grabbing.currentTarget.transform.position).magnitude;

										MooHud.setText(objFormatted+string.Format("Distance: {0}", TT.blue(TT.formatDistance(dist)+"m") ));
									}
									else
									{
										MooHud.setText("...");
									}
								}
								else
								{
									float dist = (transform.position - DeleteTestStuff.current.droppoint.transform.position).magnitude;

									MooHud.setText(objFormatted+ string.Format("Distance: {0}", TT.blue(TT.formatDistance(dist)+"m") ));
								}




							}
						}
						
						if(DeleteTestStuff.current.isMagnet)
						{
							// With every spike lifted, the text shows distance to the exit after a
							// valid drop-off, otherwise distance to the drop point.
							if(Game_Magnet.numLifted == Game_Magnet.maxPins)
							{
							 	if(Game_Magnet.hadValidDropoff)
								{
									float dist = (transform.position - BoardingTriggers.exitTrigger.transform.position).magnitude;

									MooHud.setText(string.Format("Exit: {0}", TT.blue(TT.formatDistance(dist)+"m") ));
								}
								else
								{

									float dist = (transform.position - DeleteTestStuff.current.droppoint.transform.position).magnitude;

									MooHud.setText(string.Format("Drop Point: {0}", TT.blue(TT.formatDistance(dist)+"m") ));
								}
							}
							else
							{
								string formatted = string.Format("Spikes: {0}/{1}", TT.blue(Game_Magnet.numLifted+""), TT.blue(Game_Magnet.maxPins+""));

								MooHud.setText(formatted);
							}
						}
						
						if(DeleteTestStuff.current.isNudge)
						{
							if(Game_Nudge.numNudged == Game_Nudge.maxNudges)
							{

								float dist = (transform.position - BoardingTriggers.exitTrigger.transform.position).magnitude;

								MooHud.setText(string.Format("Drop Point: {0}", TT.blue(TT.formatDistance(dist)+"m") ));
							}
							else
							{
								string formatted = string.Format("Targets: {0}/{1}", TT.blue(Game_Nudge.numNudged+""), TT.blue(Game_Nudge.maxNudges+""));

								MooHud.setText(formatted);
							}
						}
						
						if(DeleteTestStuff.current.isMissile)
						{
							if(TargetLocator.numTargsExploded() < TargetLocator.numTargs())
							{
								string formatted = string.Format("Targets: {0}/{1}", TT.blue(TargetLocator.numTargsExploded()+""), TT.blue(TargetLocator.numTargs()+""));
								
								MooHud.setText(formatted);
							}
							else
							{
								string formatted = string.Format("Targets: {0}/{1}", TT.blue(TargetLocator.numTargsExploded()+""), TT.blue(TargetLocator.numTargs()+""));

								MooHud.setText(formatted);

							}
						}
					}
				}
			}
			
			// Order matters: doCombined sets altitude and onGround, which doHelicopter and
			// doAnimations read in the same step.
			if(!crash)
			{
				dampenPlane();
				doCombined();
				doHelicopter();
				doAnimations();
			}
		}
		
		fixedFrameCount ++;			
	}

	/// <summary>
	/// Scales velocities every fixed step: angular by 0.8, linear by 0.94 after two grounded steps
	/// in a row, otherwise 0.95. At 0.95 a speed of 10 falls to about 6 in ten steps when nothing
	/// else pushes.
	/// </summary>
	void dampenPlane()
	{
		if(cancelHeliForces || cancelPlaneForces)
		{
			return;
		}
		if(crash)
		{
			body.angularVelocity = body.angularVelocity * 0.1f;
			body.velocity = body.velocity * 0.1f;
		}
		else if(onGround == true && lastOnGround == true)
		{
			body.angularVelocity = body.angularVelocity * 0.8f;
			body.velocity = body.velocity * 0.94f;
		}
		else
		{
			body.angularVelocity = body.angularVelocity * 0.8f;
			body.velocity = body.velocity * 0.95f;
		}
	}

	#region"Deals with all the animations"
	/// <summary>
	/// Control surfaces, propellers, gear, flaps, doors, warnings, rope, tracers and ground puff
	/// are all driven from here each fixed step.
	/// </summary>
	void doAnimations()
	{
		// Targets start at neutral each step, so releasing input lets every surface ease back to
		// 0.
		aileronLtarg = 0f;
		aileronRtarg = 0f;
		rudderTarg = 0f;
		elevatorsTarg = 0f;
		
		float maxVal = 40f;
		float secondaryVal = 20f;
		
		if(ControlHandler.leftDown || ControlHandler.rightDown)
		{
			// Steering left sets the left aileron to +20, the right to -20 and the rudder to about
			// 8.9 (20 * 0.4444); right steering mirrors the signs.
			float mod = ControlHandler.leftDown? 1 : -1;
			
			aileronLtarg = (secondaryVal) * mod;
			aileronRtarg = (secondaryVal) * -mod;
			
			rudderTarg = (secondaryVal * 0.4444f) * mod;
			
		}
		
		// Up or down input overrides the steering aileron values: with left held, up gives -40 on
		// the left and -20 on the right, and with no steering both go to ±40. The elevators get
		// ±20.
		if(ControlHandler.upDown || ControlHandler.downDown)
		{
			float mod = ControlHandler.upDown? 1 : -1;
			if(ControlHandler.leftDown)
			{
				aileronLtarg = maxVal * -mod;
				aileronRtarg = (secondaryVal) * -mod;
			}
			else if(ControlHandler.rightDown)
			{
				aileronLtarg = (secondaryVal) * -mod;
				aileronRtarg = maxVal * -mod;
			}
			else
			{
				aileronLtarg = maxVal * -mod;
				aileronRtarg = maxVal * -mod;
			}
			
			elevatorsTarg = (secondaryVal)  * -mod;
		}
		
		// Each surface closes 1/10 of the gap to its target per fixed step.
		aileronLactual += (aileronLtarg - aileronLactual)/10f;
		aileronRactual += (aileronRtarg - aileronRactual)/10f;
		
		rudderActual += (rudderTarg - rudderActual)/10f;
		elevatorsActual += (elevatorsTarg - elevatorsActual)/10f;

		if(wingFlaps_Left != null && wingFlaps_Right != null)
		{
			// Flap index 0 gets 0.7 of the aileron angle, index 1 gets 0.35 and index 2 gets
			// 0.175. wingFlaps_Right is indexed with the same i, so it needs at least as many
			// entries as wingFlaps_Left.
			for(int i = 0; i < wingFlaps_Left.Length; i ++)
			{
				float anim = 0.7f;
				if(i == 1){anim *= 0.5f;}
				if(i == 2){anim *= 0.25f;}

				wingFlaps_Left[i].transform.localEulerAngles = new Vector3(aileronLactual * anim, wingFlaps_Left[i].transform.localEulerAngles.y,wingFlaps_Left[i].transform.localEulerAngles.z);
				wingFlaps_Right[i].transform.localEulerAngles = new Vector3(aileronRactual * anim, wingFlaps_Right[i].transform.localEulerAngles.y,wingFlaps_Right[i].transform.localEulerAngles.z);
			}
		}
		
		if(rudder)
		{
			rudder.transform.localEulerAngles = new Vector3(0,rudderActual,0);
		}
		if(rudder2)
		{
			rudder2.transform.localEulerAngles = new Vector3(0,rudderActual,0);
		}

		if(wheel_front_left)
		{
			// The front wheels turn with the rudder at a quarter of its angle, in the opposite
			// direction.
			wheel_front_left.transform.localEulerAngles = new Vector3(0,rudderActual*-0.25f,0);
		}
		
		if(wheel_front_right)
		{
			wheel_front_right.transform.localEulerAngles = new Vector3(0,rudderActual*-0.25f,0);
		}
		
		if(elevators)
		{
			elevators.transform.localEulerAngles = new Vector3(elevatorsActual,elevators.transform.localEulerAngles.y,elevators.transform.localEulerAngles.z); 
		}
		if(elevators2)
		{
			elevators2.transform.localEulerAngles = new Vector3(elevatorsActual,elevators2.transform.localEulerAngles.y,elevators2.transform.localEulerAngles.z); 
		}


		float propPercent = enginePercentHelicopter;

		if(ControlHandler.osplane_enabled)
		{
			propPercent = enginePercentAeroplane;
		}

		// Propeller spin follows the absolute combined engine level.
		propPercent = Mathf.Abs(enginePercentCombined);

		if(propellor1)
		{
			// Turns propPercent*100 degrees per fixed step plus a tiny random amount; at a
			// combined level of 0.5 that is 50 degrees a step.
			propellor1.transform.localEulerAngles += new Vector3(0,propPercent*100f + Random.value*0.01f,0);
		}

		if(propellor2)
		{
			propellor2.transform.localEulerAngles += new Vector3(0,propPercent*100f + Random.value*0.01f,0);
		}

		if(propellor3)
		{
			propellor3.transform.localEulerAngles += new Vector3(0,propPercent*100f + Random.value*0.01f,0);
		}

		if(propellor4)
		{
			propellor4.transform.localEulerAngles += new Vector3(0,propPercent*100f + Random.value*0.01f,0);
		}


		if(engineBit)
		{
			// Tilts from 0 to 90 degrees as the plane blend goes from 0 to 1.
			engineBit.transform.localEulerAngles = new Vector3(ControlHandler.osPlaneAmount * 90f,0,0);
		}

		#region"speed for fold & flap animations"
		lastFoldActual = fold_actual;

		float foldSpeed = 14f;
		float flapSpeed = 20f;

		fold_actual += (fold_targ - fold_actual)/foldSpeed;
		flap_actual += (flap_targ - flap_actual)/flapSpeed;

		float preRear = rearDoorActual;
		// The rear door eases at the same 1/14 rate as the gear fold.
		rearDoorActual += (rearDoorTarg - rearDoorActual)/foldSpeed;
		

		if(DeleteTestStuff.current.isHerc)
		{
			// Opening past -10 degrees hides the figures in the back.
			if(preRear < -10f && rearDoorActual >= -10f)
			{
				self.hideBackGuys();
			}

		}

		if(DeleteTestStuff.current.isHerc)
		{
			// Crossing -1 degrees on the way up hides the cockpit and the back figures; crossing
			// back below -1 shows the cockpit again.
			if(rearDoorActual > -1f && preRear <= -1f)
			{
				cockpitObject.gameObject.SetActive(false);
				hideBackGuys();
			}
			if(rearDoorActual < -1f && preRear >= -1f)
			{
				cockpitObject.gameObject.SetActive(true);
			}

		}

		// The wheels are hidden once the gear is more than 88 degrees folded and shown again below
		// that.
		if(fold_actual > 88f && wheels1.activeSelf)
		{
			wheels1.SetActive(false);
			wheels2.SetActive(false);
		}
		if(fold_actual <= 88f && !wheels1.activeSelf)
		{
			wheels1.SetActive(true);
			wheels2.SetActive(true);
		}

		#endregion"speed for fold & flap animations"

		// Above 1.24 the gear folds in (90) and the flaps close (0); at or below 1.24 the gear
		// folds out and the flaps open to 90.
		if(altitude > 1.24f)
		{
			fold_targ = 90f;
			flap_targ = 0f;

			foldingIn = true;
			foldingOut = false;


		}
		else
		{
			fold_targ = 0f;
			flap_targ = 90f;

			foldingOut = true;
			foldingIn = false;



		}

		// The door target is set to 0 above 0.48. Low down it is set to -46 only inside the
		// matching pickup or drop-off area; otherwise it keeps its last target.
		if(altitude > 0.48f)
		{
			if(DeleteTestStuff.current.isHerc)
			{
				rearDoorTarg = 0f;
			}
		}
		else
		{
			if(DeleteTestStuff.current.isHerc)
			{
				// && binds tighter than ||, so this reads as (open on pickup and in pickup area)
				// or (open on drop-off and in exit area).
				if(DeleteTestStuff.current.openDoorOnPickup && BoardingTriggers.inPickupArea || DeleteTestStuff.current.openDoorOnDropoff && BoardingTriggers.inExitArea)
				{
					rearDoorTarg = -46f;
				}

			}
		}

		
		if(rearDoorObject != null)
		{
			rearDoorObject.transform.localEulerAngles = new Vector3(rearDoorActual,0f,0f);
		}


		// The flap arrays are iterated without a null check, so they need to be assigned, even if
		// empty; the fold arrays below are checked.
		foreach (GameObject go in flap_left)
		{
			go.transform.localEulerAngles = new Vector3(0f,0f,-flap_actual);	
		}
		foreach (GameObject go in flap_right)
		{
			go.transform.localEulerAngles = new Vector3(0f,0f,flap_actual);	
		}
		foreach (GameObject go in flap_mid)
		{
			go.transform.localEulerAngles = new Vector3(flap_actual*2f,0f,0f);	
		}

		if(fold_left != null)
		{
			foreach (GameObject go in fold_left)
			{
				go.transform.localEulerAngles = new Vector3(0f,0f,fold_actual);	
			}
		}
		if(fold_right != null)
		{
			foreach (GameObject go in fold_right)
			{
				go.transform.localEulerAngles = new Vector3(0f,0f,-fold_actual);	
			}
		}
		if(fold_mid != null)
		{
			foreach (GameObject go in fold_mid)
			{
				go.transform.localEulerAngles = new Vector3(fold_actual,0f,0f);	
			}
		}
		
		
		if(fold_mid != null)
		{
			foreach (GameObject go in fold_mid)
			{			
				// Middle fold parts shrink as they fold: scale 1 at 0 degrees, 0.5 at 45 and 0 at
				// 90.
				go.transform.localScale = (Vector3.one) * ((90f-fold_actual)/90f);
			}
		}


		// The gear clips play only on the step the fold direction changes, not while it stays the
		// same.
		if(foldingIn && !lastFoldingIn)
		{


			SoundHandler.playClip(SoundHandler.self.clip_gear_up,true,0.15f);
		}
		if(foldingOut && !lastFoldingOut)
		{
			
			
			SoundHandler.playClip(SoundHandler.self.clip_gear_down,true,0.15f);
		}
		
		lastFoldingIn = foldingIn;
		lastFoldingOut = foldingOut;

		if(hasFinished ==false  && hasCrashed == false)
		{
			// After the dip is armed at 51, the warning and stall clip start at 50, 30 and 10 and
			// are cleared at 40, 20 and 0, so the toast flashes three times over 51 fixed steps.
			if(low_alt_timer > -1)
			{
				low_alt_timer --;
				if(low_alt_timer == 50 || low_alt_timer == 30 || low_alt_timer == 10)
				{
					Persistent.Toast("Low Altitude!");
					SoundHandler.playClip(SoundHandler.self.clip_stall,true,1f);
				}
				if(low_alt_timer == 40 || low_alt_timer == 20 || low_alt_timer == 0)
				{
					Persistent.Toast(" ");
					SoundHandler.playClip(SoundHandler.self.clip_stall,false,1f);
				}
			}
			else
			{
				// The warning needs the craft to have been above 2.5 once, then drop from 2 or
				// more to below 2 while airborne, and more than 200 fixed steps into the run.
				if(altitude > 2.5 )
				{
					has_been_high = true;
				}
				if(has_been_high &&  altitude < 2f && last_altitude >= 2 && onGround == false  && fixedFrameCount > 200)
				{
					low_alt_timer = 51;
				}
			}
		}
		last_altitude = altitude;


		if(finished == false && !hasCrashed)
		{
			if(DeleteTestStuff.current.isRescue == true)
			{
				#region"Rope visibility"
				Vector3 delta = AirportManager.currentMidPoint.transform.position - transform.position;
				delta.Scale(new Vector3(1,0,1));
				
				// The rope shows unless no passengers are hanging on or walking, or every
				// passenger has been collected.
				pickupState = true;

				if(Game_Passenger.numHangersOnOrWalkers == 0)
				{
					pickupState = false;
				}

				if(Game_Passenger.numCollected == Game_Passenger.maxPassengers)
				{
					pickupState = false;
				}

				if(altitude > 2f && Game_Passenger.numHangersOnOrWalkers == 0)
				{
					pickupState = false;
				}

				// Visibility changes only on an edge; a hidden rope and marker are put back to the
				// craft's origin.
				if(pickupState != lastPickupState)
				{
					rope.gameObject.SetActive(pickupState);
					ropeMarker.gameObject.SetActive(pickupState);
					
					//return to zero pos
					if(!pickupState)
					{
						rope.gameObject.transform.localPosition = Vector3.zero;
						ropeMarker.gameObject.transform.localPosition = Vector3.zero;
					}
				}

				if(pickupState)
				{
					int layerMask2 = (1 << 4) | (1 << 10) | (1 << 12);

					RaycastHit hit;

					// The marker sits on the first hit within 12 units below the rope, or returns
					// to the rope's origin when nothing is hit. Both are given world rotation
					// zero.
					if(Physics.Raycast(rope.transform.position , Vector3.up * -1f, out hit, 12f, layerMask2))
					{
						ropeMarker.transform.position = hit.point;
					}
					else
					{
						ropeMarker.transform.localPosition = Vector3.zero;
					}

					rope.transform.eulerAngles = Vector3.zero;

					ropeMarker.transform.eulerAngles = Vector3.zero;
				}
				#endregion"Rope visibility"
			}

			lastPickupState = pickupState;

			// Tracers show only when flying below 0.8888.
			bool doTracers = (altitude < 0.8888f && !onGround);

			// tracerMarkers is indexed in step with tracers, so it needs at least as many entries.
			for(int i = 0; i < tracers.Length; i ++)
			{
				if(doTracers != lastTracerState)
				{
					tracers[i].SetActive(doTracers);
					tracerMarkers[i].SetActive(doTracers);
					
					//return to zero pos
					if(!doTracers)
					{
						tracerMarkers[i].transform.localPosition = Vector3.zero;
					}
				}
				
				if(doTracers)
				{
					int layerMask2 = (1 << 4) | (1 << 10) | (1 << 12);
					
					RaycastHit hit;
					
					if(Physics.Raycast(tracers[i].transform.position , Vector3.up * -1f, out hit, 8f, layerMask2))
					{
						tracerMarkers[i].transform.position = hit.point;
					}
					else
					{
						tracerMarkers[i].transform.localPosition = Vector3.zero;
					}
					
					tracers[i].transform.eulerAngles = Vector3.zero;
					
					// Marker scale swings 0.1 above and below the value captured in Start with the
					// sine of game time.
					tracerMarkers[i].transform.localScale = Vector3.one * (tracerMarkerInitialScale + Mathf.Sin(Time.time)*0.1f);
					
					tracerMarkers[i].transform.eulerAngles = Vector3.zero;
				}
			}

			// Below altitude 2 the puffer sits 0.1 above the ground hit within 8 units; it is
			// switched off when the ray misses or the craft is higher.
			if(altitude < 2f)
			{
				int layerMask2 = (1 << 4) | (1 << 10) | (1 << 12);
				RaycastHit hit;
				if(Physics.Raycast(transform.position , Vector3.up * -1f, out hit, 8f, layerMask2))
				{
					HeliPuffer.transform.position = hit.point + Vector3.up * 0.1f;
					
					if(!HeliPuffer.activeSelf)
						{
					HeliPuffer.SetActive(true);
					}
				}
				else if(HeliPuffer.activeSelf)
				{
					HeliPuffer.SetActive(false);
				}
				
			}
			else if(HeliPuffer.activeSelf)
			{
				HeliPuffer.SetActive(false);
			}

			if(doTracers)
			{
				// The shared tracer material scrolls back and forth with the sine of game time.
				tracerMat.mainTextureOffset = new Vector2(Mathf.Sin( Time.time ) , 0);
			}
			
			lastTracerState = doTracers;
		}
	}
	#endregion"Deals with all the animations"

	/// <summary>
	/// Sets engine targets and levels, wind, wheel friction and brakes, then casts rays to find
	/// altitude, ground and water contact and handles landings. Its altitude and onGround results
	/// are used by the later steps of the same fixed step.
	/// </summary>
	void doCombined()
	{
		if(hasFinished == false )
		{
			if(onGround == true)
			{
				// On the ground the target is 0.8 with throttle, -0.4 with brake (brake wins),
				// scaled by throttleAmount; for example, throttle held at amount 0.5 gives 0.4.
				engineTargAeroplane = 0;
				
				if(ControlHandler.throttleDown)
				{
					engineTargAeroplane = 0.8f;
				}
				
				if(ControlHandler.brakeDown)
				{
					engineTargAeroplane = -0.4f;
				}

				engineTargAeroplane *= ControlHandler.throttleAmount;
			}
			else 
			{
				// In the air the target is 0.14 plus 0.86 of throttleAmount, halved by brake:
				// amount 0.5 gives 0.57, or 0.285 while braking.
				float targVal = 0.86f * ControlHandler.throttleAmount;

				engineTargAeroplane = 0.14f+targVal;
				if(ControlHandler.brakeDown)
				{
					engineTargAeroplane *= 0.5f;
				}
			}
		} 
		else 
		{
			// After finishing, the aeroplane engine runs full in the air and stops on the ground,
			// and the helicopter target drops to 0.
			if(onGround == false)
			{
				engineTargAeroplane = 1f;
			}
			else
			{
				engineTargAeroplane = 0f;
			}
			engineTargHelicopter = 0f;
		}
		
		//Wind
		if(hasFinished== false && onGround == false)
		{
			if(AirportManager.currentWindPoint != null && !cancelHeliForces && !cancelPlaneForces)
			{
				// Wind pushes along the wind point's forward axis, scaled by its X scale and by
				// the helicopter blend, so a full aeroplane blend feels no wind.
				body.AddForce((AirportManager.currentWindPoint.transform.forward) * AirportManager.currentWindPoint.transform.localScale.x * Time.deltaTime * helicopterPercent * 128.4824f);
			}
		}
		
		if(onGround == true )
		{
			// In helicopter mode the wheels grip fully unless there is input on that axis; in
			// plane mode sideways grip is 0.8, and forward grip is 1 only when throttle is below
			// 0.1.
			if(!ControlHandler.osplane_enabled)
			{
				sidewaysCurveTarg = 1f;
				forwardsCurveTarg = 1f;
				
				if(ControlHandler.upDown || ControlHandler.downDown)
				{
					forwardsCurveTarg = 0f;
				}
				
				if(ControlHandler.leftDown || ControlHandler.rightDown)
				{
					sidewaysCurveTarg = 0f;
				}
			}
			else
			{
				sidewaysCurveTarg = 0.8f;
				forwardsCurveTarg = 0f;

				if(ControlHandler.throttleAmount < 0.1f)
				{
					forwardsCurveTarg = 1f;
				}
			}
			
			if(!ControlHandler.leftDown && !ControlHandler.rightDown && !ControlHandler.upDown && !ControlHandler.downDown)
			{
				
			}
		} 
		else 
		{
			// In the air grip drops to 0 at once, with no easing.
			sidewaysCurveActual = 0f;
			sidewaysCurveTarg = 0f;
			forwardsCurveActual = 0f;
			forwardsCurveTarg = 0f;
		}
		
		// Forward grip eases at 1 per second of the gap; sideways grip loses grip four times
		// faster than it regains it.
		forwardsCurveActual += (forwardsCurveTarg - forwardsCurveActual) * Time.deltaTime *1f;
		if(sidewaysCurveTarg < sidewaysCurveActual )
		{
			sidewaysCurveActual += (sidewaysCurveTarg - sidewaysCurveActual) * Time.deltaTime * 4f;
		} 
		else
		{
			sidewaysCurveActual += (sidewaysCurveTarg - sidewaysCurveActual) * Time.deltaTime * 1f;
		}
		
		WheelFrictionCurve fric = wheel_front_left.forwardFriction;
		fric.stiffness = forwardsCurveActual ;
		wheel_front_left.forwardFriction = fric;
		wheel_front_right.forwardFriction = fric;
		wheel_rear_left.forwardFriction = fric;
		wheel_rear_right.forwardFriction = fric;
		
		WheelFrictionCurve fric2 = wheel_front_left.sidewaysFriction;
		fric2.stiffness = sidewaysCurveActual ;
		wheel_front_left.sidewaysFriction = fric2;
		wheel_front_right.sidewaysFriction = fric2;
		wheel_rear_left.sidewaysFriction = fric2;
		wheel_rear_right.sidewaysFriction = fric2;
		
		// The brake torque follows forward grip, 1000 at full grip, so an idle plane on the ground
		// holds still while throttle releases the brakes.
		wheel_front_left.brakeTorque = forwardsCurveActual * 1000;
		wheel_front_right.brakeTorque = forwardsCurveActual * 1000;
		wheel_rear_left.brakeTorque = forwardsCurveActual * 1000;
		wheel_rear_right.brakeTorque = forwardsCurveActual * 1000;
		
		
		// Engine spool rates differ by case: reversing from positive closes 1/120 of the gap per
		// step, a non-zero target 1/400 (1/200 on the ground below 0.2), and a zero target 1/100
		// from above 0.55, 1/50 from above 0.1, else 1/10. For example, in the air from 0 toward
		// 0.57, the first step adds 0.001425.
		if(engineTargAeroplane < 0f && enginePercentAeroplane > 0f)
		{
			enginePercentAeroplane += (engineTargAeroplane - enginePercentAeroplane)/120f;
		}
		else if(engineTargAeroplane != 0f)
		{		
			if(onGround)
			{
				if(enginePercentAeroplane > 0.2f)
				{
					enginePercentAeroplane += (engineTargAeroplane - enginePercentAeroplane)/400f;
				}
				else
				{
					enginePercentAeroplane += (engineTargAeroplane - enginePercentAeroplane)/200f;
				}
			}
			else
			{
				enginePercentAeroplane += (engineTargAeroplane - enginePercentAeroplane)/400f;
			}
		}
		else if(enginePercentAeroplane > 0.55f)
		{
			if(engineTargAeroplane < enginePercentAeroplane)
			{
				enginePercentAeroplane +=(engineTargAeroplane - enginePercentAeroplane)/100f;
			}
			else
			{
				enginePercentAeroplane += (engineTargAeroplane - enginePercentAeroplane)/400f;
			}
		}
		else if(enginePercentAeroplane > 0.1f)
		{
			enginePercentAeroplane += (engineTargAeroplane - enginePercentAeroplane)/50f;
		}
		else
		{
			enginePercentAeroplane += (engineTargAeroplane - enginePercentAeroplane)/10f;
		}
		
		enginePercentHelicopter += (engineTargHelicopter - enginePercentHelicopter)/10f;
		
		// The combined level is the plain average of both engines; the propellers and engine sound
		// read it.
		enginePercentCombined = (enginePercentHelicopter+enginePercentAeroplane)*0.5f;
		


		#region"Ground raycasting"

		// Rays go down up to 140 from the midpoints of the front and rear wheel pairs; altitude is
		// the shorter hit minus 0.05, floored at 0.
		altitude = 0f;

		int layerMask = (1 << 4) | (1 << 10) | (1 << 12);
		
		onGround = false;
		overWater = false;
		onWater = false;
		
		Vector3 centerPos = ( wheel_front_left.transform.position + wheel_front_right.transform.position ) * 0.5f;

		float frontAlt = 0f;


		// A ray that hits nothing leaves its distance at 0, which then becomes the minimum, so the
		// craft reads as grounded.
		if(Physics.Raycast(centerPos, Vector3.up * -1f , out hit, 140f, layerMask))
		{
			frontAlt = hit.distance;
			if(hit.collider != null && (hit.collider.tag == "Water"))
			{
				overWater = true;
			}
		}
		
		Vector3 centerPos2 = ( wheel_rear_left.transform.position + wheel_rear_right.transform.position ) * 0.5f;

		float rearAlt = 0f;
		
		if(Physics.Raycast(centerPos2, Vector3.up * -1f , out hit, 140f,layerMask))
		{
			rearAlt = hit.distance;
			if(hit.collider != null && (hit.collider.tag == "Water"))
			{
				overWater = true;
			}
		}

		if(rearAlt < frontAlt)
		{
			altitude = rearAlt;
		}
		else
		{
			altitude = frontAlt;
		}

		altitude -= 0.05f;

		if(altitude < 0)
		{
			
			altitude = 0;
		}

		// Below 0.24842 the craft counts as grounded and altitude is forced to 0; for example, a
		// nearest hit at 0.25 gives 0.20 after the offset and counts.
		if(altitude < 0.24842f)
		{
			onGround = true;
		}


		if(onGround == true)
		{
			altitude = 0;
		}
		
		if(onGround == false)
		{
			if(ControlHandler.gear_forwards == false)
			{
				// Leaving the ground always switches the gear back to forward.
				ControlHandler.setForward(true);
			}
		}
		
		// A body lower than 0.2448 in world Y fails the level.
		if(transform.position.y < 0.2448f )
		{
			Moo_LevelFailed.reasonString = "Waterlogged!";
			
			LevelManager.LevelCrash();
		}

		#region"Additional over water check"
		if(overWater == false && altitude < 2f)
		{
			// When low and not yet over water, each rear wheel casts its own ray, 130 plus the
			// wheel's half-height long, to catch water that the midpoint rays missed.
			if(Physics.Raycast(wheel_rear_left.transform.position, Vector3.up * -1f , out hit, wheel_rear_left.collider.bounds.extents.y + 130f,layerMask))
			{
				if(hit.collider != null && (hit.collider.tag == "Water"))
				{
					overWater = true;
				}
			}
			if(Physics.Raycast(wheel_rear_right.transform.position, Vector3.up * -1f , out hit, wheel_rear_right.collider.bounds.extents.y + 130f,layerMask))
			{
				if(hit.collider != null && (hit.collider.tag == "Water"))
				{
					overWater = true;
				}
			}
		}
		#endregion"Additional over water check"

		// The craft counts as on water only when grounded over water with the aeroplane engine
		// above 0.025; the water trails follow this flag.
		if(overWater && onGround && enginePercentAeroplane > 0.025f)
		{
			onWater = true;
		}
		
		if(onWater)
		{
			waterTrail1.gameObject.SetActive(true);
			waterTrail2.gameObject.SetActive(true);
			waterTrailMiddle.gameObject.SetActive(true);
		}
		else
		{
			waterTrail1.gameObject.SetActive(false);
			waterTrail2.gameObject.SetActive(false);
			waterTrailMiddle.gameObject.SetActive(false);
		}

		// A new ground or water contact in plane mode compares lastFallingSpeed with
		// maxFallingSpeed and fails the level when it is higher. Because fallingSpeed is set in
		// doHelicopter after this step, the value checked was recorded two fixed steps earlier.
		if((onGround && !lastOnGround) || (onWater && !lastOnWater))
		{
			if(lastFallingSpeed > maxFallingSpeed && ControlHandler.osplane_enabled)
			{
				if(Persistent.inEditor){Debug.Log("Crash from falling speed");}
				Moo_LevelFailed.reasonString = "Try to land more gently!";
				LevelManager.LevelCrash();
			}
			else
			{
				if(!onWater)
				{
					if(ignoreLandingSoundOnce)
					{
						ignoreLandingSoundOnce = false;
					}
					else
					{
						SoundHandler.playClip(SoundHandler.self.clip_touch);
					}
				}
			}
		}
		#endregion"Ground raycasting"
		
		if(!DeleteTestStuff.current.isDrive && !Instructor.isBusy)
		{
			if(!cancelHeliForces && !cancelPlaneForces)
			{
				// Outside drive levels, and while no instructor is busy, the camera target is
				// reset to the raised position every step.
				CameraFollow2D.self.camPosTarget = camTargPosUP.transform;
				CameraFollow2D.self.camLookTarget = body.transform.transform;
			}
		}

		if(onGround == false)
		{
			timeOffGround ++;			
		}
		else
		{
			timeOffGround = 0;
		}

		lastOnGround = onGround;
		
		lastFallingSpeed = fallingSpeed;
	}
	
	/// <summary>
	/// Aeroplane model: horizontal thrust along the nose, roll and pitch toward target angles,
	/// self-levelling with no input, and speed-based lift. Every effect is scaled by
	/// airplanePercent.
	/// </summary>
	void doAirplane()
	{
		// The squared engine level is capped at 0.45, so the lift, roll and pitch forces stop
		// growing above an engine level of about 0.67.
		float enginePercentSquared = Mathf.Clamp( enginePercentAeroplane * enginePercentAeroplane, 0f, 0.45f );
		
		Vector3 forwardForceVector = body.transform.forward * Time.fixedDeltaTime * forwardForce * enginePercentAeroplane * airplanePercent;
		// Vertical thrust is removed so that this force cannot climb.
		forwardForceVector.y = 0f;
		if(!cancelPlaneForces)
		{
			body.AddForce(forwardForceVector);
		}
		
		float liftForce = 0.35f * enginePercentSquared * 1.5f * sluggishnessOverride * airplanePercent;
		float rollForce = 0.25f * enginePercentSquared * 0.5f * sluggishnessOverride * airplanePercent;	//how much you rock left and right when turning
		float pitchForce = 0.15f * enginePercentSquared * 0.5f * sluggishnessOverride * airplanePercent;
		
		#region"Sterring/pitch controls"
		if(ControlHandler.leftDown || ControlHandler.rightDown)
		{
			float dir = ControlHandler.leftDown? 1 : -1;
			
			if(!onGround)
			{
				// Target roll is 12 degrees times the stick amount, four times larger in
				// frustration mode; the push is proportional to how far the current roll is from
				// it.
				float intendedRoll = (12f * dir )*( Mathf.Abs(ControlHandler.horzAmount) );
				
				if(Persistent.frustration)
				{
					intendedRoll *= 4f;
				}

				
				float curRoll = getRollDegrees();
				
				float diffRoll = intendedRoll - curRoll;
				
				if(!cancelPlaneForces)
				{
					body.angularVelocity += (Quaternion.identity) * ((body.transform.forward * rollForce) * (diffRoll/ 10f));
				}

				if(!cancelPlaneForces)
				{
					body.angularVelocity += (Quaternion.identity) * (( body.transform.right * -pitchForce*0.1f ) * ControlHandler.horzAmount * dir);
				}

				if(!cancelPlaneForces)
				{
					body.angularVelocity += (Quaternion.identity) * (Vector3.up * (liftForce*0.3f) * ( ControlHandler.horzAmount ) * -dir); 
				}
			}
			else
			{
				float reverser = 1;

				if(enginePercentAeroplane < 0)
				{
					reverser = -1;
				}

				if(!cancelPlaneForces)
				{
					// On the ground steering becomes yaw, limited to an engine level of 0.2 and
					// reversed when the engine runs backwards.
					body.angularVelocity += (Quaternion.identity) * ((reverser * Vector3.up) * (0.3f) * ( -dir ) * Mathf.Clamp( Mathf.Abs(enginePercentAeroplane), 0, 0.2f) * airplanePercent); 
				}
			}
		}
		
		if(ControlHandler.upDown || ControlHandler.downDown)
		{
				float dir = ControlHandler.upDown? 1 : -1;
				
				float intendedPitch = (25f * dir) * Mathf.Abs( ControlHandler.vertAmount );
				
				if(Persistent.frustration)
				{
					intendedPitch *= 2;
				}
				
				float curPitch = getPitchDegrees();
				
				float diffPitch = intendedPitch - curPitch;
				
				// Pitching up on the ground is ignored, so the nose cannot lift before takeoff.
				if(onGround && ControlHandler.upDown)
				{

				}
				else if(!cancelPlaneForces)
				{
					body.angularVelocity += (Quaternion.identity) * ((body.transform.right * pitchForce) * (diffPitch/10f));
				}
		}
		#endregion"Sterring/pitch controls"
		
		#region"Stable rotation"
		float rollDegrees = getRollDegrees();
		float pitchDegrees = getPitchDegrees();
		
		if(!ControlHandler.leftDown && !ControlHandler.rightDown && !ControlHandler.upDown && !ControlHandler.downDown)
		{
			if(rollDegrees < -0.2f ||  rollDegrees > 0.2f )
			{
				// With no input, roll and pitch are pushed toward level by degrees/180, at least
				// ±0.1; for example, 18 degrees gives 0.1 instead of 0.1 and 90 degrees gives 0.5.
				float correction = (rollDegrees/180f);
				
				if(correction < 0 && correction > -0.2f)
				{
					correction = -0.1f;
				}
				if(correction > 0 && correction < 0.2f)
				{
					correction = 0.1f;
				}
				
				if(!cancelPlaneForces)
				{
					body.angularVelocity += (Quaternion.identity) * ((body.transform.forward * 1f) * -correction) * airplanePercent;
				}
			}
			
			if(pitchDegrees < -0.2f ||  pitchDegrees > 0.2f )
			{
				float correction = (pitchDegrees/180f);
				
				if(correction < 0 && correction > -0.2f)
				{
					correction = -0.1f;
				}
				if(correction > 0 && correction < 0.2f)
				{
					correction = 0.1f;
				}
				
				if(!cancelPlaneForces)
				{
					body.angularVelocity += (Quaternion.identity) * ((body.transform.right  * 0.1f) * -correction) * airplanePercent;
				}
			}
		}
		#endregion"Stable rotation"
		
		#region"Drag & Lift"
		Vector3 localVelocity = body.transform.InverseTransformDirection(body.velocity);
		sideSpeed = localVelocity.x;
		forwardSpeed = localVelocity.z;
		fallingSpeed = localVelocity.y;
		
		float curSpeed = forwardSpeed;
		
		if(curSpeed > maxSpeed)
		{
			curSpeed = maxSpeed;
		}
		
		float curSpeedPercent = curSpeed/maxSpeed;
		
		// Lift is an upward acceleration of speed/6 * 9.8 * engine * 6.4, capped at 9.8; at speed
		// 6 and engine 0.5 the formula gives 31.36, which is capped to 9.8.
		float antiGravTarget =  (curSpeedPercent * 9.8f* enginePercentAeroplane * 6.4f) ;
		
		if(antiGravTarget > 9.8f)
		{
			antiGravTarget = 9.8f;
		}
		
		antiGravTarget *= airplanePercent;
		
		antiGravActual += ( antiGravTarget - antiGravActual ) * (Time.fixedDeltaTime * 0.25f);
		
		
		// Lift is skipped only when the craft has finished and is on the ground.
		if(hasFinished == false || onGround == false)
		{
			if(!cancelPlaneForces)
			{
				body.AddForce(Vector3.up* antiGravTarget,ForceMode.Acceleration);
			}
		}
		#endregion"Drag & Lift"
	}
	
	/// <summary>
	/// Helicopter model: vertical thrust from a throttle table, hover thrust forward and sideways,
	/// roll and pitch toward target angles with automatic levelling, and yaw from the rotate keys.
	/// Every effect is scaled by helicopterPercent.
	/// </summary>
	void doHelicopter()
	{
		float enginePercentSquared = Mathf.Clamp( enginePercentAeroplane * enginePercentAeroplane, 0f, 0.45f );
		
		#region"Helicopter stuff"
		#region"Get main thrust output (engine)"
		float engineOutput = 0f;
		float engineOutputMax = 394f;
		
		// Throttle under 0.01 gives no thrust and a zero helicopter target; up to 0.4 it gives
		// 0.7–0.84 of the 394 maximum; from 0.4 to 0.55 it gives the full 394.
		if(ControlHandler.throttleAmount < 0.01f)
		{
			
			engineOutput = 0;
			engineTargHelicopter = 0f;
		}
		else if(ControlHandler.throttleAmount < 0.4f)
		{
			if(ControlHandler.throttleAmount < 0.1f)
			{
				engineOutput = engineOutputMax*0.7f;
			}
			else if(ControlHandler.throttleAmount < 0.2f)
			{
				engineOutput = engineOutputMax*0.7f;
			}
			else if(ControlHandler.throttleAmount < 0.22f)
			{
				engineOutput = engineOutputMax*0.7f;
			}
			else if(ControlHandler.throttleAmount < 0.3f)
			{
				engineOutput = engineOutputMax*0.74f;
			}
			else if(ControlHandler.throttleAmount < 0.34f)
			{
				engineOutput = engineOutputMax*0.8f;
			}
			else if(ControlHandler.throttleAmount < 0.4f)
			{
				engineOutput = engineOutputMax*0.84f;
			}
			else if(ControlHandler.throttleAmount < 0.44f)
			{
				engineOutput = engineOutputMax*0.9f;
			}
			else if(ControlHandler.throttleAmount < 0.5f)
			{
				engineOutput = engineOutputMax*0.94f;
			}
			else if(ControlHandler.throttleAmount < 0.54f)
			{
				engineOutput = engineOutputMax*0.99f;
			}
			engineTargHelicopter = 1f;
		}
		else if(ControlHandler.throttleAmount < 0.55f)
		{
			engineOutput = engineOutputMax;		
			engineTargHelicopter = 1f;
		}
		else
		{
			// Above 0.55 thrust rises linearly to 394 + 184.284 at full throttle; for example,
			// throttle 0.775 gives a scalar of 0.5 and thrust 486.142.
			float overallScalar = (ControlHandler.throttleAmount-0.55f)/0.45f;
			engineOutput = engineOutputMax + 184.284f * overallScalar;
			engineTargHelicopter = 1f;
		}
		#endregion"Get main thrust output (engine)"
		
		// Thrust follows the body's up axis, so tilting the craft turns part of the lift into
		// horizontal travel.
		Vector3 upwardForceVector= body.transform.up * Time.fixedDeltaTime * engineOutput * enginePercentHelicopter * helicopterPercent; 

		if(!cancelHeliForces)
		{
			body.AddForce(upwardForceVector);
		}
		
		float yawForce = 0.3f * sluggishnessOverride * helicopterPercent;
		
		float rollForce = 0.25f * enginePercentSquared * 0.5f * sluggishnessOverride * helicopterPercent;	//how much you rock left and right when turning
		
		float pitchForce = 0.15f * enginePercentSquared * 0.5f * sluggishnessOverride * helicopterPercent;
		
		// hoverForceActual closes 1/80 of the gap to hoverForce per step, so changes to hoverForce
		// come in gradually.
		hoverForceActual += (hoverForce - hoverForceActual)/80f;
		
		Vector3 extraThrustBit = body.transform.forward;
		extraThrustBit.Scale( new Vector3(1f,0,1f));
		float forwardDir = ControlHandler.upDown? 1 : -1;
		
		// Flattened forward push proportional to stick amount, sign taken from upDown.
		Vector3 extraThrust = extraThrustBit * hoverForceActual * enginePercentHelicopter * helicopterPercent * ControlHandler.vertAmount*forwardDir *0.04f;
		
		extraThrust.y = 0;
		
		if(!cancelHeliForces)
		{
			body.AddForce(extraThrust);
		}
		
		#region"Sterring/pitch controls"
		if(ControlHandler.leftDown || ControlHandler.rightDown)
		{
			float dir = ControlHandler.leftDown? 1 : -1;
			
			// On the ground the roll and yaw inputs are cut to 0.44, so target roll drops from 14
			// to about 6.2 degrees.
			if(onGround)
			{
				dir *= 0.44f;
			}
			
			
			if(!cancelHeliForces)
			{
				float intendedRoll = (14f * dir );
				
				float curRoll = getRollDegrees();
				
				float diffRoll = intendedRoll - curRoll;
				
				// Roll is pushed by a quarter of the gap to the target, together with a flattened
				// sideways push in the steering direction.
				body.angularVelocity += (Quaternion.identity) * ((body.transform.forward * rollForce) * (diffRoll/ 4f));
				
				Vector3 extraThrustBit2 = body.transform.right;
				extraThrustBit2.Scale( new Vector3(1f,0,1f));
				Vector3 extraThrust2 = extraThrustBit2 * hoverForceActual * enginePercentHelicopter * helicopterPercent * -dir * 0.014f;
				
				body.AddForce(extraThrust2);
			}
		} 
		else
		{
			if(!cancelHeliForces)
			{
				
				float intendedRoll = (0f);
				
				float curRoll = getRollDegrees();
				
				float diffRoll = intendedRoll - curRoll;
				
				body.angularVelocity += (Quaternion.identity) * ((body.transform.forward * rollForce) * (diffRoll/ 4f));
			}
		}
		
		// The rotate keys aim for 20 degrees of roll and add yaw of 0.144 times the helicopter
		// blend per step.
		if(ControlHandler.rotLeftDown || ControlHandler.rotRightDown)
		{
			float dir = ControlHandler.rotLeftDown? 1 : -1;
			
			
			
			if(onGround)
			{
				dir *= 0.44f;
			}
			
			if(!cancelHeliForces)
			{
				float intendedRoll = (20f * dir );
				
				float curRoll = getRollDegrees();
				
				float diffRoll = intendedRoll - curRoll;
				
				body.angularVelocity += (Quaternion.identity) * ((body.transform.forward * rollForce) * (diffRoll/ 10f));
				
				body.angularVelocity += (Quaternion.identity) * (Vector3.up * (yawForce*0.48f) * (-dir)); 
			}
		}
		
		if(ControlHandler.upDown || ControlHandler.downDown)
		{
			float dir = ControlHandler.upDown? 1 : -1;
				
			// Target pitch is 10 degrees times the stick amount, doubled in frustration mode;
			// pitching up on the ground is ignored.
			float intendedPitch = (10f * dir) * Mathf.Abs( ControlHandler.vertAmount );
				
			if(Persistent.frustration)
			{
				intendedPitch *= 2;
			}
				
			float curPitch = getPitchDegrees();
				
			float diffPitch = intendedPitch - curPitch;
			
			if(onGround && ControlHandler.upDown)
			{
			}
			else if(!cancelHeliForces)
			{
				body.angularVelocity += (Quaternion.identity) * ((body.transform.right * pitchForce) * (diffPitch/8f));
			}
		} 
		else
		{
			if(!cancelHeliForces)
			{
				
				float intendedPitch = (0f);
				
				float curPitch = getPitchDegrees();
				
				float diffPitch = intendedPitch - curPitch;
				
				// With no pitch input the nose is pushed toward level at 0.4 of the gap, harder
				// than the 1/8 used while pitching.
				body.angularVelocity += (Quaternion.identity) * ((body.transform.right * pitchForce) * (diffPitch/10f) *4);
			}
		}
		#endregion"Sterring/pitch controls"
		
		#region"Drag & Lift"
		// These statics end the step holding the helicopter's values; doCombined reads
		// fallingSpeed on the next step.
		Vector3 localVelocity = body.transform.InverseTransformDirection(body.velocity);
		forwardSpeed = localVelocity.z;
		sideSpeed = localVelocity.x;
		fallingSpeed = localVelocity.y;
		#endregion"Drag & Lift"
		#endregion"Helicopter stuff"
	}
	
	/// <summary>
	/// Maps an angle into the range -180 to 180, with 180 itself kept; for example, 350 gives -10
	/// and 720 gives 0.
	/// </summary>
	float fixDegrees(float iVal)
	{
		float ret = iVal;
		
		while(ret < -0f)
		{
			ret += 360;
		}
		while(ret > 360f)
		{
			ret -= 360f;
		}
		if(ret > 180f)
		{
			ret -= 360; 
		}
		
		return ret;
	}
	
	/// <summary>
	/// With no vertical input the limit is 0, so this returns false.
	/// </summary>
	public bool validPitch()
	{
		float m = fixDegrees(body.transform.localEulerAngles.x);
		
		return ( Mathf.Abs(m) < 25f * Mathf.Abs(ControlHandler.vertAmount)); 
	}
	
	public bool validYaw()
	{
		float m = fixDegrees(body.transform.localEulerAngles.y);
		
		return ( Mathf.Abs(m) < 180f);
	}

	public bool validRoll()
	{
		float m = fixDegrees(body.transform.localEulerAngles.z);
		
		return ( Mathf.Abs(m) < 12f);
	}
	
	public float getYawDegrees()
	{
		return fixDegrees(body.transform.localEulerAngles.y);
	}

	public float getRollDegrees()
	{
		return fixDegrees(body.transform.localEulerAngles.z);
	}

	public float getPitchDegrees()
	{
		return fixDegrees(body.transform.localEulerAngles.x);
	}
	
	public void setSkin(int inVal)
	{
	}

	/// <summary>
	/// Gives the material to every object in the hierarchy whose name starts with "p_" and that has
	/// a renderer, checking the root and then each child recursively.
	/// </summary>
	void setSkinRecursive(GameObject g, Material sourceMaterials)
	{
		if(g.name.IndexOf("p_") == 0 && g.renderer != null)
		{
			g.renderer.material = sourceMaterials;
		}

		foreach (Transform t in g.transform)
		{
			setSkinRecursive(t.gameObject, sourceMaterials);
		}
	}	
}
