using UnityEngine;

/// <summary>
/// Chase camera: eases toward its position target and looks at its look target; the missions cut it
/// to points of interest with instantUpdate. It also carries the rain.
/// </summary>
public class CameraFollow2D : MonoBehaviour {
	
	public const float EASE = 0.1f;
	
	public static CameraFollow2D self;
	
	public Transform camLookTarget;
	public Transform camPosTarget;
	public Transform camPosFixed;
	public GameObject rain;
	
	void Awake() {
		self = this;
	}
	
	void LateUpdate() {
		follow(EASE);
	}
	
	public static void instantUpdate() {
		self.follow(1f);
	}
	
	public static void enableRain(bool enable) {
		self.rain.SetActive(enable);
	}
	
	void follow(float amount) {
		Transform target = camPosTarget != null ? camPosTarget : camPosFixed;
		if (target != null) {
			transform.position = Vector3.Lerp(transform.position, target.position, amount);
		}
		if (camLookTarget != null) {
			transform.LookAt(camLookTarget);
		}
	}
}
