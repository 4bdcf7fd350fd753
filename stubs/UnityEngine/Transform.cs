// Stand-in for part of the Unity engine: Transform (the tree of named objects, plain stored positions).
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		/// <summary>World position: the parent's position plus the local position (no scale or rotation).</summary>
		public Vector3 position
		{
			get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
			set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
		}
		public Quaternion rotation
		{
			get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
			set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }

		/// <summary>Local point to world and back, in the same plain model (no scale or rotation).</summary>
		public Vector3 TransformPoint(Vector3 point) { return position + point; }
		public Vector3 InverseTransformPoint(Vector3 point) { return point - position; }

		#region Tree
		/// <summary>Setting the parent keeps the world position, as in Unity.</summary>
		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				if (parentTransform == value) return;
				Vector3 world = position;
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
				position = world;
				gameObject.RefreshActivation();
			}
		}
		/// <summary>The blank scene: a child index past the last child is filled with blank children ("Child0", "Child1" ...).</summary>
		public Transform GetChild(int index)
		{
			while (children.Count <= index) AddBlank("Child" + children.Count);
			return children[index];
		}
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		/// <summary>The blank scene: a missing child (or each missing level of a path "a/b") is made as a blank active object.</summary>
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/')) t = t.FindExisting(part) ?? t.AddBlank(part);
			return t;
		}
		public Transform FindChild(string name) { return Find(name); }

		internal Transform AddBlank(string name)
		{
			Transform child = new GameObject(name).transform;
			child.parent = this;
			child.localPosition = Vector3.zero;
			return child;
		}

		/// <summary>The child at that path, or null.</summary>
		internal Transform FindExisting(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				if (part.Length == 0) continue;
				t = t.children.FirstOrDefault(c => c.name == part);
				if (t == null) return null;
			}
			return t;
		}
		#endregion
	}
}
