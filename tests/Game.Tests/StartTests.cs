using System.IO;
using UnityEngine.Host;
using Xunit;

public class StartTests
{
	// Left alone, the logos and the intro end by themselves; the first start runs without an exception.
	[Fact]
	public void FirstStartAsksTheNameAndOpensTheMenuWithItsMusic()
	{
		var s = new Session();
		// Nothing is clicked: the logos and the intro must end without input.
		s.Do("wait 9\nwait 30");
		Assert.True(Session.Open("windowNewPlayer"));
		s.Do("type Bob\nkey Return\nwait 1");
		Assert.False(Session.Open("windowNewPlayer"));
		Assert.True(Session.At("Menu").activeSelf);
		Assert.Equal("Bob", Session.Text("Menu/back/player/name"));
		Assert.True(Session.Playing("el2_main_menu_theme"));
		Assert.Equal(0, Engine.Errors);
		// The first player must already have a savegame name in users.xml.
		Assert.DoesNotContain("<user filename=\"\"", File.ReadAllText(Path.Combine(s.Home, ".config\\8floor\\ElvenLegend2\\users.xml")));
	}
}
