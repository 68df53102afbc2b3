using UnityEngine;

/// <summary>
/// The sky: the sun's light from night (0) to day (1).
/// </summary>
public class DayNightManager : MonoBehaviour {
	
	static DayNightManager self;
	
	public Light sun;
	
	void Awake() {
		self = this;
	}
	
	public static void setNormalised(float dayNight) {
		self.sun.intensity = dayNight;
	}
	
	public static void setNight() {
		setNormalised(0f);
	}
	
	public static void setDay() {
		setNormalised(1f);
	}
}
