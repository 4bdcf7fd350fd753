/*
 * Menu for inviting an opponent by email. Play checks the typed address and starts a session with
 * InviteMenu's chosen dictionary, or else shows an error popup. Back returns to InviteMenu, and
 * both do nothing while a request is pending.
 */
using UnityEngine;

public class EmailInviteMenu : Menu
{
	private UIInput 		emailAddress = null;
	
	protected override void Initialize()
	{
		if(!initialized)
		{
			base.Initialize();

			emailAddress = content.FindChild("EMAIL_INPUT").GetComponent<UIInput>();
		}
	}

	public void Play()
	{
		if(!HandlingRequest)
		{
			if(StringValidator.IsEmailValid(emailAddress.text))
			{
				// The case-insensitive comparison with the player's own address blocks
				// self-invites; the address is passed on as typed.
				if(emailAddress.text.ToLower() != GameManager.Instance.UserSystem.Profile.EmailID.ToLower())
				{
					GameManager.Instance.SessionSystem.CreateSession(((InviteMenu)MenuManager.Instance.MenuScripts["InviteMenu"]).Dictionary, UserProfile.UserTypes.Email, emailAddress.text);
				}
				else
				{
					// Error
					MenuManager.Instance.OpenPopup("POPUP_INVALID_ID_TITLE", "POPUP_INVALID_OPPONENT_DESCRIPTION", "POPUP_BUTTON_CONTINUE");
				}
			}
			else
			{
				// Error
				MenuManager.Instance.OpenPopup("POPUP_INVALID_ID_TITLE", "POPUP_INVALID_EMAIL_ADDRESS_DESCRIPTION", "POPUP_BUTTON_CONTINUE");
			}
		}
	}
	
	public override void Back()
	{
		if(!HandlingRequest)
		{
			MenuManager.Instance.ChangeMenu(
			                                MenuManager.Instance.MenuScripts["InviteMenu"],
			                                MenuManager.TransitionTypes.SWIPE_RIGHT,
			                                MenuManager.DisableTypes.DISABLE,
			                                MenuManager.EnableTypes.ENABLE
			                                );
		}
	}
}
