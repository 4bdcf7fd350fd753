/*
 * Drives login, account linking and message posting for Facebook and Twitter through the Prime31
 * plugins. One shared SocialNetworkEvent carries the pending network, action type, message and
 * target ID from a request into the asynchronous callbacks. Login opens a progress popup,
 * subscribes success and failure handlers to the plugins' static events and starts the platform
 * call; on success the profile is fetched and handed to the user system as a login or a link.
 * Posting while logged out goes through Link, and SocialLinked later resumes the stored post.
 * Handlers unsubscribe themselves, and handlingRequest blocks Login while a request is in flight.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SocialNetworkSystem : MonoBehaviour
{
    /// <summary>
    /// Set when a login or profile request starts and cleared by the handler that finishes it;
    /// Login does nothing while it is true.
    /// </summary>
    private bool handlingRequest = false; // Prevent a button from doing multiple login handles at once

    /// <summary>
    /// The pending action shared between a request and its callbacks, with null meaning nothing is
    /// pending. Login only creates a LOGIN event when this is null, so an event set by Link keeps
    /// its LINK type and message through the login round trip.
    /// </summary>
    private SocialNetworkEvent socialNetworkEvent = null;
    // Getters/Setters
    public bool HandlingRequest { get { return handlingRequest; } }
    public SocialNetworkEvent SocialNetworkEvent { get { return socialNetworkEvent; } set { socialNetworkEvent = value; } }

    /// <summary>
    /// Used by SortFriends to order both the installed list and the stored list of other friends.
    /// </summary>
    private FriendComparer friendComparer = new FriendComparer();

    // Initialize class in app
    public void Initialize()
    {
        Prime31.FacebookAndroid.init(true);
        Prime31.TwitterAndroid.init("YOUR_TWITTER_CONSUMER_KEY", "YOUR_TWITTER_CONSUMER_SECRET", "twitterplugin");
    }

    // Login to a specified network
    public void Login(SocialNetworkType type)
    {
        // Requests are ignored while another is in flight, or when DeviceData reports no mobile,
        // tablet or web device; in either case no popup is opened.
        if (!handlingRequest && (DeviceData.Mobile || DeviceData.Tablet || DeviceData.Web))
        {
            if (socialNetworkEvent == null)
            {
                // An event already left by Link is reused, so its type, message and ID survive the
                // login.
                socialNetworkEvent = new SocialNetworkEvent(type, SocialNetworkEventTypes.LOGIN, string.Empty, string.Empty);
            }
            MenuManager.Instance.OpenPopup("POPUP_LOGGING_IN_TITLE", "POPUP_LOGGING_IN_DESCRIPTION");
            switch (type)
            {
                case SocialNetworkType.Facebook:
                    // On web the login result is polled by a coroutine rather than delivered
                    // through plugin events.
                    if (DeviceData.Web)
                    {
                        StartCoroutine(HandleFacebookFlashLogin());
                    } else
                    {
                        PlatformUtility.LoginToFacebook();
                    }
                    break;
                case SocialNetworkType.Twitter:
                    HandleTwitterLogin();
                    break;
            }
        }
    }

    /// <summary>
    /// Web login path: starts the platform login, waits until PlatformUtility reports completion,
    /// then parses the delimited user and friend strings it exposes.
    /// </summary>
    private IEnumerator HandleFacebookFlashLogin()
    {
        PlatformUtility.LoginToFacebook();

        // Waiting Time.deltaTime seconds yields about one frame per check, and the loop has no
        // limit, so the coroutine runs until FacebookLoginComplete becomes true.
        while(!PlatformUtility.FacebookLoginComplete)
        {
            yield return new WaitForSeconds(Time.deltaTime);
        }
        // FacebookUserData is split on commas with field 0 as the user ID and field 1 as the name;
        // the silhouette flag is passed as false, so HandleUserData builds a picture URL from the
        // ID.
        string[] userData = PlatformUtility.FacebookUserData.Split(',');
        HandleUserData(userData[0], userData[1], false);
        // The stored Facebook list is emptied first so a repeated login rebuilds it instead of
        // adding duplicates.
        FriendData.Friends[UserProfile.UserTypes.Facebook].Clear();
        List<Friend> installed = new List<Friend>();
        // Friends are separated by semicolons and each holds id, name and installed flag separated
        // by commas, so "a,b,c;d,e,f;" gives two friends; the empty piece after a trailing
        // semicolon is skipped below.
        string[] friends = PlatformUtility.FacebookFriendData.Split(';');
        foreach (string friend in friends)
        {
            if (!string.IsNullOrEmpty(friend)) {
                string[] entry = friend.Split(',');
                HandleFriend(installed, entry[0], entry[1], HandleData.StringToBool(false, entry[2]), false);
            }
        }
        // SortFriends puts the installed friends first in FriendData and clears handlingRequest.
        SortFriends(installed);
        yield return true;
    }
    /// <summary>
    /// With a valid session and access token the login dialog is skipped and the profile is fetched
    /// directly; unlike Login this opens no popup and does not check handlingRequest.
    /// </summary>
    public void LoginToFacebook()
    {
        if (!IsLoggedIn(SocialNetworkType.Facebook))
        {
            HandleFacebookLogin();
        }
        else
        {
            GetUserData(SocialNetworkType.Facebook);
        }
    }

    // Link a social network with the server
    public void Link(SocialNetworkType type, string message="", string id="")
    {
        // Replaces any pending event, so Login keeps this LINK event and the profile handlers take
        // their linking branch instead of the login one.
        socialNetworkEvent = new SocialNetworkEvent(type, SocialNetworkEventTypes.LINK, message, id);
        Login(type);
    }

    // Authorize adding new features, publishing right now
    public void Authorize(string message, string id="")
    {
        // The event carries the message and target ID on to AuthorizeSuccessful.
        socialNetworkEvent = new SocialNetworkEvent(SocialNetworkType.Facebook, SocialNetworkEventTypes.AUTHORIZE, message, id);
        // Subscribed before the permission check because the direct AuthorizeSuccessful call below
        // unsubscribes them again.
        Prime31.FacebookManager.reauthorizationSucceededEvent += AuthorizeSuccessful;
        Prime31.FacebookManager.reauthorizationFailedEvent += AuthorizeFailed;
        List<object> permissions = Prime31.FacebookAndroid.getSessionPermissions();
        foreach (object permission in permissions)
        {
            // If the session already holds either publish permission, no reauthorization is
            // requested and the post goes ahead at once.
            if (permission.ToString() == "publish_actions" || permission.ToString() == "publish_stream")
            {
                AuthorizeSuccessful();
                return;
            }
        }
        string[] newPermissions = new string[] { "publish_actions", "publish_stream" };
        Debug.Log("FacebookHandler, ReAuthorize with publish permissions");
        // The outcome arrives through the reauthorization handlers subscribed above.
        Prime31.FacebookAndroid.reauthorizeWithPublishPermissions(newPermissions, Prime31.FacebookSessionDefaultAudience.Everyone);
    }

    // Successfully authorized a request and handles sending a message
    public void AuthorizeSuccessful()
    {
        Prime31.FacebookManager.reauthorizationSucceededEvent -= AuthorizeSuccessful;
        Prime31.FacebookManager.reauthorizationFailedEvent -= AuthorizeFailed;
        // Without a message nothing is sent and the event is just discarded.
        if (socialNetworkEvent.HasMessage)
        {
            // The ID "me" posts to the user's own feed through a Graph request; any other ID is
            // treated as a friend to invite through an app request dialog.
            if (socialNetworkEvent.ID == "me")
            {
                Dictionary<string, object> request = new Dictionary<string, object>
                {
                    { "access_token", Prime31.Facebook.instance.accessToken },
                    { "message", socialNetworkEvent.Message }
                };
                // For "me" the path becomes "/me/feed/"; MessageHandled shows the result popup.
                Prime31.Facebook.instance.graphRequest("/" + socialNetworkEvent.ID + "/feed/", Prime31.HTTPVerb.POST, request, MessageHandled);
            }
            else
            {
                // Removed in BaseDialog whichever way the dialog ends.
                Prime31.FacebookManager.dialogCompletedWithUrlEvent += DialogSuccessful;
                Prime31.FacebookManager.dialogFailedEvent += DialogFailed;
                Dictionary<string, string> parameters = new Dictionary<string, string>
                {
                    { "to", socialNetworkEvent.ID },
                    { "title", Localization.instance.Get("FACEBOOK_MESSAGE_INVITE_TITLE") },
                    { "message",  socialNetworkEvent.Message }
                };
                Prime31.FacebookAndroid.showDialog("apprequests", parameters);
            }
        }
        // The event is released right after the request is sent, so MessageHandled and the dialog
        // handlers do not read it.
        socialNetworkEvent.Clear();
        socialNetworkEvent = null;
    }

    // Failed to authorize sending a message
    public void AuthorizeFailed(Prime31.P31Error error)
    {
        Debug.LogError("Facebook Authorize error: " + error);
        // Own-feed posts and plain logins only close the popup; an invite aimed at a friend also
        // returns to the main menu.
        if (string.IsNullOrEmpty(socialNetworkEvent.ID) || socialNetworkEvent.ID == "me")
        {
            MenuManager.Instance.ClosePopup();
        }
        else
        {
            MenuManager.Instance.ClosePopup();
            MenuManager.Instance.ChangeMenu(MenuManager.Instance.MenuScripts["MainMenu"], MenuManager.TransitionTypes.NONE, MenuManager.DisableTypes.DISABLE, MenuManager.EnableTypes.ENABLE);
        }
        Prime31.FacebookManager.reauthorizationSucceededEvent -= AuthorizeSuccessful;
        Prime31.FacebookManager.reauthorizationFailedEvent -= AuthorizeFailed;
        socialNetworkEvent.Clear();
        socialNetworkEvent = null;
    }

    // Handles the login of Facebook
    private void HandleFacebookLogin()
    {
        // Removed again by whichever of FacebookLoginSuccessful or FacebookLoginFailed fires.
        Prime31.FacebookManager.sessionOpenedEvent += FacebookLoginSuccessful;
        Prime31.FacebookManager.loginFailedEvent += FacebookLoginFailed;
        Debug.Log("ANDROID: FacebookHandler, login");
        Prime31.FacebookAndroid.login();
        // Cleared by the failure handler, or after the profile request that success leads to has
        // been handled.
        handlingRequest = true;
    }

    // Handle login of Twitter
    private void HandleTwitterLogin()
    {
        // Removed again by TwitterLoginSuccessful or TwitterLoginFailed.
        Prime31.TwitterManager.loginSucceededEvent += TwitterLoginSuccessful;
        Prime31.TwitterManager.loginFailedEvent += TwitterLoginFailed;
        Prime31.TwitterAndroid.showLoginDialog(false);
        handlingRequest = true;
    }

    // See if social network is logged in
    public bool IsLoggedIn(SocialNetworkType type)
    {
        // Stays false for any network type not handled below.
        bool status = false;
        switch (type)
        {
            case SocialNetworkType.Facebook:
                // A session alone is not enough; an empty access token also counts as logged out.
                status = (Prime31.FacebookAndroid.isSessionValid() && !string.IsNullOrEmpty(Prime31.FacebookAndroid.getAccessToken()));
                break;
            case SocialNetworkType.Twitter:
                status = Prime31.TwitterAndroid.isLoggedIn();
                break;
        }
        return status;
    }

    // Successfully logged into Facebook
    public void FacebookLoginSuccessful()
    {
        // Unsubscribed first, so each login triggers at most one profile request from this
        // handler.
        Prime31.FacebookManager.sessionOpenedEvent -= FacebookLoginSuccessful;
        Prime31.FacebookManager.loginFailedEvent -= FacebookLoginFailed;
        GetUserData(SocialNetworkType.Facebook);
    }

    // Failed to successfully login to Facebook
    public void FacebookLoginFailed(Prime31.P31Error error)
    {
        Debug.LogError("Facebook login error: " + error);
        // Unlike the Twitter handlers, "me" is also treated as the user's own action here, not as
        // an invite.
        if (string.IsNullOrEmpty(socialNetworkEvent.ID) || socialNetworkEvent.ID == "me")
        {
            MenuManager.Instance.ClosePopup();
        }
        else
        {
            MenuManager.Instance.ClosePopup();
            MenuManager.Instance.ChangeMenu(MenuManager.Instance.MenuScripts["MainMenu"], MenuManager.TransitionTypes.NONE, MenuManager.DisableTypes.DISABLE, MenuManager.EnableTypes.ENABLE);
        }
        Prime31.FacebookManager.sessionOpenedEvent -= FacebookLoginSuccessful;
        Prime31.FacebookManager.loginFailedEvent -= FacebookLoginFailed;
        // Reset so Login can be tried again.
        handlingRequest = false;
    }

    // Successfully logged into Twitter
    public void TwitterLoginSuccessful(string username = "")
    {
        // The profile reply arrives through the request events that GetUserData subscribes, which
        // are separate from the login events removed below.
        GetUserData(SocialNetworkType.Twitter);
        Prime31.TwitterManager.loginSucceededEvent -= TwitterLoginSuccessful;
        Prime31.TwitterManager.loginFailedEvent -= TwitterLoginFailed;
    }

    // Failed to successfully login to Twitter
    public void TwitterLoginFailed(string error)
    {
        Debug.LogError("Twitter login error: " + error);
        // Only an empty ID counts as the user's own action here; any target ID means an invite,
        // which also returns to the main menu.
        if (string.IsNullOrEmpty(socialNetworkEvent.ID))
        {
            MenuManager.Instance.ClosePopup();
        }
        else
        {
            MenuManager.Instance.ClosePopup();
            MenuManager.Instance.ChangeMenu(MenuManager.Instance.MenuScripts["MainMenu"], MenuManager.TransitionTypes.NONE, MenuManager.DisableTypes.DISABLE, MenuManager.EnableTypes.ENABLE);
        }
        Prime31.TwitterManager.loginSucceededEvent -= TwitterLoginSuccessful;
        Prime31.TwitterManager.loginFailedEvent -= TwitterLoginFailed;
        handlingRequest = false;
    }

    // Interface that handles sending a data request to a social network
    private void GetUserData(SocialNetworkType type)
    {
        // Facebook's reply goes to the callback passed with the Graph request; Twitter's comes
        // back through TwitterManager's shared request events, which stay subscribed until
        // TwitterUserDataHandled or TwitterUserDataFailed runs.
        switch (type)
        {
            case SocialNetworkType.Facebook:
                // FacebookUserDataHandled reads id, name and picture.data.is_silhouette from this
                // reply.
                Prime31.Facebook.instance.graphRequest("me?fields=id,name,picture", FacebookUserDataHandled);
                break;
            case SocialNetworkType.Twitter:
                Prime31.TwitterManager.requestDidFinishEvent += TwitterUserDataHandled;
                Prime31.TwitterManager.requestDidFailEvent += TwitterUserDataFailed;
                // The reply must hold screen_name, name, default_profile_image and
                // profile_image_url_https, which TwitterUserDataHandled reads.
                Prime31.TwitterAndroid.performRequest("get", "/1.1/account/verify_credentials.json", null);
                break;
        }
        // Keeps Login blocked until the profile reply is handled.
        handlingRequest = true;
    }

    // Handle Facebook user data results
    public void FacebookUserDataHandled(string error, object result)
    {
        if (error != null)
        {
            if (string.IsNullOrEmpty(socialNetworkEvent.ID) || socialNetworkEvent.ID == "me")
            {
                MenuManager.Instance.ClosePopup();
            }
            else
            {
                MenuManager.Instance.ClosePopup();
                MenuManager.Instance.ChangeMenu(MenuManager.Instance.MenuScripts["MainMenu"], MenuManager.TransitionTypes.NONE, MenuManager.DisableTypes.DISABLE, MenuManager.EnableTypes.ENABLE);
            }
            Debug.LogError("Facebook user data error: " + error);
        }
        else
        {
            // Expected shape is {"id", "name", "picture": {"data": {"is_silhouette"}}}; a missing
            // key makes the dictionary indexer throw KeyNotFoundException.
            Dictionary<string, object> json = result as Dictionary<string, object>;
            Dictionary<string, object> picture = json["picture"] as Dictionary<string, object>;
            Dictionary<string, object> data = picture["data"] as Dictionary<string, object>;

            HandleUserData(json["id"].ToString(), json["name"].ToString(), HandleData.StringToBool(false, data["is_silhouette"].ToString()));
            // The friend list is requested only after a successful profile reply.
            GetFriendData();
        }
        // Cleared once the profile reply is processed, before the friend reply arrives.
        handlingRequest = false;
    }

    /// <summary>
    /// A LOGIN event logs the user in; any other event type links Facebook to the profile, or calls
    /// SocialLinked when the profile already has a Facebook ID. With no pending event nothing
    /// happens.
    /// </summary>
    public void HandleUserData(string id, string name, bool isSilhouette = false)
    {
        // A silhouette means no own picture, so an empty URL is passed; otherwise the [UID] marker
        // in the template is replaced by the ID.
        string url = isSilhouette ? string.Empty : Constants.FACEBOOK_IMG_URL.Replace("[UID]", id);
        if (socialNetworkEvent != null)
        {
            switch (socialNetworkEvent.SocialNetworkEventType)
            {
                case SocialNetworkEventTypes.LOGIN:
                    // IDs are lower-cased before reaching the user system.
                    GameManager.Instance.UserSystem.HandleFacebookUser(id.ToLower(), name, url);
                    break;
                default:
                    if (string.IsNullOrEmpty(GameManager.Instance.UserSystem.Profile.FacebookID))
                    {
                        GameManager.Instance.UserSystem.LinkFacebook(id.ToLower(), name, url);
                    }
                    else
                    {
                        SocialLinked();
                    }
                    break;
            }
        }
    }

    public void GetFriendData()
    {
        // Without a valid Facebook session nothing is requested and the stored list stays as it
        // was.
        if (IsLoggedIn(SocialNetworkType.Facebook))
        {
            // FacebookFriendDataHandled treats the mere presence of the installed field on an
            // entry as installed.
            Prime31.Facebook.instance.graphRequest("me/friends?fields=installed,name,picture", FacebookFriendDataHandled);
        }
    }

    public void FacebookFriendDataHandled(string error, object result)
    {
        if (error != null)
        {
            Debug.LogError("Facebook friend data error: " + error);
        }
        else
        {
            // Cleared only on success, so an error keeps the previous list.
            FriendData.Friends[UserProfile.UserTypes.Facebook].Clear();
            Dictionary<string, object> json = result as Dictionary<string, object>;
            // data holds one dictionary per friend with id, name, picture and, for some entries,
            // installed.
            ArrayList friends = new ArrayList(json["data"] as ICollection);
            List<Friend> installed = new List<Friend>();
            foreach (object friend in friends)
            {
                Dictionary<string, object> entry = friend as Dictionary<string, object>;
                Dictionary<string, object> picture = entry["picture"] as Dictionary<string, object>;
                Dictionary<string, object> data = picture["data"] as Dictionary<string, object>;
                HandleFriend(installed, entry["id"].ToString(), entry["name"].ToString(), entry.ContainsKey("installed"), HandleData.StringToBool(false, data["is_silhouette"].ToString()));
            }
            SortFriends(installed);
        }
    }

    /// <summary>
    /// Installed friends go into the caller's list, which SortFriends sorts and puts first; all
    /// others go straight into FriendData through AddFriend.
    /// </summary>
    public void HandleFriend(List<Friend> installed, string id, string name, bool isInstalled, bool isSilhouette = false)
    {
        string url = isSilhouette ? string.Empty : Constants.FACEBOOK_IMG_URL.Replace("[UID]", id);
        if (isInstalled)
        {
            installed.Add(new Friend(UserProfile.UserTypes.Facebook, id, name, url));
            // The entry just added is the last one, so its Installed flag is set through the last
            // index.
            installed[installed.Count - 1].Installed = true;
        } else
        {
            FriendData.AddFriend(UserProfile.UserTypes.Facebook, id, name, url);
        }
    }

    /// <summary>
    /// Sorts both lists with FriendComparer, marks the first stored friend of each run of equal
    /// initial characters with FirstIndex, then puts the installed friends in front.
    /// </summary>
    public void SortFriends(List<Friend> installed)
    {
        installed.Sort(friendComparer);
        FriendData.Friends[UserProfile.UserTypes.Facebook].Sort(friendComparer);
        // Starting from '#' makes the first friend open a group unless its name begins with '#';
        // for names Al, Ann, Bob in that order, Al and Bob get FirstIndex.
        char last = '#';
        foreach (Friend friend in FriendData.Friends[UserProfile.UserTypes.Facebook])
        {
            if (last != friend.DisplayName[0])
            {
                friend.FirstIndex = true;
                last = friend.DisplayName[0];
            }
        }
        // Inserted after the marking pass, so installed friends get no FirstIndex here and appear
        // ahead of the letter groups.
        FriendData.Friends[UserProfile.UserTypes.Facebook].InsertRange(0, installed);
        // The invite menu is refreshed only when it is the current menu.
        if (MenuManager.Instance.CurrentMenu == MenuManager.Instance.MenuScripts["FacebookInviteMenu"])
        {
            (MenuManager.Instance.MenuScripts["FacebookInviteMenu"] as FacebookInviteMenu).UpdateFriends();
        }
        // Ends the friend load started by either Facebook login path.
        handlingRequest = false;
    }

    private int SortFriendsByName(Friend a, Friend b)
    {
        return string.Compare(a.DisplayName, b.DisplayName);
    }

    // Handle any data retrieved from a user data request on Twitter
    public void TwitterUserDataHandled(object result)
    {
        Dictionary<string, object> json = result as Dictionary<string, object>;
        // An account still using the default image gets an empty URL, like the Facebook silhouette
        // case.
        string url = HandleData.StringToBool(false, json["default_profile_image"].ToString()) ? string.Empty : json["profile_image_url_https"].ToString();
        if (socialNetworkEvent != null)
        {
            switch (socialNetworkEvent.SocialNetworkEventType)
            {
                case SocialNetworkEventTypes.LOGIN:
                    // The lower-cased screen_name serves as the Twitter ID passed to the user
                    // system.
                    GameManager.Instance.UserSystem.HandleTwitterUser(json["screen_name"].ToString().ToLower(), json["name"].ToString(), url);
                    break;
                default:
                    if (string.IsNullOrEmpty(GameManager.Instance.UserSystem.Profile.TwitterID))
                    {
                        GameManager.Instance.UserSystem.LinkTwitter(json["screen_name"].ToString().ToLower(), json["name"].ToString(), url);
                    }
                    else
                    {
                        SocialLinked();
                    }
                    break;
            }
        }
        // Unsubscribed after handling because message posting uses the same request events.
        Prime31.TwitterManager.requestDidFinishEvent -= TwitterUserDataHandled;
        Prime31.TwitterManager.requestDidFailEvent -= TwitterUserDataFailed;
        handlingRequest = false;
    }

    // Failed to send a user data request to Twitter
    public void TwitterUserDataFailed(string error)
    {
        Debug.LogError("Twitter user data error: " + error);
        if (string.IsNullOrEmpty(socialNetworkEvent.ID))
        {
            MenuManager.Instance.ClosePopup();
        }
        else
        {
            MenuManager.Instance.ClosePopup();
            MenuManager.Instance.ChangeMenu(MenuManager.Instance.MenuScripts["MainMenu"], MenuManager.TransitionTypes.NONE, MenuManager.DisableTypes.DISABLE, MenuManager.EnableTypes.ENABLE);
        }
        Prime31.TwitterManager.requestDidFinishEvent -= TwitterUserDataHandled;
        Prime31.TwitterManager.requestDidFailEvent -= TwitterUserDataFailed;
        handlingRequest = false;
    }

    // Interface method that checks which network request type is being handled next
    public void SocialLinked()
    {
        // Reached from the profile handlers when the profile already holds that network's ID, to
        // resume the action stored by Link.
        if (socialNetworkEvent != null)
        {
            switch (socialNetworkEvent.SocialNetworkType)
            {
                case SocialNetworkType.Facebook:
                    FacebookLinked();
                    break;
                case SocialNetworkType.Twitter:
                    TwitterLinked();
                    break;
            }
        }
    }

    // Handle linked action request on Facebook
    private void FacebookLinked()
    {
        // A message means a post was waiting on the login; without one the link is complete and
        // the event is dropped.
        if (socialNetworkEvent.HasMessage)
        {
            // The session is valid by now, so PostMessageToFacebook goes on to Authorize.
            PostMessageToFacebook(socialNetworkEvent.Message, socialNetworkEvent.ID);
        }
        else
        {
            socialNetworkEvent.Clear();
            socialNetworkEvent = null;
        }
    }

    // Handle linked action request on Twitter
    private void TwitterLinked()
    {
        if (socialNetworkEvent.HasMessage)
        {
            // Login has succeeded by now, so PostMessageToTwitter takes its logged-in branch and
            // sends the tweet.
            PostMessageToTwitter(socialNetworkEvent.Message, socialNetworkEvent.ID);
        }
        else
        {
            socialNetworkEvent.Clear();
            socialNetworkEvent = null;
        }
    }

    // Post a message to the specified Facebook account
    public void PostMessageToFacebook(string message, string id = "me")
    {
        // When logged out, Link stores the message and ID and starts a login; the post can then
        // resume through SocialLinked once the profile is handled.
        if (!IsLoggedIn(SocialNetworkType.Facebook))
        {
            Link(SocialNetworkType.Facebook, message, id);
        }
        else
        {
            // The default ID "me" is a status post and any other ID is an invite; this picks the
            // popup text here and the route taken in AuthorizeSuccessful.
            if (id == "me")
            {
                MenuManager.Instance.OpenPopup("POPUP_SHARING_STATUS_TITLE", "POPUP_SHARING_STATUS_DESCRIPTION");
            } else
            {
                MenuManager.Instance.OpenPopup("POPUP_SOCIAL_INVITE_TITLE", "POPUP_SOCIAL_INVITE_DESCRIPTION");
            }
            Authorize(message, id);
        }
    }

    // Post a message to a Twitter account
    public void PostMessageToTwitter(string message, string twitterID = "", bool popup = true)
    {
        if (!IsLoggedIn(SocialNetworkType.Twitter))
        {
            Link(SocialNetworkType.Twitter, message, twitterID);
        }
        else
        {
            // Replaces any pending event so the result handlers can tell a status post (empty ID)
            // from an invite.
            socialNetworkEvent = new SocialNetworkEvent(SocialNetworkType.Twitter, SocialNetworkEventTypes.MESSAGE, message, twitterID);
            if (string.IsNullOrEmpty(twitterID))
            {
                MenuManager.Instance.OpenPopup("POPUP_SHARING_STATUS_TITLE", "POPUP_SHARING_STATUS_DESCRIPTION");
            }
            else
            {
                MenuManager.Instance.OpenPopup("POPUP_SOCIAL_INVITE_TITLE", "POPUP_SOCIAL_INVITE_DESCRIPTION");
            }
            // Removed again in TwitterMessageHandled or TwitterMessageFailed.
            Prime31.TwitterManager.requestDidFinishEvent += TwitterMessageHandled;
            Prime31.TwitterManager.requestDidFailEvent += TwitterMessageFailed;
            // A target ID turns the tweet into a mention, so ID "sam" and message "Join me" give
            // "@sam Join me"; an empty ID posts the message as it is.
            Dictionary<string, string> postDictionary = new Dictionary<string, string>
            {
                { "status", string.IsNullOrEmpty(twitterID) ? message : "@" + twitterID + " " + message }
            };
            Prime31.TwitterAndroid.performRequest("post", "/1.1/statuses/update.json", postDictionary);
        }
    }

    // Handle result of a Twitter message request
    public void TwitterMessageHandled(object result)
    {
        // A status post shows the success popup in place; an invite first closes the progress
        // popup and returns to the main menu.
        if (string.IsNullOrEmpty(socialNetworkEvent.ID))
        {
            MenuManager.Instance.OpenPopup("POPUP_SHARING_STATUS_SUCCESSFUL_TITLE", "POPUP_SHARING_STATUS_SUCCESSFUL_DESCRIPTION", "POPUP_BUTTON_CONTINUE");
        }
        else
        {
            MenuManager.Instance.ClosePopup();
            MenuManager.Instance.ChangeMenu(MenuManager.Instance.MenuScripts["MainMenu"], MenuManager.TransitionTypes.NONE, MenuManager.DisableTypes.DISABLE, MenuManager.EnableTypes.ENABLE);
            MenuManager.Instance.OpenPopup("POPUP_SOCIAL_INVITE_SUCCESSFUL_TITLE", "POPUP_SOCIAL_INVITE_SUCCESSFUL_DESCRIPTION", "POPUP_BUTTON_CONTINUE");
        }
        Prime31.TwitterManager.requestDidFinishEvent -= TwitterMessageHandled;
        Prime31.TwitterManager.requestDidFailEvent -= TwitterMessageFailed;
        // The event is cleared and the flag reset in both outcomes, ending the post.
        socialNetworkEvent.Clear();
        socialNetworkEvent = null;
        handlingRequest = false;
    }

    // Failed to send a message request to Twitter
    public void TwitterMessageFailed(string error)
    {
        // Same split as TwitterMessageHandled, with failure popups.
        if (string.IsNullOrEmpty(socialNetworkEvent.ID))
        {
            MenuManager.Instance.OpenPopup("POPUP_SHARING_STATUS_FAILED_TITLE", "POPUP_SHARING_STATUS_FAILED_DESCRIPTION", "POPUP_BUTTON_CONTINUE");
        }
        else
        {
            MenuManager.Instance.ClosePopup();
            MenuManager.Instance.ChangeMenu(MenuManager.Instance.MenuScripts["MainMenu"], MenuManager.TransitionTypes.NONE, MenuManager.DisableTypes.DISABLE, MenuManager.EnableTypes.ENABLE);
            MenuManager.Instance.OpenPopup("POPUP_SOCIAL_INVITE_FAILED_TITLE", "POPUP_SOCIAL_INVITE_FAILED_DESCRIPTION", "POPUP_BUTTON_CONTINUE");
        }
        Prime31.TwitterManager.requestDidFinishEvent -= TwitterMessageHandled;
        Prime31.TwitterManager.requestDidFailEvent -= TwitterMessageFailed;
        socialNetworkEvent.Clear();
        socialNetworkEvent = null;
        handlingRequest = false;
    }

    // Handle a message sent on Facebook
    public void MessageHandled(string error, object result)
    {
        // Result of the own-feed Graph post; AuthorizeSuccessful has already released the event,
        // so only the popup and the flag are handled here.
        if (error != null)
        {
            MenuManager.Instance.OpenPopup("POPUP_SHARING_STATUS_FAILED_TITLE", "POPUP_SHARING_STATUS_FAILED_DESCRIPTION", "POPUP_BUTTON_CONTINUE");
            Debug.LogError(error);
        }
        else
        {
            MenuManager.Instance.OpenPopup("POPUP_SHARING_STATUS_SUCCESSFUL_TITLE", "POPUP_SHARING_STATUS_SUCCESSFUL_DESCRIPTION", "POPUP_BUTTON_CONTINUE");
            Prime31.Utils.logObject(result);
        }
        handlingRequest = false;
    }

    /// <summary>
    /// Both dialog outcomes go through BaseDialog, which closes the progress popup, returns to the
    /// main menu and unsubscribes, before the result popup opens.
    /// </summary>
    public void DialogSuccessful(string result)
    {
        BaseDialog();
        MenuManager.Instance.OpenPopup("POPUP_SOCIAL_INVITE_SUCCESSFUL_TITLE", "POPUP_SOCIAL_INVITE_SUCCESSFUL_DESCRIPTION", "POPUP_BUTTON_CONTINUE");
    }
    public void DialogFailed(Prime31.P31Error error)
    {
        Debug.LogError(error);
        BaseDialog();
        MenuManager.Instance.OpenPopup("POPUP_SOCIAL_INVITE_FAILED_TITLE", "POPUP_SOCIAL_INVITE_FAILED_DESCRIPTION", "POPUP_BUTTON_CONTINUE");
    }
    /// <summary>
    /// Removing both handlers lets the next invite subscribe them again without doubling up.
    /// </summary>
    private void BaseDialog()
    {
        MenuManager.Instance.ClosePopup();
        MenuManager.Instance.ChangeMenu(MenuManager.Instance.MenuScripts["MainMenu"], MenuManager.TransitionTypes.NONE, MenuManager.DisableTypes.DISABLE, MenuManager.EnableTypes.ENABLE);
        Prime31.FacebookManager.dialogCompletedWithUrlEvent -= DialogSuccessful;
        Prime31.FacebookManager.dialogFailedEvent -= DialogFailed;
    }
}
