/*
 * These tests drive the game through Session command strings (click, type, key, wait) to check the
 * profiles window: adding, selecting and deleting players, the name rules, the ten-player limit
 * and what survives a restart. The assertions read back the window's text meshes and row colours,
 * and the users.xml and savegame files under the session's own Home. Each test builds its own
 * Session, so its players and files start empty and do not depend on any other test.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class ProfileTests
{
	const string Window = "UI_windows/windowProfiles/window/";

	static void AddPlayer(Session s, string name)
	{
		s.Do("click " + Window + "footer/button_add\nwait 1\ntype " + name + "\nkey Return\nwait 1");
	}

	// The rows of the profiles window, top down.
	static string[] Rows()
	{
		// Passing true includes inactive children. Rows come back in hierarchy order, so index 0
		// is the top row. Comparing against plain name arrays relies on each row holding a single
		// text mesh.
		return Session.At(Window + "content/List").GetComponentsInChildren(typeof(tk2dTextMesh), true)
			.Select(m => ((tk2dTextMesh)m).text).ToArray();
	}

	/// <summary>
	/// Rows are addressed by their clone index, and "t" is the row's text child. Index i here
	/// matches Rows()[i].
	/// </summary>
	static Color RowColor(int i) { return ((tk2dTextMesh)Session.At(Window + "content/List/UserInfo(Clone)#" + i + "/t").GetComponent(typeof(tk2dTextMesh))).color; }

	static readonly Color Active = new Color(1f, 0.2f, 0, 1);

	// the user-data folder as the game names it: on Linux a file name in HOME holding the backslashes
	const string UserData = ".config\\8floor\\ElvenLegend2\\";

	/// <summary>
	/// The file is read again on every call, so each assertion sees what is on disk at that moment.
	/// </summary>
	static string UsersXml(Session s) { return File.ReadAllText(Path.Combine(s.Home, UserData + "users.xml")); }

	static string[] Savegames(Session s) { return Directory.GetFiles(s.Home, UserData + "savegame_*"); }

	[Fact]
	public void AddingAPlayerListsItMakesItActiveAndWritesUsersXml()
	{
		var s = Session.AtMenu();
		s.Do("click Menu/back/player/change\nwait 1");
		Assert.True(Session.Open("windowProfiles"));
		AddPlayer(s, "Ann");
		Assert.False(Session.Open("windowNewPlayer"));
		// Ann sits in row 1 and users.xml records active="2". The row index is 0-based while the
		// stored active value is one higher.
		Assert.Equal(new[] { "Bob", "Ann" }, Rows());
		Assert.Equal(Active, RowColor(1));
		Assert.NotEqual(Active, RowColor(0));
		Assert.Contains("<UserList active=\"2\"", UsersXml(s));
		Assert.Contains(">Ann</user>", UsersXml(s));
		s.Do("click " + Window + "footer/button_select\nwait 1");
		Assert.False(Session.Open("windowProfiles"));
		Assert.Equal("Ann", Session.Text("Menu/back/player/name"));
	}

	// The name field takes fifteen letters; the Return after the fifteenth takes none of them away.
	[Fact]
	public void ANameOfTheFullFifteenLettersIsKeptWhole()
	{
		// "Maximilianfrost" is 10 + 5 = 15 letters. It is entered by AtMenu's type and Return.
		Session.AtMenu("Maximilianfrost");
		Assert.Equal("Maximilianfrost", Session.Text("Menu/back/player/name"));
	}

	[Fact]
	public void SelectingAPlayerLoadsItsSavegameOrStartsANewGame()
	{
		var s = Session.AtMenu();
		s.Do("click Menu/back/buttons/btn_Play\nwait 1\nclick UI_windows/windowMode/window/content/mode3\nclick UI_windows/windowMode/window/footer/button_ok\nwait 3");
		Assert.Single(Savegames(s));
		s.Do("click Map/Screen/buttons/btnMenu\nwait 3\nclick Menu/back/player/change\nwait 1");
		AddPlayer(s, "Ann");
		s.Do("click " + Window + "footer/button_select\nwait 1");
		// Ann has no savegame, so selecting her leaves Mode at 0. Going back to Bob restores mode
		// 3 from his save.
		Assert.Equal(0, LevelController.instance.Mode);
		s.Do("click Menu/back/player/change\nwait 1\nclick " + Window + "content/List/UserInfo(Clone)#0/box\nclick " + Window + "footer/button_select\nwait 1");
		Assert.Equal("Bob", Session.Text("Menu/back/player/name"));
		Assert.Equal(Active, RowColor(0));
		Assert.Equal(3, LevelController.instance.Mode);
	}

	// A new player is asked the mode at its first Play, and the Capital that it finds is not another player's.
	[Fact]
	public void ASecondPlayerIsAskedTheModeAndFindsAnUntouchedCapital()
	{
		var s = Session.AtMenu("Vela");
		s.Do("click Menu/back/buttons/btn_capital\nwait 2\nclick Capital/back/ui/elements/img20/btn\nwait 1\ntype Aurel\nkey Return\nwait 1");
		// This gives Vela's capital a built element, shown by builded[0]. The later checks then
		// prove Tarn does not inherit it.
		s.Do("click Capital/back/ui/Cheats/U100\nclick Capital/back/ui/elements/img1/btn\nwait 1\nclick Capital/back/ui/btnMenu\nwait 3");
		Assert.True(Capital.instance.builded[0]);
		s.Do("click Menu/back/player/change\nwait 1");
		AddPlayer(s, "Tarn");
		s.Do("click " + Window + "footer/button_select\nwait 1\nclick Menu/back/buttons/btn_Play\nwait 1");
		Assert.True(Session.Open("windowMode"));
		s.Do("click UI_windows/windowMode/window/footer/button_ok\nwait 3\nclick Map/Screen/buttons/btnMenu\nwait 3\nclick Menu/back/buttons/btn_capital\nwait 2");
		Assert.True(Session.At("UI/root/tutorial/windowTutorial/window").activeSelf);
		Assert.Equal("", Session.Text("Capital/back/ui/CapitalName"));
		Assert.Equal("0", Session.Text("Capital/back/ui/leafs/text"));
		Assert.DoesNotContain(true, Capital.instance.builded);
	}

	[Fact]
	public void DeletingAPlayerRemovesItsRowAndItsSavegame()
	{
		var s = Session.AtMenu();
		s.Do("click Menu/back/player/change\nwait 1");
		AddPlayer(s, "Ann");
		s.Do("click " + Window + "footer/button_select\nwait 1\nclick Menu/back/buttons/btn_Play\nwait 1\nclick UI_windows/windowMode/window/footer/button_ok\nwait 3\nclick Map/Screen/buttons/btnMenu\nwait 3");
		Assert.Single(Savegames(s));
		// Row 1 is Ann, the active player, and the only one who has played. Deleting her moves the
		// highlight back to Bob and removes the only savegame.
		s.Do("click Menu/back/player/change\nwait 1\nclick " + Window + "content/List/UserInfo(Clone)#1/box\nclick " + Window + "footer/button_delete\nwait 1");
		Assert.Equal(new[] { "Bob" }, Rows());
		Assert.Equal(Active, RowColor(0));
		Assert.Empty(Savegames(s));
		Assert.DoesNotContain("Ann", UsersXml(s));
	}

	[Fact]
	public void AnEmptyOrExistingNameAndDeletingTheLastPlayerAreRefused()
	{
		var s = new Session();
		// Cancel on the first-start name window is refused, so the window stays open.
		s.Do("wait 9\nclick Intro/btn\nwait 2\nclick UI_windows/windowNewPlayer/window/footer/button_cancel\nwait 1");
		Assert.True(Session.Open("windowNewPlayer"));
		// X followed by Backspace leaves an empty name, so Return is refused.
		s.Do("type X\nkey Backspace\nkey Return\nwait 1");
		Assert.True(Session.Open("windowNewPlayer"));
		s.Do("type Bob\nkey Return\nwait 1\nclick Menu/back/buttons/btn_Play\nwait 1\nclick UI_windows/windowMode/window/footer/button_ok\nwait 3");
		s.Do("click Map/Screen/buttons/btnMenu\nwait 3\nclick Menu/back/player/change\nwait 1");
		// Bob already exists, so the name window stays open.
		AddPlayer(s, "Bob");
		Assert.True(Session.Open("windowNewPlayer"));
		// Delete on the only remaining player changes nothing: one row and one savegame remain.
		s.Do("click UI_windows/windowNewPlayer/window/footer/button_cancel\nwait 1\nclick " + Window + "footer/button_delete\nwait 1");
		Assert.Equal(new[] { "Bob" }, Rows());
		Assert.Single(Savegames(s));
	}

	[Fact]
	public void NoMoreThanTenPlayers()
	{
		var s = Session.AtMenu("P0");
		s.Do("click Menu/back/player/change\nwait 1");
		for (int i = 1; i < 10; i++) AddPlayer(s, "P" + i);
		s.Do("click " + Window + "footer/button_add\nwait 1");
		Assert.False(Session.Open("windowNewPlayer"));
		Assert.Equal(10, Rows().Length);
	}

	[Fact]
	public void ARestartFindsThePlayersAndTheActiveOne()
	{
		var s = Session.AtMenu();
		s.Do("click Menu/back/player/change\nwait 1");
		AddPlayer(s, "Ann");
		AddPlayer(s, "Cid");
		s.Do("click " + Window + "content/List/UserInfo(Clone)#1/box\nclick " + Window + "footer/button_select\nwait 1");
		s = s.Restart();
		s.Do("wait 9\nclick Intro/btn\nwait 2");
		Assert.False(Session.Open("windowNewPlayer"));
		Assert.Equal("Ann", Session.Text("Menu/back/player/name"));
		s.Do("click Menu/back/player/change\nwait 1");
		Assert.Equal(new[] { "Bob", "Ann", "Cid" }, Rows());
		Assert.Equal(Active, RowColor(1));
		// a player added now gets a savegame name of its own
		AddPlayer(s, "Dan");
		// Each split piece after the first starts right after filename=" and is cut at the next
		// quote. Four users give four names, and four distinct values mean no two players share a
		// savegame.
		var names = UsersXml(s).Split("filename=\"").Skip(1).Select(f => f.Substring(0, f.IndexOf('"'))).ToArray();
		Assert.Equal(4, names.Distinct().Count());
	}
}
