/*
 * Drives the game through Player starts to check chat between two players and the TV show mode. A
 * chat sent by an anonymous inviter must show at once, be pushed to the invitee's address and
 * arrive in order with an unread count. A show round must display its letters and save the score
 * for an account player, but only warn an anonymous one. With the server's NoShowOnAir flag set,
 * the next broadcast dates are listed instead of a round. Tests read the printed output, and one
 * also reads the server's Stored records.
 */
using System;
using System.Linq;
using Xunit;

public class ChatTvShowTests
{
	/// <summary>
	/// A player whose account is made (anonymous, or by email when given); the next start logs in by itself.
	/// </summary>
	private static Player Registered(string email)
	{
		// A null email takes Login's anonymous path with no further lines. Otherwise the email
		// form is filled and sent, and 'wait 3' gives the request time to return before the
		// process ends.
		Player player = new Player();
		if (email == null)
			player.Login();
		else
			player.Play("EmailLogin", "type emailAddress " + email, "type password geheim1", "type displayName Rik", "Play", "wait 3");
		return player;
	}

	[Fact]
	public void ChatLinesShowAtOnceAndReachTheOpponentInOrderWithTheUnreadCount()
	{
		// A fresh random address per run keeps the invitee apart from accounts made earlier on the
		// shared server.
		string email = "chat-" + Guid.NewGuid().ToString("N")[..8] + "@example.com";
		// Een and Twee are sent in one chat visit, and Drie in a second visit after a full turn
		// ('wait 125'). The first two are expected to arrive as one push, and Drie as its own.
		string sent = Registered(null).Play("wait 2", "CloseButton", "NewGame", "EmailInvite", "type emailAddress " + email, "Play", "wait 3",
			"StartChat", "wait 2", "type inputField Een", "Send", "show", "type inputField Twee", "Send", "wait 6", "Back",
			"BeginTurn", "wait 125", "StartChat", "wait 2", "type inputField Drie", "Send", "wait 6", "Back");
		// Slicing between the first Send and the next typed line proves Een was shown before
		// anything else was typed.
		Assert.Contains("ChatText: Een", sent[sent.IndexOf("> Send")..sent.IndexOf("> type inputField Twee")]);
		Assert.Matches(@"\[push\] to E_chat-[^:]*: [^:]+: +/ Een / Twee\n", sent);
		Assert.Matches(@"\[push\] to E_chat-[^:]*: [^:]+: Drie\n", sent);
		// Back from the chat returns to the menu that opened it: BeginTurnMenu the first time and
		// EndTurnMenu after the turn.
		Assert.Matches(@"> Back\n== BeginTurnMenu\n(.|\n)*== EndTurnMenu(.|\n)*> Back\n== EndTurnMenu", sent);
		string read = Registered(email).Play("wait 2", "CloseButton", "000_yourTurnGameSessionPrefab(Clone)", "wait 3", "show", "StartChat", "wait 2", "show");
		// The button counts all three unread lines before the chat is opened.
		Assert.Contains("CHAT_BUTTON/Label: 3", read);
		Assert.Matches(@"ChatText: Een\n.*\n.*ChatText: Twee\n.*\n.*ChatText: Drie", read);
	}

	[Fact]
	public void AnAccountPlayerPlaysTheShowsLettersAndSubmitsTheScore()
	{
		string output = Registered("tv-" + Guid.NewGuid().ToString("N")[..8] + "@example.com").Play("wait 2", "CloseButton", "NewTvShowGame", "wait 3", "show", "wait 125", "SubmitScore", "wait 2");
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
		string output = Registered(null).Play("wait 2", "CloseButton", "NewTvShowGame", "wait 3", "CloseButton", "wait 125", "SubmitScore", "wait 1");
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
			string output = Registered(null).Play("wait 2", "CloseButton", "NewTvShowGame", "wait 3");
			Assert.Matches(@"\[LargePopup\] Komende uitzendingen \| De volgende uitzendingen zijn op:( \w+ \d{1,2} \w+ om \d\d:\d\d){3}\n", output);
			Assert.DoesNotContain("== InGameMenu", output);
		}
		finally
		{
			Player.Server.NoShowOnAir = false;
		}
	}
}
