// Stand-in for NGUI's UIFont: measures text as if every glyph were half an em wide.
using UnityEngine;

public class UIFont
{
	public enum SymbolStyle { None, Uncolored }

	/// <summary>The size of the text printed at scale 1, in ems as NGUI gives it (the label's scale is its pixel size):
	/// half an em per character of the longest line, one em per line.</summary>
	public Vector2 CalculatePrintedSize(string text, bool encoding, SymbolStyle symbolStyle)
	{
		if (string.IsNullOrEmpty(text)) return Vector2.zero;
		if (encoding) text = NGUITools.StripSymbols(text);
		string[] lines = text.Split('\n');
		int longest = 0;
		foreach (string line in lines) longest = Mathf.Max(longest, line.Length);
		return new Vector2(longest * 0.5f, lines.Length);
	}
}
