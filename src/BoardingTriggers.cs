/*
 * Marks boarding zones for a pickup point and an exit point. Location triggers set shared static
 * flags when colliders tagged Boarding_1 or Boarding_2 enter or leave. The pickup and exit objects
 * record themselves in static fields in Start, so cleanup can reset the flags and destroy them.
 * Each can hide its child walkway, and the pickup point stays registered with MeshRadar until
 * clearBeacons removes it.
 */
using UnityEngine;

public class BoardingTriggers : MonoBehaviour {
	
	public bool isLocation = false;
	public bool isPickupTrigger = false;
	public bool isExitTrigger = false;
	
	public GameObject[] beacons;
	
	public static bool inPickupArea = false;
	public static bool inExitArea = false;
	
	public static BoardingTriggers pickupTrigger;
	public static BoardingTriggers exitTrigger;
	
	public GameObject myWalkway;
	
	public void SetActive(bool isEnabled) {
		gameObject.SetActive(isEnabled);
	}
	
	void Start() {
		// If several children are named walkway_cube, the last one found is kept.
		foreach (Transform t in transform) {
			if (t.name == "walkway_cube") {
				myWalkway = t.gameObject;
			}
		}
		if (isPickupTrigger && DeleteTestStuff.current != null && DeleteTestStuff.current.doHideWalkway && myWalkway != null) {
			myWalkway.gameObject.SetActive(false);
		}
		if (isExitTrigger && DeleteTestStuff.current != null && DeleteTestStuff.current.doHideOtherWalkway && myWalkway != null) {
			myWalkway.gameObject.SetActive(false);
		}
		if (isPickupTrigger) {
			
			pickupTrigger = this;
			MeshRadar.registerTarget(gameObject, true, false, false,false,false);
		}
		if (isExitTrigger) {
			exitTrigger =this;
		}
	}
	
	public void clearBeacons() {
		foreach (GameObject go in beacons) {
			go.SetActive(false);
		}
		// Hides every beacon and takes this object off the radar; showBeacons only turns the
		// beacons back on and does not register it again.
		MeshRadar.removeTarget(gameObject);
	}
	
	public void showBeacons () {
		foreach (GameObject go in beacons) {
			go.SetActive(true);
		}
	}
	
	void OnTriggerExit (Collider obj) {
		if (isLocation) {
			if (obj.gameObject.tag == "Boarding_1") {
				inPickupArea = false;
			}
			if (obj.gameObject.tag == "Boarding_2") {
				inExitArea = false;
			}
		}
	}
	
	void OnTriggerEnter(Collider obj) {
		if (isLocation) {
			if (obj.gameObject.tag =="Boarding_1") {
				inPickupArea = true;
			}
			if (obj.gameObject.tag == "Boarding_2") {
				inExitArea = true;
			}
		}
	}
	
	static public void cleanup() {
		inExitArea =false;
		inPickupArea = false;
		if (pickupTrigger != null) {
			DestroyImmediate(pickupTrigger.gameObject);
		}
		if (exitTrigger != null) {
			DestroyImmediate(exitTrigger.gameObject);
		}
	}
	
}
