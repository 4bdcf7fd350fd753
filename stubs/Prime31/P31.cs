// Stand-in for the Prime31 plug-ins' shared parts: P31Error, Utils.logObject, the toJson extension (on System.Text.Json),
// and the runner that raises the plug-ins' events on a later frame, as they arrive from a device.
using System;
using System.Collections;
using System.Text.Json;
using UnityEngine;

namespace Prime31
{
	public class P31Error
	{
		public string message;

		public P31Error(string message) { this.message = message; }
		public override string ToString() { return message; }
	}

	public static class Utils
	{
		public static void logObject(object obj) { Console.WriteLine(obj.toJson()); }
	}

	public static class JsonExtensions
	{
		public static string toJson(this object obj) { return JsonSerializer.Serialize(obj); }
	}

	/// <summary>A hidden object whose coroutines run the plug-ins' answers one frame later.</summary>
	class P31Runner : MonoBehaviour
	{
		static P31Runner runner;

		public static void Later(Action action)
		{
			if (runner == null)
			{
				var go = new GameObject("Prime31Runner");
				DontDestroyOnLoad(go);
				runner = go.AddComponent<P31Runner>();
			}
			runner.StartCoroutine(Run(action));
		}

		static IEnumerator Run(Action action)
		{
			yield return null;
			action();
		}
	}

	/// <summary>The accounts the machine's settings name (see the README).</summary>
	static class Settings
	{
		/// <summary>The '|'-separated fields of the environment variable, or null when it is not set.</summary>
		public static string[] Fields(string name)
		{
			string value = Environment.GetEnvironmentVariable(name);
			return string.IsNullOrWhiteSpace(value) ? null : value.Trim().Split('|');
		}
	}
}
