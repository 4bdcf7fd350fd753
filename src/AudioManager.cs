/*
 * Keeps a pool of eleven AudioObject components under one "AudioObjects" parent and a table of
 * Sound definitions keyed by string id. Initialize sets the static Instance, builds the pool and
 * then fills the table. Play and PlayQueue hand work to the first pooled object whose Free flag is
 * set. The other methods scan the pool by ID or act on every playing object.
 */
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : MonoBehaviour
{
	/// <summary>
	/// Set only by Initialize, so Instance returns null until Initialize runs.
	/// </summary>
	private static AudioManager instance = null;
	public static AudioManager Instance
	{
		get { return instance; }
	}

	// Variables
	public Dictionary<string, Sound> Sounds { get { return sounds; } }

	private Dictionary<string, Sound> sounds = new Dictionary<string, Sound>();
	/// <summary>
	/// Caps playback at eleven objects at once: when all are busy, Play and PlayQueue log a message
	/// and play nothing.
	/// </summary>
	private const int MAX_AUDIO_OBJECTS = 11;
	private AudioObject freeAudioObject;
	private List<AudioObject> audioObjects = new List<AudioObject>();

	public void Initialize()
	{
		instance = this;

		// Create necessary objects
		CreateObjects();

		// Load Sounds
		LoadSounds();
	}

	public void CreateObjects()
	{
		// A second call adds another parent and eleven more objects to the same list.
		Transform audioObjectFolder = new GameObject("AudioObjects").transform;	

		for (int i = 0; i < MAX_AUDIO_OBJECTS; i++)
		{
			// Create game object
			AudioObject audioObject = new GameObject("Audio Source #" + i).AddComponent<AudioObject>();
			audioObject.Initialize();
			audioObject.transform.parent = audioObjectFolder;
			audioObjects.Add(audioObject);
		}
	}

	/// <summary>
	/// Dictionary.Add throws on an existing key, so calling this twice on one manager throws at the
	/// first entry.
	/// </summary>
	public void LoadSounds()
	{
		// Add Music
		sounds.Add("INTRO", new Sound(1.0f, 1.0f, false, false, "Audio/Music/Intro"));
		sounds.Add("GAME_ENDS_SOON", new Sound(1.0f, 1.0f, false, false, "Audio/Music/GameEndsSoon"));
		sounds.Add("MENU", new Sound(1.0f, 1.0f, true, false, "Audio/Music/Menu"));

		// SFX
		// Booster Used
		sounds.Add("BOOSTER_DOUBLE_LETTER", new Sound(1.0f, 1.0f, false, true, "Audio/SFX/BoosterDoubleLetter"));
		sounds.Add("BOOSTER_TRIPLE_LETTER", new Sound(1.0f, 1.0f, false, true, "Audio/SFX/BoosterTripleLetter"));
		sounds.Add("BOOSTER_DOUBLE_WORD", new Sound(1.0f, 1.0f, false, true, "Audio/SFX/BoosterDoubleWord"));
		sounds.Add("BOOSTER_FREE_WORD", new Sound(1.0f, 1.0f, false, true, "Audio/SFX/BoosterFreeWord"));
		sounds.Add("BOOSTER_EXTRA_TIME", new Sound(1.0f, 1.0f, false, true, "Audio/SFX/BoosterExtraTime"));
		sounds.Add("CROSS_OUT_WORD", new Sound(1.0f, 1.0f, false, true, "Audio/SFX/Crossout"));
		sounds.Add("BUY_CREDITS", new Sound(1.0f, 1.0f, false, true, "Audio/SFX/BuyCredits"));

		// Game Session
		sounds.Add("PLACE_TILE", new Sound(0.7f, 1.0f, false, true, "Audio/SFX/PlaceTile"));
		sounds.Add("PICK_UP_TILE", new Sound(0.7f, 1.0f, false, true, "Audio/SFX/PickUpTile"));
		
		// Session Done
		sounds.Add("SESSION_WON", new Sound(1.0f, 1.0f, false, true, "Audio/SFX/SessionWon"));
		sounds.Add("SESSION_DRAW", new Sound(1.0f, 1.0f, false, true, "Audio/SFX/SessionDraw"));
		sounds.Add("SESSION_LOST", new Sound(1.0f, 1.0f, false, true, "Audio/SFX/SessionLost"));

		// Result Screen
		sounds.Add("SUBMIT_WORD", new Sound(1.0f, 1.0f, false, true, "Audio/SFX/SubmitWord"));
		sounds.Add("CANCEL_WORD", new Sound(1.0f, 1.0f, false, true, "Audio/SFX/CancelWord"));
		sounds.Add("POINTS_COUNT_SINGLE", new Sound(0.7f, 1.0f, false, true, "Audio/SFX/PointsCountSingle"));
		sounds.Add("POINTS_COUNT_LOOP", new Sound(0.7f, 1.0f, true, true, "Audio/SFX/PointsCountLoop"));
	}

	/// <summary>
	/// Nothing plays, and a message is logged, when no object is free or when id is not a key in
	/// the table.
	/// </summary>
	public void Play(string id, bool fadeIn = false, float pitch = 0.0f)
	{
		freeAudioObject = FindFreeAudioObject();
		if (freeAudioObject != null && sounds.ContainsKey(id))
			freeAudioObject.Play(id, sounds[id], fadeIn, pitch);
		else
			Debug.Log("Could not find a free audio source for sound id: " + id);
	}

	/// <summary>
	/// The queue's ids are not checked against the table here; the whole array goes to one pooled
	/// object.
	/// </summary>
	public void PlayQueue(string[] queue, bool fadeIn = false)
	{
		freeAudioObject = FindFreeAudioObject();
		if (freeAudioObject != null)
			freeAudioObject.PlayQueue(queue, fadeIn);
		else
			Debug.Log("Could not find a free audio source");
	}

	/// <summary>
	/// Stops every playing object with this ID, so a sound started several times is stopped on all
	/// of its objects.
	/// </summary>
	public void Stop(string id, bool fadeOut)
	{
		foreach (AudioObject audioObject in audioObjects)
		{
			if (audioObject.IsPlaying && audioObject.ID == id)
				audioObject.Stop(fadeOut);
		}
	}

	/// <summary>
	/// Mute, Unmute and MuteUnmute skip objects that are not playing at the time of the call.
	/// </summary>
	public void Mute()
	{
		foreach (AudioObject audioObject in audioObjects)
		{
			if (audioObject.IsPlaying)
				audioObject.Mute();
		}
	}

	public void Unmute()
	{
		foreach (AudioObject audioObject in audioObjects)
		{
			if (audioObject.IsPlaying)
				audioObject.Unmute();
		}
	}

	public void MuteUnmute()
	{
		foreach (AudioObject audioObject in audioObjects)
		{
			if (audioObject.IsPlaying)
				audioObject.MuteUnmute();
		}
	}

	/// <summary>
	/// Returns the first match in creation order, whether or not that object is playing, and null
	/// when none matches.
	/// </summary>
	public AudioObject GetAudioObject(string id)
	{
		foreach (AudioObject audioObject in audioObjects)
		{
			if (audioObject.ID == id)
				return audioObject;
		}

		return null;
	}

	public AudioSource GetAudioSource(string id)
	{
		foreach (AudioObject audioObject in audioObjects)
		{
			if (audioObject.ID == id)
				return audioObject.Source;
		}

		return null;
	}

	/// <summary>
	/// Returns true once any pooled object carries this ID; that object's IsPlaying flag is not
	/// checked.
	/// </summary>
	public bool IsPlaying(string id)
	{
		foreach (AudioObject audioObject in audioObjects)
		{
			if (audioObject.ID == id)
				return true;
		}

		return false;
	}

	/// <summary>
	/// Scans in creation order, so lower-numbered objects are reused first; returns null when none
	/// is free.
	/// </summary>
	public AudioObject FindFreeAudioObject()
	{
		foreach (AudioObject audioObject in audioObjects)
		{
			if (audioObject.Free)
				return audioObject;
		}

		return null;
	}
}
