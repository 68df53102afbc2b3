using UnityEngine;

/// <summary>
/// The instruction banner, with an optional icon. A timed flash with no text is a pause while the
/// camera is cut to a point of interest; the missions hold their countdowns while isBusy.
/// </summary>
public class Instructor : MonoBehaviour {
	
	public const int BASE_FRAMES = 60;
	public const int FRAMES_PER_LETTER = 2;
	
	static Instructor self;
	public static bool isBusy = false;
	/// <summary>
	/// Fixed steps left on a timed flash; -1 while an indefinite one shows or nothing does.
	/// </summary>
	static int framesLeft = -1;
	
	public TextMesh instructionText;
	public TextMesh iconText;
	
	void Awake() {
		self = this;
		isBusy = false;
		framesLeft = -1;
	}
	
	/// <summary>
	/// Shows the text for that many fixed steps; without a count the time grows with the text.
	/// </summary>
	public static void flashTimed(string text, int frames = -1, string icon = "") {
		if (frames < 0) {
			frames = BASE_FRAMES + text.Length * FRAMES_PER_LETTER;
		}
		show(text, icon);
		framesLeft = frames;
	}
	
	public static void flashIndefinite(string text, string icon) {
		show(text, icon);
		framesLeft = -1;
	}
	
	public static void flash(string text, string icon, bool timed) {
		flashIndefinite(text, icon);
	}
	
	public static void hideAllInstruction() {
		isBusy = false;
		framesLeft = -1;
		self.instructionText.text = string.Empty;
		self.iconText.text = string.Empty;
	}
	
	static void show(string text, string icon) {
		isBusy = true;
		self.instructionText.text = text;
		self.iconText.text = icon;
	}
	
	void FixedUpdate() {
		if (framesLeft > 0) {
			framesLeft--;
			if (framesLeft == 0) {
				hideAllInstruction();
			}
		}
	}
}
