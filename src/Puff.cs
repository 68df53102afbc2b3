/*
 * Spawns a bare named object at a given position and rotation that destroys itself after LIFETIME
 * fixed steps; the three makers differ only in the name.
 */
using UnityEngine;

/// <summary>
/// A short-lived puff of smoke; it removes itself after about a second.
/// </summary>
public class Puff : MonoBehaviour {
	
	public const int LIFETIME = 50;
	
	int age;
	
	public static void makeCone(Vector3 position, Vector3 euler) {
		make("puff_cone", position, euler);
	}
	
	public static void makeWide(Vector3 position, Vector3 euler) {
		make("puff_wide", position, euler);
	}
	
	public static void makeSphere(Vector3 position, Vector3 euler) {
		make("puff_sphere", position, euler);
	}
	
	static void make(string shape, Vector3 position, Vector3 euler) {
		GameObject puff = new GameObject(shape);
		puff.transform.position = position;
		puff.transform.eulerAngles = euler;
		puff.AddComponent<Puff>();
	}
	
	void FixedUpdate() {
		age++;
		// age first exceeds 50 on the 51st FixedUpdate.
		if (age > LIFETIME) {
			Destroy(gameObject);
		}
	}
}
