using Xunit;

public class StartTests
{
	[Fact]
	public void TheStartShowsTheLoginOptions()
	{
		string output = new Player().Play("show");
		Assert.Contains("== SplashMenu", output);
		Assert.Contains("LOGIN_OPTIONS_MOBILE", output);
		Assert.DoesNotContain("[error]", output);
	}
}
