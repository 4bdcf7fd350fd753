/*
 * Checks the game list and the ways to start a game: turn groups with their status labels, a pull
 * to reload, random pairing by dictionary, invites by email, Twitter handle and Facebook friend,
 * deleting, and resigning seen from both sides. Mail makes a unique address, EmailLogin registers
 * it and plays the tutorial through to the main menu, and Invite opens a new game from one invite
 * menu. Several tests use two players in turn, where the first one's start leaves server state
 * that the second start then reads.
 */
using System;
using System.Linq;
using Xunit;

public class GamesListTests
{
	/// <summary>
	/// Ten hex digits of a new Guid keep each address apart from the accounts the shared server
	/// keeps across tests.
	/// </summary>
	private static string Mail() { return "p" + Guid.NewGuid().ToString("N").Substring(0, 10) + "@example.nl"; }

	private static string[] EmailLogin(string mail)
	{
		// After registration the tutorial runs and the credits popup is closed, so the returned
		// lines end on the main menu, ready for more.
		return new[] { "EmailLogin", "type EMAIL_ADDRESS " + mail, "type PASSWORD geheim", "type DISPLAY_NAME Anna", "Play", "wait 2" }
			.Concat(Player.Tutorial).Concat(new[] { "wait 2", "CloseButton", "wait 2" }).ToArray();
	}

	private static string[] Invite(string menu, string field, string id)
	{
		// The field name differs by menu (EMAIL_INPUT, TWITTER_INPUT), so the caller passes it;
		// 'wait 3' lets the new game reach the server.
		return new[] { "NewGame", menu, "type " + field + " " + id, "Play", "wait 3" };
	}

	[Fact]
	public void TheListShowsGamesByTurnAndResignedOnesAndAPullReloadsIt()
	{
		string anna = Mail();
		// An anonymous player invites anna first, so anna's account starts with a game where it is
		// her turn.
		new Player().Login(Invite("EmailInvite", "EMAIL_INPUT", anna));
		// Anna then invites two fresh addresses and resigns the first of those games, so the list
		// holds one of each status: her turn, opponent's turn and resigned.
		string output = new Player().Play(EmailLogin(anna)
			.Concat(Invite("EmailInvite", "EMAIL_INPUT", Mail())).Append("Resign").Append("wait 3")
			.Concat(Invite("EmailInvite", "EMAIL_INPUT", Mail())).Append("Back")
			.Concat(new[] { "ManageTheirTurnSessions", "pull", "wait 3", "show" }).ToArray());
		Assert.Contains("STATUS: Jouw beurt", output);
		Assert.Contains("STATUS: Tegenstander aan zet", output);
		Assert.Contains("STATUS: Opgegeven", output);
		// The pull built the rows again, which leaves the delete toggle off.
		Assert.Contains("3_THEIR_TURN/DELETE_TOGGLE_BUTTON/Child0: [ ]", output);
	}

	[Fact]
	public void ARandomOpponentJoinsTheWaitingGameInTheChosenDictionaryAndPlaysFirst()
	{
		// American: no other test waits there for an opponent.
		string[] random = { "NewGame", "SelectDictionary", "2_dictionaryButtonPrefab(Clone)", "Back", "show", "RandomOpponent", "wait 3", "CloseButton" };
		string waiting = new Player().Login(random.Concat(new[] { "NewGame", "RandomOpponent", "wait 3" }).ToArray());
		string joined = new Player().Login(random.Append("show").ToArray());
		Assert.Contains("DICTIONARY_BUTTON/Label: American", waiting);
		Assert.Contains("[Popup] Wachten op een tegenstander", waiting);
		Assert.Contains("[Popup] Al aan het wachten", waiting);
		Assert.Contains("== BeginTurnMenu", joined);
		Assert.Contains("LANGUAGE_FLAG: <flag_american>", joined);
	}

	[Fact]
	public void AnEmailInviteMakesAGameTheInviteeSeesAfterLoggingInWithThatAddress()
	{
		string anna = Mail();
		// The first entry is no address and must be refused. The second is anna's address in upper
		// case, and the game is still expected to reach her account.
		string inviter = new Player().Login("NewGame", "EmailInvite", "type EMAIL_INPUT geen-adres", "Play", "CloseButton",
			"type EMAIL_INPUT " + anna.ToUpperInvariant(), "Play", "wait 3");
		// After logging in, anna tries to invite her own address, which is refused with the
		// self-play popup.
		string invitee = new Player().Play(EmailLogin(anna).Append("show").Concat(Invite("EmailInvite", "EMAIL_INPUT", anna)).ToArray());
		Assert.Contains("[Popup] Ongeldige gegevens | Vul een geldig e-mailadres in.", inviter);
		Assert.Contains("== BeginTurnMenu", inviter);
		Assert.Contains("3_THEIR_TURN/TABLE/000_theirTurnGameSessionPrefab(Clone)/STATUS: Tegenstander aan zet", invitee);
		Assert.Contains("[Popup] Ongeldige gegevens | Je kunt niet tegen jezelf spelen.", invitee);
	}

	[Fact]
	public void ATwitterInviteNeedsAValidHandle()
	{
		string output = new Player().Login(Invite("TwitterInvite", "TWITTER_INPUT", "geen naam!").Append("CloseButton")
			.Concat(new[] { "type TWITTER_INPUT Tom_" + Guid.NewGuid().ToString("N").Substring(0, 8), "Play", "wait 3" }).ToArray());
		Assert.Contains("[Popup] Ongeldige gegevens | Vul een geldige Twitter-naam in.", output);
		Assert.Contains("== BeginTurnMenu", output);
	}

	[Fact]
	public void TheFacebookFriendsAreListedPlayersFirstAndATapInvitesOne()
	{
		Player player = new Player();
		// Masking the hash to its low 24 bits gives a non-negative number, so each run uses fresh
		// friend ids on the shared server.
		string id = (Guid.NewGuid().GetHashCode() & 0xffffff).ToString();
		player.Environment["FACEBOOK_ACCOUNT"] = id + "|Fay";
		// Friends are separated by ';' with fields id|name and an optional third field. Ann
		// Apple's 1 is expected to put her first, ahead of Bert and Carl.
		player.Environment["FACEBOOK_FRIENDS"] = id + "1|Bert Bee;" + id + "2|Ann Apple|1;" + id + "3|Carl Cee";
		string output = player.Login("NewGame", "FacebookInvite", "wait 3", "touch Slider/003_sliderObjectPrefab(Clone)", "show",
			"001_facebookFriendButton(Clone)/Button", "wait 3", "show");
		Assert.Contains("000_facebookFriendButton(Clone)/Button/nameLabel: Ann Apple", output);
		Assert.Contains("001_facebookFriendButton(Clone)/Button/nameLabel: Bert Bee", output);
		// The letter C jumps the list to Carl's row, the third of one-unit rows: its view goes to 125 - 2.5.
		Assert.Contains("SCROLLVIEW_PANEL: (scrolled to 122.5)", output);
		Assert.Contains("RIVAL_NAME: Bert Bee", output);
	}

	[Fact]
	public void ADeletedGameLeavesTheListAndStaysGoneAfterAPull()
	{
		// The invited game is the only one on this player's turn, so row 000 is the one deleted,
		// and after the pull its status must not come back.
		string output = new Player().Login(Invite("EmailInvite", "EMAIL_INPUT", Mail()).Append("Back").Concat(new[] {
			"ManageYourTurnSessions", "000_yourTurnGameSessionPrefab(Clone).Delete", "wait 2", "pull", "wait 3", "show" }).ToArray());
		// 'nothing to tap' would mean the Delete target was absent, so this guards that the delete
		// really ran.
		Assert.DoesNotContain("nothing to tap", output);
		Assert.DoesNotContain("yourTurnGameSessionPrefab(Clone)/STATUS", output);
	}

	[Fact]
	public void AResignedGameShowsResignedToTheOtherPlayerToo()
	{
		string bob = Mail();
		Player invitee = new Player();
		// Bob registers first so the invite reaches an existing account. His later start, after
		// the inviter resigns, must show the resigned status.
		invitee.Play(EmailLogin(bob));
		new Player().Login(Invite("EmailInvite", "EMAIL_INPUT", bob).Append("Resign").Append("wait 3").ToArray());
		Assert.Contains("STATUS: Opgegeven", invitee.Play("wait 3", "show"));
	}
}
