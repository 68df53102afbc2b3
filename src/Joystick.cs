using UnityEngine;

/// <summary>
/// The on-screen joystick; ControlHandler publishes its state.
/// </summary>
public class Joystick : MonoBehaviour {
}
