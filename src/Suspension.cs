using UnityEngine;

/// <summary>
/// One wheel of a CarScript vehicle, on the wheel's point of the car. Each frame it casts a ray
/// down over the wheel's travel; while the wheel touches, it holds the car up as a damped spring,
/// drives and brakes it along the wheel's forward and holds it against sliding sideways. Each wheel
/// carries a quarter of the car, so the tuning is per unit of the car's mass.
/// </summary>
public class Suspension : MonoBehaviour {
	
	/// <summary>Longest reach of the wheel's centre below its point; travel runs 0 (pressed fully up) to this.</summary>
	public const float TRAVEL = 0.5f;
	public const float RADIUS = 0.2f;
	/// <summary>Spring push per unit of compression, against 9.8 of weight: the car rests with travel 0.3.</summary>
	public const float SPRING = 49f;
	public const float DAMPING = 10f;
	/// <summary>Rolling loss per unit of forward speed: a motor torque of 5 settles near speed 5.</summary>
	public const float ROLLING = 1f;
	/// <summary>A brake torque of this much stops the wheel's forward motion in one step.</summary>
	public const float FULL_BRAKE = 1500f;
	/// <summary>Share of the sideways slip taken away each step at a stiffness of 1.</summary>
	public const float GRIP = 0.5f;
	/// <summary>The car's resistance to turning about its up axis, per unit of mass.</summary>
	public const float TURN_INERTIA = 0.35f;
	public const int GROUND_MASK = (1 << 4) | (1 << 10) | (1 << 12);
	
	public GameObject vanityObject;
	public bool grounded;
	public float[] travelValues = new float[1];
	public Vector3 lastHitPoint;
	
	float motorTorque;
	float brakeTorque;
	float steerAngle;
	float stiffness = 1f;
	Vector3 wheelCentre;
	
	/// <summary>
	/// Casts the ray, places the visible wheel and, while grounded, pushes the car. Nothing is
	/// pushed while the game is paused, as no physics step would take the pushes.
	/// </summary>
	public void tick() {
		RaycastHit hit;
		grounded = Physics.Raycast(transform.position, -transform.up, out hit, TRAVEL + RADIUS, GROUND_MASK);
		travelValues[0] = grounded ? hit.distance - RADIUS : TRAVEL;
		if (travelValues[0] < 0) travelValues[0] = 0;
		if (grounded) lastHitPoint = hit.point;
		
		wheelCentre = transform.position - transform.up * travelValues[0];
		vanityObject.transform.position = wheelCentre;
		vanityObject.transform.rotation = Quaternion.LookRotation(wheelForward(), transform.up);
		
		if (!grounded || Time.timeScale == 0) return;
		
		Rigidbody body = transform.parent.rigidbody;
		float share = body.mass * 0.25f;
		float dt = Time.fixedDeltaTime;
		Vector3 up = transform.up;
		Vector3 forward = wheelForward();
		Vector3 velocity = contactVelocity(body);
		float forwardSpeed = Vector3.Dot(velocity, forward);
		
		float spring = SPRING * (TRAVEL - travelValues[0]) - DAMPING * Vector3.Dot(velocity, up);
		if (spring < 0) spring = 0;
		float drive = motorTorque - ROLLING * forwardSpeed - forwardSpeed * Mathf.Clamp(brakeTorque / FULL_BRAKE, 0f, 1f) / dt;
		float slide = -getSidewaysSlip() * Mathf.Clamp(stiffness, 0f, 1f) * GRIP / dt;
		
		Vector3 force = (up * spring + forward * drive + Vector3.Cross(up, forward) * slide) * share;
		body.AddForce(force);
		// The car turns only about its own up axis; pitch and roll are left to CarScript.
		Vector3 arm = lastHitPoint - body.position;
		body.angularVelocity += up * (Vector3.Dot(Vector3.Cross(arm, force), up) / (body.mass * TURN_INERTIA) * dt);
	}
	
	/// <summary>
	/// Sets the visible wheel back at its centre, turned with the fork it hangs from.
	/// </summary>
	public void lateTick(GameObject fork) {
		vanityObject.transform.position = wheelCentre;
		if (fork != null) vanityObject.transform.rotation = fork.transform.rotation;
	}
	
	public void setMotorTorque(float torque) {
		motorTorque = torque;
	}
	
	public void setBrakeTorque(float torque) {
		brakeTorque = torque;
	}
	
	/// <summary>
	/// Turns the wheel's forward about its up axis; positive degrees turn right.
	/// </summary>
	public void setSteerAngle(float degrees) {
		steerAngle = degrees;
	}
	
	/// <summary>
	/// Grip against sliding sideways, 0 (none) to 1; front and rear wheels grip alike.
	/// </summary>
	public void setSidewaysStiffness(float stiffness, bool front = false) {
		this.stiffness = stiffness;
	}
	
	public float getTravel() {
		return travelValues[0];
	}
	
	public bool getGrounded() {
		return grounded;
	}
	
	/// <summary>
	/// The sideways speed of the car at the wheel's contact.
	/// </summary>
	public float getSidewaysSlip() {
		return Vector3.Dot(contactVelocity(transform.parent.rigidbody), Vector3.Cross(transform.up, wheelForward()));
	}
	
	Vector3 wheelForward() {
		return Quaternion.AngleAxis(steerAngle, transform.up) * transform.forward;
	}
	
	Vector3 contactVelocity(Rigidbody body) {
		return body.velocity + Vector3.Cross(body.angularVelocity, lastHitPoint - body.position);
	}
}
