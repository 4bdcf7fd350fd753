// Stand-in for part of the Unity engine: MonoBehaviour (messages, coroutines, Invoke).
using System;
using System.Collections;
using System.Linq;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, enabledNow, started;

		internal override void OnActivation()
		{
			if (destroyed) return;
			if (!awoken && gameObject.activeInHierarchy)
			{
				awoken = true;
				Messages.Send(this, "Awake");
				if (destroyed) return;
			}
			bool active = gameObject.activeInHierarchy, enable = active && enabledSelf;
			if (!active) StopAllCoroutines();
			if (enable == enabledNow) return;
			enabledNow = enable;
			Messages.Send(this, enable ? "OnEnable" : "OnDisable");
		}

		internal override void DestroyNow()
		{
			if (destroyed) return;
			if (enabledNow) { enabledNow = false; Messages.Send(this, "OnDisable"); }
			if (awoken) Messages.Send(this, "OnDestroy");
			StopAllCoroutines();
			Engine.timers.RemoveAll(t => ReferenceEquals(t.owner, this));
			Engine.behaviours.Remove(this);
			base.DestroyNow();
		}

		#region Coroutines
		public Coroutine StartCoroutine(IEnumerator routine) { return StartCoroutine(routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			var routine = Messages.Invoke(this, methodName, value) as IEnumerator;
			if (routine != null) return StartCoroutine(routine, methodName);
			Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
			return null;
		}

		Coroutine StartCoroutine(IEnumerator routine, string methodName)
		{
			if (destroyed || !gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { owner = this, routine = routine, methodName = methodName };
			Engine.coroutines.Add(co);
			co.Advance();
			return co;
		}

		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine co in Engine.coroutines.Where(c => c.owner == this && c.methodName == methodName).ToArray()) co.Stop();
		}
		public void StopAllCoroutines()
		{
			foreach (Coroutine co in Engine.coroutines.Where(c => c.owner == this).ToArray()) co.Stop();
		}
		#endregion

		#region Invoke
		public void Invoke(string methodName, float time)
		{
			// A method name that is not found is skipped silently here, because Messages.Invoke
			// gives null, unlike Unity, which logs that the method couldn't be called.
			Engine.timers.Add(new Engine.Timer { owner = this, time = Time.time + time, action = () => Messages.Invoke(this, methodName, null) });
		}
		#endregion
	}
}
