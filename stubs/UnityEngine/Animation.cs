// Stand-in for part of the Unity engine: Animation, AnimationState and ParticleSystem (no-ops that keep their values).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Animation : Behaviour, IEnumerable
	{
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		public bool isPlaying { get; private set; }
		public bool playAutomatically { get; set; } = true;
		public WrapMode wrapMode { get; set; }

		/// <summary>The state of a clip; a clip not yet known is a blank one of length 0.</summary>
		public AnimationState this[string name]
		{
			get
			{
				if (!states.TryGetValue(name, out AnimationState s)) states[name] = s = new AnimationState { name = name };
				return s;
			}
		}
		public bool Play() { isPlaying = true; return true; }
		public bool Play(string animation) { isPlaying = true; this[animation].enabled = true; return true; }
		public bool Play(PlayMode mode) { return Play(); }
		public bool Play(string animation, PlayMode mode) { return Play(animation); }
		public void CrossFade(string animation) { Play(animation); }
		public bool IsPlaying(string name) { return isPlaying && this[name].enabled; }
		public void Stop() { isPlaying = false; foreach (AnimationState s in states.Values) s.enabled = false; }
		public void Stop(string name) { this[name].enabled = false; }
		public void Rewind() { foreach (AnimationState s in states.Values) s.time = 0; }
		public void Sample() { }
		public int GetClipCount() { return states.Count; }
		public IEnumerator GetEnumerator() { return new List<AnimationState>(states.Values).GetEnumerator(); }
	}

	public sealed class AnimationState
	{
		public string name { get; set; }
		public bool enabled { get; set; }
		public float time { get; set; }
		/// <summary>A blank clip has length 0, so it is always at its end.</summary>
		public float normalizedTime { get { return 1; } set { } }
		public float speed { get; set; } = 1;
		public float weight { get; set; }
		public float length { get { return 0; } }
		public WrapMode wrapMode { get; set; }
	}

	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

	public sealed class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public bool loop { get; set; }
		public float emissionRate { get; set; }
		public bool enableEmission { get; set; } = true;
		public Color startColor { get; set; } = Color.white;
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void Pause() { isPlaying = false; }
		public void Clear() { }
		public void Emit(int count) { }
	}
}
