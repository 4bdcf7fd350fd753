/*
 * Match-start loading screen that stops the intro and menu music, sets a localized title for a
 * normal or TV-show session, and loads the session behind a spinner. Load frees memory, waits for
 * any word-list processing already running, fills the word list for the session's dictionary, then
 * initializes the current session, with end-of-frame pauses between the steps. Transition hides
 * the spinner and completes. Reset shows the spinner again and starts the in-game session.
 */
using System;
using System.Collections;
using System.Diagnostics;
using UnityEngine;

public class MatchBeginsTransition : TransitionObject
{
	public enum CountTypes
	{
		DOWN,
		UP
	}
	
	[SerializeField]
	private int numberOfCounts = 3;
	[SerializeField]
	private CountTypes countType;
	[SerializeField]
	private Vector3 targetScale;
	[SerializeField]
	private float targetAlpha;
	[SerializeField]
	private GameObject countdownNumber;
	
	private UILabel[] numberObjects;
	private int index;
	
	private GameObject loadIndicator;
	
	private UILocalize title;
	
	private Vector3 baseScale = Vector3.one;
	
	public override void Enable ()
	{
		AudioManager.Instance.Stop("INTRO", false);
		AudioManager.Instance.Stop("MENU", false);
		
		string titleKey = GameManager.Instance.SessionSystem.CurrentSession.IsTvShowSession ? "MENU_LOADINGSCREEN_MATCHBEGINS_TVSHOW_TITLE" : "MENU_LOADINGSCREEN_MATCHBEGINS_TITLE";
		title.key = titleKey;
		title.Localize();
	}
	
	public override void Initialize ()
	{
		if(!initialized)
		{
			base.Initialize();
			
			loadIndicator = transform.FindChild("SPINNER").gameObject;
			title = transform.FindChild("TITLE").GetComponent<UILocalize>();
			
			// One label per count: with numberOfCounts 3 and countType DOWN the texts are 3, 2, 1,
			// and with UP they are 1, 2, 3.
			numberObjects = new UILabel[numberOfCounts];
			
			for(int i = 0; i < numberObjects.Length; i++)
			{
				numberObjects[i] = (Instantiate(countdownNumber) as GameObject).transform.FindChild("Label").GetComponent<UILabel>();
                // The root of each clone's Label is moved under this transition, centred
                // horizontally at the prefab's height, and given unit scale.
                numberObjects[i].cachedTransform.parent.parent = cachedTransform;
                numberObjects[i].cachedTransform.parent.localPosition = new Vector3(0f, countdownNumber.transform.localPosition.y, 0f);
                numberObjects[i].cachedTransform.parent.localScale = Vector3.one;
				numberObjects[i].text = countType == CountTypes.UP ? (i + 1).ToString() : (numberObjects.Length - i).ToString();
				numberObjects[i].cachedTransform.parent.name = numberObjects[i].text;
				numberObjects[i].gameObject.SetActive(false);
			}
		}
	}
	
	public override IEnumerator Load ()
	{
		GC.Collect();
		Resources.UnloadUnusedAssets();
		
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();

		// Sets word-list processing to its fastest setting before waiting for any earlier fill to
		// finish.
		WordDictionaryData.processSpeed = WordDictionaryData.ProcessSpeed.VeryFast;

		while (WordDictionaryData.isProcessingWordList)
		{
			yield return null;
		}

		yield return StartCoroutine(WordDictionaryData.FillWordList((WordDictionaryData.Dictionaries)GameManager.Instance.SessionSystem.CurrentSession.Dictionary));
		
		yield return new WaitForEndOfFrame();
		
		Stopwatch sw = new Stopwatch();
		sw.Start();
		
		WordDictionaryData.processSpeed = WordDictionaryData.ProcessSpeed.VeryFast;
		
		yield return StartCoroutine(GameManager.Instance.SessionSystem.CurrentSession.Initialize(this));
		
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		
		yield return true;
	}
	
	public override IEnumerator Transition ()
	{
		loadIndicator.SetActive(false);

		yield return StartCoroutine(BaseTransition());
	}
	
	public override void Reset ()
	{
		// This check guards the array read for the case where index has reached numberOfCounts.
		if(index < numberObjects.Length)
		{
			numberObjects[index].alpha = 0f;
			numberObjects[index].cachedTransform.parent.localScale = baseScale;
		}
		
		index = 0;
		
		loadIndicator.SetActive(true);
		
		((InGameMenu)MenuManager.Instance.MenuScripts["InGameMenu"]).StartSession();
	}
}
