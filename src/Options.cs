/*
 * Static store of user preferences: music and sound switches, language and keyboard layout. The
 * Language and KeyboardType setters also press the matching menu button, release the previous one,
 * and save through HandleData.SaveGame. SetData restores saved values without saving or touching
 * any buttons. GetData and SetData share the "KEY=value" column format.
 */
using UnityEngine;

public class Options {

#region MUSIC & SOUND
	private static bool musicEnabled = true;
	public static bool MusicEnabled {
		get { return musicEnabled; }
	}

	private static bool soundEnabled = true;
	public static bool SoundEnabled {
		get { return soundEnabled; }
	}

	/// <summary>
	/// Both flags become the inverse of the music flag, so they are equal afterwards even if they
	/// were loaded differently: music=true with sound=false gives false for both. Sound.Volume
	/// reads these flags, which is how the mute takes effect.
	/// </summary>
	public static void ToggleSounds() {
		musicEnabled = !musicEnabled;
		soundEnabled = musicEnabled;

		// Mute/Unmute background music
		AudioManager.Instance.MuteUnmute();
		HandleData.SaveGame();
	}
#endregion

#region LANGUAGE
	private static string language = string.Empty;
	public static string Language {
		get { return language; }
		set {
			// Buttons are updated only once the language menu has built them. value must then be a
			// key in LanguageButtons, and the old button is released only when a language was
			// already set.
			if(((LanguageSelectMenu)MenuManager.Instance.MenuScripts["LanguageSelectMenu"]).LanguageButtons.Count > 0) {
				if(!string.IsNullOrEmpty(language))
					((LanguageSelectMenu)MenuManager.Instance.MenuScripts["LanguageSelectMenu"]).LanguageButtons[language].Down(false);
				((LanguageSelectMenu)MenuManager.Instance.MenuScripts["LanguageSelectMenu"]).LanguageButtons[value].Down(true);
			}

			language = value;
			HandleData.SaveGame();
		}
	}

	/// <summary>
	/// -1 when language is not in DictionaryNames, including while it is still empty.
	/// </summary>
	public static int LanguageIndex {
		get { return WordDictionaryData.DictionaryNames.IndexOf(language); }
	}

#endregion

#region KEYBOARD
	private static KeyboardData.KeyboardTypes keyboardType = KeyboardData.KeyboardTypes.QWERTY;
	public static KeyboardData.KeyboardTypes KeyboardType {
		get { return keyboardType; }
		// Unlike Language, there is no count check, so KeyboardSelectMenu's buttons must already
		// exist for both the old and the new type.
		set {
			((KeyboardSelectMenu)MenuManager.Instance.MenuScripts["KeyboardSelectMenu"]).KeyboardButtons[keyboardType].Down(false);
			((KeyboardSelectMenu)MenuManager.Instance.MenuScripts["KeyboardSelectMenu"]).KeyboardButtons[value].Down(true);

			keyboardType = value;
			HandleData.SaveGame();
		}
	}
#endregion

	/// <summary>
	/// Splits each column on every '=' and reads the first two parts. Unknown keys are ignored. A
	/// non-empty LANGUAGE is also applied to Localization and to the InviteMenu dictionary.
	/// </summary>
	public static void SetData(string[] columns) {
		foreach(string column in columns) {
			string[] data = column.Split(new char[]{'='});
			switch(data[0]) {
				case "MUSIC":
					musicEnabled = HandleData.StringToBool(true, data[1]);
					break;
				case "SOUND":
					soundEnabled = HandleData.StringToBool(true, data[1]);
					break;
				case "LANGUAGE":
					language = data[1];

					if(!string.IsNullOrEmpty(language)) {
						Localization.instance.currentLanguage = language;
						((InviteMenu)MenuManager.Instance.MenuScripts["InviteMenu"]).UpdateDictionary(LanguageIndex);
					}
					break;
				case "KEYBOARD":
					keyboardType = (KeyboardData.KeyboardTypes)HandleData.StringToInt(0, data[1]);
					break;
			}
		}
	}

	/// <summary>
	/// Produces a single record such as "Options|MUSIC=True,SOUND=True,LANGUAGE=,KEYBOARD="
	/// followed by the keyboard enum's integer value.
	/// </summary>
	public static string GetData() {
		string data = string.Empty;

		data += "Options|";
		data += "MUSIC="+musicEnabled;
		data += ",SOUND="+soundEnabled;
		data += ",LANGUAGE="+language;
		data += ",KEYBOARD="+(int)keyboardType;

		return data;
	}
}
