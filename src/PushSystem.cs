using UnityEngine;

/// <summary>
/// Sends push notifications to other players.
/// </summary>
public class PushSystem : MonoBehaviour
{
	/// <summary>
	/// Pushes the message to the player with the alias, in the app of their version (FREE or PAID).
	/// </summary>
	public void SendPushMessage(string alias, string message, string version)
	{
		PushService.Send(version, alias, message);
	}
}
