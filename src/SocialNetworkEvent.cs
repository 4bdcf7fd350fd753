/*
 * Holds one social-network event: the network, the kind of event, an optional message and an id.
 * All of them are fixed at construction and exposed read-only. HasMessage treats a null and an
 * empty message alike. Clear has no body, so calling it changes nothing.
 */
using UnityEngine;

public class SocialNetworkEvent {
	private SocialNetworkType socialNetworkType;
	private SocialNetworkEventTypes socialNetworkEventType;

	private string id = string.Empty;
	public string ID {
		get { return id; }
	}
	
	private string message = string.Empty;
	public string Message {
		get { return message; }
	}

	public bool HasMessage {
		get { return !string.IsNullOrEmpty(message); }
	}


	public SocialNetworkEvent(SocialNetworkType _socialNetworkType, SocialNetworkEventTypes _socialNetworkEventType, string _message, string _id) {
		socialNetworkType = _socialNetworkType;
		socialNetworkEventType = _socialNetworkEventType;
		message = _message;
		id = _id;
	}

	public SocialNetworkType SocialNetworkType {
		get { return socialNetworkType; }
	}

	public SocialNetworkEventTypes SocialNetworkEventType {
		get { return socialNetworkEventType; }
	}

	public void Clear() {
	}
}
