using UnityEngine;

/// <summary>
/// App-wide object: the toast line, the exit screen on Escape, the editor flag, assist mode, the
/// crash-reason code and a shared physic material.
/// </summary>
public class Persistent : MonoBehaviour {
	
	public const int CRASH_REASON_OOB = 1;
	public const int TOAST_FRAMES = 150;
	
	public static Persistent self;
	public static bool frustration = false;
	public static int crash_reason = 0;
	
	public static bool inEditor {
		get { return Application.isEditor; }
	}
	
	public PhysicMaterial mat_notslippy;
	public TextMesh toastText;
	public TextMesh exitText;
	
	static int toastTimer = -1;
	static bool showingExit = false;
	static int lastEscapeCheckFrame = -1;
	
	void Awake() {
		self = this;
		toastTimer = -1;
		showingExit = false;
	}
	
	/// <summary>
	/// Shows the text for a few seconds or until the next toast; an empty text clears the line.
	/// </summary>
	public static void Toast(string message) {
		if (self == null) { return; }
		self.toastText.text = message;
		toastTimer = TOAST_FRAMES;
	}
	
	void Update() {
		if (toastTimer > -1) {
			toastTimer--;
			if (toastTimer == -1) {
				toastText.text = string.Empty;
			}
		}
	}
	
	/// <summary>
	/// Escape pauses and asks "Exit?"; then Return resumes and Escape quits. Several objects call
	/// this every frame, so it acts at most once a frame.
	/// </summary>
	public static void checkEscapeKeyForExitScreen() {
		if (lastEscapeCheckFrame == Time.frameCount) { return; }
		lastEscapeCheckFrame = Time.frameCount;
		
		if (!showingExit) {
			if (Input.GetKeyDown(KeyCode.Escape)) {
				showingExit = true;
				Motorcycle_Controller.pause();
				self.exitText.text = "Exit?";
			}
		} else if (Input.GetKeyDown(KeyCode.Return)) {
			showingExit = false;
			Motorcycle_Controller.unpause();
			self.exitText.text = string.Empty;
		} else if (Input.GetKeyDown(KeyCode.Escape)) {
			Application.Quit();
		}
	}
}
