using UnityEngine;
using System.Text.RegularExpressions;

/// <summary>
/// What differs between the device and the web player: opening links and the Facebook login.
/// </summary>
public static class PlatformUtility
{
	/// <summary>
	/// Set by the web player's page once its Facebook login is done, with the user as "id,name" and
	/// the friends as "id,name,installed;" entries.
	/// </summary>
	public static bool FacebookLoginComplete { get; set; }
	public static string FacebookUserData { get; set; }
	public static string FacebookFriendData { get; set; }

	public static void OpenURL(string url)
	{
		Application.OpenURL(url);
	}

	/// <summary>
	/// On a device the Facebook plug-in logs in; the web player waits for its page to answer.
	/// </summary>
	public static void LoginToFacebook()
	{
		if (DeviceData.Web)
			FacebookLoginComplete = false;
		else
			GameManager.Instance.SocialNetworkSystem.LoginToFacebook();
	}

	/// <summary>
	/// True when the id is a Twitter name, so a Twitter invite can be posted to it: not an email
	/// address, and not all digits like the ids of Facebook and anonymous players.
	/// </summary>
	public static bool ValidateTwitter(string id)
	{
		return !string.IsNullOrEmpty(id) && !id.Contains("@") && Regex.IsMatch(id, "[A-Za-z_]") && StringValidator.IsTwitterValid(id);
	}
}
