/*
 * Drives the switch from one menu to another. StartTransition records both menus and the settings,
 * blocks touch on both menus, and then either slides them sideways or hands control to the loading
 * screen's coroutine. Update polls each frame until both slides or the loading screen report that
 * they are done. Stop then re-enables touch, resets the positions or shuts down the loading
 * screen, and clears the menu references so the polling ends.
 */
using UnityEngine;

public class MenuTransition : MonoBehaviour
{
	LoadingScreen loadingScreen;
	
	Menu previousMenu;
	Menu currentMenu;
	
	MenuManager.TransitionTypes transitionType;
	MenuManager.EnableTypes enableType;
	MenuManager.DisableTypes disableType;
	
	public LoadingScreen LoadingScreen
	{
		get { return loadingScreen; }
	}
	
	public void Start()
	{
		// Cached once from MenuManager; the LOAD cases in StartTransition, Update and Stop all use
		// it.
		loadingScreen = MenuManager.Instance.MenuScripts["LoadingScreen"] as LoadingScreen;
	}
	
	public void StartTransition(Menu _previousMenu, Menu _currentMenu, MenuManager.TransitionTypes _transitionType, MenuManager.DisableTypes _disableType, MenuManager.EnableTypes _enableType)
	{
		previousMenu = _previousMenu;
		currentMenu = _currentMenu;
		transitionType = _transitionType;
		disableType = _disableType;
		enableType = _enableType;
		
		previousMenu.DisableTouch();
		currentMenu.DisableTouch();
		
		switch(transitionType)
		{
		// currentMenu swipes from left to right, previousMenu swipes right to left
		case MenuManager.TransitionTypes.SWIPE_LEFT:
			
			MenuManager.Instance.EnableMenu(currentMenu, enableType);
			
			// The old menu slides out one menu width to the left while the new menu starts one
			// width to the right and slides to zero; with a width of 640 the old menu moves to
			// -640 and the new one moves from 640 to 0.
			previousMenu.StartTransition(new Vector3(-previousMenu.MenuWidth, 0, 0));
			
			currentMenu.SetTransitionPosition(new Vector3(currentMenu.MenuWidth, 0, 0));
			currentMenu.StartTransition(Vector3.zero);
			break;
		// currentMenu swipes from right to left, previousMenu swipes left to right
		case MenuManager.TransitionTypes.SWIPE_RIGHT:
			
			MenuManager.Instance.EnableMenu(currentMenu, enableType);
			
			previousMenu.StartTransition(new Vector3(previousMenu.MenuWidth, 0, 0));
			
			currentMenu.SetTransitionPosition(new Vector3(-currentMenu.MenuWidth, 0, 0));
			currentMenu.StartTransition(Vector3.zero);
			break;
		// currentMenu as a loading screen appears
		case MenuManager.TransitionTypes.LOAD:
			
			loadingScreen.Enable();
			
			StartCoroutine(loadingScreen.Transition(previousMenu, currentMenu, disableType, enableType));
			
			break;
		}
	}
	
	void Update()
	{
		// Clear nulls both menus, so after Stop this check keeps Update idle even though
		// transitionType is not reset.
		if(transitionType != MenuManager.TransitionTypes.NONE &&
			previousMenu != null && currentMenu != null)
		{
			switch(transitionType)
			{
			case MenuManager.TransitionTypes.SWIPE_LEFT:
			case MenuManager.TransitionTypes.SWIPE_RIGHT:
				
				if(previousMenu.TransitionComplete() && currentMenu.TransitionComplete())
				{
					MenuManager.Instance.DisableMenu(previousMenu, disableType);
					Stop();
				}
				break;
			case MenuManager.TransitionTypes.LOAD:
			
				if(loadingScreen.Complete)
				{
					Stop();
				}
				break;
			}
		}
	}
	
	void Stop()
	{
		previousMenu.EnableTouch();
		currentMenu.EnableTouch();
		
		switch(transitionType)
		{
		case MenuManager.TransitionTypes.SWIPE_LEFT:
		case MenuManager.TransitionTypes.SWIPE_RIGHT:
			currentMenu.SetTransitionPosition(Vector3.zero);
			previousMenu.SetTransitionPosition(Vector3.zero);
			break;
		case MenuManager.TransitionTypes.LOAD:
			loadingScreen.Stop();
			loadingScreen.Disable();
			break;
		}
		
		Clear();
	}
	
	void Clear()
	{
		previousMenu = null;
		currentMenu = null;
	}
}
