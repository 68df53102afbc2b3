/*
 * Opens and closes the house doors, cupboard doors and two water objects through static methods
 * that act on the instance stored in self by Start. A door swings by setting its local Y rotation
 * to an angle specific to its group, or to 0 to close. resetDoors and openAll call every group
 * plus the water toggle and first check self; the per-group methods do no check, so they may only
 * be called after Start has set self, and every referenced object must be assigned.
 */
using UnityEngine;

public class DoorManager : MonoBehaviour {
	public static DoorManager self;

	public GameObject door_bedroom;
	public GameObject door_bathroom;
	public GameObject door_cupboard;
	public GameObject door_downstairs;

	public GameObject door_cupboards_topfront_left;
	public GameObject door_cupboards_topfront_right;

	public GameObject door_cupboards_topback_left;
	public GameObject door_cupboards_topback_right;

	public GameObject door_cupboards_bottomfront_left;
	public GameObject door_cupboards_bottomfront_middle;
	public GameObject door_cupboards_bottomfront_right;

	public GameObject door_cupboards_bottomback_left;
	public GameObject door_cupboards_bottomback_middle;
	public GameObject door_cupboards_bottomback_right;

	public GameObject water_top;
	public GameObject water_bottom;

	/// <summary>
	/// A second instance only logs an error; self keeps the first, so the static methods never use
	/// the later instance's door references.
	/// </summary>
	public void Start(){
		Debug.Log("doormanager starting...");
		if(self==null){
			self = this;
		} else {
			Debug.LogError("DoorManager.Start(): Attempt to start more than one instance!");
		}
	}

	public static void resetDoors(){
		if(self!=null){
			openDoor_Bathroom(false);
			openDoor_BottomBack(false);
			openDoor_BottomFront(false);
			openDoor_Cupboard(false);
			openDoor_Downstairs(false);
			openDoor_Bedroom(false);
			openDoor_TopBack(false);
			openDoor_TopFront(false);
			// Resetting also hides both water objects, which openAll shows again.
			enableWater(false);
		} else {
			Debug.Log("Doormanager.resetDoors(): self var is null!");
		}
	}
	public static void openAll(){
		if(self!=null){
			openDoor_Bathroom(true);
			openDoor_BottomBack(true);
			openDoor_BottomFront(true);
			openDoor_Cupboard(true);
			openDoor_Bedroom(true);
			openDoor_Downstairs(true);
			openDoor_TopBack(true);
			openDoor_TopFront(true);
			enableWater(true);
		} else {
			Debug.Log("Doormanager.openAll(): self var is null!");
		}
	}

	//Bottom Front
	public static void openDoor_BottomFront(bool inVal){
		// Negative angles swing a door the other way round Y; closing always returns each door to
		// 0.
		if(inVal==true){
			setAngle(self.door_cupboards_bottomfront_left,129); //129
			setAngle(self.door_cupboards_bottomfront_middle,-64); //-64
			setAngle(self.door_cupboards_bottomfront_right,-100); //-100
		} else {
			setAngle(self.door_cupboards_bottomfront_left,0);
			setAngle(self.door_cupboards_bottomfront_middle,0);
			setAngle(self.door_cupboards_bottomfront_right,0);
		}
	}
	//Bottom Back
	public static void openDoor_BottomBack(bool inVal){
		if(inVal==true){
			setAngle(self.door_cupboards_bottomback_left,12);
			setAngle(self.door_cupboards_bottomback_middle,12);
			setAngle(self.door_cupboards_bottomback_right,-11);
		} else {
			setAngle(self.door_cupboards_bottomback_left,0);
			setAngle(self.door_cupboards_bottomback_middle,0);
			setAngle(self.door_cupboards_bottomback_right,0);
		}
	}
	//Top Front
	public static void openDoor_TopFront(bool inVal){
		if(inVal==true){
			setAngle(self.door_cupboards_topfront_left,123);
			setAngle(self.door_cupboards_topfront_right,-106);
		} else {
			setAngle(self.door_cupboards_topfront_left,0);
			setAngle(self.door_cupboards_topfront_right,0);
		}
	}
	//Top Back
	public static void openDoor_TopBack(bool inVal){
		if(inVal==true){
			setAngle(self.door_cupboards_topback_left,106);
			setAngle(self.door_cupboards_topback_right,-123);
		} else {
			setAngle(self.door_cupboards_topback_left,0);
			setAngle(self.door_cupboards_topback_right,0);
		}
	}

	public static void openDoor_Bedroom(bool inVal){
		if(inVal==true){
			setAngle(self.door_bedroom,90);
		} else {
			setAngle(self.door_bedroom,0);
		}
	}
	public static void openDoor_Bathroom(bool inVal){
		if(inVal==true){
			// 288 degrees is the same turn as -72, so this door ends up on the opposite side from
			// the bedroom door's 90.
			setAngle(self.door_bathroom,288);
		} else {
			setAngle(self.door_bathroom,0);
		}
	}
	public static void openDoor_Cupboard(bool inVal){
		if(inVal==true){
			setAngle(self.door_cupboard,240);
		} else {
			setAngle(self.door_cupboard,0);
		}
	}
	public static void openDoor_Downstairs(bool inVal){
		if(inVal==true){
			setAngle(self.door_downstairs,84);
		} else {
			setAngle(self.door_downstairs,0);
		}
	}
	public static void enableWater(bool inVal){
		if(inVal==true){
			setEnabled(self.water_top,true);
			setEnabled(self.water_bottom,true);
		} else {
			setEnabled(self.water_top,false);
			setEnabled(self.water_bottom,false);
		}
	}
	/// <summary>
	/// All three local Euler angles are replaced, so any X or Z tilt on the door becomes 0; inAngle
	/// 129 gives (0, 129, 0).
	/// </summary>
	public static void setAngle(GameObject inObject, float inAngle){
		inObject.transform.localEulerAngles = new Vector3(0,inAngle,0);
	}
	/// <summary>
	/// inObject is already a GameObject, so .gameObject returns itself; deactivating it also hides
	/// its children.
	/// </summary>
	public static void setEnabled(GameObject inObject, bool inEnabled){
		inObject.gameObject.SetActive(inEnabled);
	}
}
