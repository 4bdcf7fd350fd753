// Stands in for the push notification service: it prints each message on one line instead of sending it.
using System;

public static class PushService
{
	/// <summary>The app is the receiver's version (FREE or PAID), which picks the app to push to.</summary>
	public static void Send(string app, string alias, string message)
	{
		Console.WriteLine("[push] to " + alias + ": " + message.Replace("\n", " / "));
	}
}
