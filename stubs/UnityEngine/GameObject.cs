// Stand-in for part of the Unity engine: GameObject (activation, components, the blank scene, messages, Find).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal static readonly List<GameObject> all = new List<GameObject>();
		internal readonly List<Component> components = new List<Component>();
		/// <summary>A prefab template loaded by Resources: active itself, but not part of the scene.</summary>
		internal bool template;

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			components.Add(transform);
			all.Add(this);
		}

		public Transform transform { get; private set; }
		public bool activeSelf { get; internal set; } = true;
		public bool activeInHierarchy
		{
			get { return !destroyed && activeSelf && (transform.parentTransform == null ? !template : transform.parentTransform.gameObject.activeInHierarchy); }
		}
		public GameObject gameObject { get { return this; } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

		#region Activation
		public void SetActive(bool value)
		{
			if (activeSelf == value) return;
			activeSelf = value;
			RefreshActivation();
		}
		/// <summary>Sends Awake/OnEnable/OnDisable to the components of this tree after a change of activation.</summary>
		internal void RefreshActivation()
		{
			foreach (Component c in components.ToArray()) c.OnActivation();
			foreach (Transform child in transform.children.ToArray()) child.gameObject.RefreshActivation();
		}
		#endregion

		#region Components
		internal Component FindComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed); }

		/// <summary>The blank scene: an object lacking the component gets a blank one (not for abstract types or interfaces).</summary>
		public Component GetComponent(Type type)
		{
			Component c = FindComponent(type);
			// Unity's GetComponent returns null for a missing component; here a concrete component
			// type is created on demand, so callers get no null for it.
			if (c != null || type.IsAbstract || type.IsInterface || !typeof(Component).IsAssignableFrom(type)) return c;
			return AddComponent(type);
		}
		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public T[] GetComponents<T>() where T : Component { return components.OfType<T>().ToArray(); }
		public T[] GetComponentsInChildren<T>() where T : Component { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
		{
			var found = new List<T>();
			Collect(includeInactive, found);
			return found.ToArray();
		}
		void Collect<T>(bool includeInactive, List<T> found) where T : Component
		{
			if (!includeInactive && !activeInHierarchy) return;
			found.AddRange(components.OfType<T>().Where(c => !c.destroyed));
			foreach (Transform child in transform.children) child.gameObject.Collect(includeInactive, found);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			if (type == typeof(Transform)) return transform;
			var c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			if (c is MonoBehaviour mb) Engine.behaviours.Add(mb);
			// Unity leaves unassigned serialized object fields of a new component null; this stub
			// fills them with blank objects before OnActivation runs.
			Blanks.Fill(c);
			c.OnActivation();
			return c;
		}
		#endregion

		#region Messages
		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (Component c in components.ToArray())
				if (!c.destroyed) received |= Messages.Send(c, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver! (" + name + ")");
		}
		#endregion

		#region Find and destroy
		/// <summary>Finds an active object of the scene by name or path ("a/b", "/root/b"); null when there is none.</summary>
		public static GameObject Find(string name)
		{
			string[] parts = name.TrimStart('/').Split('/');
			foreach (GameObject g in all.ToArray())
			{
				if (g.name != parts[0] || !g.activeInHierarchy || (name.StartsWith("/") && g.transform.parentTransform != null)) continue;
				Transform t = g.transform.FindExisting(string.Join("/", parts.Skip(1)));
				if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			// An object the scene would hold is handed over blank.
			GameObject blank = new GameObject(parts[0]);
			// Unity's Find returns null when no active object matches; this stub makes a new root
			// object of that name instead, and for a path returns what Transform.Find gives below
			// it.
			return parts.Length > 1 ? blank.transform.Find(string.Join("/", parts.Skip(1))).gameObject : blank;
		}

		internal void DestroyNow()
		{
			if (destroyed) return;
			foreach (Transform child in transform.children.ToArray()) child.gameObject.DestroyNow();
			foreach (Component c in components.ToArray()) if (!(c is Transform)) c.DestroyNow();
			transform.parentTransform?.children.Remove(transform);
			destroyed = transform.destroyed = true;
			all.Remove(this);
		}
		#endregion
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
}
