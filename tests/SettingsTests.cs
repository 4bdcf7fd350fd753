/*
 * Checks that settings choices take effect and last: sound, language, keyboard layout, merging an
 * email account, and the outbound links and video. Some tests set a choice in Login's second start
 * and read it back in a later Play of the same phone, which relies on that phone's prefs file
 * being kept between starts.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class SettingsTests
{
	[Fact]
	public void SoundGoesOffAndStaysOffAfterARestartThenBackOn()
	{
		Player player = new Player();
		// Sound is switched off in one start; the next start must still show it off before the
		// toggle turns it back on.
		Assert.Contains("SOUND_BUTTON: [ ]", player.Login("Settings", "ToggleSound", "show"));
		string output = player.Play("Settings", "show", "ToggleSound", "show");
		Assert.Matches(@"SOUND_BUTTON: \[ \][\s\S]*SOUND_BUTTON: \[x\]", output);
	}

	[Fact]
	public void TheChosenLanguageTurnsTheTextsAndTheNewGameDictionary()
	{
		// MergeAccount with nothing typed raises the invalid-address popup, used here only to read
		// a text in the chosen language.
		string output = new Player().Login("Settings", "SelectLanguage", "English", "Back", "MergeAccount", "Merge",
			"CloseButton", "Back", "Back", "NewGame", "show");
		Assert.Contains("[Popup] Invalid details | Please enter a valid email address. | Continue", output);
		Assert.Contains("DICTIONARY_BUTTON/Label: English", output);
	}

	[Fact]
	public void TheChosenKeyboardIsKeptAndTheGameKeyboardFollowsIt()
	{
		Player player = new Player();
		player.Login("Settings", "SelectKeyboard", "AZERTY", "Back", "Back");
		string output = player.Play("NewGame", "EmailInvite", "type emailAddress keys@example.com", "Play", "wait 2",
			"BeginTurn", "wait 2", "show");
		// The letters of all keyboard tiles, in printed order, are joined so the whole layout is
		// compared at once.
		string keys = string.Concat(Regex.Matches(output, @"KEYBOARD_TILE\(Clone\)/Letter: (\w)").Select(m => m.Groups[1].Value));
		Assert.Equal("AZERTYUIOPQSDFGHJKLMWXCVBN", keys);
		// The Z tile's score value must follow its letter in the printed output.
		Assert.Matches(@"Letter: Z\s+\S+ScoreValue: 4\s", output);
	}

	[Fact]
	public void MergingAnEmailAccountAddsItsCreditsAndAWrongPasswordIsRefused()
	{
		string email = "merge" + Guid.NewGuid().ToString("N") + "@example.com";
		// The email account is made on its own phone first; after the merge this phone's total is
		// expected to be 150.
		Player.MakeEmailAccount(email);
		string output = new Player().Login("Settings", "MergeAccount", "type emailAddress " + email, "type password wrong", "Merge",
			"CloseButton", "type password secret", "Merge", "CloseButton", "show BaseElements", "Back", "Back");
		Assert.Contains("[Popup] Onjuist wachtwoord", output);
		Assert.Contains("[Popup] Accounts samengevoegd", output);
		Assert.Contains("CREDITS/Label: 150", output);
		// Both Backs after the merge must lead from Settings to MainMenu.
		Assert.Contains("> Back\n== SettingsMenu\n> Back\n== MainMenu", output);
	}

	[Fact]
	public void TheLinksAndTheVideoTutorialOpen()
	{
		string output = new Player().Login("LikeTwitter", "LikeFacebook", "Settings", "FEEDBACK_BUTTON", "Tutorial.Tutorial");
		Assert.Contains("OpenURL: http://twitter.com/ExampleWordGame", output);
		Assert.Contains("OpenURL: fb://profile/000000000000000", output);
		Assert.Contains("OpenURL: " + Constants.FEEDBACK_URL, output);
		Assert.Contains("PlayFullScreenMovie: http://media.example/nl/tutorial.mp4", output);
	}
}
