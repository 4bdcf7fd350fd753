using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

/// <summary>
/// The build step that makes the dictionary files: reads Debian's word lists, keeps the words
/// written in the letters a-z only (so names, possessives and accented words are left out) that
/// fit the word bar's slots, upper-cases them and stores each scrambled, joined by the scrambler's delimiter.
/// </summary>
public static class DictionaryBuilder
{
	/// <summary>
	/// Each dictionary's source word list (packages wbritish, wdutch, wamerican).
	/// </summary>
	private static readonly Dictionary<WordDictionaryData.Dictionaries, string> sources = new Dictionary<WordDictionaryData.Dictionaries, string>()
	{
		{ WordDictionaryData.Dictionaries.English, "/usr/share/dict/british-english" },
		{ WordDictionaryData.Dictionaries.Nederlands, "/usr/share/dict/nederlands" },
		{ WordDictionaryData.Dictionaries.American, "/usr/share/dict/american-english" }
	};

	/// <summary>
	/// Writes outputFolder/&lt;Dictionary&gt;.txt for every dictionary. Returns 0, or 1 when a word
	/// list is missing.
	/// </summary>
	public static int Build(string outputFolder)
	{
		Regex letters = new Regex("^[a-z]+$");
		Directory.CreateDirectory(outputFolder);

		foreach (KeyValuePair<WordDictionaryData.Dictionaries, string> source in sources)
		{
			if (!File.Exists(source.Value))
			{
				Console.Error.WriteLine("Missing word list " + source.Value + " (install the packages wbritish, wdutch and wamerican).");
				return 1;
			}

			HashSet<string> seen = new HashSet<string>();
			List<string> tokens = new List<string>();
			foreach (string line in File.ReadLines(source.Value))
			{
				string word = line.Trim();
				if (letters.IsMatch(word) && word.Length <= Constants.MAX_SLOTS_VISIBLE && seen.Add(word))
				{
					tokens.Add(WordDictionaryWordList.Encrypt(word.ToUpperInvariant()));
				}
			}

			string path = Path.Combine(outputFolder, source.Key + ".txt");
			File.WriteAllText(path, string.Join(LetrzScrambler.instance.delimiter, tokens));
			Console.WriteLine("Built " + path + ": " + tokens.Count + " words.");
		}

		return 0;
	}
}
