using UnityEngine;

public class SplashMenu : Menu
{
	/// <summary>
	/// Persisted in PlayerPrefs, so a pending social login survives the app being killed by the
	/// login flow; cleared in Hide.
	/// </summary>
	bool isLoggingIn
	{
		get { return PlayerPrefs.GetInt("fbloginattempt", 0) == 1; }
		set 
		{
			// Saved at once so the flag is on disk before control leaves the app.
			PlayerPrefs.SetInt("fbloginattempt", value ? 1 : 0);
			PlayerPrefs.Save();
		}
	}
	
	protected override void Initialize()
	{
		if(!initialized)
		{
			base.Initialize();
			
			// Only the first Initialize reaches here; Show calls UpdateContent again on every
			// display.
			UpdateContent();
		}
	}
	
	public void UpdateContent()
	{
		Transform panelContent = transform.FindChild("Panel").FindChild("Anchor_CENTER");
		
		// check if we've visited the menu before.
		// that determines whether or not we should show the login options
		bool previousMenuExists = MenuManager.Instance.PreviousMenu != null;
		// check for an ID 
		bool idExists = !string.IsNullOrEmpty(GameManager.Instance.UserSystem.Profile.ID);
		// check if the user logged in as anonymous
		bool isAnonymousUser = GameManager.Instance.UserSystem.Profile.UserType == UserProfile.UserTypes.Anonymous;
		// check for an anonymous alias
		bool anonymousAliasExists = !string.IsNullOrEmpty(GameManager.Instance.UserSystem.Profile.Alias);
		
		// if all that's true, we should skip showing the login options
		bool skipLoginOptions = (!previousMenuExists && idExists) || (isAnonymousUser && anonymousAliasExists && !previousMenuExists);
		
		// if a login attempt is pending, show the login options again
		if(isLoggingIn)
		{
			// A leftover flag means the last social login never reached Hide, so the options are
			// shown again.
			skipLoginOptions = false;
			// Clears just the login flag; the cached alias, user id and saved data stay.
			isLoggingIn = false;
			PlayerPrefs.Save();
		}
		
		// skip the login options on subsequent calls to the menu
		if(skipLoginOptions)
		{
			// Returning players see only the play button and are logged in straight away with the
			// stored profile type.
			panelContent.FindChild("PanelContent").FindChild("LOGIN_OPTIONS_FLASH").gameObject.SetActive(false);
			panelContent.FindChild("PanelContent").FindChild("LOGIN_OPTIONS_MOBILE").gameObject.SetActive(false);
			panelContent.FindChild("PanelContent").FindChild("PLAY_BUTTON").gameObject.SetActive(true);
			
			// log in immediately
			Play();
		}
		// show the login options in all other cases
		else
		{
			panelContent.FindChild("PanelContent").FindChild("LOGIN_OPTIONS_MOBILE").gameObject.SetActive(true);
			panelContent.FindChild("PanelContent").FindChild("LOGIN_OPTIONS_FLASH").gameObject.SetActive(false);
			// The credits reward label is always set to 150 here, whatever the layout held.
			panelContent.FindChild("PanelContent").FindChild("LOGIN_OPTIONS_MOBILE").FindChild("Content").FindChild("FACEBOOK").FindChild("Content").FindChild("CreditsReward").GetComponent<UILabel>().text = (150).ToString();
			panelContent.FindChild("PanelContent").FindChild("PLAY_BUTTON").gameObject.SetActive(false);
		}
	}
	
	public void FacebookLogin()
	{
		// Ignored while this menu or the social system is busy, so repeated taps start no second
		// login.
		if(!HandlingRequest && !GameManager.Instance.SocialNetworkSystem.HandlingRequest)
		{	
			// Set before the login starts so an interrupted attempt is detected by UpdateContent.
			isLoggingIn = true;
			
			// Use dummy data in the editor
			if(Application.isEditor)
			{
				GameManager.Instance.UserSystem.HandleFacebookUser("100000000000", "TestFB", "http://www.wordgame.example/img/logo.png");
			}
			// Let Facebook do its thing on the mobile device
			else
			{
				GameManager.Instance.SocialNetworkSystem.Login(SocialNetworkType.Facebook);
			}
		}
	}
	
	public void AnonymousLogin()
	{
		string userType = UserProfile.UserTypes.Anonymous.ToString();
		
		// Falls back to the profile alias when no cached alias exists.
		string cachedAlias = PlayerPrefs.GetString(userType + "Alias", GameManager.Instance.UserSystem.Profile.Alias);
		int cachedUserId = PlayerPrefs.GetInt(userType + "UserId", 0);
		
		// only reuse the PlayerPrefs alias if the user has played a previous session
		GameManager.Instance.UserSystem.Profile.Alias = cachedUserId > 0 ? cachedAlias : string.Empty;
		
		GameManager.Instance.UserSystem.HandleAnonymousUser(GameManager.Instance.UserSystem.Profile.Alias);
	}
	
	public void EmailLogin()
	{
		MenuManager.Instance.ChangeMenu(MenuManager.Instance.MenuScripts["EmailLoginMenu"], MenuManager.TransitionTypes.SWIPE_LEFT, MenuManager.DisableTypes.DISABLE, MenuManager.EnableTypes.ENABLE, null, string.Empty);
	}
	
	public void Terms()
	{
		Debug.Log("large popup with webview");
	}

	public void Play()
	{
		// Profile types not listed in the switch do nothing.
		if(!HandlingRequest && !GameManager.Instance.SocialNetworkSystem.HandlingRequest)
		{
			switch(GameManager.Instance.UserSystem.Profile.UserType)
			{
			case UserProfile.UserTypes.Facebook:
				FacebookLogin();
				break;
			case UserProfile.UserTypes.Email:
				GameManager.Instance.UserSystem.HandleEmailUser(GameManager.Instance.UserSystem.Profile.EmailID, string.Empty, GameManager.Instance.UserSystem.Profile.Password);
				break;
			case UserProfile.UserTypes.Anonymous:
				GameManager.Instance.UserSystem.HandleAnonymousUser(GameManager.Instance.UserSystem.Profile.Alias);
				break;
			}
		}
	}
	
	public override void Show()
	{
		base.Show();
		
		UpdateContent();
	}
	
	public override void Hide()
	{
		base.Hide();
		
		// The login finished or the menu was left, so the pending flag is cleared.
		isLoggingIn = false;
	}
	
	public override void Back()
	{
		base.Back();
		
		// Back on the splash menu leaves the application.
		Application.Quit();
	}
}
