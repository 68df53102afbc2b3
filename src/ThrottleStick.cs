using UnityEngine;

/// <summary>
/// The on-screen throttle stick; its position is ControlHandler.throttleAmount.
/// </summary>
public class ThrottleStick : MonoBehaviour {
	
	public const float HOVER_POSITION = 0.5f;
	
	/// <summary>
	/// Puts the stick at the hover position.
	/// </summary>
	public void pushup(bool instant) {
		ControlHandler.throttleAmount = HOVER_POSITION;
	}
	
	public void reset() {
		ControlHandler.throttleAmount = 0f;
	}
}
