/*
 * Plays turns between two new players paired at random, checking booster prices and credits, word
 * scoring, timed boosters, the free word, extra time, the replay at the round's end and the result
 * both players see. Paired makes the first player wait for a random opponent, then logs in a
 * seeded second player who joins and runs the given turn lines. The first start must finish before
 * the second begins, because the server pairs whoever is waiting. Later starts of either player
 * continue the same game.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// A turn between two new players paired at random. The second player's letters come from seed 1:
/// I and R (Dutch words BIER 7, VIER 8, DIER 6).
/// </summary>
public class TurnTests
{
	private static Player Seeded()
	{
		Player player = new Player();
		// A fixed seed makes this player's letters repeatable.
		player.Environment["GAME_RANDOM_SEED"] = "1";
		return player;
	}

	private static string Played(string word, int score)
	{
		// Matches a word row and its score row exactly as printed, so a word's score can be
		// checked without ambiguity.
		return "PLAYER_WORD(Clone)/Word: " + word + "\n  Panel/Anchor_LEFT/WORDS/INGAME_PLAYER_WORD(Clone)/Score: " + score + "\n";
	}

	/// <summary>The first player waits for a random opponent; the second joins and begins.</summary>
	private static (Player, Player, string) Paired(params string[] turn)
	{
		Player first = new Player();
		first.Login("NewGame", "RandomOpponent", "wait 3");
		Player second = Seeded();
		// 'wait 6' gives the join time to finish before the turn lines run.
		string output = second.Login(new[] { "NewGame", "RandomOpponent", "wait 6" }.Concat(turn).ToArray());
		return (first, second, output);
	}

	[Fact]
	public void BeginTurnAddsThePricesRefusesTooFewCreditsAndOpensTheLetters()
	{
		// Boosters 1 and 2 together show 85 as the total price, and BeginTurn is then refused.
		// Deselecting booster 1 lets the turn begin, with 5 credits left.
		var (_, _, output) = Paired("1_BOOSTER", "2_BOOSTER", "show", "BeginTurn", "CloseButton", "1_BOOSTER", "BeginTurn", "wait 1", "show", "show BaseElements");
		Assert.Contains("CREDITS_STACK_LABEL: 85", output);
		Assert.Contains("[Popup] Niet genoeg credits", output);
		Assert.Contains("TILE_HOLDER/INGAME_GAME_TILE(Clone)/Letter: I\n", output);
		Assert.Contains("TILE_HOLDER/INGAME_GAME_TILE(Clone)/Letter: R\n", output);
		Assert.Contains("CREDITS/Label: 5", output);
	}

	[Fact]
	public void TypedWordsScoreOnceAndOnlyWhenTheyAreWords()
	{
		// BIER is typed twice, and the repeat scores 0. XIR is no word and must not be played, and
		// Backspace with the Escapes clears the entry before VIER.
		var (_, _, output) = Paired("BeginTurn", "wait 1", "key B I E R Return", "key B I E R Return", "key X I R Return", "wait 3", "show",
			"key Backspace Escape Escape Escape", "key V I E R Return", "wait 3", "show");
		Assert.Contains(Played("BIER", 7), output);
		Assert.Contains(Played("BIER", 0), output);
		Assert.DoesNotContain("PlayWord: XIR", output);
		Assert.Contains(Played("VIER", 8), output);
	}

	[Theory]
	[InlineData("1_BOOSTER", "wait 11", "Score: 14", "doubleword")]   // the next word after 10 seconds counts double
	[InlineData("3_BOOSTER", "wait 5", "Score: 8", "doubleletter")]   // after 4 seconds the key D counts double: DIER
	public void BoostersFireAtTheirTimesAndMultiply(string booster, string wait, string score, string icon)
	{
		string word = booster == "1_BOOSTER" ? "key B I E R Return" : "key D I E R Return";
		// The wait lets the booster fire before the word is typed.
		var (_, _, output) = Paired(booster, "BeginTurn", wait, "show", word, "wait 3", "show");
		Assert.Contains("PLAYER/BOOSTER_INDICATORS/BOOSTER_1: <icon_booster_" + icon + "_active>", output);
		Assert.Contains("PLAYER_WORD(Clone)/" + score, output);
	}

	[Fact]
	public void TheFreeWordFitsTheWordBarIsPlacedWholeAndScores()
	{
		// Each dictionary's stored words are split and decrypted, so no word may exceed the word
		// bar's slots.
		foreach (WordDictionaryData.Dictionaries dictionary in Enum.GetValues(typeof(WordDictionaryData.Dictionaries)))
		{
			string[] stored = ((TextAsset)Resources.Load("Data/Dictionaries/" + dictionary)).text.Split(LetrzScrambler.instance.delimiter);
			Assert.True(stored.Max(word => WordDictionaryWordList.Decrypt(word).Length) <= Constants.MAX_SLOTS_VISIBLE, dictionary + " holds a word longer than the word bar");
		}
		// Merging an email account's credits pays for the free words (75)
		string email = "free" + Guid.NewGuid().ToString("N") + "@example.com";
		Player.MakeEmailAccount(email);
		new Player().Login("NewGame", "RandomOpponent", "wait 3");
		// This seeded player merges the email account's credits and is paired with the waiting
		// player. It takes booster 4 and presses Return after 10 seconds, which plays the free
		// word.
		string output = Seeded().Login("Settings", "MergeAccount", "type emailAddress " + email, "type password secret", "Merge", "CloseButton", "Back", "Back",
			"NewGame", "RandomOpponent", "wait 6", "4_BOOSTER", "BeginTurn", "wait 10", "key Return", "wait 3", "show");
		// The free word is read from the output; it must be played once and score at least 1.
		string free = Regex.Match(output, @"Free word: (\w+)").Groups[1].Value;
		Assert.Contains("PlayWord: " + free + " replay: False", output);
		Assert.Matches("PLAYER_WORD\\(Clone\\)/Word: " + free + "\\s+\\S+Score: [1-9]", output);
	}

	[Fact]
	public void ExtraTimeAddsTwentySecondsBeforeTheRoundEnds()
	{
		// After 131 seconds the round must still be running, with the clock under a minute, and it
		// must end during the following 12.
		var (_, _, output) = Paired("2_BOOSTER", "BeginTurn", "wait 131", "show", "wait 12");
		Assert.Contains("Extra time on counter", output);
		Assert.Contains("ROUND_TIME: 0:", output);
		Assert.True(output.IndexOf("== EndTurnMenu") > output.IndexOf("> wait 12"));
	}

	[Fact]
	public void TheRoundEndsInItsReplayAndTheTurnPassesToTheOpponentAlone()
	{
		// BIER 7 plus VIER 8 give the owner score of 15 checked below.
		var (first, second, output) = Paired("BeginTurn", "wait 1", "key B I E R Return", "key V I E R Return", "wait 125", "show", "Continue");
		// In the opponent's turn the row loads nothing (no loading popup) and starts no round
		string tapped = second.Play("000_theirTurnGameSessionPrefab(Clone)", "wait 3", "show");
		Assert.Contains("OWNER_SCORE: 15", output);
		Assert.Contains("ownerWordObject: vier", output);
		Assert.Contains("ResultLabel: Herhaling", output);
		Assert.Contains("> Continue\n== MainMenu", output);
		// The first player's next start must list the game as its turn.
		Assert.Contains("STATUS: Jouw beurt", first.Play("show"));
		Assert.Contains("> 000_theirTurnGameSessionPrefab(Clone)\n> wait 3\n> show\n-- MainMenu", tapped);
	}

	[Fact]
	public void TheSecondPlayerEqualizesThenBothSeeTheResult()
	{
		var (first, second, _) = Paired("BeginTurn", "wait 1", "key B I E R Return", "key V I E R Return", "wait 125", "Continue");
		// The Twitter account setting lets ShareTwitter post on this player's behalf.
		first.Environment["TWITTER_ACCOUNT"] = "77|anna_t";
		// The first player plays DIER against the replayed VIER, sees the result, shares it on
		// Twitter, then plays another round.
		string equalized = first.Play("000_yourTurnGameSessionPrefab(Clone)", "wait 12", "BeginTurn", "wait 1", "key D I E R Return", "wait 4", "show",
			"wait 125", "show", "ShareTwitter", "wait 3", "Continue", "wait 12", "BeginTurn", "wait 125", "Continue");
		Assert.Contains("OPPONENT_WORD(Clone)/Word: VIER", equalized);
		Assert.Contains("RIVAL_SCORE: 15", equalized);
		Assert.Contains("StatusLabel: wint!", equalized);
		Assert.Contains("[twitter] post /1.1/statuses/update.json", equalized);
		Assert.Contains("[Popup] Delen", equalized);
		// The second player's next start opens the finished game and must see its credits popup
		// and a won count.
		string result = second.Play("000_yourTurnGameSessionPrefab(Clone)", "wait 12", "CloseButton", "show", "Continue", "wait 12", "show");
		Assert.Contains("[Popup] Credits verdiend | Je hebt 6 credits verdiend!", result);
		Assert.Contains("NameLabel: Jij", result);
		Assert.Contains("OWNER_WON: 1", result);
	}

	[Fact]
	public void AfterTheFirstRoundOfAnInviteTheInviteIsPosted()
	{
		Player player = new Player();
		player.Environment["TWITTER_ACCOUNT"] = "77|anna_t";
		// The invite post is expected only after the first round is played and continued.
		string output = player.Login("NewGame", "TwitterInvite", "type TWITTER_INPUT vriendje", "Play", "wait 6", "BeginTurn", "wait 125", "Continue", "wait 3");
		Assert.Contains("[twitter] post /1.1/statuses/update.json: @vriendje", output);
		Assert.Contains("[Popup] Uitnodiging verstuurd", output);
	}
}
