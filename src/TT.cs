using UnityEngine;

/// <summary>
/// Text helpers for the HUD and toasts: colour markup for TextMesh rich text, and distances.
/// </summary>
public class TT {
	
	public static string red(string s) {
		return "<color=red>" + s + "</color>";
	}
	
	public static string blue(string s) {
		return "<color=blue>" + s + "</color>";
	}
	
	/// <summary>
	/// Whole metres; the caller appends the unit.
	/// </summary>
	public static string formatDistance(float distance) {
		return Mathf.RoundToInt(distance).ToString();
	}
}
