/*
 * Fills the credits shop. Initialize binds each serialized slot to an in-app purchase, shows its
 * credit reward, passes the purchase to the slot's BuyCreditsButton and hides the restore button.
 * AdsRemoved runs that binding again.
 */
using UnityEngine;

public class BuyCreditsMenu : Menu
{
  [SerializeField]
  private Transform[] buyCreditsObjects;
  [SerializeField]
  private Transform restorePurchasesButton;

  protected override void Initialize()
  {
    if (!this.initialized)
    {
      base.Initialize();
    }

    int purchaseCount = GameManager.Instance.InAppPurchaseSystem.GetPurchaseCountByProductType(InAppPurchase.ProductTypes.CREDITS);
    // One extra pass covers the remove-ads slot, so buyCreditsObjects needs at least this many
    // entries.
    purchaseCount++; // ADDED ONE MORE FOR THE REMOVE ADS

    for (int i = 0; i < purchaseCount; i++)
    {
      // Slot i normally maps to inapp_credits_(i+1), so slot 0 maps to inapp_credits_1. The slot
      // named BuyPremium uses the remove-ads product instead; in paid builds it is hidden but
      // still bound.
      string iap = "inapp_credits_" + (i + 1);

      if (this.buyCreditsObjects[i].name == "BuyPremium")
      {
        iap = "inapp_removeads";

        if(Constants.VERSION_TYPE == Constants.VersionType.PAID)
        {
          Debug.Log("DON'T SHOW PAID VERSION");

          GameObject go = this.buyCreditsObjects[i].parent.gameObject;
          go.SetActive(false);
        }
      }

      InAppPurchase purchase = GameManager.Instance.InAppPurchaseSystem.InAppPurchases[iap];
      this.buyCreditsObjects[i].FindChild("Label").GetComponent<UILabel>().text = purchase.CreditsReward.ToString();
      this.buyCreditsObjects[i].FindChild("Button").GetComponent<BuyCreditsButton>().IAP = purchase;
    }

    restorePurchasesButton.gameObject.SetActive(false);
  }

  public override void Back()
  {
    if (!this.HandlingRequest)
    {
      MenuManager.Instance.ChangeMenu(MenuManager.Instance.PreviousMenu, MenuManager.Instance.PreviousMenu.TransitionObjects.Length > 0 ? MenuManager.TransitionTypes.SWIPE_RIGHT : MenuManager.TransitionTypes.NONE, MenuManager.DisableTypes.DISABLE, MenuManager.EnableTypes.SHOW, null, string.Empty);
    }
  }

  public override void AdsRemoved()
  {
    base.AdsRemoved();

    // Only base.Initialize sits behind the initialized guard, so this call binds every slot again.
    Initialize();
  }

  public void RestorePurchases()
  {
    Debug.Log("RestorePurchases");
  }
}
