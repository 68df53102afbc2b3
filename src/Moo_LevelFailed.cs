/// <summary>
/// Level-failed screen state: callers set the reason before LevelManager.LevelCrash shows it.
/// </summary>
public class Moo_LevelFailed {
	public static string reasonString = string.Empty;
}
