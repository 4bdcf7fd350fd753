/*
 * Replays a submitted word as a row of letter tiles that grow in one by one, then shows a "+
 * score" label that flies to a given position, bursts a particle there and adds the points to the
 * current session. Initialize must run first to create the particle, find the score label and
 * build MAX_SLOTS_VISIBLE letter objects. The StartReplay coroutine sets texts, targets and
 * timing, while Update eases scales and position toward those targets each frame. Update's arrival
 * step and HandleComplete both commit pending points and then zero them, so the points are added
 * once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WordReplay : MonoBehaviour
{
	// References
	private InGameMenu inGameMenu;
	private Transform scoreTransform;
	private UILabel scoreLabel;

	// Variables
	private Transform[] letterObjects = new Transform[Constants.MAX_SLOTS_VISIBLE];
	private UILabel[] letterLabels = new UILabel[Constants.MAX_SLOTS_VISIBLE];
	private Vector3 letterObjectScale = Vector3.zero;
	private Vector3 targetLetterObjectScale = Vector3.zero;
	private float scoreScale = 0.0f;
	private float targetScale = 0.0f;
	private Transform cachedTransform;
	private bool replayActive = false;
	private string word = string.Empty;
	private int score = 0;
	/// <summary>
	/// Update's lerp factor is the time since this moment times SCORE_LERP_SPEED, so the label is
	/// pinned on target after 1 / SCORE_LERP_SPEED seconds.
	/// </summary>
	private float startTime = 0.0f;
	private Transform scoreParticle;
	private ParticleSystem scoreParticleSystem;
	private Vector3 scoreParticleOffset = new Vector3(0.0f, 0.0f, 1.0f);
	private Vector3 scoreLabelPosition = Vector3.zero;
	private Vector3 targetScoreLabelPosition = Vector3.zero;

	public void Initialize(InGameMenu _inGameMenu, Vector3 _scoreLabelPosition)
	{
		inGameMenu = _inGameMenu;
		scoreLabelPosition = _scoreLabelPosition;

		cachedTransform = transform;

		// Instantiate Score Particle
		scoreParticle = ((GameObject)Instantiate(Resources.Load("Prefabs/WordUpParticle"))).transform;
		scoreParticleSystem = scoreParticle.GetComponent<ParticleSystem>();
		scoreParticleSystem.Stop();

		scoreLabel = cachedTransform.FindChild("SCORE").GetComponent<UILabel>();
		scoreTransform = scoreLabel.transform;
		scoreScale = scoreTransform.localScale.x;

		// Load Letter Object
		GameObject letterObjectPrefab = Resources.Load("Prefabs/nGUI/Elements/INGAME_REPLAY_TILE")
			as GameObject;

		for (int i = 0; i < Constants.MAX_SLOTS_VISIBLE; i++)
		{
			// Assign Letter Object
			letterObjects[i] = (Instantiate(letterObjectPrefab) as GameObject).transform;
			letterObjectScale = Vector3.one * Constants.WORD_REPLAY_LETTER_SCALE * inGameMenu.GameObjectScalar;
			letterObjects[i].name = FormatString.FormatObjectID(i) + "_" + letterObjects[i].name;
			letterObjects[i].parent = cachedTransform;
			letterObjects[i].localScale = letterObjectScale;
			// Letter i sits at x = i × WORD_REPLAY_LETTER_OFFSET × GameObjectScalar. The parent is
			// then placed from the same scale: a scale of 0.8 puts it at (85 − 10, −65 + 10, 0) =
			// (75, −55, 0).
			letterObjects[i].localPosition = new Vector3(i * Constants.WORD_REPLAY_LETTER_OFFSET * inGameMenu.GameObjectScalar, 0.0f, -5.0f);

			// Fetch Letter Label
			letterLabels[i] = letterObjects[i].FindChild("Letter").GetComponent<UILabel>();

			// Set scale/position of the collector and score label
			this.cachedTransform.localPosition = new Vector3(85.0f - 50.0f * (1.0f - letterObjects[i].localScale.x), -65.0f + 50.0f *
				(1.0f - letterObjects[i].localScale.x), 0.0f);

			// Scale Objects to 0, as they'll be animated in
			letterObjects[i].localScale = Vector3.zero;
			scoreTransform.localScale = Vector3.zero;
		}
	}

	/// <summary>
	/// An active replay is first committed with HandleComplete(false), which keeps replayActive set
	/// while the new replay starts.
	/// </summary>
	public void ReplayWord(string _word, int _score)
	{
		// Check if the script is active and scoreparticle is playing
		if (replayActive)
			HandleComplete(false);

		// Store Word
		word = _word;
		score = _score;

		// Started by name so that StopCoroutine("StartReplay") in HandleComplete can end it.
		StartCoroutine("StartReplay");
	}

	public IEnumerator StartReplay()
	{
		// Convert word into individual letters
		List<string> letters = new List<string>();
		// The word must hold one to MAX_SLOTS_VISIBLE letters, because each letter indexes
		// letterLabels and the label is later placed from the last letter's object.
		foreach	(char letter in word)
			letters.Add(letter.ToString());

		// Reset objects
		Reset();

		// Calculate delay
		float delay = Constants.WORD_REPLAY_LETTER_DELAY > 0.0f ? Constants.WORD_REPLAY_LETTER_DELAY : Constants.WORD_REPLAY_DURATION / letters.Count;
		// The per-letter delay is WORD_REPLAY_LETTER_DELAY when that is positive; otherwise
		// WORD_REPLAY_DURATION is split evenly, so a duration of 1.0 over five letters gives 0.2 s
		// each.
		replayActive = true;

		int currentLetter = 0;
		while (currentLetter < letters.Count)
		{
			// Set letter to the end letter object
			letterLabels[currentLetter].text = letters[currentLetter];

			// Wait
			yield return new WaitForSeconds(delay);
			currentLetter++;
		}

		// Clear Particle System
		scoreParticleSystem.Clear();
		targetScale = scoreScale;
		// The label is placed 40 units right of the last letter plus half its printed width at
		// target scale. It starts at double size, so Update eases it down into a pop.
		scoreLabel.text = " + " + score;

		// Position score label in the middle of the last letter on the board
		scoreTransform.localPosition = new Vector3((letterObjects[currentLetter - 1].localPosition.x +
			((scoreLabel.font.CalculatePrintedSize(scoreLabel.text, true, scoreLabel.symbolStyle).x * targetScale) * 0.5f)) + 40.0f, 5.0f, 0.0f);

		scoreTransform.localScale =
			new Vector2(targetScale * 2.0f, targetScale * 2.0f) * inGameMenu.GameObjectScalar;

		// Wait
		yield return new WaitForSeconds(Constants.WORD_REPLAY_SCORE_STATIC);

		// Set new target scale
		targetLetterObjectScale = Vector3.zero;

		// Save submitted word
		GameManager.Instance.SessionSystem.CurrentSession.SessionData.AddLastPlayedWord(word, score, false);
		word = string.Empty;

		// Check if any score is left to count
		if (score > 0)
		{
			// A positive score starts the flight toward scoreLabelPosition, while a zero score
			// only shrinks the label away. The flight needs a non-zero scoreLabelPosition, because
			// zero means no target.
			startTime = Time.time;
			targetScoreLabelPosition = scoreLabelPosition;
		}
		else
			targetScale = 0.0f;

		// Whatever is still pending after this wait is committed by HandleComplete(true), which
		// also ends the replay.
		yield return new WaitForSeconds(Constants.WORD_REPLAY_VISIBLE_DURATION);

		// Complete Execution of Replay
		HandleComplete(true);
	}
	
	void Update()
	{
		if (replayActive)
		{
			// Animate letters
			for (int i = 0; i < Constants.MAX_SLOTS_VISIBLE; i++)
			{
				// A lerp factor of deltaTime × 15 closes a quarter of the remaining gap per frame
				// at 60 fps.
				if (!string.IsNullOrEmpty(letterLabels[i].text))
					letterObjects[i].localScale = Vector2.Lerp(letterObjects[i].localScale, targetLetterObjectScale, Time.deltaTime * 15.0f);
			}

			// Animate score
			if (!string.IsNullOrEmpty(scoreLabel.text))
			{
				scoreTransform.localScale = Vector2.Lerp(scoreTransform.localScale, new Vector2(targetScale, targetScale) *
					inGameMenu.GameObjectScalar, Time.deltaTime * 15.0f);

				// Check if a target has been set
				if (targetScoreLabelPosition != Vector3.zero)
				{
					// Slowly base score label towards target
					scoreTransform.position = Vector2.Lerp(scoreTransform.position, targetScoreLabelPosition, (Time.time - startTime) * Constants.SCORE_LERP_SPEED);

					// Check if the distance has become smaller
					if (Vector2.Distance(scoreTransform.position, targetScoreLabelPosition) < 0.005f)
					{
						// Arrival means being within 0.005 in x and y, since Vector2.Distance
						// ignores z.
						scoreParticle.position = targetScoreLabelPosition - scoreParticleOffset;
						scoreParticleSystem.Play();

						scoreTransform.localPosition = Vector3.zero;
						targetScoreLabelPosition = Vector3.zero;
						scoreTransform.localScale = Vector3.zero;
						scoreLabel.text = string.Empty;

						// Update Score
						if (score != 0)
						{
							GameManager.Instance.SessionSystem.CurrentSession.SessionData.Score += score;
							((InGameMenu)(MenuManager.Instance.MenuScripts["InGameMenu"])).UpdateScoreStepSize(true);
							// Zeroed after adding so HandleComplete cannot add the same points
							// twice.
							score = 0;
						}
					}
				}
			}
		}
	}

	public void HandleComplete(bool disable)
	{
		if (replayActive)
		{
			// Save word if it's there
			if (!string.IsNullOrEmpty(word))
			{
				// Saves the word only when StartReplay was stopped before its own save.
				GameManager.Instance.SessionSystem.CurrentSession.SessionData.AddLastPlayedWord(word, score, false);
				word = string.Empty;
			}

			if (score != 0)
			{
				GameManager.Instance.SessionSystem.CurrentSession.SessionData.Score += score;
				((InGameMenu)(MenuManager.Instance.MenuScripts["InGameMenu"])).UpdateScoreStepSize(true);
				score = 0;
			}

			// With disable false, replayActive stays set for the replay that ReplayWord is about
			// to start; the running coroutine is stopped either way.
			Reset();

			// Disable the script
			if (disable)
				replayActive = false;
			
			// Stop Execution
			StopCoroutine("StartReplay");
		}
	}

	private void Reset()
	{
		// Restores the full letter scale as the target, undoing the zero target that StartReplay
		// sets to shrink letters away.
		targetLetterObjectScale = letterObjectScale;

		for (int i = 0; i < Constants.MAX_SLOTS_VISIBLE; i++)
		{
			letterObjects[i].localScale = Vector3.zero;
			letterLabels[i].text = string.Empty;
		}

		targetScoreLabelPosition = Vector3.zero;
		scoreTransform.localScale = Vector3.zero;
		scoreLabel.text = string.Empty;
	}
}
