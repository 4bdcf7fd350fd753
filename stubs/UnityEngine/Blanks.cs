// Stand-in for part of the Unity engine: the scene's inspector links. Scenes are not written, so a serialized
// object field that is still null when a component is added gets a blank object, as if linked in the inspector.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	static class Blanks
	{
		static int depth;

		internal static void Fill(Component c)
		{
			if (depth >= 4) return;
			depth++;
			try
			{
				for (Type type = c.GetType(); type != null && type.Assembly != typeof(Object).Assembly; type = type.BaseType)
					foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly || (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) || f.GetValue(c) != null) continue;
						object blank = Blank(f.FieldType, f.Name, c);
						if (blank != null) f.SetValue(c, blank);
					}
			}
			finally { depth--; }
		}

		static object Blank(Type t, string name, Component owner)
		{
			if (t.IsArray && typeof(Object).IsAssignableFrom(t.GetElementType())) return Array.CreateInstance(t.GetElementType(), 0);
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && typeof(Object).IsAssignableFrom(t.GetGenericArguments()[0]))
				return Activator.CreateInstance(t);
			if (t != typeof(GameObject) && (!typeof(Component).IsAssignableFrom(t) || t.IsAbstract)) return null;
			Transform child = owner.transform.FindExisting(name) ?? owner.transform.AddBlank(name);
			if (t == typeof(GameObject)) return child.gameObject;
			return child.gameObject.GetComponent(t);
		}
	}
}
