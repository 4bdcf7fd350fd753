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
		public bool mute { get; set; }
		public bool playOnAwake { get; set; } = true;
		public float time { get; set; }
		public bool isPlaying { get { return playing && (loop || Time.frameCount <= playFrame); } }

		public void Play() { playing = true; playFrame = Time.frameCount; }
		public void Play(ulong delay) { Play(); }
		public void PlayOneShot(AudioClip clip) { }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
		public void Stop() { playing = false; }
		public void Pause() { playing = false; }
	}
}
