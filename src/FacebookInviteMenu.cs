/*
 * Shows the scrolling list of Facebook friends for invites, together with the alphabet slider used
 * to jump through it. Initialize finds the child objects, sets up the slider, and either starts a
 * Facebook link or requests friend data. UpdateFriends builds one button per friend and records
 * the alphabetical anchors. It gives those anchors to the slider, which scrolls the list back
 * through MoveToAnchor. Enable sizes the scroll view to the screen height minus the advert banner,
 * and loads the friends on first use if that has not happened yet.
 */
using System.Collections.Generic;
using UnityEngine;

public class FacebookInviteMenu : Menu
{
    [SerializeField]
    private GameObject facebookFriendButton;
    [SerializeField]
    private GameObject facebookFriendButtonHolder;

    private Transform loadIndicator;
    private Transform friendsPanelBackground;
    private Transform friendsPanelBorder;
    private Transform friendsPanelCollider;
    private UIDraggablePanel friendsPanel;
    private UITable friendsTable;
    private float friendsTableY;
    private Transform maskBottom;
    private FacebookSlider slider;
    private bool friendsLoaded;
    /// <summary>
    /// Keyed by friend ID, so each ID can appear only once; Dictionary.Add throws on a repeat.
    /// </summary>
    private Dictionary<string, FacebookInviteButton> friends = new Dictionary<string, FacebookInviteButton>();
    public Dictionary<string, FacebookInviteButton> Friends { get { return friends; } }

    public void UpdateFriends()
    {
        // With no friends yet, friendsLoaded stays false, so the next Enable calls this again and
        // the load indicator stays on.
        if (FriendData.Friends[UserProfile.UserTypes.Facebook].Count == 0)
            return;

        Dictionary<char, FacebookInviteButton> anchors = new Dictionary<char, FacebookInviteButton>();

        for (int i = 0; i < FriendData.Friends[UserProfile.UserTypes.Facebook].Count; i++)
        {
            GameObject friendButton = (GameObject)Instantiate(facebookFriendButton);
            // The object ID from FormatObjectID(i) is put in front of the name so each copy's name
            // carries its list position.
            friendButton.name = FormatString.FormatObjectID(i) + "_" + friendButton.name;

            // The prefab's world position, rotation and scale are reapplied as local values after
            // reparenting, so each copy keeps the prefab's layout relative to the holder.
            Vector3 scale = friendButton.transform.position;
            Quaternion rotation = friendButton.transform.rotation;
            Vector3 parentScale = friendButton.transform.localScale;
            friendButton.transform.parent = facebookFriendButtonHolder.transform;
            friendButton.transform.localPosition = scale;
            friendButton.transform.localRotation = rotation;
            friendButton.transform.localScale = parentScale;

            friends.Add(FriendData.Friends[UserProfile.UserTypes.Facebook][i].ID, friendButton.transform.FindChild("Button").GetComponent<FacebookInviteButton>());
            friends[FriendData.Friends[UserProfile.UserTypes.Facebook][i].ID].Initialize(FriendData.Friends[UserProfile.UserTypes.Facebook][i], i);

            // Friends flagged FirstIndex become jump targets keyed by the first character of their
            // display name; a second friend with the same key would make Add throw.
            if (FriendData.Friends[UserProfile.UserTypes.Facebook][i].FirstIndex)
                anchors.Add(FriendData.Friends[UserProfile.UserTypes.Facebook][i].DisplayName[0], friends[FriendData.Friends[UserProfile.UserTypes.Facebook][i].ID]);
        }

        // The '#' entry points at the top of the list, but only when the first friend has the game
        // installed.
        if (FriendData.Friends[UserProfile.UserTypes.Facebook][0].Installed)
            anchors.Add('#', friends[FriendData.Friends[UserProfile.UserTypes.Facebook][0].ID]);

        // The slider must already be initialized by Initialize, because SetAnchors indexes its
        // created entries.
        slider.SetAnchors(anchors);
        friendsTable.Reposition();

        friendsLoaded = true;
        loadIndicator.gameObject.SetActive(false);
        // Marked static only after the table has been repositioned with every button in place.
        friendsPanel.panel.widgetsAreStatic = true;

        GameManager.Instance.ImageSystem.LoadFacebookImages();
    }

    protected override void Initialize()
    {
        if (!initialized)
        {
            base.Initialize();

            Transform facebookPanel = transform.FindChild("Panel").FindChild("Anchor_TOP").FindChild("PanelContent").FindChild("FacebookPanel");
            loadIndicator = facebookPanel.FindChild("LOAD_INDICATOR");
            friendsPanelBackground = facebookPanel.FindChild("SCROLLVIEW_BACKGROUND");
            friendsPanelBorder = facebookPanel.FindChild("SCROLLVIEW_BORDER");
            friendsPanelCollider = facebookPanel.FindChild("SCROLLVIEW_COLLIDER");
            friendsPanel = transform.FindChild("SCROLLVIEW_PANEL").GetComponent<UIDraggablePanel>();
            friendsTable = friendsPanel.transform.FindChild("TABLE").GetComponent<UITable>();
            maskBottom = facebookPanel.FindChild("MASK_BOTTOM");
            slider = transform.FindChild("Panel").FindChild("Anchor_TOPRIGHT").FindChild("PanelContent").FindChild("Slider").GetComponent<FacebookSlider>();
            slider.Initialize(MenuCamera.GetComponent<Camera>());

            // A player not logged into Facebook starts a link. A logged-in player whose own
            // profile is not a Facebook one requests friend data. A Facebook-profile user triggers
            // neither call here.
            if (!GameManager.Instance.SocialNetworkSystem.IsLoggedIn(SocialNetworkType.Facebook))
                GameManager.Instance.SocialNetworkSystem.Link(SocialNetworkType.Facebook, string.Empty, string.Empty);
            else if (GameManager.Instance.UserSystem.Profile.UserType != UserProfile.UserTypes.Facebook)
                GameManager.Instance.SocialNetworkSystem.GetFriendData();
        }
    }

    public override void Enable()
    {
        base.Enable();

        if (!friendsLoaded)
            UpdateFriends();

        // Background height is manualHeight − 514 − banner height. For example, 1136 − 514 − 100 =
        // 522. Each value below is taken from this one.
        friendsPanelBackground.localScale = new Vector3(friendsPanelBackground.localScale.x, manualHeight - 514 - GameManager.Instance.AdvertSystem.BannerSize.y, friendsPanelBackground.localScale.z);

        // The border is 20 shorter than the background and the clip window 26 shorter than the
        // border: 522 → 502 → 476 in the example.
        friendsPanelBorder.localScale = new Vector3(friendsPanelBorder.localScale.x, friendsPanelBackground.localScale.y - 20f, friendsPanelBorder.localScale.z);
        friendsPanel.panel.clipRange = new Vector4(friendsPanel.panel.clipRange.x, 0f, friendsPanel.panel.clipRange.z, friendsPanelBorder.localScale.y - 26f);

        friendsPanelCollider.localScale = new Vector3(friendsPanelCollider.localScale.x, friendsPanel.panel.clipRange.w, friendsPanelCollider.localScale.z);
        // The collider matches the clip height and is centred half the background height down
        // (−261 for 522). The panel is then moved onto it.
        friendsPanelCollider.localPosition = new Vector3(0f, friendsPanelBackground.localScale.y * -0.5f, 0f);

        friendsPanel.transform.position = friendsPanelCollider.position;

        // Puts the table top at (clip height − 26) / 2, so (476 − 26) / 2 = 225 in the example.
        friendsTableY = (friendsPanel.panel.clipRange.w - 26f) * 0.5f;
        friendsTable.transform.localPosition = new Vector3(-470, friendsTableY, 0f);

        // Puts the bottom mask just below the border's bottom edge, with a 2-unit gap.
        maskBottom.localPosition = new Vector3(0f, -(friendsPanelBorder.localPosition.y + friendsPanelBorder.localScale.y + (maskBottom.localScale.y * 0.5f) + 2f), maskBottom.localPosition.z);
        loadIndicator.gameObject.SetActive(!friendsLoaded);
    }

    public override void Back()
    {
        if (!HandlingRequest)
            MenuManager.Instance.ChangeMenu(MenuManager.Instance.MenuScripts["InviteMenu"], MenuManager.TransitionTypes.NONE, MenuManager.DisableTypes.DISABLE, MenuManager.EnableTypes.ENABLE, null, string.Empty);
    }

    public void MoveToAnchor(FacebookInviteButton anchor)
    {
        // Scrolls by the current clip offset plus the anchor row's distance from the table origin,
        // minus 125. For example, a clip y of 0 and a row at −600 give a move of 475.
        // RestrictWithinBounds then clamps any overshoot.
        friendsPanel.MoveRelative(new Vector3(0f, friendsPanel.panel.clipRange.y + Mathf.Abs(anchor.CachedTransform.parent.localPosition.y) - 125f, 0f));
        friendsPanel.RestrictWithinBounds(true);
    }
}
