using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Loads and keeps the players' pictures. An empty url is the default avatar, "TVSHOW" the show's
/// picture, and a picture not loaded (yet) a placeholder.
/// </summary>
public class ImageSystem : MonoBehaviour
{
	private Dictionary<string, Texture> images = new Dictionary<string, Texture>();

	private Texture2D defaultImage;
	private Texture2D tvShowImage;
	private Texture2D placeholderImage;

	public void Initialize()
	{
		defaultImage = NewImage("DefaultAvatar");
		tvShowImage = NewImage("TVShow");
		placeholderImage = NewImage("Placeholder");
	}

	private static Texture2D NewImage(string name)
	{
		Texture2D image = new Texture2D(1, 1);
		image.name = name;
		return image;
	}

	/// <summary>
	/// The picture of the url; never null.
	/// </summary>
	public Texture GetImage(string url)
	{
		if (string.IsNullOrEmpty(url))
			return defaultImage;

		if (url == "TVSHOW")
			return tvShowImage;

		Texture image;
		return images.TryGetValue(url, out image) ? image : placeholderImage;
	}

	/// <summary>
	/// Downloads the picture once; a failed download keeps the default avatar for it.
	/// </summary>
	public IEnumerator LoadImage(string url)
	{
		if (string.IsNullOrEmpty(url) || url == "TVSHOW" || images.ContainsKey(url))
			yield break;

		WWW www = new WWW(url);
		yield return www;

		images[url] = (www.error == null && www.texture != null) ? www.texture : defaultImage;
	}

	/// <summary>
	/// Loads the player's picture and the opponents' pictures of the loaded sessions.
	/// </summary>
	public IEnumerator LoadSessionImages()
	{
		yield return StartCoroutine(LoadImage(GameManager.Instance.UserSystem.Profile.ImageURL));

		foreach (Session session in new List<Session>(GameManager.Instance.SessionSystem.Sessions))
			yield return StartCoroutine(LoadImage(session.Opponent.Profile.ImageURL));
	}

	/// <summary>
	/// Loads the Facebook friends' pictures, each shown on its invite button once loaded.
	/// </summary>
	public void LoadFacebookImages()
	{
		StartCoroutine(FacebookImagesLoaded());
	}

	private IEnumerator FacebookImagesLoaded()
	{
		foreach (Friend friend in new List<Friend>(FriendData.Friends[UserProfile.UserTypes.Facebook]))
		{
			yield return StartCoroutine(LoadImage(friend.ImageURL));

			FacebookInviteButton button;
			if ((MenuManager.Instance.MenuScripts["FacebookInviteMenu"] as FacebookInviteMenu).Friends.TryGetValue(friend.ID, out button))
				button.UpdateImage();
		}
	}
}
