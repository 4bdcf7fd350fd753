using System.Globalization;
using UnityEngine;

/// <summary>
/// Texts built the same way everywhere: names, object names, numbers and times.
/// </summary>
public static class FormatString
{
	/// <summary>
	/// The name, shortened with "..." until it fits maxWidth as printed in the font.
	/// </summary>
	public static string FormatPlayerName(UIFont font, float maxWidth, string name)
	{
		if (string.IsNullOrEmpty(name))
		{
			return string.Empty;
		}

		if (font == null || font.CalculatePrintedSize(name, false, UIFont.SymbolStyle.None).x <= maxWidth)
		{
			return name;
		}

		while (name.Length > 1 && font.CalculatePrintedSize(name + "...", false, UIFont.SymbolStyle.None).x > maxWidth)
		{
			name = name.Substring(0, name.Length - 1);
		}

		return name + "...";
	}

	/// <summary>
	/// Zero-padded, so objects named with it sort by index in a UITable.
	/// </summary>
	public static string FormatObjectID(int index)
	{
		return index.ToString("D3");
	}

	/// <summary>
	/// Always with a '.', whatever the culture, since ',' separates the fields it is written in.
	/// </summary>
	public static string FormatFloat(float value, int decimals)
	{
		return value.ToString("F" + decimals, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// As "1:05".
	/// </summary>
	public static string FormatRoundTime(int minutes, int seconds)
	{
		return minutes + ":" + seconds.ToString("00");
	}
}
