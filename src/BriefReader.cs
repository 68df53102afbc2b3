/*
 * Shows a level's mission brief with a typewriter effect. setValuesForLevel picks the level's
 * entry from a flat table, then each fixed step reveals one more character of the title and the
 * content on their MooSubText blocks. The static methods work through the self instance, so a
 * BriefReader must have awakened first. If Moo_Brief.shownOneBrief is false, the object switches
 * itself off instead of typing.
 */
using UnityEngine;

public class BriefReader : MonoBehaviour {
	
	public MooSubText titleFont;
	public MooSubText contentFont;
	
	/// <summary>
	/// Entries come in threes per level index: a short code string copied to forrestPancackes, then
	/// the title, then the content text.
	/// </summary>
	private string[] stringSources = new string[]{
		"0",
		"0000: Empty",
		"Nothing to see here.",
		
		"5","01: Tutorial:",
		"It's time you learned how to fly a chinook!",
		
		"5", "02: Passenger Pickup",
		"Congratulations, your first transport mission!\n Land at the marked area and pick up the soldiers.",
		
		
		"5",
		"03: Missiles?",
		"Okay, this is your last training flight, keep your eyes peeled for a little surprise!",
		
		
		"5",
		"04: Missing Inventory",
		"The jeep over on that island is out of radio communication, you'll have to retrieve it the hard way!\n\nThat driver will be getting a stern talking-to.",
		
		"5",
		"05: Windy Parachuting",
		"It gets pretty windy round these parts at times, but the parachute training must go on!",
		
		"4",
		"06: Precision Flying",
		"Some of the new recruits are a little nervous about flying.\n I think you should show them your skills!",
		
		"1",
		"07: Smugglers",
		"We've caught wind of a gang posing in uniform to smuggle merchandaise.\n Destroy the mechandaise and we'll deal with the rest!",
		
		"2",
		"08: Wreckin' Ball",
		"We've found those smuggler's vehicles. Time to do some damage.",
		
		
		"3",
		"09: Windy Rescue",
		"Remember those parachuters who didn't mind the wind? You'll have to winch them to safety.",
		
		
		"4",
		"10: Freeplay Challenge",
		"Finish this mission and you can have some free time with the chopper!\n Good luck, soldier!",
		
		"4",
		"11: I can't even...",
		"I have no idea how, but the new recruits have managed to lose a pair of jeeps in a volcano crater...You know the score.",
		
		"2",
		"12: Smugglers #2",
		"You up for a little more smuggler bustin'? Arm your missiles and get to work!",
		
		"2",
		"13: Stranded.",
		"Some of our best guys have been stranded by strong headwinds. Give them a lift to the carrier.",
		
		
		"2",
		"14: High Waters",
		"Get our guys to safety before the high waters flood the island!\n Look around carefully!",
		
		
		"4",
		"15: Change of Tactics",
		"The smuggers have taken a jeep, obviously we can't nuke it. Find something to block the road then take it back!",
		
		
		"2",
		"16: Revenge",
		"What do we do with smugglers? Revenge!",
		
		"4",
		"17: Windy Maneuvers",
		"I'm not sure why they can't get a boat accross, but guess who's playing ferryman.",
		
		"2",
		"18: Windy Maneuvers #2",
		"There's another high tide coming, this time you'll have to rescue our guys in the wind.",
		
		"2",
		"19: Blocked Bridges",
		"The enemy has done their best to disrupt the convoy; clear their paths before there's an accident.",
		
		"5",
		"20: Final Challenge",
		"It's dark, it's windy, it's raining and your engines are busted, but you can do it!",
		
		
		"0","21: ","    ",
		"0","22: ","    ",
		"0","23: ","    ",
		"0","24: ","    ",
		"0","25: ","    ",
		"0","26: ","    ",
		"0","27: ","    ",
		"0","28: ","    ",
		"0","29: ","    ",
		"0","30: ","    ",
		
		"0","31: Coming Soon!","...",
		"0","32: Coming Soon!","...",
		"0","33: Coming Soon!","...",
		"0","34: Coming Soon!","...",
		"0","35: Coming Soon!","...",
		"0","36: Coming Soon!","...",
		"0","37: Coming Soon!","...",
		"0","38: Coming Soon!","...",
		"0","39: Coming Soon!","...",
		"0","40: Coming Soon!","...",
		
		"0","Bonus: Freeplay!","Just have some fun getting to grips with the chopper!",
		"0","Bonus: Freeplay!","Fancy a drive? Have some fun in the jeep!",
	};
	
	public string titleString = "example title";
	public string contentString = "example content";
	
	/// <summary>
	/// The working strings hold the partial text shown so far and are rebuilt from scratch on each
	/// step.
	/// </summary>
	[HideInInspector]
	private string titleWorking = string.Empty;
	[HideInInspector]
	private string contentWorking = string.Empty;
	
	/// <summary>
	/// Public static copy of the first string of the current level's triple; this class only writes
	/// it.
	/// </summary>
	public static string forrestPancackes = "0";
	
		/// <summary>
		/// Zeroing the counters makes FixedUpdate retype both strings from their first character.
		/// </summary>
		public static void reset () {
			self.frameCount = 0;
			self.contentCount = 0;
			self.titleCount = 0;
		}
	
	public static void setValuesForLevel(int i) {
		
		reset();
		
		// For i = 2 this reads indices 6, 7 and 8: "5", "02: Passenger Pickup" and its content
		// line. An i whose triple runs past the end of the array throws IndexOutOfRangeException.
		forrestPancackes = self.stringSources[i*3];
		
		self.titleString = string.Empty + self.stringSources[(i*3) + 1];
		self.contentString = string.Empty + self.stringSources[(i*3) + 2];
		
	}
	
	private int titleCount = 0;
	private int contentCount = 0;
	
	private int frameCount = 0;
	
	public static BriefReader self;
	
	void FixedUpdate () {
		if (!Moo_Brief.shownOneBrief) {
			// Disabling the object stops FixedUpdate and Update until something activates it
			// again.
			gameObject.SetActive(false);
			return;
		}

		// Rebuilds the visible title from its first titleCount characters on each step, so a
		// 20-character title finishes in 20 fixed steps; once the count reaches the length, the
		// text is left as it is.
		if (titleCount < titleString.Length) {
			titleCount ++;
			titleWorking = string.Empty;
			for (int q = 0; q < titleCount; q++) {
				titleWorking += titleString.ToCharArray()[q];
			}
			
			titleFont.text = titleWorking;
		}
		if (contentCount < contentString.Length) {
			contentCount ++;
			contentWorking = string.Empty;
			for (int q = 0; q < contentCount; q++) {
				contentWorking += contentString.ToCharArray()[q];
			}
			
			contentFont.text = contentWorking;
			
			// The typewriter clip plays only on even frameCount values, so at most every other
			// step while content is still typing; the title alone makes no sound.
			if (frameCount % 2 == 0) {
				SoundHandler.playClip(SoundHandler.self.clip_typewriter, true, 1f);
			}
		}
		if (ignoreEscapeCount > -1) {
			ignoreEscapeCount --;
		}
		frameCount ++;
	}
	
	/// <summary>
	/// For objects active when the scene loads, Awake runs before any Start, so self is set before
	/// other scripts' Start methods can call setValuesForLevel; Start assigns it again.
	/// </summary>
	void Awake() {
		self = this;
	}
	
	void Start() {
		
		self = this;
	}
	
	int ignoreEscapeCount = -1;
	void Update() {
		// Checked on every rendered frame, whether or not the brief is still typing.
		Persistent.checkEscapeKeyForExitScreen();
	}
	
	void FormatString (string text, MooSubText block, MooSubText block2) {
		
		
		string[] wordsInText = text.Split(" "[0]);
		
		
		string resultstring = string.Empty;
		
		float maxLineTarget = 28f;
		
		for (int q =0; q < wordsInText.Length; q++) {
			
			string s = wordsInText[q].Trim();
			
				if (q ==0) {
				resultstring = wordsInText[0];
				block.text = resultstring;
				}
				if (q > 0) {
				resultstring = resultstring + " " + s;
				block.text = resultstring;
				}
			
			if (block.renderer.bounds.size.x > maxLineTarget) {
				
				resultstring = resultstring.Substring(0, resultstring.Length - s.Length);
				resultstring = resultstring + "\n" + s;
				block.text = resultstring;
			}
		}
		
		if (block2 != null) {
			block2.text = block.text;
		}
	}
}
