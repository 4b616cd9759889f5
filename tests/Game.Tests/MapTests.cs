// The map, starting a level and its briefing.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class MapTests
{
	[Fact]
	public void PlayOpensTheMapWithAButtonForEachShippedLevelAndItsInfoUnderTheMouse()
	{
		var s = Session.AtMap();
		Assert.True(Session.At("Map/Screen").activeSelf);
		Assert.False(Session.At("Menu").activeSelf);
		Assert.True(Session.Playing("map_ambient"));
		// Level files are looked up beside the test binary, under Assets/StreamingAssets/Levels.
		string levels = Path.Combine(AppContext.BaseDirectory, "Assets", "StreamingAssets", "Levels");
		// For L01 to L40 a button is active exactly when the matching xml exists; the "00" format
		// gives L07, not L7.
		for (int i = 1; i <= 40; i++)
		{
			string name = "L" + i.ToString("00");
			Assert.Equal(File.Exists(Path.Combine(levels, name + ".xml")), Session.At("Map/Screen/back/Buttons/" + name).activeSelf);
		}
		s.Do("hover Map/Screen/back/Buttons/L01");
		// On a fresh save L01 is open with a record of 0, while L02 still reports itself locked.
		Assert.Equal("Уровень 1\nРекорд: 0\nРекорд разработчиков: 1236", Session.Text("Map/Screen/back/locationInfo_panel/back/text"));
		s.Do("hover Map/Screen/back/Buttons/L02");
		Assert.Equal("Уровень ещё не открыт", Session.Text("Map/Screen/back/locationInfo_panel/back/text"));
		// "out" clears the hover before btnMenu takes the map back to the menu.
		s.Do("out\nclick Map/Screen/buttons/btnMenu\nwait 2");
		Assert.False(Session.At("Map/Screen").activeSelf);
		Assert.True(Session.At("Menu").activeSelf);
	}

	[Fact]
	public void ALockedLevelIsRefusedUnlessTheCheatModeIsOn()
	{
		var s = Session.AtMap();
		// The first click selects a level and the second opens it; on a locked L03 neither leaves
		// the map nor shows the loading screen.
		s.Do("click Map/Screen/back/Buttons/L03\nclick Map/Screen/back/Buttons/L03\nwait 3");
		Assert.True(Session.At("Map/Screen").activeSelf);
		Assert.False(Session.At("Loading/back").activeSelf);
		// F4 turns on the cheat mode, and then the same double click loads L03 up to its briefing
		// within 6 s.
		s.Do("key F4\nclick Map/Screen/back/Buttons/L03\nclick Map/Screen/back/Buttons/L03\nwait 6");
		Assert.False(Session.At("Map/Screen").activeSelf);
		Assert.True(Session.Open("windowBriffing"));
		Assert.Equal("L03", LevelController.instance.LevelName);
	}

	[Fact]
	public void L02LoadsThroughTheLoadingScreenWithItsBuildingsWaypointsGoalsAndSounds()
	{
		var s = Session.AtMap();
		s.Do("key F4\nclick Map/Screen/back/Buttons/L02\nclick Map/Screen/back/Buttons/L02\nwait 1");
		// One second after the click the loading screen is up with some text; five seconds later
		// it is gone.
		Assert.True(Session.At("Loading/back").activeSelf);
		Assert.NotEmpty(Session.Text("Loading/back/text/text"));
		s.Do("wait 5");
		Assert.False(Session.At("Loading/back").activeSelf);
		// Inactive buildings count too (the true argument); sorting by name puts the two water
		// nodes together, and Equal compares the sequences in order.
		var buildings = Session.At("Level/Buildings").GetComponentsInChildren(typeof(Building), true).Select(b => b.name).OrderBy(n => n);
		Assert.Equal(new[] { "blockercrystall(Clone)", "blockerstone(Clone)", "crystall(Clone)", "farm(Clone)", "itemgoldleaf(Clone)",
			"mainbuilding(Clone)", "renewable(Clone)", "tree(Clone)", "water(Clone)", "water(Clone)" }, buildings);
		// All 15 waypoints are counted, inactive ones included.
		Assert.Equal(15, Session.At("Level/WayPoints").GetComponentsInChildren(typeof(WayPoint), true).Length);
		// The goal texts come in child order, which is also the numbering the briefing uses.
		var goals = Session.At("UI/root/tasks/container").GetComponentsInChildren(typeof(tk2dTextMesh), true).Select(t => ((tk2dTextMesh)t).text);
		Assert.Equal(new[] { "Почините ферму", "Уберите камень с дороги", "Разбейте большой кристалл" }, goals);
		Assert.Equal("3", Session.Text("UI/root/resources_panel/back/tree/num"));
		Assert.Equal("2", Session.Text("UI/root/resources_panel/back/food/num"));
		Assert.True(Session.Playing("forest"));
		// Any of the three music tracks satisfies the check.
		Assert.Contains(new[] { 1, 2, 3 }, n => Session.Playing("el2_music_track" + n));
	}

	[Fact]
	public void TheBriefingShowsTheLevelAndItsGoalsAndTheClickOnThePauseStartsTheClock()
	{
		var s = Session.AtMap();
		s.Do("key F4\nclick Map/Screen/back/Buttons/L02\nclick Map/Screen/back/Buttons/L02\nwait 6");
		Assert.True(Session.Open("windowBriffing"));
		Assert.Equal("Уровень 2 - Ферма на опушке", Session.Text("UI_windows/windowBriffing/window/header/text"));
		Assert.Equal("Почините ферму и расчистите дорогу.", Session.Text("UI_windows/windowBriffing/window/content/brif_text"));
		Assert.Equal("1. Почините ферму\n2. Уберите камень с дороги\n3. Разбейте большой кристалл\n",
			Session.Text("UI_windows/windowBriffing/window/content/goals_text"));
		s.Do("click UI_windows/windowBriffing/window/footer/button\nwait 2");
		Assert.False(Session.Open("windowBriffing"));
		// After the briefing the pause overlay is up and the clock still reads 0; only the click
		// on its collider starts it.
		Assert.True(Session.At("UI/root/pause").activeSelf);
		Assert.Equal(0f, LevelController.instance.LevelTime);
		s.Do("click UI/root/pause/collider\nwait 1");
		Assert.False(Session.At("UI/root/pause").activeSelf);
		Assert.True(LevelController.instance.LevelTime > 0);
	}

	[Fact]
	public void AChapterOpenerShowsItsCinematicBeforeTheLevel()
	{
		var s = Session.AtMap();
		// L01 opens a chapter, so one click on the level already selected shows the cinematic;
		// btnSkip and 8 s lead on to the briefing.
		s.Do("click Map/Screen/back/Buttons/L01\nwait 3");
		Assert.True(Session.At("Cinematic/back").activeSelf);
		Assert.NotEmpty(Session.Text("Cinematic/back/text"));
		s.Do("click Cinematic/back/btnSkip\nwait 8");
		Assert.False(Session.At("Cinematic/back").activeSelf);
		Assert.True(Session.Open("windowBriffing"));
		Assert.Equal("L01", LevelController.instance.LevelName);
	}
}
