// Stand-in for part of the Unity engine: Animation, AnimationState and ParticleSystem (no-ops that keep their values).
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Animation : Behaviour
	{
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

		/// <summary>The state of a clip; a clip not yet known is a blank one of length 0.</summary>
		public AnimationState this[string name]
		{
			get
			{
				if (!states.TryGetValue(name, out AnimationState s)) states[name] = s = new AnimationState();
				return s;
			}
		}
		public bool Play() { return true; }
		public void Stop() { }
	}

	public sealed class AnimationState
	{
		public float time { get; set; }
		public float speed { get; set; } = 1;
		public float length { get { return 0; } }
		/// <summary>A blank clip has length 0, so it is always at its end.</summary>
		public float normalizedTime { get { return 1; } }
	}

	public sealed class ParticleSystem : Component
	{
		public void Play() { }
		public void Stop() { }
		public void Clear() { }
	}
}
