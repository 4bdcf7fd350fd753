/*
 * One in-flight server request, keyed by id, tied to the menu that issued it, and carrying a
 * WWWForm for its fields. Creating one disables menu buttons globally. Clear re-enables them only
 * when it is the last request registered for its origin, which is why RequestData calls Clear
 * before removing the entry.
 */
using UnityEngine;

public class Request {
	public enum RequestTypes {
		GET,
		POST
	}
	private RequestTypes requestType;


	private string id = string.Empty;
	public string ID {
		get { return id; }
	}

	private Menu origin;
	public Menu Origin {
		get { return origin; }
	}


	private WWWForm form = new WWWForm();
	public WWWForm Form {
		get { return form; }
		set { form = value; }
	}


	public Request(RequestTypes _requestType, string _id, Menu _origin) {
		requestType = _requestType;
		id = _id;
		origin = _origin;

		RequestData.ButtonsEnabled = false;
	}

	public RequestTypes RequestType {
		get { return requestType; }
	}

	/// <summary>
	/// Call this after every field has been added, because the signature is computed from form.data
	/// at the time of the call.
	/// </summary>
	public void SignForm() {
		form.AddField("sig", ConvertData.Encode(form.data));
	}

	public void Clear() {
		// If no more requests left for the origin menu, enable buttons.
		if(RequestData.NumberOfRequests(origin) == 1)
			RequestData.ButtonsEnabled = true;

		// Form reads null after this point.
		origin = null;
		form = null;
	}
}
