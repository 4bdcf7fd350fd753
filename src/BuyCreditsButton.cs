/*
 * Binds a buy button to one in-app purchase: setting IAP shows its price, and a click opens a
 * waiting popup and makes it the current purchase.
 */
using UnityEngine;

public class BuyCreditsButton : MonoBehaviour
{
  private InAppPurchase iap;

  public InAppPurchase IAP
  {
    set
    {
      this.iap = value;
      this.transform.FindChild("Content").FindChild("Label").GetComponent<UILabel>().text = this.iap.Price;
    }
  }

  public void OnClick()
  {
    if (!MenuManager.Instance.CurrentMenu.HandlingRequest)
    {
      MenuManager.Instance.OpenPopup("POPUP_PROCESSING_TITLE", "POPUP_IAP_WAITING_DESCRIPTION");
      GameManager.Instance.InAppPurchaseSystem.CurrentPurchase = this.iap;
    }
  }
}
