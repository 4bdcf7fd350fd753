/*
 * Loads one dictionary's letter scores from a text asset under Data/TileScores. Each non-empty
 * line such as "A=3" becomes the entry _A → 3. If a letter appears twice in the file, Add throws.
 */
using UnityEngine;
using System.Collections.Generic;

public class TileScoreData {
	private WordDictionaryData.Dictionaries dictionary = WordDictionaryData.Dictionaries.Nederlands;
	public WordDictionaryData.Dictionaries Dictionary {
		get { return dictionary; }
	}
	
	private Dictionary<TileData.TileNames, int> scoreEntries = new Dictionary<TileData.TileNames, int>();
	public Dictionary<TileData.TileNames, int> ScoreEntries {
		get { return scoreEntries; }
	}
	
	
	public TileScoreData(WordDictionaryData.Dictionaries _dictionary) {
		dictionary = _dictionary;

		// The file name is the enum name up to its first '_', so Nederlands loads
		// Data/TileScores/Nederlands, and names that share a prefix share a file.
		string[] entries = ((TextAsset)Resources.Load("Data/TileScores/"+dictionary.ToString().Split('_')[0])).text.Split(new char[]{'\n'}, System.StringSplitOptions.RemoveEmptyEntries);
		foreach(string entry in entries) {
			string[] entryFragment = entry.Split('=');
			scoreEntries.Add(HandleData.StringToEnum<TileData.TileNames>(TileData.TileNames._A, "_"+entryFragment[0]), HandleData.StringToInt(1, entryFragment[1]));
		}

	}
}
