using UnityEngine;

/// <summary>
/// The loaded level's key points, children of the scene's "airport" object, and the chosen skin.
/// A level without wind has no wind point.
/// </summary>
public class AirportManager {
	
	public static GameObject currentStartPoint;
	public static GameObject currentMidPoint;
	public static GameObject currentEndPoint;
	public static GameObject currentWindPoint;
	public static int selectedAirplaneId = 0;
	
	public static void findPoints() {
		GameObject airport = GameObject.Find("airport");
		currentStartPoint = findPoint(airport, "start_point");
		currentMidPoint = findPoint(airport, "mid_point");
		currentEndPoint = findPoint(airport, "end_point");
		currentWindPoint = findPoint(airport, "wind_point");
	}
	
	static GameObject findPoint(GameObject airport, string pointName) {
		if (airport == null) { return null; }
		Transform point = airport.transform.FindChild(pointName);
		return point != null ? point.gameObject : null;
	}
}
