/*
 * Lets the player pick the in-game keyboard layout. On the first enable, each value of
 * KeyboardData.KeyboardTypes is paired with the child named after it, and the button for
 * Options.KeyboardType is marked. A tap stores that layout in Options.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The layout of the in-game keyboard, one button per layout.
/// </summary>
public class KeyboardSelectMenu : Menu
{
	private Dictionary<KeyboardData.KeyboardTypes, KeyboardButton> keyboardButtons = new Dictionary<KeyboardData.KeyboardTypes, KeyboardButton>();

	public Dictionary<KeyboardData.KeyboardTypes, KeyboardButton> KeyboardButtons { get { return keyboardButtons; } }

	protected override void Initialize()
	{
		if (!initialized)
		{
			base.Initialize();

			// Each enum value needs a child of that name under the content. The initialized guard
			// runs this loop once, since Add would throw on a repeated key.
			foreach (KeyboardData.KeyboardTypes keyboardType in System.Enum.GetValues(typeof(KeyboardData.KeyboardTypes)))
			{
				KeyboardButton button = content.FindChild(keyboardType.ToString()).GetComponent<KeyboardButton>();
				button.Initialize(keyboardType);
				button.Down(keyboardType == Options.KeyboardType);
				keyboardButtons.Add(keyboardType, button);
			}
		}
	}

	public void SelectKeyboard(KeyboardData.KeyboardTypes keyboardType)
	{
		if (keyboardType != Options.KeyboardType)
		{
			Options.KeyboardType = keyboardType;
		}
	}

	public override void Back()
	{
		MenuManager.Instance.ChangeMenu(MenuManager.Instance.MenuScripts["SettingsMenu"], MenuManager.TransitionTypes.SWIPE_RIGHT, MenuManager.DisableTypes.DISABLE, MenuManager.EnableTypes.ENABLE);
	}
}
