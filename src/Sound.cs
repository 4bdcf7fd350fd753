/*
 * Describes one playable sound: its volume, pitch, loop flag and category, plus the clip loaded
 * from Resources. Volume reads 0 while its category is disabled in Options: an effect at 0.8 reads
 * 0 when SoundEnabled is false, and music reads 0 when MusicEnabled is false. OriginalVolume keeps
 * the constructor's value even after Volume is set.
 */
using UnityEngine;

public class Sound {
	private float originalVolume = 1;
	public float OriginalVolume {
		get { return originalVolume; }
	}
	private float volume = 1;
	public float Volume {
		get { return isSoundEffect && !Options.SoundEnabled || !isSoundEffect && !Options.MusicEnabled ? 0 : volume; }
		set { volume = value; }
	}
	private float pitch = 1;
	public float Pitch {
		get { return pitch; }
	}

	private bool loop = false;
	public bool Loop {
		get { return loop; }
	}

	private bool isSoundEffect = true;
	public bool IsSoundEffect {
		get { return isSoundEffect; }
	}

	private AudioClip clip;
	public AudioClip Clip {
		get { return clip; }
	}

	public Sound(float _volume, float _pitch, bool _loop, bool _isSoundEffect, string _clipFilePath) {
		originalVolume = _volume;
		volume = _volume;
		pitch = _pitch;
		loop = _loop;
		isSoundEffect = _isSoundEffect;

		// The path is relative to a Resources folder and has no extension. On failure the error is
		// logged and Clip stays null.
		clip = Resources.Load(_clipFilePath) as AudioClip;
		if(clip == null)
			Debug.LogError("Could not load sound: "+_clipFilePath);
	}
}
