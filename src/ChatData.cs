/*
 * Holds one chat's lines for a session: SetData appends lines parsed from server entries, AddLine
 * appends new ones, and GetData serialises only the player's own lines to JSON.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;

public class ChatData
{
	private Session session;
	private string chatID = string.Empty;
	private bool isOwner;
	private float initTime;
	private double loadTime;
	private int newMessages;
	private int unreadMessages;
	private List<ChatLine> chatLines = new List<ChatLine>();
	
	public Session Session{get{return session;}}
	public string ChatID
	{
		get{return chatID;}
		set
		{
			chatID = value;
			// The owner is the alias before the first '|' in the ID, so the session and its
			// Profile must be set before the ID is assigned.
			isOwner = chatID.Split('|')[0] == session.Profile.Alias;
		}
	}
	public bool IsOwner{get{return isOwner;}}
	public float InitTime{get{return initTime;}}
	public double LoadTime
	{
		get{return loadTime;}
		set
		{
			loadTime = value;
			// Setting the load time also stamps the local time at which it arrived.
			initTime = Time.realtimeSinceStartup;
		}
	}
	public int NewMessages
	{
		get{return newMessages;}
		set{newMessages = value;}
	}
	public int UnreadMessages
	{
		get{return unreadMessages;}
		set{unreadMessages = value;}
	}
	public List<ChatLine> ChatLines{get{return chatLines;}}
	
	public ChatData(Session _session)
	{
		session = _session;
	}
	
	public void SetData(ArrayList data, bool isPlayer, int _unreadMessages = 0)
	{
		if (data != null)
		{
			// With unread messages only the tail is read: 10 entries with 3 unread read indices 7
			// to 9. Lines are appended and never cleared here.
			int index = (_unreadMessages == 0) ? 0 : data.Count - _unreadMessages;
	
			for(int i = index; i < data.Count; i++)
			{
				if (data[i] != null)
				{
					Dictionary<string, object> rawLine = data[i] as Dictionary<string, object>;
					chatLines.Add(new ChatLine(isPlayer, rawLine["line"].ToString(), HandleData.StringToDouble(0.0, rawLine["time"].ToString())));
				}
			}
		}
	}
	
	public string GetData()
	{
		ArrayList convertedList = new ArrayList();
		
		foreach(ChatLine line in chatLines)
		{
			if (line.IsPlayer)
			{
				Hashtable convertedLine = new Hashtable();
				convertedLine["line"] = RemoveAndReplaceSpecialCharacters(line.Line);
				convertedLine["time"] = line.UnixTime;
				convertedList.Add(convertedLine);
			}
		}
		
		// Returns an empty string rather than an empty JSON list when there are no player lines.
		return (convertedList.Count > 0) ? ConvertData.ListToJson(convertedList) : string.Empty;
	}
	
	private string RemoveAndReplaceSpecialCharacters(string input)
	{
		// Example: "a(b)*~" becomes "a[b]-".
		return input.Replace("~", "-").Replace("*", string.Empty).Replace("(", "[").Replace(")", "]");
	}
	
	public void AddLine(ChatLine newLine)
	{
		chatLines.Add(newLine);
	}
}
