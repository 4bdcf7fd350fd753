// Stand-in for part of the Unity engine: Input, fed by the host (Engine.PressKey, Engine.Touch).
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		internal static HashSet<KeyCode> queued = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		internal static Touch? queuedTouch;
		static Touch[] frameTouches = new Touch[0];

		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
		public static Vector3 mousePosition { get; internal set; }
		public static int touchCount { get { return frameTouches.Length; } }
		public static Touch GetTouch(int index) { return frameTouches[index]; }
		public static bool multiTouchEnabled { get; set; } = true;

		/// <summary>At the start of a frame: keys pressed since the last frame go down; last frame's keys come up.</summary>
		internal static void BeginFrame()
		{
			up = down;
			down = queued;
			queued = new HashSet<KeyCode>();
			frameTouches = queuedTouch.HasValue ? new[] { queuedTouch.Value } : new Touch[0];
			if (queuedTouch.HasValue) mousePosition = queuedTouch.Value.position;
			queuedTouch = null;
		}
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
}
