// Stand-in for Prime31's Twitter plug-in (TwitterAndroid, TwitterManager): signs in the account named by
// TWITTER_ACCOUNT ("id|screen_name") and refuses when none is set; verify_credentials answers from that account and
// status updates complete. Answers arrive on a later frame.
using System;
using System.Collections.Generic;

namespace Prime31
{
	public static class TwitterManager
	{
		public static event Action<string> loginSucceededEvent;
		public static event Action<string> loginFailedEvent;
		public static event Action<object> requestDidFinishEvent;
		public static event Action<string> requestDidFailEvent;

		internal static void LoginSucceeded(string screenName) { if (loginSucceededEvent != null) loginSucceededEvent(screenName); }
		internal static void LoginFailed(string error) { if (loginFailedEvent != null) loginFailedEvent(error); }
		internal static void RequestDidFinish(object result) { if (requestDidFinishEvent != null) requestDidFinishEvent(result); }
		internal static void RequestDidFail(string error) { if (requestDidFailEvent != null) requestDidFailEvent(error); }
	}

	public static class TwitterAndroid
	{
		static string[] account;
		static int tweets;

		/// <summary>
		/// The keys and callback scheme are ignored here; Prime31's init sets up the plug-in with
		/// them.
		/// </summary>
		public static void init(string consumerKey, string consumerSecret, string callbackUrlScheme) { }

		/// <summary>
		/// No sign-in dialog is shown and the browser flag is ignored; the account comes from
		/// TWITTER_ACCOUNT, not from the user.
		/// </summary>
		public static void showLoginDialog(bool useExternalBrowserForAuthentication)
		{
			string[] a = Settings.Fields("TWITTER_ACCOUNT");
			Console.WriteLine(a == null ? "[twitter] login refused: TWITTER_ACCOUNT is not set" : "[twitter] login as @" + ScreenName(a));
			P31Runner.Later(() =>
			{
				if (a == null) { TwitterManager.LoginFailed("no Twitter account on this device"); return; }
				account = a;
				TwitterManager.LoginSucceeded(ScreenName(a));
			});
		}

		public static bool isLoggedIn() { return account != null; }

		/// <summary>Answers account/verify_credentials and statuses/update like the Twitter API; anything else fails.</summary>
		public static void performRequest(string methodType, string path, Dictionary<string, string> parameters)
		{
			Console.WriteLine("[twitter] " + methodType + " " + path + (parameters != null && parameters.ContainsKey("status") ? ": " + parameters["status"] : ""));
			P31Runner.Later(() =>
			{
				string[] a = account;
				if (a == null) { TwitterManager.RequestDidFail("not logged in"); return; }
				if (path == "/1.1/account/verify_credentials.json")
				{
					string image = "https://pbs.twimg.com/profile_images/" + a[0] + "/normal.png";
					TwitterManager.RequestDidFinish(new Dictionary<string, object>
					{
						{ "id_str", a[0] }, { "screen_name", ScreenName(a) }, { "name", ScreenName(a) },
						{ "profile_image_url", image.Replace("https:", "http:") }, { "profile_image_url_https", image }, { "default_profile_image", true }
					});
				}
				else if (path == "/1.1/statuses/update.json" && parameters != null && parameters.ContainsKey("status"))
					TwitterManager.RequestDidFinish(new Dictionary<string, object> { { "id_str", a[0] + "_" + ++tweets }, { "text", parameters["status"] } });
				else TwitterManager.RequestDidFail("unsupported request " + methodType + " " + path);
			});
		}

		static string ScreenName(string[] fields) { return fields.Length > 1 ? fields[1] : fields[0]; }
	}
}
