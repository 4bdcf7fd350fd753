using UnityEngine;
using System.Collections;

public class GameManager : MonoBehaviour {
	/// <summary>
	/// The GameState enumerator describes which GameState stage the game is currently in.
	/// </summary>
	public enum GameState {
		NULL,		// NULL, based on no condition.
		MENU,		// Within the original menu's
		LOADING,	// Within various loading stages
		INGAME		// Within the game itself
	}
	
	private GameState currentGameState;		// The current game state.
	private GameState previousGameState;	// The previous game state.
	
	// Systems.
	private InputSystem inputSystem;					// The input system.
	private UserSystem userSystem;						// The user system.
	private SessionSystem sessionSystem;				// The session system.
	private TVShowSystem tvShowSystem;					// The tv system.
	private ImageSystem imageSystem;					// The image system.
	private InAppPurchaseSystem inAppPurchaseSystem;	// The iap system.
	private SocialNetworkSystem socialNetworkSystem;	// The social network system.
	private PushSystem pushSystem;						// The push notifications system.
	private TimerSystem timerSystem;					// The timer system.
	private AdvertSystem advertSystem;					// The advert system.
	
	static private GameManager instance = null;		// Static self reference.
	
	/// <summary>
	/// Gets the instance of the singleton.
	/// </summary>
	/// <value>Singleton instance</value>
	public static GameManager Instance { get { return instance; } }

	/// <summary>
	/// Gets or sets the current state of the game. Setting the value will result in Deinitilization of the old gamestate
	/// setting the previousGameState variable to currentGameString, setting the new state to CurrentGameState and initializing the new game state.
	/// </summary>
	/// <value>The new GameState</value>
	public GameState CurrentGameState {
		get { return currentGameState; }
		set {
			// Setting the same state again does nothing, so neither DeInitGameState nor
			// InitGameState runs and a state cannot be re-entered by assigning it twice.
			if(value != currentGameState) {
				// Order matters: DeInitGameState switches on the state being left, so it must run
				// before currentGameState is overwritten, and InitGameState must run after so it
				// sees the new state.
				DeInitGameState();
				
				previousGameState = currentGameState;
				
				currentGameState = value;
				
				InitGameState();
			}
		}
	}

	/// <summary>
	/// Gets the previous state of the game.
	/// </summary>
	/// <value>The previous state.</value>
	public GameState PreviousGameState { get { return previousGameState; } }
	
	/// <summary>
	/// Gets the InputSystem instance.
	/// </summary>
	/// <value>InputSystem instance</value>
	public InputSystem InputSystem { get { return inputSystem; } }
	
	/// <summary>
	/// Gets the user system instance.
	/// </summary>
	/// <value>User system instance</value>
	public UserSystem UserSystem { get { return userSystem; } }

	/// <summary>
	/// Gets the session system instance.
	/// </summary>
	/// <value>Session system instance</value>
	public SessionSystem SessionSystem { get { return sessionSystem; } }

	/// <summary>
	/// Gets the tv show system instance.
	/// </summary>
	/// <value>Tv show system instance</value>
	public TVShowSystem TVShowSystem { get { return tvShowSystem; } }
	
	/// <summary>
	/// Gets the image system instance.
	/// </summary>
	/// <value>Image system instance</value>
	public ImageSystem ImageSystem { get { return imageSystem; } }
	
	/// <summary>
	/// Gets the in app purchase system instance.
	/// </summary>
	/// <value>Iap system instance</value>
	public InAppPurchaseSystem InAppPurchaseSystem { get { return inAppPurchaseSystem; } }

	/// <summary>
	/// Gets the social network system instance.
	/// </summary>
	/// <value>Social network system instance</value>
	public SocialNetworkSystem SocialNetworkSystem { get { return socialNetworkSystem; } }
	
	/// <summary>
	/// Gets the push system instance.
	/// </summary>
	/// <value> System instance</value>
	public PushSystem PushSystem { get { return pushSystem; } }
	
	/// <summary>
	/// Gets the timer system instance.
	/// </summary>
	/// <value> System instance</value>
	public TimerSystem TimerSystem { get { return timerSystem; } }
	
	/// <summary>
	/// Gets the advert system instance.
	/// </summary>
	/// <value> System instance</value>
	public AdvertSystem AdvertSystem { get { return advertSystem; } }
	
	/// <summary>
	/// Initialize this instance on Start.
	/// </summary>
	private void Start() {
		// The singleton is only assigned in Start, not Awake, so any script reading
		// GameManager.Instance in its own Awake or earlier Start gets null. A second GameManager
		// would overwrite this reference.
		instance = this;
		
		// Initialize contains no yield before its last line, so all of its setup runs
		// synchronously inside this Start call; only the final yield returns control to Unity.
		StartCoroutine(Initialize());
	}
	
	/// <summary>
	/// Starts the gamemanager and all it's systems.
	/// </summary>
	private IEnumerator Initialize() {
		// Set application values
		Application.targetFrameRate = 60;
		Application.runInBackground = true;
		Input.multiTouchEnabled = false;
		
		// Call the Initialize of the following scripts.
		GameObject.Find("MenuManager").GetComponent<MenuManager>().Initialize();
		// Both managers are found by exact GameObject name; if either object is missing or
		// renamed, Find returns null and the GetComponent call throws, stopping the rest of
		// startup.
		GameObject.Find("AudioManager").GetComponent<AudioManager>().Initialize();
		
		// Initiale InputSystem
		inputSystem = gameObject.AddComponent<InputSystem>();
		
		// Initialize TimerSystem
		timerSystem = gameObject.AddComponent<TimerSystem>();
		
		// Initiale UserSystem
		userSystem = gameObject.AddComponent<UserSystem>();
		
		// Initialize SessionSystem
		sessionSystem = gameObject.AddComponent<SessionSystem>();
		
		// Initiale TVShowSystem
		tvShowSystem = gameObject.AddComponent<TVShowSystem>();
		
		// Initiale ImageSystem
		imageSystem = gameObject.AddComponent<ImageSystem>();

		// Initiale In AppPurchaseSystem
		inAppPurchaseSystem = gameObject.AddComponent<InAppPurchaseSystem>();

		// Initiale SocialNetworkSystem
		socialNetworkSystem = gameObject.AddComponent<SocialNetworkSystem>();
		
		// Initiale PushNotificationsSystem
		pushSystem = gameObject.AddComponent<PushSystem>();
		
		// Initialize AdvertSystem
		advertSystem = gameObject.AddComponent<AdvertSystem>();
		
		// Initiale CameraSettings
		CameraSettings.GameCamera = GameObject.Find("GameCamera").GetComponent<Camera>();
		
		// PreLoad the dictionaries
		WordDictionaryData.LoadDictionaries();
		
		// Initiale DeviceData
		DeviceData.Initialize();
		
		// Initiale TileData
		TileData.Initialize();
		
		// Initiale BoosterData
		BoosterData.Initialize();
		
		// Initiale FriendData
		FriendData.Initialize();

		// Inititiale TutorialData
		TutorialData.Initialize();
		
		// Initialize the users.
		userSystem.Initialize();
		
		// Initialize the sessions
		sessionSystem.Initialize();
		
		// Initialize the tv shows
		tvShowSystem.Initialize();
		
		// Initialize the images.
		imageSystem.Initialize();
		
		// Initalize the advert system.
		advertSystem.Initialize();
		
		// Initialize the in app purchases
		inAppPurchaseSystem.Initialize();
		
		// Initialize the social networks.
		socialNetworkSystem.Initialize();
		
		// Initialize the handle data.
		HandleData.Init();
		
		// Set Language
		Options.Language = "Nederlands";
		
		// Set localization langauge
		Localization.instance.currentLanguage = Options.Language;
		
		// Update Invite Dictionary
		((InviteMenu) MenuManager.Instance.MenuScripts["InviteMenu"]).UpdateDictionary(Options.LanguageIndex);

		// Set GameState to Menu
		CurrentGameState = GameState.MENU;

		// Go to MenuState by loading the Menu Scene
		MenuManager.Instance.ChangeMenu(MenuManager.Instance.MenuScripts[((Options.Language.Length > 0) ? "SplashMenu" : "LanguageSelectMenu")], MenuManager.TransitionTypes.NONE, MenuManager.DisableTypes.DISABLE, MenuManager.EnableTypes.ENABLE, null, string.Empty);
		
		// The single yield only ends the coroutine after the first frame; nothing waits on the
		// systems, so the order of the calls above is the whole startup order.
		yield return null;
	}
	
	/// <summary>
	/// Update the GameManager every frame.
	/// </summary>
	private void Update() {
		// Update the GameState
		UpdateGameState();
		
		// Set Escape Key to 'Back'
		if(Input.GetKeyUp(KeyCode.Escape)) MenuManager.Instance.CurrentMenu.SendMessage("Back");
	}

	/// <summary>
	/// Inits the new gamestate.
	/// </summary>
	private void InitGameState() {
		switch(currentGameState) {
			case GameState.MENU:
				// A null current menu only happens on the first entry into MENU during startup,
				// because the first ChangeMenu runs after this state is set. In that case the
				// intro plays before the menu music; later returns to MENU play the menu music
				// alone.
				if(MenuManager.Instance.CurrentMenu == null) AudioManager.Instance.PlayQueue(new string[2]{"INTRO","MENU"}, false);
				else AudioManager.Instance.Play("MENU", false, 0f);
				break;
			case GameState.LOADING:
				// do nothing
				break;
			case GameState.INGAME:
				// Entering INGAME without a session falls back to DebugSession so that InGameMenu
				// always has a session to show.
				if(sessionSystem.CurrentSession == null) sessionSystem.DebugSession();
				
				// Entering INGAME always switches to InGameMenu behind a MATCH_BEGINS loading
				// screen, so callers change the state rather than the menu themselves.
				MenuManager.Instance.ChangeMenu(MenuManager.Instance.MenuScripts["InGameMenu"], MenuManager.TransitionTypes.LOAD, MenuManager.DisableTypes.DISABLE, MenuManager.EnableTypes.ENABLE, new LoadingScreen.ScreenTypes[1]{LoadingScreen.ScreenTypes.MATCH_BEGINS}, string.Empty);
				break;
		}
	}

	/// <summary>
	/// De-inits the old gamestate.
	/// </summary>
	private void DeInitGameState() {
		switch(currentGameState) {
			case GameState.MENU:
				// do nothing
				break;
			case GameState.LOADING:
				// do nothing
				break;
			case GameState.INGAME:
				// do nothing
				break;
		}
	}

	/// <summary>
	/// Updates the GameState.
	/// </summary>
	private void UpdateGameState() {
		switch(currentGameState) {
		case GameState.MENU:
			// do nothing
			break;
		case GameState.LOADING:
			// do nothing
			break;
		case GameState.INGAME:
			// do nothing
			break;
		}
	}
	
	/// <summary>
	/// Clears the PlayerPrefs.
	/// </summary>
	[ContextMenu("Clear PlayerPrefs")]
	public void ClearPlayerPrefs() {
		// This deletes every saved PlayerPrefs key for the application, not only keys written by
		// this class. It is reachable from the component's context menu in the editor.
		PlayerPrefs.DeleteAll();
	}
}
