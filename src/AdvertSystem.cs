using UnityEngine;

/// <summary>
/// Shows the ads of the free version: the banner's room on screen and the large banner
/// (interstitial) after a turn. Whether ads are on is kept in the save data.
/// </summary>
public class AdvertSystem : MonoBehaviour
{
	/// <summary>
	/// Raised on a later frame after a large banner was asked for: true when an ad came.
	/// </summary>
	public static event System.Action<bool> interstitialReceivedAd;

	private bool adsEnabled = true;

	public bool AdsEnabled
	{
		get { return adsEnabled; }
		set { adsEnabled = value; }
	}

	/// <summary>
	/// The room the banner takes at the bottom of the screen: 100 units high, none without ads.
	/// </summary>
	public Vector3 BannerSize
	{
		get { return adsEnabled ? new Vector3(0f, 100f, 0f) : Vector3.zero; }
	}

	/// <summary>
	/// Ads are on in the free version until the save data or the profile says otherwise.
	/// </summary>
	public void Initialize()
	{
		adsEnabled = Constants.VERSION_TYPE == Constants.VersionType.FREE;
	}

	public void LoadLargeBanner()
	{
		if (adsEnabled)
			AdNetwork.LoadInterstitial(InterstitialReceived);
	}

	public void ShowLargeBanner()
	{
		if (adsEnabled)
			AdNetwork.ShowInterstitial(InterstitialReceived);
	}

	private void InterstitialReceived(bool received)
	{
		if (interstitialReceivedAd != null)
			interstitialReceivedAd(received);
	}

	public void SetData(string[] columns)
	{
		foreach (string column in columns)
		{
			string[] data = column.Split('=');
			if (data[0] == "ADS")
				adsEnabled = HandleData.StringToBool(true, data[1]);
		}
	}

	public string GetData()
	{
		return "\nAdvertData|ADS=" + adsEnabled;
	}
}
