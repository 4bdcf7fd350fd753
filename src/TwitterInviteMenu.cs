/*
 * Menu that takes a Twitter ID and starts a session against it. Play does nothing while a request
 * is pending. It shows a popup for an ID that fails StringValidator or that matches the user's own
 * ID, ignoring case, and otherwise creates a session with InviteMenu's dictionary. Back swipes
 * right to InviteMenu.
 */
using System;
using UnityEngine;

public class TwitterInviteMenu : Menu
{
	private UIInput twitterID;
	
	public TwitterInviteMenu()
	{
	}
	
	protected override void Initialize ()
	{
		if(!initialized)
		{
			base.Initialize();
			
			twitterID = content.FindChild("TWITTER_INPUT").GetComponent<UIInput>();
		}
	}
	
	public void Play()
	{
		if(!HandlingRequest)
		{
			if(StringValidator.IsTwitterValid(twitterID.text))
			{
				// Both IDs are compared in lower case, so "Name" and "name" count as the same ID.
				if(twitterID.text.ToLower() != GameManager.Instance.UserSystem.Profile.TwitterID.ToLower())
				{
					GameManager.Instance.SessionSystem.CreateSession(((InviteMenu)MenuManager.Instance.MenuScripts["InviteMenu"]).Dictionary, UserProfile.UserTypes.Twitter, twitterID.text, string.Empty, string.Empty);
				}
				else
				{
					MenuManager.Instance.OpenPopup("POPUP_INVALID_ID_TITLE", "POPUP_INVALID_OPPONENT_DESCRIPTION", "POPUP_BUTTON_CONTINUE", (Session)null, 0);
				}
			}
			else
			{
				MenuManager.Instance.OpenPopup("POPUP_INVALID_ID_TITLE", "POPUP_INVALID_TWITTER_ID_DESCRIPTION", "POPUP_BUTTON_CONTINUE", (Session)null, 0);
			}
		}
	}
	
	public override void Back ()
	{
		if(!HandlingRequest)
		{
			MenuManager.Instance.ChangeMenu(MenuManager.Instance.MenuScripts["InviteMenu"], MenuManager.TransitionTypes.SWIPE_RIGHT, MenuManager.DisableTypes.DISABLE, MenuManager.EnableTypes.ENABLE, null, string.Empty);
		}
	}
}
