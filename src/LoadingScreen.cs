using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The screen shown while MenuTransition changes menus with a LOAD transition. It shows the
/// transition object of each screen type in turn, switches the menus behind it, and is complete.
/// </summary>
public class LoadingScreen : Menu
{
	public enum ScreenTypes
	{
		DEFAULT,
		MATCH_BEGINS,
		SESSION_OPEN,
		SESSION_EQUALIZING,
		SESSION_RESULT,
		SESSION_CONTINUE
	}

	private List<ScreenTypes> screenType = new List<ScreenTypes>();
	private string loadingText = string.Empty;
	private bool complete = false;

	private Dictionary<ScreenTypes, TransitionObject> transitionObjects = new Dictionary<ScreenTypes, TransitionObject>();
	private List<TransitionObject> usedObjects = new List<TransitionObject>();

	#region Properties
	public List<ScreenTypes> ScreenType { get { return screenType; } }

	/// <summary>
	/// Localisation key of the default screen's text.
	/// </summary>
	public string LoadingText
	{
		get { return loadingText; }
		set { loadingText = value; }
	}

	public bool Complete { get { return complete; } }
	#endregion

	protected override void Initialize()
	{
		if (!initialized)
		{
			base.Initialize();

			// SESSION_CONTINUE has no screen of its own
			transitionObjects.Add(ScreenTypes.DEFAULT, content.FindChild("DEFAULT").GetComponent<DefaultTransition>());
			transitionObjects.Add(ScreenTypes.MATCH_BEGINS, content.FindChild("MATCH_BEGINS").GetComponent<MatchBeginsTransition>());
			transitionObjects.Add(ScreenTypes.SESSION_OPEN, content.FindChild("SESSION_OPEN").GetComponent<OpenTransition>());
			transitionObjects.Add(ScreenTypes.SESSION_EQUALIZING, content.FindChild("SESSION_EQUALIZING").GetComponent<EqualizingTransition>());
			transitionObjects.Add(ScreenTypes.SESSION_RESULT, content.FindChild("SESSION_RESULT").GetComponent<ResultTransition>());

			foreach (TransitionObject transitionObject in transitionObjects.Values)
			{
				transitionObject.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Each screen loads and plays in turn, then the menus are switched behind the loading screen.
	/// </summary>
	public IEnumerator Transition(Menu previousMenu, Menu currentMenu, MenuManager.DisableTypes disableType, MenuManager.EnableTypes enableType)
	{
		complete = false;

		foreach (ScreenTypes type in screenType)
		{
			if (transitionObjects.ContainsKey(type))
			{
				TransitionObject transitionObject = transitionObjects[type];

				// Only one screen is shown at a time
				foreach (TransitionObject usedObject in usedObjects)
				{
					usedObject.gameObject.SetActive(false);
				}

				transitionObject.gameObject.SetActive(true);
				transitionObject.Initialize();
				transitionObject.Enable();
				usedObjects.Add(transitionObject);

				yield return StartCoroutine(transitionObject.Load());
				yield return StartCoroutine(transitionObject.Transition());
			}
		}

		MenuManager.Instance.DisableMenu(previousMenu, disableType);
		MenuManager.Instance.EnableMenu(currentMenu, enableType);

		complete = true;
	}

	/// <summary>
	/// Resets and hides the screens that were shown.
	/// </summary>
	public void Stop()
	{
		foreach (TransitionObject usedObject in usedObjects)
		{
			usedObject.Reset();
			usedObject.gameObject.SetActive(false);
		}

		usedObjects.Clear();
		complete = false;
	}
}
