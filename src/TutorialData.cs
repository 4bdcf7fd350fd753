/*
 * Keeps one TutorialSession per dictionary language, keyed by language name and given the
 * dictionary's index, plus a global begin-turn flag. GetData writes these values as TutorialData
 * and Tutorial rows, and InitializeTutorialSession and SetData read comma-split columns back.
 * Initialize must run first so that saved languages find their entries.
 */
using UnityEngine;

using System.Collections.Generic;

public class TutorialData
{
	static Dictionary<string, TutorialSession> tutorialSessions = new Dictionary<string, TutorialSession>();
	static bool beginTurnTutorial = false;
	
	public static Dictionary<string, TutorialSession> TutorialSessions { get { return tutorialSessions; } }
	public static bool BeginTurnTutorial { get { return beginTurnTutorial; } set { beginTurnTutorial = value; } }

	public static void Initialize()
	{
		for( int i = 0 ; i < WordDictionaryData.DictionaryNames.Count ; i++ )
		{
			string language = WordDictionaryData.DictionaryNames[i];
			// Dictionary.Add rejects existing keys, so a second call to Initialize throws.
			tutorialSessions.Add(language, new TutorialSession(language, i));
		}
	}
	
	public static void InitializeTutorialSession( string[] columns )
	{
		TutorialSession tutorialSession = null;
		
		foreach( string column in columns )
		{
			string[] subColumns = column.Split(new char[] { '=' });
			
			switch( subColumns[0] )
			{
				// LANGUAGE must come before COMPLETE, since tutorialSession is null until it is
				// found; an unsupported language returns at once and skips the remaining columns.
				case "LANGUAGE":
					// If this is loaded but isn't a supported language, ignore it
					if( !tutorialSessions.ContainsKey(subColumns[1]) )
					{
						return;
					}
					
					tutorialSession = tutorialSessions[subColumns[1]];
					break;
				case "COMPLETE":
					tutorialSession.Complete = HandleData.StringToBool(false, subColumns[1]);
					break;
			}
		}
	}
	
	public static void SetData( string[] columns )
	{
		foreach( string column in columns )
		{
			string[] subColumns = column.Split(new char[] { '=' });
			
			switch( subColumns[0] )
			{
				case "BEGIN_TURN_TUTORIAL":
					beginTurnTutorial = HandleData.StringToBool(false, subColumns[1]);
					break;
			}
		}
	}
	
	public static string GetData()
	{
		string data = string.Empty;
		
		// Output starts with a newline; booleans are written as True or False, e.g.
		// "\nTutorialData|BEGIN_TURN_TUTORIAL=False".
		data += "\nTutorialData|";
		data += "BEGIN_TURN_TUTORIAL=" + beginTurnTutorial;
		
		foreach( TutorialSession tutorialSession in tutorialSessions.Values )
		{
			data += "\nTutorial|";
			data += "LANGUAGE=" + tutorialSession.Language;
			data += ",COMPLETE=" + tutorialSession.Complete;
		}
		
		return data;
	}
}
