/*
 * Wraps one AudioSource that plays a Sound, ramps its volume in or out through a coroutine, and
 * can play a queue of sound ids one after another. Initialize must run first, because every other
 * member reads the source it creates. Each frame, Update checks whether the source has stopped. If
 * so, it clears the finished sound and plays the head of the queue, looked up in AudioManager's
 * Sounds table. Play, the fade methods and a fading Stop each stop running coroutines first, so
 * only one fade runs at a time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AudioObject : MonoBehaviour {
	public enum FadeTypes {
		NONE,
		FADE_IN,
		FADE_OUT
	}

	private Sound sound;
	private AudioSource source;

	private string id = string.Empty;
	public string ID {
		get { return id; }
	}


	/// <summary>
	/// Pending sound ids, played front to back by Update, each once the previous one stops.
	/// </summary>
	private List<string> queue = new List<string>();
	/// <summary>
	/// Applies to every sound started from the queue.
	/// </summary>
	private bool queueFadeIn = false;

	public void Initialize() {
		source = gameObject.AddComponent<AudioSource>();
	}


	private void Update() {
		// If the queue has sounds and the source has stopped playing - Play next sound in queue
		if(!IsPlaying) {
			// Remove old sound
			if(sound != null)
				Clear();

			// Play next sound
			if(queue.Count > 0) {
				// An id missing from Sounds is still removed below, so unknown entries are skipped
				// instead of stalling the queue.
				if(AudioManager.Instance.Sounds.ContainsKey(queue[0]))
					Play(queue[0], AudioManager.Instance.Sounds[queue[0]], queueFadeIn);
				queue.RemoveAt(0);
			}
		}
	}

	public Sound Sound {
		get { return sound; }
	}

	public AudioSource Source {
		get { return source; }
	}

	/// <summary>
	/// True when no sound is assigned or the source is not playing, as after a non-looping clip
	/// ends but before Update clears it.
	/// </summary>
	public bool Free {
		get { return sound == null || !source.isPlaying; }
	}


	public bool IsPlaying {
		get { return source.isPlaying; }
	}

	/// <summary>
	/// A pitch of 0 or below falls back to the sound's own pitch, so Play(id, s, false) uses
	/// s.Pitch and Play(id, s, false, 1.2f) uses 1.2.
	/// </summary>
	public void Play(string _id, Sound _sound, bool _fadeIn, float pitch = 0) {
		// Stops a fade left over from an earlier sound from changing the new sound's volume.
		StopAllCoroutines();
		id = _id;
		sound = _sound;

		source.name = id;
		source.volume = sound.Volume;
		source.pitch = pitch > 0 ? pitch : sound.Pitch;
		source.loop = sound.Loop;
		source.clip = sound.Clip;

		if(_fadeIn)
			StartCoroutine(Fade(FadeTypes.FADE_IN));
		else
			source.Play();
	}

	/// <summary>
	/// Replaces any pending queue. Nothing starts here: Update plays the first entry once the
	/// source is idle.
	/// </summary>
	public void PlayQueue(string[] _queue, bool _fadeIn) {
		queue.Clear();
		queue.AddRange(_queue);
		queueFadeIn = _fadeIn;
	}

	public void FadeIn(float start, float end) {
		StopAllCoroutines();
		StartCoroutine(Fade(FadeTypes.FADE_IN, start, end));
	}

	public void FadeOut(float start, float end) {
		StopAllCoroutines();
		StartCoroutine(Fade(FadeTypes.FADE_OUT, start, end));
	}

    const float fadeTime = 0.4f;
	/// <summary>
	/// A start or end of 0 or below picks the defaults: a fade-in goes from 0 to sound.Volume, a
	/// fade-out from the current volume to 0. With an end of 1, step is 2.5 per second, so the Lerp
	/// parameter reaches 1 after about 0.4 s.
	/// </summary>
	public IEnumerator Fade(FadeTypes fadeType, float _start = 0, float _end = 0) {
		// A sound whose Volume reads 0, because its category is disabled in Options, is not faded
		// at all.
		if(fadeType == FadeTypes.NONE || sound == null || sound != null && sound.Volume == 0)
			yield break;

		float start = _start > 0 ? _start : fadeType == FadeTypes.FADE_IN ? 0 : source.volume;
		float end = _end > 0 ? _end : fadeType == FadeTypes.FADE_IN ? sound.Volume : 0;
		float step = (fadeType == FadeTypes.FADE_IN ? end : start) / fadeTime;
		float fade = 0;

		// A fade-in on an idle source starts playback at volume 0, so the ramp is heard from
		// silence.
		if(fadeType == FadeTypes.FADE_IN && !source.isPlaying) {
			source.Play();
			source.volume = 0;
		}
		if(sound.Volume > 0)
			while(fadeType == FadeTypes.FADE_IN ? source.volume < end : source.volume > end) {
				float lerpStep = step * Time.deltaTime;
				fade += lerpStep;
				source.volume = Mathf.Lerp(start, end, fade);
				yield return new WaitForSeconds(lerpStep);
			}
		// Snapping to end removes any overshoot left by the last Lerp step.
		source.volume = end;

		// Stop playback and clear queued sounds if done fading out
		if(fadeType == FadeTypes.FADE_OUT && end == 0) {
			queue.Clear();
			Stop(false);
		}
	}

	public void Stop(bool _fadeOut) {
		if(_fadeOut) {
			StopAllCoroutines();
			StartCoroutine(Fade(FadeTypes.FADE_OUT));
		}
		else {
			// Clearing the clip, id and queue together keeps Update from starting another sound.
			source.Stop();
			Clear();
			queue.Clear();
		}
	}

#region MUTE/UNMUTE
	public void Mute() {
		source.volume = 0;
	}

	/// <summary>
	/// Needs a current sound. Volume reads 0 while that sound's category is disabled.
	/// </summary>
	public void Unmute() {
		source.volume = sound.Volume;
	}

	/// <summary>
	/// sound.Volume already reflects the Options flags, so this either mutes or restores, depending
	/// on whether the category is enabled.
	/// </summary>
	public void MuteUnmute() {
		source.volume = sound.Volume;
	}
#endregion

	/// <summary>
	/// Leaves the source's play state untouched; only the clip and identity are dropped.
	/// </summary>
	public void Clear() {
		id = string.Empty;
		sound = null;
		source.clip = null;
	}
}
