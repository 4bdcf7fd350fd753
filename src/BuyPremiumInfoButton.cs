/*
 * Opens an information popup about removing ads when clicked, unless a request is pending.
 */
using UnityEngine;

public class BuyPremiumInfoButton : MonoBehaviour
{
  public void OnClick()
  {
    if (!MenuManager.Instance.CurrentMenu.HandlingRequest)
    {
      MenuManager.Instance.OpenPopup("POPUP_ADS_REMOVE_TITLE", "POPUP_ADS_REMOVE_INFORMATION", "POPUP_BUTTON_CLOSE");
    }
  }
}
