using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The radar on MooHud's radar quad: a blip for each registered target, placed each frame at the
/// target's offset from the vehicle, turned by the vehicle's heading and scaled to the range; a
/// target out of range sits on the rim.
/// </summary>
public class MeshRadar : MonoBehaviour {
	
	public const float RANGE = 50f;
	public const float RADIUS = 0.5f;
	
	static List<GameObject> targets = new List<GameObject>();
	static List<string> kinds = new List<string>();
	static List<GameObject> blips = new List<GameObject>();
	
	/// <summary>
	/// Takes a game object or a component's object; registering again changes its kind.
	/// </summary>
	public static void registerTarget(Object target, bool isObjective, bool isSpecial, bool isExit, bool b4, bool b5) {
		GameObject go = target as GameObject;
		if (go == null) {
			go = ((Component)target).gameObject;
		}
		string kind = isObjective ? "blip_objective" : isSpecial ? "blip_special" : isExit ? "blip_exit" : "blip";
		int index = targets.IndexOf(go);
		if (index == -1) {
			targets.Add(go);
			kinds.Add(kind);
			blips.Add(null);
		} else {
			kinds[index] = kind;
		}
	}
	
	public static void removeTarget(GameObject go) {
		int index = targets.IndexOf(go);
		if (index != -1) {
			forget(index);
		}
	}
	
	public static void cleanup() {
		for (int i = targets.Count - 1; i > -1; i--) {
			forget(i);
		}
	}
	
	static void forget(int index) {
		if (blips[index] != null) {
			Destroy(blips[index]);
		}
		targets.RemoveAt(index);
		kinds.RemoveAt(index);
		blips.RemoveAt(index);
	}
	
	void LateUpdate() {
		if (Motorcycle_Controller.self == null) { return; }
		Transform vehicle = Motorcycle_Controller.self.transform;
		Quaternion heading = Quaternion.Euler(0f, -vehicle.eulerAngles.y, 0f);
		
		for (int i = targets.Count - 1; i > -1; i--) {
			if (targets[i] == null) {
				forget(i);
				continue;
			}
			if (blips[i] == null) {
				blips[i] = new GameObject();
				blips[i].transform.parent = transform;
			}
			blips[i].name = kinds[i];
			
			Vector3 offset = heading * (targets[i].transform.position - vehicle.position);
			Vector3 onRadar = new Vector3(offset.x, offset.z, 0f) * (1f / RANGE);
			if (onRadar.magnitude > 1f) {
				onRadar = onRadar.normalized;
			}
			blips[i].transform.localPosition = onRadar * RADIUS;
		}
	}
}
