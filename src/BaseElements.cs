using UnityEngine;

/// <summary>
/// The overlay shared by the menus: the top bar with the player's credits, and the banner area at
/// the bottom. It is always active; each menu sets which parts show (Menu.UpdateBaseElements).
/// </summary>
public class BaseElements : Menu
{
	private Transform topAnchor = null;
	private Transform bottomAnchor = null;
	private Transform credits = null;
	private UILabel creditsLabel = null;
	private Transform banner = null;

	public override void InitializeBase()
	{
		base.InitializeBase();

		gameObject.SetActive(true);
	}

	protected override void Initialize()
	{
		if (!initialized)
		{
			base.Initialize();

			topAnchor = transform.FindChild("Panel").FindChild("Anchor_TOP");
			bottomAnchor = transform.FindChild("Panel").FindChild("Anchor_BOTTOM");
			credits = topAnchor.FindChild("CREDITS");
			creditsLabel = credits.FindChild("Label").GetComponent<UILabel>();
			banner = bottomAnchor.FindChild("BANNER");
		}
	}

	public void UpdateCredits()
	{
		Initialize();

		creditsLabel.text = GameManager.Instance.UserSystem.Profile.Credits.ToString();
	}

	/// <summary>
	/// The banner area goes once the ads are off.
	/// </summary>
	public void UpdateAds()
	{
		Initialize();

		banner.gameObject.SetActive(GameManager.Instance.AdvertSystem.AdsEnabled);
	}

	public void UpdateAnchors(bool top, bool bottom, bool showCredits)
	{
		Initialize();

		topAnchor.gameObject.SetActive(top);
		bottomAnchor.gameObject.SetActive(bottom);
		credits.gameObject.SetActive(showCredits);

		UpdateCredits();
		UpdateAds();
	}
}
