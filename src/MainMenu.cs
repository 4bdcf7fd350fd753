/*
 * Runs the main menu screen, which lists game sessions in a "your turn" section and a "their turn"
 * section inside a draggable scroll panel. Enable looks up the UI objects once, forces a session
 * reload through Show, and sizes the panel on its first pass. LoadSessions clears the rows and
 * sets flags; LateUpdate reads them a frame later, adds loading indicator rows and asks the
 * session system to load. UpdateSessions, when called, swaps the indicators for one row per
 * session. LateUpdate also drives a pull-to-refresh indicator, and the remaining methods handle
 * navigation, TV show games, row management, the promo panel and ad removal.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

public class MainMenu : Menu
{
    #region Unity Inspector Variables

    [SerializeField]
    private GameObject yourTurnGameSessionPrefab = null;
    [SerializeField]
    private GameObject theirTurnGameSessionPrefab = null;
	[SerializeField]
	private GameObject loadingIndicatorPrefab = null;

    #endregion

    #region Private Variables

    /// <summary>
    /// Loading indicator rows, made by InitObject with a null session. UpdateSessions destroys
    /// them, and pull-to-refresh in LateUpdate runs only while this list is empty.
    /// </summary>
    private List<GameObject> panelObjects = new List<GameObject>();
    private Vector3 panelStartPosition = Vector3.zero;
    private GameObject yourTurnBackgroundSprite = null;
    private GameObject theirTurnBackgroundSprite = null;
    private Transform yourTurnParentHolder = null;
    private Transform theirTurnParentHolder = null;
    private UIDraggablePanel sessionsPanel = null;
    private Transform sessionsPanelCollider = null;
    /// <summary>
    /// Stays 0 until Enable's first layout pass, so LoadSessions skips ResetPanel before the panel
    /// has been sized.
    /// </summary>
    private float panelClipRangeW = 0.0f;
    private Transform yourTurnObject = null;
    private Transform theirTurnObject = null;
    private Transform footerObject = null;
    private Transform dragIndicator = null;
    private GameObject logoObject = null;
    private Vector3 dragIndicatorPosition = new Vector3();
    private UITable mainMenuTable = null;
    private UITable yourTurnTable = null;
    private UITable theirTurnTable = null;
    /// <summary>
    /// Row counts per section. UpdateScrollView uses them to set the section background heights.
    /// </summary>
    private int yourTurnSessions = 0;
    private int theirTurnSessions = 0;
    /// <summary>
    /// Session rows in creation order, across both sections. Each row's Index counts only within
    /// its own section.
    /// </summary>
    private List<MainMenuSession> sessions = new List<MainMenuSession>();
    private Timer refreshTimer = new Timer(Constants.REFRESH_TIME, true);
    private UICheckbox yourTurnManageCheckbox = null;
    private UICheckbox theirTurnManageCheckbox = null;
    private GameObject removeAds = null;
    /// <summary>
    /// Set while a pull past the top is in progress, so that the release is handled once when touch
    /// ends.
    /// </summary>
    private bool hasDragged = false;
    /// <summary>
    /// initializeLoading asks LateUpdate to spawn loading indicators, and skipFrame delays that by
    /// one LateUpdate.
    /// </summary>
    private bool initializeLoading = false;
    private bool skipFrame = false;
    private bool hasSeen = false;
    private GameObject promoPanel = null;

    #endregion

    #region Public Methods

    public MainMenu() : base()
    {
    }

    protected override void Initialize()
    {
        // Whatever the result, the UI lookups below run only while the flag is false.
        if (!initialized)
        {
            base.Initialize();

            // Get the UI elements
            sessionsPanel = transform.FindChild("Panel").FindChild("Anchor_TOP").FindChild("PanelContent").FindChild("SCROLLVIEW_PANEL").GetComponent<UIDraggablePanel>();
            sessionsPanelCollider = transform.FindChild("Panel").FindChild("Anchor_TOP").FindChild("PanelContent").FindChild("SCROLLVIEW_COLLIDER");
            refreshTimer.Initialize(true);

			// Elements
            mainMenuTable = sessionsPanel.transform.FindChild("TABLE").GetComponent<UITable>();
			dragIndicator = mainMenuTable.transform.FindChild("0_DRAG_INDICATOR");
			yourTurnObject = mainMenuTable.transform.FindChild("2_YOUR_TURN");
			theirTurnObject = mainMenuTable.transform.FindChild("3_THEIR_TURN");
			footerObject = mainMenuTable.transform.FindChild("4_FOOTER");
			logoObject = mainMenuTable.transform.FindChild("5_LOGO").gameObject;

			// Initialize vars
            yourTurnTable = yourTurnObject.FindChild("TABLE").GetComponent<UITable>();
            theirTurnTable = theirTurnObject.FindChild("TABLE").GetComponent<UITable>();
            dragIndicatorPosition = dragIndicator.localPosition;

            // Objects
            yourTurnBackgroundSprite = yourTurnObject.FindChild("BG").gameObject;
            theirTurnBackgroundSprite = theirTurnObject.FindChild("BG").gameObject;
            yourTurnParentHolder = yourTurnObject.FindChild("TABLE");
            theirTurnParentHolder = theirTurnObject.FindChild("TABLE");
            // The checkbox component is on the first child of each section's toggle button.
            yourTurnManageCheckbox = yourTurnObject.FindChild("DELETE_TOGGLE_BUTTON").GetChild(0).GetComponent<UICheckbox>();
            theirTurnManageCheckbox = theirTurnObject.FindChild("DELETE_TOGGLE_BUTTON").GetChild(0).GetComponent<UICheckbox>();
            removeAds = mainMenuTable.transform.FindChild("4_FOOTER").FindChild("REMOVEADS_BUTTON").gameObject;
			// Cleared so that the one-time layout block in Enable runs after this first lookup.
			// Enable then sets the flag to true, which also stops this method from running again.
			initialized = false;
			promoPanel = transform.FindChild("Panel").FindChild("Anchor_CENTER").FindChild("PromoPanel").gameObject;
        }
    }

    #region Menu Overrides

    public override void Show()
    {
        refreshTimer.Start();
        base.Show();

		// The stored value is a counter for the promo panel. A missing key reads as 3. -1 (set by
		// PromoButton) hides the panel for good, 0 to 2 are bumped by one and hide it, and
		// anything above 2 resets to 0 and leaves the panel as it is. From a missing key, one Show
		// stores 0, the next three store 1, 2 and 3 and hide it, and the one after that stores 0
		// again.
		int state = PlayerPrefs.GetInt("gamesStarted", 3);
		if (state == -1) {
			promoPanel.SetActive(false);
		} else if (state > 2) {
			state = 0;
		} else {
			state++;
			promoPanel.SetActive(false);
		}
		PlayerPrefs.SetInt("gamesStarted", state);
		PlayerPrefs.Save();
		// The remove-ads button shows only while ads are on, and the footer is hidden on web
		// builds.
		removeAds.SetActive(GameManager.Instance.AdvertSystem.AdsEnabled);
		footerObject.gameObject.SetActive(!DeviceData.Web);

        // Enable sets this flag just before calling Show, so entering through Enable always
        // reloads the sessions.
        if (GameManager.Instance.SessionSystem.ForceUpdateSessions)
        {
            LoadSessions();
        }

        // The welcome bonus is paid once. The flag is saved straight away so a restart cannot pay
        // it again.
        if (!GameManager.Instance.UserSystem.Profile.ReceivedWelcomeBonus)
        {
            GameManager.Instance.UserSystem.SaveCredits(GameManager.Instance.UserSystem.Profile.WelcomeBonus, "WELCOME");
            GameManager.Instance.UserSystem.Profile.ReceivedWelcomeBonus = true;
            HandleData.SaveGame();
        }
	}

    public override void Enable()
    {
        Initialize();
        GameManager.Instance.SessionSystem.ForceUpdateSessions = true;
        Show();

        if (!initialized)
        {
            // The clip height is the screen height minus the 286 units above the list, and the
            // panel is centred in what remains. For example, a manualHeight of 1136 gives a height
            // of 850 and a y of -(425 + 286) = -711.
            panelClipRangeW = manualHeight - 286;
            panelStartPosition = new Vector3(0.0f, -((panelClipRangeW * 0.5f) + 286), 0.0f);
            ResetPanel();
            // Puts the main table 20 units in from the left edge of the clip area, at its top.
            mainMenuTable.transform.localPosition = new Vector3((sessionsPanel.panel.clipRange.z * -0.5f) + 20, sessionsPanel.panel.clipRange.w * 0.5f, 0.0f);
            initialized = true;
        }
    }

    public override void Hide()
    {
        refreshTimer.Stop();
        base.Hide();
    }

    public override void Disable()
    {
        // Only the session rows are destroyed here. Loading indicators stay in panelObjects until
        // UpdateSessions.
        Clear();
        base.Disable();
    }

    public override void Clear()
    {
        // Destroy game session objects
        foreach (MainMenuSession session in sessions)
        {
            session.Clear();
            DestroyImmediate(session.gameObject);
        }

        sessions.Clear();
        yourTurnSessions = 0;
        theirTurnSessions = 0;
        // With both counts at zero, the section backgrounds shrink to their 40-unit minimum.
        UpdateScrollView();
    }

    #endregion

    public void LoadSessions(bool resetPanel = true)
    {
        // We need to reset the panel
        if (panelClipRangeW > 0.0f && resetPanel)
        {
            ResetPanel();
        }
        refreshTimer.Reset();

        if (sessions.Count > 0)
        {
            Clear();
        }

        // Cleared so that a later Show does not start a second load while this one is pending.
        GameManager.Instance.SessionSystem.ForceUpdateSessions = false;
        initializeLoading = true;
        // The next LateUpdate only clears skipFrame, and the one after that spawns the indicators.
        // This lets the anchors settle on the real screen size before rows are created.
        skipFrame = true;

        // The logo stays hidden while loading and comes back in UpdateSessions.
        logoObject.SetActive(false);
    }

    public void UpdateSessions()
    {
        // Destroy panel objects
        foreach (GameObject obj in panelObjects)
        {
            DestroyImmediate(obj);
        }
        panelObjects.Clear();

        // Initialize game session objects
        yourTurnSessions = 0;
        theirTurnSessions = 0;
        // Each row gets an index within its own section. For example, MyTurn flags true, false,
        // true give your-turn indices 0 and 1, a their-turn index of 0, and final counts of 2 and
        // 1.
        foreach (Session session in GameManager.Instance.SessionSystem.Sessions)
        {
            if (session.MyTurn)
            {
                // Instantiate your turn prefab
                InitObject(yourTurnGameSessionPrefab, yourTurnParentHolder, yourTurnSessions, session);
                ++yourTurnSessions;
            }
            else
            {
                // Instantiate their turn prefab
                InitObject(theirTurnGameSessionPrefab, theirTurnParentHolder, theirTurnSessions, session);
                ++theirTurnSessions;
            }
        }

        yourTurnObject.gameObject.SetActive(yourTurnSessions > 0);
        theirTurnObject.gameObject.SetActive(theirTurnSessions > 0);
        UpdateScrollView();
        // Marks the bounds as stale, so the shouldMoveVertically and bounds reads below reflect
        // the new rows.
        sessionsPanel.calculatedBounds = false;
        logoObject.SetActive(true);

        // When the content fits without scrolling, the clip height shrinks to the content height
        // plus 341. The panel and table are then placed with the same formulas Enable uses.
        if (!sessionsPanel.shouldMoveVertically)
        {
            sessionsPanel.panel.clipRange = new Vector4(sessionsPanel.panel.clipRange.x, 0.0f, sessionsPanel.panel.clipRange.z, sessionsPanel.bounds.max.y - sessionsPanel.bounds.min.y + 1 + 340);
            sessionsPanel.transform.localPosition = new Vector3(0.0f, -((sessionsPanel.panel.clipRange.w / 2) + 286), 0.0f);
            mainMenuTable.transform.localPosition = new Vector3((sessionsPanel.panel.clipRange.z * -0.5f) + 20, sessionsPanel.panel.clipRange.w * 0.5f, 0.0f);
        }

        mainMenuTable.Reposition();
        // A fresh list starts with management (delete) mode off in both sections.
        yourTurnManageCheckbox.isChecked = false;
        theirTurnManageCheckbox.isChecked = false;
    }

    public void RemoveSession(MainMenuSession session)
    {
        sessions.Remove(session);
        session.Clear();
        DestroyImmediate(session.gameObject);
        yourTurnSessions = 0;
        theirTurnSessions = 0;

        // Renumbers the remaining rows within each section, so the odd/even shading from
        // UpdateScrollView still alternates after a row is removed.
        foreach (MainMenuSession mmSession in sessions)
        {
            if (mmSession.Session.MyTurn)
            {
                mmSession.Index = yourTurnSessions;
                ++yourTurnSessions;
            }
            else
            {
                mmSession.Index = theirTurnSessions;
                ++theirTurnSessions;
            }
        }

        yourTurnObject.gameObject.SetActive(yourTurnSessions > 0);
        theirTurnObject.gameObject.SetActive(theirTurnSessions > 0);
        UpdateScrollView();
        sessionsPanel.calculatedBounds = false;

        // If the shorter content now lies outside the clip area, the scroll jumps to drag amount
        // (0, 1).
        Vector3 constraint = sessionsPanel.panel.CalculateConstrainOffset(sessionsPanel.bounds.min, sessionsPanel.bounds.max);
        if (constraint.magnitude > 0.0f)
        {
            sessionsPanel.SetDragAmount(0.0f, 1.0f, false);
        }
    }

    #endregion

    #region Private Methods

    private void ResetPanel()
    {
        // The visible height gives up the ad banner's height, and the panel and its collider shift
        // by half the banner size. AdsRemoved reloads with a reset so these are worked out again
        // from the current banner size.
        sessionsPanel.panel.clipRange = new Vector4(sessionsPanel.panel.clipRange.x, 0.0f, sessionsPanel.panel.clipRange.z, panelClipRangeW - GameManager.Instance.AdvertSystem.BannerSize.y);
        sessionsPanel.transform.localPosition = panelStartPosition + (GameManager.Instance.AdvertSystem.BannerSize * 0.5f);
        sessionsPanelCollider.localPosition = panelStartPosition + (GameManager.Instance.AdvertSystem.BannerSize * 0.5f);
        sessionsPanelCollider.localScale = new Vector3(MenuWidth, sessionsPanel.panel.clipRange.w, 1.0f);
    }

    private void InitObject(GameObject prefab, Transform parent, int index, Session session)
    {
        GameObject obj = (GameObject)Instantiate(prefab);
        // The index prefix makes row names distinct, for example one per position in the section
        // table.
        obj.name = FormatString.FormatObjectID(index) + "_" + obj.name;
        // World position, rotation and local scale are stored before parenting and put back
        // afterwards, so the prefab keeps its own scale under the new parent.
        Vector3 position = obj.transform.position;
        Quaternion rotation = obj.transform.rotation;
        Vector3 localScale = obj.transform.localScale;
        obj.transform.parent = parent;
        obj.transform.position = position;
        obj.transform.rotation = rotation;
        obj.transform.localScale = localScale;

        // A non-null session makes a session row that is set up with its index. A null session
        // makes a loading indicator, which goes into panelObjects.
        if (session != null)
        {
            sessions.Add(obj.GetComponent<MainMenuSession>());
            sessions[sessions.Count - 1].Initialize(session, index);
        }
        else
        {
            panelObjects.Add(obj);
        }
    }

    private void UpdateScrollView()
	{
        // Each background is 40 units plus 284.33 per row. For example, 3 rows give 40 + 852.99 =
        // 892.99.
        yourTurnBackgroundSprite.transform.localScale = new Vector3(yourTurnBackgroundSprite.transform.localScale.x, 40 + (yourTurnSessions * 284.33f), yourTurnBackgroundSprite.transform.localScale.z);
        theirTurnBackgroundSprite.transform.localScale = new Vector3(theirTurnBackgroundSprite.transform.localScale.x, 40 + (theirTurnSessions * 284.33f), theirTurnBackgroundSprite.transform.localScale.z);
        RepositionTables();

        for (int i = 0; i < sessions.Count; ++i)
        {
            // Rows with odd indices are inverted, so the shading alternates within each section.
            sessions[i].SetInvert(sessions[i].Index % 2 == 1);
        }
	}

    private void RepositionTables()
	{
        // The section tables are laid out before the main table that stacks them, so it can use
        // their updated sizes.
        yourTurnTable.Reposition();
        theirTurnTable.Reposition();
        mainMenuTable.Reposition();
	}

	private void LateUpdate()
	{
		// Skipping frame because initializing the session objects can mess up 
		// the anchors since they update after this function runs so it will 
		// show as the default size instead of the updated screen size
		if (!skipFrame && initializeLoading)
		{
			yourTurnObject.gameObject.SetActive(true);
			theirTurnObject.gameObject.SetActive(true);
			// The counts are set to 1 so the backgrounds are sized for the single indicator row in
			// each section.
			yourTurnSessions = 1;
			theirTurnSessions = 1;
			InitObject(loadingIndicatorPrefab, yourTurnParentHolder, 0, null);
			InitObject(loadingIndicatorPrefab, theirTurnParentHolder, 0, null);
			UpdateScrollView();
			initializeLoading = false;
            GameManager.Instance.SessionSystem.LoadSessions();
		}
		skipFrame = false;

		// LastTopSpringConstraint above zero means the list is being pulled down past its top.
		if (GameManager.Instance.InputSystem.TouchingScreen())
		{
			// Update the drag indicator position
			if (sessionsPanel.LastTopSpringConstraint > 0.0f)
			{
				// Show the indicator
				if (!dragIndicator.gameObject.activeSelf)
				{
					dragIndicator.localPosition = dragIndicatorPosition;
					dragIndicator.gameObject.SetActive(true);
				}
				// Update the position
				else
				{
					foreach (Transform child in dragIndicator)
					{
						// A child of the indicator lights up once the pull distance passes its top
						// edge (its y plus half its height), so the indicator fills in step by
						// step as the pull grows.
						if (sessionsPanel.LastTopSpringConstraint > child.localPosition.y + (child.localScale.y * 0.5f))
						{
							if (!child.gameObject.activeSelf)
							{
								child.gameObject.SetActive(true);
							}
						}
						else
						{
							if (child.gameObject.activeSelf)
							{
								child.gameObject.SetActive(false);
							}
						}
					}
				}

				hasDragged = true;
			}
		}
		else
		{
			if (hasDragged)
			{
				if (dragIndicator.gameObject.activeSelf)
				{
					// Hide the indiciator
					foreach (Transform child in dragIndicator)
					{
						child.gameObject.SetActive(false);
					}
					dragIndicator.gameObject.SetActive(false);

                    // A refresh needs no open request, no load in progress (no indicators in
                    // panelObjects), a finished refresh timer, and a pull that reached within 50
                    // units of topSpringConstraint.
                    if (!HandlingRequest && panelObjects.Count == 0 && refreshTimer.Complete() && sessionsPanel.LastTopSpringConstraint >= sessionsPanel.topSpringConstraint - 50.0f)
                    {
                        LoadSessions(false);
                        // Cleared so that the next release does not reuse this pull's distance.
                        sessionsPanel.LastTopSpringConstraint = 0.0f;
                        refreshTimer.Reset();
                    }
				}

				hasDragged = false;
			}
		}
	}

	public void Settings()
	{
        if (!HandlingRequest)
        {
            MenuManager.Instance.ChangeMenu(MenuManager.Instance.MenuScripts["SettingsMenu"], MenuManager.TransitionTypes.SWIPE_RIGHT, MenuManager.DisableTypes.HIDE, MenuManager.EnableTypes.ENABLE);
        }
	}

	public void NewGame()
	{
        if (!HandlingRequest)
        {
            MenuManager.Instance.ChangeMenu(MenuManager.Instance.MenuScripts["InviteMenu"], MenuManager.TransitionTypes.SWIPE_LEFT, MenuManager.DisableTypes.HIDE, MenuManager.EnableTypes.ENABLE);
        }
    }

    public void NewTvShowGame()
    {
        if (!HandlingRequest)
        {
            MenuManager.Instance.OpenPopup("POPUP_TVSHOW_RETRIEVINGDATA_TITLE", "POPUP_TVSHOW_RETRIEVINGDATA_DESCRIPTION", string.Empty);

            // In the editor, a hard-coded dictionary stands in for the service reply, and the
            // success handler is called directly after closing the popup.
            if (Application.isEditor)
            {
                var data = new Dictionary<string, object>
                {
                    { "showid", 1 },
                    { "lettercombination", "A,E" },
                    { "validdate", "201410211150" },
                    { "doctype", "tvshows" },
                };
                var mockData = new TVShowData(data);

                MenuManager.Instance.ClosePopup();
                OnCurrentTVShowSuccess(mockData);
            }
            else
            {
                GameManager.Instance.TVShowSystem.GetCurrentTVShow(OnCurrentTVShowSuccess, OnCurrentTVShowFailed);
            }
        }
    }

    private void OnCurrentTVShowSuccess(TVShowData tvShowData)
    {
        // A null result means no show is running now, so up to 3 upcoming shows are requested
        // instead.
        if (tvShowData != null)
        {
            bool isAnonymous = GameManager.Instance.UserSystem.Profile.UserType == UserProfile.UserTypes.Anonymous;

            // If user is anonymous, sync and ask to continue to tvshow
            if (isAnonymous)
            {
                // An anonymous user must confirm the warning popup first. Its continue action then
                // starts the show.
                System.Action actions = () =>
                {
                    PlayTVShow(tvShowData);
                };
                MenuManager.Instance.OpenPopup("POPUP_TVSHOW_WARNING_ANONYMOUS_TITLE", "POPUP_TVSHOW_WARNING_ANONYMOUS_DESCRIPTION", "POPUP_BUTTON_CONTINUE", actions);
                return;
            }

            // If not anonymous, just continue
            PlayTVShow(tvShowData);
        }
        else
        {
            // Not available, grab the upcoming shows
            GameManager.Instance.TVShowSystem.GetUpcomingTVShows(3, OnUpcomingTVShowsSuccess, OnUpcomingTVShowsFailed);
        }
    }

    private void OnCurrentTVShowFailed(string error)
    {
        MenuManager.Instance.OpenPopup("POPUP_UNKNOWN_ERROR_TITLE", "POPUP_UNKNOWN_ERROR_DESCRIPTION");
    }

    private void OnUpcomingTVShowsSuccess(TVShowData[] shows)
    {
        // A null or empty array falls through to the generic error popup.
        if (shows != null && shows.Length > 0)
        {
            // The clamped count picks the description key, and placeholders [date1] to [dateN] are
            // replaced in it. For example, 5 shows give a count of 3, the key
            // "POPUP_TVSHOW_UPCOMINGSHOWS_3_DESCRIPTION", and 3 dates filled in.
            int showCount = Mathf.Clamp(shows.Length, 1, 3);

            // Translate months
            var culture = new CultureInfo(Localization.instance.Get("POPUP_TVSHOW_DATE_CULTUREINFO_KEY"));
            string dateFormat = Localization.instance.Get("POPUP_TVSHOW_DATE_FORMAT");

            // Title and description
            string title = Localization.instance.Get("POPUP_TVSHOW_UPCOMINGSHOWS_TITLE");
            string description = Localization.instance.Get("POPUP_TVSHOW_UPCOMINGSHOWS_" + showCount + "_DESCRIPTION");

            for (int i = 0; i < showCount; i++)
            {
                string date = shows[i].date.ToString(dateFormat, culture);
                description = description.Replace("[date" + (i + 1) + "]", date);
            }

            MenuManager.Instance.OpenLargePopup(title, description);
        }
        else
        {
            ShowGenericTVShowErrorPopup();
        }
    }

    private void OnUpcomingTVShowsFailed(string error)
    {
        ShowGenericTVShowErrorPopup();
    }

    private void ShowGenericTVShowErrorPopup()
    {
        MenuManager.Instance.OpenPopup("POPUP_TVSHOW_UPCOMINGSHOWS_TITLE", "POPUP_TVSHOW_UPCOMINGSHOWS_ERROR_DESCRIPTION");
    }

    private void PlayTVShow(TVShowData tvShowData)
    {
        // The dictionary setting is read from the InviteMenu script so the TV show session uses
        // the same dictionary.
        int dictionary = (MenuManager.Instance.MenuScripts["InviteMenu"] as InviteMenu).Dictionary;
        TVShowSession tvshowSession = new TVShowSession(tvShowData, dictionary);
        tvshowSession.Initialize();
        GameManager.Instance.SessionSystem.LoadSessionData(tvshowSession.Session);
    }

    public void OnManageSessionsUpdated(bool enabled)
    {
        // Applies the state to every row in both sections, unlike the two per-section toggles
        // below.
        foreach (MainMenuSession session in sessions)
        {
            session.SetManagable(enabled);
        }
    }

    public void ManageYourTurnSessions()
    {
        if (!HandlingRequest)
        {
            // The checkbox is flipped here by hand, and only your-turn rows follow its new state.
            bool delete = !yourTurnManageCheckbox.isChecked;
            yourTurnManageCheckbox.isChecked = delete;

            foreach (MainMenuSession session in sessions)
            {
                if (session.Session.MyTurn)
                {
                    session.SetManagable(delete);
                }
            }
        }
    }

    public void ManageTheirTurnSessions()
    {
        if (!HandlingRequest)
        {
            // This mirrors the your-turn toggle, but only for rows where it is not the player's
            // turn.
            bool delete = !theirTurnManageCheckbox.isChecked;
            theirTurnManageCheckbox.isChecked = delete;

            foreach (MainMenuSession session in sessions)
            {
                if (!session.Session.MyTurn)
                {
                    session.SetManagable(delete);
                }
            }
        }
    }

	public void RemoveAds()
	{
        MenuManager.Instance.OpenPopup("POPUP_PROCESSING_TITLE", "POPUP_IAP_WAITING_DESCRIPTION", string.Empty);
        // Opens a waiting popup and picks the remove-ads product as the current purchase.
        GameManager.Instance.InAppPurchaseSystem.CurrentPurchase = GameManager.Instance.InAppPurchaseSystem.GetPurchaseByProductType(InAppPurchase.ProductTypes.REMOVE_ADS);
    }

    public override void AdsRemoved()
    {
        // Reloading with a panel reset works out the clip area again from the current banner size.
        removeAds.SetActive(false);
        LoadSessions();
    }

    public void LikeTwitter()
    {
        PlatformUtility.OpenURL(Constants.TWITTER_PAGE_URL);
    }

    public void LikeFacebook()
    {
        PlatformUtility.OpenURL(Constants.FACEBOOK_PAGE_URL);
    }

    public override void Back()
    {
        if (!HandlingRequest)
        {
            GameManager.Instance.UserSystem.HandleLogout();
        }
    }

	public void PromoButton()
	{
		// -1 stops Show from counting, so the promo panel never comes back. This is stored even
		// when the menu change below is skipped.
		PlayerPrefs.SetInt("gamesStarted", -1);
		PlayerPrefs.Save();

		if (!MenuManager.Instance.CurrentMenu.HandlingRequest)
		{
			// The transition is a swipe only when the current menu has transition objects;
			// otherwise it is none.
			MenuManager.Instance.ChangeMenu(MenuManager.Instance.MenuScripts["BuyCreditsMenu"], MenuManager.Instance.CurrentMenu.TransitionObjects.Length > 0 ? MenuManager.TransitionTypes.SWIPE_LEFT : MenuManager.TransitionTypes.NONE, MenuManager.DisableTypes.HIDE, MenuManager.EnableTypes.ENABLE);
			promoPanel.SetActive(false);
		}
	}

	public void PromoClose()
	{
		// Hides the panel for this visit only. The stored counter is left unchanged.
		promoPanel.SetActive(false);
	}

    #endregion
}
