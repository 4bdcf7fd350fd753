// Stand-in for part of the Unity engine: Application, answering as an Android development build.
using System;

namespace UnityEngine
{
	public static class Application
	{
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static bool isEditor { get { return false; } }
		public static int targetFrameRate { get; set; } = -1;
		public static bool runInBackground { get; set; }

		public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
		/// <summary>The host stops when Engine.QuitRequested turns true.</summary>
		public static void Quit() { Engine.QuitRequested = true; }
	}

	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, WindowsWebPlayer = 5,
		WindowsEditor = 7, IPhonePlayer = 8, Android = 11, FlashPlayer = 15
	}
}
