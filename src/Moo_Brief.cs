/// <summary>
/// Mission-briefing screen state; BriefReader hides itself until a brief has been shown.
/// </summary>
public class Moo_Brief {
	public static bool shownOneBrief = false;
}
