/// <summary>
/// Logs one analytics event per call, handed to IAS_Analytics as the event's action.
/// </summary>
public class GoogleAnalytics {
	
	public const string category = "Game";
	static IAS_Analytics analytics;
	
	public static void LogEvent(string eventText) {
		if (analytics == null) {
			analytics = new IAS_Analytics();
		}
		analytics.LogEvent(category, eventText);
	}
}
