// Stand-in for part of the Unity engine: the player loop, driven by the host one frame at a time.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Engine
	{
		internal sealed class Timer
		{
			public MonoBehaviour owner;
			public float time;
			public Action action;
		}

		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Timer> timers = new List<Timer>();
		internal static readonly List<Object> pendingDestroy = new List<Object>();

		/// <summary>WWW requests still in flight, or done but not yet resumed by the coroutine that waits for them.</summary>
		public static int PendingRequests
		{
			get { int inFlight = WWW.pending; return inFlight + coroutines.Count(c => c.waitingFor is WWW w && w.isDone && !c.done); }
		}

		/// <summary>True once the game called Application.Quit.</summary>
		public static bool QuitRequested { get; internal set; }

		/// <summary>Root objects of the scene (not prefab templates).</summary>
		public static IEnumerable<GameObject> Roots { get { return GameObject.all.Where(g => g.transform.parent == null && !g.template).ToArray(); } }

		/// <summary>The key reads GetKeyDown during the next frame, and GetKeyUp the frame after.</summary>
		public static void PressKey(KeyCode key) { Input.queued.Add(key); }

		/// <summary>A touch (also the mouse position) during the next frame only.</summary>
		public static void Touch(Vector2 position, TouchPhase phase) { Input.queuedTouch = new Touch { position = position, phase = phase }; }

		/// <summary>One frame: Start for new behaviours, Update, coroutines, Invoke timers, LateUpdate, end-of-frame coroutines, deferred Destroy.</summary>
		public static void Step(float deltaTime)
		{
			Time.frameCount++;
			Time.realtimeSinceStartup += deltaTime;
			Time.deltaTime = deltaTime * Time.timeScale;
			Time.time += Time.deltaTime;
			Input.BeginFrame();

			MonoBehaviour[] live = behaviours.ToArray();
			foreach (MonoBehaviour b in live)
				if (b.enabledNow && !b.started && !b.destroyed) { b.started = true; Messages.Send(b, "Start"); }
			Call(live, "Update");

			foreach (Coroutine co in coroutines.ToArray()) if (co.Ready) co.Advance();
			foreach (Timer t in timers.ToArray())
			{
				if (Time.time < t.time || !timers.Remove(t)) continue;
				t.action();
			}
			Call(live, "LateUpdate");
			foreach (Coroutine co in coroutines.Where(c => c.waitingFor is WaitForEndOfFrame && c.yieldFrame <= Time.frameCount).ToArray())
				if (!co.stopped && !co.done && !co.running) co.Advance();

			while (pendingDestroy.Count > 0)
			{
				Object o = pendingDestroy[0];
				pendingDestroy.RemoveAt(0);
				Object.DestroyImmediate(o);
			}
		}

		static void Call(MonoBehaviour[] live, string message)
		{
			foreach (MonoBehaviour b in live)
				if (b.enabledNow && b.started && !b.destroyed) Messages.Send(b, message);
		}

		/// <summary>OnApplicationQuit to every active behaviour.</summary>
		public static void Quit()
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (!b.destroyed && b.gameObject.activeInHierarchy) Messages.Send(b, "OnApplicationQuit");
		}
	}
}
