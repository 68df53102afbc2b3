using UnityEngine;

/// <summary>
/// The input layer: publishes the throttle, stick and button state as statics and holds the
/// on-screen controls. With no touch screen the keyboard is read in the same terms: W/S throttle,
/// arrows joystick, A/D rotate, LeftControl brake, Space fire.
/// </summary>
public class ControlHandler : MonoBehaviour {
	
	public static ControlHandler self;
	
	public ThrottleStick throttleStick;
	public Joystick joystick;
	public GameObject btn_fire;
	public GameObject btnRotLeft;
	public GameObject btnRotRight;
	public GameObject btnRotLeft2;
	public GameObject btnRotRight2;
	
	public static float throttleAmount = 0f;
	public static float horzAmount = 0f;
	public static float vertAmount = 0f;
	public static float osPlaneAmount = 0f;
	
	public static bool throttleDown = false;
	public static bool brakeDown = false;
	public static bool upDown = false;
	public static bool downDown = false;
	public static bool leftDown = false;
	public static bool rightDown = false;
	public static bool rotLeftDown = false;
	public static bool rotRightDown = false;
	
	// This machine has neither an accelerometer nor the aeroplane mode.
	public static bool tilt_enabled = false;
	public static bool osplane_enabled = false;
	public static bool gear_forwards = true;
	
	static bool launchPushed = false;
	
	void Awake() {
		self = this;
		throttleAmount = 0f;
	}
	
	/// <summary>
	/// Read once a frame; the next fixed step sees it.
	/// </summary>
	void Update() {
		bool throttleUp = Input.GetKey(KeyCode.W);
		bool throttleLow = Input.GetKey(KeyCode.S);
		if (throttleUp) {
			throttleAmount = Mathf.Clamp(throttleAmount + Time.deltaTime, 0f, 1f);
		}
		if (throttleLow) {
			throttleAmount = Mathf.Clamp(throttleAmount - Time.deltaTime, 0f, 1f);
		}
		throttleDown = throttleUp || throttleLow;
		
		upDown = Input.GetKey(KeyCode.UpArrow);
		downDown = Input.GetKey(KeyCode.DownArrow);
		leftDown = Input.GetKey(KeyCode.LeftArrow);
		rightDown = Input.GetKey(KeyCode.RightArrow);
		vertAmount = (upDown || downDown) ? 1f : 0f;
		horzAmount = (leftDown || rightDown) ? 1f : 0f;
		
		rotLeftDown = Input.GetKey(KeyCode.A);
		rotRightDown = Input.GetKey(KeyCode.D);
		brakeDown = Input.GetKey(KeyCode.LeftControl);
		launchPushed = Input.GetKeyDown(KeyCode.Space);
	}
	
	public static bool launchButtonPushed() {
		return launchPushed;
	}
	
	/// <summary>
	/// Centres the joystick until the next read.
	/// </summary>
	public static void resetJoysticks() {
		horzAmount = 0f;
		vertAmount = 0f;
		upDown = false;
		downDown = false;
		leftDown = false;
		rightDown = false;
	}
	
	public static void setForward(bool forward) {
		gear_forwards = forward;
	}
	
	public static void hideControls(bool hide) {
		showAll(false);
	}
	
	public static void showControls(bool show) {
		showAll(true);
	}
	
	/// <summary>
	/// Shows just the one control the player is being taught.
	/// </summary>
	public static void subSet(Component control, bool show) {
		showAll(false);
		control.gameObject.SetActive(true);
	}
	
	static void showAll(bool show) {
		self.throttleStick.gameObject.SetActive(show);
		self.joystick.gameObject.SetActive(show);
		self.btn_fire.SetActive(show);
		self.btnRotLeft.SetActive(show);
		self.btnRotRight.SetActive(show);
		self.btnRotLeft2.SetActive(show);
		self.btnRotRight2.SetActive(show);
	}
}
