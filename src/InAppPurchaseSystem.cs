using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The shop: the credit packs and the removal of ads, bought through Google billing. Only a paid
/// purchase is handed out; an unpaid one fails.
/// </summary>
public class InAppPurchaseSystem : MonoBehaviour
{
	private Dictionary<string, InAppPurchase> inAppPurchases = new Dictionary<string, InAppPurchase>();
	public Dictionary<string, InAppPurchase> InAppPurchases { get { return inAppPurchases; } }

	private InAppPurchase currentPurchase;

	/// <summary>
	/// Setting a product buys it: the store answers later, and the product then handles the paid
	/// purchase or the failure.
	/// </summary>
	public InAppPurchase CurrentPurchase
	{
		get { return currentPurchase; }
		set
		{
			currentPurchase = value;
			InAppPurchase purchase = value;
			GoogleBilling.PurchaseProduct(purchase.ProductID,
				delegate(string token) { purchase.HandlePurchase(string.Empty, token); },
				delegate(int errorCode, string error) { purchase.HandleFailed(errorCode, error); });
		}
	}

	// URL's
	private string savePurchaseURL;

	/// <summary>
	/// Builds the catalogue (inapp_credits_1..4 and inapp_removeads) and takes the store's prices.
	/// </summary>
	public void Initialize()
	{
		savePurchaseURL = Constants.DATABASE_URL + "save_purchase.php";

		AddPurchase(new InAppPurchase(InAppPurchase.ProductTypes.CREDITS, "inapp_credits_1", 250, "0.89", true, true, true, true));
		AddPurchase(new InAppPurchase(InAppPurchase.ProductTypes.CREDITS, "inapp_credits_2", 600, "1.79", true, true, true, true));
		AddPurchase(new InAppPurchase(InAppPurchase.ProductTypes.CREDITS, "inapp_credits_3", 1500, "3.59", true, true, true, true));
		AddPurchase(new InAppPurchase(InAppPurchase.ProductTypes.CREDITS, "inapp_credits_4", 4000, "7.99", true, true, true, true));
		AddPurchase(new InAppPurchase(InAppPurchase.ProductTypes.REMOVE_ADS, "inapp_removeads", 0, "1.99", false, true, true, false));

		foreach (GoogleSkuInfo skuInfo in GoogleBilling.QueryInventory(new List<string>(inAppPurchases.Keys).ToArray()))
			inAppPurchases[skuInfo.productId].GoogleSkuInfo = skuInfo;
	}

	private void AddPurchase(InAppPurchase purchase)
	{
		inAppPurchases.Add(purchase.ProductID, purchase);
	}

	public int GetPurchaseCountByProductType(InAppPurchase.ProductTypes productType)
	{
		int count = 0;
		foreach (InAppPurchase purchase in inAppPurchases.Values)
			if (purchase.ProductType == productType)
				count++;

		return count;
	}

	public InAppPurchase GetPurchaseByProductType(InAppPurchase.ProductTypes productType)
	{
		foreach (InAppPurchase purchase in inAppPurchases.Values)
			if (purchase.ProductType == productType)
				return purchase;

		return null;
	}

	/// <summary>
	/// Stores a paid purchase with the server; premium marks the account as free of ads.
	/// </summary>
	public void StorePurchase(string productID, string iosReceipt, string androidToken, bool premium)
	{
		Request request = RequestData.HandleRequest(Request.RequestTypes.POST, "StorePurchase", MenuManager.Instance.CurrentMenu);
		if (request == null)
			return;

		request.Form.AddField("alias", GameManager.Instance.UserSystem.Profile.Alias);
		request.Form.AddField("product_id", productID);
		request.Form.AddField("ios_receipt", iosReceipt);
		request.Form.AddField("android_token", androidToken);
		request.Form.AddField("premium", premium ? 1 : 0);
		request.SignForm();
		StartCoroutine(PurchaseStored(request));
	}

	/// <summary>
	/// When the purchase is stored; retried until the server answers.
	/// </summary>
	private IEnumerator PurchaseStored(Request request)
	{
		bool failed = false;
		while (RequestData.Requests.ContainsKey(request.ID))
		{
			WWW www = new WWW(savePurchaseURL, request.Form);
			yield return www;
			yield return new WaitForSeconds(MenuManager.Instance.PopupTimeLeft());
			if (www.error == null)
			{
				// The purchase's own popup stays open.
				RequestData.RequestSuccessful(request.ID, null, failed);
			}
			else
			{
				RequestData.RequestFailed(request.ID, www.error);
				failed = true;
				// Popup closed
				while (MenuManager.Instance.Popup.enabled)
					yield return new WaitForSeconds(Time.deltaTime);
				// Error popup
				MenuManager.Instance.OpenPopup("POPUP_RECONNECTING_TITLE", "POPUP_RECONNECTING_DESCRIPTION", string.Empty);
			}
		}
	}
}
