using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The language of the game's texts, one button per language.
/// </summary>
public class LanguageSelectMenu : Menu
{
	private Dictionary<string, LanguageButton> languageButtons = new Dictionary<string, LanguageButton>();

	/// <summary>
	/// Empty until the menu is first enabled (Options.Language checks for that).
	/// </summary>
	public Dictionary<string, LanguageButton> LanguageButtons { get { return languageButtons; } }

	protected override void Initialize()
	{
		if (!initialized)
		{
			base.Initialize();

			foreach (string language in WordDictionaryData.DictionaryNames)
			{
				LanguageButton button = content.FindChild(language).GetComponent<LanguageButton>();
				button.Initialize(language);
				button.Down(language == Options.Language);
				languageButtons.Add(language, button);
			}
		}
	}

	public void SelectLanguage(string language)
	{
		if (language != Options.Language)
		{
			Options.Language = language;
			Localization.instance.currentLanguage = language;
			// A new game is played in the chosen language, as when the options are loaded.
			((InviteMenu)MenuManager.Instance.MenuScripts["InviteMenu"]).UpdateDictionary(Options.LanguageIndex);
		}
	}

	public override void Back()
	{
		MenuManager.Instance.ChangeMenu(MenuManager.Instance.MenuScripts["SettingsMenu"], MenuManager.TransitionTypes.SWIPE_RIGHT, MenuManager.DisableTypes.DISABLE, MenuManager.EnableTypes.ENABLE);
	}
}
