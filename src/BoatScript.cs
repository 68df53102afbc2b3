using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Moves scene boats along their forward direction while turning them, and restores each boat's
/// starting pose on cleanup; boats move only when staticUpdate is called from outside.
/// </summary>
public class BoatScript : MonoBehaviour {
	
	/// <summary>
	/// The loaded scene's boats, added in Start; LevelManager empties the list once cleanup has run.
	/// </summary>
	static public List<BoatScript> boats = new List<BoatScript>();
	public float speed = 1;
	public float angle = 1;
	Transform tt;
	Vector3 startPos;
	Vector3 startAng;
	
	static public void staticUpdate() {
		for (int q = 0; q < boats.Count; q++) {
			if (boats[q] != null) {
				boats[q].tick();
			}
		}
	}
	
	static public void cleanup() {
		foreach (BoatScript b in boats) {
			b.resetMe();
		}
	}
	
	public void resetMe() {
		transform.position = startPos;
		transform.localEulerAngles = startAng;
	}
	
	public void Start() {
		startPos = transform.position;
		startAng = transform.localEulerAngles;
		tt = transform;
		boats.Add(this);
	}
	
	public void tick() {
		// Each tick moves speed × 0.04 units and yaws angle × 0.04 degrees, so at speed 1 a boat
		// covers one unit in 25 ticks.
		tt.position += transform.forward * speed * 0.04f;
		tt.localEulerAngles += Vector3.up * angle * 0.04f;
	}
}
