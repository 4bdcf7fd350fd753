/*
 * Runs the in-game word-building screen: it lays out an on-screen keyboard and a row of slot
 * tiles, lets the player drag or type letter tiles into the slots, and submits the assembled word
 * to the current session. Enable prepares a round by refreshing the keyboard, resetting slots,
 * placing the two locked tiles, filling labels, building the free-word pool, resetting boosters
 * and centring the meter. Update then runs each frame: it advances the session, ticks booster
 * timers, eases the meter, flashes the timer near the end of the round, and routes input through
 * HandleSlots and HandleKeyboard. Slots are pooled between activeSlots (the visible row) and
 * inactiveSlots (spares), and slotsVisible must be kept equal to the visible count because
 * GetSlotPosition centres the row from it. The static Booster functions take the menu as an
 * argument and change its fields directly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class InGameMenu : Menu
{
	/// <summary>
	/// Set when the "word bar full" animation on tileHolder starts, so it is not restarted every
	/// frame; cleared once that clip's normalized time reaches 1 while the tile is outside the slot
	/// area or released.
	/// </summary>
	private bool slotsFullAnimationActive;
		
	/// <summary>
	/// Reference-space width and height in pixels, set by UpdateScreen; the height is always 1920,
	/// and keyboard and slot positions are fractions of these sizes.
	/// </summary>
	private float screenWidthPx;

	private float screenHeightPx;

	/// <summary>
	/// Key size in reference pixels, already multiplied by gameObjectScalar on narrow screens.
	/// </summary>
	private float keyWidthPx;

	private float keyHeightPx;

	/// <summary>
	/// Scale applied to tiles, keys, word labels and the back button; it is 1 on screens of 2:3 or
	/// wider and screenWidthPx / 1280 on narrower ones.
	/// </summary>
	private float gameObjectScalar;

	/// <summary>
	/// Rectangle in Unity screen pixels (origin at the bottom left), compared against
	/// Input.mousePosition; it covers the band from 45% to 75% of the screen height across the full
	/// width.
	/// </summary>
	private Rect slotsRect;
		
	/// <summary>
	/// Visible slots in left-to-right order; a slot's position in this list is the index that
	/// GetSlotPosition and the cursor use.
	/// </summary>
	private List<SlotTile> activeSlots = new List<SlotTile>();

	/// <summary>
	/// Pool of hidden slot objects; InsertSlot takes from its front and RemoveSlot returns slots to
	/// its end, and the two lists together hold MAX_SLOTS_VISIBLE slots.
	/// </summary>
	private List<SlotTile> inactiveSlots = new List<SlotTile>();

	/// <summary>
	/// The two tiles built from the session's LockedLetters; each tile's LockIndex is its position
	/// here, and IsValidLockTileMove reads its neighbours' slots so the locked tiles keep their
	/// order.
	/// </summary>
	private List<GameTile> lockedTiles = new List<GameTile>();

	private int slotsVisible = Constants.MIN_SLOTS_VISIBLE;

	/// <summary>
	/// Preview tile shown in or between slots while a tile is dragged over the slot area; it is
	/// hidden whenever nothing is being dragged there.
	/// </summary>
	private GhostTile ghostTile;

	/// <summary>
	/// Tile held right now, either spawned from a key or lifted from a slot; null when nothing is
	/// held, and ResetTiles clears it after every release.
	/// </summary>
	private GameTile currentTile;

	private List<KeyboardTile> keyboardTiles = new List<KeyboardTile>();

	private KeyboardTile keyMultKeyboardTile;

	/// <summary>
	/// Key the held tile was spawned from; null when the tile was lifted out of a slot, which
	/// routes the release through the drag path.
	/// </summary>
	private KeyboardTile currentKeyboardTile;

	/// <summary>
	/// Keyboard layout type used by the last InitKeyboard call; UpdateKeyboard compares it with
	/// Options.KeyboardType to decide whether to move the keys.
	/// </summary>
	private KeyboardData.KeyboardTypes previousKeyboardType;

	/// <summary>
	/// Cursor for typed letters and Back: typed tiles go at or after this slot, and -1 means insert
	/// before the first slot.
	/// </summary>
	private int lastAssignedSlotIndex = -1;

	/// <summary>
	/// The extra-time booster fires once per round; the feedback flag makes its sound play once
	/// during the half second before it fires.
	/// </summary>
	private bool extraTimeBoosterUsed;

	private bool extraTimeBoosterFeedback;

	private bool nextWordDouble;

	/// <summary>
	/// Count of free words placed this round, checked against BOOSTER_FREEWORDS_MAX in
	/// UpdateBoosters.
	/// </summary>
	private int freeWordsGiven;

	/// <summary>
	/// Built over the same activeSlots list object, so it sees every insert and removal without
	/// being rebuilt.
	/// </summary>
	private WordField wordField;

	private WordReplay wordReplay;

	/// <summary>
	/// Label lists of fixed length NUM_WORDS_VISIBLE; entry 0 is the most recent word, and
	/// AddLastPlayedWord recycles the oldest label.
	/// </summary>
	private List<InGameWord> playerLastWords = new List<InGameWord>();

	private List<InGameWord> opponentLastWords = new List<InGameWord>();

	private Transform meterNeedle;

	private UIFilledSprite meterCoverage;

	private UIFilledSprite meterCoverageWhite;

	/// <summary>
	/// meterPercentage is the player's share of the combined score (0 to 1); the target fields are
	/// what UpdateMeterCoverage eases the needle and the two fill sprites toward each frame.
	/// </summary>
	private float meterPercentage;

	private float meterNeedleTargetPercentage;

	private float meterCoverageTargetFill;

	private float meterCoverageWhiteTargetFill;

	/// <summary>
	/// Switches the timer flash on and off; FlashMeter changes its Limit between the on and off
	/// phase lengths.
	/// </summary>
	private Timer meterFlashTimer = new Timer(1f, true);

	/// <summary>
	/// Makes the "game ends soon" sound play once per round; Clear resets it.
	/// </summary>
	private bool gameEndsSoon;

	private UISprite[] playerBoosterIndicators = new UISprite[Constants.MAX_BOOSTERS];

	private UISprite[] opponentBoosterIndicators = new UISprite[Constants.MAX_BOOSTERS];

	/// <summary>
	/// Index into activeSlots of the slot-multiplier slot, or -1 when none is active.
	/// </summary>
	private int slotMultSlotIndex = -1;

	private string extraTimeBoosterText = string.Empty;

	private List<string> possibleFreeWords = new List<string>();

	/// <summary>
	/// Scores shown on the labels, which count up toward the session scores by the step sizes each
	/// frame so points appear to tick upward.
	/// </summary>
	private int playerVisibleScore;

	private int playerScoreStepSize = 1;

	private int opponentVisibleScore;

	private int opponentScoreStepSize = 1;

	private GameObject gameTilePrefab;

	private GameObject keyboardTilePrefab;

	private GameObject slotTilePrefab;

	private GameObject ghostTilePrefab;

	private Transform anchorCenter;

	private Transform anchorBottom;

	private Transform anchorTop;

	private UISprite submitButtonSprite;

	private UILabel playerNameLabel;

	private UILabel opponentNameLabel;

	private UILabel playerScoreLabel;

	private UILabel opponentScoreLabel;

	private UITexture playerImage;

	private UITexture opponentImage;

	private Transform opponentImageBackground;

	private UILabel roundTimerLabel;

	private UILabel tutorialLabel;

	private Transform opponentLetterCount;

	private float letterWidth;

	private Vector3 letterIndicatorSize;

	private GameObject splashParticles;

	private Transform backButton;

	private Transform doubleWordFrame;

	private Transform doubleWordTab;

	private UISlicedSprite freeWordsFrame;

	private UISlicedSprite freeWordsFrameSmall;

	private Transform timerFlash;

	private Transform tileHolder;

	private UIWidget opponentScoreTvShowBar;

	private UIWidget opponentTvShowImage;
		
	private Camera uiCamera;

	#region Public getters

	/// <summary>
	/// Returns the live list, so callers see later inserts and removals.
	/// </summary>
	public List<SlotTile> ActiveSlots
	{
		get { return activeSlots; }
	}

	public GhostTile GhostTile
	{
		get { return ghostTile; }
	}

	public GameTile CurrentTile
	{
		get { return currentTile; }
	}

	public int LastAssignedSlotIndex
	{
		get { return lastAssignedSlotIndex; }
	}

	public WordReplay WordReplay
	{
		get { return wordReplay; }
	}

	public float GameObjectScalar
	{
		get { return gameObjectScalar; }
	}
		

	public KeyboardTile KeyMultKeyboardTile
	{
		get { return keyMultKeyboardTile; }
	}

	public int SlotMultSlotIndex
	{
		get { return slotMultSlotIndex; }
	}

	#endregion

	/// <summary>
	/// One-time setup runs under the initialized guard, and its order matters: AssignObjects finds
	/// the objects that UpdateScreen rescales, UpdateScreen sets the sizes and scalar that the
	/// keyboard and slots are laid out with, and InitPrefabs loads the prefabs that the three Init
	/// calls instantiate.
	/// </summary>
	protected override void Initialize()
	{
		if (!initialized)
		{
			AssignObjects();

			UpdateScreen();

			meterFlashTimer.Initialize(false);

			extraTimeBoosterText = "+" + Constants.BOOSTER_EXTRATIME;
			// Scaled only inside the guard, so re-enabling the menu does not compound the scale.
			tutorialLabel.cachedTransform.localScale *= gameObjectScalar;

			wordReplay.Initialize(this, playerScoreLabel.cachedTransform.position);

			InitPrefabs();

			InitKeyboard(false);

			InitSlots();

			InitGhostTile();

			initialized = true;
		}

		// Runs on every enable: the opponent's letter-count bar is shown only in equalizing
		// rounds.
		opponentLetterCount.gameObject.SetActive(GameManager.Instance.SessionSystem.CurrentSession.EqualizingRound);
	}

	/// <summary>
	/// Looks up children by fixed names; Unity's FindChild returns null for a missing name, so a
	/// renamed child makes the chained call fail with a null reference.
	/// </summary>
	private void AssignObjects()
	{
		// Example: on a 1080×1920 screen the rectangle spans y from 864 to 1440 pixels.
		slotsRect = new Rect(0f, Screen.height * 0.45f, Screen.width, Screen.height * 0.30f);

		anchorCenter = transform.FindChild("Panel").FindChild("Anchor_CENTER");
		anchorBottom = transform.FindChild("Panel").FindChild("Anchor_BOTTOM");
		anchorTop = transform.FindChild("Panel").FindChild("Anchor_TOP");
		uiCamera = transform.FindChild("Camera").GetComponent<Camera>();
			
		Transform anchorLeft = transform.FindChild("Panel").FindChild("Anchor_LEFT");
		Transform anchorRight = transform.FindChild("Panel").FindChild("Anchor_RIGHT");

		playerNameLabel = anchorTop.FindChild("PLAYER").FindChild("NAME").GetComponent<UILabel>();
		playerScoreLabel = anchorTop.FindChild("PLAYER").FindChild("SCORE").GetComponent<UILabel>();
		playerImage = anchorTop.FindChild("PLAYER").FindChild("IMAGE").GetComponent<UITexture>();
		playerBoosterIndicators[0] = anchorTop.FindChild("PLAYER").FindChild("BOOSTER_INDICATORS").FindChild("BOOSTER_1").GetComponent<UISprite>();
		playerBoosterIndicators[1] = anchorTop.FindChild("PLAYER").FindChild("BOOSTER_INDICATORS").FindChild("BOOSTER_2").GetComponent<UISprite>();
		playerBoosterIndicators[2] = anchorTop.FindChild("PLAYER").FindChild("BOOSTER_INDICATORS").FindChild("BOOSTER_3").GetComponent<UISprite>();

		// Creates NUM_WORDS_VISIBLE word labels under the left anchor for the player's recent
		// words.
		AddWordLabels(Resources.Load("Prefabs/nGUI/Elements/INGAME_PLAYER_WORD") as GameObject, anchorLeft.FindChild("WORDS"), playerLastWords);

		opponentNameLabel = anchorTop.FindChild("OPPONENT").FindChild("NAME").GetComponent<UILabel>();
		opponentScoreLabel = anchorTop.FindChild("OPPONENT").FindChild("SCORE").GetComponent<UILabel>();
		opponentImage = anchorTop.FindChild("OPPONENT").FindChild("IMAGE").GetComponent<UITexture>();
		opponentBoosterIndicators[0] = anchorTop.FindChild("OPPONENT").FindChild("BOOSTER_INDICATORS").FindChild("BOOSTER_1").GetComponent<UISprite>();
		opponentBoosterIndicators[1] = anchorTop.FindChild("OPPONENT").FindChild("BOOSTER_INDICATORS").FindChild("BOOSTER_2").GetComponent<UISprite>();
		opponentBoosterIndicators[2] = anchorTop.FindChild("OPPONENT").FindChild("BOOSTER_INDICATORS").FindChild("BOOSTER_3").GetComponent<UISprite>();

		opponentImageBackground = anchorTop.FindChild("PHOTO_BG_RIGHT");

		AddWordLabels(Resources.Load("Prefabs/nGUI/Elements/INGAME_OPPONENT_WORD") as GameObject, anchorRight.FindChild("WORDS"), opponentLastWords);

		opponentLetterCount = anchorRight.FindChild("LETTERS").FindChild("TILED_SPRITE");

		// Width of one letter in the opponent's letter-count bar; Update multiplies it by the
		// opponent's current letter count.
		letterWidth = opponentLetterCount.localScale.x;
		letterIndicatorSize = opponentLetterCount.localScale;

		roundTimerLabel = anchorTop.FindChild("TIMER").FindChild("ROUND_TIME").GetComponent<UILabel>();
		timerFlash = anchorTop.FindChild("TIMER").FindChild("FLASH");

		tutorialLabel = anchorCenter.FindChild("TUTORIAL_TEXT").GetComponent<UILabel>();

		meterNeedle = anchorTop.FindChild("METER").FindChild("NEEDLE");
		meterCoverage = anchorTop.FindChild("METER").FindChild("COVERAGE").GetComponent<UIFilledSprite>();
		meterCoverageWhite = anchorTop.FindChild("METER").FindChild("COV_WHITE").GetComponent<UIFilledSprite>();

		submitButtonSprite = anchorBottom.FindChild("SUBMIT_BUTTON").FindChild("Background").GetComponent<UISprite>();

		backButton = anchorCenter.FindChild("BACK_BUTTON");

		// The replay component is added at runtime rather than taken from the prefab.
		wordReplay = anchorLeft.FindChild("WORD_REPLAY").gameObject.AddComponent<WordReplay>();

		doubleWordFrame = anchorCenter.FindChild("DOUBLEWORD_FRAME");
		// On screens of 2:3 or wider, UpdateScreen replaces this with the TAB child of the
		// double-word frame.
		doubleWordTab = anchorRight.FindChild("TAB");

		freeWordsFrame = anchorCenter.FindChild("FREEWORDS_FRAME").GetComponent<UISlicedSprite>();
		freeWordsFrameSmall = anchorCenter.FindChild("FREEWORDS_FRAME_SMALL").GetComponent<UISlicedSprite>();

		tileHolder = anchorCenter.FindChild("TILE_HOLDER");
		splashParticles = GameObject.Find("TileParticles");
		opponentTvShowImage = anchorTop.FindChild("TV_SHOW").FindChild("IMAGE").GetComponent<UIWidget>();
		opponentScoreTvShowBar = anchorTop.FindChild("SCOREBAR_RIGHT_TV").GetComponent<UIWidget>();
	}

	/// <summary>
	/// Adds labels only until the list holds NUM_WORDS_VISIBLE, so a second call on a full list
	/// adds none.
	/// </summary>
	private void AddWordLabels(GameObject prefab, Transform parent, List<InGameWord> wordList)
	{
		while (wordList.Count < Constants.NUM_WORDS_VISIBLE)
		{
			wordList.Add(((GameObject) Instantiate(prefab)).GetComponent<InGameWord>());
			wordList[wordList.Count - 1].Initialize(parent);
		}
	}
		
	/// <summary>
	/// Chooses the reference layout from the aspect ratio. At 2:3 or wider it uses a fixed
	/// 1280×1920 space at scale 1. Narrower screens keep the height at 1920 and shrink the width;
	/// for example 1080×1920 gives ratio 0.5625, width round(1920 × 0.5625) = 1080, scalar 1 −
	/// 200/1280 = 0.84375, keys about 95.3×138.4, and top and bottom anchors scaled by 0.5625 /
	/// 0.666666 ≈ 0.844.
	/// </summary>
	private void UpdateScreen()
	{

		float screenRatio = (float)(Screen.width) / (float)(Screen.height);
		if (screenRatio >= 0.666666f)
		{
			screenWidthPx = 1280;
			screenHeightPx = 1920;
			gameObjectScalar = 1f;
			keyWidthPx = 113;
			keyHeightPx = 164;
			doubleWordTab = doubleWordFrame.FindChild("TAB");
		}
		else
		{
			screenWidthPx = Mathf.Round(1920f * screenRatio);
			screenHeightPx = 1920;
			gameObjectScalar = 1f - (1280 - screenWidthPx) / 1280;
			keyWidthPx = 113 * gameObjectScalar;
			keyHeightPx = 164 * gameObjectScalar;
			anchorBottom.localScale = new Vector3(screenRatio / 0.666666f, screenRatio / 0.666666f, screenRatio / 0.666666f);
			anchorTop.localScale = new Vector3(screenRatio / 0.666666f, screenRatio / 0.666666f, screenRatio / 0.666666f);
		}
	}

	private void InitPrefabs()
	{
		gameTilePrefab = Resources.Load("Prefabs/nGUI/Elements/INGAME_GAME_TILE") as GameObject;
		keyboardTilePrefab = Resources.Load("Prefabs/nGUI/Elements/INGAME_KEYBOARD_TILE") as GameObject;
		slotTilePrefab = Resources.Load("Prefabs/nGUI/Elements/INGAME_SLOT_TILE") as GameObject;
		ghostTilePrefab = Resources.Load("Prefabs/nGUI/Elements/INGAME_GHOST_TILE") as GameObject;
	}

	/// <summary>
	/// Places keys in three rows. wr and hr are the key size as fractions of the reference space,
	/// and sp is the gap that makes the first row span GameScreenKeyboardWidth. Each row is centred
	/// by shifting it half a key pitch for every key it has fewer than row 0; for example, a row
	/// with one key fewer than row 0 starts half a pitch further right. The vertical base fraction
	/// 0.615 is divided by a factor below 1 on narrow screens; at width 1080 the divisor is
	/// 0.921875, which lowers the keyboard to about 0.667 of the height.
	/// </summary>
	private void InitKeyboard(bool update)
	{
		int i = 0;
		float wr = keyWidthPx / screenWidthPx;
		float hr = keyHeightPx / screenHeightPx;
		float sp = GUIConstants.GameScreenKeyboardWidth / ((float)TileData.KeysPerRow[0] - 1f) - wr;
			
		for (int j = 0; j < 3; j++)
		{
			for (int k = 0; k < TileData.KeysPerRow[j]; k++)
			{
				// i counts every key position across the rows and advances even when TileData has
				// fewer tiles, which keeps keyboardTiles indexes in step with TileData.Tiles.
				if (TileData.Tiles.Count > i)
				{
					Vector3 p = new Vector3(
						          (-(screenWidthPx / 2f)) + (0.03f + (wr + sp) * (k + (TileData.KeysPerRow[0] - TileData.KeysPerRow[j]) / 2f)) * screenWidthPx,
						          (screenHeightPx / 2f) + (0.615f / (1 - (1280 - screenWidthPx) / 1280 * 0.5f) + (hr + sp) * j) * (-screenHeightPx),
						          0f);

					// With update true the existing key objects are moved, not created again.
					if (update)
					{
						keyboardTiles[i].CachedTransform.localPosition = p;
					}
					else
					{
						keyboardTiles.Add(InitKeyboardTile(TileData.Tiles[i], p));
					}

					// Edge keys get a collider 1.5 times their background width, shifted outward
					// by a quarter width (center x = −0.25w on the left edge, +0.25w on the
					// right), so the extra touch area lies outside the row; inner keys match their
					// background width.
					if (k == 0)
					{
						keyboardTiles[i].CachedCollider.size = new Vector3(keyboardTiles[i].MyBackgroundSprite.cachedTransform.localScale.x * 1.5f, keyboardTiles[i].CachedCollider.size.y, keyboardTiles[i].CachedCollider.size.z);
						keyboardTiles[i].CachedCollider.center = new Vector3((keyboardTiles[i].CachedCollider.size.x - keyboardTiles[i].MyBackgroundSprite.cachedTransform.localScale.x) * -0.5f, 0f, -0.5f);
					}
					else if (k == TileData.KeysPerRow[j] - 1)
					{
						keyboardTiles[i].CachedCollider.size = new Vector3(keyboardTiles[i].MyBackgroundSprite.cachedTransform.localScale.x * 1.5f, keyboardTiles[i].CachedCollider.size.y, keyboardTiles[i].CachedCollider.size.z);
						keyboardTiles[i].CachedCollider.center = new Vector3((keyboardTiles[i].CachedCollider.size.x - keyboardTiles[i].MyBackgroundSprite.cachedTransform.localScale.x) * 0.5f, 0f, -0.5f);
					}
					else
					{
						keyboardTiles[i].CachedCollider.size = new Vector3(keyboardTiles[i].MyBackgroundSprite.cachedTransform.localScale.x, keyboardTiles[i].CachedCollider.size.y, keyboardTiles[i].CachedCollider.size.z);
						keyboardTiles[i].CachedCollider.center = new Vector3(0f, 0f, -0.5f);
					}
				}
				i++;
			}
		}

		// The back button sits half a key right of the last key in the first row and half a key
		// below the last key of the keyboard.
		backButton.localScale = Vector3.one * gameObjectScalar;
		backButton.localPosition = new Vector3(keyboardTiles[TileData.KeysPerRow[0] - 1].CachedTransform.localPosition.x + keyWidthPx * 0.5f, keyboardTiles[keyboardTiles.Count - 1].CachedTransform.localPosition.y - keyHeightPx * 0.5f, keyboardTiles[keyboardTiles.Count - 1].CachedTransform.localPosition.z);
		previousKeyboardType = Options.KeyboardType;
	}

	/// <summary>
	/// Refreshes each key's tile from TileData.Tiles in order. When the layout type has changed,
	/// InitKeyboard(true) moves the keys, and because it stores the new type, the move happens once
	/// per call.
	/// </summary>
	private void UpdateKeyboard()
	{
		for (int i = 0; i < keyboardTiles.Count; i++)
		{
			keyboardTiles[i].UpdateTile(TileData.Tiles[i]);
			if (Options.KeyboardType != previousKeyboardType)
			{
				InitKeyboard(true);
			}
		}
	}

	/// <summary>
	/// Creates all MAX_SLOTS_VISIBLE slot objects in the pool, positioned for the starting
	/// slotsVisible, then activates the first slotsVisible of them in order and sets their targets.
	/// The WordField shares the activeSlots list.
	/// </summary>
	private void InitSlots()
	{
		for (int j = 0; j < Constants.MAX_SLOTS_VISIBLE; j++)
		{
			inactiveSlots.Add(InitSlotTile(GetSlotPosition(j)));
		}
		for (int i = 0; i < slotsVisible; i++)
		{
			InsertSlot(i, false);
		}
		UpdateSlots(false);
		wordField = new WordField(activeSlots, this);
	}

	/// <summary>
	/// The ghost starts hidden at z −10 under the centre anchor, in front of the slots, and SetTile
	/// changes its letter later.
	/// </summary>
	private void InitGhostTile()
	{
		ghostTile = (Instantiate(ghostTilePrefab) as GameObject).GetComponent<GhostTile>();
		ghostTile.Initialize(TileData.Tiles[0]);
		ghostTile.CachedTransform.parent = anchorCenter;
		ghostTile.CachedTransform.localPosition = new Vector3(0f, 0f, -10f);
		ghostTile.CachedTransform.localScale = Vector3.one;
		ghostTile.MyLetterLabel.text = TileData.Tiles[0].Letter;
		ghostTile.MyScoreLabel.text = TileData.Tiles[0].Score.ToString();
		ghostTile.gameObject.SetActive(false);
	}
		
	public override void InitializeBase()
	{
		menuCamera = transform.FindChild("Camera").GetComponent<UICamera>();
	}
		
	/// <summary>
	/// Order matters: Initialize finds the objects every later step uses; ClearSlots(true) drops
	/// every tile, including last round's locked tiles, before InitLockedTiles builds the new ones.
	/// The meter fill amounts are set directly after SetMeterPercentage(0.5f), so the round starts
	/// centred with no easing from the last round's values.
	/// </summary>
	public override void Enable()
	{
		Initialize();

		UpdateKeyboard();

		ClearSlots(true);

		InitLockedTiles();

		InitSession();

		InitFreeWords();

		InitBoosters();

		meterFlashTimer.Stop();
		meterFlashTimer.Limit = 1f;
		meterFlashTimer.CurrentTime = 1f;
		timerFlash.gameObject.SetActive(false);
		SetMeterPercentage(0.5f);
		meterCoverageTargetFill = 0.5f;
		meterCoverage.fillAmount = meterCoverageTargetFill;
		meterCoverageWhiteTargetFill = 0.5f;
		meterCoverageWhite.fillAmount = meterCoverageWhiteTargetFill;

		Show();
		splashParticles.SetActive(false);
	}

	/// <summary>
	/// Starts the session and the timers of the available boosters that have one; InitBoosters set
	/// each timer's limit to the booster's StartDelay, so the first trigger comes after that delay.
	/// </summary>
	public void StartSession()
	{
		GameManager.Instance.SessionSystem.CurrentSession.Start(tutorialLabel);

		foreach (Booster booster in BoosterData.Boosters)
		{
			if (BoosterData.BoostersAvailableInGame.ContainsKey(booster.Type) && booster.Timer != null)
			{
				booster.Timer.Start();
			}
		}
	}

	/// <summary>
	/// Resets round state: multiplier flags go first, then ResetTiles and ClearSlots(true) drop
	/// held, placed and locked tiles. Booster timers stop, and BoostersAvailableInGame is emptied,
	/// so UpdateBoosters has nothing left to tick. lockedTiles is cleared only after ClearSlots has
	/// used its tiles.
	/// </summary>
	public override void Clear()
	{
		for (int i = 0; i < keyboardTiles.Count; i++)
		{
			keyboardTiles[i].IsKeyMult = false;
		}

		for (int j = 0; j < activeSlots.Count; j++)
		{
			activeSlots[j].IsSlotMult = false;
		}

		ResetTiles();

		ClearSlots(true);

		for (int k = 0; k < BoosterData.Boosters.Count; k++)
		{
			if (BoosterData.Boosters[k].Timer != null)
			{
				BoosterData.Boosters[k].Timer.Stop();
			}

			if (BoosterData.Boosters[k].FeedbackTimer != null)
			{
				BoosterData.Boosters[k].FeedbackTimer.Stop();
			}
		}

		BoosterData.BoostersAvailableInGame.Clear();

		wordReplay.HandleComplete(true);

		keyMultKeyboardTile = null;
		slotMultSlotIndex = -1;

		extraTimeBoosterUsed = false;
		extraTimeBoosterFeedback = false;

		nextWordDouble = false;

		freeWordsGiven = 0;

		gameEndsSoon = false;

		doubleWordFrame.gameObject.SetActive(false);
		doubleWordTab.gameObject.SetActive(false);

		freeWordsFrame.gameObject.SetActive(false);
		freeWordsFrameSmall.gameObject.SetActive(false);

		timerFlash.gameObject.SetActive(false);

		lockedTiles.Clear();

		possibleFreeWords.Clear();

		AudioManager.Instance.Stop("POINTS_COUNT_LOOP", false);

		splashParticles.SetActive(true);

		meterFlashTimer.Stop();
	}

	/// <summary>
	/// FloorToInt(1f) and CeilToInt(1f) are both 1, so with slotsVisible s the locked tiles go to
	/// slots s/2 − 2 and s/2 + 1 (integer division), and the cursor goes to s/2 − 3, just left of
	/// the first. For example, s = 7 gives slots 1 and 4 and cursor 0. The first index needs s of
	/// at least 4. Each tile's LockIndex is lockedTiles.Count before it is added, so the tiles get
	/// 0 and 1.
	/// </summary>
	private void InitLockedTiles()
	{
		lockedTiles.Add(InitLockedTile(GameManager.Instance.SessionSystem.CurrentSession.SessionData.LockedLetters[0], slotsVisible / 2 - 1 - Mathf.FloorToInt(1f)));
		lockedTiles.Add(InitLockedTile(GameManager.Instance.SessionSystem.CurrentSession.SessionData.LockedLetters[1], slotsVisible / 2 + Mathf.CeilToInt(1f)));
		lastAssignedSlotIndex = slotsVisible / 2 - 2 - Mathf.FloorToInt(1f);
		ValidateSlots();
	}

	/// <summary>
	/// The pool is filled only when the FREEWORDS booster is available. In an equalizing round,
	/// words the opponent already played are removed so they are not handed out again. The log
	/// falls back to the session's full count when the pool is empty.
	/// </summary>
	private void InitFreeWords()
	{
		if (BoosterData.BoostersAvailableInGame.ContainsKey(Booster.BoosterType.FREEWORDS))
		{
			if (GameManager.Instance.SessionSystem.CurrentSession.SessionData.PossibleWords.Count > 0)
			{
				possibleFreeWords.AddRange(GameManager.Instance.SessionSystem.CurrentSession.SessionData.PossibleWords);
			}

			if (GameManager.Instance.SessionSystem.CurrentSession.EqualizingRound)
			{
				foreach (SessionEvent oppEvent in GameManager.Instance.SessionSystem.CurrentSession.Opponent.SessionData.SessionEvents)
				{
					if (!string.IsNullOrEmpty(oppEvent.WordPlayed) && possibleFreeWords.Contains(oppEvent.WordPlayed))
					{
						possibleFreeWords.Remove(oppEvent.WordPlayed);
					}
				}
			}
		}
		Debug.Log("This letter combination has " + (possibleFreeWords.Count > 0 ? possibleFreeWords.Count : GameManager.Instance.SessionSystem.CurrentSession.SessionData.PossibleWords.Count) + " possible words.");
	}

	/// <summary>
	/// Opponent name, score and photo are filled only when an opponent exists; in a TV-show session
	/// the score bar and image replace the opponent's score label and photo. Visible scores restart
	/// at 0 so the count-up starts fresh.
	/// </summary>
	private void InitSession()
	{
		roundTimerLabel.text = GameManager.Instance.SessionSystem.CurrentSession.SessionData.Round.ElapsedFormatted;

		playerNameLabel.text = FormatString.FormatPlayerName(playerNameLabel.font, 60f, GameManager.Instance.UserSystem.Profile.DisplayName);
		playerScoreLabel.text = "0";
		playerImage.mainTexture = GameManager.Instance.ImageSystem.GetImage(GameManager.Instance.SessionSystem.CurrentSession.Profile.ImageURL);
		// Clears the first three recent-word labels on each side.
		for (int i = 0; i < 3; i++)
		{
			playerLastWords[i].Clear();
			opponentLastWords[i].Clear();
		}

		if (GameManager.Instance.SessionSystem.CurrentSession.Opponent != null)
		{
			opponentNameLabel.text = FormatString.FormatPlayerName(opponentNameLabel.font, 60f, GameManager.Instance.SessionSystem.CurrentSession.Opponent.Profile.DisplayName);
			opponentScoreLabel.text = "0";
			opponentImage.mainTexture = GameManager.Instance.ImageSystem.GetImage(GameManager.Instance.SessionSystem.CurrentSession.Opponent.Profile.ImageURL);
		}

		bool isTvShowSession = GameManager.Instance.SessionSystem.CurrentSession.IsTvShowSession;
		opponentTvShowImage.gameObject.SetActive(isTvShowSession);
		opponentScoreTvShowBar.gameObject.SetActive(isTvShowSession);

		opponentScoreLabel.gameObject.SetActive(!isTvShowSession);
		opponentImage.gameObject.SetActive(!isTvShowSession);
		opponentImageBackground.gameObject.SetActive(!isTvShowSession);

		playerVisibleScore = 0;
		opponentVisibleScore = 0;
	}

	/// <summary>
	/// For each available booster, sets its timer limit to the start delay, stops the timer, and
	/// clears its Active and IconActive flags, then shows the boosters each side has used.
	/// </summary>
	private void InitBoosters()
	{
		foreach (Booster booster in BoosterData.Boosters)
		{
			if (BoosterData.BoostersAvailableInGame.ContainsKey(booster.Type))
			{
				if (booster.Timer != null)
				{
					booster.Timer.Limit = booster.StartDelay;
					booster.Timer.Stop(true);
				}
				booster.Active = false;
				booster.IconActive = false;
			}
		}

		SetBoosterIndicators(playerBoosterIndicators, GameManager.Instance.SessionSystem.CurrentSession.SessionData.BoostersUsed);

		SetBoosterIndicators(opponentBoosterIndicators, GameManager.Instance.SessionSystem.CurrentSession.Opponent.SessionData.BoostersUsed);
	}

	/// <summary>
	/// boostersUsed holds indexes into BoosterData.Boosters in order of use. For example, [2, 0]
	/// with three indicators shows booster 2's sprite in indicator 0 and booster 0's in indicator
	/// 1, and hides indicator 2.
	/// </summary>
	private void SetBoosterIndicators(UISprite[] boosters, List<int> boostersUsed)
	{
		for (int i = 0; i < boosters.Length; i++)
		{
			if (boostersUsed.Count > i)
			{
				boosters[i].spriteName = BoosterData.Boosters[boostersUsed[i]].SpriteName;
				boosters[i].MakePixelPerfect();
				boosters[i].gameObject.SetActive(true);
			}
			else
			{
				boosters[i].gameObject.SetActive(false);
			}
		}
	}

	private KeyboardTile InitKeyboardTile(Tile tile, Vector3 position)
	{
		KeyboardTile keyboardTile = (Instantiate(keyboardTilePrefab) as GameObject).GetComponent<KeyboardTile>();
		keyboardTile.Initialize(tile);
		keyboardTile.CachedTransform.parent = anchorCenter;
		keyboardTile.CachedTransform.localPosition = position;
		keyboardTile.CachedTransform.localScale = new Vector3(1.1f, 1.1f, 1.1f) * gameObjectScalar;
		return keyboardTile;
	}

	/// <summary>
	/// Slots are parented to tileHolder, so the word-bar-full animation on tileHolder moves them.
	/// Each starts hidden with its target equal to its position.
	/// </summary>
	private SlotTile InitSlotTile(Vector3 position)
	{
		SlotTile slotTile = (Instantiate(slotTilePrefab) as GameObject).GetComponent<SlotTile>();
		slotTile.Initialize();
		slotTile.CachedTransform.parent = tileHolder;
		slotTile.CachedTransform.localPosition = position;
		slotTile.CachedTransform.localScale = Vector3.one * gameObjectScalar;

		slotTile.TargetPosition = position;
		slotTile.gameObject.SetActive(false);
		return slotTile;
	}

	/// <summary>
	/// Builds the locked tile at the given slot's layout position and assigns it to that slot,
	/// which must already be active.
	/// </summary>
	private GameTile InitLockedTile(Tile tile, int slotIndex)
	{
		GameTile lockTile = InitGameTile(tile, true, lockedTiles.Count, GetSlotPosition(slotIndex));
		AssignTileToSlot(lockTile, activeSlots[slotIndex]);
		return lockTile;
	}

	/// <summary>
	/// Tiles are created at z −10, in front of keys and slots, under the centre anchor while held;
	/// AssignTileToSlot moves them under tileHolder.
	/// </summary>
	private GameTile InitGameTile(Tile tile, bool locked, int lockIndex, Vector3 position)
	{
		GameTile gameTile = (Instantiate(gameTilePrefab) as GameObject).GetComponent<GameTile>();
		gameTile.Initialize(tile, locked, lockIndex);
		gameTile.CachedTransform.parent = anchorCenter;
		gameTile.CachedTransform.localPosition = new Vector3(position.x, position.y, -10f);
		gameTile.CachedTransform.localScale = Vector3.one * gameObjectScalar;
		gameTile.MyLetterLabel.text = tile.Letter;
		gameTile.MyScoreLabel.text = tile.Score.ToString();
		return gameTile;
	}

	/// <summary>
	/// Runs only while a session exists and has started. The session update comes first, so the
	/// later checks read this frame's round values. The end-of-round warning runs when less than
	/// TIMER_FLASH_SLOW_START is left and either there is no extra-time booster or it is already
	/// active.
	/// </summary>
	private void Update()
	{
		if (GameManager.Instance.SessionSystem.CurrentSession != null && GameManager.Instance.SessionSystem.CurrentSession.Started)
		{
			UpdateSession();

			UpdateBoosters();

			UpdateMeterCoverage();

			if (!GameManager.Instance.SessionSystem.CurrentSession.Complete)
			{
				if (GameManager.Instance.SessionSystem.CurrentSession.SessionData.Round.Duration - GameManager.Instance.SessionSystem.CurrentSession.SessionData.Round.Elapsed < Constants.TIMER_FLASH_SLOW_START)
				{
					if (!BoosterData.BoostersAvailableInGame.ContainsKey(Booster.BoosterType.EXTRATIME) || (BoosterData.BoostersAvailableInGame.ContainsKey(Booster.BoosterType.EXTRATIME) && BoosterData.BoostersAvailableInGame[Booster.BoosterType.EXTRATIME].Active))
					{
						if (!gameEndsSoon)
						{
							AudioManager.Instance.Play("GAME_ENDS_SOON");
							gameEndsSoon = true;
						}
						FlashMeter(false);
					}
				}

				// Player input is skipped while a free word is being placed, because the
				// PlaceFreeWord coroutine feeds tiles through HandleKeyboard itself.
				if (!GameManager.Instance.SessionSystem.CurrentSession.SessionData.Round.Complete)
				{
					if (!BoosterData.BoostersAvailableInGame.ContainsKey(Booster.BoosterType.FREEWORDS) || !BoosterData.BoostersAvailableInGame[Booster.BoosterType.FREEWORDS].Active)
					{
						HandleSlots();
						HandleKeyboard(true);
					}
				}

				if (GameManager.Instance.SessionSystem.CurrentSession.EqualizingRound && GameManager.Instance.SessionSystem.CurrentSession.Opponent != null)
				{
					if (GameManager.Instance.SessionSystem.CurrentSession.Opponent.SessionData != null && 
                        GameManager.Instance.SessionSystem.CurrentSession.Opponent.SessionData.Round != null && 
                        GameManager.Instance.SessionSystem.CurrentSession.Opponent.SessionData.Round.Started)
					{
						// The bar width is letterWidth times the opponent's current letter count,
						// and 0 until the opponent's round has started.
						letterIndicatorSize.x = letterWidth * GameManager.Instance.SessionSystem.CurrentSession.Opponent.SessionData.CurrentLetterCount;
					}
					else
					{
						letterIndicatorSize.x = 0f;
					}
					opponentLetterCount.localScale = letterIndicatorSize;
				}

				UpdateVisibleScore();
			}
			else
			{
				// Once the session is complete, its HandleComplete runs on every later frame while
				// the session is still current.
				GameManager.Instance.SessionSystem.CurrentSession.HandleComplete();
			}
		}

		// Clears the first touch entry after the touch ends; this runs whether or not a session is
		// active.
		if (GameManager.Instance.InputSystem.TouchEnded())
		{
			GameManager.Instance.InputSystem.Touches[0] = null;
		}
	}

	public void AddLastPlayedWord(string word, int score, bool replay)
	{
		// replay true routes the word to the opponent's list, false to the player's.
		AddLastPlayedWord(replay ? opponentLastWords : playerLastWords, word, score);
	}

	/// <summary>
	/// Recycles the oldest label as the newest. With 3 labels, [A, B, C] becomes [C, A, B, C] after
	/// the insert, then [C, A, B] after the removal, and C is relabelled. Layout then runs from the
	/// oldest up: the oldest sits at y 0, each newer word sits below the previous one by that one's
	/// scaled height, and scale grows by WORD_SCALE_DIFF per step, so the newest is the largest and
	/// lowest.
	/// </summary>
	private void AddLastPlayedWord(List<InGameWord> wordList, string word, int score)
	{
		wordList.Insert(0, wordList[wordList.Count - 1]);
		wordList.RemoveAt(Constants.NUM_WORDS_VISIBLE);
		wordList[0].UpdateLabel(word, score);
		float offset = 0f;
		for (int i = wordList.Count - 1; i >= 0; i--)
		{
			wordList[i].CachedTransform.localScale = Vector3.one * gameObjectScalar * (Constants.MAX_WORD_SCALE - Constants.WORD_SCALE_DIFF * i);
			wordList[i].CachedTransform.localPosition = new Vector3(0f, offset, 0f);

			offset -= wordList[i].CachedTransform.localScale.y * wordList[i].WordLabel.cachedTransform.localScale.y;
		}
	}

	/// <summary>
	/// In an equalizing round with points on the board, the meter shows the player's share of the
	/// combined score: 30 against 10 gives 30/40 = 0.75. Otherwise it stays at 0.5, which also
	/// avoids dividing by zero.
	/// </summary>
	private void UpdateSession()
	{
		GameManager.Instance.SessionSystem.CurrentSession.Update();
		roundTimerLabel.text = GameManager.Instance.SessionSystem.CurrentSession.SessionData.Round.ElapsedFormatted;
		int all = GameManager.Instance.SessionSystem.CurrentSession.Opponent.SessionData.Score + GameManager.Instance.SessionSystem.CurrentSession.SessionData.Score;
		if (all > 0 && GameManager.Instance.SessionSystem.CurrentSession.EqualizingRound)
		{
			float percentage = (float)(GameManager.Instance.SessionSystem.CurrentSession.SessionData.Score) / (float)(all);
			SetMeterPercentage(percentage);
		}
		else
		{
			SetMeterPercentage(0.5f);
		}
	}

	/// <summary>
	/// Boosters with a timer toggle each time it completes. Keyboard and slot multipliers switch
	/// between an active phase (DURATION) and a pause (DELAY). DOUBLE activates and then stops its
	/// timer until Submit restarts it. Boosters without a timer are checked each frame; here that
	/// means EXTRATIME.
	/// </summary>
	private void UpdateBoosters()
	{
		foreach (Booster booster in BoosterData.BoostersAvailableInGame.Values)
		{
			if (booster.Timer != null)
			{
				if (booster.Timer.Complete(true))
				{
					switch (booster.Type)
					{
						case Booster.BoosterType.KEYBOARDMULT:
							if (keyMultKeyboardTile != null)
							{
								keyMultKeyboardTile.IsKeyMult = false;
								keyMultKeyboardTile = null;
								UpdateBooster(booster, false, Constants.BOOSTER_KEYMULT_DELAY);
							}
							else
							{
								UpdateBooster(booster, true, Constants.BOOSTER_KEYMULT_DURATION);
							}
							break;
						case Booster.BoosterType.SLOTMULT:
							if (slotMultSlotIndex != -1)
							{
								// Before the slot index is cleared, the rotation is reset on the
								// slot and its tile, and the multiplier flag is removed.
								activeSlots[slotMultSlotIndex].MyBackgroundSprite.cachedTransform.localEulerAngles = Vector3.zero;
								activeSlots[slotMultSlotIndex].IsSlotMult = false;
								if (activeSlots[slotMultSlotIndex].GameTileAssigned)
								{
									activeSlots[slotMultSlotIndex].GameTileAssigned.MyBackgroundSprite.cachedTransform.localEulerAngles = Vector3.zero;
								}
								slotMultSlotIndex = -1;
								UpdateBooster(booster, false, Constants.BOOSTER_SLOTMULT_DELAY);
							}
							else
							{
								UpdateBooster(booster, true, Constants.BOOSTER_SLOTMULT_DURATION);
							}
							break;
						case Booster.BoosterType.DOUBLE:
							UpdateBooster(booster, true, 17f);
							doubleWordFrame.gameObject.SetActive(true);
							doubleWordTab.gameObject.SetActive(true);
							if (BoosterData.BoostersAvailableInGame.ContainsKey(Booster.BoosterType.FREEWORDS) && BoosterData.BoostersAvailableInGame[Booster.BoosterType.FREEWORDS].Active)
							{
								freeWordsFrame.gameObject.SetActive(true);
								freeWordsFrameSmall.gameObject.SetActive(false);
							}
							booster.Timer.Stop();
							break;
						case Booster.BoosterType.FREEWORDS:
							// At most 6 free words are given per round, and none once the pool is empty.
							if (freeWordsGiven < Constants.BOOSTER_FREEWORDS_MAX && possibleFreeWords.Count > 0)
							{
								// A free word is placed only when nothing is held and exactly two
								// slots are filled. ClearSlots then leaves only the locked tiles,
								// and activating the booster starts placing the word.
								if (currentTile == null && GetNumberOfOccupiedSlots() == 2)
								{
									ClearSlots();
									UpdateBooster(booster, true, Constants.BOOSTER_FREEWORDS_DELAY);
									booster.Timer.Stop();
									freeWordsGiven++;
									if (BoosterData.BoostersAvailableInGame.ContainsKey(Booster.BoosterType.DOUBLE) && BoosterData.BoostersAvailableInGame[Booster.BoosterType.DOUBLE].Active)
									{
										freeWordsFrame.gameObject.SetActive(true);
									}
									else
									{
										freeWordsFrameSmall.gameObject.SetActive(true);
									}
								}
								else
								{
									// Otherwise the check is retried: the timer is set
									// BOOSTER_FREEWORDS_MINDELAY short of its limit and restarted.
									booster.Timer.CurrentTime = booster.Timer.Limit - Constants.BOOSTER_FREEWORDS_MINDELAY;
									booster.Timer.Start();
								}
							}
							break;
					}
				}
				else if (booster.Active && booster.FeedbackTimer != null && booster.FeedbackTimer.Complete(true))
				{
					// While a booster is active, its icon blinks: after an on phase the icon turns
					// off for BOOSTER_FLASH_DELAY, and after an off phase it turns on for
					// BOOSTER_FLASH_DURATION. The slot-multiplier slot follows the icon state.
					booster.FeedbackTimer.Limit = booster.IconActive ? Constants.BOOSTER_FLASH_DURATION : Constants.BOOSTER_FLASH_DELAY;
					UpdateBoosterIndicator(!booster.IconActive, true, BoosterData.Boosters.IndexOf(booster));
					switch (booster.Type)
					{
						case Booster.BoosterType.SLOTMULT:
							if (slotMultSlotIndex != -1)
							{
								activeSlots[slotMultSlotIndex].UpdateSlotMult(booster.IconActive);
							}
							break;
					}
				}
			}
			else
			{
				switch (booster.Type)
				{
					case Booster.BoosterType.EXTRATIME:
						if (!extraTimeBoosterUsed)
						{
							// From half a second before the round's end, the timer label shows the
							// extra-time text and flashes, and the sound plays once; half a second
							// after the end, the booster activates once.
							if (GameManager.Instance.SessionSystem.CurrentSession.SessionData.Round.Elapsed > GameManager.Instance.SessionSystem.CurrentSession.SessionData.Round.Duration - 0.5f)
							{
								if (!extraTimeBoosterFeedback)
								{
									AudioManager.Instance.Play(booster.SoundID);
									extraTimeBoosterFeedback = true;
								}
								roundTimerLabel.text = extraTimeBoosterText;
								FlashMeter(true);
							}
							if (GameManager.Instance.SessionSystem.CurrentSession.SessionData.Round.Elapsed > GameManager.Instance.SessionSystem.CurrentSession.SessionData.Round.Duration + 0.5f)
							{
								ActivateBooster(booster);
								extraTimeBoosterUsed = true;
							}
						}
						break;
				}
			}
		}
	}
		
	/// <summary>
	/// Restarts the booster timer with the new limit (0 by default). The feedback timer starts from
	/// FeedbackDelay on activation and stops on deactivation. Then the booster is activated, with
	/// its sound, or deactivated.
	/// </summary>
	private void UpdateBooster(Booster booster, bool activate, float limit = 0f)
	{
		if (booster.Timer != null)
		{
			booster.Timer.Limit = limit;
			booster.Timer.Reset();	
			booster.Timer.Start();
		}
		if (booster.FeedbackTimer != null)
		{
			if (activate)
			{
				booster.FeedbackTimer.Limit = booster.FeedbackDelay;
				booster.FeedbackTimer.Reset();
				booster.FeedbackTimer.Start();
			}
			else
			{
				booster.FeedbackTimer.Stop();
			}
		}
		if (activate)
		{
			ActivateBooster(booster);
			AudioManager.Instance.Play(booster.SoundID);
		}
		else
		{
			DeactivateBooster(booster);
		}
	}

	/// <summary>
	/// Removes free slots from both ends while more than MIN_SLOTS_VISIBLE remain; free slots in
	/// the middle stay. It then gives every slot a target for the new count, so the row re-centres.
	/// Callers that insert or remove slots rely on this to update targets.
	/// </summary>
	private void UpdateSlots(bool animate)
	{
		while (slotsVisible > Constants.MIN_SLOTS_VISIBLE && activeSlots[0].Free)
		{
			RemoveSlot(0);
			slotsVisible--;
		}
		while (slotsVisible > Constants.MIN_SLOTS_VISIBLE && activeSlots[activeSlots.Count - 1].Free)
		{
			RemoveSlot(activeSlots.Count - 1);
			slotsVisible--;
		}
			
		for (int i = 0; i < activeSlots.Count; i++)
		{
			activeSlots[i].TargetPosition = GetSlotPosition(i);
		}
	}

	/// <summary>
	/// Each side's visible score rises by its step per frame and is clamped to the real score. The
	/// counting loop sound starts while either side is still counting; once both match, its loop
	/// flag is cleared so the current play-through finishes.
	/// </summary>
	private void UpdateVisibleScore()
	{
		if (playerVisibleScore < GameManager.Instance.SessionSystem.CurrentSession.SessionData.Score)
		{
			playerVisibleScore += playerScoreStepSize;
			if (playerVisibleScore > GameManager.Instance.SessionSystem.CurrentSession.SessionData.Score)
			{
				playerVisibleScore = GameManager.Instance.SessionSystem.CurrentSession.SessionData.Score;
			}
		}
		playerScoreLabel.text = playerVisibleScore.ToString();
		if (GameManager.Instance.SessionSystem.CurrentSession.EqualizingRound && GameManager.Instance.SessionSystem.CurrentSession.Opponent != null)
		{
			if (opponentVisibleScore < GameManager.Instance.SessionSystem.CurrentSession.Opponent.SessionData.Score)
			{
				opponentVisibleScore += opponentScoreStepSize;
				if (opponentVisibleScore > GameManager.Instance.SessionSystem.CurrentSession.Opponent.SessionData.Score)
				{
					opponentVisibleScore = GameManager.Instance.SessionSystem.CurrentSession.Opponent.SessionData.Score;
				}

			}
			opponentScoreLabel.text = opponentVisibleScore.ToString();
		}

		if (playerVisibleScore != GameManager.Instance.SessionSystem.CurrentSession.SessionData.Score || opponentVisibleScore != GameManager.Instance.SessionSystem.CurrentSession.Opponent.SessionData.Score)
		{
			if (!AudioManager.Instance.IsPlaying("POINTS_COUNT_LOOP"))
			{
				AudioManager.Instance.Play("POINTS_COUNT_LOOP");
			}
		}
		else if (AudioManager.Instance.IsPlaying("POINTS_COUNT_LOOP"))
		{
			AudioManager.Instance.GetAudioSource("POINTS_COUNT_LOOP").loop = false;
		}
	}

	/// <summary>
	/// Return submits, Escape cancels (except on Android) and Backspace goes back. With nothing
	/// held, the first key pressed on a physical keyboard or touched on screen spawns a tile at the
	/// key. A pressed key sets Clicked, which sends the release through the typing path; a touched
	/// key leaves the tile to be dragged.
	/// </summary>
	private void HandleKeyboard(bool allowInput)
	{
		if (allowInput)
		{
			if (Input.GetKeyDown(KeyCode.Return))
			{
				Submit();
			}
			if (!DeviceData.Android && Input.GetKeyDown(KeyCode.Escape))
			{
				Cancel();
			}
			if (Input.GetKeyDown(KeyCode.Backspace))
			{
				Back();
			}
		}
		if (currentTile == null)	//No tile taken out of keyboard
		{
			if (allowInput)
			{
				for (int i = 0; i < keyboardTiles.Count; i++)
				{
					if (Input.GetKeyDown(keyboardTiles[i].MKeyCode))
					{
						keyboardTiles[i].Clicked = true;
						currentTile = InitGameTile(keyboardTiles[i].MyTile, false, -1, keyboardTiles[i].CachedTransform.localPosition);
						currentKeyboardTile = keyboardTiles[i];

						if (keyMultKeyboardTile != null && currentTile.MyTile == keyMultKeyboardTile.MyTile)
						{
							currentTile.IsKeyMult = true;
						}
						break;
					}
					if (keyboardTiles[i].Touched)
					{
						currentTile = InitGameTile(keyboardTiles[i].MyTile, false, -1, keyboardTiles[i].CachedTransform.localPosition);
						currentKeyboardTile = keyboardTiles[i];

						if (keyMultKeyboardTile != null && currentTile.MyTile == keyMultKeyboardTile.MyTile)
						{
							currentTile.IsKeyMult = true;
						}

						AudioManager.Instance.Play("PICK_UP_TILE");
						break;
					}
				}
			}
		}
		else //Tile taken out of keyboard
		{
			// While held, the tile follows the pointer, converted to the UI camera's world space,
			// and its scale eases toward 1.3.
			currentTile.MyBackgroundSprite.cachedTransform.localEulerAngles = Vector3.zero;
			if (allowInput && GameManager.Instance.InputSystem.TouchingScreen())	//Touching the screen
			{
				currentTile.CachedTransform.position = UnityPositionToNGUIPosition(Input.mousePosition);
				currentTile.CachedTransform.localScale = Vector2.Lerp(currentTile.CachedTransform.localScale, new Vector2(1.3f, 1.3f), Time.deltaTime * Constants.TILE_LERP_SPEED);

				SlotTile nearestSlot = GetNearestSlot(currentTile.CachedTransform.localPosition);

				// Over the slot area the ghost previews the drop slot unless every slot is full,
				// in which case the word-bar-full animation plays once. Outside it, a locked tile
				// previews its previous slot, and an unlocked tile hides the ghost and lets the
				// row close up.
				if (slotsRect.Contains(Input.mousePosition))		//Within slot drag boundaries
				{
					if (GetNumberOfOccupiedSlots() < Constants.MAX_SLOTS_VISIBLE)
					{
						if (!ghostTile.gameObject.activeSelf)
						{
							ghostTile.gameObject.SetActive(true);
						}
						ghostTile.SetTile(currentTile.MyTile);
						HandleGhostTile(nearestSlot.Index, currentTile.CachedTransform.localPosition.x < nearestSlot.CachedTransform.localPosition.x);
					}
					else if (!slotsFullAnimationActive)
					{
						tileHolder.animation.Play();
						slotsFullAnimationActive = true;
					}
				}
				else						//Outside slot drag boundaries
				{
					if (slotsFullAnimationActive && tileHolder.animation["wordbarfull_h"].normalizedTime >= 1f)
					{
						tileHolder.animation.Stop();
						slotsFullAnimationActive = false;
					}

					if (currentTile.IsLocked)	//Locked tile being dragged outside of slot drag boundaries
					{
						if (!ghostTile.gameObject.activeSelf)
						{
							ghostTile.gameObject.SetActive(true);
						}
						ghostTile.SetTile(currentTile.MyTile);
						HandleGhostTile(currentTile.PreviousSlotIndex, true);
					}
					else        //Non-locked tile being dragged outside of slot drag boundaries
					{
						activeSlots[nearestSlot.Index].Show();

						if (ghostTile.gameObject.activeSelf)
						{
							ghostTile.gameObject.SetActive(false);

							UpdateSlots(true);
						}
					}
				}
			}
			else						//Not touching screen
			{
				if (slotsFullAnimationActive && tileHolder.animation["wordbarfull_h"].normalizedTime >= 1f)
				{
					tileHolder.animation.Stop();
					slotsFullAnimationActive = false;
				}

				if (currentKeyboardTile)
				{
					currentKeyboardTile.StopTouch();
				}

				SlotTile finalSlot = null;
                // A tile counts as typed when it came from a clicked key and is still within 100
                // units of it. It then goes to the cursor slot, clamped into the row: a negative
                // cursor uses slot 0, and one past the end uses the last slot.
                if (currentKeyboardTile && currentKeyboardTile.Clicked && Vector2.Distance(currentKeyboardTile.CachedTransform.localPosition, currentTile.CachedTransform.localPosition) < 100f)
				{
					if (lastAssignedSlotIndex < 0)
					{
						finalSlot = activeSlots[0];
					}
					else if (lastAssignedSlotIndex > slotsVisible - 1)
					{
						finalSlot = activeSlots[slotsVisible - 1];
					}
					else
					{
						finalSlot = activeSlots[lastAssignedSlotIndex];
					}
					int j = 1;
					string empties = string.Empty;
					// Finds the first filled slot to the right of the cursor slot. j becomes its
					// distance from the cursor slot, and empties its letter, or stays empty if
					// none is filled.
					if (finalSlot.Index + 1 < activeSlots.Count)
					{
						for (int i = finalSlot.Index + 1; i < activeSlots.Count; i++)
						{
							j = i - finalSlot.Index;
							if (activeSlots[finalSlot.Index + j].GameTileAssigned)
							{
								j = i - finalSlot.Index;
								empties = activeSlots[finalSlot.Index + j].GameTileAssigned.MyTile.Letter;
								break;
							}
						}
					}

					// Typing the same letter as that next tile reuses the tile instead of placing
					// a new one. For example, with the cursor at 0, slot 1 empty and slot 2
					// holding an E, typing E gives j = 2: the E moves into slot 1 and the cursor
					// moves to 1. The typed tile takes the old slot's position but is never
					// assigned, so ResetTiles drops it. The reused tile is moved to the key's
					// position.
					if (empties != string.Empty && currentKeyboardTile.MyTile.Letter == empties)
					{
						lastAssignedSlotIndex++;
						if (lastAssignedSlotIndex >= activeSlots.Count - 1)
						{
							lastAssignedSlotIndex = activeSlots.Count - 1;
						}
						if (j != 1)
						{
							activeSlots[finalSlot.Index + 1].GameTileAssigned = activeSlots[finalSlot.Index + j].GameTileAssigned;
							activeSlots[finalSlot.Index + 1].GameTileAssigned.SlotAssigned = activeSlots[finalSlot.Index + 1];
							activeSlots[finalSlot.Index + j].GameTileAssigned = null;
						}
						currentTile.CachedTransform.localPosition = activeSlots[finalSlot.Index + j].CachedTransform.localPosition;
						if (activeSlots[finalSlot.Index + 1].GameTileAssigned.IsLocked)
						{
							currentTile.MyBackgroundSprite.spriteName = "orange_tile";
						}
						activeSlots[finalSlot.Index + 1].GameTileAssigned.CachedTransform.localPosition = currentKeyboardTile.CachedTransform.localPosition;
						AudioManager.Instance.Play("PLACE_TILE");
					}
					else
					{
						if (GetNumberOfOccupiedSlots() < Constants.MAX_SLOTS_VISIBLE)
						{
							if (TryAssign(finalSlot, true))
							{
								AudioManager.Instance.Play("PLACE_TILE");
							}
						}
						else if (!slotsFullAnimationActive)
						{
							tileHolder.animation.Play();
							slotsFullAnimationActive = true;
						}
					}
				}
				else if (GetNumberOfOccupiedSlots() < Constants.MAX_SLOTS_VISIBLE)
				{
					finalSlot = GetNearestSlot(currentTile.CachedTransform.localPosition);
					if (TryAssign(finalSlot, false))
					{
						AudioManager.Instance.Play("PLACE_TILE");
					}
				}
				else if (!slotsFullAnimationActive)
				{
					tileHolder.animation.Play();
					slotsFullAnimationActive = true;
				}

				// After every release the held tile is dropped if unassigned, the ghost is hidden,
				// and the submit button is refreshed.
				ResetTiles();
				ValidateSlots();
			}
		}
	}

	/// <summary>
	/// Places currentTile relative to nearestSlot and returns true when it lands in a slot. Typing
	/// inserts left only when the cursor is −1; dragging inserts left when the tile is left of the
	/// slot's centre. A locked tile moved past a neighbouring locked tile goes back to its previous
	/// slot, and a slot is inserted there if that slot is out of range or taken. A dragged tile
	/// released outside the slot area is discarded, and the cursor moves to the slot left of its
	/// previous one.
	/// </summary>
	private bool TryAssign(SlotTile nearestSlot, bool typing)
	{
		if (nearestSlot)
		{
			bool insertLeft = typing ? lastAssignedSlotIndex == -1 ? true : false : currentTile.CachedTransform.localPosition.x < nearestSlot.CachedTransform.localPosition.x;
			if (currentTile.IsLocked && !IsValidLockTileMove(currentTile, nearestSlot, insertLeft))
			{
				SlotTile slot;
				if (currentTile.PreviousSlotIndex < 0 || currentTile.PreviousSlotIndex >= activeSlots.Count || activeSlots[currentTile.PreviousSlotIndex].Occupied)
				{
					slot = InsertSlot(currentTile.PreviousSlotIndex, !ghostTile.gameObject.activeSelf);
					slotsVisible++;
				}
				else
				{
					slot = activeSlots[currentTile.PreviousSlotIndex];
				}
				AssignTileToSlot(currentTile, slot);
				lastAssignedSlotIndex = slot.Index;
				UpdateSlots(false);
				return false;
			}
			else if (!typing && !slotsRect.Contains(Input.mousePosition))
			{
				if (currentTile.PreviousSlotIndex != -1)
				{
					lastAssignedSlotIndex = currentTile.PreviousSlotIndex - 1;
				}

				DiscardTile(currentTile);
				currentTile = null;

				UpdateSlots(false);
				return false;
			}
			else if (nearestSlot.Occupied)
			{
				if (slotsVisible < Constants.MAX_SLOTS_VISIBLE)
				{
					int index = insertLeft ? nearestSlot.Index : nearestSlot.Index + 1;
					InsertSlot(index, !ghostTile.gameObject.activeSelf);
					slotsVisible++;
					AssignTileToSlot(currentTile, activeSlots[index]);
					// After a slot is inserted, the cursor is set one left of the new tile's slot.
					lastAssignedSlotIndex = index - 1;
					UpdateSlots(!ghostTile.gameObject.activeSelf);

					return true;
				}
				if (insertLeft && nearestSlot.Index > 0)
				{
					if (nearestSlot.Index > 1 || slotsVisible == Constants.MAX_SLOTS_VISIBLE)
					{
						if (activeSlots[nearestSlot.Index - 1].Free)
						{
							AssignTileToSlot(currentTile, activeSlots[nearestSlot.Index - 1]);
							lastAssignedSlotIndex = nearestSlot.Index - 1;
							UpdateSlots(!ghostTile.gameObject.activeSelf);

							return true;
						}
					}
				}
				if (!insertLeft && nearestSlot.Index < activeSlots.Count - 1)
				{
					if (nearestSlot.Index < activeSlots.Count - 2 || slotsVisible == Constants.MAX_SLOTS_VISIBLE)
					{
						if (activeSlots[nearestSlot.Index + 1].Free)
						{
							AssignTileToSlot(currentTile, activeSlots[nearestSlot.Index + 1]);
							lastAssignedSlotIndex = nearestSlot.Index + 1;
							UpdateSlots(!ghostTile.gameObject.activeSelf);

							return true;
						}
					}
				}
				if (insertLeft && nearestSlot.Index < slotsVisible - 1 && activeSlots[nearestSlot.Index + 1].Free)
				{
					AssignTileToSlot(nearestSlot.GameTileAssigned, activeSlots[nearestSlot.Index + 1]);
					AssignTileToSlot(currentTile, nearestSlot);
					lastAssignedSlotIndex = nearestSlot.Index;
					UpdateSlots(!ghostTile.gameObject.activeSelf);

					return true;
				}
				if (!insertLeft && nearestSlot.Index > 0 && activeSlots[nearestSlot.Index - 1].Free)
				{
					AssignTileToSlot(nearestSlot.GameTileAssigned, activeSlots[nearestSlot.Index - 1]);
					AssignTileToSlot(currentTile, nearestSlot);
					lastAssignedSlotIndex = nearestSlot.Index;
					UpdateSlots(!ghostTile.gameObject.activeSelf);

					return true;
				}
				// Shift-left example: slots [_, A, B, C], target 3 (C), inserting left: j = 2, and
				// the search finds slot 0 free, so A moves to 0 and B to 1, and the tile takes
				// slot 2, giving [A, B, X, C]. Tiles move in ascending order so each target slot
				// is already free.
				if (nearestSlot.Index > 1)
				{
					int j = nearestSlot.Index;
					if (insertLeft)
					{
						j--;
					}
					for (int i = nearestSlot.Index - 2; i >= 0; i--)
					{
						if (activeSlots[i].Free)
						{
							for (int k = i; k <= j - 1; k++)
							{
								AssignTileToSlot(activeSlots[k + 1].GameTileAssigned, activeSlots[k]);
							}
							AssignTileToSlot(currentTile, activeSlots[j]);
							lastAssignedSlotIndex = j;
							UpdateSlots(!ghostTile.gameObject.activeSelf);

							return true;
						}
					}
				}
				// Mirror of the left shift: tiles move right into the nearest free slot from at
				// least two past the target, moving in descending order so each target slot is
				// already free.
				if (nearestSlot.Index < slotsVisible - 2)
				{
					int j = nearestSlot.Index;
					if (!insertLeft)
					{
						j++;
					}
					for (int i = nearestSlot.Index + 2; i <= slotsVisible - 1; i++)
					{
						if (activeSlots[i].Free)
						{
							for (int k = i; k >= j + 1; k--)
							{
								AssignTileToSlot(activeSlots[k - 1].GameTileAssigned, activeSlots[k]);
							}
							AssignTileToSlot(currentTile, activeSlots[j]);
							lastAssignedSlotIndex = j;
							UpdateSlots(!ghostTile.gameObject.activeSelf);

							return true;
						}
					}
				}
				// The last option: an unlocked tile in the target slot is dropped and replaced; a
				// locked tile is never replaced.
				if (!nearestSlot.GameTileAssigned.IsLocked)
				{
					DiscardTileFromSlot(nearestSlot);
					AssignTileToSlot(currentTile, nearestSlot);
					lastAssignedSlotIndex = nearestSlot.Index;
					UpdateSlots(!ghostTile.gameObject.activeSelf);

					return true;
				}
			}
			else
			{
				AssignTileToSlot(currentTile, nearestSlot);
				lastAssignedSlotIndex = nearestSlot.Index;
				UpdateSlots(!ghostTile.gameObject.activeSelf);
				// While the ghost was showing, the slot jumps to its layout position instead of
				// animating.
				if (ghostTile.gameObject.activeSelf)
				{
					nearestSlot.CachedTransform.localPosition = GetSlotPosition(nearestSlot.Index);
				}

				return true;
			}
		}
		DiscardTile(currentTile);
		currentTile = null;
		UpdateSlots(!ghostTile.gameObject.activeSelf);

		return false;
	}

	/// <summary>
	/// Clicked is cleared before the references are dropped, and a held tile without a slot is
	/// discarded, so no tile is left floating after a release.
	/// </summary>
	private void ResetTiles()
	{
		if (currentKeyboardTile)
		{
			currentKeyboardTile.Clicked = false;
		}

		if (ghostTile.gameObject.activeSelf)
		{
			ghostTile.gameObject.SetActive(false);
		}

		if (currentTile != null && currentTile.SlotAssigned == null)
		{
			DiscardTile(currentTile);
		}

		currentTile = null;
		currentKeyboardTile = null;
	}

	/// <summary>
	/// Lifting a touched tile: the session letter count is lowered, the tile becomes currentTile
	/// under the centre anchor, and its slot is removed if the row is above the minimum. Only one
	/// tile is lifted per frame. For every other filled slot, the z-rotation of the slot and its
	/// tile is reset to zero.
	/// </summary>
	private void HandleSlots()
	{
		for (int i = 0; i < activeSlots.Count; i++)
		{
			if (activeSlots[i].Occupied)
			{
				if (activeSlots[i].GameTileAssigned.Touched)
				{
					GameManager.Instance.SessionSystem.CurrentSession.SessionData.RemoveLetter();

					currentTile = activeSlots[i].GameTileAssigned;
					activeSlots[i].GameTileAssigned = null;
					currentTile.CachedTransform.parent = anchorCenter;

					int j = currentTile.SlotAssigned.Index;
					currentTile.SlotAssigned = null;
					if (slotsVisible > Constants.MIN_SLOTS_VISIBLE)
					{
						RemoveSlot(j);
						slotsVisible--;
					}

					AudioManager.Instance.Play("PICK_UP_TILE");

					ValidateSlots();
					break;
				}
				activeSlots[i].MyBackgroundSprite.cachedTransform.localEulerAngles = Vector3.zero;
				activeSlots[i].GameTileAssigned.MyBackgroundSprite.cachedTransform.localEulerAngles = Vector3.zero;
			}
		}
	}

	/// <summary>
	/// Positions the ghost for a drop at index. If that slot is free, the ghost sits in it.
	/// Otherwise a free slot next to a filled one on either side is used; the insert side is tried
	/// first. If neither is free, the row splits: slots up to before shift left, slots from after
	/// shift right, and the ghost sits midway between them.
	/// </summary>
	private void HandleGhostTile(int index, bool insertLeft)
	{
		if (index >= 0 && index <= slotsVisible - 1 && activeSlots[index].Free)
		{
			for (int i = 0; i < slotsVisible; i++)
			{
				activeSlots[i].TargetPosition = GetSlotPosition(i);

				if (i == index)
				{
					activeSlots[i].Hide();
				}
				else
				{
					activeSlots[i].Show();
				}
			}
			ghostTile.CachedTransform.localPosition = activeSlots[index].CachedTransform.localPosition;
		}
		else
		{
			int before;
			int after;
			if (insertLeft)
			{
				before = index - 1;
				after = index;
			}
			else
			{
				before = index;
				after = index + 1;
			}

			if (before >= 0 && after < activeSlots.Count && activeSlots[before].Occupied && activeSlots[after].Free)
			{
				for (int i = 0; i < slotsVisible; i++)
				{
					activeSlots[i].TargetPosition = GetSlotPosition(i);

					if (i == after)
					{
						activeSlots[i].Hide();
					}
					else
					{
						activeSlots[i].Show();
					}
				}
				ghostTile.CachedTransform.localPosition = activeSlots[after].CachedTransform.localPosition;
			}
			else if (after < activeSlots.Count - 1 && before >= 0 && activeSlots[after].Occupied && activeSlots[before].Free)
			{
				for (int i = 0; i < slotsVisible; i++)
				{
					activeSlots[i].TargetPosition = GetSlotPosition(i);

					if (i == before)
					{
						activeSlots[i].Hide();
					}
					else
					{
						activeSlots[i].Show();
					}
				}
				ghostTile.CachedTransform.localPosition = activeSlots[before].CachedTransform.localPosition;
			}
			else if (before < 0 || activeSlots[before].Occupied || after > activeSlots.Count - 1 || activeSlots[after].Occupied)
			{
				// Half of a fixed fraction of the reference width; at width 1280 that is about
				// 42.7 units.
				float translation = 0.066785716f * screenWidthPx * 0.5f;

				int offset = 0;
				for (int i = 0; i <= before; i++)
				{
					activeSlots[i].TargetPosition = GetSlotPosition(i + offset) + new Vector3(-translation, 0f, 0f);
					if (i == index)
					{
						activeSlots[i].Hide();
					}
					else
					{
						activeSlots[i].Show();
					}
				}
				for (int i = after; i < slotsVisible; i++)
				{
					activeSlots[i].TargetPosition = GetSlotPosition(i + offset) + new Vector3(translation, 0f, 0f);
					if (i == index)
					{
						activeSlots[i].Hide();
					}
					else
					{
						activeSlots[i].Show();
					}
				}
				ghostTile.CachedTransform.localPosition = (GetSlotPosition(before) + GetSlotPosition(after)) * 0.5f;
			}
			else
			{
				// Reached only when none of the placements above applies; the ghost is parked at a
				// fixed point, and the editor pauses.
				ghostTile.CachedTransform.localPosition = new Vector3(0f, 80f, 0f);
				if (Application.isEditor)
				{
					Debug.Break();
				}
			}
		}
	}

	/// <summary>
	/// x = −w/2 + (0.0325 + pitch × (index + (MAX − visible)/2)) × w, and y is fixed at 0.142 of
	/// the height. The half-difference centres a short row: at width 1280 the pitch is about 92.1
	/// units, so with three slots fewer than the maximum the row shifts 1.5 pitches, about 138
	/// units. Indexes −1 and slotsVisible give positions just outside the row.
	/// </summary>
	private Vector3 GetSlotPosition(int index)
	{
		float j = 0.07192308f;
		return new Vector3(-(screenWidthPx / 2f) + (0.0325f + j * (index + (Constants.MAX_SLOTS_VISIBLE - slotsVisible) / 2f)) * screenWidthPx, 0.142f * screenHeightPx, 0f);
	}

	/// <summary>
	/// Distances are measured to layout positions rather than the slots' animated positions. Slot 0
	/// is the starting candidate, so activeSlots must not be empty.
	/// </summary>
	private SlotTile GetNearestSlot(Vector3 position, SlotTile ignore = null)
	{
		int i = 0;
		float distance = Vector2.Distance(position, GetSlotPosition(0));
		for (int j = 1; j < activeSlots.Count; j++)
		{
			if (activeSlots[j] == ignore)
			{
				continue;
			}

			if (Vector2.Distance(position, GetSlotPosition(j)) < distance)
			{
				i = j;
				distance = Vector2.Distance(position, GetSlotPosition(i));
			}
		}
		return activeSlots[i];
	}

	/// <summary>
	/// Links tile and slot both ways after releasing the tile's old slot, and moves the tile under
	/// tileHolder. An occupied target is logged as an error, but the assignment still goes ahead.
	/// The session's placed-letter count rises only for tiles whose PreviousSlotIndex is −1.
	/// </summary>
	private void AssignTileToSlot(GameTile gameTile, SlotTile slotTile)
	{
		if (slotTile.Occupied)
		{
			Debug.LogError("assigning to an occupied slot! this should be handled before calling AssignTileToSlot()");
		}
		if (gameTile.SlotAssigned != null)
		{
			gameTile.SlotAssigned.GameTileAssigned = null;
		}
		gameTile.SlotAssigned = slotTile;
		slotTile.GameTileAssigned = gameTile;
		gameTile.CachedTransform.parent = tileHolder;
		if (gameTile.PreviousSlotIndex == -1)
		{
			GameManager.Instance.SessionSystem.CurrentSession.SessionData.PlaceLetter();
		}
	}

	/// <summary>
	/// Keeps a locked tile between its neighbouring locked tiles. For example, with tiles at slots
	/// 1 and 4, moving the second one (LockIndex 1) gives i = 1 and j = −1: slot 0 is refused, slot
	/// 1 is refused when inserting left, and slot 1 is accepted when inserting right. Unlocked
	/// tiles always pass.
	/// </summary>
	private bool IsValidLockTileMove(GameTile gameTile, SlotTile slotTile, bool insertLeft)
	{
		if (gameTile.IsLocked)
		{
			int i = -1;
			if (gameTile.LockIndex > 0)
			{
				i = lockedTiles[gameTile.LockIndex - 1].SlotAssigned.Index;
			}
			int j = -1;
			if (gameTile.LockIndex < lockedTiles.Count - 1)
			{
				j = lockedTiles[gameTile.LockIndex + 1].SlotAssigned.Index;
			}
			if ((i != -1 && slotTile.Index < i) || (slotTile.Index == i && insertLeft))
			{
				return false;
			}
			if ((j != -1 && slotTile.Index > j) || (slotTile.Index == j && !insertLeft))
			{
				return false;
			}
		}
		return true;
	}

	public void DiscardTileFromSlot(SlotTile slotTile)
	{
		slotTile.GameTileAssigned.Drop();
		slotTile.GameTileAssigned = null;
	}

	/// <summary>
	/// A locked tile with a known previous slot is put back there, with a slot inserted when the
	/// row is below the maximum; any other tile is dropped.
	/// </summary>
	private void DiscardTile(GameTile gameTile)
	{
		if (gameTile.IsLocked && gameTile.PreviousSlotIndex != -1)
		{
			SlotTile slot;
			if (slotsVisible < Constants.MAX_SLOTS_VISIBLE)
			{
				slot = InsertSlot(gameTile.PreviousSlotIndex, !ghostTile.gameObject.activeSelf);
				slotsVisible++;
			}
			else
			{
				slot = activeSlots[gameTile.PreviousSlotIndex];
			}
			AssignTileToSlot(gameTile, slot);
		}
		else
		{
			if (gameTile.SlotAssigned != null)
			{
				Debug.LogError("discarding a tile with a slot, use DiscardTileFromSlot");
			}
			gameTile.Drop();
		}
	}

	/// <summary>
	/// Only the current slot-multiplier slot keeps its flag. Without clearLocked, the locked tiles
	/// are unlinked rather than dropped and, once the row has shrunk, are put back at the standard
	/// positions for the new slotsVisible. The cursor resets to just left of the first locked tile
	/// in both cases.
	/// </summary>
	private void ClearSlots(bool clearLocked = false)
	{
		foreach (SlotTile slot in activeSlots)
		{
			if (slotMultSlotIndex < 0 || slotMultSlotIndex != slot.Index)
			{
				slot.IsSlotMult = false;
			}
			if (slot.Occupied==true)
			{
				if (!slot.GameTileAssigned.IsLocked || clearLocked)
				{
					DiscardTileFromSlot(slot);
				}
				else
				{
					slot.GameTileAssigned.SlotAssigned = null;
					slot.GameTileAssigned = null;
				}
			}
		}
		UpdateSlots(false);
		wordField.Clear();
		if (!clearLocked)
		{
			AssignTileToSlot(lockedTiles[0], activeSlots[slotsVisible / 2 - 1 - Mathf.FloorToInt(1f)]);
			AssignTileToSlot(lockedTiles[1], activeSlots[slotsVisible / 2 + Mathf.CeilToInt(1f)]);
			ValidateSlots();
		}
		lastAssignedSlotIndex = slotsVisible / 2 - 2 - Mathf.FloorToInt(1f);
		UpdateSlots(false);
	}

	/// <summary>
	/// The submit sprite shows "submit" for a valid word and "submit_down" otherwise.
	/// </summary>
	public void ValidateSlots()
	{
		wordField.Validate(GameManager.Instance.SessionSystem.CurrentSession.TutorialSession);
		if (wordField.Valid)
		{
			submitButtonSprite.spriteName = "submit";
		}
		else
		{
			submitButtonSprite.spriteName = "submit_down";
		}
	}

	/// <summary>
	/// Takes the first pooled slot, so the pool must not be empty, and the caller must add one to
	/// slotsVisible. When animated, the slot starts just past the right end if index equals
	/// slotsVisible, otherwise midway between its new neighbours and lowered by
	/// NewSlotVerticalOffset. Without animation it starts at the midpoint.
	/// </summary>
	private SlotTile InsertSlot(int index, bool animate)
	{
		SlotTile slotTile = inactiveSlots[0];
		inactiveSlots.RemoveAt(0);
		slotTile.gameObject.SetActive(true);
			
		if (animate)
		{
			if (index == -1)
			{
				slotTile.CachedTransform.localPosition = GetSlotPosition(index - 1) + new Vector3(-GUIConstants.NewSlotHorizontalOffset, 0f, 0f);
			}
			else if (index == slotsVisible)
			{
				slotTile.CachedTransform.localPosition = GetSlotPosition(index) + new Vector3(GUIConstants.NewSlotHorizontalOffset, 0f, 0f);
			}
			else
			{
				slotTile.CachedTransform.localPosition = (GetSlotPosition(index - 1) + GetSlotPosition(index)) * 0.5f + new Vector3(0f,  -GUIConstants.NewSlotVerticalOffset, 0f);
			}
		}
		else
		{
			slotTile.CachedTransform.localPosition = (GetSlotPosition(index - 1) + GetSlotPosition(index)) * 0.5f;
		}
		activeSlots.Insert(index, slotTile);
		return slotTile;
	}

	/// <summary>
	/// The slot is parked at (999, 999), hidden, and returned to the pool; the caller must subtract
	/// one from slotsVisible.
	/// </summary>
	private void RemoveSlot(int index)
	{
		SlotTile slotTile = activeSlots[index];
		activeSlots.RemoveAt(index);
		slotTile.gameObject.SetActive(false);
		slotTile.CachedTransform.localPosition = new Vector3(999f, 999f, 0f);
		inactiveSlots.Add(slotTile);
	}

	/// <summary>
	/// Clamps to 0..1, and both fills target 1 − p. When the share rises, the main fill jumps and
	/// the white fill eases down behind it; when it falls, the white fill jumps and the main fill
	/// eases. From 0.5 to 0.75, the main fill is set to 0.25 at once, and the white fill eases from
	/// 0.5 to 0.25.
	/// </summary>
	private void SetMeterPercentage(float percentage)
	{
		float previousMeterPercentage = meterPercentage;
		meterPercentage = Mathf.Clamp01(percentage);
		meterNeedleTargetPercentage = meterPercentage;
		if (previousMeterPercentage < meterPercentage)
		{
			meterCoverageWhiteTargetFill = 1f - meterPercentage;
			meterCoverage.fillAmount = 1f - meterPercentage;
			meterCoverageTargetFill = 1f - meterPercentage;
		}
		else
		{
			meterCoverageWhite.fillAmount = 1f - meterPercentage;
			meterCoverageWhiteTargetFill = 1f - meterPercentage;
			meterCoverageTargetFill = 1f - meterPercentage;
		}
	}

	private void UpdateMeterCoverage()
	{
		// Needle angle is 90 − 180p: 90° at p = 0, 0° at 0.5 and −90° at 1, eased at a rate of 8
		// per second.
		meterNeedle.eulerAngles = new Vector3(0f, 0f, Mathf.LerpAngle(meterNeedle.eulerAngles.z, 90f - 180f * meterNeedleTargetPercentage, 8f * Time.deltaTime));
		meterCoverage.fillAmount = Mathf.Lerp(meterCoverage.fillAmount, meterCoverageTargetFill, 8f * Time.deltaTime);
		meterCoverageWhite.fillAmount = Mathf.Lerp(meterCoverageWhite.fillAmount, meterCoverageWhiteTargetFill, 8f * Time.deltaTime);
	}

	/// <summary>
	/// Sets the step so the count-up takes about 15 frames: a 100-point gap gives ceil(100/15) = 7
	/// per frame, and the clamp stops it at the real score on the fifteenth frame.
	/// </summary>
	public void UpdateScoreStepSize(bool isPlayer)
	{
		if (isPlayer)
		{
			playerScoreStepSize = Mathf.CeilToInt(((float)(GameManager.Instance.SessionSystem.CurrentSession.SessionData.Score) - playerVisibleScore) / 15f);
		}
		else
		{
			opponentScoreStepSize = Mathf.CeilToInt(((float) (GameManager.Instance.SessionSystem.CurrentSession.Opponent.SessionData.Score) - opponentVisibleScore) / 15f);
		}
	}

	#region Booster related

	/// <summary>
	/// Marks the booster active, runs its activation delegate with this menu, and records the
	/// activation in session data by the booster's index in BoosterData.Boosters.
	/// </summary>
	public void ActivateBooster(Booster booster)
	{
		booster.Active = true;
		booster.ActivateBooster.Invoke(this);
		GameManager.Instance.SessionSystem.CurrentSession.SessionData.ActivateBooster(BoosterData.Boosters.IndexOf(booster), false);
	}

	public void DeactivateBooster(Booster booster)
	{
		booster.Active = false;
		GameManager.Instance.SessionSystem.CurrentSession.SessionData.DeactivateBooster(BoosterData.Boosters.IndexOf(booster), false);
	}

	public void ActivateBoosterIndicator(bool isPlayer, int boosterType)
	{
		UpdateBoosterIndicator(true, isPlayer, boosterType);
	}

	public void DeactivateBoosterIndicator(bool isPlayer, int boosterType)
	{
		UpdateBoosterIndicator(false, isPlayer, boosterType);
	}

	/// <summary>
	/// boosterType is an index into BoosterData.Boosters. The indicator is the one at that
	/// booster's position in the side's BoostersUsed list, and nothing changes if the booster is
	/// not in the list. Active icons use the sprite name with "_active" appended.
	/// </summary>
	private void UpdateBoosterIndicator(bool active, bool isPlayer, int boosterType)
	{
		int indicatorPosition = isPlayer ? GameManager.Instance.SessionSystem.CurrentSession.SessionData.BoostersUsed.IndexOf(boosterType) : GameManager.Instance.SessionSystem.CurrentSession.Opponent.SessionData.BoostersUsed.IndexOf(boosterType);
		if (indicatorPosition != -1)
		{
			Booster booster = BoosterData.Boosters[boosterType];
			booster.IconActive = active;
			if (isPlayer)
			{
				playerBoosterIndicators[indicatorPosition].spriteName = booster.SpriteName + (active ? "_active" : string.Empty);
			}
			else
			{
				opponentBoosterIndicators[indicatorPosition].spriteName = booster.SpriteName + (active ? "_active" : string.Empty);
			}
		}
	}

	/// <summary>
	/// Types the word letter by letter. For each character it finds the first key whose letter
	/// starts with that character, marks the key clicked, spawns a tile and runs the typing path
	/// through HandleKeyboard(false), then waits BOOSTER_FREEWORDS_LETTERDELAY. Afterwards the
	/// booster is deactivated, which lets Update take player input again, and both frames are
	/// hidden.
	/// </summary>
	private IEnumerator PlaceFreeWord(string freeWord)
	{
		int currentLetter = 0;
		while (currentLetter < freeWord.Length)
		{
			int index = -1;
			for (int i = 0; i < keyboardTiles.Count; i++)
			{
				if (keyboardTiles[i].MyTile.Letter[0] == freeWord[currentLetter])
				{
					index = i;
					break;
				}
			}
			keyboardTiles[index].Clicked = true;
			currentTile = InitGameTile(keyboardTiles[index].MyTile, false, -1, keyboardTiles[index].CachedTransform.localPosition);
			currentKeyboardTile = keyboardTiles[index];
			HandleKeyboard(false);
			yield return new WaitForSeconds(Constants.BOOSTER_FREEWORDS_LETTERDELAY);
			currentLetter++;
		}
		if (BoosterData.BoostersAvailableInGame.ContainsKey(Booster.BoosterType.FREEWORDS))
		{
			DeactivateBooster(BoosterData.BoostersAvailableInGame[Booster.BoosterType.FREEWORDS]);
		}
		freeWordsFrame.gameObject.SetActive(false);
		freeWordsFrameSmall.gameObject.SetActive(false);
	}

	#endregion

	#region UI Related

	private int GetNumberOfOccupiedSlots()
	{
		int count = 0;
		for (int i = 0; i < activeSlots.Count; i++)
		{
			if (activeSlots[i].GameTileAssigned != null)
			{
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// Starts the timer on the first call. When the timer completes, the flash toggles. The off
	/// phase lasts BOOSTER_EXTRATIME_FLASH_DELAY for extra time, otherwise TIMER_FLASH_FAST_DELAY
	/// when less than TIMER_FLASH_FAST_START remains, or the slow delay below
	/// TIMER_FLASH_SLOW_START. The on phase uses the extra-time or normal flash duration.
	/// </summary>
	private void FlashMeter(bool extraTime)
	{
		if (!meterFlashTimer.Started)
		{
			meterFlashTimer.Start();
		}
		if (meterFlashTimer.Complete(true))
		{
			if (timerFlash.gameObject.activeSelf)
			{
				timerFlash.gameObject.SetActive(false);
				if (extraTime)
				{
					meterFlashTimer.Limit = Constants.BOOSTER_EXTRATIME_FLASH_DELAY;
				}
				else if (GameManager.Instance.SessionSystem.CurrentSession.SessionData.Round.Duration - GameManager.Instance.SessionSystem.CurrentSession.SessionData.Round.Elapsed < Constants.TIMER_FLASH_FAST_START)
				{
					meterFlashTimer.Limit = Constants.TIMER_FLASH_FAST_DELAY;
				}
				else if (GameManager.Instance.SessionSystem.CurrentSession.SessionData.Round.Duration - GameManager.Instance.SessionSystem.CurrentSession.SessionData.Round.Elapsed < Constants.TIMER_FLASH_SLOW_START)
				{
					meterFlashTimer.Limit = Constants.TIMER_FLASH_SLOW_DELAY;
				}
			}
			else
			{
				timerFlash.gameObject.SetActive(true);
				meterFlashTimer.Limit = extraTime ? Constants.BOOSTER_EXTRATIME_FLASH_DURATION : Constants.TIMER_FLASH_DURATION;
			}
		}
	}

	#endregion

	#region Miscellaneous
	/// <summary>
	/// Converts screen pixels to 0..1 viewport values, clamped so a pointer outside the window
	/// stays at the edge, then maps them through the UI camera. For example, (540, 960) on a
	/// 1080×1920 screen becomes (0.5, 0.5).
	/// </summary>
	public Vector3 UnityPositionToNGUIPosition(Vector3 position)
	{
		position = new Vector3(Mathf.Clamp01(position.x / Screen.width), Mathf.Clamp01(position.y / Screen.height), 0f);
		position = uiCamera.ViewportToWorldPoint(position);
		return position;
	}

	public Vector3 NGUIPositionToUnityPosition(Vector3 position)
	{
		position = uiCamera.WorldToScreenPoint(position);
		return position;
	}

	/// <summary>
	/// A valid word scores double when nextWordDouble is set, and the DOUBLE booster then restarts
	/// inactive with its delay. The free-word timer is pushed back so at least
	/// BOOSTER_FREEWORDS_MINDELAY remains before the next free word. An invalid entry is recorded
	/// once in IncorrectWordsPlayed.
	/// </summary>
	public void Submit()
	{
		if (!GameManager.Instance.SessionSystem.CurrentSession.SessionData.Round.Complete)
		{
			if (wordField.Valid)
			{
				if (nextWordDouble)
				{
					PlayWord(this, Constants.BOOSTER_DOUBLEWORD_MULT);
					UpdateBooster(BoosterData.BoostersAvailableInGame[Booster.BoosterType.DOUBLE], false, Constants.BOOSTER_DOUBLEWORD_DELAY);
					doubleWordFrame.gameObject.SetActive(false);
					doubleWordTab.gameObject.SetActive(false);
					nextWordDouble = false;
				}
				else
				{
					PlayWord(this);
				}
				if (BoosterData.BoostersAvailableInGame.ContainsKey(Booster.BoosterType.FREEWORDS))
				{
					Timer indicatorTimer = BoosterData.BoostersAvailableInGame[Booster.BoosterType.FREEWORDS].Timer;
					if (indicatorTimer.Limit - indicatorTimer.CurrentTime < Constants.BOOSTER_FREEWORDS_MINDELAY)
					{
						indicatorTimer.CurrentTime = indicatorTimer.Limit - Constants.BOOSTER_FREEWORDS_MINDELAY;
					}
					indicatorTimer.Start();
				}
			}
			else if (!GameManager.Instance.SessionSystem.CurrentSession.SessionData.IncorrectWordsPlayed.Contains(wordField.Entry))
			{
				GameManager.Instance.SessionSystem.CurrentSession.SessionData.IncorrectWordsPlayed.Add(wordField.Entry);
			}
		}
	}

	public void Cancel()
	{
		if (!GameManager.Instance.SessionSystem.CurrentSession.SessionData.Round.Complete)
		{
			GameManager.Instance.SessionSystem.CurrentSession.SessionData.ClearWord();
			AudioManager.Instance.Play("CANCEL_WORD");
			// Without clearLocked, the locked tiles go back to their standard slots and other
			// tiles are dropped.
			ClearSlots();
		}
	}

	/// <summary>
	/// Searches left from the cursor for the nearest placed tile. A locked tile stays, and the
	/// cursor moves to its left. An unlocked tile is lifted, its slot removed if the row is above
	/// the minimum, and the tile discarded. If afterwards no unlocked tile remains and every locked
	/// tile is right of the cursor, Cancel resets the word; for example [_, L, _, _, L] with the
	/// cursor at 0 cancels.
	/// </summary>
	public override void Back()
	{
		if (lastAssignedSlotIndex >= 0 && lastAssignedSlotIndex < activeSlots.Count)
		{
			GameTile gameTile = null;
			for (int i = lastAssignedSlotIndex; i >= 0; i--)
			{
				gameTile = activeSlots[i].GameTileAssigned;
				if (gameTile != null)
				{
					lastAssignedSlotIndex = i;
					break;
				}
			}
			if (gameTile)
			{
				if (gameTile.IsLocked)
				{
					if (gameTile.SlotAssigned.Index > 0)
					{
						lastAssignedSlotIndex = gameTile.SlotAssigned.Index - 1;
					}
				}
				else
				{
					AudioManager.Instance.Play("PICK_UP_TILE");
					activeSlots[lastAssignedSlotIndex].GameTileAssigned = null;

					int slotAssignedIndex = gameTile.SlotAssigned.Index;
					gameTile.SlotAssigned = null;
					if (slotsVisible > Constants.MIN_SLOTS_VISIBLE)
					{
						RemoveSlot(slotAssignedIndex);
						slotsVisible--;
					}

					if (gameTile.PreviousSlotIndex > 0)
					{
						lastAssignedSlotIndex = gameTile.PreviousSlotIndex - 1;
					}

					DiscardTile(gameTile);
					gameTile = null;

					UpdateSlots(false);
				}
			}
		}
		ValidateSlots();
		bool clear = true;
		for (int i = 0; i < activeSlots.Count; i++)
		{
			if (activeSlots[i].GameTileAssigned)
			{
				if (!activeSlots[i].GameTileAssigned.IsLocked || lastAssignedSlotIndex >= i)
				{
					clear = false;
					break;
				}
			}
		}
		if (clear)
		{
			Cancel();
		}
	}

	/// <summary>
	/// Completes the first tutorial event when the round has not started and the entry matches its
	/// word. The played word is removed from the free-word pool. The recorded score is the word's
	/// score times the multiplier, rounded: 12 × 1.5 records 18.
	/// </summary>
	private static void PlayWord(InGameMenu gameMenu, float multiplier = 1f)
	{
		if (!GameManager.Instance.SessionSystem.CurrentSession.SessionData.Round.Started && 
            GameManager.Instance.SessionSystem.CurrentSession.TutorialSession != null && 
            GameManager.Instance.SessionSystem.CurrentSession.TutorialSession.TutorialEvents.Count > 0 && 
            GameManager.Instance.SessionSystem.CurrentSession.TutorialSession.TutorialEvents[0].Word == gameMenu.wordField.Entry)
		{
			GameManager.Instance.SessionSystem.CurrentSession.TutorialSession.TutorialEvents[0].Complete = true;
		}
		if (gameMenu.possibleFreeWords.Contains(gameMenu.wordField.Entry))
		{
			gameMenu.possibleFreeWords.Remove(gameMenu.wordField.Entry);
		}
		GameManager.Instance.SessionSystem.CurrentSession.SessionData.PlayWord(gameMenu.wordField.Entry, Mathf.RoundToInt(gameMenu.wordField.Score * multiplier));
		AudioManager.Instance.Play("SUBMIT_WORD");
		gameMenu.playerScoreLabel.text = GameManager.Instance.SessionSystem.CurrentSession.SessionData.Score.ToString();
		gameMenu.ClearSlots();
	}

	#endregion

	#region Booster Functions

	public static bool BoosterExtraTime(InGameMenu gameMenu)
	{
		Debug.Log("Extra time on counter");
		// Sets the duration to 140 outright rather than adding to it.
		GameManager.Instance.SessionSystem.CurrentSession.SessionData.Round.Duration = 140;
		return true;
	}

	public static bool BoosterDouble(InGameMenu gameMenu)
	{
		Debug.Log("Next word is double");
		// Submit reads this flag and clears it after doubling the next valid word.
		gameMenu.nextWordDouble = true;
		return true;
	}

	public static bool BoosterFreeWords(InGameMenu gameMenu)
	{
		// Random.Range with int arguments excludes the upper bound, so any entry can be picked.
		// The booster is not activated while the pool is empty.
		string randomWord = gameMenu.possibleFreeWords[UnityEngine.Random.Range(0, gameMenu.possibleFreeWords.Count)];
		Debug.Log("Free word: " + randomWord);
		// The coroutine runs on the menu, so it stops if the menu object is disabled.
		gameMenu.StartCoroutine(gameMenu.PlaceFreeWord(randomWord));
		return true;
	}

	public static bool BoosterKeyboardMult(InGameMenu gameMenu)
	{
		Debug.Log("Keyboard letter gets extra points");
		// Random.Range with int bounds excludes the upper bound, so any key can be chosen.
		gameMenu.keyMultKeyboardTile = gameMenu.keyboardTiles[UnityEngine.Random.Range(0, gameMenu.keyboardTiles.Count)];
		gameMenu.keyMultKeyboardTile.IsKeyMult = true;
		return true;
	}

	public static bool BoosterSlotMult(InGameMenu gameMenu)
	{
		Debug.Log("Slot gets extra points");
		// Picks from [count/4, count − count/4), which leaves out the outer quarter at each end;
		// with 9 slots that is indexes 2 to 6.
		gameMenu.slotMultSlotIndex = UnityEngine.Random.Range(gameMenu.activeSlots.Count / 4, gameMenu.activeSlots.Count - gameMenu.activeSlots.Count / 4);
		gameMenu.ActiveSlots[gameMenu.SlotMultSlotIndex].IsSlotMult = true;
		return true;
	}

	#endregion
}
