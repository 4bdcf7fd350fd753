/*
 * Covers the login paths from the splash screen: anonymous play with its one-time 50 credit bonus,
 * email registration and login on a second phone, the password reminder, Facebook login from the
 * device's account, and logging out. Each Player keeps its own prefs file, so a new Player acts as
 * another phone, while repeated Play calls on one Player are restarts of the same phone. Register
 * makes an account on a phone of its own, so a test can then log in to it from a new one.
 */
using System;
using System.Linq;
using Xunit;

public class LoginTests
{
	/// <summary>
	/// Eight hex digits of a Guid keep addresses distinct on the shared server.
	/// </summary>
	private static string NewAddress() { return "p" + Guid.NewGuid().ToString("N").Substring(0, 8) + "@example.com"; }

	/// <summary>Registers the address with password "geheim" and name Anna on its own phone.</summary>
	private static void Register(string email)
	{
		// The assert makes a test that relies on this account fail here if registration or the
		// tutorial did not reach the main menu.
		Assert.Contains("== MainMenu", new Player().Play(new[] { "EmailLogin", "type emailAddress " + email, "type password geheim", "type displayName Anna", "Play", "wait 2" }.Concat(Player.Tutorial).ToArray()));
	}

	[Fact]
	public void AnonymousPlayGetsTheBonusOnceAndTheNextStartKeepsTheAccount()
	{
		Player player = new Player();
		// 'show BaseElements' prints the credits label after the tutorial.
		string first = player.Play(new[] { "AnonymousLogin", "wait 2" }.Concat(Player.Tutorial).Append("show BaseElements").ToArray());
		Assert.Contains("== MainMenu", first);
		Assert.Contains("Je hebt 50 credits verdiend!", first);
		Assert.Contains("CREDITS/Label: 50", first);
		// This second start of the same phone has no login lines, so reaching MainMenu proves the
		// account was kept, and the bonus popup must not repeat.
		string next = player.Play("show BaseElements");
		Assert.Contains("== MainMenu", next);
		Assert.DoesNotContain("credits verdiend", next);
		Assert.Contains("CREDITS/Label: 50", next);
	}

	[Fact]
	public void EmailRegistersANewAddressOnceItHasAName()
	{
		// The invalid 'anna' is shown with its hint first. A new valid address with a password but
		// no name is then sent, which raises the missing-name popup, and only after the name is
		// typed does Play go through.
		string output = new Player().Play(new[] { "EmailLogin", "type emailAddress anna", "show",
			"type emailAddress " + NewAddress(), "type password geheim", "show", "Play", "CloseButton", "type displayName Anna", "Play", "wait 2" }.Concat(Player.Tutorial).ToArray());
		Assert.Contains("DISPLAY_NAME: [Vul een geldig e-mailadres in.]", output);
		Assert.Contains("TITLE: Nieuwe speler? Kies een spelersnaam.", output);
		Assert.Contains("[Popup] Ongeldige gegevens | Vul een spelersnaam in. | Verder", output);
		// MainMenu must come only after the name is typed, not after the first Play.
		Assert.True(output.IndexOf("== MainMenu") > output.IndexOf("> type displayName"));
	}

	[Fact]
	public void EmailKnowsTheAddressOnAnotherPhoneAndRefusesAWrongPassword()
	{
		string email = NewAddress();
		Register(email);
		Player phone = new Player();
		// A new Player is a separate phone, so the game can know the address only from the server.
		string wrong = phone.Play("EmailLogin", "type emailAddress " + email, "type password fout", "show", "Play");
		Assert.Contains("DISPLAY_NAME: [Het wachtwoord is onjuist.]", wrong);
		Assert.DoesNotContain("== MainMenu", wrong);
		// A checked login that is then edited to an invalid address, or to no password, is not sent.
		string right = phone.Play("EmailLogin", "type emailAddress " + email, "type password geheim", "type emailAddress anna", "Play",
			"type emailAddress " + email, "type password", "Play", "type password geheim", "show", "Play");
		// Of the three Play presses only the last has a valid address and a password, so the
		// logging-in popup must not appear before it.
		Assert.DoesNotContain("Bezig met inloggen", right.Substring(0, right.LastIndexOf("> Play")));
		Assert.Contains("DISPLAY_NAME: [Anna]", right);
		Assert.Contains("TITLE: Welkom terug", right);
		Assert.Contains("== MainMenu", right);
	}

	[Fact]
	public void ForgotPasswordChecksTheAddressSendsItAndGoesBackWithIt()
	{
		string email = NewAddress();
		Register(email);
		// The reminder is first asked for the invalid 'anna', which is refused, and then for the
		// registered address. Back then returns to the email screen still holding that address.
		string output = new Player().Play("EmailLogin", "type emailAddress anna", "ForgotPassword", "Send", "CloseButton",
			"type emailAddress " + email, "Send", "CloseButton", "Back", "show");
		Assert.Contains("[Popup] Ongeldige gegevens | Vul een geldig e-mailadres in. | Verder", output);
		Assert.Contains("[Popup] Wachtwoord verstuurd", output);
		Assert.Contains("-- EmailLoginMenu", output);
		Assert.Contains("EMAIL_ADDRESS: [" + email + "]", output);
	}

	[Fact]
	public void FacebookLogsInTheDevicesAccountWithItsFriendsAndFailsWithoutOne()
	{
		Player player = new Player();
		// The account and friends reach the game through environment variables in the id|name
		// form, with friends separated by ';'.
		player.Environment["FACEBOOK_ACCOUNT"] = "4242|Fien";
		player.Environment["FACEBOOK_FRIENDS"] = "77|Kees|1;78|Mies|0";
		string output = player.Play(new[] { "FacebookLogin", "wait 2" }.Concat(Player.Tutorial).Concat(new[] { "wait 2", "CloseButton", "NewGame", "FacebookInvite", "show" }).ToArray());
		Assert.Contains("== MainMenu", output);
		Assert.Contains("nameLabel: Kees", output);
		Assert.Contains("nameLabel: Mies", output);

		Player none = new Player();
		// An empty account setting is expected to make the login fail and leave the splash screen
		// with its options.
		none.Environment["FACEBOOK_ACCOUNT"] = "";
		output = none.Play("FacebookLogin", "show");
		Assert.Contains("[Popup] Inloggen | Bezig met inloggen...\n[error] Facebook login error", output);
		Assert.DoesNotContain("== MainMenu", output);
		Assert.Contains("-- SplashMenu", output);
		Assert.Contains("LOGIN_OPTIONS_MOBILE", output);
	}

	[Fact]
	public void LogOutShowsTheLoginOptionsAndTheEmailScreenOffersTheAddressAfterAnUnfinishedFacebookLogin()
	{
		string email = NewAddress();
		Player player = new Player();
		// The email account is registered and its tutorial finished on this phone, then the
		// Facebook account is emptied for the later starts.
		player.Play(new[] { "EmailLogin", "type emailAddress " + email, "type password geheim", "type displayName Anna", "Play", "wait 2" }.Concat(Player.Tutorial).Append("CloseButton").ToArray());
		player.Environment["FACEBOOK_ACCOUNT"] = "";
		// Back from the main menu logs out to the splash screen. The email screen then shows the
		// saved address, and the Facebook login is left failing.
		string output = player.Play("Back", "show", "EmailLogin", "show", "Back", "FacebookLogin");
		Assert.Contains("== SplashMenu", output.Substring(output.IndexOf("> Back")));
		Assert.Contains("LOGIN_OPTIONS_MOBILE", output);
		Assert.Contains("EMAIL_ADDRESS: [" + email + "]", output);
		// The next start shows the login options again and keeps the saved address.
		output = player.Play("show", "EmailLogin", "show");
		Assert.Contains("LOGIN_OPTIONS_MOBILE", output);
		Assert.Contains("EMAIL_ADDRESS: [" + email + "]", output);
	}
}
