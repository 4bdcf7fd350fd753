// Stands in for the Google Play billing plug-in (Prime31 GoogleIAB): lists the store's products with prices, and answers
// every purchase unpaid (failed) a second later (the store's dialog); only a test's own call may let the next purchase
// succeed (NextPurchaseSucceedsForTest, from a game the test runs in its own process).
using System;
using System.Collections.Generic;

public static class GoogleBilling
{
	/// <summary>The store listing: product id and price.</summary>
	private static readonly string[,] products = {
		{ "inapp_credits_1", "€ 0,89" },
		{ "inapp_credits_2", "€ 1,79" },
		{ "inapp_credits_3", "€ 3,59" },
		{ "inapp_credits_4", "€ 7,99" },
		{ "inapp_removeads", "€ 1,99" },
	};

	/// <summary>Set by a test only: the next purchase is paid (then it turns false again).</summary>
	public static bool NextPurchaseSucceedsForTest;

	/// <summary>The listed products among the asked ids.</summary>
	public static List<GoogleSkuInfo> QueryInventory(string[] productIds)
	{
		List<GoogleSkuInfo> skus = new List<GoogleSkuInfo>();
		for (int i = 0; i < products.GetLength(0); i++)
			if (Array.IndexOf(productIds, products[i, 0]) >= 0)
				skus.Add(new GoogleSkuInfo { productId = products[i, 0], price = products[i, 1] });
		return skus;
	}

	/// <summary>Answers a second later: succeeded(purchase token) when paid, else failed(response code, error).</summary>
	public static void PurchaseProduct(string productId, Action<string> succeeded, Action<int, string> failed)
	{
		bool paid = NextPurchaseSucceedsForTest;
		NextPurchaseSucceedsForTest = false;
		if (paid)
			ServiceFrame.Later(() => succeeded("token-" + productId + "-" + Guid.NewGuid().ToString("N")), 1f);
		else
			ServiceFrame.Later(() => failed(6, "Payment declined: " + productId + " was not paid"), 1f);
	}
}
