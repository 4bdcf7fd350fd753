/*
 * Holds one side's round state, used for either the local player or the opponent: locked letters,
 * score, played words, booster indices and a queue of timed events. Local actions change this
 * state and, unless the session is an equalizing round, append a SessionEvent stamped with
 * round.Elapsed. GetOpenSessionData writes letters, boosters and that queue as LL, B and SE rows.
 * Initialize(string[]) reads those rows back for an opponent, and HandleEvents or FinishEvents
 * replay the queue from its front.
 */
using UnityEngine;

using System.Collections;

using System.Collections.Generic;

public class SessionData
{
	private Session session;
	private Round round;
	
	/// <summary>
	/// Order matters: GetPossibleWords reads the first two letters.
	/// </summary>
	private List<Tile> lockedLetters = new List<Tile>();
	private List<string> possibleWords = new List<string>();
	private List<SessionEvent> sessionEvents = new List<SessionEvent>();
	private List<SessionEvent> finishedEvents = new List<SessionEvent>();
	/// <summary>
	/// Words credited to this side; Session.IsWordPlayed checks both sides' sets.
	/// </summary>
	private CustomHashSet<string> wordsPlayed = new CustomHashSet<string>();
	private CustomHashSet<string> incorrectWordsPlayed = new CustomHashSet<string>();
	
	private List<int> boostersUsed = new List<int>();
	
	private int score;
	private int currentLetterCount;

	public SessionData( Session _session )
	{
		session = _session;
	}
	
	public Round Round { get { return round; } set { round = value; } }
	public List<Tile> LockedLetters { get { return lockedLetters; } }
	public List<string> PossibleWords { get { return possibleWords; } }
	public List<SessionEvent> SessionEvents { get { return sessionEvents; } }
	public List<SessionEvent> FinishedEvents { get { return finishedEvents; } }
	public int Score { get { return score; } set { score = value; } }
	public CustomHashSet<string> WordsPlayed { get { return wordsPlayed; } }
	public CustomHashSet<string> IncorrectWordsPlayed { get { return incorrectWordsPlayed; } }
	public int CurrentLetterCount { get { return currentLetterCount; } set { currentLetterCount = value; } }
	public List<int> BoostersUsed { get { return boostersUsed; } }
	
	/// <summary>
	/// Clears the lists, draws the requested number of weighted random tiles and records their
	/// letters, e.g. tiles A and E give "A,E" at the front of LastCombinations.
	/// </summary>
	public IEnumerator Initialize( MonoBehaviour obj, int _lockedLetters )
	{
		string combination = string.Empty;
		
		// RESET POSSIBLE WORDS
		possibleWords.Clear();
		
		// RESET LOCKED LETTERS
		lockedLetters.Clear();
		
		while( lockedLetters.Count < _lockedLetters )
		{
			lockedLetters.Add(TileData.GetWeightedRandomTile());
		}
		
		combination = string.Empty;
		
		foreach( Tile lockedLetter in lockedLetters )
		{
			combination += ((combination.Length > 0) ? "," + lockedLetter.Letter : lockedLetter.Letter);
		}
		
		session.LastCombinations.Insert(0, combination);
		
		// Only keep track of the last 3 combos
		if( session.LastCombinations.Count > Constants.NUM_SAVED_COMBINATIONS )
		{
			// Inserting at index 0 and removing at index NUM_SAVED_COMBINATIONS drops the oldest
			// entry; with a limit of 3, the fourth insert removes the entry at index 3.
			session.LastCombinations.RemoveAt(Constants.NUM_SAVED_COMBINATIONS);
		}
		
		yield return obj.StartCoroutine(GetPossibleWords(obj));
	}
	
	// Equalizing round - pass in opponent's locked letters
	public IEnumerator Initialize( MonoBehaviour obj, List<Tile> _lockedLetters )
	{
		// Appends without clearing; the SessionData that Session.Initialize creates starts out
		// empty.
		lockedLetters.AddRange(_lockedLetters);
		yield return obj.StartCoroutine(GetPossibleWords(obj));
	}
	
	private IEnumerator GetPossibleWords( MonoBehaviour obj )
	{
		// Only runs when the FREEWORDS booster is available, and then needs at least two locked
		// letters.
		if( BoosterData.BoostersAvailableInGame.ContainsKey(Booster.BoosterType.FREEWORDS) )
		{
			yield return obj.StartCoroutine(WordDictionaryData.WordsContainingLetters(lockedLetters[0].Letter, lockedLetters[1].Letter, possibleWords));
		}
	}
	
	// Local - pass in previously saved locked letters and player events
	public void Initialize( string[] rows )
	{
		foreach( string row in rows )
		{
			// Empty rows, rows without '|' and unknown tags are ignored.
			if( !string.IsNullOrEmpty(row) )
			{
				string[] columns = row.Split(new char[] { '|' });
				
				if( columns.Length > 1 )
				{
					switch( columns[0] )
					{
						case "LL":
							lockedLetters.Add(TileData.GetTileFromID(HandleData.StringToEnum(TileData.TileNames._A, columns[1])));
							break;
						case "B":
							boostersUsed.Add(HandleData.StringToInt(0, columns[1]));
							break;
						case "SE":
							// The SE payload is split on commas into the key=value columns that
							// SessionEvent parses.
							sessionEvents.Add(new SessionEvent(columns[1].Split(new char[] { ',' })));
							break;
					}
				}
			}
		}
		
		// A fresh Round is created after the rows are parsed.
		round = new Round();
	}
	
	/// <summary>
	/// Drains the whole queue regardless of time.
	/// </summary>
	public void FinishEvents()
	{
		while( sessionEvents.Count > 0 )
		{
			ActivateEvent();
		}
	}
	
	public void HandleEvents()
	{
		// If there is a waiting session event and enough time has elapsed
		if( sessionEvents.Count > 0 && sessionEvents[0].TimeElapsed <= round.Elapsed )
		{
			ActivateEvent();
			HandleEvents();
		}
	}
	
	private void ActivateEvent()
	{
		// Do the session event
		switch( sessionEvents[0].MyType )
		{
			case SessionEvent.EventTypes.LETTER_PLACED:
				PlaceLetter();
				break;
			case SessionEvent.EventTypes.LETTER_REMOVED:
				RemoveLetter();
				break;
			case SessionEvent.EventTypes.WORD_CLEARED:
				ClearWord();
				break;
			case SessionEvent.EventTypes.WORD_PLAYED:
				PlayWord(sessionEvents[0].WordPlayed, sessionEvents[0].WordScore, true);
				break;
			case SessionEvent.EventTypes.BOOSTER_ACTIVATED:
				ActivateBooster(sessionEvents[0].BoosterType, true);
				break;
			case SessionEvent.EventTypes.BOOSTER_DEACTIVATED:
				DeactivateBooster(sessionEvents[0].BoosterType, true);
				break;
		}
		
		// Removal comes last because the handlers above read sessionEvents[0].
		sessionEvents.RemoveAt(0);
	}
	
	public void PlaceLetter()
	{
		currentLetterCount++;
		
		// Clamped so the count never exceeds the visible slots.
		if( currentLetterCount > Constants.MAX_SLOTS_VISIBLE)
		{
			currentLetterCount = Constants.MAX_SLOTS_VISIBLE;
		}
		
		// Don't track these in an equalizing round
		if( !session.EqualizingRound && !round.Complete )
		{
			// Placements are also not recorded once the round is complete.
			sessionEvents.Add(new SessionEvent(SessionEvent.EventTypes.LETTER_PLACED, round.Elapsed));
		}
	}
	
	public void RemoveLetter()
	{
		currentLetterCount--;
		
		// Don't track these in an equalizing round
		if( !session.EqualizingRound )
		{
			sessionEvents.Add(new SessionEvent(SessionEvent.EventTypes.LETTER_REMOVED, round.Elapsed));
		}
	}
	
	public void ClearWord()
	{
		currentLetterCount = 0;
		
		// Don't track these in an equalizing round
		if( !session.EqualizingRound )
		{
			sessionEvents.Add(new SessionEvent(SessionEvent.EventTypes.WORD_CLEARED, round.Elapsed));
		}
	}
	
	public void PlayWord( string wordPlayed, int wordScore, bool replay = false )
	{
		Debug.Log("PlayWord: " + wordPlayed + " replay: " + replay);
		
		// A word already scored by either side is worth 0, e.g. after the opponent plays "CAT",
		// the local "CAT" is recorded with score 0; it is added to this side only if this side has
		// not played it yet.
		if( session.IsWordPlayed(wordPlayed) )
		{
			wordScore = 0;
			
			if( !wordsPlayed.Contains(wordPlayed) )
			{
				AddWord(wordPlayed, wordScore);
			}
		}
		else
		{
			AddWord(wordPlayed, wordScore);
		}
		
		// A replay adds to the score directly; a live play is handed to WordReplay, and the score
		// is not changed here.
		if( replay )
		{
			score += wordScore;
			((InGameMenu)MenuManager.Instance.MenuScripts["InGameMenu"]).UpdateScoreStepSize(false);
			AddLastPlayedWord(wordPlayed, wordScore, replay);
		}
		else
		{
			((InGameMenu)MenuManager.Instance.MenuScripts["InGameMenu"]).WordReplay.ReplayWord(wordPlayed, wordScore);
		}
		
		// Don't track these in an equalizing round
		if( !session.EqualizingRound )
		{
			sessionEvents.Add(new SessionEvent(SessionEvent.EventTypes.WORD_PLAYED, round.Elapsed));
			// Records the possibly zeroed score.
			sessionEvents[sessionEvents.Count - 1].PlayWord(wordPlayed, wordScore);
		}
		
		currentLetterCount = 0;
	}
	
	private void AddWord( string wordPlayed, int wordScore )
	{
		wordsPlayed.Add(wordPlayed);
		// Every credited word also gets a finished event, which GetFinishedSessionData serializes.
		finishedEvents.Add(new SessionEvent(SessionEvent.EventTypes.WORD_PLAYED, round.Elapsed));
		finishedEvents[finishedEvents.Count - 1].PlayWord(wordPlayed, wordScore);
	}
	
	public void AddLastPlayedWord( string wordPlayed, int wordScore, bool replay )
	{
		((InGameMenu)MenuManager.Instance.CurrentMenu).AddLastPlayedWord(wordPlayed, wordScore, replay);
	}
	
	public void ActivateBooster( int boosterType, bool replay )
	{
		((InGameMenu)MenuManager.Instance.MenuScripts["InGameMenu"]).ActivateBoosterIndicator(!replay, boosterType);
		
		// Don't track these in an equalizing round
		if( !session.EqualizingRound )
		{
			sessionEvents.Add(new SessionEvent(SessionEvent.EventTypes.BOOSTER_ACTIVATED, round.Elapsed, boosterType));
		}
	}
	
	public void DeactivateBooster( int boosterType, bool replay )
	{
		((InGameMenu)MenuManager.Instance.MenuScripts["InGameMenu"]).DeactivateBoosterIndicator(!replay, boosterType);
		
		// Don't track these in an equalizing round
		if( !session.EqualizingRound )
		{
			sessionEvents.Add(new SessionEvent(SessionEvent.EventTypes.BOOSTER_DEACTIVATED, round.Elapsed, boosterType));
		}
	}
	
	/// <summary>
	/// Newline-separated LL, B and SE rows with no trailing newline, the format
	/// Initialize(string[]) reads.
	/// </summary>
	public string GetOpenSessionData()
	{
		string data = string.Empty;
		
		foreach( Tile tile in lockedLetters )
		{
			data += (string.IsNullOrEmpty(data) ? "LL|" : "\nLL|") + tile.TileID;
		}
		
		foreach( int usedBoosterIndex in boostersUsed )
		{
			data += "\nB|" + usedBoosterIndex;
		}
		
		foreach( SessionEvent _sessionEvent in sessionEvents )
		{
			data += "\nSE|" + _sessionEvent.GetData();
		}
		
		return data;
	}
	
	/// <summary>
	/// Empties all lists and counters but keeps the Round object and the session link.
	/// </summary>
	public void Reset()
	{
		if( round != null )
		{
			round.Reset();
		}
		
		possibleWords.Clear();
		lockedLetters.Clear();
		sessionEvents.Clear();
		finishedEvents.Clear();
		wordsPlayed.Clear();
		incorrectWordsPlayed.Clear();
		boostersUsed.Clear();
		currentLetterCount = 0;
		score = 0;
	}
	
	public void Clear()
	{
		// Unlike Reset, Clear also drops the session and round, so this object cannot be used
		// afterwards.
		Reset();
		session = null;
		round = null;
	}
}
