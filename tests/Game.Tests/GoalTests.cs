// Bonuses, level goals and the timer with its stars, in the standard mode (2): L03 (a speed bonus at 40 % of
// the bar, a freeze bonus at 80 %, the bar full after 40 s), L08 (goals: repair the farm, collect 10 food; its tutorial
// is closed first) and L07 (480 s; the third star falls at 50 % of the time left, the second at 25 %).
using UnityEngine;
using Xunit;

public class GoalTests
{
	const string Bonus = "UI/root/bonus_panel/back/fill/Bonus(Clone)#1";
	const string Goals = "UI/root/tasks/container/Task(Clone)";

	/// <summary>
	/// Alpha of the bonus's gray overlay: 0 while the bonus is ready, 1 while the bar has not
	/// reached it yet.
	/// </summary>
	static float Gray(string bonus) { return ((tk2dSprite)Session.At(bonus + "/gray").GetComponent(typeof(tk2dSprite))).color.a; }

	static bool Shown(string path) { return Session.At(path).activeSelf; }

	[Fact]
	public void ABonusThatTheBarHasPassedExplainsItselfAndFreezesTheClockForItsTimeThenTheBarStartsAgain()
	{
		var s = Session.InLevel("L03");
		// 20 s of a 40 s bar is 50 %, which is past the speed bonus (40 %, 16 s) but short of the
		// freeze (80 %, 32 s).
		s.Do("wait 20");
		Assert.Equal(0f, Gray("UI/root/bonus_panel/back/fill/Bonus(Clone)#0"));
		Assert.Equal(1f, Gray(Bonus));
		// A click on a bonus that is not ready yet starts nothing.
		s.Do("click " + Bonus + "\nout\nwait 1");
		Assert.False(Shown(Bonus + "/text"));
		Assert.False(BonusController.instance.IsActiveBonus(BonusController.BonusType.freeze));

		// 20 + 1 + 12 = 33 s, which is past the freeze's 32 s.
		s.Do("wait 12\nhover " + Bonus);
		Assert.Equal(0f, Gray(Bonus));
		Assert.Equal("Заморозка: время останавливается.", Session.Text("UI/root/bonus_panel/bonusInfo/0/0"));
		s.Do("out");
		Assert.False(Shown("UI/root/bonus_panel/bonusInfo"));

		float time = LevelController.instance.LevelTime;
		s.Do("click " + Bonus + "\nout\nwait 5");
		Assert.Equal("9", Session.Text(Bonus + "/text"));
		// The 0.1 s allows for the frame of the click; otherwise the clock stands for the whole 5
		// s.
		Assert.True(LevelController.instance.LevelTime < time + 0.1f);
		s.Do("wait 11");
		Assert.False(Shown(Bonus + "/text"));
		Assert.False(BonusController.instance.IsActiveBonus(BonusController.BonusType.freeze));
		// By 16 s after the click the freeze is over and the clock counts again.
		Assert.True(LevelController.instance.LevelTime > time + 0.5f);
		// the bar started again at the click: the freeze is not ready again before 32 s
		Assert.Equal(1f, Gray(Bonus));
	}

	[Fact]
	public void TheGoalsAreStruckOutAsTheyAreMetAndWhenAllAreTheUnitsLeaveAndTheLevelIsWon()
	{
		var s = Session.InLevel("L08");
		s.Do("click UI/root/tutorial/windowTutorial/window/header/button_x\nwait 1");
		Assert.Equal("Почините ферму", Session.Text(Goals + "#0"));
		Assert.Equal("Соберите 10 еды", Session.Text(Goals + "#1"));
		Assert.NotNull(Session.At("Level/Buildings/farm(Clone)/icons/icon_task"));
		// Three gathering trips come before the farm's repair, each waiting 8 s so the worker is
		// home again.
		s.Do("click Level/Buildings/tree(Clone)/_colliders/c0\nwait 8\nclick Level/Buildings/water(Clone)/_colliders/c0\nwait 8");
		s.Do("click Level/Buildings/water(Clone)/_colliders/c0\nwait 8\nclick Level/Buildings/farm(Clone)/_colliders/c0\nwait 8");
		Assert.True(Shown(Goals + "#0/stroke"));
		Assert.Null(Session.At("Level/Buildings/farm(Clone)/icons/icon_task"));
		Assert.False(Shown(Goals + "#1/stroke"));

		// the farm yields one food every 10 s: nine are not ten
		s.Do("wait 98");
		Assert.Equal("9", Session.Text("UI/root/resources_panel/back/food/num"));
		Assert.False(Shown(Goals + "#1/stroke"));
		// 98 + 8 = 106 s after the repair, the tenth food strikes out the second goal.
		s.Do("wait 8");
		Assert.Equal("10", Session.Text("UI/root/resources_panel/back/food/num"));
		Assert.True(Shown(Goals + "#1/stroke"));
		Assert.Equal(Worker.UnitState.Happy, UnitsController.instance.Workers[0].CurrentState);
		// All goals are met, but the win waits until the units have left, which takes at most 10
		// s.
		Assert.False(Session.Open("windowWinner"));
		s.Do("wait 10");
		Assert.True(Session.Open("windowWinner"));
	}

	[Fact]
	public void TheStarsFallAsTheTimeRunsAndAtItsLimitTheLevelIsLost()
	{
		var s = Session.InLevel("L07");
		const string star = "UI/root/timer_panel/back/star_position_";
		// star_position_1 holds the third star, which falls at 240 s: it is still there at 230 s
		// and gone at 242 s.
		s.Do("wait 230");
		Assert.True(Shown(star + "1/frame"));
		s.Do("wait 12");
		Assert.False(Shown(star + "1/frame"));
		Assert.True(Shown(star + "2/frame"));
		// 242 + 120 = 362 s, past the second star's 360 s (25 % of 480 s left).
		s.Do("wait 120");
		Assert.False(Shown(star + "2/frame"));
		s.Do("wait 107.5");
		// Shortly before the limit the hurry-up sound plays and the level is not lost yet.
		Assert.True(Session.Playing("hurryup"));
		Assert.False(Session.Open("windowLooser"));
		s.Do("wait 10");
		Assert.True(Session.Open("windowLooser"));
		// The clock stops exactly at the limit, not past it.
		Assert.Equal(480f, LevelController.instance.LevelTime);
	}

	// L07 in the game mode chosen at the first Play.
	static Session InL07(string mode)
	{
		var s = Session.AtMenu();
		s.Do("click Menu/back/buttons/btn_Play\nwait 2\nclick UI_windows/windowMode/window/content/" + mode + "\nclick UI_windows/windowMode/window/footer/button_ok\nwait 2");
		// F4 turns on the cheat mode so the locked L07 can start; the first click selects it and
		// the second starts it.
		s.Do("key F4\nclick Map/Screen/back/Buttons/L07\nclick Map/Screen/back/Buttons/L07\nwait 6");
		s.Do("click UI_windows/windowBriffing/window/footer/button\nwait 1\nclick UI/root/pause/collider\nwait 1");
		return s;
	}

	[Fact]
	public void TheClockStandsInTheFirstModeAndRunsFasterToTheShorterLimitInTheThird()
	{
		var s = InL07("mode1");
		// Mode 1 has no star panel.
		Assert.False(Shown("UI/root/timer_panel/back/star_position_1"));
		s.Do("wait 500");
		Assert.False(Session.Open("windowLooser"));
		Assert.True(LevelController.instance.LevelTime < 1);

		s = InL07("mode3");
		// The 400 s limit falls between 340 and 348 s of play, so the clock runs between 400 / 348
		// ≈ 1.15 and 400 / 340 ≈ 1.18 times real time.
		s.Do("wait 340");
		Assert.False(Session.Open("windowLooser"));
		s.Do("wait 8");
		Assert.True(Session.Open("windowLooser"));
		Assert.Equal(400f, LevelController.instance.LevelTime);
	}
}
