/*
 * Drives two kinds of letter tile: GameTile is a tile placed in or moving to a word slot, and
 * KeyboardTile is a key on the on-screen keyboard. Both look up their child widgets by name in
 * Initialize, so Initialize must run before any property setter or Update touches those widgets.
 * Each frame, GameTile eases toward its slot's TargetPosition and raises its draw depth while
 * moving. It also turns a short tap into a discard through the menu, shrinks and destroys itself
 * after Drop, and copies the key-mult and slot-mult state from the menu and its slot. KeyboardTile
 * times each press to tell a click from a pick-up and maps its letter to a KeyCode.
 */
using UnityEngine;

public class GameTile : MonoBehaviour
{
	private Transform cachedTransform;
	private Tile myTile;
	private SlotTile slotAssigned;

	private UILabel myLetterLabel;
	private UILabel myScoreLabel;
	private UISprite myBackgroundSprite;

	private UISprite myKeyMultFrameSprite, myKeyMultCircleSprite;
	private UILabel myKeyMultLabel;
	private UISlicedSprite myKeyMultSprite;
	private float keyMultOriginalYScale;

	private InGameMenu gameMenu;

	private bool isLocked;
	/// <summary>
	/// Stays -1 until Initialize supplies the lock index.
	/// </summary>
	private int lockIndex = -1;

	private bool touched, clicked;
	private float touchStart;
	private Vector3 touchStartPosition;
	private bool dropped;

	/// <summary>
	/// Written only by the SlotAssigned setter. Drop clears slotAssigned directly, so a drop leaves
	/// this value unchanged.
	/// </summary>
	private int previousSlotIndex = -1;

	private bool isSlotMult, isKeyMult;

	public Transform CachedTransform
	{
		get { return cachedTransform; }
	}

	public Tile MyTile
	{
		get { return myTile; }
		set { myTile = value; }
	}

	public SlotTile SlotAssigned
	{
		get { return slotAssigned; }
		set
		{
			// Records the old slot's Index before replacing it. The value is -1 when there was no
			// slot, or when that slot is no longer in the menu's ActiveSlots.
			previousSlotIndex = (slotAssigned != null ? slotAssigned.Index : -1);
			slotAssigned = value;
		}
	}

	public int PreviousSlotIndex
	{
		get { return previousSlotIndex; }
	}

	public UILabel MyLetterLabel
	{
		get { return myLetterLabel; }
	}

	public UILabel MyScoreLabel
	{
		get { return myScoreLabel; }
	}

	public UISprite MyBackgroundSprite
	{
		get { return myBackgroundSprite; }
	}

	public bool IsLocked
	{
		get { return isLocked; }
	}

	public int LockIndex
	{
		get { return lockIndex; }
	}

	public bool Touched
	{
		get { return touched; }
	}

	public bool Clicked
	{
		get { return clicked; }
	}

	public bool IsSlotMult
	{
		get { return isSlotMult; }
		set
		{
			isSlotMult = value;
			// The shown score is the base score times each active multiplier; for example, a score
			// of 3 with both flags set shows 3 * BOOSTER_KEYMULT * BOOSTER_SLOTMULT. IsKeyMult
			// uses the same formula, so the result does not depend on which flag is set first.
			myScoreLabel.text = (myTile.Score * (isKeyMult ? Constants.BOOSTER_KEYMULT : 1) * (isSlotMult ? Constants.BOOSTER_SLOTMULT : 1)).ToString();
		}
	}

	public bool IsKeyMult
	{
		get { return isKeyMult; }
		set
		{
			// Shows or hides the four key-mult overlay widgets as a group, then recomputes the
			// score label.
			isKeyMult = value;

			if (isKeyMult)
			{
				myKeyMultFrameSprite.gameObject.SetActive(true);
				myKeyMultSprite.gameObject.SetActive(true);
				myKeyMultCircleSprite.gameObject.SetActive(true);
				myKeyMultLabel.gameObject.SetActive(true);
			}
			else
			{
				myKeyMultFrameSprite.gameObject.SetActive(false);
				myKeyMultSprite.gameObject.SetActive(false);
				myKeyMultCircleSprite.gameObject.SetActive(false);
				myKeyMultLabel.gameObject.SetActive(false);
			}

			myScoreLabel.text = (myTile.Score * (isKeyMult ? Constants.BOOSTER_KEYMULT : 1) * (isSlotMult ? Constants.BOOSTER_SLOTMULT : 1)).ToString();
		}
	}

	public void Initialize(Tile _myTile, bool _isLocked, int _lockIndex)
	{
		cachedTransform = this.transform;
		myTile = _myTile;

		isLocked = _isLocked;
		lockIndex = _lockIndex;

		// The menu is fetched from MenuManager's script registry under the "InGameMenu" key and
		// cast to InGameMenu.
		gameMenu = (InGameMenu)MenuManager.Instance.MenuScripts["InGameMenu"];

		myLetterLabel = cachedTransform.FindChild("Letter").GetComponent<UILabel>();
		myScoreLabel = cachedTransform.FindChild("ScoreValue").GetComponent<UILabel>();
		myBackgroundSprite = cachedTransform.FindChild("Background").GetComponent<UISprite>();
		myKeyMultFrameSprite = cachedTransform.FindChild("KeyMultFrame").GetComponent<UISprite>();
		myKeyMultCircleSprite = cachedTransform.FindChild("KeyMultCircle").GetComponent<UISprite>();
		myKeyMultLabel = cachedTransform.FindChild("KeyMultLabel").GetComponent<UILabel>();
		myKeyMultSprite = cachedTransform.FindChild("KeyMultTimer").GetComponent<UISlicedSprite>();
		// The timer bar's starting height is kept so SetKeyMultTimeValue can scale it relative to
		// that height.
		keyMultOriginalYScale = myKeyMultSprite.cachedTransform.localScale.y;

		myLetterLabel.text = _myTile.Letter;
		myScoreLabel.text = _myTile.Score.ToString();

		// Locked tiles start at the resting depths 3–7 with an orange background. Unlocked tiles
		// keep their prefab depths until Update assigns them.
		if (isLocked)
		{
			myBackgroundSprite.depth = 3;
			myKeyMultSprite.depth = 4;
			myKeyMultFrameSprite.depth = 5;
			myLetterLabel.depth = 5;
			myScoreLabel.depth = 5;
			myKeyMultCircleSprite.depth = 6;
			myKeyMultLabel.depth = 7;
			myBackgroundSprite.spriteName = "orange_tile";
		}
	}

	private void Update()
	{
		if (slotAssigned != null)
		{
			// Within 1 unit of the target, the tile snaps into place and drops to the resting
			// depths 3–7. Farther away, it lerps toward the target at depths 8–12, so a moving
			// tile draws above resting ones.
			if (cachedTransform.localPosition != slotAssigned.TargetPosition)
			{
				if (Vector2.Distance(cachedTransform.localPosition, slotAssigned.TargetPosition) < 1)
				{
					myBackgroundSprite.depth = 3;
					myKeyMultSprite.depth = 4;
					myKeyMultFrameSprite.depth = 5;
					myLetterLabel.depth = 5;
					myScoreLabel.depth = 5;
					myKeyMultCircleSprite.depth = 6;
					myKeyMultLabel.depth = 7;
					cachedTransform.localPosition = slotAssigned.TargetPosition;
				}
				else
				{
					myBackgroundSprite.depth = 8;
					myKeyMultSprite.depth = 9;
					myKeyMultFrameSprite.depth = 10;
					myLetterLabel.depth = 10;
					myScoreLabel.depth = 10;
					myKeyMultCircleSprite.depth = 11;
					myKeyMultLabel.depth = 12;
					// The factor Time.deltaTime * 15 is about 0.25 at 60 fps, so each frame covers
					// a quarter of the remaining distance.
					cachedTransform.localPosition = Vector2.Lerp(cachedTransform.localPosition, slotAssigned.TargetPosition, Time.deltaTime * 15);
				}
			}

			if (!touched)
			{
				// Scale eases back to the menu's GameObjectScalar, except while the tile is being
				// held.
				cachedTransform.localScale = Vector2.Lerp(cachedTransform.localScale, new Vector2(1, 1) * gameMenu.GameObjectScalar, Time.deltaTime * 15);
			}

			// A click is consumed here, once: the tile's slot is discarded, the slots are
			// revalidated, and the flag is cleared. Locked tiles ignore clicks.
			if (clicked && !isLocked)
			{
				gameMenu.DiscardTileFromSlot(slotAssigned);
				gameMenu.ValidateSlots();
				clicked = false;
			}
		}
		else
		{
			// A tile with no slot gets the highest depths, 13–17, so it draws above both resting
			// and moving slotted tiles.
			myBackgroundSprite.depth = 13;
			myKeyMultSprite.depth = 14;
			myKeyMultFrameSprite.depth = 15;
			myLetterLabel.depth = 15;
			myScoreLabel.depth = 15;
			myKeyMultCircleSprite.depth = 16;
			myKeyMultLabel.depth = 17;
		}

		if (dropped)
		{
			// Each frame, the dropped tile shrinks toward zero and falls 320 units per second. It
			// destroys itself once its scale magnitude is below 0.1.
			cachedTransform.localScale = Vector2.Lerp(cachedTransform.localScale, Vector2.zero, Time.deltaTime * 15);
			cachedTransform.localPosition += new Vector3(0, -320f * Time.deltaTime, 0);

			if (cachedTransform.localScale.magnitude < 0.10f)
			{
				Destroy(gameObject);
			}
		}
		// Set key mult
		if (gameMenu.KeyMultKeyboardTile == null)
		{
			// With no key-mult keyboard tile in the menu, the highlight is switched off.
			if (isKeyMult) IsKeyMult = false;
		}
		else
		{
			// The highlight is switched on only for the unlocked tile whose Tile reference matches
			// the menu's key-mult keyboard tile. It is not switched off here while the menu still
			// has a key-mult tile.
			if (!isKeyMult && gameMenu.KeyMultKeyboardTile.MyTile == myTile && !isLocked)
			{
				IsKeyMult = true;
			}
			// The timer bar is updated from the KEYBOARDMULT booster's Timer whenever the menu has
			// a key-mult tile, whether or not this tile is highlighted.
			SetKeyMultTimeValue(BoosterData.BoostersAvailableInGame[Booster.BoosterType.KEYBOARDMULT].Timer.TimePercentage);
		}
		// Set slot mult
		if (slotAssigned != null && slotAssigned.IsSlotMult)
		{
			if (!isSlotMult) IsSlotMult = true;
		}
		else
		{
			if (isSlotMult) IsSlotMult = false;
		}
	}

	private void SetKeyMultTimeValue(float val)
	{
		// The bar height is the original height times (1 - val): val 0 gives a full bar, 0.25
		// gives 75%, and 1 collapses it.
		myKeyMultSprite.cachedTransform.localScale = new Vector3(myKeyMultSprite.cachedTransform.localScale.x, keyMultOriginalYScale * (1 - val), myKeyMultSprite.cachedTransform.localScale.z);
	}

	public void StartTouch()
	{
		touched = true;
		touchStart = Time.time;
		touchStartPosition = cachedTransform.localPosition;
	}

	public void StopTouch()
	{
		if (touched)
		{
			touched = false;

			// A press counts as a click only if it lasted under 0.4 s and moved less than
			// DISTANCE_FROM_TILE_TO_DISCARD from where it started; anything else counts as a drag.
			if (Time.time - touchStart < 0.4f && Vector2.Distance(cachedTransform.localPosition, touchStartPosition) < Constants.DISTANCE_FROM_TILE_TO_DISCARD)
			{
				clicked = true;
			}
			else
			{
				clicked = false;
			}
		}
	}

	public void Drop()
	{
		// After this, Update skips the slot branch and runs the shrink-and-fall animation until
		// the tile is destroyed.
		dropped = true;
		slotAssigned = null;
		touched = false;
	}
}

public class KeyboardTile : MonoBehaviour
{
	private Transform cachedTransform;
	private BoxCollider cachedCollider;
	private Tile myTile;
	private UILabel myLetterLabel;
	private UILabel myScoreLabel;
	private UISprite myBackgroundSprite;

	private UISprite myKeyMultFrameSprite, myKeyMultCircleSprite;
	private UILabel myKeyMultLabel;
	private UISlicedSprite myKeyMultSprite;
	private float keyMultOriginalYScale;

	private bool touched, clicked;
	private float touchStart;
	/// <summary>
	/// Set by Update once a press has lasted CLICKTIME_FOR_KEYBOARD_TILES, and cleared on release.
	/// </summary>
	private bool pickedUp;

	private KeyCode mKeyCode;

	private InGameMenu gameMenu;

	public Transform CachedTransform
	{
		get { return cachedTransform; }
	}

	public BoxCollider CachedCollider
	{
		get { return cachedCollider; }
	}

	public Tile MyTile
	{
		get { return myTile; }
		set { myTile = value; }
	}

	public UILabel MyLetterLabel
	{
		get { return myLetterLabel; }
	}

	public UILabel MyScoreLabel
	{
		get { return myScoreLabel; }
	}

	public UISprite MyBackgroundSprite
	{
		get { return myBackgroundSprite; }
	}

	public bool Touched
	{
		get { return touched; }
	}

	public bool Clicked
	{
		get { return clicked; }
		set { clicked = value; }
	}

	public bool PickedUp
	{
		get { return pickedUp; }
	}

	public KeyCode MKeyCode
	{
		get { return mKeyCode; }
	}

	/// <summary>
	/// Write-only. The score label shows Score * BOOSTER_KEYMULT when set, and the plain score
	/// otherwise; slot multipliers do not apply to keyboard tiles.
	/// </summary>
	public bool IsKeyMult
	{
		set
		{
			if (value)
			{
				myKeyMultFrameSprite.gameObject.SetActive(true);
				myKeyMultSprite.gameObject.SetActive(true);
				myKeyMultCircleSprite.gameObject.SetActive(true);
				myKeyMultLabel.gameObject.SetActive(true);
				myScoreLabel.text = (myTile.Score * Constants.BOOSTER_KEYMULT).ToString();
			}
			else
			{
				myKeyMultFrameSprite.gameObject.SetActive(false);
				myKeyMultSprite.gameObject.SetActive(false);
				myKeyMultCircleSprite.gameObject.SetActive(false);
				myKeyMultLabel.gameObject.SetActive(false);
				myScoreLabel.text = myTile.Score.ToString();
			}
		}
	}

	public void Initialize(Tile _myTile)
	{
		cachedTransform = this.transform;
		cachedCollider = this.GetComponent<BoxCollider>();

		myLetterLabel = cachedTransform.FindChild("Letter").GetComponent<UILabel>();
		myScoreLabel = cachedTransform.FindChild("ScoreValue").GetComponent<UILabel>();
		myBackgroundSprite = cachedTransform.FindChild("Background").GetComponent<UISprite>();
		myKeyMultFrameSprite = cachedTransform.FindChild("KeyMultFrame").GetComponent<UISprite>();
		myKeyMultCircleSprite = cachedTransform.FindChild("KeyMultCircle").GetComponent<UISprite>();
		myKeyMultLabel = cachedTransform.FindChild("KeyMultLabel").GetComponent<UILabel>();
		myKeyMultSprite = cachedTransform.FindChild("KeyMultTimer").GetComponent<UISlicedSprite>();
		keyMultOriginalYScale = myKeyMultSprite.cachedTransform.localScale.y;

		// Must come after the label lookups above, because UpdateTile writes to those labels.
		UpdateTile(_myTile);

		gameMenu = (InGameMenu)MenuManager.Instance.MenuScripts["InGameMenu"];
	}

	public void UpdateTile(Tile _myTile)
	{
		myTile = _myTile;
		myLetterLabel.text = _myTile.Letter;
		myScoreLabel.text = _myTile.Score.ToString();
		// Enum.Parse ignores case here. It throws if the letter is not a KeyCode name, such as a
		// multi-character or accented letter.
		mKeyCode = (KeyCode)System.Enum.Parse(typeof(KeyCode), _myTile.Letter, true);
	}

	private void Update()
	{
		// A press that lasts long enough turns into a pick-up while the key is still held.
		if (touched && Time.time - touchStart >= Constants.CLICKTIME_FOR_KEYBOARD_TILES)
		{
			pickedUp = true;
		}

		if (gameMenu.KeyMultKeyboardTile != null)
		{
			SetKeyMultTimeValue(BoosterData.BoostersAvailableInGame[Booster.BoosterType.KEYBOARDMULT].Timer.TimePercentage);
		}
	}

	public void StartTouch()
	{
		touched = true;
		touchStart = Time.time;
	}

	public void StopTouch()
	{
		if (touched)
		{
			touched = false;
			pickedUp = false;

			// A release before the pick-up threshold is a click. Clicked has a public setter so
			// the code that handles the click can clear it.
			if (Time.time - touchStart < Constants.CLICKTIME_FOR_KEYBOARD_TILES)
			{
				clicked = true;
			}
			else
			{
				clicked = false;
			}
		}
	}

	public void SetKeyMultTimeValue(float val)
	{
		myKeyMultSprite.cachedTransform.localScale = new Vector3(myKeyMultSprite.cachedTransform.localScale.x, keyMultOriginalYScale * (1 - val), myKeyMultSprite.cachedTransform.localScale.z);
	}
}
