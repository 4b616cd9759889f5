/*
 * Plays levels to their end through scripted input and checks the winner and loser windows, the
 * map's locks and stars, the records table and file, and achievements. AtMap picks a game mode and
 * turns on cheats with F4; Play or PlayL03 load a level and pass Briefing. Then F1, F2 or F3 win
 * with one, two or three stars, and waiting out the limit loses. What is saved under the session's
 * home is read back from the records file and after restarts.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class EndOfLevelTests
{
	const string Win = "UI_windows/windowWinner/window/";
	const string Lose = "UI_windows/windowLooser/window/content/";
	const string Buttons = "Map/Screen/back/Buttons/";

	// The map in a game mode (mode1: no timer, mode2: the timer at 1x, mode3: the shorter limit at 1.15x); F4 = cheats.
	static Session AtMap(string mode)
	{
		var s = Session.AtMenu();
		s.Do("click Menu/back/buttons/btn_Play\nwait 1\nclick UI_windows/windowMode/window/content/" + mode + "\nclick UI_windows/windowMode/window/footer/button_ok\nwait 3\nkey F4");
		return s;
	}

	// The map's selected level (Play), past its pictures (L01), the briefing, the pause overlay and its start scene.
	static void Play(Session s)
	{
		s.Do("click Map/Screen/buttons/btnPlay\nwait 8\nclick Cinematic/back/btnSkip\nwait 10");
		Briefing(s);
	}

	// A level without a tutorial (a hint halts the clock until it is clicked), opened with the cheat mode.
	static void PlayL03(Session s)
	{
		s.Do("click " + Buttons + "L03\nclick " + Buttons + "L03\nwait 8");
		Briefing(s);
	}

	static void Briefing(Session s)
	{
		s.Do("click UI_windows/windowBriffing/window/footer/button\nwait 2\nclick UI/root/pause/collider\nwait 3\nclick UI/root/cinema_skip/btn\nwait 3");
	}

	static bool Shown(string path) { return Session.At(path).activeSelf; }

	/// <summary>
	/// Raw text of the records file under the session's home, to check what was saved.
	/// </summary>
	static string RecordsXml(Session s) { return File.ReadAllText(Path.Combine(s.Home, ".config") + "\\8floor\\ElvenLegend2\\records.xml"); }

	static string Mesh(Transform row, string child) { return ((tk2dTextMesh)row.Find(child).GetComponent(typeof(tk2dTextMesh))).text; }

	// The records table's rows, top down: "name:points".
	static string[] Records()
	{
		// Rows follow UserList's child transforms in hierarchy order, so the array's order is the
		// table's.
		return Session.At("UI_windows/windowTableOfRecords/window/content/UserList").transform.Cast<Transform>()
			.Select(r => Mesh(r, "text") + ":" + Mesh(r, "count")).ToArray();
	}

	[Fact]
	public void AWinCountsTheScoreOkUnlocksTheNextLevelAndTheScoreReachesTheRecords()
	{
		var s = AtMap("mode2");
		Play(s);
		// F2 wins with two stars; the further 4 seconds let the winner window finish counting its
		// score.
		s.Do("key F2\nwait 0.3");
		Assert.True(Session.Open("windowWinner"));
		Assert.True(Session.Playing("winer"));
		s.Do("wait 4");
		// L01 has 9 resource nodes left: 9 x 20 points, and two stars: 250
		Assert.Equal("Очки: 430", Session.Text(Win + "header/score"));
		Assert.Equal("Ресурсы: 9", Session.Text(Win + "content/Resources/stat1"));
		Assert.Equal("Очки: 180", Session.Text(Win + "content/Resources/stat1/all"));
		Assert.Equal("Звёзды: 2", Session.Text(Win + "content/Resources/stat2"));
		Assert.Equal("Очки: 250", Session.Text(Win + "content/Resources/stat2/all"));
		Assert.True(Shown(Win + "content/Stars/star_fly_2"));
		Assert.False(Shown(Win + "content/Stars/star_fly_3"));

		s.Do("click " + Win + "footer/button_ok\nwait 3");
		Assert.False(Session.Open("windowWinner"));
		Assert.True(Shown("Map/Screen"));
		// OK returns to the map with L02 unlocked and selected, L03 still locked, and L01 showing
		// two stars and, on hover, its record.
		Assert.False(Shown(Buttons + "L02/lock"));
		Assert.True(Shown(Buttons + "L03/lock"));
		Assert.Equal("L02", MapController.instance.selectedLevel);
		Assert.True(Shown(Buttons + "L01/stars/2/on"));
		Assert.False(Shown(Buttons + "L01/stars/3/on"));
		s.Do("hover " + Buttons + "L01");
		Assert.Contains("Рекорд: 430", Session.Text("Map/Screen/back/locationInfo_panel/back/text"));

		// out ends the hover; the records table lists its preset entries, then the player's 430 at
		// the bottom, and the file holds the same score.
		s.Do("out\nclick Map/Screen/buttons/btnMenu\nwait 3\nclick Menu/back/buttons/btn_hiscores\nwait 1");
		Assert.True(Session.Open("windowTableOfRecords"));
		Assert.Equal(new[] { "ANDREW:84534444", "KIRKLAND:9483004", "MARK:7983735", "BELLA:989431", "FREDDY:97735", "MARY:71369", "JESSICA:66346", "Bob:430" }, Records());
		Assert.Contains("<player name=\"Bob\" score=\"430\">", RecordsXml(s));
	}

	[Fact]
	public void ReplayStartsTheLevelAgainAndAPoorerWinKeepsTheBestStarsAndScore()
	{
		var s = AtMap("mode2");
		Play(s);
		// F3 wins with three stars; replay reopens L01's briefing with clock and score back at 0.
		s.Do("key F3\nwait 4\nclick " + Win + "footer/button_replay\nwait 8");
		Assert.False(Session.Open("windowWinner"));
		Assert.True(Session.Open("windowBriffing"));
		Assert.Equal("L01", LevelController.instance.LevelName);
		Assert.Equal(0, LevelController.instance.LevelTime);
		Assert.Equal("0", Session.Text("UI/root/resources_panel/score"));

		Briefing(s);
		// A poorer, one-star win via F1 leaves L01's three stars and 580 points in place.
		s.Do("key F1\nwait 4");
		Assert.Equal(1, windowWinner.instance.stars);
		s.Do("click " + Win + "footer/button_ok\nwait 3");
		Assert.Equal(3, MapController.instance.Locations[0].stars);
		Assert.Equal(580, MapController.instance.Locations[0].score);
		Assert.True(Shown(Buttons + "L01/stars/3/on"));
		Assert.Contains("<player name=\"Bob\" score=\"860\">", RecordsXml(s));   // the records add up every point: 580 + 280
	}

	[Fact]
	public void InModeOneAWinHasNoStarsAndStillUnlocksTheNextLevel()
	{
		var s = AtMap("mode1");
		Play(s);
		s.Do("key F3\nwait 4");
		// Mode 1 gives no stars, yet the score is 180 x 1.2 = 216 and L02 still unlocks; L01's
		// first star stays off.
		Assert.Equal(0, windowWinner.instance.stars);
		Assert.Equal("Звёзды: 0", Session.Text(Win + "content/Resources/stat2"));
		Assert.Equal("Очки: 216", Session.Text(Win + "header/score"));   // the resources' 180 points, x1.2 off mode 2
		s.Do("click " + Win + "footer/button_ok\nwait 3");
		Assert.False(Shown(Buttons + "L02/lock"));
		Assert.False(Shown(Buttons + "L01/stars/1/on"));
	}

	// Mode 3: L03's limit of 400 s runs at 1.15x, out after about 350 s.
	[Fact]
	public void WhenTheTimeRunsOutTheLooserOpensAndRestartStartsTheLevelAgain()
	{
		var s = AtMap("mode3");
		PlayL03(s);
		// The limit ends after about 400 / 1.15 = 348 seconds, so at 330 the level still runs and
		// by 360 the looser window is open.
		s.Do("wait 330");
		Assert.False(Session.Open("windowLooser"));
		s.Do("wait 30");
		Assert.True(Session.Open("windowLooser"));
		// The clock stops exactly at the limit, and the loss still writes the player to the
		// records file.
		Assert.Equal(LevelController.instance.LevelTimeLimit, LevelController.instance.LevelTime);
		Assert.Contains("<player name=\"Bob\"", RecordsXml(s));

		// Restart reopens L03's briefing with the clock at 0; once past it, the clock runs again.
		s.Do("click " + Lose + "button_restart\nwait 8");
		Assert.False(Session.Open("windowLooser"));
		Assert.True(Session.Open("windowBriffing"));
		Assert.Equal("L03", LevelController.instance.LevelName);
		Assert.Equal(0, LevelController.instance.LevelTime);
		Briefing(s);
		s.Do("wait 10");
		Assert.True(LevelController.instance.LevelTime > 10);
	}

	[Fact]
	public void AfterALossMapAndMenuLeaveTheLevelWithTheNextStillLocked()
	{
		var s = AtMap("mode3");
		PlayL03(s);
		// 360 seconds is past the 348-second limit, so each wait ends in a loss; Map keeps L04
		// locked, and Menu hides both map and level.
		s.Do("wait 360\nclick " + Lose + "button_map\nwait 3");
		Assert.False(Session.Open("windowLooser"));
		Assert.True(Shown("Map/Screen"));
		Assert.False(Shown("Level"));
		Assert.True(Shown(Buttons + "L04/lock"));

		PlayL03(s);
		s.Do("wait 360\nclick " + Lose + "button_menu\nwait 3");
		Assert.False(Session.Open("windowLooser"));
		Assert.True(Shown("Menu"));
		Assert.False(Shown("Map/Screen"));
		Assert.False(Shown("Level"));
	}

	// Winner: every level (L01..L40) won; Excellence: each with three stars. Both come with the last win.
	[Fact]
	public void WinningEveryLevelWithThreeStarsUnlocksAchievementsKeptForThePlayerAfterARestart()
	{
		var s = AtMap("mode2");
		// After each of the first 39 wins OK closes the winner window; the 40th stays open so its
		// achievement banner can be read.
		for (int n = 1; n <= 40; n++)
		{
			Play(s);
			s.Do("key F3\nwait 0.5");
			if (n == 39) Assert.Equal("", Session.Text("UI/root/uianim/root/achievement/info/achievement_name"));
			if (n < 40) s.Do("wait 3\nclick " + Win + "footer/button_ok\nwait 3");
		}
		Assert.Equal("Отличник", Session.Text("UI/root/uianim/root/achievement/info/achievement_name"));
		Assert.True(Session.Playing("achievement"));
		// Closing the last winner window leads through the skipped closing scene to the menu, with
		// both achievements written at level 1.
		s.Do("wait 5\nclick " + Win + "footer/button_ok\nwait 3\nclick Cinematic/back/btnSkip\nwait 4");	// the Outro, then the menu
		Assert.Contains("<Winner level=\"1\" />", RecordsXml(s));
		Assert.Contains("<Excellence level=\"1\" />", RecordsXml(s));

		// After the restart the same player is active with both achievements, while a newly added
		// and selected profile has Winner at 0, so achievements are kept per player.
		s = s.Restart();
		s.Do("wait 9\nclick Intro/btn\nwait 3");
		Assert.Equal("Bob", Players.instance.ActiveUser.name);
		Assert.Equal(1, Achievements.instance.GetAchievementLevel("Winner"));
		Assert.Equal(1, Achievements.instance.GetAchievementLevel("Excellence"));
		s.Do("click Menu/back/buttons/btn_achivments\nwait 1");
		Assert.True(Session.Open("windowAchivments"));

		s.Do("click UI_windows/windowAchivments/window/footer/button_ok\nwait 1\nclick Menu/back/player/change\nwait 1");
		s.Do("click UI_windows/windowProfiles/window/footer/button_add\nwait 1\ntype Ann\nkey Return\nwait 1\nclick UI_windows/windowProfiles/window/footer/button_select\nwait 1");
		Assert.Equal(0, Achievements.instance.GetAchievementLevel("Winner"));
	}
}
