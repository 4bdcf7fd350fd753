using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Builds the scene the way Unity would load it: the root objects with the game's components, one
/// child of "Menus" per menu class, the dictionary word lists, and the few inspector values that no
/// code sets. Everything else comes from the engine's blank scene.
/// </summary>
public static class Scene
{
	/// <summary>
	/// Credit packs of the shop; the inspector holds one slot per pack and a last one named BuyPremium.
	/// </summary>
	public const int CREDIT_PACKS = 4;

	public static void Load()
	{
		// Localization's languages, in the order of the dictionaries.
		Localization.instance.languages = Enum.GetNames(typeof(WordDictionaryData.Dictionaries))
			.Select(name => (TextAsset)Resources.Load("Localization/" + name)).ToArray();

		// The word lists: their dictionary is set before they wake.
		GameObject wordLists = Inactive("WordLists");
		foreach (WordDictionaryData.Dictionaries dictionary in Enum.GetValues(typeof(WordDictionaryData.Dictionaries)))
			wordLists.AddComponent<WordDictionaryWordList>().dictionary = dictionary;
		wordLists.SetActive(true);

		// The menus, one child per menu class, inactive until first enabled.
		GameObject menus = new GameObject("Menus");
		foreach (Type type in typeof(Menu).Assembly.GetTypes().Where(t => typeof(Menu).IsAssignableFrom(t) && !t.IsAbstract).OrderBy(t => t.Name))
		{
			GameObject menu = Inactive(type.Name);
			menu.transform.parent = menus.transform;
			Component script = menu.AddComponent(type);
			// The menu's camera sees the menu's layout height across the screen (as NGUI's root scales it).
			menu.transform.Find("Camera").gameObject.AddComponent<Camera>().orthographicSize = ((Menu)script).MenuWidth * Screen.height / Screen.width / 2f;
			// The friends' rows are laid out in the list's table.
			if (script is FacebookInviteMenu)
				SetField(script, "facebookFriendButtonHolder", menu.transform.Find("SCROLLVIEW_PANEL/TABLE").gameObject);
			if (script is BuyCreditsMenu)
				SetField(script, "buyCreditsObjects", Enumerable.Range(0, CREDIT_PACKS + 1).Select(i => ShopSlot(menu, i)).ToArray());
			if (script is EndTurnMenu)
				SetField(script, "toggleButtons", Enumerable.Range(1, 6).Select(i => Child(menu, "ToggleButton" + i).gameObject).ToArray());
			// A link button whose inspector URL is the feedback form (Constants.FEEDBACK_URL, which no code reads).
			if (script is SettingsMenu)
				Child(menu, "FEEDBACK_BUTTON").gameObject.AddComponent<WebViewButton>().URL = Constants.FEEDBACK_URL;
			if (script is BeginTurnMenu)
				BoosterCheckboxes(menu);
		}

		new GameObject("GameCamera").AddComponent<Camera>();
		new GameObject("AudioManager").AddComponent<AudioManager>();
		new GameObject("MenuManager").AddComponent<MenuManager>();
		new GameObject("Tutorial").AddComponent<CheckFirstTime>();
		new GameObject("GameManager").AddComponent<GameManager>();
	}

	/// <summary>
	/// The booster buttons and the slots of the picked boosters tell the menu when they are tapped.
	/// </summary>
	private static void BoosterCheckboxes(GameObject menu)
	{
		Transform content = menu.transform.Find("Panel/Anchor_CENTER/PanelContent");
		for (int i = 1; i <= 5; i++)
			Checkbox(content.Find("BOOSTER_BUTTONS/" + i + "_BOOSTER"), menu, "SelectBooster" + i);
		for (int i = 1; i <= 3; i++)
			Checkbox(content.Find("BOOSTER_SLOTS/" + i + "_BOOSTER_SLOT"), menu, "DeselectBooster" + i);
	}

	private static void Checkbox(Transform button, GameObject receiver, string message)
	{
		UICheckbox checkbox = button.GetComponent<UICheckbox>();
		checkbox.eventReceiver = receiver;
		checkbox.functionName = message;
	}

	private static GameObject Inactive(string name)
	{
		GameObject gameObject = new GameObject(name);
		gameObject.SetActive(false);
		return gameObject;
	}

	private static Transform Child(GameObject parent, string name)
	{
		Transform child = new GameObject(name).transform;
		child.parent = parent.transform;
		return child;
	}

	/// <summary>
	/// A shop slot stands under its own entry, which the paid version hides for BuyPremium; that slot
	/// also holds the button for its information popup.
	/// </summary>
	private static Transform ShopSlot(GameObject menu, int index)
	{
		Transform entry = Child(menu, "Entry" + (index + 1));
		Transform slot = Child(entry.gameObject, index < CREDIT_PACKS ? "BuyCredits" + (index + 1) : "BuyPremium");
		if (index == CREDIT_PACKS)
			Child(slot.gameObject, "InfoButton").gameObject.AddComponent<BuyPremiumInfoButton>();
		return slot;
	}

	private static void SetField(object target, string name, object value)
	{
		target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
	}
}
