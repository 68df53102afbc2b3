// Analytics events and errors as the Google Analytics hit URLs IAS_Manager is handed, and the more-games link.
using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Each hit test redirects the console and compares the printed request lines with their
/// form-encoded fields. The link test instead runs frames through Engine.
/// </summary>
public class AnalyticsTests
{
	/// <summary>
	/// Prefix of every printed hit; the hit type follows t=.
	/// </summary>
	const string hit = "request: http://www.google-analytics.com/collect?v=1&ul=english&t=";
	/// <summary>
	/// Fields expected right after the hit type and before any hit-specific fields such as exd.
	/// </summary>
	const string app = "&sr=1280x720&an=com.example.game&tid=YOUR_GA_TRACKING_ID&aid=com.example.game&cid=&_u=.sB&av=1.0&_v=ma1b3";

	/// <summary>
	/// Console output is restored in finally even when the action throws, so later tests print to
	/// the real console again.
	/// </summary>
	static string printed(Action action)
	{
		TextWriter before = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		try {
			action();
		} finally {
			Console.SetOut(before);
		}
		return output.ToString();
	}

	/// <summary>
	/// Splitting on part gives one more piece than there are matches. For example, "a|b|c" split on
	/// "|" gives 3 pieces, which means 2 matches.
	/// </summary>
	static int count(string text, string part) { return text.Split(part).Length - 1; }

	[Fact]
	public void ARepeatedLevelAlsoLogsItsType()
	{
		// A stored levelMax of 7 makes the hoops start report a repeated level. Exactly two hits
		// are expected: the repeat and its type.
		PlayerPrefs.DeleteAll();
		PlayerPrefs.SetInt("levelMax", 7);
		string output = printed(() => {
			Play.Start("hoops");
			Play.Frames(1);
		});
		Assert.Contains("&ea=User+repeated+level%3A+7&", output);
		Assert.Contains("&ea=User+repeated+level+Type%3A+Hoops&", output);
		Assert.Equal(2, count(output, "request: "));
	}

	[Fact]
	public void ErrorIsSentAsAnExceptionHit()
	{
		// The true argument shows as exf=1, and the whole printed line, trailing newline included,
		// must match.
		string output = printed(() => new IAS_Analytics().LogError("Missing: level/5", true));
		Assert.Equal(hit + "exception" + app + "&exd=Missing%3A+level%2F5&exf=1&qt=2500&z=185" + Environment.NewLine, output);
	}

	[Fact]
	public void MoreGamesLinkCopiesItsUrlOnStartOnly()
	{
		// Engine and the static URL are cleared first because StaticBits keeps its value from
		// earlier tests.
		Engine.Clear();
		StaticBits.moreGamesURL = string.Empty;
		MoreGamesLink link = new GameObject("hud").AddComponent<MoreGamesLink>();
		link.moreGamesURL = "https://example.com/more";
		Engine.Frame();
		Assert.Equal("https://example.com/more", StaticBits.moreGamesURL);
		// A change made after the first frame must not reach StaticBits, so the copy happens on
		// Start rather than every frame.
		link.moreGamesURL = "https://example.com/other";
		Engine.Frame();
		Assert.Equal("https://example.com/more", StaticBits.moreGamesURL);
	}
}
