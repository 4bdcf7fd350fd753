/*
 * Builds a Session for a TV show round whose opponent carries only locked-letter rows made from
 * TvShowData.letters. Because IsTvShowSession is then true, Session.Initialize copies those
 * letters into the player's own SessionData.
 */
using UnityEngine;

public class TVShowSession
{
	bool complete;
	Session session;
	TVShowData tvShowData;
	int dictionary;
	
	public TVShowSession( TVShowData _tvShowData, int _dictionary )
	{
		tvShowData = _tvShowData;
		dictionary = _dictionary;
	}
	
	public bool Complete { get { return complete; } set { complete = value; } }
	public Session Session { get { return session; } }
	public TVShowData TvShowData { get { return tvShowData; } }
	
	public void Initialize()
	{
		session = new Session(this, dictionary);
		// The session is marked loaded immediately, since all of its opponent data is built here.
		session.DataLoaded = true;
		session.Opponent = new Opponent(session);
		
		// All opponent TVShow variables are set here
		session.Opponent.Profile.ID = session.OwnerID;
		session.Opponent.Profile.DisplayName = string.Empty;
		session.Opponent.Profile.ImageURL = "TVSHOW";
		session.Opponent.LoadSessionData(GetOpponentSessionDataRows());
	}
	
	private string[] GetOpponentSessionDataRows()
	{
		string[] rows = new string[TvShowData.letters.Length];
		
		for( int i = 0 ; i < rows.Length ; i++ )
		{
			// Each letter becomes an LL row with '_' prefixed to the letter, matching the _A style
			// of TileData.TileNames; e.g. K gives "LL|_K".
			rows[i] = string.Format("LL|_{0}", TvShowData.letters[i]);
		}
		
		return rows;
	}

	public void Clear()
	{
		// Only the reference is dropped; Session.Clear is not called here.
		session = null;
	}
}
