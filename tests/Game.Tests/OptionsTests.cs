/*
 * Checks the options window and the choice of game mode, and that both outlast a restart of the
 * session. The music level is read from the audio source now playing the menu theme and compared
 * with the level expected from config.volMuz, so a slider drag is traced all the way into the
 * audio. The settings are written to users.xml under the session's Home, and Restart followed by
 * the intro click reads them back.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class OptionsTests
{
	const string Options = "UI_windows/windowOptions/window/";
	/// <summary>
	/// The slider's back, where a drag starts.
	/// </summary>
	const string Music = Options + "content/sliders/volume_music/back";

	// The volume the menu music plays at now.
	static float MusicVolume()
	{
		var theme = SoundManager.instance.getSound("el2_main_menu_theme");
		// The volume of the pool source playing the theme, which is the level actually heard.
		return SoundManager.instance.getPlayingSourcePool(theme).audioSource.volume;
	}

	/// <summary>
	/// The theme's own volume and volMuz, both on a 0 to 100 scale, are multiplied as fractions: a
	/// theme volume of 80 at volMuz 65 gives 0.8 × 0.65 = 0.52.
	/// </summary>
	static float MusicVolumeAt(int volMuz) { return SoundManager.instance.getSound("el2_main_menu_theme").volume / 100f * volMuz / 100f; }

	static string UsersXml(Session s) { return File.ReadAllText(Path.Combine(s.Home, ".config") + "\\8floor\\ElvenLegend2\\users.xml"); }

	[Fact]
	public void DraggingTheMusicSliderSetsTheVolumeAndOkSavesItForTheNextStart()
	{
		var s = Session.AtMenu();
		s.Do("click Menu/back/buttons/btn_settings\nwait 2");
		Assert.True(Session.Open("windowOptions"));
		// the slider runs 220 px across the middle of the screen (x 683): from 600 to 717 is 65 %
		s.Do("mouse 600 384\ndown " + Music + "\nmouse 650 384\nmouse 717 384\nwait 0.5\nup");
		Assert.Equal(65, config.volMuz);
		// The heard volume must match the level expected for 65 to four decimal places.
		Assert.Equal(MusicVolumeAt(65), MusicVolume(), 4);
		s.Do("click " + Options + "footer/buttonOk\nwait 1");
		Assert.False(Session.Open("windowOptions"));
		// OK writes the music volume into users.xml as the vM attribute.
		Assert.Contains("vM=\"65\"", UsersXml(s));

		config.volMuz = 75;   // a new process starts with the default
		// The config is reset before the restart, so a 65 read afterwards can only come from the
		// saved file.
		s.Restart().Do("wait 9\nclick Intro/btn\nwait 4");
		Assert.Equal(65, config.volMuz);
		Assert.Equal(MusicVolumeAt(65), MusicVolume(), 4);
	}

	[Fact]
	public void CancelRestoresTheVolumesAndCheckBoxesOfTheOpening()
	{
		var s = Session.AtMenu();
		s.Do("click Menu/back/buttons/btn_settings\nwait 2");
		int volume = config.volMuz;
		bool custom = config.CustomCursor;
		// Dragging to 800, past the right end at 793, clamps the volume at 100.
		s.Do("mouse 600 384\ndown " + Music + "\nmouse 800 384\nup");
		s.Do("click " + Options + "content/checkboxes/fullscreen/cb\nclick " + Options + "content/checkboxes/customcursor/cb");
		Assert.Equal(100, config.volMuz);
		Assert.True(Screen.fullScreen);
		Assert.True(Session.At(Options + "content/checkboxes/fullscreen/cb/on").activeSelf);
		Assert.Equal(!custom, config.CustomCursor);

		// Cancel undoes the volume, full screen and custom cursor to what they were when the
		// window opened.
		s.Do("click " + Options + "footer/buttonCancel\nwait 1");
		Assert.False(Session.Open("windowOptions"));
		Assert.Equal(volume, config.volMuz);
		Assert.Equal(MusicVolumeAt(volume), MusicVolume(), 4);
		Assert.False(Screen.fullScreen);
		Assert.Equal(custom, config.CustomCursor);
	}

	[Fact]
	public void CreditsOpenFromTheOptionsAndClose()
	{
		var s = Session.AtMenu();
		// Credits open from the options, and their OK returns to the options window.
		s.Do("click Menu/back/buttons/btn_settings\nwait 2\nclick " + Options + "content/button_credits\nwait 1");
		Assert.True(Session.Open("windowCredits"));
		s.Do("click UI_windows/windowCredits/window/footer/button_ok\nwait 1");
		Assert.False(Session.Open("windowCredits"));
		Assert.True(Session.Open("windowOptions"));
	}

	[Fact]
	public void TheFirstPlayAsksTheModeWhichIsKeptWithTheSavegame()
	{
		var s = Session.AtMenu();
		s.Do("click Menu/back/buttons/btn_Play\nwait 1");
		Assert.True(Session.Open("windowMode"));
		// On the first Play mode3 is chosen, and the map follows.
		s.Do("click UI_windows/windowMode/window/content/mode3\nclick UI_windows/windowMode/window/footer/button_ok\nwait 3");
		Assert.True(Session.At("Map/Screen").activeSelf);
		Assert.Equal(3, LevelController.instance.Mode);

		s = s.Restart();
		s.Do("wait 9\nclick Intro/btn\nwait 2");
		Assert.Equal(3, LevelController.instance.Mode);
		// After the restart Play goes straight to the map: the saved mode means no question is
		// asked.
		s.Do("click Menu/back/buttons/btn_Play\nwait 3");
		Assert.False(Session.Open("windowMode"));
		Assert.True(Session.At("Map/Screen").activeSelf);
	}

	[Fact]
	public void TheModeChangedInTheOptionsIsSavedWithoutLeavingTheMenu()
	{
		var s = Session.AtMenu();
		s.Do("click Menu/back/buttons/btn_Play\nwait 1\nclick UI_windows/windowMode/window/content/mode2\nclick UI_windows/windowMode/window/footer/button_ok\nwait 3");
		s.Do("click Map/Screen/buttons/btnMenu\nwait 3\nclick Menu/back/buttons/btn_settings\nwait 2");
		// A mode chosen from the options takes effect and is saved at once, and the options window
		// stays open.
		s.Do("click " + Options + "content/button_gamemode\nwait 1\nclick UI_windows/windowMode/window/content/mode1\nclick UI_windows/windowMode/window/footer/button_ok\nwait 1");
		Assert.False(Session.Open("windowMode"));
		Assert.True(Session.Open("windowOptions"));
		Assert.Equal(1, LevelController.instance.Mode);

		s.Restart().Do("wait 9\nclick Intro/btn\nwait 2");
		Assert.Equal(1, LevelController.instance.Mode);
	}

	[Fact]
	public void AModeChangedDuringALevelRestartsTheLevelInThatMode()
	{
		var s = Session.AtMenu();
		s.Do("click Menu/back/buttons/btn_Play\nwait 1\nclick UI_windows/windowMode/window/content/mode3\nclick UI_windows/windowMode/window/footer/button_ok\nwait 3");
		// L01: its opening pictures, the briefing, the pause overlay, the starting dialogue
		s.Do("click Map/Screen/back/Buttons/L01\nwait 1\nclick Map/Screen/back/Buttons/L01\nwait 5\nclick Cinematic/back/btnSkip\nwait 10");
		s.Do("click UI_windows/windowBriffing/window/footer/button\nwait 2\nclick UI/root/pause/collider\nwait 3\nclick UI/root/cinema_skip/btn\nwait 3");
		// The timer's d1 divider shows in mode 3; after the switch to mode 1 it is hidden.
		Assert.True(Session.At("UI/root/resources_panel/timer/dividers/d1").activeSelf);
		Assert.True(LevelController.instance.LevelTime > 0);

		s.Do("click UI/root/resources_panel/btnPause\nwait 1\nclick UI_windows/windowInGameMenu/window/content/button_gamemode\nwait 1");
		s.Do("click UI_windows/windowMode/window/content/mode1\nclick UI_windows/windowMode/window/footer/button_ok\nwait 1");
		// A mode chosen during a level only asks for a replay; the mode stays 3 until
		// windowReplay's OK.
		Assert.True(Session.Open("windowReplay"));
		Assert.Equal(3, LevelController.instance.Mode);
		s.Do("click UI_windows/windowReplay/window/footer/button_ok\nwait 5");
		Assert.Equal(1, LevelController.instance.Mode);
		// The replay restarts the level at 0 in mode 1, at its briefing.
		Assert.Equal(0, LevelController.instance.LevelTime);
		Assert.True(Session.Open("windowBriffing"));
		Assert.False(Session.Open("windowInGameMenu"));
		Assert.False(Session.At("UI/root/resources_panel/timer/dividers/d1").activeSelf);
	}
}
