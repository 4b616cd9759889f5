/*
 * Drives the Capital screen through Session.Do scripts of newline-separated commands (clicks,
 * hovers, typing, keys, waits in seconds), then reads objects by hierarchy path. It checks the
 * first visit's hint and naming, buying with cheat leaves, both kinds of refusal, scrolling, what
 * survives a restart, and the crystal window opened from a menu cheat.
 */
using UnityEngine;
using Xunit;

public class CapitalTests
{
	const string Ui = "Capital/back/ui/";

	// The menu's Capital on a first visit: the hint closes on a click elsewhere (the last element, too dear for no
	// leaves), then the city is named.
	static Session AtCapital()
	{
		var s = Session.AtMenu();
		s.Do("click Menu/back/buttons/btn_capital\nwait 2\nclick " + Ui + "elements/img20/btn\nwait 1\ntype Elvenhold\nkey Return\nwait 1");
		return s;
	}

	/// <summary>
	/// Alpha of a city building's SpriteRenderer: 0 while unbuilt, 1 once its element is bought.
	/// </summary>
	static float Alpha(string path) { return ((SpriteRenderer)Session.At(path).GetComponent(typeof(SpriteRenderer))).color.a; }

	[Fact]
	public void AnElementBuiltWithLeavesIsThereAgainAfterARestart()
	{
		var s = Session.AtMenu();
		s.Do("click Menu/back/buttons/btn_capital\nwait 2");
		Assert.True(Session.At("Capital/back").activeSelf);
		Assert.True(Session.At("UI/root/tutorial/windowTutorial/window").activeSelf);
		Assert.True(Session.Playing("el2_capital_theme"));
		s.Do("click " + Ui + "elements/img20/btn\nwait 1");
		Assert.True(Session.Open("windowNewPlayer"));
		s.Do("type Elvenhold\nkey Return\nwait 1");
		Assert.Equal("Elvenhold", Session.Text(Ui + "CapitalName"));

		// The cheats add 100, add 10 and take 10 leaves, leaving 100; the other fact shows U010
		// alone giving 10 and U100 then 110.
		s.Do("click " + Ui + "Cheats/U100\nclick " + Ui + "Cheats/U010\nclick " + Ui + "Cheats/D010");
		Assert.Equal("100", Session.Text(Ui + "leafs/text"));
		Assert.Equal(0f, Alpha("Capital/back/city/b1"));
		s.Do("hover " + Ui + "elements/img1/btn");
		Assert.Equal("36", Session.Text(Ui + "cost/cost"));
		// Buying spends the hovered cost: 100 - 36 = 64 leaves, and building b1 appears.
		s.Do("click " + Ui + "elements/img1/btn");
		Assert.Equal("64", Session.Text(Ui + "leafs/text"));
		Assert.Equal(1f, Alpha("Capital/back/city/b1"));
		s.Do("click " + Ui + "btnMenu\nwait 2");
		Assert.True(Session.At("Menu").activeSelf);
		Assert.False(Session.At("Capital/back").activeSelf);

		// After the restart the tutorial and name window stay shut, while name, leaves and
		// building come back from saved state.
		var r = s.Restart();
		r.Do("wait 9\nclick Intro/btn\nwait 2\nclick Menu/back/buttons/btn_capital\nwait 2");
		Assert.False(Session.At("UI/root/tutorial/windowTutorial/window").activeSelf);
		Assert.False(Session.Open("windowNewPlayer"));
		Assert.Equal("Elvenhold", Session.Text(Ui + "CapitalName"));
		Assert.Equal("64", Session.Text(Ui + "leafs/text"));
		Assert.Equal(1f, Alpha("Capital/back/city/b1"));
	}

	[Fact]
	public void AnElementIsRefusedForTooFewLeavesOrAMissingDependency()
	{
		var s = AtCapital();
		s.Do("click " + Ui + "Cheats/U010\nhover " + Ui + "elements/img1/btn\nclick " + Ui + "elements/img1/btn");
		// With only 10 leaves the cost turns red, nothing is spent and builded[0], img1's element,
		// stays false.
		Assert.Equal(Color.red, ((tk2dTextMesh)Session.At(Ui + "cost/cost").GetComponent(typeof(tk2dTextMesh))).color);
		Assert.Equal("10", Session.Text(Ui + "leafs/text"));
		Assert.False(Capital.instance.builded[0]);

		// the seventh element needs the eighth
		s.Do("click " + Ui + "Cheats/U100\nhover " + Ui + "elements/img7/btn\nclick " + Ui + "elements/img7/btn");
		// With 110 leaves the refusal comes from the dependency line, ending with the eighth
		// element's localized name; builded[6] is img7's element.
		Assert.True(Session.At(Ui + "cost/dep").activeSelf);
		Assert.EndsWith(LanguageManager_js.GetText("Capital.element8"), Session.Text(Ui + "cost/dep"));
		Assert.Equal("110", Session.Text(Ui + "leafs/text"));
		Assert.False(Capital.instance.builded[6]);
	}

	[Fact]
	public void TheArrowsScrollTheElements()
	{
		var s = AtCapital();
		s.Do("hover " + Ui + "arrowRight\nclick " + Ui + "arrowRight\nwait 1");
		// Each arrow click shifts the strip by 112 units; the 3 is the comparison's decimal
		// precision.
		Assert.Equal(-112f, Session.At(Ui + "elements").transform.localPosition.x, 3);
		s.Do("hover " + Ui + "arrowLeft\nclick " + Ui + "arrowLeft\nwait 1");
		Assert.Equal(0f, Session.At(Ui + "elements").transform.localPosition.x, 3);
	}

	[Fact]
	public void AMenuCrystalButtonShowsThatCrystalInTheRing()
	{
		var s = Session.AtMenu();
		s.Do("click Menu/back/cheats/c3\nwait 3");
		Assert.True(Session.Open("windowCrystall"));
		const string ring = "UI_windows/windowCrystall/window/content/crystall/center/";
		Assert.True(Session.At(ring + "3").activeSelf);
		Assert.False(Session.At(ring + "4").activeSelf);
		Assert.Equal(1f, ((tk2dSprite)Session.At(ring + "3/crystal").GetComponent(typeof(tk2dSprite))).color.a);
		s.Do("click UI_windows/windowCrystall/window/footer/button_ok\nwait 2");
		Assert.False(Session.Open("windowCrystall"));
	}
}
