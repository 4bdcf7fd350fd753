/*
 * An immutable chat line with its sender flag and Unix time, plus a comparer that sorts lines
 * oldest first by that time.
 */
using System.Collections.Generic;

public class ChatLine
{
	private bool isPlayer;
	private string line = string.Empty;
	private double unixTime;
	
	public bool IsPlayer{get{return isPlayer;}}
	public string Line{get{return line;}}
	public double UnixTime{get{return unixTime;}}
	
	public ChatLine(bool _isPlayer, string _line, double _unixTime)
	{
		isPlayer = _isPlayer;
		line = _line;
		unixTime = _unixTime;
	}
}

public class ChatLineComparer : IComparer<ChatLine> 
{
	private static ChatLine c1;
	private static ChatLine c2;
	
	public int Compare(ChatLine a, ChatLine b)
	{
		c1 = a;
		c2 = b;
		
		// Equal times return 0, so a sort keeps no particular order between such lines.
		if (c1.UnixTime > c2.UnixTime)
		{
			return 1;
		}
		else if (c1.UnixTime < c2.UnixTime)
		{
			return -1;
		}
		return 0;
	}
}
