using UnityEngine;

/// <summary>
/// The explosion at a bombed target: a fire that goes out by itself, and a puff.
/// </summary>
public class MissileHandler {
	
	public static void fireAt(Vector3 position) {
		GameObject fire = new GameObject("fire");
		fire.transform.position = position;
		fire.AddComponent<Fire>();
		Puff.makeSphere(position, Vector3.zero);
	}
}
