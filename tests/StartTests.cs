/*
 * Checks that a fresh start shows the splash screen with its login options, and that showing an
 * unknown screen only prints a note and no error.
 */
using Xunit;

public class StartTests
{
	[Fact]
	public void TheStartShowsTheLoginOptionsAndANameOfNoScreenLeavesItRunning()
	{
		string output = new Player().Play("show NoSuchScreen", "show");
		Assert.Contains("> show NoSuchScreen\n(no screen named NoSuchScreen)\n> show\n-- SplashMenu", output);
		Assert.Contains("LOGIN_OPTIONS_MOBILE", output);
		Assert.DoesNotContain("[error]", output);
	}
}
