/*
 * Tracks one game between the local player and an opponent, built from a tutorial, from a TV show,
 * or from a server record whose keys are copied into fields. A caller runs Initialize as a
 * coroutine first, because Start, Update and HandleComplete all use the SessionData and Round it
 * creates; Update then runs each frame until HandleComplete records the outcome and calls End. End
 * passes the serialized finished data to the end-turn menu. The local player's SessionData and the
 * Opponent's SessionData advance side by side, and the opponent's recorded events are replayed
 * against the opponent's round clock. SessionComparer orders sessions by time since their last
 * update.
 */
using UnityEngine;
using System.Collections;

using System.Collections.Generic;

// Use this for keeping track of a an opponent's session
public class Session
{
	/// <summary>
	/// HandleComplete sets WON, LOST or DRAW by comparing the two scores; it sets OPEN when the
	/// turn only passes to the other side.
	/// </summary>
	public enum Results
	{
		OPEN,
		WON,
		DRAW,
		LOST
	}
	
	private string gameID = string.Empty;
	private string ownerID = string.Empty;
	private string rivalID = string.Empty;

	private bool isOwner;
	private int dictionary;

	/// <summary>
	/// 0 means the owner is to move and 1 the rival; -1 marks the session as Resigned.
	/// </summary>
	private int turn; // Which user's turn it is
	private int roundsPlayed; // How many rounds have been played so far

	/// <summary>
	/// Server "time" value; the last_update and last_poke ages are measured against this same key.
	/// </summary>
	private double loadTime;
	private double secondsSinceLastUpdate;
	private double secondsSinceLastPoke;
	
	private bool myTurn;
	
	private bool equalizingRound;

	private int ownerWon;
	private int rivalWon;
	
	/// <summary>
	/// Newest combination first; SessionData.Initialize caps the count at
	/// Constants.NUM_SAVED_COMBINATIONS.
	/// </summary>
	private List<string> lastCombinations = new List<string>();
	
	private ChatData chatData;
	private SessionData sessionData;
	private Opponent opponent;
	private bool dataLoaded;
	private TutorialSession tutorialSession;
	private TVShowSession tvShowSession;
	
	private bool deletedSession;
	private Results result;
	
    // Tutorial Session constructor
    public Session( TutorialSession _tutorialSession, int _dictionary )
    {
		// The owner is a localized label and the local player is the rival, so isOwner false with
		// turn 1 makes it the player's move.
		tutorialSession = _tutorialSession;
		dictionary = _dictionary;
		ownerID = Localization.instance.Get("SESSION_TUTORIAL_NAME");
		rivalID = Profile.ID;
		isOwner = false;
		myTurn = true;
		turn = 1;
    }
	
	// TVShow Session constructor
    public Session( TVShowSession _tvShowSession, int _dictionary )
    {
		// No IDs or opponent are set here; TVShowSession.Initialize assigns the Opponent after
		// construction.
		tvShowSession = _tvShowSession;
		dictionary = _dictionary;
		isOwner = false;
		myTurn = true;
		turn = 1;
    }
	
	// Online Session constructor
    public Session( Dictionary<string, object> data )
    {
		// With null data every field keeps its default, including opponent and chatData, which
		// stay null.
		if( data != null )
		{
	        // Created before the loop because the opponent_* and chat keys write straight into
	        // these objects.
	        opponent = new Opponent( this );
			chatData = new ChatData( this );
			
	        bool ownerDeletedSession = false;
	        bool rivalDeletedSession = false;

			foreach( KeyValuePair<string,object> entry in data )
			{
				// Entries with null values are skipped, leaving their fields at defaults.
				if( entry.Value != null )
				{
			        switch( entry.Key )
			        {
						case "game_id":
							gameID = entry.Value.ToString();
							break;
						case "owner_id":
							ownerID = entry.Value.ToString();
							break;
						case "rival_id":
							rivalID = entry.Value.ToString();
							break;
						case "dictionary_id":
							dictionary = HandleData.StringToInt(0, entry.Value.ToString());
							break;
						case "turn":
							turn = HandleData.StringToInt(0, entry.Value.ToString());
							break;
						case "rounds_played":
							roundsPlayed = HandleData.StringToInt(0, entry.Value.ToString());
							break;
						case "owner_won":
							ownerWon = HandleData.StringToInt(0, entry.Value.ToString());
							break;
						case "rival_won":
							rivalWon = HandleData.StringToInt(0, entry.Value.ToString());
							break;
						case "time":
							loadTime = HandleData.StringToDouble(0.0, entry.Value.ToString());
							break;
						case "last_update":
							// Reads data["time"] directly rather than loadTime because dictionary
							// order does not guarantee "time" was visited yet; a positive
							// last_update therefore requires a "time" key. A zero or unparsable
							// value leaves the age at 0.
							double lastUpdate = HandleData.StringToDouble(0.0, entry.Value.ToString());
							if( lastUpdate > 0.0 )
							{
								secondsSinceLastUpdate = HandleData.TimeElapsed(HandleData.StringToDouble(0.0, data["time"].ToString()), lastUpdate);
							}
							break;
						case "last_poke":
							double lastPoke = HandleData.StringToDouble(0.0, entry.Value.ToString());
							if( lastPoke > 0.0 )
							{
								secondsSinceLastPoke = HandleData.TimeElapsed(HandleData.StringToDouble(0.0, data["time"].ToString()), lastPoke);
							}
							break;
						case "owner_deleted_session":
							// Only the value 1 counts as deleted; any other value is false.
							ownerDeletedSession = HandleData.StringToInt(0, entry.Value.ToString()) == 1 ? true : false;
							break;
						case "rival_deleted_session":
							rivalDeletedSession = HandleData.StringToInt(0, entry.Value.ToString()) == 1 ? true : false;
							break;
						case "opponent_name":
							opponent.Profile.DisplayName = entry.Value.ToString();
							break;
						case "opponent_picture":
							opponent.Profile.ImageURL = entry.Value.ToString();
							break;
						case "opponent_language":
							opponent.Profile.Language = HandleData.StringToInt(0, entry.Value.ToString());
							break;
						case "opponent_version":
							opponent.Profile.Version = entry.Value.ToString();
							break;
						case "chat_id":
							chatData.ChatID = entry.Value.ToString();
							break;
						case "new_messages":
							chatData.UnreadMessages = HandleData.StringToInt(0, entry.Value.ToString());
							break;
			        }
				}
			}

			// Ownership is decided by comparing owner_id with the local profile's alias.
			isOwner = ownerID == Profile.Alias;
			// The opponent is whichever of the two IDs does not belong to the local player.
			opponent.Profile.ID = isOwner ? rivalID : ownerID;
			
	        if( data.ContainsKey("opponent_name") && data["opponent_name"] != null )
	        {
				// When a name is supplied the full ID is kept as Alias and the first two
				// characters are dropped from ID, e.g. "ab1234" gives "1234"; IDs shorter than two
				// characters throw here.
				opponent.Profile.Alias = opponent.Profile.ID;
	            opponent.Profile.ID = opponent.Profile.ID.Substring(2);
	        }

			// If the opp hasn't played in a week, skip this
			if( secondsSinceLastUpdate >= Constants.SESSION_LIMIT_IN_SECONDS )
			{
				// A stale session is marked resigned and myTurn stays false.
				turn = -1;
			}
			else
			{
				// Example: a rival with turn 1 gets myTurn true; an owner with turn 1 gets false.
				myTurn = isOwner ? turn == 0 : turn == 1;
			}
			
	        // "Converted" means the local player's own deleted flag is set; "unconverted" means
	        // the opponent's flag is set.
	        bool leavingConvertedSession = (isOwner && ownerDeletedSession) || (!isOwner && rivalDeletedSession);
	        bool leavingUnconvertedSession = (isOwner && rivalDeletedSession) || (!isOwner && ownerDeletedSession);

			// An opponent who deleted the session is treated as resigned.
			if( leavingUnconvertedSession )
			{
				turn = -1;
			}

	        if( leavingConvertedSession || (leavingUnconvertedSession && !Resigned) )
	        {
				deletedSession = true;
	        }
		}
    }
	
	public string GameID { get { return gameID; } }
	public string OwnerID { get { return ownerID; } }
	public string RivalID { get { return rivalID; } }
	public bool IsOwner { get { return isOwner; } }
	
	public int Dictionary { get { return dictionary; } }
	public int Turn { get { return turn; } }
	/// <summary>
	/// True only after turn was set to -1, for stale or opponent-deleted sessions.
	/// </summary>
	public bool Resigned { get { return turn == -1; } }
	public int RoundsPlayed { get { return roundsPlayed; } }
	
	public double LoadTime { get { return loadTime; } }
	public double SecondsSinceLastUpdate { get { return secondsSinceLastUpdate; } }
	public double SecondsSinceLastPoke { get { return secondsSinceLastPoke; } }
	
	public bool MyTurn { get { return myTurn; } }
	
	public bool EqualizingRound { get { return equalizingRound; } set { equalizingRound = value; } }

	public int OwnerWon { get { return ownerWon; } }
	public int RivalWon { get { return rivalWon; } }
	
	public List<string> LastCombinations { get { return lastCombinations; } }
	
	/// <summary>
	/// Joins combinations with '|', newest first: ["A,B", "C,D"] gives "A,B|C,D"; an empty list
	/// gives an empty string.
	/// </summary>
	public string LastCombinationsFormatted
	{
		get
		{
			string formattedString = string.Empty;
			foreach( string combination in lastCombinations )
			{
				formattedString += formattedString.Length > 0 ? "|" + combination : combination;
			}
			return formattedString;
		}
	}
	
	public ChatData ChatData { get { return chatData; } }
	public SessionData SessionData { get { return sessionData; } }
	/// <summary>
	/// The global user profile, shared by every session rather than stored per session.
	/// </summary>
	public UserProfile Profile { get { return GameManager.Instance.UserSystem.Profile; } }
	public Opponent Opponent { get { return opponent; } set { opponent = value; } }
	public bool DataLoaded { get { return dataLoaded; } set { dataLoaded = value; } }
	
	public TutorialSession TutorialSession { get { return tutorialSession; } }
	public TVShowSession TvShowSession { get { return tvShowSession; } }
	public bool IsTvShowSession { get { return tvShowSession != null; } }
	
	public bool DeletedSession { get { return deletedSession; } }
	
	public Results Result { get { return result; } set { result = value; } } 
	
	/// <summary>
	/// True once the player's round has started, or while a tutorial still has events queued;
	/// otherwise it follows the opponent's round. It needs sessionData, so Initialize must have
	/// run.
	/// </summary>
	public bool Started
	{
		get
		{
			if( !sessionData.Round.Started && (tutorialSession == null || tutorialSession.TutorialEvents.Count <= 0) )
			{
				return opponent.SessionData.Round != null && opponent.SessionData.Round.Started;
			}
			else
			{
				return true;
			}
		}
	}
	/// <summary>
	/// The player must be finished, and the opponent either has no round or has also finished it.
	/// </summary>
	public bool Complete { get { return sessionData.Round.Complete && (opponent.SessionData.Round == null || (opponent.SessionData.Round != null && opponent.SessionData.Round.Complete)); } }
	
	/// <summary>
	/// An empty opponent ID is read as still waiting for a random opponent.
	/// </summary>
	public bool WaitingForRandomOpponent { get { return string.IsNullOrEmpty(opponent.Profile.ID); } }
	
	// Called before starting the session
	public IEnumerator Initialize( MonoBehaviour obj )
	{
		// Each call replaces any earlier SessionData for this session.
		sessionData = new SessionData(this);
		
		// Equalizing and TV-show sessions copy the opponent's locked letters so both sides use the
		// same tiles; other sessions draw two new random tiles.
		if( equalizingRound || IsTvShowSession )
		{
			yield return obj.StartCoroutine(sessionData.Initialize(obj, opponent.SessionData.LockedLetters));
		}
		else
		{
			yield return obj.StartCoroutine(sessionData.Initialize(obj, 2));
		}
		
		// Add all the boosters available in game to the session
	    foreach( Booster booster in BoosterData.BoostersAvailableInGame.Values )
		{
			// Stores the booster's index in BoosterData.Boosters; GetFinishedSessionData writes
			// these indices as OB/RB rows.
			sessionData.BoostersUsed.Add(BoosterData.Boosters.IndexOf(booster));
		}
		
		sessionData.Round = new Round();
		
		// Tutorial rounds on both sides get the tutorial duration, so the opponent's Round must
		// already exist at this point.
		if( tutorialSession != null )
		{
			sessionData.Round.Duration = Constants.TUTORIAL_ROUND_TIME;
			opponent.SessionData.Round.Duration = Constants.TUTORIAL_ROUND_TIME;
		}
	}
	
	// Called when the Initialization is complete to start the session's round
	public void Start( UILabel _tutorialLabel = null )
	{
		// With a label and pending tutorial events the tutorial runs first, and Update later
		// starts the round.
		if( _tutorialLabel != null && tutorialSession != null && tutorialSession.TutorialEvents.Count > 0 )
		{
			tutorialSession.StartTutorial(_tutorialLabel);
		}
		else
		{
			sessionData.Round.Start();
			
			// Not all sessions have opponents yet (TVShow, Solo, Challenges)
			if( opponent.SessionData.Round != null )
			{
				// Make sure the start and update timers match up
				opponent.SessionData.CurrentLetterCount = 0;
				opponent.SessionData.Round.Start();
			}
		}
	}
	
	public void Update()
	{
		// Runs every frame; Initialize must have run first because this uses sessionData.Round.
		sessionData.Round.Update();
		
		if( tutorialSession != null )
		{
			tutorialSession.HandleTutorial();
			
			// In a tutorial the round starts from here, once the tutorial reports it is ready or
			// all of its events have been handled.
			if( !sessionData.Round.Complete && !sessionData.Round.Started )
			{
				// Start the round when the 1st tutorial event is ready
				if( tutorialSession.StartSession || tutorialSession.EventsHandled )
				{
					Start();
				}
			}
		}
		
		// Not all sessions have opponents (TVShow, Solo, Challenges)
		if( opponent.SessionData.Round != null && opponent.SessionData.Round.Started )
		{
			opponent.SessionData.Round.Update();
			// Replays every recorded opponent event whose time is at or before the opponent
			// round's elapsed time.
			opponent.SessionData.HandleEvents();
		}
	}
	
	public void HandleComplete()
	{
		// Stop the timer update
		((InGameMenu)MenuManager.Instance.CurrentMenu).Clear();
		
		// Branches are tested in order: tutorial, TV show, equalizing round, then an open turn. A
		// tutorial sets a result but leaves the profile stats and win counters untouched.
		if( tutorialSession != null )
		{
			tutorialSession.Complete = true;
			HandleData.SaveGame();
			
			if( sessionData.Score > opponent.SessionData.Score )
			{
				result = Results.WON;
			}
			else if( sessionData.Score < opponent.SessionData.Score )
			{
				result = Results.LOST;
			}
			else
			{
				result = Results.DRAW;
			}
			
			End();
		}
		else if( tvShowSession != null )
		{
			tvShowSession.Complete = true;
			End();
		}
		else if( equalizingRound )
		{
			// If the opp quit and there are remaining events, finish them then save
			if( opponent.SessionData.SessionEvents.Count > 0 )
			{
				opponent.SessionData.FinishEvents();
			}

			// Rounds are counted only in this branch, when the equalizing round finishes.
			roundsPlayed++;
			
			// Save results
			if( sessionData.Score > opponent.SessionData.Score)
			{
				result = Results.WON;
				
				// A win credits the local player's side (ownerWon for the owner, rivalWon for the
				// rival); a loss below credits the other side.
				if( isOwner )
				{
					ownerWon++;
				}
				else
				{
					rivalWon++;
				}
				
				Profile.Wins++;
			}
			else if( sessionData.Score < opponent.SessionData.Score )
			{
				result = Results.LOST;
				
				if( isOwner )
				{
					rivalWon++;
				}
				else
				{
					ownerWon++;
				}
				
				Profile.Losses++;
			}
			else
			{
				result = Results.DRAW;
				
				Profile.Draws++;
			}
			
			// Highscore only ever increases.
			if( sessionData.Score > Profile.Highscore )
			{
				Profile.Highscore = sessionData.Score;
			}
			
			((EndTurnMenu)MenuManager.Instance.MenuScripts["EndTurnMenu"]).CreditsEarned = (result == Results.WON ? Constants.CREDITS_PER_WIN : 0) + Mathf.RoundToInt(sessionData.Score * Constants.CREDITS_PER_SCORED_POINT);
			
			// CreditsEarned was just set to the win bonus plus a rounded share of the score; with
			// a rate of 0.1, a score of 123 gives 12 plus any bonus. End runs before the resets
			// below, because GetFinishedSessionData serializes the event lists that those resets
			// empty.
			End();
			
			GameManager.Instance.SessionSystem.SaveFinishedSessionData(this, ((EndTurnMenu)MenuManager.Instance.MenuScripts["EndTurnMenu"]).CreditsEarned);
			
			// Both sides' scores, words and events are cleared after they have been saved.
			opponent.SessionData.Reset();
			opponent.SessionData.Round = null;
			sessionData.Reset();
		}
		else
		{
			// The turn is handed to the other side: an owner sets 1 (the rival) and a rival sets
			// 0.
			result = Results.OPEN;
			turn = isOwner ? 1 : 0;
			
			End();
			
			GameManager.Instance.SessionSystem.SaveOpenSessionData(this);
		}
	}
	
	/// <summary>
	/// Switches to the menu state and gives the end-turn menu this session plus its finished data
	/// split into rows. The loading text is chosen from the result, and a TV show overrides it.
	/// </summary>
	public void End()
	{
		GameManager.Instance.CurrentGameState = GameManager.GameState.MENU;
		
		((EndTurnMenu)MenuManager.Instance.MenuScripts["EndTurnMenu"]).Session = this;
		((EndTurnMenu)MenuManager.Instance.MenuScripts["EndTurnMenu"]).LoadFinishedSessionData(GetFinishedSessionData().Split(new char[] { '\n' }), false);
		string loadingScreenText = result == Results.OPEN ? "MENU_ENDTURN_TURNOVER" : "MENU_ENDTURN_RESULT";
		if( IsTvShowSession )
		{
			loadingScreenText = "MENU_ENDTURN_LOADING_TVSHOW";
		}
		MenuManager.Instance.ChangeMenu(MenuManager.Instance.MenuScripts["EndTurnMenu"], MenuManager.TransitionTypes.LOAD, MenuManager.DisableTypes.DISABLE, MenuManager.EnableTypes.ENABLE, new LoadingScreen.ScreenTypes[1], loadingScreenText);
	}
	
	/// <summary>
	/// Linear scan for an exact word match; returns the first match, or null if none is found.
	/// </summary>
	public SessionEvent GetEventByWord( List<SessionEvent> eventsToCheck, string word )
	{
		foreach( SessionEvent sessionEvent in eventsToCheck )
		{
			if( sessionEvent.WordPlayed == word )
			{
				return sessionEvent;
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Rows are LL for locked letters; OB and OSE for the owner's booster indices and finished
	/// events; RB and RSE for the rival's. isOwner decides which side is local.
	/// </summary>
	public string GetFinishedSessionData()
	{
		string data = string.Empty;
		
		// After Clear, sessionData is null and the result is an empty string.
		if( sessionData != null )
		{
			foreach( Tile tile in sessionData.LockedLetters )
			{
				// Only the first row lacks a leading newline; if there are no locked letters, the
				// string starts with "\n" and splitting it yields an empty first row.
				data += (string.IsNullOrEmpty(data) ? "LL|" : "\nLL|") + tile.TileID;
			}
			
			List<int> myBoostersUsed = isOwner ? sessionData.BoostersUsed : opponent.SessionData.BoostersUsed;
			foreach( int usedBoosterIndex in myBoostersUsed )
			{
				data += "\nOB|" + usedBoosterIndex;
			}
			
			List<int> opponentBoostersUsed = isOwner ? opponent.SessionData.BoostersUsed : sessionData.BoostersUsed;
			foreach( int usedBoosterIndex in opponentBoostersUsed )
			{
				data += "\nRB|" + usedBoosterIndex;
			}
			
			List<SessionEvent> mySessionEvents = isOwner ? sessionData.FinishedEvents : opponent.SessionData.FinishedEvents;
			foreach( SessionEvent _sessionEvent in mySessionEvents )
			{
				data += "\nOSE|" + _sessionEvent.GetData();
			}

			List<SessionEvent> opponentSessionEvents = isOwner ? opponent.SessionData.FinishedEvents : sessionData.FinishedEvents;
			foreach( SessionEvent _sessionEvent in opponentSessionEvents )
			{
				data += "\nRSE|" + _sessionEvent.GetData();
			}
		}
		
		return data;
	}
	
	/// <summary>
	/// Drops both SessionData objects and the opponent but keeps the IDs and scores; a new opponent
	/// must be set and Initialize run again before use.
	/// </summary>
	public void Clear()
	{
		if( tutorialSession != null )
		{
			tutorialSession.Clear();
		}
		
		if( tvShowSession != null )
		{
			tvShowSession.Clear();
		}
		
		if( sessionData != null )
		{
			sessionData.Clear();
		}
		
		if( opponent != null )
		{
			opponent.Clear();
		}
		
		sessionData = null;
		opponent = null;
		dataLoaded = false;
	}
	
	/// <summary>
	/// Checks both sides, so a word either player has scored counts as played; sessionData must be
	/// set.
	/// </summary>
	public bool IsWordPlayed( string word )
	{
		return sessionData.WordsPlayed.Contains(word) || (opponent != null && opponent.SessionData.WordsPlayed.Contains(word));
	}
}

/// <summary>
/// Sorts ascending by seconds since last update, so the most recently updated sessions come first.
/// </summary>
public class SessionComparer : IComparer<Session>
{
	static Session s1;
	static Session s2;
	
	public int Compare( Session a, Session b )
	{
		s1 = a;
		s2 = b;

		// Sort by time since last update
		if( s1.SecondsSinceLastUpdate > s2.SecondsSinceLastUpdate )
		{
			return 1;
		}
		else if( s1.SecondsSinceLastUpdate < s2.SecondsSinceLastUpdate )
		{
			return -1;
		}		

		return 0;
	}
}
