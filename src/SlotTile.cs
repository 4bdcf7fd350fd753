/*
 * A word slot that holds at most one GameTile and eases each frame toward its TargetPosition. Free
 * and Occupied both come from the assigned tile reference. Index is the slot's position in the
 * menu's ActiveSlots list. Whenever the menu's ghost tile is inactive, Update restores a
 * background that Hide made transparent. The slot-mult flag shows or hides the hat sprite and
 * label and tints the background magenta.
 */
using UnityEngine;

public class SlotTile : MonoBehaviour
{
	private Transform cachedTransform;
	private GameTile gameTileAssigned;
	private Vector3 targetPosition;
	private bool isSlotMult;

	private UISprite myBackgroundSprite;
	private UISprite mySlotMultHatSprite;
	private UILabel mySlotMultLabel;
	
	private InGameMenu gameMenu;

	public Transform CachedTransform
	{
		get { return cachedTransform; }
	}

	public bool Free
	{
		get { return gameTileAssigned == null; }
	}

	public bool Occupied
	{
		get { return gameTileAssigned != null; }
	}
	
	public int Index
	{
		// "gameMenu &&" uses Unity's object-to-bool test, so Index returns -1 before Initialize
		// and for slots not in ActiveSlots. Contains and IndexOf each scan the list.
		get { return gameMenu && gameMenu.ActiveSlots.Contains(this) ? gameMenu.ActiveSlots.IndexOf(this) : -1; }
	}

	public bool IsSlotMult
	{
		get { return isSlotMult; }
		set
		{
			isSlotMult = value;
			UpdateSlotMult(isSlotMult);
		}
	}

	public GameTile GameTileAssigned
	{
		get { return gameTileAssigned; }
		set { gameTileAssigned = value; }
	}

	public Vector3 TargetPosition
	{
		get { return targetPosition; }
		set { targetPosition = value; }
	}

	public UISprite MyBackgroundSprite
	{
		get { return myBackgroundSprite; }
	}

	public void Initialize()
	{
		cachedTransform = this.transform;
		
		gameMenu = (InGameMenu)MenuManager.Instance.MenuScripts["InGameMenu"];
		myBackgroundSprite = cachedTransform.FindChild("Background").GetComponent<UISprite>();
		mySlotMultHatSprite = cachedTransform.FindChild("SlotMultHat").GetComponent<UISprite>();
		mySlotMultLabel = cachedTransform.FindChild("SlotMultLabel").GetComponent<UILabel>();
	}

	public void UpdateSlotMult(bool active)
	{
		mySlotMultHatSprite.gameObject.SetActive(active);
		mySlotMultLabel.gameObject.SetActive(active);
		myBackgroundSprite.color = (active ? Color.magenta : Color.white);
	}

	private void Update()
	{
		// A Hide lasts only while the ghost tile is active; once it is inactive, Show runs every
		// frame.
		if (!gameMenu.GhostTile.gameObject.activeSelf)
		{
			Show();
		}

		cachedTransform.localPosition = Vector2.Lerp(cachedTransform.localPosition, targetPosition, Time.deltaTime * 15);
	}

	private void OnEnable()
	{
		// OnEnable can run before Initialize on first enable, which is why the sprite is checked
		// for null. Setting white clears both a hidden alpha and the magenta slot-mult tint.
		if (myBackgroundSprite != null)
		{
			myBackgroundSprite.color = Color.white;
		}
	}

	public void Show()
	{
		// Only a fully transparent background is restored; any other alpha is left as it is.
		if (myBackgroundSprite.color.a == 0)
		{
			myBackgroundSprite.color = new Color(myBackgroundSprite.color.r, myBackgroundSprite.color.g, myBackgroundSprite.color.b, 1);
		}
	}

	public void Hide()
	{
		myBackgroundSprite.color = new Color(myBackgroundSprite.color.r, myBackgroundSprite.color.g, myBackgroundSprite.color.b, 0);
	}
}
