/*
 * Holds the fixed settings and run-time flags of one in-game booster. The constructor picks a
 * localization key, sound ID, sprite name, credit cost, activation callback and optional delays
 * from the booster type. It then builds a Timer only for each delay that was set. Purchased,
 * Active and IconActive are plain flags that other code reads and writes.
 */
using UnityEngine;

public class Booster
{
	public enum BoosterType
	{
		EXTRATIME,
		DOUBLE,
		FREEWORDS,
		KEYBOARDMULT,
		SLOTMULT
	}

	public delegate bool ActivateBoosterDelegate(InGameMenu gameMenu);

	/// <summary>
	/// Each type points this at a static InGameMenu method, which receives the menu and returns a
	/// bool.
	/// </summary>
	public ActivateBoosterDelegate ActivateBooster;
	private bool purchased;
	private bool active;
	private string soundID = string.Empty;
	private string spriteName;
	private int creditsCost;
	private string description;
	private BoosterType type;
	private bool iconActive;
	/// <summary>
	/// A value of -1 means "no delay": the constructor builds a timer only when a delay is 0 or
	/// more.
	/// </summary>
	private float startDelay = -1;
	private float feedbackDelay = -1;
	private Timer timer;
	private Timer feedbackTimer;

	public Booster(BoosterType _boosterType)
	{
		type = _boosterType;

		switch (type)
		{
			case BoosterType.DOUBLE:
				description = "MENU_BOOSTER_DOUBLE";
				soundID = "BOOSTER_DOUBLE_WORD";
				spriteName = "icon_booster_doubleword";
				creditsCost = 40;
				ActivateBooster = InGameMenu.BoosterDouble;
				startDelay = Constants.BOOSTER_DOUBLEWORD_START;
				break;

			case BoosterType.EXTRATIME:
				description = "MENU_BOOSTER_EXTRATIME";
				soundID = "BOOSTER_EXTRA_TIME";
				spriteName = "icon_booster_timer";
				creditsCost = 45;
				ActivateBooster = InGameMenu.BoosterExtraTime;
				break;

			case BoosterType.KEYBOARDMULT:
				description = "MENU_BOOSTER_KEYBOARDMULT";
				soundID = "BOOSTER_DOUBLE_LETTER";
				spriteName = "icon_booster_doubleletter";
				creditsCost = 40;
				ActivateBooster = InGameMenu.BoosterKeyboardMult;
				startDelay = Constants.BOOSTER_KEYMULT_DELAY;
				feedbackDelay = Constants.BOOSTER_KEYMULT_FEEDBACKDELAY;
				break;

			case BoosterType.FREEWORDS:
				description = "MENU_BOOSTER_FREEWORDS";
				soundID = "BOOSTER_FREE_WORD";
				spriteName = "icon_booster_idea";
				creditsCost = 75;
				ActivateBooster = InGameMenu.BoosterFreeWords;
				startDelay = Constants.BOOSTER_FREEWORDS_FIRSTDELAY;
				break;

			case BoosterType.SLOTMULT:
				description = "MENU_BOOSTER_SLOTMULT";
				soundID = "BOOSTER_TRIPLE_LETTER";
				spriteName = "icon_booster_tripleletter";
				creditsCost = 30;
				ActivateBooster = InGameMenu.BoosterSlotMult;
				startDelay = Constants.BOOSTER_SLOTMULT_DELAY;
				feedbackDelay = Constants.BOOSTER_SLOTMULT_FEEDBACKDELAY;
				break;
		}

		// EXTRATIME sets neither delay, so its Timer and FeedbackTimer stay null. DOUBLE and
		// FREEWORDS set only startDelay, so they get a Timer but no FeedbackTimer.
		if (startDelay >= 0)
		{
			// Each timer starts uninitialized (Initialize(false)) and is only handed out through
			// the Timer and FeedbackTimer properties.
			timer = new Timer(startDelay, true);
			timer.Initialize(false);
		}

		if (feedbackDelay >= 0)
		{
			feedbackTimer = new Timer(feedbackDelay, true);
			feedbackTimer.Initialize(false);
		}
	}

	public bool Purchased
	{
		get { return purchased; }
		set { purchased = value; }
	}

	public bool Active
	{
		get { return active; }
		set { active = value; }
	}

	public string SoundID
	{
		get { return soundID; }
	}

	public string SpriteName
	{
		get { return spriteName; }
	}

	public int CreditsCost
	{
		get { return creditsCost; }
	}

	public string Description
	{
		get { return description; }
	}

	public BoosterType Type
	{
		get { return type; }
	}

	public bool IconActive
	{
		get { return iconActive; }
		set { iconActive = value; }
	}

	public float StartDelay
	{
		get { return startDelay; }
	}

	public float FeedbackDelay
	{
		get { return feedbackDelay; }
	}

	public Timer Timer
	{
		get { return timer; }
	}

	public Timer FeedbackTimer
	{
		get { return feedbackTimer; }
	}
}
