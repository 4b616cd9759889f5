// Playing a level through the mouse on the buildings' colliders: L07 (a broken well, a stone on the road to
// a staff piece) and L06 (a town hall that can be upgraded at once), one worker at the start.
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests
{
	static string Count(string resource) { return Session.Text("UI/root/resources_panel/back/" + resource + "/num"); }

	static int Units(string name)
	{
		// Inactive units count too, and only exact names match.
		return Session.At("Level/Units").GetComponentsInChildren(typeof(Transform), true).Count(t => t.name == name + "(Clone)");
	}

	[Fact]
	public void HoveringABuildingShowsItsInfoAndCostAndItsCursorUntilTheMouseLeaves()
	{
		var s = Session.InLevel("L07");
		s.Do("hover Level/Buildings/well(Clone)/_colliders/c0");
		Assert.True(Session.At("UI/root/buildingInfo_panel").activeSelf);
		Assert.Equal("Колодец: разрушено", Session.Text("UI/root/buildingInfo_panel/back/header"));
		Assert.Equal("Починка: 4 дерева, 4 кристаллов.", Session.Text("UI/root/buildingInfo_panel/back/text"));
		// A broken building shows the hammer; the arrow returns once the mouse leaves.
		Assert.Equal(cursor.CursorState.hammer, cursor.instance.ActiveCursor);
		s.Do("out");
		Assert.False(Session.At("UI/root/buildingInfo_panel").activeSelf);
		Assert.Equal(cursor.CursorState.arrow, cursor.instance.ActiveCursor);
	}

	[Fact]
	public void AClickOnAResourceNodeSendsAWorkerWhoBringsItHome()
	{
		var s = Session.InLevel("L07");
		s.Do("click Level/Buildings/tree(Clone)/_colliders/c0");
		Assert.NotNull(Session.At("Level/Buildings/tree(Clone)/icon_check"));
		// L07 starts with 2 wood and one trip brings 2 more, so 4, and the node is used up.
		Assert.Equal("2", Count("tree"));
		s.Do("wait 8");
		Assert.Equal("4", Count("tree"));
		Assert.Null(Session.At("Level/Buildings/tree(Clone)"));
	}

	[Fact]
	public void UpgradingTheTownHallTakesItsCostAndAddsAWorker()
	{
		var s = Session.InLevel("L06");
		Assert.Equal(1, Units("worker"));
		s.Do("click Level/Buildings/mainbuilding(Clone)/_colliders/c0");
		// The upgrade takes all of L06's starting 5 wood and 5 crystal; the refund test gives back
		// 5 and 5.
		Assert.Equal("0", Count("tree"));
		Assert.Equal("0", Count("crystall"));
		s.Do("wait 8");
		Assert.True(Session.At("Level/Buildings/mainbuilding(Clone)/Level2").activeSelf);
		Assert.False(Session.At("Level/Buildings/mainbuilding(Clone)/Level1").activeSelf);
		// One worker at the start, two after the upgrade.
		Assert.Equal(2, Units("worker"));
	}

	[Fact]
	public void ARepairedWellDropsWaterThatTheMouseCollects()
	{
		var s = Session.InLevel("L07");
		s.Do("click Level/Buildings/tree(Clone)/_colliders/c0\nwait 8\nclick Level/Buildings/well(Clone)/_colliders/c0");
		// 2 + 2 = 4 wood meet the well's cost of 4 wood and 4 crystals, which leaves 0 of each.
		Assert.Equal("0", Count("tree"));
		Assert.Equal("0", Count("crystall"));
		s.Do("wait 8");
		Assert.True(Session.At("Level/Buildings/well(Clone)/Worked1").activeSelf);
		Assert.False(Session.At("Level/Buildings/well(Clone)/Broken").activeSelf);
		Assert.Null(Session.At("ResDropped(Clone)"));
		s.Do("wait 8");
		Assert.NotNull(Session.At("ResDropped(Clone)"));
		// Dropped water counts only once the mouse passes over it.
		Assert.Equal(0, LevelController.instance.waterResource);
		s.Do("hover ResDropped(Clone)/res\nwait 1");
		Assert.Equal("1", Count("water"));
		Assert.Null(Session.At("ResDropped(Clone)"));
	}

	[Fact]
	public void ClearingABlockerCostsItsPriceAndOpensThePathBehindIt()
	{
		var s = Session.InLevel("L07");
		s.Do("click Level/Buildings/food(Clone)/_colliders/c0\nwait 8\nclick Level/Buildings/blockerstone(Clone)/_colliders/c0");
		Assert.Equal("0", Count("food"));
		Assert.Equal("0", Count("crystall"));
		// The dialogue waits until the stone is gone.
		Assert.False(Session.At("UI/root/cinema_bottom/dialogue/window").activeSelf);
		s.Do("wait 10");
		Assert.Null(Session.At("Level/Buildings/blockerstone(Clone)"));
		// the staff piece behind the stone can be reached now: it says so
		Assert.True(Session.At("UI/root/cinema_bottom/dialogue/window").activeSelf);
	}

	[Fact]
	public void WhileTheWorkersAreBusyAClickQueuesTheOrderWithItsCostAndTheOrderRunsLater()
	{
		var s = Session.InLevel("L06");
		s.Do("click Level/Buildings/food(Clone)/_colliders/c0\nclick Level/Buildings/mainbuilding(Clone)/_colliders/c0");
		// The only worker is out for food, so the upgrade is queued as number 1 and its cost is
		// taken at once.
		Assert.True(Session.At("Level/Buildings/mainbuilding(Clone)/icon_check/flag").activeSelf);
		Assert.Equal("1", Session.Text("Level/Buildings/mainbuilding(Clone)/icon_check/flag/num"));
		Assert.Equal("0", Count("tree"));
		Assert.Equal("0", Count("crystall"));
		s.Do("wait 15");
		// Within 15 s both the food trip and the queued upgrade are done.
		Assert.Equal("8", Count("food"));
		Assert.True(Session.At("Level/Buildings/mainbuilding(Clone)/Level2").activeSelf);
		Assert.Equal(2, Units("worker"));
	}

	[Fact]
	public void ASecondClickCancelsAQueuedOrderAndRefundsItsCost()
	{
		var s = Session.InLevel("L06");
		s.Do("click Level/Buildings/food(Clone)/_colliders/c0\nclick Level/Buildings/mainbuilding(Clone)/_colliders/c0");
		Assert.Equal("0", Count("tree"));
		s.Do("click Level/Buildings/mainbuilding(Clone)/_colliders/c0");
		// A second click on the queued order removes it and refunds its 5 wood and 5 crystal.
		Assert.Null(Session.At("Level/Buildings/mainbuilding(Clone)/icon_check"));
		Assert.Equal("5", Count("tree"));
		Assert.Equal("5", Count("crystall"));
		s.Do("wait 15");
		// A cancelled order never runs.
		Assert.True(Session.At("Level/Buildings/mainbuilding(Clone)/Level1").activeSelf);
	}

	[Fact]
	public void TooFewResourcesAreRefusedWithWhatIsMissingAndASound()
	{
		var s = Session.InLevel("L07");
		s.Do("click Level/Buildings/well(Clone)/_colliders/c0");
		// 4 wood needed − 2 held = 2 missing.
		Assert.Equal("Не хватает: 2 дерева.", Session.Text("UI/root/buildingInfo_panel/back/text"));
		Assert.True(Session.Playing("block_error"));
		Assert.Null(Session.At("Level/Buildings/well(Clone)/icon_check"));
		// Nothing is spent, and the well stays broken.
		Assert.Equal("2", Count("tree"));
		s.Do("wait 8");
		Assert.True(Session.At("Level/Buildings/well(Clone)/Broken").activeSelf);
	}

	[Fact]
	public void ATargetBehindABlockerIsRefusedWithASound()
	{
		var s = Session.InLevel("L07");
		s.Do("click Level/Buildings/itemposoh2(Clone)/_colliders/c0");
		// itemposoh2 lies behind the stone, so the click is refused with the sound, no order is
		// made and Aerin is not sent.
		Assert.True(Session.Playing("block_error"));
		Assert.Null(Session.At("Level/Buildings/itemposoh2(Clone)/icon_check"));
		s.Do("wait 3");
		Assert.False(Session.At("Level/Units/aerin(Clone)").activeSelf);
	}
}
