using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Drives a static vehicle along its route; CarScript reads its intentions every fixed step.
/// The route is a scene object whose children, in order, are the waypoints. With no route the
/// driver asks for nothing, so the car stands or the player drives it.
/// </summary>
public class AIDriver : MonoBehaviour {
	
	/// <summary>A waypoint counts as reached within this distance, across the ground.</summary>
	public const float REACH = 1.5f;
	/// <summary>Turns within this many degrees of the waypoint's direction are not steered.</summary>
	public const float STRAIGHT = 3f;
	/// <summary>The heading error, in degrees, that takes the full turn.</summary>
	public const float FULL_TURN = 30f;
	
	public bool accelDown;
	public bool revDown;
	public bool leftDown;
	public bool rightDown;
	public bool handbrakeDown;
	public bool brakeDown;
	public float lastTurnAmount;
	public List<int> pauseForItem = new List<int>();
	public bool doLoop = true;
	
	CarScript car;
	List<Transform> waypoints = new List<Transform>();
	int next;
	
	public void initialise(CarScript inCar) {
		car = inCar;
	}
	
	/// <summary>
	/// Takes the children of the named scene object as the route, from the first; an empty or
	/// unknown name clears the route.
	/// </summary>
	public void setWaypointString(string route) {
		waypoints.Clear();
		next = 0;
		GameObject routeObject = GameObject.Find(route);
		if (routeObject != null) {
			foreach (Transform waypoint in routeObject.transform) waypoints.Add(waypoint);
		}
	}
	
	/// <summary>
	/// Heads for the next waypoint and takes the one after on reaching it; waits with the brake
	/// at a pause waypoint until its item is delivered, and brakes for good at the last one
	/// unless looping.
	/// </summary>
	void FixedUpdate() {
		accelDown = false;
		leftDown = false;
		rightDown = false;
		brakeDown = false;
		if (waypoints.Count == 0) return;
		
		if (next < waypoints.Count && offsetTo(next).magnitude < REACH) {
			if (waitsAt(next)) {
				brakeDown = true;
				return;
			}
			next++;
			if (next == waypoints.Count && doLoop) next = 0;
		}
		if (next == waypoints.Count) {
			brakeDown = true;
			return;
		}
		
		Vector3 local = car.transform.InverseTransformDirection(offsetTo(next));
		float angle = Mathf.Atan2(local.x, local.z) * Mathf.Rad2Deg;
		accelDown = true;
		rightDown = angle > STRAIGHT;
		leftDown = angle < -STRAIGHT;
		lastTurnAmount = Mathf.Clamp(Mathf.Abs(angle) / FULL_TURN, 0f, 1f);
	}
	
	/// <summary>
	/// From the car to the waypoint, across the ground.
	/// </summary>
	Vector3 offsetTo(int waypoint) {
		Vector3 offset = waypoints[waypoint].position - car.transform.position;
		offset.y = 0;
		return offset;
	}
	
	/// <summary>
	/// True while a pause for an undelivered item falls on this waypoint: pauseForItem[k] holds
	/// the driver until item k has been delivered.
	/// </summary>
	bool waitsAt(int waypoint) {
		for (int k = 0; k < pauseForItem.Count; k++) {
			if (pauseForItem[k] == waypoint && Game_Grabbing.numDropped <= k) return true;
		}
		return false;
	}
}
