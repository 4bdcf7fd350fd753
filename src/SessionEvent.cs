/*
 * One timed action from a round (a letter change, a played word or a booster toggle) together with
 * the round time it happened at. GetData writes it as comma-separated key=value text, and the
 * string[] constructor parses that text back so a recorded turn can be replayed.
 */
using UnityEngine;


public class SessionEvent
{
	public enum EventTypes
	{
		LETTER_PLACED,
		LETTER_REMOVED,
		WORD_CLEARED,
		WORD_PLAYED,
		BOOSTER_ACTIVATED,
		BOOSTER_DEACTIVATED
	}
	
	private EventTypes myType;
	private float timeElapsed;
	/// <summary>
	/// -1 means no booster, and GetData then omits the B key.
	/// </summary>
	private int boosterType = -1;
	private string wordPlayed = string.Empty;
	private int wordScore;
		
    public SessionEvent( EventTypes _myType, float _timeElapsed, int _boosterType = -1 )
    {
		myType = _myType;
		timeElapsed = _timeElapsed;
		boosterType = _boosterType;
    }

    /// <summary>
    /// Parses key=value items, e.g. T=3, E=12.5, W=CAT, S=5 gives a WORD_PLAYED event at 12.5
    /// seconds scoring 5; unknown keys and items without '=' are skipped, and missing keys keep
    /// their defaults.
    /// </summary>
    public SessionEvent( string[] columns )
    {
		foreach( string column in columns )
		{
			string[] subColumns = column.Split(new char[] { '=' });
			
			if( subColumns.Length > 1 )
			{
				switch( subColumns[0] )
				{
					case "T":
						myType = (EventTypes) HandleData.StringToInt(0, subColumns[1]);
						break;
					case "E":
						timeElapsed = HandleData.StringToFloat(0f, subColumns[1]);
						break;
					case "W":
						wordPlayed = subColumns[1];
						break;
					case "S":
						wordScore = HandleData.StringToInt(0, subColumns[1]);
						break;
					case "B":
						boosterType = HandleData.StringToInt(0, subColumns[1]);
						break;
				}
			}
		}
    }
	
	public EventTypes MyType { get { return myType; } }
	public int BoosterType { get { return boosterType; } }
	public float TimeElapsed { get { return timeElapsed; } }
	public string WordPlayed { get { return wordPlayed; } }
	public int WordScore { get { return wordScore; } }
	
	public void PlayWord( string _wordPlayed, int _wordScore )
	{
		wordPlayed = _wordPlayed;
		wordScore = _wordScore;
	}

	/// <summary>
	/// Always writes T and E; W and S appear only for played words, and B only when a booster is
	/// set.
	/// </summary>
	public string GetData()
	{
		string data = string.Empty;

		data += "T=" + ((int)myType);
		data += ",E=" + FormatString.FormatFloat(timeElapsed, 2);
		
		if( myType == SessionEvent.EventTypes.WORD_PLAYED )
		{
			data += ",W=" + wordPlayed;
			data += ",S=" + wordScore;
		}
		
		if( boosterType != -1 )
		{
			data += ",B=" + boosterType;
		}
		
		return data;
	}
}
