using Xunit;

public class StartTests
{
	[Fact]
	public void FirstStartAsksTheNameAndOpensTheMenuWithItsMusic()
	{
		var s = new Session();
		s.Do("wait 9\nclick Intro/btn\nwait 2");
		Assert.True(Session.Open("windowNewPlayer"));
		s.Do("type Bob\nkey Return\nwait 1");
		Assert.False(Session.Open("windowNewPlayer"));
		Assert.True(Session.At("Menu").activeSelf);
		Assert.Equal("Bob", Session.Text("Menu/back/player/name"));
		Assert.True(Session.Playing("el2_main_menu_theme"));
	}
}
