// Stand-in for part of the Unity engine: UnityEngine.Object (names, Instantiate, Destroy, the "destroyed is null" comparison).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string objectName = "";
		static int nextId;
		readonly int id = ++nextId;

		public virtual string name { get { return objectName; } set { objectName = value; } }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b) { bool an = IsNull(a), bn = IsNull(b); return an || bn ? an && bn : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object o) { return o is Object u ? this == u : o == null && IsNull(this); }
		public override int GetHashCode() { return id; }

		#region Instantiate
		public static Object Instantiate(Object original)
		{
			if (original is Component c) return Cloner.CloneTree(c.gameObject).GetComponent(c.GetType());
			// An Object that is neither a Component nor a GameObject fails this cast in this stub,
			// while Unity's Instantiate copies any Object.
			return Cloner.CloneTree((GameObject)original);
		}
		#endregion

		#region Destroy
		public static void Destroy(Object obj) { if (obj != null && !Engine.pendingDestroy.Contains(obj)) Engine.pendingDestroy.Add(obj); }
		public static void DestroyImmediate(Object obj)
		{
			if (obj is GameObject g) g.DestroyNow();
			else if (obj is Transform t) t.gameObject.DestroyNow();
			else if (obj is Component c) c.DestroyNow();
			else if (!ReferenceEquals(obj, null)) obj.destroyed = true;
		}
		/// <summary>
		/// Does nothing in this stub, while Unity keeps the object alive across scene loads.
		/// </summary>
		public static void DontDestroyOnLoad(Object target) { }
		#endregion

		#region Find
		public static Object[] FindObjectsOfType(Type type)
		{
			var found = new List<Object>();
			foreach (GameObject g in GameObject.all.ToArray())
				if (g.activeInHierarchy)
				{
					if (type.IsInstanceOfType(g)) found.Add(g);
					foreach (Component c in g.components) if (type.IsInstanceOfType(c)) found.Add(c);
				}
			return found.ToArray();
		}
		#endregion
	}

	/// <summary>The deep copy behind Instantiate.</summary>
	static class Cloner
	{
		static readonly Assembly engineAssembly = typeof(Object).Assembly;

		public static GameObject CloneTree(GameObject original)
		{
			var map = new Dictionary<Object, Object>();
			GameObject copy = CopyObjects(original, null, map);
			copy.name = original.name + "(Clone)";
			foreach (var pair in map)
				if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
			copy.RefreshActivation();
			return copy;
		}

		static GameObject CopyObjects(GameObject original, Transform parent, Dictionary<Object, Object> map)
		{
			var copy = new GameObject(original.name);
			copy.activeSelf = original.activeSelf;
			map[original] = copy;
			map[original.transform] = copy.transform;
			Transform t = copy.transform, o = original.transform;
			t.localPosition = o.localPosition; t.localRotation = o.localRotation; t.localScale = o.localScale;
			if (parent != null) { t.parentTransform = parent; parent.children.Add(t); }
			foreach (Component c in original.components)
			{
				if (c is Transform) continue;
				var nc = (Component)Activator.CreateInstance(c.GetType(), true);
				nc.gameObject = copy;
				copy.components.Add(nc);
				map[c] = nc;
				if (nc is MonoBehaviour mb) Engine.behaviours.Add(mb);
			}
			foreach (Transform child in o.children) CopyObjects(child.gameObject, t, map);
			return copy;
		}

		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			for (Type type = from.GetType(); type != typeof(Component) && type != typeof(Behaviour) && type != typeof(MonoBehaviour); type = type.BaseType)
				foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (type.Assembly != engineAssembly && !IsSerialized(f)) continue;
					f.SetValue(to, Remap(f.GetValue(from), map));
				}
			if (from is Behaviour b) ((Behaviour)to).enabledSelf = b.enabledSelf;
		}

		internal static bool IsSerialized(FieldInfo f)
		{
			if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
			if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) return false;
			Type t = f.FieldType;
			// Any struct counts as serialized here, while Unity serializes a custom struct only
			// when it is marked Serializable.
			return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsArray
				|| (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) || t.IsDefined(typeof(SerializableAttribute), false);
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o) return map.TryGetValue(o, out Object copy) ? copy : o;
			if (value is Array a)
			{
				var na = (Array)a.Clone();
				for (int i = 0; i < na.Length; i++) na.SetValue(Remap(na.GetValue(i), map), i);
				return na;
			}
			if (value is IList list && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
			{
				var nl = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list) nl.Add(Remap(item, map));
				return nl;
			}
			// An instance of a Serializable class comes back as the same reference, so the
			// original and the clone share it, while Unity's Instantiate gives the clone its own
			// copy.
			return value;
		}
	}
}
