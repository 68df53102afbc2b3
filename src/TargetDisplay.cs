using UnityEngine;

/// <summary>
/// Marks the target the next missile would take with a marker over it.
/// </summary>
public class TargetDisplay {
	
	public const float MARKER_HEIGHT = 1.5f;
	
	static GameObject marker;
	
	public static void showTargets(GameObject viewer, Vector3 forward, Vector3 down) {
		if (marker == null) {
			marker = new GameObject("target_marker");
		}
		Game_Missile target = TargetLocator.most_central_target;
		marker.SetActive(target != null);
		if (target != null) {
			marker.transform.position = target.transform.position - down * MARKER_HEIGHT;
		}
	}
}
