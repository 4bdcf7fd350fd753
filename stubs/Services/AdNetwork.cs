// Stands in for the ad network plug-in (interstitial "large banner" ads): it takes load and show requests and never
// delivers an ad, answering "not received" on a later frame.
using System;

public static class AdNetwork
{
	public static void LoadInterstitial(Action<bool> received)
	{
		ServiceFrame.Later(() => received(false));
	}

	public static void ShowInterstitial(Action<bool> received)
	{
		ServiceFrame.Later(() => received(false));
	}
}
