using UnityEngine;

/// <summary>
/// A parachuter from the drop: drifts down slowly and removes itself after timeoutTime fixed steps.
/// </summary>
public class Parachuter : MonoBehaviour {
	
	public const float FALL_SPEED = 0.5f;
	
	public int timeoutTime = 120;
	int age;
	
	void FixedUpdate() {
		transform.position = transform.position + Vector3.up * -FALL_SPEED * Time.fixedDeltaTime;
		age++;
		if (age >= timeoutTime) {
			Destroy(gameObject);
		}
	}
}
