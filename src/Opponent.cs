/*
 * Pairs an opponent's profile with session data tied to the given session; Clear empties both and
 * drops the references, so the object cannot be used afterwards.
 */
using UnityEngine;

public class Opponent
{
	private UserProfile profile;
	private SessionData sessionData;
	
	public UserProfile Profile{get{return profile;}}
	public SessionData SessionData{get{return sessionData;}}
	
	public Opponent(Session _session)
	{
		profile = new UserProfile();
		sessionData = new SessionData(_session);
	}
	
	public void LoadSessionData(string[] rows)
	{
		sessionData.Initialize(rows);
	}
	
	public void Clear()
	{
		profile.Clear();
		sessionData.Clear();
		
		profile = null;
		sessionData = null;
	}
}
