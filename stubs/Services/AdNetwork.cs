// Stands in for the ad network plug-in (interstitial "large banner" ads): it takes load and show requests and never
// delivers an ad: it prints each request and answers "not received" on a later frame.
using System;

public static class AdNetwork
{
	public static void LoadInterstitial(Action<bool> received)
	{
		Console.WriteLine("[ad] interstitial load: none delivered");
		ServiceFrame.Later(() => received(false));
	}

	public static void ShowInterstitial(Action<bool> received)
	{
		Console.WriteLine("[ad] interstitial show: none delivered");
		ServiceFrame.Later(() => received(false));
	}
}
