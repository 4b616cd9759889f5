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

	public Session(string home = null)
	{
		Home = home ?? Path.Combine(Path.GetTempPath(), "el2-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Path.Combine(Home, ".config"));
		Environment.SetEnvironmentVariable("HOME", Home);
		Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Home, ".config"));
		Player = new GamePlayer();
		Player.Boot();
	}

	// Runs player commands, one a line; returns what they printed.
	public string Do(string commands)
	{
		string printed = "";
		foreach (var line in commands.Split('\n')) printed += Player.Do(line);
		return printed;
	}

	// The same user data, the game started again.
	public Session Restart() { return new Session(Home); }

	// First start: past the logos and the intro, a player named, the main menu open.
	public static Session AtMenu(string name = "Bob")
	{
		var s = new Session();
		s.Do("wait 9\nclick Intro/btn\nwait 2\ntype " + name + "\nkey Return\nwait 1");
		return s;
	}

	public static GameObject At(string path) { return Engine.FindPath(path); }

	public static string Text(string path)
	{
		foreach (tk2dTextMesh m in At(path).GetComponentsInChildren(typeof(tk2dTextMesh), true))
			if (m.gameObject == At(path)) return m.text;
		return null;
	}

	public static bool Open(string window) { return At("UI_windows/" + window + "/window").activeSelf; }

	public static bool Playing(string sound) { return SoundManager.instance.IsPlaying(SoundManager.instance.getSound(sound)); }
}
