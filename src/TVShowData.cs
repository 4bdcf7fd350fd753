using System;
using System.Collections.Generic;
using UnityEngine;

public class TVShowData {
    public readonly int showID;
    public readonly string letterCombination;
    public string validDate;
    public string docType;

    public DateTime date;
    /// <summary>
    /// Missing keys leave the defaults (showID 0, other fields null), and Init then skips parsing
    /// them.
    /// </summary>
    public TVShowData(Dictionary<string, object> data)
    {
        if (data.ContainsKey("showid"))
        {
            showID = HandleData.StringToInt(0, data["showid"].ToString());
        }

        if (data.ContainsKey("lettercombination"))
        {
            letterCombination = data["lettercombination"].ToString();
        }

		if (data.ContainsKey("validdate")) {
			validDate = data["validdate"].ToString();
		}

        if (data.ContainsKey("doctype"))
        {
            docType = data["doctype"].ToString();
        }

        Init();
    }

    /// <summary>
    /// Stays null when there is no letter combination.
    /// </summary>
    public string[] letters { get; private set; }

	private void Init()
    {
        ParseLetters();
        ParseDate();
    }

	private void ParseLetters()
    {
        if (string.IsNullOrEmpty(letterCombination))
            return;

        letters = letterCombination.Split(',');
    }

	/// <summary>
	/// Parses yyyyMMddHHmm and ignores any seconds; e.g. "20150903164500" gives 2015-09-03
	/// 16:45:00.
	/// </summary>
	private void ParseDate()
    {
        // No timestamp
        if (string.IsNullOrEmpty(validDate))
            return;

        // The validDate as a string is supposed to be formatted like this:
        // 20150903164500 -> year = 2015, month = 09, day = 03, hour = 16, minute = 45, second = 00
        // Luckily we can just easily use string.Substring() to divide it into parts and
        // attempt to parse them as integers.
        int year = int.Parse(validDate.Substring(0, 4));
        // A shorter string or one with non-digits throws here; no format check is made first.
        int month = int.Parse(validDate.Substring(4, 2));
        int day = int.Parse(validDate.Substring(6, 2));
        int hour = int.Parse(validDate.Substring(8, 2));
        int minute = int.Parse(validDate.Substring(10, 2));
        int second = 0;
        date = new DateTime(year, month, day, hour, minute, second);
    }
}
