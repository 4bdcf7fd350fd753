/*
 * Describes one store product and applies its effect once it is bought. The constructor records
 * which platforms offer the product and a placeholder price, which the GoogleSkuInfo setter later
 * replaces with the store's price. HandlePurchase either removes ads or grants credits, then
 * records the purchase with the in-app purchase system. HandleFailed shows a popup and posts the
 * error to the server through a coroutine that repeats the post while the request is still listed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class InAppPurchase
{
	public enum Platform {
		iOS,
		Android,
		Facebook
	}

	public enum ProductTypes {
		CREDITS,
		REMOVE_ADS
	}

	ProductTypes productType;
	List<Platform> platforms = new List<Platform>();

	string productID = string.Empty;
	string price = string.Empty;

	int creditsReward;
	bool consumable;

	GoogleSkuInfo googleSkuInfo;

	public InAppPurchase(ProductTypes _productType, string _productID, int _creditsReward, string _debugPrice, bool _consumable, bool _iOS, bool _android, bool _facebook)
	{
		productType = _productType;
		productID = _productID;
		creditsReward = _creditsReward;
		// Holds the debug price until a GoogleSkuInfo is assigned.
		price = _debugPrice;
		consumable = _consumable;

		if(_iOS) {
			platforms.Add(Platform.iOS);
		}

		if(_android) {
			platforms.Add(Platform.Android);
		}

		if(_facebook) {
			platforms.Add(Platform.Facebook);
		}
	}

	public ProductTypes ProductType {
		get {
			return productType;
		}
	}

	public List<Platform> Platforms {
		get {
			return platforms;
		}
	}

	public string ProductID {
		get {
			return productID;
		}
	}

	public string Price {
		get {
			return price;
		}
		set {
			price = value;
		}
	}

	public int CreditsReward {
		get {
			return creditsReward;
		}
	}

	public bool Consumable {
		get {
			return consumable;
		}
	}

	public GoogleSkuInfo GoogleSkuInfo {
		get {
			return googleSkuInfo;
		}
		// Assigning SKU info also overwrites Price with the store price.
		set {
			googleSkuInfo = value;
			price = googleSkuInfo.price;
		}
	}

	public void HandlePurchase(string iosReceipt, string androidToken)
	{
		// REMOVE_ADS takes precedence over any credit reward. A product that is neither REMOVE_ADS
		// nor has a positive creditsReward does nothing and records nothing.
		if(productType == InAppPurchase.ProductTypes.REMOVE_ADS) {
			RemoveAds();
			MenuManager.Instance.OpenPopup("POPUP_ADS_REMOVED_TITLE","POPUP_ADS_REMOVED_DESCRIPTION", "POPUP_BUTTON_CONTINUE");
			GameManager.Instance.InAppPurchaseSystem.StorePurchase(productID, iosReceipt, androidToken, true);
		} else if(creditsReward > 0) {
			GameManager.Instance.UserSystem.SaveCredits(creditsReward, "BOUGHT");
			GameManager.Instance.InAppPurchaseSystem.StorePurchase(productID, iosReceipt, androidToken, false);
		}
	}

	public void HandleFailed(int _errorcode, string _error) {
		MenuManager.Instance.OpenPopup("POPUP_IAP_FAILED_TITLE","POPUP_IAP_FAILED_DESCRIPTION", "POPUP_BUTTON_CONTINUE");
		SendError(_errorcode, _error);
	}

	public static void RemoveAds()
	{
		// Ads are turned off and the game is saved straight away, before the version type and the
		// menus are updated.
		GameManager.Instance.AdvertSystem.AdsEnabled = false;
		HandleData.SaveGame();
		Constants.VERSION_TYPE = Constants.VersionType.PAID;
		MenuManager.Instance.CurrentMenu.AdsRemoved();
		MenuManager.Instance.BaseElements.UpdateAds();
	}

	void SendError(int _errorcode, string _error) {
		if(Debug.isDebugBuild) {
			Debug.Log("SendError: "+productID+", userid: "+GameManager.Instance.UserSystem.Profile.UserID);
		}

		Request request = RequestData.HandleRequest(Request.RequestTypes.POST, "SendError", MenuManager.Instance.CurrentMenu);
		request.Form.AddField("email", GameManager.Instance.UserSystem.Profile.EmailID);
		request.Form.AddField("userid", GameManager.Instance.UserSystem.Profile.UserID);
		request.Form.AddField("os", "ANDROID");
		request.Form.AddField("productid", ProductID);
		request.Form.AddField("errorcode", _errorcode);
		request.Form.AddField("error", _error);
		request.SignForm();

		GameManager.Instance.StartCoroutine(SendErrorSend(request));
	}

	IEnumerator SendErrorSend(Request request) {
		// The post repeats for as long as this request's ID stays in RequestData.Requests, so
		// stopping relies on RequestSuccessful or RequestFailed changing that dictionary.
		while(RequestData.Requests.ContainsKey(request.ID))
		{
			WWW www = new WWW( Constants.DATABASE_URL+"save_iap_error.php", request.Form);
			yield return www;
			if(Debug.isDebugBuild) {
				Debug.Log(www.text+" : "+www.error);
			}

			// The result is reported only after any open popup's remaining time has passed, such
			// as that of the failure popup opened by HandleFailed.
			yield return new WaitForSeconds(MenuManager.Instance.PopupTimeLeft());
			if(string.IsNullOrEmpty(www.error)) {
				RequestData.RequestSuccessful("SendError", null, false);
			} else {
				RequestData.RequestFailed("SendError", www.error);
			}
		}
	}
}
