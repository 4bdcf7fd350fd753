/*
 * Persists the whole game state as one string in PlayerPrefs under SAVE_ID. SaveGame asks each
 * data module for its text, joins the pieces and saves them; LoadGame reads the string back, and
 * SetData routes each row to the module named by its tag. Init loads at startup and writes a fresh
 * save when none exists. When HANDLE_DATA is false, Init wipes all PlayerPrefs and HasKey reports
 * no keys. The StringTo helpers turn stored text back into typed values and keep the caller's
 * default when the text is empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class HandleData
{
		public const string SAVE_ID = "SaveData";

		/// <summary>
		/// When false, Init deletes every PlayerPrefs key and HasKey always returns false, so
		/// LoadGame never reads a save.
		/// </summary>
		public static bool HANDLE_DATA = true;

		public static double UnixTime(double initTime, float elapsed) {
			return initTime + elapsed;
		}

		public static double TimeElapsed(double initTime, double updateTime) {
			return initTime - updateTime;
		}

		public static void Init()
		{
			if(!HANDLE_DATA)
			{
				PlayerPrefs.DeleteAll();
				NewGame();
			} else if(!LoadGame())
			{
				NewGame();
				SaveGame();
			}
		}

		private static void SetData(string saveData) {
			// Rows are split on newlines. Each row is a tag, a '|', then comma-separated values,
			// and rows with an unknown tag are skipped.
			string[] rows = saveData.Split('\n');
			foreach(string row in rows) {
				string[] column = row.Split('|');
				switch(column[0]) {
					case "Options" :
						Options.SetData(column[1].Split(','));
					break;
					case "Profile" :
						GameManager.Instance.UserSystem.Profile.SetData(column[1].Split(','));
					break;
					// Each Friend row adds one friend, so several rows build up the list.
					case "Friend" :
						FriendData.AddFriend(column[1].Split(','));
					break;
					case "AdvertData":
						GameManager.Instance.AdvertSystem.SetData(column[1].Split(','));
					break;
					case "TutorialData":
						TutorialData.SetData(column[1].Split(','));
					break;
					case "Tutorial":
						TutorialData.InitializeTutorialSession(column[1].Split(','));
					break;
					case "Dictionary" :
						WordDictionaryData.SetData(column[1].Split(','));
					break;
				}
			}
		}

		private static string GetData() {
			string row = string.Empty;
			row += Options.GetData();
			row += GameManager.Instance.UserSystem.Profile.GetData();
			row += FriendData.GetData();
			row += GameManager.Instance.AdvertSystem.GetData();
			row += TutorialData.GetData();
			row += WordDictionaryData.GetData();

			return row;
		}

		public static void NewGame()
		{
		}

		public static bool LoadGame()
		{
			if(HasKey(SAVE_ID))
			{
				SetData(GetString(SAVE_ID));
				return true;
			}
			return false;
		}

		public static void SaveGame()
		{
			SetString(SAVE_ID, GetData());
			Synchronize();
		}

		public static void DeleteSave()
		{
			PlayerPrefs.DeleteKey(SAVE_ID);
			PlayerPrefs.Save();
		}

		public static void Synchronize() {
			PlayerPrefs.Save();
		}

		public static string GetString(string key)
		{
			return PlayerPrefs.GetString(key);
		}

		public static void SetString(string key, string value)
		{
			PlayerPrefs.SetString(key, value);
		}

		public static int StringToInt(int original, string data)
		{
			// The text is parsed as a float and then rounded, so "2.6" gives 3; null or empty text
			// keeps original.
			if(!string.IsNullOrEmpty(data))
				return Mathf.RoundToInt(float.Parse(data));
			return original;
		}

		public static double StringToDouble(double original, string data) {
			if(!string.IsNullOrEmpty(data))
				return double.Parse(data);
			return original;
		}

		public static bool StringToBool(bool original, string data)
		{
			if(!string.IsNullOrEmpty(data))
			{
				// The comparison ignores case, and any other non-empty text, such as "yes", gives
				// false.
				if(data.ToUpper() == "TRUE")
					return true;
				else
					return false;
			}
			return original;
		}

		public static float StringToFloat(float original, string data)
		{
			if(!string.IsNullOrEmpty(data))
				return float.Parse(data);
			return original;
		}

		public static T StringToEnum<T>(T original, string data) {
			if(!string.IsNullOrEmpty(data))
				return (T)Enum.Parse(typeof(T), data);
			return original;
		}

		public static bool HasKey(string key)
		{
			if(!HANDLE_DATA)
			{
				return false;
			}
			return PlayerPrefs.HasKey(key);
		}
}
