using UnityEngine;

/// <summary>
/// The in-game HUD: the mission line and the radar, velocity and altimeter gauges.
/// </summary>
public class MooHud : MonoBehaviour {
	
	public static MooHud self;
	
	public GameObject radar_quad;
	public GameObject velo_quad;
	public GameObject altimeter_quad;
	public TextMesh missionText;
	
	void Awake() {
		self = this;
	}
	
	public static void setText(string text) {
		self.missionText.text = text;
	}
	
	public static void showGameStuff(bool show) {
		self.radar_quad.SetActive(show);
		self.velo_quad.SetActive(show);
		self.altimeter_quad.SetActive(show);
	}
}
