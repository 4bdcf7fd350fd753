/*
 * Each instance registers itself under its dictionary value and loads that language's word list
 * text from Resources. Encrypt and Decrypt pass strings to the scrambler.
 */
using System.Collections.Generic;
using UnityEngine;

public class WordDictionaryWordList : MonoBehaviour
{
	public static Dictionary<WordDictionaryData.Dictionaries, WordDictionaryWordList> instances = new Dictionary<WordDictionaryData.Dictionaries, WordDictionaryWordList>();

	public WordDictionaryData.Dictionaries dictionary;
	public TextAsset Data
	{
		get;
		private set;
	}

	private void Awake()
	{
		// A second instance with the same dictionary value throws on Add. Data is null if the
		// resource is missing or is not a TextAsset.
		instances.Add(dictionary, this);
		Data = Resources.Load("Data/Dictionaries/" + dictionary.ToString()) as TextAsset;
	}

	public static string Encrypt(string str)
	{
		return LetrzScrambler.instance.Scramble(str);
	}

	public static string Decrypt(string str)
	{
		return LetrzScrambler.instance.Unscramble(str);
	}
}
