// A game started through the player's own code, with its user data in a fresh folder of its own.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Host;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class Session
{
	public readonly string Home;
	public GamePlayer Player;

	/// <summary>
	/// A given home is reused by Restart. Otherwise each session gets a new empty folder, so tests
	/// never share user data.
	/// </summary>
	public Session(string home = null)
	{
		Home = home ?? Path.Combine(Path.GetTempPath(), "el2-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Path.Combine(Home, ".config"));
		// These are set for the whole process before Boot, so the game finds this folder. This is
		// also why parallel tests are turned off.
		Environment.SetEnvironmentVariable("HOME", Home);
		Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Home, ".config"));
		Player = new GamePlayer();
		Player.Boot();
	}

	// Runs player commands, one a line; returns what they printed.
	public string Do(string commands)
	{
		string printed = "";
		// One player command per line. What each command prints is concatenated in order.
		foreach (var line in commands.Split('\n')) printed += Player.Do(line);
		return printed;
	}

	// The same user data, the game started again.
	public Session Restart() { return new Session(Home); }

	// First start: past the logos and the intro, a player named, the main menu open.
	public static Session AtMenu(string name = "Bob")
	{
		var s = new Session();
		// "wait 9" covers the logos. The intro click skips its wait, and the name is confirmed
		// with Return.
		s.Do("wait 9\nclick Intro/btn\nwait 2\ntype " + name + "\nkey Return\nwait 1");
		return s;
	}

	// The map, opened by the menu's Play (in the standard mode if the game asks for one).
	public static Session AtMap()
	{
		var s = AtMenu();
		s.Do("click Menu/back/buttons/btn_Play\nwait 2");
		// Only a player without a mode is asked. mode2 is picked.
		if (Open("windowMode")) s.Do("click UI_windows/windowMode/window/content/mode2\nclick UI_windows/windowMode/window/footer/button_ok\nwait 2");
		return s;
	}

	// A level started as a player starts it from the map: F4 (the cheat key, so that a locked level opens), a double
	// click on the level's button, the loading, the briefing's Ok and the click on the pause overlay that starts the
	// clock. Not for the chapter openers (L01, L09, ...), which show their cinematic first.
	public static Session InLevel(string level)
	{
		var s = AtMap();
		s.Do("key F4\nclick Map/Screen/back/Buttons/" + level + "\nclick Map/Screen/back/Buttons/" + level + "\nwait 6");
		s.Do("click UI_windows/windowBriffing/window/footer/button\nwait 1\nclick UI/root/pause/collider\nwait 1");
		return s;
	}

	public static GameObject At(string path) { return Engine.FindPath(path); }

	public static string Text(string path)
	{
		// Only a mesh on the object itself counts, not one on a child. With none, the result is
		// null.
		foreach (tk2dTextMesh m in At(path).GetComponentsInChildren(typeof(tk2dTextMesh), true))
			if (m.gameObject == At(path)) return m.text;
		return null;
	}

	/// <summary>
	/// A window counts as open when its "window" child is active, whatever its root is.
	/// </summary>
	public static bool Open(string window) { return At("UI_windows/" + window + "/window").activeSelf; }

	public static bool Playing(string sound) { return SoundManager.instance.IsPlaying(SoundManager.instance.getSound(sound)); }
}
