using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The level's missile targets, and the one a missile would be launched at.
/// </summary>
public class TargetLocator {
	
	static List<Game_Missile> targets = new List<Game_Missile>();
	
	/// <summary>
	/// The live target ahead of the vehicle nearest the line it is facing along, or null.
	/// </summary>
	public static Game_Missile most_central_target {
		get {
			if (Motorcycle_Controller.self == null) { return null; }
			Vector3 from = Motorcycle_Controller.self.transform.position;
			Vector3 ahead = Motorcycle_Controller.self.transform.forward;
			Game_Missile best = null;
			float bestDistance = -1f;
			foreach (Game_Missile target in targets) {
				if (target == null || target.bombed) { continue; }
				Vector3 offset = target.transform.position - from;
				float along = Vector3.Dot(offset, ahead);
				if (along <= 0f) { continue; }
				float fromLine = (offset - ahead * along).magnitude;
				if (best == null || fromLine < bestDistance) {
					best = target;
					bestDistance = fromLine;
				}
			}
			return best;
		}
	}
	
	public static void registerTarget(Game_Missile target) {
		if (targets.IndexOf(target) == -1) {
			targets.Add(target);
			MeshRadar.registerTarget(target.gameObject, true, false, false, false, false);
		}
	}
	
	public static int numTargs() {
		return targets.Count;
	}
	
	public static int numTargsExploded() {
		int exploded = 0;
		foreach (Game_Missile target in targets) {
			if (target.bombed) {
				exploded++;
			}
		}
		return exploded;
	}
	
	public static void cleanup() {
		targets.Clear();
	}
}
