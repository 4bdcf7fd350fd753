using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Base of every menu. MenuManager calls InitializeBase once at start-up, before any game system
/// exists; Initialize runs on the first Enable, when the systems are there.
/// </summary>
public abstract class Menu : MonoBehaviour
{
	/// <summary>
	/// The UI is laid out for this fixed width; the height follows the screen's aspect.
	/// </summary>
	private const float MENU_WIDTH = 1080.0f;

	protected bool initialized = false;
	protected Transform content = null;
	protected Vector3 contentPosition = Vector3.zero;
	protected int manualHeight = 0;
	protected UICamera menuCamera = null;

	private TransitionObject[] transitionObjects = new TransitionObject[0];

	#region Properties
	public bool HandlingRequest { get { return RequestData.HandlingRequest(this); } }
	public float MenuWidth { get { return MENU_WIDTH; } }
	public UICamera MenuCamera { get { return menuCamera; } }
	public TransitionObject[] TransitionObjects { get { return transitionObjects; } }
	#endregion

	#region Initialization
	/// <summary>
	/// Runs before the game systems exist, so it only looks up this menu's own objects, and
	/// leaves the menu inactive until it is first enabled.
	/// </summary>
	public virtual void InitializeBase()
	{
		menuCamera = transform.FindChild("Camera").GetComponent<UICamera>();
		manualHeight = Mathf.RoundToInt(MENU_WIDTH * Screen.height / Screen.width);
		transitionObjects = GetComponentsInChildren<SwipeTransition>(true);

		gameObject.SetActive(false);
	}

	/// <summary>
	/// Finds the menu's PanelContent, under whichever anchor holds it, and keeps its layout position.
	/// </summary>
	protected virtual void Initialize()
	{
		if (!initialized)
		{
			content = FindContent(transform);
			if (content == null)
			{
				content = transform.FindChild("Panel").FindChild("Anchor_CENTER").FindChild("PanelContent");
			}
			contentPosition = content.localPosition;

			initialized = true;
		}
	}

	private static Transform FindContent(Transform parent)
	{
		foreach (Transform child in parent)
		{
			if (child.name == "PanelContent")
			{
				return child;
			}

			Transform found = FindContent(child);
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}
	#endregion

	#region Show/Hide
	public virtual void Enable()
	{
		Initialize();
		Show();
	}

	public virtual void Disable()
	{
		Hide();
	}

	/// <summary>
	/// Activates the menu and places its content above the ad banner.
	/// </summary>
	public virtual void Show()
	{
		gameObject.SetActive(true);
		UpdateContentPosition();
	}

	public virtual void Hide()
	{
		gameObject.SetActive(false);
	}

	public virtual void Clear()
	{
	}

	public virtual void Back()
	{
	}

	/// <summary>
	/// The banner is gone, so the content moves down to its place.
	/// </summary>
	public virtual void AdsRemoved()
	{
		UpdateContentPosition();
	}

	/// <summary>
	/// Answer of UserSystem.ValidateUser to the menu that asked.
	/// </summary>
	public virtual void UserValidated(Dictionary<string, object> data)
	{
	}

	private void UpdateContentPosition()
	{
		if (content != null)
		{
			content.localPosition = contentPosition + (Vector3)(GameManager.Instance.AdvertSystem.BannerSize * 0.5f);
		}
	}

	/// <summary>
	/// Sets the shared overlay before the menu shows; credits are only shown to a logged in user.
	/// </summary>
	public void UpdateBaseElements()
	{
		MenuManager.Instance.BaseElements.UpdateAnchors(true, true, GameManager.Instance.UserSystem.Profile.LoggedIn);
	}
	#endregion

	#region Touch
	public void DisableTouch()
	{
		menuCamera.enabled = false;
	}

	public void EnableTouch()
	{
		menuCamera.enabled = true;
	}
	#endregion

	#region Transition
	public void SetTransitionPosition(Vector3 position)
	{
		foreach (TransitionObject transitionObject in transitionObjects)
		{
			transitionObject.SetPosition(position);
		}
	}

	public void StartTransition(Vector3 targetPosition)
	{
		foreach (TransitionObject transitionObject in transitionObjects)
		{
			transitionObject.TargetPosition = targetPosition;
			transitionObject.StartCoroutine(transitionObject.Transition());
		}
	}

	/// <summary>
	/// True once every transition object has arrived; a menu without any is complete at once.
	/// </summary>
	public bool TransitionComplete()
	{
		foreach (TransitionObject transitionObject in transitionObjects)
		{
			if (!transitionObject.Complete)
			{
				return false;
			}
		}
		return true;
	}
	#endregion
}
