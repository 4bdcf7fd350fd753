/*
 * Holds one tutorial step parsed from a row of "letter=value" columns. It tracks whether the step
 * has finished, either because it was marked complete or because its timer ran out after Start.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutorialEvent
{
	public enum TutorialKeys {
		SESSION_TUTORIAL_HOW_TO,
		SESSION_TUTORIAL_FINISH_WORD,
		SESSION_TUTORIAL_START
	}

	public enum TutorialTypes {
		POPUP,
		OVERLAY,
		BOTH
	}

	TutorialEvent.TutorialKeys key;
	TutorialEvent.TutorialTypes type = TutorialEvent.TutorialTypes.OVERLAY;

	string line = string.Empty;
	string word = string.Empty;
	bool feedbackPopupShown = false;
	bool complete = false;
	float initTime;
	float duration;

	Booster.BoosterType boosterType;
	bool startSession = false;

	public TutorialEvent(string[] columns) {
		foreach (string data in columns) {
			// T and K are enum indexes, D is a duration in seconds, B is a booster index and W is
			// a word. S is a flag whose value is never read, and unknown letters are ignored.
			string[] casedata = data.Split('=');
			switch(casedata[0]) {
				case "T":
					type = (TutorialEvent.TutorialTypes)HandleData.StringToInt(0, casedata[1]);
					break;
				case "K":
					key = (TutorialEvent.TutorialKeys)HandleData.StringToInt(0, casedata[1]);
					// The overlay text is the localized string for the key name followed by
					// _OVERLAY.
					line = Localization.instance.Get(key.ToString()+"_OVERLAY");
					break;
				case "W":
					word = casedata[1];
					break;
				case "D" :
					duration = HandleData.StringToFloat(0f, casedata[1]);
					break;
				case "B":
					boosterType = (Booster.BoosterType)HandleData.StringToInt(0, casedata[1]);
					// The booster is added only once, taken from BoosterData.Boosters at its enum
					// index.
					if(!BoosterData.BoostersAvailableInGame.ContainsKey(boosterType)) {
						BoosterData.BoostersAvailableInGame.Add(boosterType, BoosterData.Boosters[(int) boosterType]);
					}
					break;
				case "S" :
					startSession = true;
					break;
			}
		}
	}

	#region Properties
	public TutorialEvent.TutorialTypes Type {
		get {
			return type;
		}
	}

	public TutorialEvent.TutorialKeys Key {
		get {
			return key;
		}
	}

	public string Line {
		get {
			return line;
		}
	}

	public string Word {
		get {
			return word;
		}
	}

	public bool FeedbackPopupShown {
		get {
			return feedbackPopupShown;
		}
		set {
			feedbackPopupShown = value;
		}
	}

	public bool Complete {
		get {
			// Example: Start at Time.time 12 with a duration of 3 completes at 15. A zero
			// duration, or an initTime of 0, leaves only the manual flag.
			return ((initTime > 0f && duration > 0f && Time.time - initTime >= duration) || complete);
		}
		set {
			complete = value;
		}
	}

	public Booster.BoosterType BoosterType {
		get {
			return boosterType;
		}
	}

	public bool StartSession {
		get {
			return startSession;
		}
	}
	#endregion

	public void Start() {
		initTime = Time.time;
	}

	public void Clear() {
	}
}
