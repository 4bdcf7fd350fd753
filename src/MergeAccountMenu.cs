/*
 * Collects an email and password and asks UserSystem to merge that account into the current one.
 * It checks the email format and that a password was typed, showing a popup for either failure. It
 * can also hand the typed address to ForgotPasswordMenu.
 */
using UnityEngine;

/// <summary>
/// Merges an email account (its credits, wins and links) into the current account.
/// </summary>
public class MergeAccountMenu : Menu
{
	private UIInput emailAddress = null;
	private UIInput password = null;

	protected override void Initialize()
	{
		if (!initialized)
		{
			base.Initialize();

			Transform inputPanel = content.FindChild("INPUT");
			emailAddress = inputPanel.FindChild("EMAIL_ADDRESS").GetComponent<UIInput>();
			password = inputPanel.FindChild("PASSWORD").GetComponent<UIInput>();
		}
	}

	public void Merge()
	{
		// Nothing happens while HandlingRequest reports a request for this menu.
		if (!HandlingRequest)
		{
			if (!StringValidator.IsEmailValid(emailAddress.text))
			{
				MenuManager.Instance.OpenPopup("POPUP_INVALID_ID_TITLE", "POPUP_INVALID_EMAIL_ADDRESS_DESCRIPTION", "POPUP_BUTTON_CONTINUE");
			}
			else if (string.IsNullOrEmpty(password.text))
			{
				MenuManager.Instance.OpenPopup("POPUP_INVALID_ID_TITLE", "POPUP_INVALID_PASSWORD_DESCRIPTION", "POPUP_BUTTON_CONTINUE");
			}
			else
			{
				// The address is sent lower-cased; the password is sent as typed.
				GameManager.Instance.UserSystem.MergeAccount(emailAddress.text.ToLower(), password.text);
			}
		}
	}

	public void ForgotPassword()
	{
		if (!HandlingRequest)
		{
			((ForgotPasswordMenu)MenuManager.Instance.MenuScripts["ForgotPasswordMenu"]).UpdateAddress(emailAddress);

			// The forgot-password menu has already been given the address field before it opens.
			MenuManager.Instance.ChangeMenu(MenuManager.Instance.MenuScripts["ForgotPasswordMenu"], MenuManager.TransitionTypes.SWIPE_LEFT, MenuManager.DisableTypes.HIDE, MenuManager.EnableTypes.ENABLE);
		}
	}

	public override void Back()
	{
		if (!HandlingRequest)
		{
			MenuManager.Instance.ChangeMenu(MenuManager.Instance.MenuScripts["SettingsMenu"], MenuManager.TransitionTypes.SWIPE_RIGHT, MenuManager.DisableTypes.DISABLE, MenuManager.EnableTypes.ENABLE);
		}
	}
}
