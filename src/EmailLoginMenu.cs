/*
 * Email sign-in form that fills itself from the profile or stored preferences and checks the
 * credentials with the user system when the email or password field loses focus. UserValidated
 * turns the returned keys into a message in the display name row and sets userValid, which Play
 * requires. The panel has two layouts: ClearValidation collapses it and hides that row, and
 * ActivateDisplayName expands it and shows the row. Every action is ignored while a request is
 * pending.
 */
using UnityEngine;
using System.Collections.Generic;

public class EmailLoginMenu : Menu
{
	private UIInput			emailAddress = null;
	private UIInput			password = null;
	private UIInput			displayName = null;

	private UILabel			displayNameText = null;

	/// <summary>
	/// Set while either credential field has focus, so Update validates once when focus leaves
	/// rather than on every frame.
	/// </summary>
	private bool			validateUser = false;
	private bool			userValid = false;

	private Transform 		panelBackground = null;
	private Transform 		inputPanel = null;

	private Vector3 		inputPosition;

	protected override void Initialize()
	{
		if(!initialized)
		{
			base.Initialize();

			inputPanel = content.FindChild("INPUT");
			inputPosition = inputPanel.localPosition;

			emailAddress = inputPanel.FindChild("EMAIL_ADDRESS").GetComponent<UIInput>();
			password = inputPanel.FindChild("PASSWORD").GetComponent<UIInput>();
			displayName = inputPanel.FindChild("DISPLAY_NAME").GetComponent<UIInput>();

			panelBackground = inputPanel.FindChild("BG");

			displayNameText = displayName.transform.FindChild("TITLE").GetComponent<UILabel>();
		}
	}

	public override void Enable()
	{
		Initialize();

		//Check for stored data
		emailAddress.text = GameManager.Instance.UserSystem.Profile.EmailID;
		password.text = GameManager.Instance.UserSystem.Profile.Password;

		//Check if there is local stored data
		if(emailAddress.text.Length == 0)
		{
			string type = UserProfile.UserTypes.Email.ToString();

			// The prefix is the enum name, so the keys read are "EmailEmailID" and
			// "EmailPassword".
			string email = PlayerPrefs.GetString(type + "EmailID", string.Empty);
			string pword = PlayerPrefs.GetString(type + "Password", string.Empty);

			if(email.Length > 0)
			{
				emailAddress.text = email;
				password.text = pword;
			}
		}

		Show();
	}

	public override void Show()
	{
		base.Show();

		// Collapsing first means prefilled credentials start from the short layout and are then
		// checked at once.
		ClearValidation();
		Validate();
	}

	void Update () 
	{
		if(!HandlingRequest)
		{
			if(emailAddress.selected || password.selected)
			{
				if(!validateUser)
				{
					validateUser = true;
				}

			}
			else if(validateUser)
			{
				Validate();
				validateUser = false;
			}
		}
	}

	private void Validate()
	{
		// Cleared before any check, so an empty email keeps Play inactive and changes nothing
		// else.
		userValid = false;

		// If Entered
		if(!string.IsNullOrEmpty(emailAddress.text))
		{
			// If Valid Email
			if(StringValidator.IsEmailValid(emailAddress.text))
			{
				// Password
				if(!string.IsNullOrEmpty(password.text))
				{
					GameManager.Instance.UserSystem.ValidateUser(emailAddress.text, password.text);
				}
				else
				{
					ClearValidation();
				}
			}
			else
			{
				// The error goes in the display name row with its collider off, so that field
				// cannot be tapped.
				ActivateDisplayName("MENU_EMAILLOGIN_INVALID", Localization.instance.Get("MENU_EMAILLOGIN_INVALID_EMAIL"), true);
			}
		}
	}

	public override void UserValidated(Dictionary<string, object> data)
	{
		if(data != null)
		{
			// Each known key overwrites the message and userValid, so the last one handled wins;
			// other keys are ignored.
			foreach (KeyValuePair<string, object> pair in data)
			{
				switch(pair.Key)
				{
					case "valid":
					{
						ActivateDisplayName("MENU_EMAILLOGIN_WELCOME", data["display_name"].ToString());
						userValid = true;
					}
					break;

					case "incorrect":
					{
						ActivateDisplayName("MENU_EMAILLOGIN_INCORRECT", Localization.instance.Get("MENU_EMAILLOGIN_INCORRECT_PW"), true);
						userValid = false;
					}
					break;

					// Both new-account answers count as valid and leave the display name empty for
					// the player to fill.
					case "new":
					case "newlycreated":
					{
						ActivateDisplayName("MENU_EMAILLOGIN_NEWUSER");
						userValid = true;
					}
					break;
				}
			}
		}
		else
		{
			Debug.LogError("No data available");
		}
	}

	private void ActivateDisplayName(string _key, string _displayName = "", bool disableCollider = false)
	{
		// Revert LAYOUT
		inputPanel.localPosition = inputPosition;
		// Both layouts offset the content from contentPosition by half the advert banner size.
		content.localPosition = contentPosition + (GameManager.Instance.AdvertSystem.BannerSize * 0.5f);
		// Expanded layout: the panel is at its stored position and the background is 890 tall,
		// against 620 when collapsed.
		panelBackground.localScale = new Vector3(1010, 890, 1);
		
		if(!displayName.gameObject.activeSelf)
		{
			displayName.gameObject.SetActive(true);
			displayNameText.gameObject.SetActive(true);
		}

		displayNameText.GetComponent<ManualUILocalize>().key = _key;
		displayNameText.GetComponent<ManualUILocalize>().Localize();

		displayName.text = !string.IsNullOrEmpty(_displayName) ? _displayName : string.Empty;

		displayName.collider.enabled = !disableCollider;
	}

	private void ClearValidation()
	{
		// Layout
		inputPanel.localPosition = inputPosition - new Vector3(0.0f, 230.0f, 0.0f);
		// In the collapsed layout the input panel drops 230 units and the content rises 115, half
		// that shift.
		content.localPosition = (contentPosition + (GameManager.Instance.AdvertSystem.BannerSize * 0.5f)) + new Vector3(0.0f, 115.0f, 0.0f);
		panelBackground.localScale = new Vector3(1010, 620, 1);

		if(displayName.gameObject.activeSelf)
		{
			displayName.gameObject.SetActive(false);
			displayNameText.gameObject.SetActive(false);
		}
	}
	
	public void Play()
	{
		if(!HandlingRequest)
		{
			if(userValid)
			{
				if(!string.IsNullOrEmpty(displayName.text))
				{
					// Only the email is lowercased; the password and display name are sent as
					// entered.
					GameManager.Instance.UserSystem.HandleEmailUser(emailAddress.text.ToLower(), displayName.text, password.text);
				}
				else
				{
					// Error
					MenuManager.Instance.OpenPopup("POPUP_INVALID_ID_TITLE", "POPUP_INVALID_DISPLAY_NAME_DESCRIPTION", "POPUP_BUTTON_CONTINUE");
				}
			}
		}
	}

	public void ForgotPassword()
	{
		if(!HandlingRequest)
		{
			((ForgotPasswordMenu)MenuManager.Instance.MenuScripts["ForgotPasswordMenu"]).UpdateAddress(emailAddress);

			// The forgot-password menu has already received this email input before the switch.
			MenuManager.Instance.ChangeMenu(
			                                MenuManager.Instance.MenuScripts["ForgotPasswordMenu"],
			                                MenuManager.TransitionTypes.SWIPE_LEFT,
			                                MenuManager.DisableTypes.HIDE,
			                                MenuManager.EnableTypes.ENABLE
			                                );
		}
	}

	public override void Back()
	{
		if(!HandlingRequest)
		{
			MenuManager.Instance.ChangeMenu(
			                                MenuManager.Instance.MenuScripts["SplashMenu"],
			                                MenuManager.TransitionTypes.SWIPE_RIGHT,
			                                MenuManager.DisableTypes.DISABLE,
			                                MenuManager.EnableTypes.ENABLE
			                                );
		}
	}
}
