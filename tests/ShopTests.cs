/*
 * Checks the shop: each pack with its price, a failed purchase shown each time it is tried and
 * reported, paid purchases granted, stored and kept after a restart, and no interstitial after a
 * free turn. Stored counts server records for one endpoint and field value. Tests take the count
 * before and after, since records from earlier tests remain on the shared server.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

public class ShopTests
{
	private static int Stored(string endpoint, string key, string value)
	{
		// GetValueOrDefault gives null for records without the key, so those records never match a
		// non-null value.
		return Player.Server.Stored.Count(r => r["endpoint"] == endpoint && r.GetValueOrDefault(key) == value);
	}

	[Fact]
	public void TheShopShowsEachPackWithItsStorePriceAndBackReturns()
	{
		string output = new Player().Login("PromoButton", "show", "Back");
		Assert.Contains("Entry1/BuyCredits1/Label: 250", output);
		Assert.Contains("Entry4/BuyCredits4/Button/Content/Label: € 7,99", output);
		Assert.Contains("Entry5/BuyPremium/Button/Content/Label: € 1,99", output);
		Assert.Contains("> Back\n== MainMenu", output);
	}

	[Fact]
	public void AnUnpaidPurchaseFailsInSightAndIsReported()
	{
		int errors = Stored("save_iap_error.php", "productid", "inapp_removeads");
		// Two purchases are tried without payment: a pack through Button and ad removal through
		// RemoveAds.
		string output = new Player().Login("PromoButton", "Button", "wait 3", "show", "CloseButton", "Back", "RemoveAds", "wait 3", "show");
		Assert.Contains("> Button\n[Popup] Bezig | Wachten op de winkel...\n", output);
		// Splitting on the failure popup's text and subtracting one counts how often it appears,
		// and both attempts must show it. Only one more remove-ads error record is expected.
		Assert.Equal(2, output.Split("-- Popup\n  titleLabel: Aankoop mislukt").Length - 1);
		Assert.Equal(errors + 1, Stored("save_iap_error.php", "productid", "inapp_removeads"));
		Assert.DoesNotContain("Advertenties verwijderd", output);
	}

	[Fact]
	public void PaidCreditsAndRemovalOfAdsAreGrantedStoredAndLastAfterARestart()
	{
		int purchases = Stored("save_purchase.php", "product_id", "inapp_credits_1");
		// PlayHere runs the game in this process, so the test can set the billing flag right
		// before each purchase tap, and it is set again before the second one.
		Action paid = () => GoogleBilling.NextPurchaseSucceedsForTest = true;
		Player player = new Player();
		// The anonymous login and tutorial run in their own processes first, so PlayHere starts
		// from a logged-in phone.
		player.Login();
		string bought = player.PlayHere("wait 2", "PromoButton", paid, "Button", "wait 2", "CloseButton",
			"InfoButton", "CloseButton", paid, "BuyPremium/Button", "wait 2", "CloseButton", "Back", "REMOVEADS_BUTTON");
		// A normal restart of the same phone checks that premium was kept.
		string restarted = player.Play("wait 1", "REMOVEADS_BUTTON", "PromoButton", "show");
		Assert.Contains("[Popup] Credits verdiend | Je hebt 250 credits verdiend!", bought);
		Assert.Equal(purchases + 1, Stored("save_purchase.php", "product_id", "inapp_credits_1"));
		Assert.Contains("[Popup] Advertenties verwijderen | Koop de versie zonder advertenties", bought);
		Assert.Contains("[Popup] Advertenties verwijderd", bought);
		Assert.Contains("(nothing to tap named REMOVEADS_BUTTON)", bought);
		Assert.Contains("user is premium?: True", restarted);
		Assert.Contains("(nothing to tap named REMOVEADS_BUTTON)", restarted);
		Assert.DoesNotContain("BuyPremium", restarted);
	}

	[Fact]
	public void AfterAFreeTurnNoInterstitialComesAndContinueGoesOn()
	{
		// Two players run the same lines: the first waits, and the second is paired, plays a full
		// turn and continues.
		string[] turn = { "NewGame", "RandomOpponent", "wait 3", "BeginTurn", "wait 125", "Continue" };
		new Player().Login(turn);
		string output = new Player().Login(turn);
		Assert.Contains("== EndTurnMenu\n[ad] interstitial load: none delivered\n> Continue\n== MainMenu", output);
	}
}
