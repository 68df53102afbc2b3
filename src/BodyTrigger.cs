/*
 * Watches the aircraft body's trigger volume during play and turns what it touches into game
 * events. Drop zones hand off to the drop handler of the active game mode, out-of-bounds zones
 * toggle the no-fly state, and hoops register a pass. Any other contact fails the level as a
 * crash.
 */
using UnityEngine;

public class BodyTrigger : MonoBehaviour {
	
	public static BodyTrigger currentTrigger;
	
	void Start() {
		currentTrigger = this;
		if (transform.parent.collider != null) {
			// Stops the body trigger from reporting the parent's own collider.
			Physics.IgnoreCollision(collider, transform.parent.collider);
		}
	}
	
	int inTriggerCount = 0;
	
	void OnTriggerExit (Collider obj) {
		// A trigger entered before play began was never counted, so its exit is not either.
		if (obj.gameObject.tag == "OOBTrigger" && inTriggerCount > 0) {
			inTriggerCount --;
			if (inTriggerCount == 0) {
				Motorcycle_Controller.self.outNoFlyZone();
			}
		}
	}
	void OnTriggerEnter (Collider obj) {
		if (!LevelManager.playing) { return;}
		string s = obj.gameObject.tag;
		if (s == "KaboomTrigger") {return;}
		if (s == "TunnelTrigger") { return;}
		if (s== "DropZone") {
			if (DeleteTestStuff.current.isTransport && Game_Grabbing.currentGrabbable != null) {
				Game_Grabbing.currentGrabbable.drop();
			}
		
			if (DeleteTestStuff.current.isMagnet) {
				Game_Magnet.attemptDrop();
			}
			
			if (DeleteTestStuff.current.isRescue) {
				Game_Passenger.attemptDrop();
			}
			
			if (DeleteTestStuff.current.isTutorial) {
				Game_Tutorial.attemptDrop();
			}
			if (DeleteTestStuff.current.isHerc) {
				Game_Herc.attemptDrop();
			}
			return;}
		if (s=="PhysObj") {return;}
		if (s == "Boarding_1" || s == "Boarding_2" || s == "Passenger") { return;}
		if (obj.gameObject.tag == "OOBTrigger") {
			// The count lets overlapping out-of-bounds zones act as one: inNoFlyZone fires only on
			// the first entry, and outNoFlyZone only when the last zone is left.
			if (inTriggerCount <= 0) {
				Motorcycle_Controller.self.inNoFlyZone();
			}
			inTriggerCount ++;
			return;
		}
		if (obj.gameObject.tag == "IgnorePlane") { return;}
		if (obj.gameObject.tag == "HoopTrigger") {
			if (Motorcycle_Controller.goodToGo) { obj.GetComponent<LoopScript>().planeContact();}
			return;
		}
		if (obj.gameObject.tag == "Finish" && Motorcycle_Controller.goodToGo) {return;}
			
		Debug.Log("hit object:" + obj);
		// Contacts made while goodToGo is false are logged but never crash the level.
		if (Motorcycle_Controller.goodToGo) {
			Moo_LevelFailed.reasonString = "You crashed!";
			LevelManager.LevelCrash();
		}
	}
}
