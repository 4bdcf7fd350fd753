/*
 * Static table of active requests by id, plus the global ButtonsEnabled flag that Request toggles.
 * HandleRequest registers a request. RequestSuccessful removes it and may close an automatic
 * popup. RequestFailed shows the reconnect popup but leaves the request registered.
 */
using UnityEngine;
using System.Collections.Generic;

public class RequestData {

	private static bool buttonsEnabled = true;
	public static bool ButtonsEnabled {
		get { return buttonsEnabled; }
		set { buttonsEnabled = value; }
	}

	private static Dictionary<string, Request> requests = new Dictionary<string, Request>();
	public static Dictionary<string, Request> Requests {
		get { return requests; }
	}


	/// <summary>
	/// Returns null for an id already in progress and leaves the existing request alone, so callers
	/// must check the result.
	/// </summary>
	public static Request HandleRequest(Request.RequestTypes requestType, string id, Menu origin) {
		if(requests.ContainsKey(id))
			Debug.LogError("Request already in progress: "+id);
		else {
			requests.Add(id, new Request(requestType, id, origin));
			return requests[id];
		}

		return null;
	}

	/// <summary>
	/// True as soon as any registered request has this origin.
	/// </summary>
	public static bool HandlingRequest(Menu origin) {
		foreach(Request request in requests.Values)
			if(request.Origin == origin)
				return true;

		return false;
	}

	public static int NumberOfRequests(Menu origin) {
		int numberOfRequests = 0;
		foreach(Request request in requests.Values)
			if(request.Origin == origin)
				numberOfRequests++;

		return numberOfRequests;
	}

	/// <summary>
	/// The popup is closed only when it is automatic and closePopup is true; targetMenu is passed
	/// on to ClosePopup.
	/// </summary>
	public static void RequestSuccessful(string id, Menu targetMenu = null, bool closePopup = true) {
		RemoveRequest(id);

		if(MenuManager.Instance.Popup.Automatic && closePopup)
			MenuManager.Instance.ClosePopup(targetMenu);
	}

	/// <summary>
	/// The id stays in Requests, so a later HandleRequest with the same id returns null until the
	/// request is removed.
	/// </summary>
	public static void RequestFailed(string id, string error) {
		MenuManager.Instance.OpenPopup("POPUP_RECONNECT_TITLE", "POPUP_RECONNECT_DESCRIPTION", "POPUP_RECONNECT_BUTTON", (System.Action)null);
		Debug.LogError(id+" Failed: "+error);
	}

	private static void RemoveRequest(string id) {
		if(!requests.ContainsKey(id))
			Debug.LogError("Request does not exist: "+id);
		else {
			// Clear runs while the request is still in the table, so NumberOfRequests counts it,
			// and a count of 1 means it was the last one.
			requests[id].Clear();
			requests.Remove(id);
		}
	}
}
