/*
 * Drives the main menu, the in-game menu, help, exit and the cheat keys through scripted input,
 * then checks the windows, the clock and what was saved or opened. The helpers chain: AtMap clicks
 * Play and takes mode 2 in the mode window, and InLevel builds on it to reach a running L01 past
 * its cinematic, briefing, pause overlay and starting dialogue. Session.Open tests a window by its
 * name, while Shown reads the activeSelf of a scene path.
 */
using UnityEngine;
using UnityEngine.Host;
using Xunit;

public class MenuTests
{
	const string Igm = "UI_windows/windowInGameMenu/window/content/";
	const string Help = "UI_windows/windowHelp/window/";
	const string AreYou = "UI_windows/windowAreYou/window/footer/";
	const string Res = "UI/root/resources_panel/back/";

	// The map in mode 2 (the timer and the stars count).
	static Session AtMap(Session s)
	{
		// On a fresh save the first Play asks for the mode; mode2 is the one with the timer and
		// stars.
		s.Do("click Menu/back/buttons/btn_Play\nwait 1\nclick UI_windows/windowMode/window/content/mode2\nclick UI_windows/windowMode/window/footer/button_ok\nwait 3");
		return s;
	}

	// L01 past its pictures, the briefing, the pause overlay and the starting dialogue: the clock runs.
	static Session InLevel()
	{
		var s = AtMap(Session.AtMenu());
		// The first click selects L01 and the second opens it; the cinematic is skipped and 10 s
		// bring up the briefing.
		s.Do("click Map/Screen/back/Buttons/L01\nwait 1\nclick Map/Screen/back/Buttons/L01\nwait 5\nclick Cinematic/back/btnSkip\nwait 10");
		// cinema_skip skips the starting dialogue, so the clock is running when the helper
		// returns.
		s.Do("click UI_windows/windowBriffing/window/footer/button\nwait 2\nclick UI/root/pause/collider\nwait 3\nclick UI/root/cinema_skip/btn\nwait 3");
		return s;
	}

	static bool Shown(string path) { return Session.At(path).activeSelf; }

	[Fact]
	public void ThePauseButtonOpensTheInGameMenuAndStopsTheClockUntilResume()
	{
		var s = InLevel();
		s.Do("click UI/root/resources_panel/btnPause\nwait 1");
		Assert.True(Session.Open("windowInGameMenu"));
		// The in-game menu pauses through Time.timeScale 0, so LevelTime stays put over the 3 s.
		Assert.Equal(0f, Time.timeScale);
		float time = LevelController.instance.LevelTime;
		s.Do("wait 3");
		Assert.Equal(time, LevelController.instance.LevelTime);

		// The records and options windows keep the pause: on the way back the time is still
		// unchanged.
		s.Do("click " + Igm + "button_records\nwait 1");
		Assert.True(Session.Open("windowTableOfRecords"));
		Assert.Equal("ANDREW", Session.Text("UI_windows/windowTableOfRecords/window/content/UserList/Rec(Clone)#0/text"));
		s.Do("click UI_windows/windowTableOfRecords/window/footer/button_ok\nwait 1\nclick " + Igm + "button_options\nwait 1");
		Assert.True(Session.Open("windowOptions"));
		s.Do("click UI_windows/windowOptions/window/footer/buttonCancel\nwait 1");
		Assert.True(Session.Open("windowInGameMenu"));
		Assert.Equal(time, LevelController.instance.LevelTime);

		s.Do("click " + Igm + "button_resume\nwait 3");
		Assert.False(Session.Open("windowInGameMenu"));
		Assert.Equal(1f, Time.timeScale);
		// Resuming restores timeScale 1; after the 3 s wait, more than 2 s have passed, which
		// leaves a second of slack.
		Assert.True(LevelController.instance.LevelTime > time + 2);

		s.Do("click UI/root/resources_panel/btnPause\nwait 1\nclick " + Igm + "button_map\nwait 3");
		Assert.True(Shown("Map/Screen"));
		Assert.False(Shown("Level"));
		Assert.False(Session.Open("windowInGameMenu"));
	}

	[Fact]
	public void ReplayRestartsTheLevelWhereThePauseIsRefusedAndExitGoesToTheMenu()
	{
		var s = InLevel();
		// Replay reloads L01 with the clock at 0; while the briefing is open the pause button does
		// not open the menu.
		s.Do("click UI/root/resources_panel/btnPause\nwait 1\nclick " + Igm + "button_replay\nwait 8");
		Assert.True(Session.Open("windowBriffing"));
		Assert.Equal(0, LevelController.instance.LevelTime);
		Assert.Equal("L01", LevelController.instance.LevelName);
		s.Do("click UI/root/resources_panel/btnPause\nwait 1");
		Assert.False(Session.Open("windowInGameMenu"));

		// The same steps as InLevel get the clock running again before the exit is tried.
		s.Do("click UI_windows/windowBriffing/window/footer/button\nwait 2\nclick UI/root/pause/collider\nwait 3\nclick UI/root/cinema_skip/btn\nwait 3");
		s.Do("click UI/root/resources_panel/btnPause\nwait 1\nclick " + Igm + "button_exit\nwait 3");
		Assert.True(Shown("Menu"));
		Assert.False(Shown("Level"));
		Assert.False(Shown("UI/root"));
		Assert.False(Session.Open("windowInGameMenu"));
		// Leaving for the menu puts timeScale back to 1, although the pause had set it to 0.
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void HelpPagesThroughFourPagesAndClosesByOkOrTheCross()
	{
		var s = Session.AtMenu();
		s.Do("click Menu/back/buttons/btn_help\nwait 1");
		Assert.True(Session.Open("windowHelp"));
		Assert.Equal("1/4", Session.Text(Help + "footer/count/text"));
		Assert.True(Shown(Help + "content/p1"));
		// Four right clicks from 1/4 end at 4/4, so the fourth click does not go past the last
		// page or wrap around.
		s.Do("click " + Help + "footer/arrow_right\nclick " + Help + "footer/arrow_right\nclick " + Help + "footer/arrow_right\nclick " + Help + "footer/arrow_right");
		Assert.Equal("4/4", Session.Text(Help + "footer/count/text"));
		Assert.True(Shown(Help + "content/p4"));
		Assert.False(Shown(Help + "content/p1"));
		s.Do("click " + Help + "footer/arrow_left");
		Assert.Equal("3/4", Session.Text(Help + "footer/count/text"));
		Assert.True(Shown(Help + "content/p3"));
		Assert.False(Shown(Help + "content/p4"));
		s.Do("click " + Help + "footer/button_ok\nwait 1");
		Assert.False(Session.Open("windowHelp"));

		// Reopening help starts again at page 1, and the cross closes it just as OK does.
		s.Do("click Menu/back/buttons/btn_help\nwait 1");
		Assert.Equal("1/4", Session.Text(Help + "footer/count/text"));
		s.Do("click " + Help + "header/button_x\nwait 1");
		Assert.False(Session.Open("windowHelp"));
	}

	[Fact]
	public void ExitAsksFirstCancelStaysOkQuits()
	{
		var s = Session.AtMenu();
		s.Do("click Menu/back/buttons/btn_exit\nwait 1");
		Assert.True(Session.Open("windowAreYou"));
		s.Do("click " + AreYou + "button_cancel\nwait 1");
		Assert.False(Session.Open("windowAreYou"));
		// Cancel closes the question without quitting; Player.Quit records whether a quit was
		// asked for.
		Assert.False(s.Player.Quit);
		Assert.True(Shown("Menu"));

		s.Do("click Menu/back/buttons/btn_exit\nwait 1\nclick " + AreYou + "button_ok");
		Assert.True(s.Player.Quit);
		// Outside a Survey build the quit opens no address.
		Assert.Empty(Engine.OpenedUrls);
	}

	// The Survey build: its scene sets GameController.Survey; here it is set on the scene's GameController right after
	// the boot, before the jobs that read it (MapController.UpdateInfo/Open, UserSettings.OnApplicationQuit) run.
	[Fact]
	public void InASurveyBuildWinningL08OpensTheSurveyAndQuittingOpensItsAddress()
	{
		// A bare session stops at the boot, so Survey is set before the intro; the intro and the
		// name entry are then done by hand.
		var s = new Session();
		GameController.instance.Survey = true;
		s.Do("wait 9\nclick Intro/btn\nwait 2\ntype Bob\nkey Return\nwait 1");
		AtMap(s).Do("key F4\nclick Map/Screen/back/Buttons/L08\nwait 1\nclick Map/Screen/back/Buttons/L08\nwait 8");
		// F3 in the cheat mode wins at once with three stars.
		s.Do("click UI_windows/windowBriffing/window/footer/button\nwait 2\nclick UI/root/pause/collider\nwait 3\nkey F3\nwait 5");
		Assert.True(Session.Open("windowWinner"));
		s.Do("click UI_windows/windowWinner/window/footer/button_ok\nwait 5");
		// After the winner window's OK, the Survey build shows the survey screen; clicking it goes
		// straight to the menu, not the map.
		Assert.True(Shown("Survey/back"));

		s.Do("click Survey/back\nwait 5");
		Assert.False(Shown("Survey/back"));
		Assert.False(Shown("Map/Screen"));
		Assert.True(Shown("Menu"));

		s.Do("click Menu/back/buttons/btn_exit\nwait 1\nclick " + AreYou + "button_ok");
		Assert.True(s.Player.Quit);
		// The one address opened is exactly the first line of survey.txt in StreamingAssets.
		Assert.Equal(new[] { System.IO.File.ReadAllLines(Application.streamingAssetsPath + "/survey.txt")[0] }, Engine.OpenedUrls);
	}

	[Fact]
	public void F4TogglesTheCheatsWhichOpenLockedLevelsAndChangeTheResources()
	{
		var s = AtMap(Session.AtMenu());
		// Without cheats a click on locked L03 leaves L01 selected.
		s.Do("click Map/Screen/back/Buttons/L03\nwait 1");
		Assert.Equal("L01", MapController.instance.selectedLevel);
		s.Do("key F4\nclick Map/Screen/back/Buttons/L03\nwait 1");
		Assert.True(GameController.instance.CheatMode);
		Assert.True(Shown("UI/root/buttons/cheatmode"));
		Assert.Equal("L03", MapController.instance.selectedLevel);

		s.Do("click Map/Screen/back/Buttons/L03\nwait 8\nclick UI_windows/windowBriffing/window/footer/button\nwait 2\nclick UI/root/pause/collider\nwait 3");
		// The start values are read first, so the checks hold whatever amounts L03 gives.
		int food = LevelController.instance.foodResource, crystal = LevelController.instance.crystallResource;
		// Each F6 adds one food and F11 takes one crystal: two F6 give food + 2, and F11 gives
		// crystal - 1.
		s.Do("key F6\nkey F6\nkey F11");
		Assert.Equal((food + 2).ToString(), Session.Text(Res + "food/num"));
		Assert.Equal((crystal - 1).ToString(), Session.Text(Res + "crystall/num"));
		// Once F4 turns the cheats off, F6 does nothing, so food stays at + 2.
		s.Do("key F4\nkey F6");
		Assert.False(GameController.instance.CheatMode);
		Assert.False(Shown("UI/root/buttons/cheatmode"));
		Assert.Equal((food + 2).ToString(), Session.Text(Res + "food/num"));
	}

	[Theory]
	[InlineData("F1", 1)]
	[InlineData("F2", 2)]
	[InlineData("F3", 3)]
	public void CheatKeysWinTheLevelWithTheirStars(string key, int stars)
	{
		var s = InLevel();
		// F4 turns the cheats on first; F1, F2 and F3 win with that many stars, L01 (Locations[0])
		// keeps them and L02 (Locations[1]) opens.
		s.Do("key F4\nkey " + key + "\nwait 3");
		Assert.True(Session.Open("windowWinner"));
		Assert.Equal(stars, windowWinner.instance.stars);
		Assert.Equal(stars, MapController.instance.Locations[0].stars);
		Assert.False(MapController.instance.Locations[1].locked);
	}
}
