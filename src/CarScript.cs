/*
 * Drives a four-wheel vehicle body each physics step, using either the AIDriver's button flags or,
 * when this object is the player's drive object, ControlHandler's analog amounts. FixedUpdate
 * turns those inputs into a target speed and steer and eases the applied values toward them. It
 * then pushes motor torque, steer angle, brake torque and sideways stiffness into the four
 * Suspension objects, adding forces and angular velocity that resist rolling over. Update ticks
 * the suspensions and poses the rear fork from the rear wheel visuals. Cars share a static list
 * and the global Physics.gravity, which a sticky car overrides until no listed car is sticky.
 */
using UnityEngine;
using System.Collections.Generic;

public class CarScript : MonoBehaviour {

	
	public bool m_debugLeaning = false;
	public float m_center_y = 0;
	public bool m_sticky = false;

	public Suspension suspensionFR;
	public Suspension suspensionFL;
	public Suspension suspensionRR;
	public Suspension suspensionRL;
	public GameObject cabin;
	public GameObject forkRear;
	public GameObject forkFront;
	
	/// <summary>
	/// Targets are recomputed from input every FixedUpdate; the follow values carry over between
	/// steps, ease toward the targets, and are what actually reach the wheels.
	/// </summary>
	private float targSpeed = 0.0f;	
	private float targSteer = 0.0f;	
	private float followSpeed = 0.0f;
	private float followSteer = 0.0f;
	
	
	/// <summary>
	/// These flags are cleared and refilled from the driver or player controls at the start of each
	/// FixedUpdate that runs the driving logic, so values set elsewhere last only until then.
	/// </summary>
	public bool accelDown = false;
	public bool revDown = false;
	public bool rotLeftDown = false;
	public bool rotRightDown = false;
	public bool handbrakeDown = false;
	public bool brakeDown = false;
	public Light brakeLight1;
	public Light brakeLight2;
	public GameObject camTargPos;

	public Vector3 initialSpawnLocation;
	public Vector3 initialSpawnRotation;
	
	public Vector3 start_position= Vector3.zero;
	private bool setCenter = false;
	
	private float lastCenter = 0;
	
	public ParticleSystem sparker;
	
	AudioSource audioSource;
	
	private float pitch;
	
	public AIDriver myDriver;
	public bool m_doRollSuspension = true;
	public float m_steerLimitSpeed = 0.6f;
	
	public float m_rollCorrectionCutOff = 0.5f;
	public float m_rollCorrectionForce = 3000;
	public float m_rollGround = 3000;
	public float m_rollAir = 3000;
	
	public float m_rollCorrectionFrontBrakeFactor = 10;
	public float m_rollCorrectionSkidFactor = 0.4f;
	public float m_rollCorrectionDenominator = 1f;
	
	public float m_speedSkidFactor = 0.25f;
	public float m_speedSkidCutoff = 10;
	public float m_RollCorrectQuatFactor = 10;
	
	public float m_maxEngineMagnitude = 8;
	
	
	public float m_speedMax = 5;
	public float m_steerMax = 28;
	
	public bool m_useRollCorrection = true;
	public bool m_useSkidCorrection = true;
	public bool m_useQuatRollCorrection = true;
	public bool m_useNewCorrection = true;
	
	public float m_stickyFactor = 1000f;
	
	public static float altitude = 0f;
	
	public static bool crash = false;
	public static bool crashed = false;
	
	public static bool isControllable = true;
	
	/// <summary>
	/// Grip targets are reset to 0.95 each step and lowered for roll, forward speed and handbrake;
	/// the applied slideFactor fields below chase them through flump.
	/// </summary>
	public float slideFactorFRtarg = 0.99f;
	public float slideFactorFLtarg = 0.99f;
	
	public float slideFactorRLtarg = 0.99f;
	public float slideFactorRRtarg = 0.99f;
	
	/// <summary>
	/// Applied grip starts low and climbs toward its target, because flump rises by only a tenth of
	/// the gap per step.
	/// </summary>
	public float slideFactorFR = 0.099f;
	public float slideFactorFL = 0.099f;
	
	public float slideFactorRL = 0.099f;
	public float slideFactorRR = 0.099f;
	
	public float m_suspensionRestValue = 0.32f;
	
	public static CarScript lastCarScript;
	
	/// <summary>
	/// Each car adds itself in Start; the gravity-restore check scans this list and skips entries
	/// that compare equal to null.
	/// </summary>
	public static List<CarScript> allCars = new List<CarScript>();
	
	/// <summary>
	/// Counts over-speed physics steps for AI cars and is never reset, so forced braking lands on
	/// every tenth such step overall.
	/// </summary>
	private int brakeFrameCount = 0;
	
	/// <summary>
	/// Consecutive steps spent rolled between 70 and 290 degrees; after more than 20 such steps
	/// FixedUpdate flips the car upright.
	/// </summary>
	public int upsideDownCount;
	
	public void cleanup()
	{
		if (gameObject.GetComponent<Game_Grabbing>() != null)
		{
			Destroy(gameObject.GetComponent<Game_Grabbing>());
		}
	}
	
	/// <summary>
	/// With m_speedMax 5 and followSpeed 2.5 this reads 0.5; it can go above 1 because targets are
	/// scaled by speedConstraint, and it goes negative in reverse.
	/// </summary>
	public float enginePercent
	{
		get
		{
			return followSpeed / m_speedMax;
		}
	}
	
	Rigidbody cachedBody;
	public Rigidbody body
	{
		get
		{
			if (cachedBody != null)return cachedBody;
			cachedBody = rigidbody;
			return cachedBody;
		}
	}
	
	/// <summary>
	/// Velocity along the car's local forward axis; it is negative when the car rolls backward.
	/// </summary>
	public float forwardSpeed
	{
		get
		{
			return transform.InverseTransformDirection(body.velocity).z;
		}
	}
	
	/// <summary>
	/// Only toggles the flag and the spark effect; the gravity change it causes happens in
	/// FixedUpdate.
	/// </summary>
	public void setSticky(bool inSticky)
	{
		m_sticky = inSticky;
		sparker.enableEmission = inSticky;
		sparker.gameObject.SetActive(inSticky);
	}
	/// <summary>
	/// Start needs an AIDriver component on the same object, because initialise is called on it
	/// without a check.
	/// </summary>
	void Start () {
		lastCarScript = this;
		audioSource = gameObject.GetComponent<AudioSource>();
		allCars.Add(this);
		myDriver = gameObject.GetComponent<AIDriver>();
		myDriver.initialise(this);

	}
	
	void Awake()
	{
		saveStartPos();
	}
	
	/// <summary>
	/// The end pose is 0.5 above the saved spawn position with zero local rotation, because
	/// turnOver overwrites the spawn rotation that resetPosition restores.
	/// </summary>
	public void gotoSafeSpot()
	{
		resetPosition();
		turnOver();
	}
	
	public void saveStartPos()
	{
		Rigidbody body = rigidbody;
		// The pose is stored in local space, so it is relative to the parent transform.
		initialSpawnLocation = body.transform.localPosition + new Vector3(0, 0f, 0);
		initialSpawnRotation = body.transform.localEulerAngles + new Vector3(0, 0, 0);
	}
	
	public void resetPosition()
	{
		Debug.Log ("resetpos");
		rigidbody.transform.localPosition = initialSpawnLocation;
		rigidbody.transform.localEulerAngles = initialSpawnRotation;
		killVelocity();
		rigidbody.constraints = RigidbodyConstraints.None;
		
	}
	
	void Update () {
		suspensionFL.tick();
		suspensionFR.tick();
		
		suspensionRL.tick();
		suspensionRR.tick();
		
		
		// World-space midpoint of the two rear wheel visuals; the fork is placed here.
		Vector3 combined = (suspensionRL.vanityObject.transform.position + suspensionRR.vanityObject.transform.position) * 0.5f;
		
		if (forkRear != null)
		{
			forkRear.transform.position = combined;
			
			// Pitch comes from the fork-to-cabin offset in the local y-z plane; it is converted to
			// degrees and negated when applied.
			float pitchRearRad = Mathf.Atan2(cabin.transform.localPosition.y - forkRear.transform.localPosition.y,
											 cabin.transform.localPosition.z - forkRear.transform.localPosition.z);
			
			float rollRearRad = 0;
			
			if (m_doRollSuspension)	
			{
			
			// Roll uses the right rear mount height, plus its visual's offset, relative to the
			// fork. When m_doRollSuspension is off, roll stays 0.
			rollRearRad = Mathf.Atan2(suspensionRR.transform.localPosition.y + suspensionRR.vanityObject.transform.localPosition.y - forkRear.transform.localPosition.y,
											suspensionRR.transform.localPosition.x - forkRear.transform.localPosition.x);
            }
			forkRear.transform.localEulerAngles = new Vector3(-pitchRearRad * Mathf.Rad2Deg, 0, rollRearRad * Mathf.Rad2Deg);
		}
		
		// The rear wheels are ticked again after the fork has moved, so they see its new pose.
		suspensionRL.lateTick(forkRear);
		suspensionRR.lateTick(forkRear);
		

	}
	
	
	public bool m_showSuspensionRestValue = false;
	
	/// <summary>
	/// Nothing runs without a rigidbody or a current DeleteTestStuff, and the driving logic below
	/// runs only when a driver is attached.
	/// </summary>
	void FixedUpdate () 
	{
		if (rigidbody == null)return;
		if (DeleteTestStuff.current == null)return;
		
		if (myDriver != null)
		{
		
		
		
		// The center of mass is set on the first step and again only when m_center_y changes, as
		// an offset along local up.
		if (lastCenter != m_center_y)
		{
			setCenter = false;
		}
		
		if(!setCenter)
		{
			setCenter = true;
			rigidbody.centerOfMass = Vector3.up * m_center_y;
		}
		
		lastCenter = m_center_y;
		
		accelDown = false;
		revDown = false;
		rotLeftDown = false;
		rotRightDown = false;
		handbrakeDown = false;
		brakeDown = false;
		
		if (myDriver.accelDown)accelDown = true;
		if (myDriver.revDown) revDown = true;
		if (myDriver.leftDown) rotLeftDown = true;
		if (myDriver.rightDown) rotRightDown = true;
		if (myDriver.handbrakeDown) handbrakeDown = true;
		if (myDriver.brakeDown) brakeDown = true;
		
		
		float speedConstraint = 1f;
		float engineSpeedModifier = 1f;

		// Player control applies only in drive mode and only to the object selected as the drive
		// object.
		bool playerControlled = DeleteTestStuff.current.isDrive && DeleteTestStuff.driveObject == this.gameObject;
		
		if (playerControlled)
		{
			myDriver.lastTurnAmount = ControlHandler.horzAmount * 0.44f;
			
			engineSpeedModifier = 1.7444f;
			
			// Throttle above 0.55 accelerates, below 0.44 reverses, and in between it brakes. For
			// example, throttle 0.8 gives (0.8-0.5)*2*1.8 = 1.08, while reverse always uses 1*1.8
			// = 1.8.
			accelDown = ControlHandler.throttleAmount > 0.55f;
			revDown = ControlHandler.throttleAmount < 0.44f;
			if (accelDown)
			{
				speedConstraint = ControlHandler.throttleAmount - 0.5f;
				speedConstraint *= 2f;
				speedConstraint *= 1.8f;
				
				if (Persistent.inEditor && Input.GetKey (KeyCode.F))
				{
					speedConstraint *= 2f;
					engineSpeedModifier *= 2f;
				}
				
			}
			
			if (revDown)
			{
				speedConstraint *= 1.8f;
			}
			
			if (!accelDown && !revDown) 
			{
				brakeDown = true;
			}
			rotLeftDown = ControlHandler.leftDown;
			rotRightDown = ControlHandler.rightDown;
			
			
		}
		else
		{
			// AI cars get a fixed multiplier of 1.4 on m_speedMax.
			speedConstraint = 1.4f;
		}
		
		
		float brakeFR = 0;
		float brakeFL = 0;
		
		float brakeRR = 0;
		float brakeRL = 0;
		
		
		slideFactorFRtarg = 0.95f;
		slideFactorFLtarg = 0.95f;
		
		slideFactorRLtarg = 0.95f;
		slideFactorRRtarg = 0.95f;
	
		float spd = rigidbody.velocity.magnitude;
		// The steer range narrows with speed. With defaults 28 and 0.6, a speed of 10 units/s
		// gives 22 degrees, and above about 43.3 it is held at the floor of 2.
		float offs = m_steerMax - (spd * m_steerLimitSpeed);
		if (offs < 2)
		{
			offs = 2f;
		}
		
		// Both directions scale by lastTurnAmount, with left negated; right wins when both are
		// held.
		if (rotRightDown)
		{
			targSteer = offs * myDriver.lastTurnAmount;
		}
		else if (rotLeftDown)
		{
			targSteer = -offs * myDriver.lastTurnAmount;
		}
		else
		{
			targSteer = 0;
		}

		if (accelDown)
		{
			targSpeed = m_speedMax * speedConstraint;
		}
		else if (revDown)
		{	
			targSpeed = -m_speedMax * speedConstraint;
		}
		else
		{
			targSpeed = 0;
		}
		
		// Steer eases by a sixth of the gap while turning, and by gap/1.3 when returning to zero.
		// For example, 0 toward 12 gives 2, and 10 toward 0 gives about 2.31.
		followSteer = followSteer + ((targSteer - followSteer) / (targSteer != 0 ? 6f : 1.3f));
		
		float useResilience = 7f;
		
		// Mathf.Sign(0) is 1, so easing from rest or forward motion uses a seventh of the gap. A
		// sign change or negative target uses 0.5, which moves twice the gap in one step.
		if (Mathf.Sign(followSpeed) != Mathf.Sign(targSpeed) || targSpeed < 0)//downshifting force
		useResilience = 0.5f;		
		
		followSpeed = followSpeed + ((targSpeed - followSpeed) / useResilience);
		
		if (revDown)followSpeed = targSpeed;//it goes too slowly
		

		// Torque is cut above m_maxEngineMagnitude times the modifier: 8 for AI, about 13.96 for
		// the player with defaults.
		bool speedy = (rigidbody.velocity.magnitude > m_maxEngineMagnitude * engineSpeedModifier);
		
		if (!speedy)
		{
			suspensionRL.setMotorTorque(followSpeed);
			suspensionRR.setMotorTorque(followSpeed);
			suspensionFL.setMotorTorque(followSpeed);
			suspensionFR.setMotorTorque(followSpeed);
		}
		else
		{
			suspensionRL.setMotorTorque(0);
			suspensionRR.setMotorTorque(0);
			suspensionFL.setMotorTorque(0);
			suspensionFR.setMotorTorque(0);
			if (!playerControlled)
			{
				brakeFrameCount ++;
				
				if (brakeFrameCount % 10 == 0)
				{
					brakeDown = true;
					handbrakeDown = true;
				}
			}
		}
		
		
		// Only the front wheels steer; the rear angles are pinned to 0.
		suspensionFL.setSteerAngle(followSteer);
		suspensionFR.setSteerAngle(followSteer);
		suspensionRL.setSteerAngle(0);
		suspensionRR.setSteerAngle(0);
		
			
		
		// leftTravel sums the two left wheels and rightTravel sums the two right
		// wheels. The roll correction below compares these sums.
		float leftTravel = suspensionFL.getTravel() + suspensionRL.getTravel();
		float rightTravel = suspensionFR.getTravel() + suspensionRR.getTravel();
		
		float diff = Mathf.Abs(leftTravel - rightTravel);
		

		
		
		// Player cars get the per-wheel downward push from doCorrect; AI cars get the
		// travel-difference correction further down instead.
		if (m_useNewCorrection && playerControlled)
		{
			doCorrect(suspensionFL);
			doCorrect(suspensionFR);
			
			doCorrect(suspensionRL);
			doCorrect(suspensionRR);
		}
		
		
		if (playerControlled && LevelManager.playing)
		{
			// Dropping below y 0.5 while a level is playing counts as a crash for the player car.
			if (transform.position.y < 0.5f)
			{
				LevelManager.LevelCrash();
			}
		}
		
		if (m_useRollCorrection && !playerControlled)
		{
		
		// When left travel is smaller, the right wheels get extra brake and a downward force and
		// the left grip targets drop; otherwise the mirror case applies. With defaults, a
		// difference of 0.8 gives 3000*0.8 = 2400 at each of the two wheels.
		if (diff > m_rollCorrectionCutOff  )
		{
			
			bool isLeft = leftTravel < rightTravel;
			
			float corForce = m_rollCorrectionForce * (diff / m_rollCorrectionDenominator);
		
		
			
			isLeft = leftTravel < rightTravel;
			if (isLeft)
			{
				if (m_debugLeaning)Debug.Log ("leaning left");
				
				brakeFR += m_rollCorrectionFrontBrakeFactor;
				brakeRR += m_rollCorrectionFrontBrakeFactor;
				
				
				slideFactorFLtarg -= m_rollCorrectionSkidFactor;
				slideFactorRLtarg -= m_rollCorrectionSkidFactor;
				
				rigidbody.AddForceAtPosition(Vector3.up * -corForce , suspensionFR.transform.position);
				
				rigidbody.AddForceAtPosition(Vector3.up * -corForce , suspensionRR.transform.position);
			}
			else
			{
				if (m_debugLeaning)Debug.Log ("leaning right");
				
				brakeFL +=m_rollCorrectionFrontBrakeFactor;
				brakeRL +=m_rollCorrectionFrontBrakeFactor;
				
				
				slideFactorFRtarg -= m_rollCorrectionSkidFactor;
				slideFactorRRtarg -= m_rollCorrectionSkidFactor;
				rigidbody.AddForceAtPosition(Vector3.up * -corForce , suspensionFL.transform.position);
				
				
				rigidbody.AddForceAtPosition(Vector3.up * -corForce , suspensionRL.transform.position);
			}
			
		}
		
		}
		
		
	// When the flags below find one side unsupported or higher, angular velocity gets a push along
	// the body's forward axis against the roll. For example, 30 degrees with factor 10 adds about
	// -1.67, halved when airborne.
	if (m_useQuatRollCorrection)
	{
		bool isFrontLeft = false;
		bool isFrontRight = false;
		
		if (isGrounded)
		{
		if (!suspensionFL.getGrounded())
		{
			if (!suspensionRL.getGrounded())
			{				
				isFrontLeft = true;
			}
		}
		
		if (!suspensionFR.getGrounded())
		{
			
			if (!suspensionRR.getGrounded())
			{
				isFrontRight = true;
			}
		}
		}
		else
		{
			
			if (suspensionFL.transform.position.y > suspensionFR.transform.position.y)
			{
				if (suspensionRL.transform.position.y > suspensionRR.transform.position.y)
				{				
					isFrontLeft = true;
				}
			}
			
			if (suspensionFR.transform.position.y > suspensionFL.transform.position.y)
			{
				
				if (suspensionRR.transform.position.y > suspensionRL.transform.position.y)
				{
					isFrontLeft = true;
				}

			}
			
		}
				
		if (isFrontLeft)
		{
			// getRoll's degrees are wrapped by fixAngle into -180..180 so the correction pushes
			// toward zero from either side.
			float currentRollDeg = fixAngle(getRoll());
			
			float totalMod = currentRollDeg / 180f;

			if (!isGrounded)totalMod *= 0.5f;
			
			rigidbody.angularVelocity += Quaternion.identity * (rigidbody.transform.forward * m_RollCorrectQuatFactor * -totalMod);
		}
		else
		{
			if (isFrontRight)
			{
				float currentRollDeg = fixAngle(getRoll());
			
				float totalMod = currentRollDeg / 180f;
				if (!isGrounded)totalMod *= 0.5f;
				rigidbody.angularVelocity += Quaternion.identity * (rigidbody.transform.forward * m_RollCorrectQuatFactor * -totalMod);
			}
		}
				
	}	
		
		
		float fwdSpeed = transform.InverseTransformDirection(rigidbody.velocity).z;
		
		
		bool canSkid =  fwdSpeed > 0;
		
		
		// Only while moving forward: with defaults, adjust = speed/10*0.25, so at 20 units/s each
		// grip target drops from 0.95 to 0.45.
		if (m_useSkidCorrection && canSkid)
		{
			
			
			float totalCrossMod = fwdSpeed / m_speedSkidCutoff;
			
			float adjust =  (totalCrossMod * m_speedSkidFactor);
			
			slideFactorFLtarg -= adjust;
			
			slideFactorFRtarg -= adjust;
			
			slideFactorRLtarg -= adjust;
			
			slideFactorRRtarg -= adjust;
		}
		
		
		// Holding reverse while the engine value is still positive brakes instead.
		if (revDown && followSpeed > 0)//dont reverse when going forward
		{
			brakeDown = true;
			
		}
		if (brakeDown)
		{
			// Each wheel takes its own brake value.
			// Any roll braking added earlier is combined with these.
			brakeFL += 1444;
			brakeFR += 1444;
			
			brakeRL += 1444;
			brakeRR += 1444;
		}
		
		
		
		// The handbrake adds rear brake and removes 0.98 from every grip target, which takes the
		// base 0.95 below zero.
		if (handbrakeDown)
		{
			brakeRL += 30f;
			brakeRR += 30f;
			
			
			slideFactorFLtarg -= 0.98f;
			slideFactorFRtarg -= 0.98f;
			
			slideFactorRLtarg -= 0.98f;
			slideFactorRRtarg -= 0.98f;
			
		}
		
		// Gravity becomes m_stickyFactor*9.8 along the car's own down axis, 9800 with the default
		// factor. It is a global setting that affects every rigidbody.
		if (m_sticky)
		{
			
			
			Vector3 upper = rigidbody.transform.up * -1 * m_stickyFactor;
			upper.Scale(new Vector3(9.8f,9.8f,9.8f));
			
			
			
			Physics.gravity = upper;
			
			
		}
		else
		{
			// This restores standard gravity once no car is in sticky mode. The assignment happens
			// only when the y component differs from -9.8.
			if (Physics.gravity.y != -9.8f && !allCars.Exists(delegate(CarScript c) { return c != null && c.m_sticky; }))
			{
				Physics.gravity = new Vector3(0f,-9.8f,0f);
			}
		}
		
		// Brake and grip are applied only after every adjustment above; the front wheels pass true
		// as the extra stiffness argument.
		suspensionFL.setBrakeTorque(brakeFL);
		suspensionFR.setBrakeTorque(brakeFR);
		
		suspensionRL.setBrakeTorque(brakeRL);
		suspensionRR.setBrakeTorque(brakeRR);
		
		slideFactorFL = flump(slideFactorFLtarg, slideFactorFL);
		slideFactorFR = flump(slideFactorFRtarg, slideFactorFR);
		
		slideFactorRL = flump(slideFactorRLtarg, slideFactorRL);
		slideFactorRR = flump(slideFactorRRtarg, slideFactorRR);
		
		suspensionFL.setSidewaysStiffness(slideFactorFL, true);
		suspensionFR.setSidewaysStiffness(slideFactorFR, true);
		
		suspensionRL.setSidewaysStiffness(slideFactorRL);
		suspensionRR.setSidewaysStiffness(slideFactorRR);

		
		
		if (brakeLight1 != null)
		{
			brakeLight1.enabled = brakeDown || handbrakeDown || revDown;
		}
		
		if (brakeLight2 != null)
		{
			brakeLight2.enabled = brakeDown || handbrakeDown || revDown;
		}
		
		if (!m_sticky)
		{
		// Rolls between 70 and 290 degrees count as overturned; the counter resets on the first
		// upright step after recovery.
		if (getRollDegrees() > 70  && getRollDegrees() < 290)
		{
			upsideDownCount ++;
			
			if (upsideDownCount > 20)
			{
				setRollDegrees(0);
				rigidbody.transform.localPosition = new Vector3(rigidbody.transform.localPosition.x,rigidbody.transform.localPosition.y + 0.5f,rigidbody.transform.localPosition.z);
			}
		}
		else
		{
			upsideDownCount = 0;
		}
		
		}
		
	}
	}
	
	/// <summary>
	/// Wraps into -180 exclusive to 180 inclusive. For example, 370 gives 10, 270 gives -90, and
	/// -30 stays -30.
	/// </summary>
	float fixAngle(float inAngle)
	{
	
		
		while (inAngle > 360)inAngle -= 360;
		
			while (inAngle < 0)inAngle += 360;
		
		if (inAngle > 180)inAngle -= 360;
		
		return inAngle;
	}
	
	/// <summary>
	/// Works only while some wheel is grounded and this wheel's grounded field is false, then
	/// branches on getGrounded. It pushes down in proportion to the squared travel beyond
	/// m_suspensionRestValue, capped at 50000.
	/// </summary>
	public void doCorrect(Suspension inSuspension)
	{
		if (!isGrounded)
		{
			return;
		}
		
		if (inSuspension.grounded)
		{
			return;
		}
		
		
		if (inSuspension.getGrounded())
		{
			if (m_showSuspensionRestValue)		
			Debug.Log ("restval: " + inSuspension.travelValues[0]);
			
			// Example with a 0.32 rest value: travel 0.34 gives 0.02, scaled to 2, so 3000*4 =
			// 12000 at the last hit point.
			float tval = inSuspension.travelValues[0] - m_suspensionRestValue;
			if (tval < 0)tval = 0;
			
			float tModVal = tval * 100;
			
			float force = m_rollGround * tModVal * tModVal;
			
			force = Mathf.Abs(force);
			if (force > 50000)force = 50000;
			if (force < 0)force = 0;
			
			Vector3 pushVector = inSuspension.gameObject.transform.up * -1f * force;
			body.AddForceAtPosition(pushVector, inSuspension.lastHitPoint);
		}
			
			
		else
		{
			// Without the *100 scale the air force is tiny: the same 0.02 gives 3000*0.0004 = 1.2,
			// applied one unit below the wheel along the body's down axis.
			float tval = inSuspension.travelValues[0] - m_suspensionRestValue;
			if (tval < 0)tval = 0;
			
			float tModVal = tval * 1f;
			float force = m_rollAir * tModVal * tModVal;
			
			force = Mathf.Abs(force);
			if (force > 50000)force = 50000;
			if (force < 0)force = 0;
			
			Vector3 pushVector = rigidbody.transform.up * -1f * force;
			body.AddForceAtPosition(pushVector, inSuspension.transform.position + (inSuspension.transform.up * -1f));
		}
	}
	
	/// <summary>
	/// Pushes down in proportion to the squared wrapped roll, with no cap, so 10 degrees gives
	/// 3000*100 = 300000; it logs values for the front left wheel.
	/// </summary>
	public void doCorrectX(Suspension inSuspension)
	{
		if (inSuspension.getGrounded())
		{
			if (!isGrounded)
			{
				return;
			}
			
			float ang = fixAngle(getRollDegrees());
			
			float force = m_rollGround * ang * ang;
			
			if (force < 0)force = 0;
			
			Vector3 pushVector = inSuspension.gameObject.transform.up * -1f * force;
			body.AddForceAtPosition(pushVector, inSuspension.lastHitPoint);
	
			
			if (inSuspension == suspensionFL)
			{
				Debug.Log ("ov " + force);
				
				Debug.Log ("LD " + ang);	
			}
		}
	}
	
	
	
	public static bool playableState
	{
		get
		{
			return Motorcycle_Controller.goodToGo;
		}
	}
	
	/// <summary>
	/// True only when all four wheels report contact; isGrounded is true when any one does.
	/// </summary>
	public bool isAllGrounded
	{
		get
		{
			return suspensionFL.getGrounded() && suspensionFR.getGrounded() && suspensionRL.getGrounded() && suspensionRR.getGrounded();
		}
	}
	
	public bool isGrounded
	{
		get
		{
			return suspensionFL.getGrounded() || suspensionFR.getGrounded() || suspensionRL.getGrounded() || suspensionRR.getGrounded();
		}
	}
	
	/// <summary>
	/// Both return radians computed from the rigidbody rotation quaternion; getRoll below returns
	/// degrees.
	/// </summary>
	private float getPitch()
	{
		Quaternion raw = rigidbody.rotation;
		return Mathf.Atan2( 2*(raw.y*raw.z + raw.w*raw.x), raw.w*raw.w - raw.x*raw.x - raw.y*raw.y + raw.z*raw.z );
	}
	
	private float getYaw()
	{
		Quaternion raw = rigidbody.rotation;
		return Mathf.Asin(-2*(raw.x*raw.z - raw.w*raw.y));
	}
	
	private float getRoll()
	{
		Quaternion raw = rigidbody.rotation;
		return Mathf.Atan2( 2*(raw.x*raw.y + raw.w*raw.z), raw.w*raw.w + raw.x*raw.x - raw.y*raw.y - raw.z*raw.z ) * Mathf.Rad2Deg;
	}
	
	/// <summary>
	/// Rises by a tenth of the gap and falls by half. For example, 0.099 toward 0.95 gives 0.1841,
	/// and 0.95 toward 0.45 gives 0.7.
	/// </summary>
	public float flump(float targ, float actual)
	{
		float ret = actual;
		
		if (targ >= actual)
		{
			ret += (targ - actual) / 10f;
		}
		else
		{
			ret += (targ - actual) / 2f;
		}
		
		return ret;
	}

	
	
	/// <summary>
	/// Reports the front left wheel's slip only.
	/// </summary>
	public float getSidewaysSlip()
	{
		
		return suspensionFL.getSidewaysSlip();
	}
	
	/// <summary>
	/// The vector is assigned directly as the rigidbody's angular velocity; the getter below
	/// converts it into the body's local axes.
	/// </summary>
	public void setLocalRotationSpeed(Vector3 inVec)
	{
		rigidbody.angularVelocity = inVec;
	}
	
	public Vector3 getLocalRotationSpeed()
	{
		return rigidbody.transform.InverseTransformDirection(rigidbody.angularVelocity);
	}
	
	/// <summary>
	/// Local z Euler angle, kept in 0..360 by the loops.
	/// </summary>
	public float getRollDegrees()
	{
		float roll = rigidbody.transform.localEulerAngles.z;
		
		while (roll < 0)roll += 360;
		while (roll > 360)roll -= 360;
		
		return roll;
	}
	
	/// <summary>
	/// Rotates by the difference from the current roll. For example, current 200 with target 0 adds
	/// -200.
	/// </summary>
	public void setRollDegrees(float inDegrees)
	{
		addRollDegrees(-getRollDegrees() + inDegrees);
	}
	
	/// <summary>
	/// Multiplying on the right applies the roll about the body's own forward axis, and the result
	/// is written through the transform.
	/// </summary>
	public void addRollDegrees(float inDegrees)
	{
		Quaternion rollDelta = Quaternion.AngleAxis(inDegrees, Vector3.forward);
		Quaternion rotationA = this.rigidbody.rotation;
		rigidbody.transform.eulerAngles = (rotationA * rollDelta).eulerAngles;
	}
	
	/// <summary>
	/// Picks roll 0 or 180 depending on whether the car is between 90 and 270 degrees, then lifts
	/// it 0.5 and sets zero local rotation, which replaces that roll; finally all motion stops.
	/// </summary>
	public void turnOver()
	{
		if (getRollDegrees() > 90 && getRollDegrees() < 270)
		{
			setRollDegrees(0);
		}
		else
		{
			setRollDegrees(180);
		}
		
		gameObject.rigidbody.transform.localPosition = gameObject.rigidbody.transform.localPosition + new Vector3(0,0.5f,0);
		gameObject.rigidbody.transform.localEulerAngles = new Vector3(0,0,0);

		killVelocity();
		
	}
	
	public void killVelocity()
	{
		rigidbody.velocity = Vector3.zero;
		rigidbody.angularVelocity = Vector3.zero;
	}
}
