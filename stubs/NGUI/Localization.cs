// Stand-in for NGUI's Localization and UILocalize: reads each language's "KEY = text" file and answers a key with its
// text in the current language (or a language given by index); UILocalize labels refresh when the language changes.
using System;
using System.Collections.Generic;
using UnityEngine;

public class Localization
{
	static Localization mInstance;
	/// <summary>The languages read from Resources/Localization when the host set none, in the order of WordDictionaryData.Dictionaries.</summary>
	static readonly string[] defaultLanguages = { "English", "Nederlands", "American" };

	/// <summary>Raised when the language is set; enabled UILocalize components refresh on it.</summary>
	internal static event Action changed;

	TextAsset[] mLanguages;
	string mLanguage;
	readonly Dictionary<TextAsset, Dictionary<string, string>> tables = new Dictionary<TextAsset, Dictionary<string, string>>();

	/// <summary>Exists without a scene.</summary>
	public static Localization instance { get { return mInstance ?? (mInstance = new Localization()); } }

	/// <summary>One text file per language, named after it.</summary>
	public TextAsset[] languages
	{
		get
		{
			if (mLanguages == null || mLanguages.Length == 0)
				mLanguages = Array.ConvertAll(defaultLanguages, n => Resources.Load("Localization/" + n) as TextAsset);
			return mLanguages;
		}
		set { mLanguages = value; }
	}

	/// <summary>The name of the current language (the first one until set); setting an unknown name is ignored.</summary>
	public string currentLanguage
	{
		get { return mLanguage ?? languages[0].name; }
		set
		{
			if (Array.FindIndex(languages, l => l != null && l.name == value) < 0) return;
			mLanguage = value;
			if (changed != null) changed();
		}
	}

	/// <summary>The text of the key in the current language; the key itself when missing.</summary>
	public string Get(string key)
	{
		string current = currentLanguage;
		return Get(key, Array.FindIndex(languages, l => l != null && l.name == current));
	}

	/// <summary>The text of the key in the language of that index in languages; the key itself when missing.</summary>
	public string Get(string key, int language)
	{
		string text;
		return Table(languages[language]).TryGetValue(key, out text) ? text : key;
	}

	Dictionary<string, string> Table(TextAsset asset)
	{
		Dictionary<string, string> table;
		if (tables.TryGetValue(asset, out table)) return table;
		table = new Dictionary<string, string>();
		foreach (string line in asset.text.Split('\n'))
		{
			int eq = line.IndexOf('=');
			if (eq <= 0 || line.StartsWith("//")) continue;
			table[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim().Replace("\\n", "\n");
		}
		return tables[asset] = table;
	}
}

public class UILocalize : MonoBehaviour
{
	public string key;
	bool mStarted;

	void OnEnable()
	{
		Localization.changed += Localize;
		if (mStarted) Localize();
	}

	void OnDisable() { Localization.changed -= Localize; }

	void Start()
	{
		mStarted = true;
		Localize();
	}

	/// <summary>Writes the key's text into the label; without a key (and no text to take one from) the label is left alone.</summary>
	public void Localize()
	{
		UILabel label = GetComponent<UILabel>();
		if (string.IsNullOrEmpty(key)) key = label.text;
		if (!string.IsNullOrEmpty(key)) label.text = Localization.instance.Get(key);
	}
}
