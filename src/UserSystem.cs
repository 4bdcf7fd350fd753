using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The player's account on the game server: logging in (anonymous, email, Facebook or Twitter),
/// linking social networks, checking email accounts, merging accounts, saving credits and deleting
/// sessions.
/// </summary>
public class UserSystem : MonoBehaviour
{
	private UserProfile profile = new UserProfile();
	public UserProfile Profile { get { return profile; } }

	// URL's
	private string loginUserURL;
	private string validateUserURL;
	private string linkUserURL;
	private string requestPasswordURL;
	private string saveCreditsURL;
	private string mergeUserURL;
	private string deleteSessionURL;

	#region INIT
	/// <summary>
	/// Initialize the user system.
	/// </summary>
	public void Initialize()
	{
		loginUserURL = Constants.DATABASE_URL + "login_user.php";
		validateUserURL = Constants.DATABASE_URL + "validate_user.php";
		linkUserURL = Constants.DATABASE_URL + "link_user.php";
		requestPasswordURL = Constants.DATABASE_URL + "request_password.php";
		saveCreditsURL = Constants.DATABASE_URL + "save_credits.php";
		mergeUserURL = Constants.DATABASE_URL + "merge_user.php";
		deleteSessionURL = Constants.DATABASE_URL + "delete_session.php";
	}
	#endregion

	#region LOGIN
	/// <summary>
	/// Logs in the anonymous account of the alias ("A_id"); an empty alias makes a new account.
	/// </summary>
	public void HandleAnonymousUser(string alias)
	{
		LoginUser(UserProfile.UserTypes.Anonymous, IDOf(alias), string.Empty, string.Empty, string.Empty);
	}

	/// <summary>
	/// Logs in the email account, or registers it when the email is new.
	/// </summary>
	public void HandleEmailUser(string email, string displayName, string password)
	{
		LoginUser(UserProfile.UserTypes.Email, email, displayName, password, string.Empty);
	}

	public void HandleFacebookUser(string id, string name, string pictureUrl)
	{
		LoginUser(UserProfile.UserTypes.Facebook, id, name, string.Empty, pictureUrl);
	}

	public void HandleTwitterUser(string id, string name, string pictureUrl)
	{
		LoginUser(UserProfile.UserTypes.Twitter, id, name, string.Empty, pictureUrl);
	}

	private void LoginUser(UserProfile.UserTypes userType, string id, string displayName, string password, string picture)
	{
		Request request = RequestData.HandleRequest(Request.RequestTypes.POST, "LoginUser", MenuManager.Instance.CurrentMenu);
		if (request == null)
			return;

		request.Form.AddField("type", userType.ToString()[0].ToString());
		request.Form.AddField("id", id);
		request.Form.AddField("display_name", displayName);
		request.Form.AddField("password", password);
		request.Form.AddField("picture", picture);
		request.Form.AddField("language", Options.LanguageIndex);
		request.Form.AddField("version", Constants.VERSION_TYPE.ToString());
		request.SignForm();
		StartCoroutine(Post(request, loginUserURL, "POPUP_LOGGING_IN_TITLE", "POPUP_LOGGING_IN_DESCRIPTION",
			delegate(Dictionary<string, object> data) { UserLoggedIn(userType, id, password, data); }));
	}

	/// <summary>
	/// When logged in: the profile takes the account, the login menus remember it, and the main
	/// menu opens (a new account's tutorial first). An empty reply is a refusal (a wrong password for email).
	/// </summary>
	private void UserLoggedIn(UserProfile.UserTypes userType, string id, string password, Dictionary<string, object> data)
	{
		if (data == null)
		{
			if (userType == UserProfile.UserTypes.Email)
				MenuManager.Instance.OpenPopup("POPUP_INCORRECT_PASSWORD_TITLE", "POPUP_INCORRECT_PASSWORD_DESCRIPTION", "POPUP_BUTTON_CONTINUE");
			else
				MenuManager.Instance.OpenPopup("POPUP_UNKNOWN_ERROR_TITLE", "POPUP_UNKNOWN_ERROR_DESCRIPTION", "POPUP_BUTTON_CONTINUE");
			return;
		}

		// UserProfile takes any "new" key as a new account.
		if (data.ContainsKey("new") && (data["new"] == null || data["new"].ToString() != "1"))
			data.Remove("new");

		// An anonymous account's id is the id part of the alias the server gave it.
		if (userType == UserProfile.UserTypes.Anonymous && data.ContainsKey("alias") && data["alias"] != null)
			id = IDOf(data["alias"].ToString());

		profile.Initialize(userType, id, data, password);

		string type = userType.ToString();
		switch (userType)
		{
			case UserProfile.UserTypes.Anonymous:
				PlayerPrefs.SetString(type + "Alias", profile.Alias);
				PlayerPrefs.SetInt(type + "UserId", profile.UserID);
				break;
			case UserProfile.UserTypes.Email:
				PlayerPrefs.SetString(type + "EmailID", id);
				PlayerPrefs.SetString(type + "Password", password);
				break;
			default:
				// Releases the social login's event.
				GameManager.Instance.SocialNetworkSystem.SocialLinked();
				break;
		}
		PlayerPrefs.Save();

		// A new account plays the tutorial first; its welcome bonus waits, saved, for MainMenu.
		if (profile.FirstLogin)
		{
			GameManager.Instance.SessionSystem.DebugSession();
			GameManager.Instance.CurrentGameState = GameManager.GameState.INGAME;
			return;
		}
		MenuManager.Instance.ChangeMenu(MenuManager.Instance.MenuScripts["MainMenu"], MenuManager.TransitionTypes.NONE, MenuManager.DisableTypes.DISABLE, MenuManager.EnableTypes.ENABLE);
	}

	/// <summary>
	/// The id part of an alias: "A_1234" gives "1234".
	/// </summary>
	private static string IDOf(string alias)
	{
		return string.IsNullOrEmpty(alias) ? string.Empty : alias.Substring(alias.IndexOf('_') + 1);
	}

	/// <summary>
	/// Logs out, forgetting the account, and shows the login options again.
	/// </summary>
	public void HandleLogout()
	{
		profile = new UserProfile();
		HandleData.SaveGame();

		MenuManager.Instance.ChangeMenu(MenuManager.Instance.MenuScripts["SplashMenu"], MenuManager.TransitionTypes.NONE, MenuManager.DisableTypes.DISABLE, MenuManager.EnableTypes.ENABLE);
	}
	#endregion

	#region LINK
	public void LinkFacebook(string id, string name, string pictureUrl)
	{
		LinkUser(UserProfile.UserTypes.Facebook, id, name, pictureUrl);
	}

	public void LinkTwitter(string id, string name, string pictureUrl)
	{
		LinkUser(UserProfile.UserTypes.Twitter, id, name, pictureUrl);
	}

	/// <summary>
	/// Links the social account to the player's account, then sends the social post that waited
	/// for it.
	/// </summary>
	private void LinkUser(UserProfile.UserTypes userType, string id, string name, string pictureUrl)
	{
		Request request = RequestData.HandleRequest(Request.RequestTypes.POST, "LinkUser", MenuManager.Instance.CurrentMenu);
		if (request == null)
			return;

		request.Form.AddField("alias", profile.Alias);
		request.Form.AddField("type", userType.ToString()[0].ToString());
		request.Form.AddField("id", id);
		request.Form.AddField("display_name", name);
		request.Form.AddField("picture", pictureUrl);
		request.SignForm();
		StartCoroutine(Post(request, linkUserURL, "POPUP_LOGGING_IN_TITLE", "POPUP_LOGGING_IN_DESCRIPTION",
			delegate(Dictionary<string, object> data) { UserLinked(userType, id, data); }));
	}

	private void UserLinked(UserProfile.UserTypes userType, string id, Dictionary<string, object> data)
	{
		SocialNetworkSystem socialNetworkSystem = GameManager.Instance.SocialNetworkSystem;
		if (data == null)
		{
			// Refused: the waiting post is dropped.
			if (socialNetworkSystem.SocialNetworkEvent != null)
				socialNetworkSystem.SocialNetworkEvent.Clear();
			socialNetworkSystem.SocialNetworkEvent = null;
			MenuManager.Instance.OpenPopup("POPUP_UNKNOWN_ERROR_TITLE", "POPUP_UNKNOWN_ERROR_DESCRIPTION", "POPUP_BUTTON_CONTINUE");
			return;
		}

		profile.Initialize(data);
		if (userType == UserProfile.UserTypes.Facebook)
			profile.FacebookID = id;
		else
			profile.TwitterID = id;
		HandleData.SaveGame();

		socialNetworkSystem.SocialLinked();
	}
	#endregion

	#region EMAIL ACCOUNT
	/// <summary>
	/// Checks the email and password; the asking menu's UserValidated gets "valid" (with
	/// "display_name"), "incorrect" or "new".
	/// </summary>
	public void ValidateUser(string email, string password)
	{
		Request request = RequestData.HandleRequest(Request.RequestTypes.POST, "ValidateUser", MenuManager.Instance.CurrentMenu);
		if (request == null)
			return;

		request.Form.AddField("email", email);
		request.Form.AddField("password", password);
		request.SignForm();
		Menu origin = request.Origin;
		StartCoroutine(Post(request, validateUserURL, null, null,
			delegate(Dictionary<string, object> data) { origin.UserValidated(data); }));
	}

	/// <summary>
	/// Has the server mail the password of the email's account.
	/// </summary>
	public void RequestPassword(string email)
	{
		Request request = RequestData.HandleRequest(Request.RequestTypes.POST, "RequestPassword", MenuManager.Instance.CurrentMenu);
		if (request == null)
			return;

		request.Form.AddField("email", email);
		request.SignForm();
		StartCoroutine(Post(request, requestPasswordURL, "POPUP_REQUESTING_PASSWORD_TITLE", "POPUP_REQUESTING_PASSWORD_DESCRIPTION",
			delegate(Dictionary<string, object> data) {
				if (data != null && data.ContainsKey("sent"))
					MenuManager.Instance.OpenPopup("POPUP_PASSWORD_SENT_TITLE", "POPUP_PASSWORD_SENT_DESCRIPTION", "POPUP_BUTTON_CONTINUE");
				else
					MenuManager.Instance.OpenPopup("POPUP_UNKNOWN_EMAIL_TITLE", "POPUP_UNKNOWN_EMAIL_DESCRIPTION", "POPUP_BUTTON_CONTINUE");
			}));
	}

	/// <summary>
	/// Merges the email account into the player's account: its credits and results are added.
	/// </summary>
	public void MergeAccount(string email, string password)
	{
		Request request = RequestData.HandleRequest(Request.RequestTypes.POST, "MergeAccount", MenuManager.Instance.CurrentMenu);
		if (request == null)
			return;

		request.Form.AddField("alias", profile.Alias);
		request.Form.AddField("email", email);
		request.Form.AddField("password", password);
		request.SignForm();
		StartCoroutine(Post(request, mergeUserURL, "POPUP_MERGING_ACCOUNT_TITLE", "POPUP_MERGING_ACCOUNT_DESCRIPTION",
			delegate(Dictionary<string, object> data) {
				if (data == null)
				{
					MenuManager.Instance.OpenPopup("POPUP_INCORRECT_PASSWORD_TITLE", "POPUP_INCORRECT_PASSWORD_DESCRIPTION", "POPUP_BUTTON_CONTINUE");
					return;
				}
				profile.Merge(email, password, data);
				HandleData.SaveGame();
				MenuManager.Instance.BaseElements.UpdateCredits();
				MenuManager.Instance.OpenPopup("POPUP_ACCOUNT_MERGED_TITLE", "POPUP_ACCOUNT_MERGED_DESCRIPTION", "POPUP_BUTTON_CONTINUE");
			}));
	}
	#endregion

	#region CREDITS & SESSIONS
	/// <summary>
	/// Adds the credits (WELCOME bonus, BOUGHT pack) and saves the new total with the server.
	/// </summary>
	public void SaveCredits(int amount, string reason)
	{
		profile.Credits += amount;
		MenuManager.Instance.BaseElements.UpdateCredits();

		Request request = RequestData.HandleRequest(Request.RequestTypes.POST, "SaveCredits", MenuManager.Instance.CurrentMenu);
		if (request == null)
			return;

		request.Form.AddField("alias", profile.Alias);
		request.Form.AddField("credits", profile.Credits);
		request.Form.AddField("reason", reason);
		request.SignForm();
		StartCoroutine(Post(request, saveCreditsURL, null, null,
			delegate(Dictionary<string, object> data) {
				if (data != null && data.ContainsKey("credits") && data["credits"] != null)
				{
					profile.Credits = HandleData.StringToInt(profile.Credits, data["credits"].ToString());
					MenuManager.Instance.BaseElements.UpdateCredits();
				}
				StartCoroutine(CreditsSaved(amount));
			}));
	}

	/// <summary>
	/// Shows the credits once the other requests are done, since a finished request closes the
	/// popup; the two frames let a menu that was just opened start its own requests first.
	/// </summary>
	private IEnumerator CreditsSaved(int amount)
	{
		yield return null;
		yield return null;
		while (RequestData.Requests.Count > 0)
			yield return null;

		MenuManager.Instance.OpenPopup("POPUP_CREDITS_EARNED_TITLE", "POPUP_CREDITS_EARNED_DESCRIPTION", "POPUP_BUTTON_CONTINUE", (Session)null, amount);
	}

	/// <summary>
	/// Deletes the row's session for the player, then removes the row from the main menu.
	/// </summary>
	public void DeleteSession(MainMenuSession row)
	{
		Request request = RequestData.HandleRequest(Request.RequestTypes.POST, "DeleteSession", MenuManager.Instance.CurrentMenu);
		if (request == null)
			return;

		request.Form.AddField("alias", profile.Alias);
		request.Form.AddField("game_id", row.Session.GameID);
		request.SignForm();
		StartCoroutine(Post(request, deleteSessionURL, null, null,
			delegate(Dictionary<string, object> data) {
				if (data != null && data.ContainsKey("deleted") && row != null)
					(MenuManager.Instance.MenuScripts["MainMenu"] as MainMenu).RemoveSession(row);
			}));
	}
	#endregion

	#region REQUEST
	/// <summary>
	/// Posts the request until the server answers, with the waiting popup (if any) and the
	/// reconnect popups, then hands the reply (null when empty) on. A request without its own popup
	/// leaves open popups alone, unless it had to reconnect.
	/// </summary>
	private IEnumerator Post(Request request, string url, string titleKey, string descriptionKey, System.Action<Dictionary<string, object>> handleReply)
	{
		bool closePopup = titleKey != null;
		while (RequestData.Requests.ContainsKey(request.ID))
		{
			// Open popup
			if (titleKey != null)
				MenuManager.Instance.OpenPopup(titleKey, descriptionKey, string.Empty);
			// Post
			WWW www = new WWW(url, request.Form);
			yield return www;
			// Wait
			yield return new WaitForSeconds(MenuManager.Instance.PopupTimeLeft());
			// Check if error
			if (www.error == null)
			{
				RequestData.RequestSuccessful(request.ID, null, closePopup);
				handleReply(ConvertData.JsonToDictionary(www.text));
			}
			else
			{
				// Request failed
				RequestData.RequestFailed(request.ID, www.error);
				closePopup = true;
				// Popup closed
				while (MenuManager.Instance.Popup.enabled)
					yield return new WaitForSeconds(Time.deltaTime);
				// Error popup
				MenuManager.Instance.OpenPopup("POPUP_RECONNECTING_TITLE", "POPUP_RECONNECTING_DESCRIPTION", string.Empty);
			}
		}
	}
	#endregion
}
