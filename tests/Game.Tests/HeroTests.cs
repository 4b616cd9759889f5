// The heroes through the mouse on the buildings' colliders: Aerin fetches the egg and repairs the nest
// with it (L06), the Gryphon from its repaired house drives the troll away (L03), the Healer picks the grass and heals
// the wolf with it (L05), Aerin plants the seed (L06), a staff piece opens its window and goes into the inventory (L07).
using UnityEngine;
using Xunit;

public class HeroTests
{
	/// <summary>
	/// Inventory root: each held item shows as "Item(Clone)/&lt;name&gt;(Clone)" under it, for
	/// example egg(Clone), seed(Clone) or posoh2(Clone).
	/// </summary>
	const string Items = "UI/root/inventory/items";

	/// <summary>
	/// Returns the panel's number as text, so the asserts compare strings such as "5" and not
	/// integers.
	/// </summary>
	static string Count(string resource) { return Session.Text("UI/root/resources_panel/back/" + resource + "/num"); }

	/// <summary>
	/// Gives the scene path of a spawned building with no "#" index: "water" becomes
	/// "Level/Buildings/water(Clone)".
	/// </summary>
	static string Building(string name) { return "Level/Buildings/" + name + "(Clone)"; }

	// A worker sent to each resource node in turn, each brought home before the next.
	static void Gather(Session s, params string[] nodes)
	{
		// The 8 s after each click on the node's first collider give the trip time to end, so the
		// counts checked after a gather are settled before the next click.
		foreach (var node in nodes) s.Do("click " + Building(node) + "/_colliders/c0\nwait 8");
	}

	[Fact]
	public void AerinFetchesTheEggIntoTheInventoryAndRepairsTheNestWithIt()
	{
		var s = Session.InLevel("L06");
		// Two trips to food and two to water; the counts of 5 and 5 are read right after the egg
		// click while Aerin is out.
		Gather(s, "food", "food", "water", "water");
		s.Do("click " + Building("itemegg") + "/_colliders/c0");
		// The click sends Aerin out at once: her unit is active before any wait.
		Assert.True(Session.At("Level/Units/aerin(Clone)").activeSelf);
		Assert.Equal("5", Count("food"));
		Assert.Equal("5", Count("water"));
		s.Do("wait 5");
		// After 5 s the egg building has left the level and the egg is in the inventory instead.
		Assert.Null(Session.At(Building("itemegg")));
		Assert.NotNull(Session.At(Items + "/Item(Clone)/egg(Clone)"));
		// the nest asks for its egg as soon as she can bring it
		s.Do("click " + Building("neutralnest") + "/_colliders/c0");
		Assert.Equal("Аэрин, верни моё яйцо в гнездо!", Session.Text("UI/root/cinema_bottom/dialogue/window/text"));
		// The repair waits until btnNext closes the dialogue; 8 s later the nest shows Worked
		// instead of Broken.
		s.Do("wait 1\nclick UI/root/cinema_bottom/dialogue/window/btnNext\nwait 8");
		Assert.True(Session.At(Building("neutralnest") + "/Worked").activeSelf);
		Assert.False(Session.At(Building("neutralnest") + "/Broken").activeSelf);
		// L06 starts with 5 tree (see the next test), so the repair has taken all five.
		Assert.Equal("0", Count("tree"));
		// "#1" is the second goal; its stroke shows that the goal is met.
		Assert.True(Session.At("UI/root/tasks/container/Task(Clone)#1/stroke").activeSelf);
	}

	[Fact]
	public void WithoutItsEggTheNestRefusesAerin()
	{
		var s = Session.InLevel("L06");
		s.Do("hover " + Building("neutralnest") + "/_colliders/c0");
		// EndsWith, because the tooltip carries other text before the missing-item reason.
		Assert.EndsWith("Нужно яйцо.", Session.Text("UI/root/buildingInfo_panel/back/text"));
		s.Do("click " + Building("neutralnest") + "/_colliders/c0");
		// A refused click plays block_error, sets no icon_check and spends nothing, so tree stays
		// at 5.
		Assert.True(Session.Playing("block_error"));
		Assert.Null(Session.At(Building("neutralnest") + "/icon_check"));
		Assert.Equal("5", Count("tree"));
		s.Do("wait 8");
		// Even after 8 s Aerin is inactive and the nest is still Broken: no trip was started.
		Assert.False(Session.At("Level/Units/aerin(Clone)").activeSelf);
		Assert.True(Session.At(Building("neutralnest") + "/Broken").activeSelf);
	}

	[Fact]
	public void AerinPicksTheSeedAndPlantsTheTreeOfLifeWithIt()
	{
		var s = Session.InLevel("L06");
		Gather(s, "water");
		// The seed opens windowItem, which is closed with its OK before the planting click.
		s.Do("click " + Building("itemseed") + "/_colliders/c0\nwait 5\nclick UI_windows/windowItem/window/footer/button_ok\nwait 1");
		Assert.NotNull(Session.At(Items + "/Item(Clone)/seed(Clone)"));
		s.Do("click " + Building("tree_of_life_place") + "/_colliders/c0\nwait 8");
		// Planting uses the seed up: no Item(Clone) is left, so the inventory is empty.
		Assert.Null(Session.At(Items + "/Item(Clone)"));
		// Level 1 on the place's Building component marks the tree of life as planted.
		Assert.Equal(1, ((Building)Session.At(Building("tree_of_life_place")).GetComponent(typeof(Building))).Level);
		Assert.Equal("0", Count("water"));
		Assert.Equal("2", Count("crystall"));
	}

	[Fact]
	public void TheGryphonOfARepairedGriffinHouseDrivesTheTrollAway()
	{
		var s = Session.InLevel("L03");
		// No gryphon unit exists until its house is repaired.
		Assert.Null(Session.At("Level/Units/gryphon(Clone)"));
		Gather(s, "water");
		// Repairing the griffin house spawns the gryphon within the 10 s.
		s.Do("click " + Building("griffin") + "/_colliders/c0\nwait 10");
		Assert.True(Session.At(Building("griffin") + "/Worked").activeSelf);
		Assert.NotNull(Session.At("Level/Units/gryphon(Clone)"));
		Gather(s, "food");
		s.Do("hover " + Building("blockermonster") + "/_colliders/c0");
		// With the gryphon available, hovering the troll switches the cursor to the gryphon state.
		Assert.Equal(cursor.CursorState.gryphon, cursor.instance.ActiveCursor);
		// "out" moves the mouse away after the click; the gryphon sets off and food and crystall
		// are spent at once.
		s.Do("click " + Building("blockermonster") + "/_colliders/c0\nout");
		Assert.True(Session.At("Level/Units/gryphon(Clone)").activeSelf);
		Assert.Equal("0", Count("food"));
		Assert.Equal("0", Count("crystall"));
		s.Do("wait 10");
		// After 10 s the troll's blocker building is gone from the level.
		Assert.Null(Session.At(Building("blockermonster")));
		Assert.True(Session.At("UI/root/tasks/container/Task(Clone)#1/stroke").activeSelf);
	}

	[Fact]
	public void TheHealerPicksTheGrassAndHealsTheWoundedWolfWithIt()
	{
		var s = Session.InLevel("L05");
		// These four gathers pay for the healer's place and later for the heal.
		Gather(s, "tree", "food", "food", "crystall");
		s.Do("click " + Building("healerplace") + "/_colliders/c0\nwait 10");
		Assert.True(Session.At(Building("healerplace") + "/Worked").activeSelf);
		// no grass yet: the wolf waits
		s.Do("click " + Building("blockeranimal") + "/_colliders/c0\nwait 1");
		// Without the grass the click starts no job: no icon_check appears and the healer stays
		// inactive.
		Assert.Null(Session.At(Building("blockeranimal") + "/icon_check"));
		Assert.False(Session.At("Level/Units/healer(Clone)").activeSelf);
		s.Do("click " + Building("itemgrass") + "/_colliders/c0\nwait 6");
		Assert.Null(Session.At(Building("itemgrass")));
		// the item's tooltip
		s.Do("hover " + Items + "/Item(Clone)");
		// Hovering the inventory item shows itemInfo with its name, and "out" hides it again.
		Assert.True(Session.At("UI/root/inventory/itemInfo").activeSelf);
		Assert.Equal("Трава лекаря", Session.Text("UI/root/inventory/itemInfo/back/text"));
		s.Do("out");
		Assert.False(Session.At("UI/root/inventory/itemInfo").activeSelf);
		s.Do("click " + Building("blockeranimal") + "/_colliders/c0");
		// The heal is paid at the click; after 10 s the wolf is at Level 1 and the grass is used
		// up.
		Assert.Equal("0", Count("food"));
		Assert.Equal("0", Count("crystall"));
		s.Do("wait 10");
		Assert.Equal(1, ((Building)Session.At(Building("blockeranimal")).GetComponent(typeof(Building))).Level);
		Assert.Null(Session.At(Items + "/Item(Clone)"));
		Assert.True(Session.At("UI/root/tasks/container/Task(Clone)#1/stroke").activeSelf);
	}

	[Fact]
	public void AStaffPieceOpensItsWindowAndGoesIntoTheInventory()
	{
		var s = Session.InLevel("L07");
		Gather(s, "food");
		// Clearing blockerstone opens a dialogue, which btnNext closes before the piece is
		// clicked.
		s.Do("click " + Building("blockerstone") + "/_colliders/c0\nwait 10\nclick UI/root/cinema_bottom/dialogue/window/btnNext\nwait 1");
		s.Do("click " + Building("itemposoh2") + "/_colliders/c0\nwait 8");
		// The piece opens windowItem2 showing posoh2 but not posoh3; while the window stays open
		// the inventory is still empty.
		Assert.True(Session.Open("windowItem2"));
		Assert.Equal("Вторая часть посоха", Session.Text("UI_windows/windowItem2/window/header/text"));
		Assert.True(Session.At("UI_windows/windowItem2/window/content/posoh/Front/posoh2").activeSelf);
		Assert.False(Session.At("UI_windows/windowItem2/window/content/posoh/Front/posoh3").activeSelf);
		Assert.Null(Session.At(Items + "/Item(Clone)"));
		// The piece reaches the inventory only after the window's OK.
		s.Do("wait 3\nclick UI_windows/windowItem2/window/footer/button_ok\nwait 2");
		Assert.False(Session.Open("windowItem2"));
		Assert.NotNull(Session.At(Items + "/Item(Clone)/posoh2(Clone)"));
	}
}
