/*
 * Runs a scripted tutorial as a queue of TutorialEvent steps, with the head of the list as the
 * current step. The constructor loads the per-language tutorial text and session text from
 * Resources. Initialize parses the steps and builds a Session whose Opponent is fed from the
 * session text. StartTutorial must supply the label before any step is shown. Each later
 * HandleTutorial call drops a finished head step and shows the next one until the queue is empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutorialSession
{
	string language = string.Empty;

	List<TutorialEvent> tutorialEvents = new List<TutorialEvent>();

	bool complete = false;
	int dictionary;
	UILabel tutorialLabel;
	Session session;
	TextAsset sessionData;
	TextAsset tutorialData;

	bool eventsHandled = false;
	bool startSession = false;
	bool initialized = false;

	public TutorialSession(string _language, int _dictionary) {
		language = _language;
		dictionary = _dictionary;
		sessionData = Resources.Load("Data/Tutorials/Session_"+language) as TextAsset;
		tutorialData = Resources.Load("Data/Tutorials/Tutorial_"+language) as TextAsset;
	}

	#region Properties
	public string Language {
		get {
			return language;
		}
	}

	public bool Complete {
		get {
			return complete;
		}
		set {
			complete = value;
		}
	}

	public UILabel TutorialLabel {
		get {
			return tutorialLabel;
		}
	}

	public Session Session {
		get {
			return session;
		}
	}

	public List<TutorialEvent> TutorialEvents {
		get {
			return tutorialEvents;
		}
	}

	public bool EventsHandled {
		get {
			return eventsHandled;
		}
	}

	public bool StartSession {
		get {
			return startSession;
		}
		set {
			startSession = value;
		}
	}

	public bool Initialized {
		get {
			return initialized;
		}
	}
	#endregion

	public void Initialize() {
		if(tutorialData != null && !string.IsNullOrEmpty(tutorialData.text)) {
			Initialize(tutorialData.text.Split('\n'));
		}
		session = new Session(this, dictionary);

		session.Opponent = new Opponent(session);
		session.Opponent.Profile.ID = session.OwnerID;
		session.Opponent.Profile.DisplayName = session.OwnerID;
		session.Opponent.LoadSessionData(sessionData.text.Split('\n'));
		initialized = true;
	}

	public void Initialize(string[] rows) {
		// Each row adds an event, even a blank one; a blank row gives an event with default
		// values: OVERLAY type and no duration.
		foreach(string row in rows) {
			tutorialEvents.Add(new TutorialEvent(row.Split(',')));
		}
	}

	public void StartTutorial(UILabel _tutorialLabel) {
		tutorialLabel = _tutorialLabel;
		HandleEvent();
	}

	public void HandleTutorial() {
		// Only the head is checked, so steps finish strictly in file order.
		if(tutorialEvents.Count > 0 && tutorialEvents[0].Complete) {
			tutorialEvents[0].Clear();
			tutorialEvents.RemoveAt(0);
			HandleEvent();
		}
	}

	void HandleEvent() {
		if(tutorialEvents.Count > 0) {
			// OVERLAY sets the label and starts the step's timer. BOTH sets the label without
			// starting the timer and opens a popup, as POPUP also does.
			if(tutorialEvents[0].Type == TutorialEvent.TutorialTypes.OVERLAY) {
				UpdateLabel(true);
			} else {
				if(tutorialEvents[0].Type == TutorialEvent.TutorialTypes.BOTH) {
					UpdateLabel(false);
				}
				OpenPopup();
			}
		} else {
			// Once the queue is empty, the label is cleared and EventsHandled becomes true.
			tutorialLabel.text = string.Empty;
			eventsHandled = true;
		}
	}

	void OpenPopup() {
		MenuManager.Instance.OpenPopup(tutorialEvents[0].Key.ToString()+"_TITLE", tutorialEvents[0].Key.ToString()+"_POPUP", tutorialEvents[0].StartSession ? "POPUP_BUTTON_START_TUTORIAL" : "POPUP_BUTTON_CONTINUE", session);
		MenuManager.Instance.CurrentMenu.DisableTouch();
	}

	void UpdateLabel(bool startEvent) {
		tutorialLabel.text = tutorialEvents[0].Line;
		if(!string.IsNullOrEmpty(tutorialEvents[0].Word)) {
			// The word follows a colour markup tag, so it shows in a different colour from the
			// line.
			tutorialLabel.text += " [D46000]"+tutorialEvents[0].Word;
		}

		if(startEvent) {
			tutorialEvents[0].Start();
			if(tutorialEvents[0].StartSession) {
				startSession = true;
			}
		}
	}

	/// <summary>
	/// Language and the loaded text assets are kept, so Initialize can build the tutorial again
	/// after Clear.
	/// </summary>
	public void Clear() {
		eventsHandled = false;
		startSession = false;
		tutorialEvents.Clear();
		session = null;
		initialized = false;
		tutorialLabel = null;
	}
}
