/// <summary>
/// Global static storage.
/// </summary>
public class StaticBits {
	public static string moreGamesURL = string.Empty;
}
