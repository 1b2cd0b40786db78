using Xunit;

public class BootTests
{
	[Fact]
	public void J1_SplashGoesToMainMenuScene()
	{
		var o = HostRun.Run("wait 3\nscreen\n");
		Assert.Contains("screen MainMenuScene", HostRun.After(o, "screen"));
	}
}
