/*
 * Turns registered objects to face the main camera, but only those near the motorcycle;
 * StaticUpdate, called from outside, first checks that the camera and player exist and then ticks
 * each nearby entry.
 */
using UnityEngine;
using System.Collections.Generic;

public class Billboarder : MonoBehaviour {
	
	static public List<Billboarder> billboarderList = new List<Billboarder>();
	static public void StaticUpdate () {
		if (Camera.main == null) { return; }
		
		if (Motorcycle_Controller.goodToGo &&
			Motorcycle_Controller.self != null &&
			CameraFollow2D.self != null
			) {
				float xp = Motorcycle_Controller.self.body.transform.position.x;
				float zp = Motorcycle_Controller.self.body.transform.position.z;
				// Nearness is a square, not a circle: with the bike at x = 50, an object at x =
				// -60 gives rx = 110 and is skipped.
				float r = 100;
				
				Transform ct = Camera.main.transform;
				for (int q = 0; q < billboarderList.Count; q++) {
					Billboarder mb = billboarderList[q];
					if (mb == null) { continue; }
					float rx = (xp - mb.transform.position.x);
					float rz = (zp - mb.transform.position.z);
					
					if (rx <= -r || rx >= r || rz <= -r || rz >= r) { continue; }
					mb.tick(ct);
				}
		}
	}
	
	void Start () {
		if (billboarderList.IndexOf(this) == -1) {
			billboarderList.Add(this);
		}
		transform.localScale *= 0.8f;
	}
	
	void tick(Transform inTransform) {
		transform.LookAt(inTransform, Vector3.up);
	}
}
