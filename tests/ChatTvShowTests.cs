using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class ChatTvShowTests
{
	[Fact]
	public void AnAccountPlayerPlaysTheShowsLettersAndSubmitsTheScore()
	{
		string email = "tv-" + Guid.NewGuid().ToString("N")[..8] + "@example.com";
		string output = new Player().Play("EmailLogin", "type emailAddress " + email, "type password geheim1", "type displayName Tessa", "Play", "wait 3", "CloseButton",
			"NewTvShowGame", "wait 3", "show", "wait 125", "SubmitScore", "wait 2");
		string round = output[output.IndexOf("== InGameMenu")..];
		Assert.DoesNotContain("Anoniem spelen", output);
		Assert.Contains("INGAME_GAME_TILE(Clone)/Letter: E", round);
		Assert.Contains("INGAME_GAME_TILE(Clone)/Letter: R", round);
		Assert.Contains("== MainMenu", round[round.IndexOf("> SubmitScore")..]);
		var saved = Player.Server.Stored.Last(r => r["endpoint"] == "saveshowdata.php");
		Assert.Equal("1", saved["tvshowid"]);
		Assert.True(saved.ContainsKey("score") && saved.ContainsKey("playedwords"));
	}

	[Fact]
	public void AnAnonymousPlayerIsWarnedAndAskedToLogInToSubmit()
	{
		string output = new Player().Login("NewTvShowGame", "wait 3", "CloseButton", "wait 125", "SubmitScore", "wait 1");
		Assert.Contains("[Popup] Anoniem spelen", output);
		Assert.Contains("== InGameMenu", output);
		Assert.Matches(@"\[Popup\] Score niet verstuurd \| [^\n]*Log in", output);
		Assert.DoesNotContain("saveshowdata", output);
	}

	[Fact]
	public void WithNoShowOnAirTheNextDatesAreListed()
	{
		Player.Server.NoShowOnAir = true;
		try
		{
			string output = new Player().Login("NewTvShowGame", "wait 3");
			Assert.Matches(@"\[LargePopup\] Komende uitzendingen \| De volgende uitzendingen zijn op:( \w+ \d{1,2} \w+ om \d\d:\d\d){3}\n", output);
			Assert.DoesNotContain("== InGameMenu", output);
		}
		finally
		{
			Player.Server.NoShowOnAir = false;
		}
	}
}
