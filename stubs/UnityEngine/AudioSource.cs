// Stand-in for part of the Unity engine: AudioSource (silent: a clip "plays" for one frame unless it loops).
namespace UnityEngine
{
	public sealed class AudioSource : Behaviour
	{
		bool playing;
		int playFrame;
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1;
		public float pitch { get; set; } = 1;
		public bool loop { get; set; }
		public bool isPlaying { get { return playing && (loop || Time.frameCount <= playFrame); } }

		public void Play() { playing = true; playFrame = Time.frameCount; }
		public void Stop() { playing = false; }
	}
}
