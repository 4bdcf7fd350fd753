using UnityEngine;

/// <summary>
/// Start of a new game: a random opponent, or an invite by email, Twitter or Facebook, played in
/// the dictionary chosen here.
/// </summary>
public class InviteMenu : Menu
{
	private int dictionary = 0;
	private UILabel dictionaryLabel = null;

	public int Dictionary { get { return dictionary; } }

	protected override void Initialize()
	{
		if (!initialized)
		{
			base.Initialize();

			dictionaryLabel = content.FindChild("DICTIONARY_BUTTON").FindChild("Label").GetComponent<UILabel>();
		}
	}

	public override void Show()
	{
		base.Show();

		dictionaryLabel.text = WordDictionaryData.DictionaryNames[dictionary];
	}

	/// <summary>
	/// Callable before the menu was ever enabled; the dictionary buttons follow the choice.
	/// </summary>
	public void UpdateDictionary(int newDictionary)
	{
		int oldDictionary = dictionary;
		dictionary = newDictionary;

		((DictionarySelectMenu)MenuManager.Instance.MenuScripts["DictionarySelectMenu"]).UpdateDictionary(oldDictionary, newDictionary);
	}

	public void RandomOpponent()
	{
		if (!HandlingRequest)
		{
			GameManager.Instance.SessionSystem.CreateSession(dictionary, UserProfile.UserTypes.Anonymous);
		}
	}

	public void EmailInvite()
	{
		OpenMenu("EmailInviteMenu", MenuManager.TransitionTypes.SWIPE_LEFT);
	}

	public void TwitterInvite()
	{
		OpenMenu("TwitterInviteMenu", MenuManager.TransitionTypes.SWIPE_LEFT);
	}

	public void FacebookInvite()
	{
		// FacebookInviteMenu comes back without a swipe, so it opens without one
		OpenMenu("FacebookInviteMenu", MenuManager.TransitionTypes.NONE);
	}

	public void SelectDictionary()
	{
		OpenMenu("DictionarySelectMenu", MenuManager.TransitionTypes.SWIPE_LEFT);
	}

	private void OpenMenu(string menu, MenuManager.TransitionTypes transitionType)
	{
		if (!HandlingRequest)
		{
			MenuManager.Instance.ChangeMenu(MenuManager.Instance.MenuScripts[menu], transitionType, MenuManager.DisableTypes.HIDE, MenuManager.EnableTypes.ENABLE);
		}
	}

	public override void Back()
	{
		if (!HandlingRequest)
		{
			MenuManager.Instance.ChangeMenu(MenuManager.Instance.MenuScripts["MainMenu"], MenuManager.TransitionTypes.SWIPE_RIGHT, MenuManager.DisableTypes.DISABLE, MenuManager.EnableTypes.SHOW);
		}
	}
}
