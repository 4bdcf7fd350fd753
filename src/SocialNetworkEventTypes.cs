/*
 * Lists four social network event kinds: login, link, authorize and message.
 */
using UnityEngine;

public enum SocialNetworkEventTypes
{
	LOGIN,
	LINK,
	AUTHORIZE,
	MESSAGE
}
