// Stand-in for part of the Unity engine: finding and calling message methods (Awake, Update, SendMessage ...) by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	static class Messages
	{
		static readonly Dictionary<(Type, string, bool), MethodInfo> cache = new Dictionary<(Type, string, bool), MethodInfo>();

		/// <summary>The method of that name with 0 or 1 parameter (preferring 1 when a value is sent), public or not,
		/// declared in the type or a base above the engine's own classes.</summary>
		internal static MethodInfo Find(Type type, string name, bool withValue = false)
		{
			if (cache.TryGetValue((type, name, withValue), out MethodInfo found)) return found;
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition)
					.OrderBy(m => m.GetParameters().Length == (withValue ? 1 : 0) ? 0 : 1).FirstOrDefault();
			return cache[(type, name, withValue)] = found;
		}

		/// <summary>Calls the method; an exception it throws is logged, as Unity does. Returns what it returned.</summary>
		internal static object Invoke(Component target, string name, object value)
		{
			MethodInfo m = Find(target.GetType(), name, value != null);
			if (m == null) return null;
			ParameterInfo[] ps = m.GetParameters();
			object arg = value ?? (ps.Length == 1 && ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null);
			try { return m.Invoke(target, ps.Length == 0 ? null : new[] { arg }); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			catch (ArgumentException e) { Debug.LogError("Failed to call function " + name + " of class " + target.GetType().Name + ": " + e.Message); }
			return null;
		}

		/// <summary>Sends a message: a method returning IEnumerator starts as a coroutine. False when there is no such method.</summary>
		internal static bool Send(Component target, string name, object value = null)
		{
			if (Find(target.GetType(), name, value != null) == null) return false;
			if (Invoke(target, name, value) is IEnumerator routine && target is MonoBehaviour mb) mb.StartCoroutine(routine);
			return true;
		}
	}
}
