// Stand-in for part of the Unity engine: coroutines and the things they yield.
using System;
using System.Collections;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	/// <summary>A running coroutine: the engine resumes it when what it yielded is over.</summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal bool done, stopped, running;
		internal object waitingFor;
		internal int yieldFrame;
		internal float resumeTime;
		internal Coroutine waiter;

		internal bool Ready
		{
			get
			{
				if (running || done || stopped) return false;
				switch (waitingFor)
				{
					case WWW www: return www.isDone;
					case Coroutine _: return false;
					case WaitForEndOfFrame _: return false;
					case WaitForSeconds _: return Time.frameCount > yieldFrame && Time.time >= resumeTime;
					default: return Time.frameCount > yieldFrame;
				}
			}
		}

		internal void Advance()
		{
			while (true)
			{
				bool more;
				running = true;
				try { more = routine.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); more = false; }
				finally { running = false; }
				if (stopped) return;
				if (!more) { Finish(); return; }
				waitingFor = routine.Current;
				yieldFrame = Time.frameCount;
				if (waitingFor is WaitForSeconds w) resumeTime = Time.time + w.seconds;
				if (waitingFor is Coroutine child)
				{
					if (child.done) continue;
					child.waiter = this;
				}
				return;
			}
		}

		void Finish()
		{
			done = true;
			Engine.coroutines.Remove(this);
			if (waiter != null && waiter.waitingFor == this && !waiter.stopped) waiter.Advance();
		}

		internal void Stop()
		{
			stopped = true;
			Engine.coroutines.Remove(this);
		}
	}
}
