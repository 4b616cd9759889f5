// Tutorial hints, dialogues, in-level cinemations and chapter cinematics, through the player: L08 (the
// market's hint at the first unpause, its cinemation and the moon crystal's chained speech), L02 (the resources hint,
// its cross and "don't show again") and L01 (the chapter's pages, the start cinemation and its skip button).
using System.Globalization;
using UnityEngine;
using UnityEngine.Host;
using Xunit;

public class StoryTests
{
	const string Hint = "UI/root/tutorial/windowTutorial/window";
	const string Talk = "UI/root/cinema_bottom/dialogue/window";

	static string Text(string key) { return LanguageManager_js.GetText(key); }

	// L01 from the map: its cinematic skipped, the briefing's Ok and the click on the pause overlay that starts it.
	static Session InL01()
	{
		var s = Session.AtMap();
		// The cinematic is skipped, then the loading gets six seconds before the briefing.
		s.Do("click Map/Screen/back/Buttons/L01\nclick Map/Screen/back/Buttons/L01\nwait 3\nclick Cinematic/back/btnSkip\nwait 6");
		s.Do("click UI_windows/windowBriffing/window/footer/button\nwait 1\nclick UI/root/pause/collider");
		return s;
	}

	[Fact]
	public void AHintComesAtItsEventPointsAtItsTargetAndClosesOnTheClickItAsksFor()
	{
		// InLevel ends with the pause-overlay click, the first unpause, which is when this hint
		// appears and the clock starts.
		var s = Session.InLevel("L08");
		Assert.True(Session.At(Hint).activeSelf);
		Assert.Equal(Text("Tutorial.L08_1_1"), Session.Text(Hint + "/content/text1"));
		Assert.True(LevelController.instance.LevelTime > 0);
		var market = (Building)Session.At("Level/Buildings/market(Clone)").GetComponent(typeof(Market));
		var arrow = Session.At("UI/root/tutorial/arrow0");
		Assert.True(arrow.activeSelf);
		// The arrow must sit on the market's collider centre, to 3 decimals, in both x and y.
		Assert.Equal(market.ColliderCenter.x, arrow.transform.position.x, 3);
		Assert.Equal(market.ColliderCenter.y, arrow.transform.position.y, 3);

		// The click on the market is the one the hint asks for. It closes the hint and the arrow.
		s.Do("click Level/Buildings/market(Clone)/_colliders/c0\nwait 1");
		Assert.False(Session.At(Hint).activeSelf);
		Assert.False(arrow.activeSelf);
		Assert.NotNull(Session.At("Level/Buildings/market(Clone)/icon_check"));
	}

	[Fact]
	public void TheCrossClosesAHintAndDontShowAgainKeepsTheNextOnesAway()
	{
		var s = Session.InLevel("L02");
		Assert.Equal(Text("Tutorial.L02_1_1"), Session.Text(Hint + "/content/text1"));
		s.Do("click " + Hint + "/content/dontshow/cb");
		Assert.True(Session.At(Hint + "/content/dontshow/cb/on").activeSelf);
		Assert.True(Session.At(Hint).activeSelf);
		s.Do("click " + Hint + "/header/button_x\nwait 1");
		Assert.False(Session.At(Hint).activeSelf);
		Assert.False(Tutorial.instance.show);

		// the altar's hint (L02_2) would come when the worker has taken its resource
		s.Do("click Level/Buildings/renewable(Clone)/_colliders/c0\nwait 10");
		// A tree count of 3 shows that the worker came back. Still no hint, and current stays at
		// the first one.
		Assert.Equal("3", Session.Text("UI/root/resources_panel/back/tree/num"));
		Assert.False(Session.At(Hint).activeSelf);
		Assert.Equal("ShowL02_1", Tutorial.instance.current);
	}

	[Fact]
	public void ASpeechPagesWithNextIntoTheSpeechItNamesAndItsEndShowsTheMoonCrystal()
	{
		var s = Session.InLevel("L08");
		s.Do("click Level/Buildings/market(Clone)/_colliders/c0\nwait 6");
		Assert.True(Session.At(Talk).activeSelf);
		Assert.Equal("Прошлой ночью с неба упал сияющий камень.", Session.Text(Talk + "/text"));
		Assert.True(Session.At(Talk + "/frame1").activeSelf);

		// Next moves to the speech that the first names, with its own frame.
		s.Do("click " + Talk + "/btnNext\nwait 1");
		Assert.Equal("Это лунный кристалл! Сохраним его.", Session.Text(Talk + "/text"));
		Assert.True(Session.At(Talk + "/frame2").activeSelf);
		s.Do("click " + Talk + "/btnNext\nwait 6");
		Assert.False(Session.At(Talk).activeSelf);
		Assert.True(Session.Open("windowCrystall"));
		Assert.True(Session.At("UI_windows/windowCrystall/window/content/crystall/center/1").activeSelf);
	}

	[Fact]
	public void TheStartCinemationMovesTheCameraAndAerinUntilItsSkipButtonThenTheFirstHintComes()
	{
		var s = InL01();
		s.Do("wait 2");
		Assert.True(CinemaController.instance.IsPlaying);
		Assert.True(Session.Playing("el2_dialogs_theme"));
		Assert.Equal("Ха-ха-ха! Теперь этот лес принадлежит мне!", Session.Text(Talk + "/text"));
		var level = Session.At("Level").transform;
		// A scale above 1 is the camera zoom of the cinemation. The skip must bring it back to
		// exactly 1.
		Assert.True(level.localScale.x > 1);
		var actor = Session.At("Level/CinemaUnits/actor_aerin");
		Assert.True(actor.activeSelf);
		// Aerin starts at waypoint 13's x, to 3 decimals.
		Assert.Equal(WayPointsController.instance.GetByIndex(13).transform.position.x, actor.transform.position.x, 3);

		s.Do("click UI/root/cinema_skip/btn\nwait 3");
		Assert.False(CinemaController.instance.IsPlaying);
		Assert.False(Session.At(Talk).activeSelf);
		Assert.False(actor.activeSelf);
		Assert.Equal(1f, level.localScale.x);
		Assert.True(Session.At(Hint).activeSelf);
		Assert.Equal(Text("Tutorial.L01_1_1"), Session.Text(Hint + "/content/text1"));
	}

	// On a machine whose numbers take a decimal comma (a Russian one), the level file's "1,1.2" is still a zoom from 1 to 1.2.
	[Fact]
	public void OnAMachineWithADecimalCommaTheLevelLoadsWholeAndItsCinemationZooms()
	{
		// The culture is put back in finally so that later tests keep their own.
		var culture = CultureInfo.CurrentCulture;
		var comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
		comma.NumberFormat.NumberDecimalSeparator = ",";
		// The group separator has to differ from the new decimal comma. A space is used, as on
		// such machines.
		comma.NumberFormat.NumberGroupSeparator = " ";
		CultureInfo.CurrentCulture = comma;
		try
		{
			var s = InL01();
			s.Do("wait 2");
			Assert.Equal(0, Engine.Errors);
			Assert.True(CinemaController.instance.IsPlaying);
			// A zoom that is under way stays between 1.01 and 1.2. A misread "1.2" would leave it
			// at 1 or push it outside.
			Assert.InRange(Session.At("Level").transform.localScale.x, 1.01f, 1.2f);
		}
		finally { CultureInfo.CurrentCulture = culture; }
	}

	[Fact]
	public void AChapterCinematicPagesWithNextAndItsLastPageLoadsTheLevel()
	{
		var s = Session.AtMap();
		s.Do("click Map/Screen/back/Buttons/L01\nclick Map/Screen/back/Buttons/L01\nwait 3");
		const string page = "Cinematic/back/back/L01(Clone)/";
		Assert.True(Session.Playing("el2_cutscenes_theme"));
		Assert.Equal(Text("Cinematic.L01.0"), Session.Text("Cinematic/back/text"));
		Assert.True(Session.At(page + "p0").activeSelf);
		s.Do("click Cinematic/back/btnNext\nwait 2");
		Assert.Equal(Text("Cinematic.L01.1"), Session.Text("Cinematic/back/text"));
		Assert.False(Session.At(page + "p0").activeSelf);
		// After two seconds the new page's picture is fully faded in.
		Assert.Equal(1f, ((SpriteRenderer)Session.At(page + "p1/img").GetComponent(typeof(SpriteRenderer))).color.a);
		s.Do("click Cinematic/back/btnNext\nwait 2");
		Assert.Equal(Text("Cinematic.L01.2"), Session.Text("Cinematic/back/text"));
		s.Do("click Cinematic/back/btnNext\nwait 6");
		Assert.False(Session.At("Cinematic/back").activeSelf);
		Assert.True(Session.Open("windowBriffing"));
		Assert.Equal("L01", LevelController.instance.LevelName);
	}

	[Fact]
	public void TheLastLevelWonShowsTheOutroWhoseSkipGoesToTheMenu()
	{
		var s = Session.InLevel("L40");
		// F3 brings up the winner window here. L40 is the last level, so its Ok leads to the
		// outro.
		s.Do("key F3\nwait 3\nclick UI_windows/windowWinner/window/footer/button_ok\nwait 4");
		Assert.True(Session.At("Cinematic/back").activeSelf);
		Assert.Equal(Text("Cinematic.Outro.0"), Session.Text("Cinematic/back/text"));
		s.Do("click Cinematic/back/btnSkip\nwait 4");
		Assert.False(Session.At("Cinematic/back").activeSelf);
		Assert.True(Session.At("Menu").activeSelf);
	}
}
