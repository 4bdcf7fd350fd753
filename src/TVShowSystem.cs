using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Prime31;

public class TVShowSystem : MonoBehaviour
{
	/// <summary>
	/// The show passed here is null when the server returns an empty body.
	/// </summary>
	public delegate void TVShowDelegate(TVShowData show);
	public delegate void TVShowErrorDelegate(string error);
	public delegate void TVShowSuccessDelegate(string response);
	public delegate void TVShowsDelegate(TVShowData[] shows);

    /// <summary>
    /// Set only by Initialize; they stay null until it is called.
    /// </summary>
    string getCurrentTVShowUrl;
    string getUpcomingTVShowsUrl;
    string saveTVShowSessionUrl;

    public void Initialize()
    {
		getCurrentTVShowUrl = Constants.DATABASE_URL + "currentshow.php";
        getUpcomingTVShowsUrl = Constants.DATABASE_URL + "upcomingshows.php";
		saveTVShowSessionUrl = Constants.DATABASE_URL + "saveshowdata.php";
    }

    #region TVShow
    public void GetCurrentTVShow(TVShowDelegate onSuccess = null, TVShowErrorDelegate onFailed = null)
    {
        // The returned request's ID is what the coroutine polls in RequestData.Requests to decide
        // whether to keep sending.
        Request request = RequestData.HandleRequest(Request.RequestTypes.GET, "GetCurrentTVShow", MenuManager.Instance.CurrentMenu);
        request.Form.AddField("userid", GameManager.Instance.UserSystem.Profile.UserID);
        // Called after the last field is added, as the final change to the form before it is
        // posted.
        request.SignForm();
        StartCoroutine(RunGetCurrentTVShow(request, onSuccess, onFailed));
    }

    IEnumerator RunGetCurrentTVShow(Request request, TVShowDelegate onSuccess, TVShowErrorDelegate onFailed)
    {
        // Both branches stay inside this loop: after a success or a failure the form is resent if
        // the ID is still registered.
        while (RequestData.Requests.ContainsKey(request.ID))
        {
            WWW getCurrentTVShowRequest = new WWW(getCurrentTVShowUrl, request.Form);
            yield return getCurrentTVShowRequest;

            Debug.Log(getCurrentTVShowUrl + " : " + getCurrentTVShowRequest.text + " : " + getCurrentTVShowRequest.error);

            // Delays handling the response until any popup's remaining time has passed.
            yield return new WaitForSeconds(MenuManager.Instance.PopupTimeLeft());

            if (getCurrentTVShowRequest.error == null)
            {
                TVShowData show = null;

                string json = getCurrentTVShowRequest.text;

                // An empty body skips parsing, so onSuccess receives null rather than a show.
                if (!string.IsNullOrEmpty(json))
                {
                    Dictionary<string, object> jsonDictionary = ConvertData.JsonToDictionary(json);
                    show = new TVShowData(jsonDictionary);
                }

                RequestData.RequestSuccessful(request.ID);
                if (onSuccess != null)
                    onSuccess(show);
            }
            else
            {
                RequestData.RequestFailed(request.ID, getCurrentTVShowRequest.error);

                // Polls until the current popup closes so the reconnecting popup does not replace
                // it; onFailed runs only after it opens.
                while (MenuManager.Instance.Popup.enabled)
                    yield return new WaitForSeconds(Time.deltaTime);

                MenuManager.Instance.OpenPopup("POPUP_RECONNECTING_TITLE", "POPUP_RECONNECTING_DESCRIPTION");

                if (onFailed != null)
                    onFailed(getCurrentTVShowRequest.error);
            }
        }
    }

	public void GetUpcomingTVShows(int count, TVShowsDelegate onSuccess = null, TVShowErrorDelegate onFailed = null)
    {
        Request request = RequestData.HandleRequest(Request.RequestTypes.GET, "GetUpcomingTVShows", MenuManager.Instance.CurrentMenu);
		request.Form.AddField("userid", GameManager.Instance.UserSystem.Profile.UserID);
		request.SignForm();
		StartCoroutine(RunGetCurrentTVShowData(request, count, onSuccess, onFailed));
    }

	IEnumerator RunGetCurrentTVShowData(Request request, int count, TVShowsDelegate onSuccess, TVShowErrorDelegate onFailed)
    {
		while (RequestData.Requests.ContainsKey(request.ID))
        {
			WWW getCurrentTVShowDatesRequest = new WWW(getUpcomingTVShowsUrl, request.Form);
			yield return getCurrentTVShowDatesRequest;

			Debug.Log(getUpcomingTVShowsUrl + " : " + getCurrentTVShowDatesRequest.text + " : " + getCurrentTVShowDatesRequest.error);

            yield return new WaitForSeconds(MenuManager.Instance.PopupTimeLeft());
			
			if (getCurrentTVShowDatesRequest.error == null)
            {
                List<TVShowData> shows = null;

                string datesJson = getCurrentTVShowDatesRequest.text;

				// A body of "null", in any letter case, counts as no shows, and onSuccess then
				// gets null rather than an empty array. A list whose entries are all null yields
				// an empty array instead.
				if (!string.IsNullOrEmpty(datesJson) && datesJson.ToLower() != "null")
                {
                    shows = new List<TVShowData>();

                    ArrayList datesList = ConvertData.JsonToList(datesJson);

                    for (int i = 0; i < datesList.Count; i++)
                    {
                        // Null entries in the JSON list are skipped rather than turned into shows.
                        if (datesList[i] != null)
                        {
                            shows.Add(new TVShowData(datesList[i] as Dictionary<string, object>));
                            // Re-sorts after each add, so the final array is ordered by ascending
                            // date. For dates 5, 2, 9 the array comes out as 2, 5, 9.
                            shows.Sort((x, y) => x.date.CompareTo(y.date));
                        }
                    }
                }

				RequestData.RequestSuccessful(request.ID);
                if (onSuccess != null)
                    onSuccess(shows == null ? null : shows.ToArray());
            }
            else
            {
				RequestData.RequestFailed(request.ID, getCurrentTVShowDatesRequest.error);

                while (MenuManager.Instance.Popup.enabled)
                    yield return new WaitForSeconds(Time.deltaTime);

                MenuManager.Instance.OpenPopup("POPUP_RECONNECTING_TITLE", "POPUP_RECONNECTING_DESCRIPTION");

                if (onFailed != null)
					onFailed(getCurrentTVShowDatesRequest.error);
            }
        }
    }
    #endregion

	#region Session
	/// <summary>
	/// Uses the userID argument rather than the logged-in profile. playedWords must not be null,
	/// since the foreach would throw.
	/// </summary>
	public void SaveTVShowSessionData(int showID, int userID, int score, List<SessionEvent> playedWords, TVShowSuccessDelegate onSuccess = null, TVShowErrorDelegate onFailed = null, bool retryOnFailure = true)
	{
		Request request = RequestData.HandleRequest(Request.RequestTypes.POST, "SaveTVShowSessionData", MenuManager.Instance.CurrentMenu);
		request.Form.AddField("userid", userID);
		request.Form.AddField("score", score);
		request.Form.AddField("tvshowid", showID);
		
		// Each event becomes an object with "word" and "score" keys, and the whole list is sent as
		// one JSON array in the "playedwords" field. Two events give an array of two objects.
		List<Dictionary<string, object>> actions = new List<Dictionary<string, object>>();
		
		foreach (var item in playedWords)
		{
			Dictionary<string, object> action = new Dictionary<string, object>();
			action.Add("word", item.WordPlayed);
			action.Add("score", item.WordScore);
			
			actions.Add(action);
        }
		
		string json = actions.toJson();
        request.Form.AddField("playedwords", json);

        request.SignForm();

        StartCoroutine(RunSaveTVShowSessionData(request, onSuccess, onFailed, retryOnFailure));
	}
	
	IEnumerator RunSaveTVShowSessionData(Request request, TVShowSuccessDelegate onSuccess, TVShowErrorDelegate onFailed, bool retryOnFailure)
	{
		while (RequestData.Requests.ContainsKey(request.ID))
		{
			WWW saveTVShowSessionDataRequest = new WWW(saveTVShowSessionUrl, request.Form);
            yield return saveTVShowSessionDataRequest;
			
			Debug.Log(saveTVShowSessionUrl + " : " + saveTVShowSessionDataRequest.text + " : " + saveTVShowSessionDataRequest.error);

            yield return new WaitForSeconds(MenuManager.Instance.PopupTimeLeft());

			// On success the raw response text goes to onSuccess unparsed.
			if (saveTVShowSessionDataRequest.error == null)
			{
				RequestData.RequestSuccessful(request.ID);
                if (onSuccess != null)
					onSuccess(saveTVShowSessionDataRequest.text);
            }
            else
            {
                // With retries on, the failure is reported and the coroutine waits for any popup
                // to close, but unlike the fetch methods it opens no reconnecting popup. With
                // retries off, the request is marked through RequestSuccessful, the same call the
                // success path uses.
                if (retryOnFailure)
                {
                    RequestData.RequestFailed(request.ID, saveTVShowSessionDataRequest.error);

                    while (MenuManager.Instance.Popup.enabled)
                        yield return new WaitForSeconds(Time.deltaTime);
                }
                else
                    RequestData.RequestSuccessful(request.ID);
                
                // onFailed receives the error in both retry modes.
                if (onFailed != null)
					onFailed(saveTVShowSessionDataRequest.error);
            }
		}
    } 
    #endregion
}
