// The crash menu: the score, picking a level, replays and ads, the top menu; then the services.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CrashTests : Play
{
	static string CrashText => Find<TextMesh>("Crash Text").text;

	// Plays the level (its stored record given) for `seconds`, crashes with Escape and waits for
	// the menu to take input.
	static Crashed Crash(int level, float record, float seconds)
	{
		// Raises the stored progress to the level so its letter counts as open; a higher stored
		// progress is never lowered.
		if (PlayerPrefs.GetInt("Progress Int") < level) PlayerPrefs.SetInt("Progress Int", level);
		Level(level, record);
		// Turning off the barrier component keeps a barrier from ending the run before the Escape
		// crash.
		Barriers.enabled = false;
		// Setting the timer by hand makes the run last exactly `seconds`, which the menu then
		// compares with the record.
		TimerScript.lvlTimer = seconds;
		Key(KeyCode.Escape);
		// RunUntil checks for up to 300 frames here, and a menu that is not ready by then fails
		// the test.
		Assert.True(RunUntil(MenuReady, 5));
		return Find<Crashed>();
	}

	/// <summary>
	/// The menu counts as ready once the crash camera is active and its text is neither empty nor
	/// still starting with "%".
	/// </summary>
	static bool MenuReady() => Engine.Named("Crash Camera").activeSelf && CrashText != "" && !CrashText.StartsWith("%");

	/// <summary>
	/// The point is one the tests use as empty space on the menu; the extra frame lets the click be
	/// handled.
	/// </summary>
	static void ClickEmptySpace() { Engine.Click(640, 550); Engine.Frame(); }

	[Fact]
	public void ABetterRunIsStoredAndShownAsTheNewRecord()
	{
		Crash(1, 10, 12);
		Assert.Equal("new record 12:00", CrashText);
		Assert.Equal(12, PlayerPrefs.GetFloat("NewRecord1"));
	}

	/// <summary>
	/// With best 20 and a run of 12 the best stays and is shown in cyan; a run equal to the best
	/// (12 and 12) counts as a new record; on level 0 a run of 7.4 over a best of 5 is stored but
	/// shows "tap on black", while 8 shows the new record with a leading zero.
	/// </summary>
	[Theory]
	[InlineData(1, 20, 12, "time 12:00<color=cyan>/20:00</color>", 20)]
	[InlineData(1, 12, 12, "new record 12:00", 12)]
	[InlineData(0, 5, 7.4f, "tap on black", 7.4f)]
	[InlineData(0, 5, 8, "new record 08:00", 8)]
	public void TheRunIsKeptUnlessTheBestIsHigher(int level, float best, float run, string text, float stored)
	{
		Crash(level, best, run);
		Assert.Equal(text, CrashText);
		Assert.Equal(stored, PlayerPrefs.GetFloat("NewRecord" + level));
	}

	/// <summary>
	/// A best of 30.5 opens the next letter and exactly 30 does not, so the limit is strictly above
	/// 30; on level 0 the helper leaves progress at 0.
	/// </summary>
	[Theory]
	[InlineData(30.5f, 1)]
	[InlineData(30, 0)]
	public void ABestAboveThirtyUnlocksTheNextLetter(float best, int progress)
	{
		Crash(0, best, 5);
		Assert.Equal(progress, PlayerPrefs.GetInt("Progress Int"));
	}

	[Fact]
	public void PickingAnotherOpenLetterTwiceLoadsThatLevel()
	{
		// Marks the intro as seen so the Bridge scene goes straight on, which the short scene
		// waits below rely on.
		BridgeScriptNew.once = true;
		// Progress 2 opens letters 0 to 2, and the 40.05 record on level 0 shows as "best 40:05".
		PlayerPrefs.SetInt("Progress Int", 2);
		PlayerPrefs.SetFloat("NewRecord0", 40.05f);
		Crash(1, 20, 5);
		// Each pick clicks once, waits half a second for the side text and returns it.
		string Pick(string letter) { Click(letter); Run(0.5f); return CrashText; }
		// Level 1 is the crashed one, so it reads "current"; letter 2 is open with no record and
		// letter 3 lies above progress.
		Assert.Equal("^\ncurrent", Pick("Letter 1"));
		Assert.Equal("^\nbest 40:05", Pick("Letter 0"));
		Assert.Equal("^\nnew", Pick("Letter 2"));
		Assert.Equal("^\nlocked", Pick("Letter 3"));
		// A second click on the letter already picked launches it, setting the level index at
		// once; Bridge must load within three seconds and S01 within a further one.
		Pick("Letter 0");
		Click("Letter 0");
		Assert.Equal(0, TitleScript.levelIndex);
		Assert.True(RunUntil(() => Engine.loadedScene == "Bridge", 3));
		Assert.True(RunUntil(() => Engine.loadedScene == "S01", 1));
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void TheCurrentLetterOrEmptySpaceReplaysTheLevel(bool letter)
	{
		// Starting the countdown at 3 shows that each replay takes one off it.
		PlayerPrefs.SetInt("AD_int", 3);
		var menu = Crash(1, 20, 5);
		// A letter replay takes two clicks on the current letter, the first only selecting it.
		if (letter) { Click("Letter 1"); Run(0.5f); Click("Letter 1"); }
		else ClickEmptySpace();
		Assert.True(RunUntil(() => !menu.gameObject.activeSelf, 2));
		Assert.False(CarScript.dead);
		Assert.True(CameraScript.on);
		Assert.Equal(2, PlayerPrefs.GetInt("AD_int"));
		Run(0.5f);
		// Half a second after the replay the timer is counting again.
		Assert.True(TimerScript.lvlTimer > 0.4f);
	}

	[Fact]
	public void ReplaysCountDownToAnAdThatPausesTheMusic()
	{
		// The first replay brings the countdown from 1 to 0, so the second crash and replay asks
		// for an ad instead.
		PlayerPrefs.SetInt("AD_int", 1);
		var menu = Crash(1, 20, 5);
		ClickEmptySpace();
		Assert.True(RunUntil(() => !menu.gameObject.activeSelf, 2));
		Assert.Equal(0, PlayerPrefs.GetInt("AD_int"));
		Key(KeyCode.Escape);
		Assert.True(RunUntil(MenuReady, 5));
		ClickEmptySpace();
		Assert.Contains("Advertisement: an ad was asked for", log.ToString());
		Assert.False(Find<TimerScript>().a.isPlaying);
		// The ad restarts the countdown at 5 and pauses the music, and the menu is still shown a
		// second later rather than hidden as on a replay.
		Assert.Equal(5, PlayerPrefs.GetInt("AD_int"));
		Run(1);
		Assert.True(menu.gameObject.activeSelf);
	}

	[Fact]
	public void NoAdsStopsTheCountdown()
	{
		var menu = Crash(1, 20, 5);
		// Color division divides all four channels, so the gray icon (0.5, 0.5, 0.5, 1) becomes
		// (0.25, 0.25, 0.25, 0.5) once ads are turned off.
		Assert.Equal(Color.gray, menu.top_icons[2].color);
		Button("NO_ADS");
		Assert.Equal(-99, PlayerPrefs.GetInt("AD_int"));
		Assert.Equal(Color.gray / 2, menu.top_icons[2].color);
		ClickEmptySpace();
		Assert.True(RunUntil(() => !menu.gameObject.activeSelf, 2));
		// With the countdown at -99 a replay leaves it unchanged and no ad is logged.
		Assert.Equal(-99, PlayerPrefs.GetInt("AD_int"));
		Assert.DoesNotContain("Advertisement", log.ToString());
	}

	[Theory]
	[InlineData(3, true)]
	[InlineData(4, false)]
	public void IntroReplaysLevelsUpToThreeWithTheirTutorial(int level, bool tutorial)
	{
		// Level 3 leaves the menu and shows the fire tutorial, level 4 does neither within the
		// waits, and in both cases the chase camera is off.
		PlayerPrefs.SetInt("AD_int", 3);
		var menu = Crash(level, 20, 5);
		Button("Intro");
		Assert.Equal(tutorial, RunUntil(() => !menu.gameObject.activeSelf, 2));
		Assert.Equal(tutorial, RunUntil(() => Info.text == "press here\nto fire!", 1));
		Assert.False(CameraScript.on);
	}

	[Fact]
	public void TheMusicButtonShowsThePanelThenChangesTrack()
	{
		var menu = Crash(1, 20, 5);
		var timer = Find<TimerScript>();
		// The clip is kept so the test can tell that the first press only opens the music panel
		// and the second one advances.
		var clip = timer.a.clip;
		Button("Music");
		Run(0.5f);
		Assert.Equal("next", menu.top_labels[3].text);
		Assert.Equal(1, menu.music_cg.alpha);
		Assert.Equal(clip, timer.a.clip);
		Button("Music");
		// The next track wraps around: with three clips and the current one at index 2, (2 + 1) %
		// 3 gives 0.
		int next = (System.Array.IndexOf(timer.sounds, clip) + 1) % timer.sounds.Length;
		Assert.Equal(timer.sounds[next], timer.a.clip);
		Assert.Equal(timer.track_name[next], timer.music_text.text);
	}

	[Fact]
	public void TheLeaderboardShowsTheSelectedLevelsBoard()
	{
		Crash(1, 20, 5);
		// Picking the letter first makes the leaderboard name follow the selected level, here
		// "level1".
		Click("Letter 1");
		Run(0.5f);
		Button("Leaderboard");
		Assert.Contains("Social: show leaderboard level1", log.ToString());
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void EscapeOrMainMenuGoesBackToTheTitle(bool escape)
	{
		// Escape and the Main_Menu button both set the level index to -1; with the intro marked
		// seen, Bridge then passes straight on to Title.
		BridgeScriptNew.once = true;
		Crash(1, 20, 5);
		if (escape) Key(KeyCode.Escape); else Button("Main_Menu");
		Assert.Equal(-1, TitleScript.levelIndex);
		Assert.True(RunUntil(() => Engine.loadedScene == "Title", 3));
	}

	[Fact]
	public void EachServiceMessageReachesTheGamesScriptAndItsService()
	{
		PlayerPrefs.SetFloat("NewRecord0", 40);
		PlayerPrefs.SetInt("Progress Int", 1);
		// The constructor signed the player out and cleared the seen flag, so loading Bridge runs
		// the full intro, including sign-in, before Title appears.
		Load("Bridge");
		Assert.True(RunUntil(() => Engine.loadedScene == "Title"));
		// The wait gives the title intro time to finish before a letter is clicked, as the Title
		// helper in the menu tests also does.
		Run(2.5f);
		Click("Letter 0");
		Run(0.5f);
		// A white entry shows the player is signed in; the test below sees it gray without
		// sign-in.
		Assert.Equal(Color.white, Find<Image>("Leaderboard").color);
		Button("Leaderboard");
		Click("Letter 0");
		Assert.True(RunUntil(() => Engine.loadedScene == "S01", 5));
		// Zeroing the countdown once S01 is loaded makes the first replay ask for an ad, so every
		// service appears in one run.
		PlayerPrefs.SetInt("AD_int", 0);
		Engine.Frame();
		Key(KeyCode.Escape);
		Assert.True(RunUntil(MenuReady, 5));
		ClickEmptySpace();
		var said = log.ToString();
		// The stored record of 40 is reported as a score of 4000.
		foreach (var line in new[] { "Social: signed in the local player", "Social: report score 4000 to level0", "Social: show leaderboard level0",
			"Analytics: Level_Unlocked level=0", "Advertisement: an ad was asked for" })
			Assert.Contains(line, said);
		// Nothing may be written to the error stream anywhere along the path.
		Assert.Equal("", errors.ToString());
	}

	[Fact]
	public void WithoutSignInTheLeaderboardEntryIsDimmedAndScoresAreRefused()
	{
		PlayerPrefs.SetFloat("NewRecord0", 40);
		PlayerPrefs.SetInt("Progress Int", 1);
		// Title is loaded without Bridge, so the player stays signed out after the constructor.
		Load("Title");
		Run(2.5f);
		Click("Letter 0");
		Run(0.5f);
		Assert.Equal(Color.gray, Find<Image>("Leaderboard").color);
		Assert.Contains("Social: score 4000 to level0 refused, not signed in", log.ToString());
	}
}
