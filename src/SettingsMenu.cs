/*
 * Runs the settings screen: the sound checkbox is looked up once and mirrors Options.SoundEnabled
 * on every show and toggle, and each button swaps menus through MenuManager, but only while no
 * request is being handled.
 */
using UnityEngine;

/// <summary>
/// Sound on and off, the language and keyboard choices, and merging an email account into this one.
/// </summary>
public class SettingsMenu : Menu
{
	private UICheckbox soundCheckbox = null;

	protected override void Initialize()
	{
		if (!initialized)
		{
			base.Initialize();

			soundCheckbox = content.FindChild("SOUND_BUTTON").GetComponent<UICheckbox>();
		}
	}

	public override void Show()
	{
		base.Show();

		// Show uses soundCheckbox directly, so Initialize must have run first to find it.
		soundCheckbox.isChecked = Options.SoundEnabled;
	}

	public void ToggleSound()
	{
		Options.ToggleSounds();

		// Reads the setting back instead of flipping the box, so the box always matches Options.
		soundCheckbox.isChecked = Options.SoundEnabled;
	}

	public void SelectLanguage()
	{
		OpenMenu("LanguageSelectMenu");
	}

	public void SelectKeyboard()
	{
		OpenMenu("KeyboardSelectMenu");
	}

	public void MergeAccount()
	{
		OpenMenu("MergeAccountMenu");
	}

	private void OpenMenu(string menu)
	{
		if (!HandlingRequest)
		{
			MenuManager.Instance.ChangeMenu(MenuManager.Instance.MenuScripts[menu], MenuManager.TransitionTypes.SWIPE_LEFT, MenuManager.DisableTypes.HIDE, MenuManager.EnableTypes.ENABLE);
		}
	}

	public override void Back()
	{
		if (!HandlingRequest)
		{
			MenuManager.Instance.ChangeMenu(MenuManager.Instance.MenuScripts["MainMenu"], MenuManager.TransitionTypes.SWIPE_LEFT, MenuManager.DisableTypes.DISABLE, MenuManager.EnableTypes.SHOW);
		}
	}
}
