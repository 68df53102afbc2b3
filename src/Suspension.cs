using UnityEngine;

/// <summary>
/// One wheel of a CarScript vehicle.
/// </summary>
public class Suspension : MonoBehaviour {
	
	public GameObject vanityObject;
	public bool grounded;
	public float[] travelValues = new float[1];
	public Vector3 lastHitPoint;
	
	public void tick() {
	}
	
	public void lateTick(GameObject fork) {
	}
	
	public void setMotorTorque(float torque) {
	}
	
	public void setBrakeTorque(float torque) {
	}
	
	public void setSteerAngle(float degrees) {
	}
	
	public void setSidewaysStiffness(float stiffness, bool front = false) {
	}
	
	public float getTravel() {
		return travelValues[0];
	}
	
	public bool getGrounded() {
		return grounded;
	}
	
	public float getSidewaysSlip() {
		return 0f;
	}
}
