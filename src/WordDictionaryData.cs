/*
 * Manages the playable word list and per-language dictionary metadata. LoadDictionaries creates
 * one WordDictionary per Dictionaries value, adds a host GameObject, and starts the FillWordList
 * coroutine for Nederlands. FillWordList splits that language's text asset on the scrambler
 * delimiter and adds words in batches, waiting frames between batches so loading is spread over
 * time; isProcessingWordList stays true while it runs. Words are stored in scrambled form: IsValid
 * scrambles its input before lookup, and WordsContainingLetters scrambles the letters with each
 * word's key and unscrambles each match. SetDictionaries and GetDictionaries exchange version
 * metadata as Hashtables and JSON.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

public class WordDictionary
{
	private int id;
	private string language = string.Empty;
	private double version = 1;
	private string wordList = string.Empty;

	public WordDictionary(WordDictionaryData.Dictionaries dictionary)
	{
		// The ID is the enum's numeric value and the language is the enum's name; SetDictionaries
		// maps incoming "id" values back to these keys.
		this.id = (int)dictionary;
		this.language = dictionary.ToString();
	}

	public int ID
	{
		get { return id; }
	}

	public string Language
	{
		get { return language; }
	}

	public double Version
	{
		get { return version; }
		set { version = value; }
	}

	public string WordList
	{
		get { return wordList; }
		set { wordList = value; }
	}
}

public class WordDictionaryData : MonoBehaviour
{
	public enum Dictionaries
	{
		English,
		Nederlands,
		American
	}

	public enum ProcessSpeed
	{
		/// <summary>
		/// Each value is a batch size: the number of words handled between frame pauses in
		/// FillWordList and WordsContainingLetters.
		/// </summary>
		Slow = 500,
		Fast = 5000,
		VeryFast = 50000
	}

	public static ProcessSpeed processSpeed;

	/// <summary>
	/// Starts as Nederlands. The first FillWordList call still loads, because the word list is
	/// empty at that point.
	/// </summary>
	private static Dictionaries currentDictionary = Dictionaries.Nederlands;
	private static WordDictionaryData instance = null;
	private static CustomHashSet<string> wordList = new CustomHashSet<string>();
	private static Dictionary<Dictionaries, WordDictionary> dictionaries = new Dictionary<Dictionaries, WordDictionary>();
	private static List<string> dictionaryNames = new List<string>();

	public static List<string> DictionaryNames
	{
		get { return dictionaryNames; }
	}

	public static bool isProcessingWordList
	{
		get;
		private set;
	}

	/// <summary>
	/// Uses Dictionary.Add, so a second call throws on the duplicate keys.
	/// </summary>
	public static void LoadDictionaries()
	{
		foreach (Dictionaries d in System.Enum.GetValues(typeof(Dictionaries)))
		{
			dictionaries.Add(d, new WordDictionary(d));
			dictionaryNames.Add(dictionaries[d].Language);
		}

		instance = new GameObject("_WordDictionaryData").AddComponent<WordDictionaryData>();
		processSpeed = ProcessSpeed.Slow;

		instance.StartCoroutine(WordDictionaryData.FillWordList(Dictionaries.Nederlands));
	}

	public static IEnumerator FillWordList(Dictionaries _dictionary)
	{
		// Nothing is reloaded when the list is non-empty and already holds the requested
		// dictionary.
		if (wordList.Count == 0 || currentDictionary != _dictionary)
		{
			isProcessingWordList = true;
			currentDictionary = _dictionary;
			wordList.Clear();

			Stopwatch sw = new Stopwatch();
			sw.Start();

			// WordDictionaryWordList instances register themselves in Awake; if none is registered
			// for this language, the lookup throws KeyNotFoundException.
			WordDictionaryWordList wdwl = WordDictionaryWordList.instances[_dictionary];
			List<string> words = new List<string>();
			words.AddRange(wdwl.Data.text.Split(new string[] {LetrzScrambler.instance.delimiter}, System.StringSplitOptions.None));
			yield return new WaitForEndOfFrame();

			int fillCount = 0;
			foreach (string word in words)
			{
				wordList.Add(word);
				// The counter is compared before it is incremented, so each batch holds
				// processSpeed + 1 words. For example, Slow adds 501 words and then waits three
				// frames.
				if (fillCount++ >= (int)processSpeed)
				{
					fillCount = 0;
					yield return new WaitForEndOfFrame();
					yield return new WaitForEndOfFrame();
					yield return new WaitForEndOfFrame();
				}
			}

			yield return new WaitForEndOfFrame();

			// Tile scores are recalculated for this dictionary only after every word has been
			// added.
			TileData.UpdateScore(_dictionary);

			yield return new WaitForEndOfFrame();

			isProcessingWordList = false;
		}

		yield return true;
	}

	public static IEnumerator WordsContainingLetters(string letter1, string letter2, List<string> words)
	{
		// Each stored word has its own scramble key, so the search letters are scrambled with that
		// key and compared in scrambled form.
		int cap = 500, addCount = 0;

		foreach (string word in wordList.GetValues())
		{
			LetrzScrambler.Key key = LetrzScrambler.instance.GetKey(word);
			string l1 = LetrzScrambler.instance.Scramble(key, letter1), l2 = LetrzScrambler.instance.Scramble(key, letter2);
			if (WordContainsLetters(word, l1, l2))
			{
				words.Add(LetrzScrambler.instance.Unscramble(key, word));

				// Batches count added matches, not scanned words.
				if (addCount++ >= (int)processSpeed)
				{
					addCount = 0;
					yield return new WaitForEndOfFrame();
					yield return new WaitForEndOfFrame();
					yield return new WaitForEndOfFrame();
				}

				// The cap counts the whole list, including entries it held before the call, so
				// results stop at 500 entries in total.
				if (words.Count >= cap)
				{
					break;
				}
			}
		}
	}

	private static bool WordContainsLetters(string word, string letter1, string letter2)
	{
		// True when the first letter1 comes before the last letter2. For "tas" with "t" and "s", 0
		// < 2 gives true; for a single "a" with "a" and "a", 0 >= 0 gives false.
		int l1 = word.IndexOf(letter1);
		if (l1 == -1) return false;

		int l2 = word.LastIndexOf(letter2);
		if (l2 == -1) return false;

		if (l1 >= l2) return false;

		return true;
	}

	public static bool IsValid(string word)
	{
		// The input is scrambled first because the word list stores scrambled words.
		word = WordDictionaryWordList.Encrypt(word);
		return wordList.Contains(word);
	}

	public static void SetData(string[] columns)
	{
	}

	public static string GetData()
	{
		string dataString = string.Empty;
		return dataString;
	}

	public static void SetDictionaries(ArrayList list)
	{
		if (list != null)
		{
			foreach (object element in list)
			{
				if (element != null)
				{
					Hashtable data = element as Hashtable;

					if (data.ContainsKey("id"))
					{
						// The id is cast to the enum and must match an existing key. Elements
						// without "id" are skipped; a missing version defaults to 1 and a missing
						// word list to an empty string.
						WordDictionary dictionary = WordDictionaryData.dictionaries[(Dictionaries)HandleData.StringToInt(0, data["id"].ToString())];
						dictionary.Version = data.ContainsKey("version_number") ? HandleData.StringToDouble(1, data["version_number"].ToString()) : 1;
						dictionary.WordList = data.ContainsKey("word_list") ? data["word_list"].ToString() : string.Empty;
					}
				}
			}
		}

		// Saving happens even when the list is null.
		HandleData.SaveGame();
	}

	public static string GetDictionaries()
	{
		ArrayList assetList = new ArrayList();

		foreach (WordDictionary dictionary in dictionaries.Values)
		{
			Hashtable data = new Hashtable();
			// Only id, language and version are exported; the word list text is not.
			data["id"] = dictionary.ID;
			data["language"] = dictionary.Language;
			data["version_number"] = dictionary.Version;
			assetList.Add(data);
		}

		return ConvertData.ListToJson(assetList);
	}
}
