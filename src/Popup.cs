using System;
using UnityEngine;

/// <summary>
/// The popup over the current menu: a title, a description (with the credits reward in place of
/// "[credits]") and one button. Without a button key it is a waiting popup that only its caller
/// closes. Both enabled and gameObject.activeSelf say whether it is open.
/// </summary>
public class Popup : Menu
{
	#region Unity Inspector Variables
	public UILabel titleLabel;
	public UILabel descriptionLabel;
	public GameObject button;
	public UILabel buttonLabel;
	#endregion

	private Action onClose;
	private Session session;
	private bool automatic = true;
	private float openTime;

	#region Properties
	/// <summary>
	/// Whether a successful request closes the popup (see RequestData.RequestSuccessful).
	/// </summary>
	public bool Automatic
	{
		get { return automatic; }
		set { automatic = value; }
	}

	/// <summary>
	/// What is left of the minimum display time since the last Open.
	/// </summary>
	public float TimeLeft
	{
		get { return Mathf.Max(0.0f, openTime + Constants.POPUP_MINIMUM_DURATION - Time.time); }
	}

	public bool Complete
	{
		get { return TimeLeft <= 0.0f; }
	}
	#endregion

	public override void InitializeBase()
	{
		base.InitializeBase();

		enabled = false;
	}

	public void Open(string titleKey, string descriptionKey, string buttonKey, Action onClose, Session session = null, int creditsReward = 0)
	{
		Open(titleKey, descriptionKey, buttonKey, session, creditsReward);

		this.onClose = onClose;
	}

	/// <summary>
	/// A session with a tutorial marks a popup of a tutorial event, which Close completes.
	/// </summary>
	public void Open(string titleKey, string descriptionKey, string buttonKey = "", Session session = null, int creditsReward = 0)
	{
		onClose = null;
		this.session = session;

		titleLabel.text = Localization.instance.Get(titleKey);
		descriptionLabel.text = Localization.instance.Get(descriptionKey).Replace("[credits]", creditsReward.ToString());

		bool hasButton = !string.IsNullOrEmpty(buttonKey);
		buttonLabel.text = hasButton ? Localization.instance.Get(buttonKey) : string.Empty;
		button.SetActive(hasButton);

		openTime = Time.time;

		Show();
		enabled = true;
	}

	/// <summary>
	/// Closes the popup, then changes to the target menu when one is given.
	/// </summary>
	public void Close(Menu targetMenu)
	{
		Hide();
		enabled = false;

		// A tutorial event's popup completes that event and gives touch back to the menu
		if (session != null && session.TutorialSession != null && session.TutorialSession.TutorialEvents.Count > 0)
		{
			TutorialEvent tutorialEvent = session.TutorialSession.TutorialEvents[0];
			tutorialEvent.Complete = true;

			if (tutorialEvent.StartSession)
			{
				session.TutorialSession.StartSession = true;
			}

			MenuManager.Instance.CurrentMenu.EnableTouch();
		}
		session = null;

		if (targetMenu != null)
		{
			MenuManager.Instance.ChangeMenu(targetMenu);
		}
	}

	/// <summary>
	/// The popup's button: closes it, then runs what the caller gave for it.
	/// </summary>
	public void CloseButton()
	{
		Action action = onClose;

		Close(null);

		if (action != null)
		{
			action();
		}
	}
}
