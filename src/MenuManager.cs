using System.Collections.Generic;
using UnityEngine;

public class MenuManager : MonoBehaviour
{
	private static MenuManager instance = null;
	public static MenuManager Instance
	{
		get { return instance; }
	}

	// Enums
	public enum TransitionTypes { NONE, LOAD, SWIPE_LEFT, SWIPE_RIGHT }
	public enum DisableTypes { DISABLE, HIDE }
	public enum EnableTypes { ENABLE, SHOW }

	// References
	private Popup popup;
	private LargePopup largePopup;
	private ConfirmPopup confirmPopup;
	private MenuTransition transition;
	private BaseElements baseElements;
	
	// Lists/Dictionaries
	private List<GameObject> menuObjects = new List<GameObject>();
	private Dictionary<string, Menu> menuScripts = new Dictionary<string, Menu>();

	// Variables
	private Menu currentMenu;
	private Menu previousMenu;

	// Properties
	public Dictionary<string, Menu> MenuScripts { get { return menuScripts; } }
	public Popup Popup { get { return popup; } }
	public LargePopup LargePopup { get { return largePopup; } }
	public ConfirmPopup ConfirmPopup { get { return confirmPopup; } }
	public MenuTransition Transition { get { return transition; } }
	public BaseElements BaseElements { get { return baseElements; } }
	public Menu CurrentMenu { get { return currentMenu; } }

	/// <summary>
	/// The default 0 values for disableType and enableType are DISABLE and ENABLE. Without a
	/// transition, the old menu is switched off before the new one is switched on. With a
	/// transition, MenuTransition handles both.
	/// </summary>
	public void ChangeMenu(Menu menu, TransitionTypes transitionType = TransitionTypes.NONE, DisableTypes disableType =
		0, EnableTypes enableType = 0, LoadingScreen.ScreenTypes[] screenType = null, string loadingText = "")
	{
		// This is a very flawed way of changing menus, and should not
		// be used often, because the current and target menu
		// will have the same disable and enable type
		if (currentMenu != null && transitionType == TransitionTypes.NONE)
			DisableMenu(currentMenu, disableType);

		// Update menu references
		previousMenu = currentMenu;
		currentMenu = menu;

		// Check the menu exists, and transition type is none
		if (currentMenu != null && transitionType == TransitionTypes.NONE)
			EnableMenu(currentMenu, enableType);

		// Transition
		if (transitionType != TransitionTypes.NONE)
		{
			// LOAD with a null screenType keeps the loading screen's previous types and text.
			if (transitionType == TransitionTypes.LOAD && screenType != null)
			{
				// Clear out screen type and set it again, always use union so that other menus, not
				// only the loading screen, will be displayed when loading
				((LoadingScreen)(MenuScripts["LoadingScreen"])).ScreenType.Clear();
				((LoadingScreen)(MenuScripts["LoadingScreen"])).ScreenType.AddRange(screenType);

				((LoadingScreen)(MenuScripts["LoadingScreen"])).LoadingText = loadingText;
			}

			// Transition
			transition.StartTransition(previousMenu, currentMenu, transitionType, disableType, enableType);
		}
	}

	public void DisableMenu(Menu menu, DisableTypes disableType)
	{
		// Determine how to disable the menu
		switch (disableType)
		{
			case DisableTypes.HIDE:
				menu.Hide();
				break;
			case DisableTypes.DISABLE:
				menu.Disable();
				break;
		}
	}

	public void EnableMenu(Menu menu, EnableTypes enableType)
	{
		menu.UpdateBaseElements();

		// Determine how to enable the menu
		switch (enableType)
		{
			case EnableTypes.SHOW:
				menu.Show();
				break;
			case EnableTypes.ENABLE:
				menu.Enable();
				break;
		}
	}
	
	public Menu PreviousMenu { get { return previousMenu; } }

	// Initialization
	public void Initialize()
	{
		// Keys are the runtime type names of the menus, so two panels with the same Menu type
		// throw on Add. The Popup, LargePopup, ConfirmPopup and BaseElements lookups below need
		// those exact class names under "Menus".
		instance = this;

		// Fetch Panels Folder
		Transform panelsFolder = GameObject.Find("Menus").transform;

		// Find Panel Objects
		foreach (Transform panel in panelsFolder)
			menuObjects.Add(panel.gameObject);

		// Find Panel Scripts
		foreach (GameObject menuObject in menuObjects)
		{
			if (menuObject != null)
			{
				Menu menu = menuObject.GetComponent(typeof(Menu)) as Menu;
				if (menu != null)
				{
					// Add Script To Dictionary
					menuScripts.Add(menu.GetType().ToString(), menu);
				
					// Initialize Script
					menu.InitializeBase();
				}
			}
		}

		// Assign references
		popup = menuScripts["Popup"] as Popup;
		largePopup = menuScripts["LargePopup"] as LargePopup;
		confirmPopup = menuScripts["ConfirmPopup"] as ConfirmPopup;
		transition = gameObject.AddComponent<MenuTransition>();
		baseElements = menuScripts["BaseElements"] as BaseElements;
	}
	
	#region Popup Menu Methods
	public void OpenPopup(string titleKey, string descriptionKey, string buttonKey, System.Action onClose, Session session =
		null, int creditsReward = 0)
	{
		// Open Popup
		popup.Open(titleKey, descriptionKey, buttonKey, onClose, session, creditsReward);
	}
	
	public void OpenPopup(string titleKey, string descriptionKey, string buttonKey = "", Session session = null, int
		creditsReward = 0)
	{
		// Open Popup
		popup.Open(titleKey, descriptionKey, buttonKey, session, creditsReward);
	}
	
	public void ClosePopup(Menu targetMenu = null)
	{
		// Close Popup
		popup.Close(targetMenu);
	}
	
	public float PopupTimeLeft()
	{
		// Returns 0 while the popup is hidden or finished, so callers can treat a positive result
		// as "popup still counting down".
		return (popup.gameObject.activeSelf && !popup.Complete) ? popup.TimeLeft : 0.0f;
	}
	#endregion
	
	#region Large Popup Menu Methods
	public void OpenLargePopup(string titleKey, string descriptionKey, string buttonKey = "", Session session =
		null, int creditsReward = 0)
	{
		// Open Popup
		largePopup.Open(titleKey, descriptionKey, buttonKey, session, creditsReward);
	}
	
	public void CloseLargePopup(Menu targetMenu = null)
	{
		// Close Popup
		largePopup.Close(targetMenu);
	}
	
	public float LargePopupTimeLeft()
	{
		return (largePopup.gameObject.activeSelf && !largePopup.Complete) ? largePopup.TimeLeft : 0.0f;
	}
	#endregion

	#region Confirm Popup Methods
	public void OpenConfirmPopup(string titleKey, string descriptionKey, string confirmBtn, string declineBtn,
		System.Action onConfirm, System.Action onDecline, Session session = null, int creditsReward = 0)
	{
		// Open is given the confirm text as its button key, then Setup assigns both buttons and
		// their callbacks.
		confirmPopup.Open(titleKey, descriptionKey, confirmBtn, session, creditsReward);
		confirmPopup.Setup(confirmBtn, declineBtn, onConfirm, onDecline);
	}
	#endregion
	
}
