/*
 * A two-button popup: Setup stores the callbacks and localized captions, and Confirm or Decline
 * runs its callback if one was given, then always closes.
 */
using System;
using UnityEngine;

public class ConfirmPopup : Popup
{
  public UILabel confirmLabel;
  public UILabel declineLabel;

  private Action onConfirm;
  private Action onDecline;

  public void Setup(string confirmBtn, string declineBtn, Action onConfirm, Action onDecline)
  {
    this.onConfirm = onConfirm;
    this.onDecline = onDecline;

    this.confirmLabel.text = Localization.instance.Get(confirmBtn);
    this.declineLabel.text = Localization.instance.Get(declineBtn);
  }

  public void Confirm()
  {
    if (this.onConfirm != null)
    {
      this.onConfirm();
    }

    this.Close(null);
  }

  public void Decline()
  {
    if (onDecline != null)
    {
      this.onDecline();
    }

    this.Close(null);
  }
}
