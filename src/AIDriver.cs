using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Drives a static vehicle along its route; CarScript reads its intentions every fixed step.
/// </summary>
public class AIDriver : MonoBehaviour {
	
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
	
	public void initialise(CarScript inCar) {
		car = inCar;
	}
	
	public void setWaypointString(string waypoints) {
	}
}
