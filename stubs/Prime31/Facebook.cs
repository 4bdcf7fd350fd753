// Stand-in for Prime31's Facebook plug-in (FacebookAndroid, Facebook, FacebookManager): signs in the account named by
// FACEBOOK_ACCOUNT ("id|name"), with the friends of FACEBOOK_FRIENDS ("id|name|installed;..."), and refuses when none
// is set; graph requests answer from that account, dialogs and posts complete. Answers arrive on a later frame.
using System;
using System.Collections.Generic;

namespace Prime31
{
	public enum FacebookSessionDefaultAudience { Everyone }

	public enum HTTPVerb { GET, POST }

	public static class FacebookManager
	{
		public static event Action sessionOpenedEvent;
		public static event Action<P31Error> loginFailedEvent;
		public static event Action reauthorizationSucceededEvent;
		public static event Action<P31Error> reauthorizationFailedEvent;
		public static event Action<string> dialogCompletedWithUrlEvent;
		public static event Action<P31Error> dialogFailedEvent;

		internal static void SessionOpened() { if (sessionOpenedEvent != null) sessionOpenedEvent(); }
		internal static void LoginFailed(P31Error e) { if (loginFailedEvent != null) loginFailedEvent(e); }
		internal static void ReauthorizationSucceeded() { if (reauthorizationSucceededEvent != null) reauthorizationSucceededEvent(); }
		internal static void ReauthorizationFailed(P31Error e) { if (reauthorizationFailedEvent != null) reauthorizationFailedEvent(e); }
		internal static void DialogCompleted(string url) { if (dialogCompletedWithUrlEvent != null) dialogCompletedWithUrlEvent(url); }
		internal static void DialogFailed(P31Error e) { if (dialogFailedEvent != null) dialogFailedEvent(e); }
	}

	public static class FacebookAndroid
	{
		static string[] account;
		static readonly List<object> permissions = new List<object>();

		public static void init(bool printDebugOutput) { }

		public static void login()
		{
			string[] a = Settings.Fields("FACEBOOK_ACCOUNT");
			Console.WriteLine(a == null ? "[facebook] login refused: FACEBOOK_ACCOUNT is not set" : "[facebook] login as " + a[0] + " " + Name(a));
			P31Runner.Later(() =>
			{
				if (a == null) { FacebookManager.LoginFailed(new P31Error("no Facebook account on this device")); return; }
				account = a;
				permissions.Clear();
				permissions.Add("basic_info");
				FacebookManager.SessionOpened();
			});
		}

		public static bool isSessionValid() { return account != null; }

		/// <summary>
		/// The token is built from the account id here, not issued by Facebook, so it is of no use
		/// against the real Graph API.
		/// </summary>
		public static string getAccessToken() { return account == null ? "" : "token-" + account[0]; }

		public static List<object> getSessionPermissions() { return new List<object>(permissions); }

		public static void reauthorizeWithPublishPermissions(string[] newPermissions, FacebookSessionDefaultAudience audience)
		{
			Console.WriteLine("[facebook] grant " + string.Join(", ", newPermissions));
			// Every requested permission is granted here without the player being asked, unlike a
			// real sign-in, where the player may decline some.
			P31Runner.Later(() =>
			{
				if (account == null) { FacebookManager.ReauthorizationFailed(new P31Error("not logged in")); return; }
				permissions.AddRange(newPermissions);
				FacebookManager.ReauthorizationSucceeded();
			});
		}

		public static void showDialog(string dialogType, Dictionary<string, string> parameters)
		{
			string to;
			parameters.TryGetValue("to", out to);
			Console.WriteLine("[facebook] " + dialogType + " dialog to " + to + ": " + (parameters.ContainsKey("message") ? parameters["message"] : ""));
			// No dialog is shown; whatever the dialog type, it later completes with one fixed
			// request URL naming the "to" recipient.
			P31Runner.Later(() =>
			{
				if (account == null) FacebookManager.DialogFailed(new P31Error("not logged in"));
				else FacebookManager.DialogCompleted("fbconnect://success?request=1&to%5B0%5D=" + to);
			});
		}

		internal static string[] Account { get { return account; } }

		internal static string Name(string[] fields) { return fields.Length > 1 ? fields[1] : fields[0]; }
	}

	public class Facebook
	{
		static Facebook mInstance;
		int posts;

		public static Facebook instance { get { return mInstance ?? (mInstance = new Facebook()); } }

		public string accessToken { get { return FacebookAndroid.getAccessToken(); } }

		public void graphRequest(string graphPath, Action<string, object> completionHandler)
		{
			graphRequest(graphPath, HTTPVerb.GET, null, completionHandler);
		}

		/// <summary>Answers "me", "me/friends" and posts to "me/feed" like the Graph API; anything else fails.</summary>
		public void graphRequest(string graphPath, HTTPVerb verb, Dictionary<string, object> parameters, Action<string, object> completionHandler)
		{
			string path = graphPath.Split('?')[0].Trim('/');
			Console.WriteLine("[facebook] " + verb + " " + path);
			P31Runner.Later(() =>
			{
				string[] a = FacebookAndroid.Account;
				object result = null;
				if (a == null) { completionHandler("not logged in", null); return; }
				if (path == "me" && verb == HTTPVerb.GET) result = User(a, false);
				else if (path == "me/friends" && verb == HTTPVerb.GET) result = new Dictionary<string, object> { { "data", Friends() } };
				else if (path == "me/feed" && verb == HTTPVerb.POST)
				{
					Console.WriteLine("[facebook] posted: " + parameters["message"]);
					result = new Dictionary<string, object> { { "id", a[0] + "_" + ++posts } };
				}
				if (result == null) completionHandler("unsupported graph request " + verb + " " + path, null);
				else completionHandler(null, result);
			});
		}

		/// <summary>A user as the Graph API gives it: id, name, picture.data.is_silhouette (and installed for friends who play).</summary>
		static Dictionary<string, object> User(string[] fields, bool withInstalled)
		{
			// The picture is always marked is_silhouette here, whereas the Graph API marks it so
			// only for users who have no profile picture of their own.
			var user = new Dictionary<string, object>
			{
				{ "id", fields[0] },
				{ "name", FacebookAndroid.Name(fields) },
				{ "picture", new Dictionary<string, object> { { "data", new Dictionary<string, object> { { "url", "https://graph.facebook.com/" + fields[0] + "/picture/" }, { "is_silhouette", true } } } } }
			};
			if (withInstalled && fields.Length > 2 && (fields[2].Trim() == "1" || fields[2].Trim().ToLowerInvariant() == "true")) user["installed"] = true;
			return user;
		}

		static List<object> Friends()
		{
			var friends = new List<object>();
			string list = Environment.GetEnvironmentVariable("FACEBOOK_FRIENDS");
			if (!string.IsNullOrWhiteSpace(list))
				foreach (string friend in list.Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
					friends.Add(User(friend.Split('|'), true));
			return friends;
		}
	}
}
