// Stand-in for part of the Unity engine: Application, answering as an Android development build.
using System;

namespace UnityEngine
{
	public static class Application
	{
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static int targetFrameRate { get; set; } = -1;
		public static bool runInBackground { get; set; }
		public static int loadedLevel { get { return 0; } }
		public static string loadedLevelName { get { return ""; } }
		public static string persistentDataPath { get { return Environment.CurrentDirectory; } }
		public static string temporaryCachePath { get { return System.IO.Path.GetTempPath(); } }
		public static string dataPath { get { return Environment.CurrentDirectory; } }
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
		public static SystemLanguage systemLanguage { get { return SystemLanguage.Dutch; } }

		public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
		/// <summary>Asks the host to stop: Engine.QuitRequested turns true.</summary>
		public static void Quit() { Engine.QuitRequested = true; }
	}

	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, OSXDashboardPlayer = 4, WindowsWebPlayer = 5,
		WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, FlashPlayer = 15
	}

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public enum SystemLanguage { Dutch = 6, English = 10, Unknown = 42 }
}
