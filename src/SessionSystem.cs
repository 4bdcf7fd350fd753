/*
 * Keeps the player's list of game sessions and the current session, and syncs them with
 * server-side PHP endpoints through Unity's WWW class. Each public method builds a signed form
 * with RequestData.HandleRequest and starts a coroutine. The coroutine posts the form, waits out
 * the popup time, and reports to RequestSuccessful or RequestFailed. After a failure it waits for
 * the popup to close, shows a reconnecting popup and posts again, for as long as the request's ID
 * stays in RequestData.Requests. Initialize must run before any request, because it builds every
 * endpoint URL. Several paths set forceUpdateSessions to ask for a reload, and LoadSessions clears
 * that flag and rebuilds the list.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.UnityExtensions;

/// <summary>
/// StartCoroutine is a MonoBehaviour method, so every request here runs only while this component's
/// GameObject is active.
/// </summary>
public class SessionSystem : MonoBehaviour {
   // Current session
   private Session currentSession;
   /// <summary>
   /// Set by CreateSession, LoadSessionData and DebugSession, cleared to null by LoadSessions, and
   /// checked by OnApplicationQuit. SessionDataLoaded reads it when the response arrives, so a
   /// change made while a load is pending redirects that response.
   /// </summary>
   public Session CurrentSession { get { return currentSession; } set { currentSession = value; } }
   // Sessions
   private List<Session> sessions = new List<Session>();
   /// <summary>
   /// Returns the field itself, so callers that add, remove or sort through this property change
   /// this component's list. After LoadSessions, sorted sessions come first, followed by filtered
   /// sessions in server order.
   /// </summary>
   public List<Session> Sessions { get { return sessions; } }
   // Sorting sessions
   private ChatLineComparer chatLineComparer = new ChatLineComparer ();
   /// <summary>
   /// Used by SessionsLoaded to order the kept sessions before the filtered ones are appended.
   /// </summary>
   private SessionComparer sessionComparer = new SessionComparer();
       
   // URL's
   private string createSessionURL;
   /// <summary>
   /// All URL fields stay null until Initialize has run.
   /// </summary>
   private string saveOpenSessionDataURL;
   private string saveFinishedSessionDataURL;
   private string clearFinishedSessionDataURL;
   private string loadSessionsURL;
   private string loadSessionDataURL;
   private string handleChatDataURL;
   private string resignSessionURL;
   
   // Force update sessions
   private bool forceUpdateSessions;
   /// <summary>
   /// Set to true after a session is created, after a resign, and when unread chat messages arrive.
   /// Within this class, only LoadSessions reads it back, by resetting it to false before it
   /// reloads.
   /// </summary>
   public bool ForceUpdateSessions { get { return forceUpdateSessions; } set { forceUpdateSessions = value; } }
   
   //
   // INIT
   // ------------------------------------
   /// <summary>
   /// Initialize the session system.
   /// </summary>
   public void Initialize() {
      // Set URL's
      createSessionURL = Constants.DATABASE_URL + "create_session.php";
      // Each endpoint is the plain concatenation of Constants.DATABASE_URL and a script name, so
      // the base value must already end with a path separator.
      saveOpenSessionDataURL = Constants.DATABASE_URL + "save_open_session_data.php";
      saveFinishedSessionDataURL = Constants.DATABASE_URL + "save_finished_session_data.php";
      clearFinishedSessionDataURL = Constants.DATABASE_URL + "clear_finished_session_data.php";
      loadSessionsURL = Constants.DATABASE_URL + "load_sessions.php";
      loadSessionDataURL = Constants.DATABASE_URL + "load_session_data.php";
      handleChatDataURL = Constants.DATABASE_URL + "handle_chat_data.php";
      resignSessionURL = Constants.DATABASE_URL + "resign_session.php";
   }
   
   //
   // CREATE SESSION
   // ------------------------------------
   /// <summary>
   /// Create a new session.
   /// </summary>
   public void CreateSession(int dictionary, UserProfile.UserTypes userType, string rivalID = "", string displayName = "", string imageURL = "") {
      // The request is bound to the menu open right now. The owner is the logged-in user's alias.
      Request request = RequestData.HandleRequest(Request.RequestTypes.POST, "CreateSession", MenuManager.Instance.CurrentMenu);
      request.Form.AddField("owner_id", GameManager.Instance.UserSystem.Profile.Alias);
      request.Form.AddField("rival_id", rivalID);
      // Sends only the first character of the enum name. For example, UserTypes.Facebook becomes
      // "F".
      request.Form.AddField("rival_type", userType.ToString()[0].ToString());
      request.Form.AddField("dictionary_id", dictionary);
      // SignForm is called here, before display_name and picture are added below.
      request.SignForm();
      // Rival is a new Facebook user
      if (userType == UserProfile.UserTypes.Facebook) {
         // Only a Facebook rival sends the display name and picture fields, which describe a user
         // who may not have a profile yet.
         request.Form.AddField("display_name", displayName);
         request.Form.AddField("picture", imageURL);
      }
      // Start coroutine
      StartCoroutine(SessionCreated(request, rivalID));
   }
   
   /// <summary>
   /// When session created.
   /// </summary>
   private IEnumerator SessionCreated(Request request, string rivalID) {
      // Coroutine
      while (RequestData.Requests.ContainsKey(request.ID)) {
         // Open popup
         MenuManager.Instance.OpenPopup("POPUP_CREATING_SESSION_TITLE", "POPUP_CREATING_SESSION_DESCRIPTION", string.Empty);
         // Create session
         WWW www = new WWW(createSessionURL, request.Form);
         // The loop opens the creating-session popup, then suspends until the download finishes.
         // The WaitForSeconds that follows lets the popup stay visible for its remaining time. A
         // non-empty reply is parsed as one session, appended, and made current. The flag is set
         // so the list reloads, and the opponent image is loaded before the request is marked
         // successful.
         yield return www;
         // Wait
         yield return new WaitForSeconds(MenuManager.Instance.PopupTimeLeft());
         // Check if error
         if (www.error == null) {
            // Created session
            if (!string.IsNullOrEmpty(www.text)) {
               // Add session to the list
               sessions.Add(new Session(ConvertData.JsonToDictionary(www.text)));
               // Set current session
               currentSession = sessions[sessions.Count - 1];
               // Reload sessions
               forceUpdateSessions = true;
               // Load image
               yield return StartCoroutine(GameManager.Instance.ImageSystem.LoadImage(currentSession.Opponent.Profile.ImageURL));
               // Request successful
               RequestData.RequestSuccessful("CreateSession");
               // Open session
               if (!string.IsNullOrEmpty(currentSession.Opponent.Profile.ID)) {
                  (MenuManager.Instance.MenuScripts["BeginTurnMenu"] as BeginTurnMenu).Session = sessions[sessions.Count - 1];
                  // An opponent with a non-empty profile ID means a rival is attached. The new
                  // session, which is the last list element, is handed to BeginTurnMenu and opened
                  // behind the SESSION_OPEN loading screen.
                  MenuManager.Instance.ChangeMenu ((Menu)MenuManager.Instance.MenuScripts["BeginTurnMenu"], MenuManager.TransitionTypes.LOAD, MenuManager.DisableTypes.DISABLE, MenuManager.EnableTypes.ENABLE, new LoadingScreen.ScreenTypes[] {
                     LoadingScreen.ScreenTypes.SESSION_OPEN
                  });
               } else {
                  // An empty opponent ID means no rival was attached. The user goes back to
                  // MainMenu and sees the no-random-found popup, and the session stays in the
                  // list.
                  MenuManager.Instance.ChangeMenu((Menu)MenuManager.Instance.MenuScripts["MainMenu"], MenuManager.TransitionTypes.NONE, MenuManager.DisableTypes.DISABLE, MenuManager.EnableTypes.ENABLE);
                  // Uses a plain menu change with no transition, unlike the loading-screen path
                  // above.
                  MenuManager.Instance.OpenPopup("POPUP_NORANDOMFOUND_TITLE", "POPUP_NORANDOMFOUND_DESCRIPTION", "POPUP_BUTTON_CONTINUE");
               }
            } else {
               // Request successful
               RequestData.RequestSuccessful("CreateSession");
               // No random sessions active
               if (string.IsNullOrEmpty(rivalID)) {
                  // An empty reply still counts as a successful request at the transport level.
                  // With no rivalID, it shows the random-already-active popup.
                  MenuManager.Instance.OpenPopup("POPUP_RANDOMACTIVE_TITLE", "POPUP_RANDOMACTIVE_DESCRIPTION", "POPUP_BUTTON_CONTINUE");
               }
               // Default error
               else {
                  // An empty reply for a named rival shows the generic create-failed popup.
                  MenuManager.Instance.OpenPopup("POPUP_CREATE_SESSION_FAILED_TITLE", "POPUP_CREATE_SESSION_FAILED_DESCRIPTION", "POPUP_BUTTON_CONTINUE");
               }
            }
         } else {
            // Request failed
            RequestData.RequestFailed("CreateSession", www.error);
            // Popup closed
            while (MenuManager.Instance.Popup.enabled) {
               // Polls once per frame until the error popup closes, then opens the reconnecting
               // popup. The outer loop then posts the same form again.
               yield return new WaitForSeconds(Time.deltaTime);
            }
            // Error popup 
            MenuManager.Instance.OpenPopup("POPUP_RECONNECTING_TITLE", "POPUP_RECONNECTING_DESCRIPTION", string.Empty);
         }
      }
   }
   
   //
   // SAVE SESSION
   // ------------------------------------
   /// <summary>
   /// Save the open session data.
   /// </summary>
   public void SaveOpenSessionData(Session session) {
      // Posts the state of a turn still in progress. Unlike CreateSession, no popup is opened
      // before sending.
      Request request = RequestData.HandleRequest(Request.RequestTypes.POST, "SaveOpenSessionData", MenuManager.Instance.CurrentMenu);
      request.Form.AddField("game_id", session.GameID);
      request.Form.AddField("turn", session.Turn);
      request.Form.AddField("open_session", session.SessionData.GetOpenSessionData());
      request.Form.AddField("last_combinations", session.LastCombinationsFormatted);
      // The list of incorrect words is joined by passing '\n' as the separator to Formatted.
      request.Form.AddField("incorrect_words", session.SessionData.IncorrectWordsPlayed.Formatted('\n'));
      request.Form.AddField("alias", session.Profile.Alias);
      request.Form.AddField("credits", session.Profile.Credits);
      // The receiver, message and version fields go only to an opponent with a known alias.
      // Without one, only the session fields are saved.
      if (!string.IsNullOrEmpty(session.Opponent.Profile.Alias)) {
         request.Form.AddField("receiver_alias", session.Opponent.Profile.Alias);
         // The first round (RoundsPlayed == 0) uses MESSAGE_INVITE, and later rounds use
         // MESSAGE_YOUR_TURN. The text is localized into the opponent's language, and "[name]" is
         // replaced with this player's display name.
         request.Form.AddField("message", Localization.instance.Get(session.RoundsPlayed == 0 ? "MESSAGE_INVITE":"MESSAGE_YOUR_TURN", session.Opponent.Profile.Language).Replace("[name]", session.Profile.DisplayName));
         request.Form.AddField("version", session.Opponent.Profile.Version);
      }
      request.SignForm();
      // The coroutine changes no local session state, whether it succeeds or fails.
      StartCoroutine(OpenSessionDataSaved(request));
   }
   
   /// <summary>
   /// When open session data saved.
   /// </summary>
   private IEnumerator OpenSessionDataSaved(Request request) {
      // Coroutine
      while (RequestData.Requests.ContainsKey(request.ID)) {
         // Save session
         WWW www = new WWW(saveOpenSessionDataURL, request.Form);
         // Suspends until the post completes. The next line then waits out any remaining popup
         // time before checking the result.
         yield return www;
         yield return new WaitForSeconds(MenuManager.Instance.PopupTimeLeft());
         // Check if error
         if (www.error == null) {
            // Success only reports to RequestData. The session and the menus stay as they are.
            RequestData.RequestSuccessful("SaveOpenSessionData");
         } else {
            // Request failed
            RequestData.RequestFailed("SaveOpenSessionData", www.error);
            // Popup closed
            while (MenuManager.Instance.Popup.enabled) {
               // Same wait-then-reconnect cycle as the other request coroutines, after which the
               // same form is posted again.
               yield return new WaitForSeconds(Time.deltaTime);
            }
            // Error popup 
            MenuManager.Instance.OpenPopup("POPUP_RECONNECTING_TITLE", "POPUP_RECONNECTING_DESCRIPTION", string.Empty);
         }
      }
   }

   /// <summary>
   /// Save the finished session data.
   /// </summary>
   public void SaveFinishedSessionData(Session session, int credits) {
      // Posts the final state of a finished session, along with the player's updated statistics.
      Request request = RequestData.HandleRequest(Request.RequestTypes.POST, "SaveFinishedSessionData", MenuManager.Instance.CurrentMenu);
      request.Form.AddField("game_id", session.GameID);
      request.Form.AddField("finished_session", session.GetFinishedSessionData());
      request.Form.AddField("incorrect_words", session.SessionData.IncorrectWordsPlayed.Formatted('\n'));
      request.Form.AddField("rounds_played", session.RoundsPlayed);
      request.Form.AddField("owner_won", session.OwnerWon);
      request.Form.AddField("rival_won", session.RivalWon);
      request.Form.AddField("alias", session.Profile.Alias);
      // Sends the stored credits plus the reward, for example 120 + 30 = 150. The local profile
      // value is not changed here.
      request.Form.AddField("credits", session.Profile.Credits + credits);
      request.Form.AddField("wins", session.Profile.Wins);
      request.Form.AddField("draws", session.Profile.Draws);
      request.Form.AddField("losses", session.Profile.Losses);
      request.Form.AddField("highscore", session.Profile.Highscore);
      request.SignForm();
      // Success only reports to RequestData. A failure retries the same form.
      StartCoroutine(FinishedSessionDataSaved(request));
   }
   
   /// <summary>
   /// When finished session data saved.
   /// </summary>
   private IEnumerator FinishedSessionDataSaved(Request request) {
      // Coroutine
      while (RequestData.Requests.ContainsKey(request.ID)) {
         // Save session
         WWW www = new WWW(saveFinishedSessionDataURL, request.Form);
         // Suspends until the finished-session post completes.
         yield return www;
         yield return new WaitForSeconds(MenuManager.Instance.PopupTimeLeft());
         // Check if error
         if (www.error == null) {
            // No local state changes after a successful save.
            RequestData.RequestSuccessful("SaveFinishedSessionData");
         } else {
            // Request failed
            RequestData.RequestFailed("SaveFinishedSessionData", www.error);
            // Popup closed
            while (MenuManager.Instance.Popup.enabled) {
               // Waits for the error popup to close before showing the reconnecting popup and
               // retrying.
               yield return new WaitForSeconds(Time.deltaTime);
            }
            // Error popup 
            MenuManager.Instance.OpenPopup("POPUP_RECONNECTING_TITLE", "POPUP_RECONNECTING_DESCRIPTION", string.Empty);
         }
      }
   }
   
   //
   // DELETE SESSION
   // ------------------------------------
   /// <summary>
   /// Clear the finished session data.
   /// </summary>
   public void ClearFinishedSessionData(Session session, int credits) {
      // Unlike the other requests, this one is bound to EndTurnMenu instead of the current menu.
      Request request = RequestData.HandleRequest(Request.RequestTypes.POST, "ClearFinishedSessionData", MenuManager.Instance.MenuScripts["EndTurnMenu"]);
      request.Form.AddField("game_id", session.GameID);
      request.Form.AddField("alias", session.Profile.Alias);
      // Same credit sum as SaveFinishedSessionData: the stored credits plus the credits argument.
      request.Form.AddField("credits", session.Profile.Credits + credits);
      request.Form.AddField("wins", session.Profile.Wins);
      request.Form.AddField("draws", session.Profile.Draws);
      request.Form.AddField("losses", session.Profile.Losses);
      request.Form.AddField("highscore", session.Profile.Highscore);
      request.SignForm();
      // No popup is opened for this request, and success changes nothing locally.
      StartCoroutine(FinishedSessionDataCleared(request));
   }
   
   /// <summary>
   /// When finished session data cleared.
   /// </summary>
   private IEnumerator FinishedSessionDataCleared(Request request) {
      // Coroutine
      while (RequestData.Requests.ContainsKey(request.ID)) {
         // Clear session data
         WWW www = new WWW(clearFinishedSessionDataURL, request.Form);
         // Suspends until the clear request completes.
         yield return www;
         yield return new WaitForSeconds(MenuManager.Instance.PopupTimeLeft());
         // Check if error
         if (www.error == null) {
            // Success only reports to RequestData.
            RequestData.RequestSuccessful("ClearFinishedSessionData");
         } else {
            // Request failed
            RequestData.RequestFailed("ClearFinishedSessionData", www.error);
            // Popup closed
            while (MenuManager.Instance.Popup.enabled) {
               // Waits for the error popup to close before reconnecting and posting again.
               yield return new WaitForSeconds(Time.deltaTime);
            }
            // Error popup 
            MenuManager.Instance.OpenPopup("POPUP_RECONNECTING_TITLE", "POPUP_RECONNECTING_DESCRIPTION", string.Empty);
         }
      }
   }
   
   //
   // RESIGN SESSION
   // ------------------------------------
   /// <summary>
   /// Resign session.
   /// </summary>
   public void ResignSession(Session session) {
      // Create request
      Request request = RequestData.HandleRequest(Request.RequestTypes.POST, "ResignSession", MenuManager.Instance.CurrentMenu);
      // Add fields
      request.Form.AddField("game_id", session.GameID);
      // The resign request carries only the game ID.
      request.SignForm();
      // Start coroutine
      StartCoroutine(SessionResigned(request));
   }
   
   /// <summary>
   /// When session resigned.
   /// </summary>
   private IEnumerator SessionResigned(Request request) {
      // Coroutine
      while (RequestData.Requests.ContainsKey(request.ID)) {
         // Open popup
         MenuManager.Instance.OpenPopup("POPUP_RESIGN_SESSION_TITLE", "POPUP_RESIGN_SESSION_DESCRIPTION", string.Empty);
         // Resign session
         WWW www = new WWW(resignSessionURL, request.Form);
         // Suspends until the resign post completes. On success, the reload flag is set through
         // GameManager's SessionSystem, and MainMenu is passed to RequestSuccessful.
         yield return www;
         // Wait
         yield return new WaitForSeconds(MenuManager.Instance.PopupTimeLeft());
         // Check if error
         if (www.error == null) {
            // Reload sessions
            GameManager.Instance.SessionSystem.ForceUpdateSessions = true;
            // Request successful
            RequestData.RequestSuccessful("ResignSession", MenuManager.Instance.MenuScripts["MainMenu"]);
         } else {
            // Request failed
            RequestData.RequestFailed("ResignSession", www.error);
            // Popup closed
            while (MenuManager.Instance.Popup.enabled) {
               // Waits for the error popup to close before retrying the resign.
               yield return new WaitForSeconds(Time.deltaTime);
            }
            // Error popup 
            MenuManager.Instance.OpenPopup("POPUP_RECONNECTING_TITLE", "POPUP_RECONNECTING_DESCRIPTION", string.Empty);
         }
      }
   }
   
   //
   // LOAD SESSIONS
   // ------------------------------------
   /// <summary>
   /// Load the user sessions.
   /// </summary>
   public void LoadSessions() {
      // Clear session data
      currentSession = null;
      // Each session's Clear runs before the list is emptied, then currentSession is dropped. Any
      // session object still held elsewhere has therefore already been cleared.
      foreach (Session session in sessions) { session.Clear(); }
      sessions.Clear ();
      // Reset before the request starts, so a change that flags a reload while loading is still
      // pending stays flagged.
      forceUpdateSessions = false;
      // Create request
      Request request = RequestData.HandleRequest(Request.RequestTypes.GET, "LoadSessions", MenuManager.Instance.CurrentMenu);
      // Asks for the sessions of the logged-in user's alias.
      request.Form.AddField("alias", GameManager.Instance.UserSystem.Profile.Alias);
      request.SignForm();
      // Start coroutine
      StartCoroutine(SessionsLoaded(request));
   }
   
   /// <summary>
   /// When sessions loaded.
   /// </summary>
   private IEnumerator SessionsLoaded(Request request) {
      // Coroutine
      while (RequestData.Requests.ContainsKey(request.ID)) {
         // Load sessions
         float initTime = Time.time;
         // initTime is taken before the request, so the minimum duration below covers the download
         // and the popup wait together.
         WWW www = new WWW(loadSessionsURL, request.Form);
         yield return www;
         yield return new WaitForSeconds(MenuManager.Instance.PopupTimeLeft());
         // Check if the initial wait time needs to be added
         float elapsed = Time.time - initTime;
         // Pads the load to at least LOAD_SESSIONS_MINIMUM_DURATION. For example, with a minimum
         // of 2 seconds and 0.5 seconds elapsed, it waits 1.5 more. When elapsed already meets the
         // minimum, it adds no wait.
         if (elapsed < Constants.LOAD_SESSIONS_MINIMUM_DURATION) {
            yield return new WaitForSeconds(Constants.LOAD_SESSIONS_MINIMUM_DURATION - elapsed);
         }
         // Check if error
         if (www.error == null) {
            // Filtered sessions
            List<Session> filteredSessions = new List<Session>();
            // Add sessions to list
            if (!string.IsNullOrEmpty(www.text)) {
               // The reply holds one JSON object per line, one per session. Empty rows, such as
               // the one after a trailing newline, are skipped.
               string[] rows = www.text.Split('\n');
               foreach (string row in rows) {
                  if (!string.IsNullOrEmpty(row)) {
                     // Each row is appended first, then checked as the last element of the list.
                     sessions.Add(new Session(ConvertData.JsonToDictionary(row)));
                     // A session is dropped if it has no GameID, is marked deleted, or has a
                     // Dictionary index past the available languages. For example, with 3
                     // languages, dictionaries 0 to 2 are kept and 3 is dropped.
                     if (string.IsNullOrEmpty(sessions[sessions.Count - 1].GameID)
                        || sessions[sessions.Count - 1].DeletedSession
                        || Localization.instance.languages.Length <= sessions[sessions.Count - 1].Dictionary) {
                        // Dropped sessions are simply removed, so they never reach the menus.
                        sessions.RemoveAt(sessions.Count - 1);
                     } else if (sessions[sessions.Count - 1].SecondsSinceLastUpdate == 0 || sessions[sessions.Count - 1].Resigned) {
                        // Filter sessions
                        filteredSessions.Add (sessions[sessions.Count - 1]);
                        // Sessions with SecondsSinceLastUpdate == 0, or resigned sessions, move to
                        // filteredSessions. They skip the sort and are appended after the sorted
                        // sessions, in server order.
                        sessions.RemoveAt(sessions.Count - 1);
                     }
                  }
               }
            }
            // Sort sessions
            sessions.Sort (sessionComparer);
            // Add filtered sessions
            sessions.AddRange (filteredSessions);
            // Clear filtered sessions
            filteredSessions.Clear ();
            // Load session images
            yield return StartCoroutine(GameManager.Instance.ImageSystem.LoadSessionImages());
            // Request successful
            RequestData.RequestSuccessful("LoadSessions");
            // Update sessions
            (MenuManager.Instance.MenuScripts["MainMenu"] as MainMenu).UpdateSessions();
         } else {
            // Request failed
            RequestData.RequestFailed("LoadSessions", www.error);
            // Popup closed
            while (MenuManager.Instance.Popup.enabled) {
               // A failed load adds nothing to the list, so a retry starts from the same empty
               // list.
               yield return new WaitForSeconds(Time.deltaTime);
            }
            // Error popup 
            MenuManager.Instance.OpenPopup("POPUP_RECONNECTING_TITLE", "POPUP_RECONNECTING_DESCRIPTION", string.Empty);
         }
      }
   }

   
   //
   // LOAD SESSION
   // ------------------------------------
   /// <summary>
   /// Load a session.
   /// </summary>
   public void LoadSessionData(Session session) {
      // Set current session
      currentSession = session;
      
      // Tutorial or TvShow session
      if (session.TutorialSession != null) {
         // A tutorial session needs no request. It is forced into an equalizing round, the game
         // goes straight to INGAME, and no menu change happens here.
         session.EqualizingRound = true;
         GameManager.Instance.CurrentGameState = GameManager.GameState.INGAME;
         return;
      } else if (session.IsTvShowSession) {
         // A TvShow session also goes straight to INGAME, but its EqualizingRound is left
         // unchanged.
         GameManager.Instance.CurrentGameState = GameManager.GameState.INGAME;
         return;
      }
      
      // Load session data
      if (!session.DataLoaded) {
         // Create request
         Request request = RequestData.HandleRequest(Request.RequestTypes.GET, "LoadSessionData", MenuManager.Instance.CurrentMenu);
         // currentSession was set to session at the top, so both refer to the same object here.
         request.Form.AddField("game_id", currentSession.GameID);
         // Once signed, the request is handled by SessionDataLoaded. That coroutine picks the menu
         // from the keys the server returns.
         request.SignForm();
         // Start coroutine
         StartCoroutine(SessionDataLoaded(request));
      } else {
         // Load screen type
         LoadingScreen.ScreenTypes[] screen = new LoadingScreen.ScreenTypes[] {
            LoadingScreen.ScreenTypes.SESSION_OPEN
         };
         // The rounds are tied
         if (session.EqualizingRound) { screen = new LoadingScreen.ScreenTypes[] {
               LoadingScreen.ScreenTypes.SESSION_EQUALIZING
            };
         }
         // Open BeginTurn menu
         (MenuManager.Instance.MenuScripts["BeginTurnMenu"] as BeginTurnMenu).Session = session;
         // Already-loaded data skips the server and opens BeginTurnMenu directly. It shows
         // SESSION_EQUALIZING for a tied round and SESSION_OPEN otherwise. Like the open_session
         // path, it hides rather than disables the current menu.
         MenuManager.Instance.ChangeMenu((Menu)MenuManager.Instance.MenuScripts["BeginTurnMenu"], MenuManager.TransitionTypes.LOAD, MenuManager.DisableTypes.HIDE, MenuManager.EnableTypes.ENABLE, screen);
      }
   }
   
   /// <summary>
   /// When session data loaded.
   /// </summary>
   private IEnumerator SessionDataLoaded(Request request) {
      // Coroutine
      while (RequestData.Requests.ContainsKey(request.ID)) {
         // Open popup
         MenuManager.Instance.OpenPopup("POPUP_LOADING_SESSION_TITLE", "POPUP_LOADING_SESSION_DESCRIPTION", string.Empty);
         // Load session
         WWW www = new WWW(loadSessionDataURL, request.Form);
         // Suspends until the session data download completes.
         yield return www;
         // The result is checked only after the popup's remaining time has passed.
         yield return new WaitForSeconds(MenuManager.Instance.PopupTimeLeft());
         // Check if error
         if (www.error == null) {
            // Request successful
            RequestData.RequestSuccessful("LoadSessionData");
            // Check if data
            if (!string.IsNullOrEmpty(www.text)) {
               // The request is marked successful before the data is handled. An empty reply
               // changes no menu and leaves DataLoaded unchanged.
               HandleSessionData(ConvertData.JsonToDictionary(www.text), currentSession);
            }
         } else {
            // Request failed
            RequestData.RequestFailed("LoadSessionData", www.error);
            // Popup closed
            while (MenuManager.Instance.Popup.enabled) {
               // Waits for the error popup to close, then retries the load.
               yield return new WaitForSeconds(Time.deltaTime);
            }
            // Error popup 
            MenuManager.Instance.OpenPopup("POPUP_RECONNECTING_TITLE", "POPUP_RECONNECTING_DESCRIPTION", string.Empty);
         }
      }
   }
   
   /// <summary>
   /// Handles the session data.
   /// </summary>
   private void HandleSessionData(Dictionary<string, object> data, Session session) {
      // A null dictionary, as passed from an unparseable reply, does nothing.
      if (data != null) {
         foreach (KeyValuePair<string, object> dictionary in data) {
            // Keys with a null value are skipped, and unknown keys fall through the switch with no
            // effect.
            if (dictionary.Value != null) {
               switch (dictionary.Key) {
                  case "last_combinations":
                     // The '|'-separated combinations are appended to LastCombinations. The
                     // existing entries are not cleared first.
                     string[] combinations = dictionary.Value.ToString().Split('|');
                     foreach (string combination in combinations) {
                        session.LastCombinations.Add (combination);
                     }
                     break;
                  case "finished_session":
                     // A finished session always counts as an equalizing round, and its
                     // newline-split lines go to EndTurnMenu.
                     session.EqualizingRound = true;
                     (MenuManager.Instance.MenuScripts["EndTurnMenu"] as EndTurnMenu).Session = session;
                     (MenuManager.Instance.MenuScripts["EndTurnMenu"] as EndTurnMenu).LoadFinishedSessionData(dictionary.Value.ToString().Split('\n'), true);
                     // new LoadingScreen.ScreenTypes[1] is a one-element array holding the enum's
                     // default (zero) value. The menu opens with the MENU_ENDTURN_RESULT title
                     // key.
                     MenuManager.Instance.ChangeMenu((Menu)MenuManager.Instance.MenuScripts["EndTurnMenu"], MenuManager.TransitionTypes.LOAD, MenuManager.DisableTypes.DISABLE, MenuManager.EnableTypes.ENABLE, new LoadingScreen.ScreenTypes[1], "MENU_ENDTURN_RESULT");
                     break;
                  case "open_session":
                     session.DataLoaded = true;
                     // The opponent's state is read from newline-separated lines.
                     session.Opponent.LoadSessionData(dictionary.Value.ToString().Split('\n'));
                     // Any locked letters left by the opponent make this an equalizing round. For
                     // example, a count of 0 gives false and a count of 2 gives true.
                     session.EqualizingRound = session.Opponent.SessionData.LockedLetters.Count != 0;
                     // When the reply also has finished_session, that branch handles the menu
                     // instead. This holds whichever key the dictionary enumerates first.
                     if (!data.ContainsKey("finished_session")) {
                        // Open BeginTurn menu
                        (MenuManager.Instance.MenuScripts["BeginTurnMenu"] as BeginTurnMenu).Session = session;
                        // Shows SESSION_EQUALIZING or SESSION_CONTINUE, depending on the flag
                        // computed above.
                        MenuManager.Instance.ChangeMenu((Menu)MenuManager.Instance.MenuScripts["BeginTurnMenu"], MenuManager.TransitionTypes.LOAD, MenuManager.DisableTypes.HIDE, MenuManager.EnableTypes.ENABLE, new LoadingScreen.ScreenTypes[] {
                           session.EqualizingRound ? LoadingScreen.ScreenTypes.SESSION_EQUALIZING : LoadingScreen.ScreenTypes.SESSION_CONTINUE
                        });
                     }
                     break;
                  case "new":
                  case "newlycreated":
                     // A new or newly created session has no move data yet. It is only marked
                     // loaded and opened.
                     session.DataLoaded = true;
                     (MenuManager.Instance.MenuScripts["BeginTurnMenu"] as BeginTurnMenu).Session = session;
                     // Opens BeginTurnMenu behind the SESSION_OPEN loading screen, hiding the
                     // current menu.
                     MenuManager.Instance.ChangeMenu((Menu)MenuManager.Instance.MenuScripts["BeginTurnMenu"], MenuManager.TransitionTypes.LOAD, MenuManager.DisableTypes.HIDE, MenuManager.EnableTypes.ENABLE, new LoadingScreen.ScreenTypes[] {
                        LoadingScreen.ScreenTypes.SESSION_OPEN
                     });
                     break;
               }
            }
         }
      }
   }
   
   //
   // CHAT
   // ------------------------------------
   /// <summary>
   /// Handles the chat data.
   /// </summary>
   public void HandleChatData(Session session, bool load) {  
      // Open popup
      if (load) { MenuManager.Instance.OpenPopup("POPUP_LOADING_CHAT_TITLE", "POPUP_LOADING_CHAT_DESCRIPTION", string.Empty); }
      // Start coroutine
      StartCoroutine(HandleChat(session, load));
   }
   
   /// <summary>
   /// Handles the chat.
   /// </summary>
   private IEnumerator HandleChat(Session session, bool load) {
      // Create only new request when it is no longer busy
      if (RequestData.Requests.ContainsKey("HandleChatData")) {
         // While another chat request is pending, the popup's Automatic flag is turned off.
         MenuManager.Instance.Popup.Automatic = false;
      }
      while (RequestData.Requests.ContainsKey("HandleChatData")) {
         // Polls once per frame until the pending chat request is gone, so only one chat exchange
         // runs at a time.
         yield return new WaitForSeconds(Time.deltaTime);
      }
      // Restored to true before this request is created, whether or not it had to wait.
      MenuManager.Instance.Popup.Automatic = true;
      // Create request
      Request request = RequestData.HandleRequest(Request.RequestTypes.GET, "HandleChatData", MenuManager.Instance.CurrentMenu);
      // When this user is the owner, owner_id is OwnerID. Otherwise, owner_id is the opponent's
      // TempAlias if the opponent has no alias, and OwnerID if it does.
      request.Form.AddField("owner_id", session.IsOwner ? session.OwnerID : (string.IsNullOrEmpty(session.Opponent.Profile.Alias) ? session.Opponent.Profile.TempAlias : session.OwnerID));
      // When this user is the owner, rival_id is TempAlias if the opponent has no alias, and
      // RivalID if it does. Otherwise, rival_id is always RivalID.
      request.Form.AddField("rival_id", session.IsOwner ? (string.IsNullOrEmpty(session.Opponent.Profile.Alias) ? session.Opponent.Profile.TempAlias : session.RivalID) : session.RivalID);
      // is_owner is sent only for the owner, so its absence marks the rival.
      if (session.IsOwner) { request.Form.AddField("is_owner", 1); }
      // load = 1 asks for the full conversation. Otherwise, only pending outgoing messages are
      // sent, and with none the request just polls.
      if (load) {
         request.Form.AddField("load", 1);
      } else if (session.ChatData.NewMessages > 0) {
         request.Form.AddField("new_messages", session.ChatData.NewMessages);
         request.Form.AddField("messages", session.ChatData.GetData());
      }
      // The NewMessages count passed to ChatDataHandled is captured after the wait. It records
      // exactly what was sent in this request.
      request.SignForm();
      // Start coroutine
      yield return StartCoroutine(ChatDataHandled(request, session, load, session.ChatData.NewMessages));
   }

   /// <summary>
   /// When the chat data has been handled.
   /// </summary>
   private IEnumerator ChatDataHandled(Request request, Session session, bool load, int new_messages) {
      // Coroutine
      while (RequestData.Requests.ContainsKey(request.ID)) {
         // Checking chat data
         if (load) {
            // The loading popup is reopened on every attempt, but only for a full load.
            MenuManager.Instance.OpenPopup("POPUP_LOADING_CHAT_TITLE", "POPUP_LOADING_CHAT_DESCRIPTION", string.Empty);
         }
         // Request
         WWW www = new WWW(handleChatDataURL, request.Form);
         // Suspends until the chat exchange completes.
         yield return www;
         // Wait
         yield return new WaitForSeconds(MenuManager.Instance.PopupTimeLeft());
         // Success
         if (www.error == null) {
            // Session can be deleted
            if (session != null && session.ChatData != null && session.Opponent != null && session.Opponent.Profile != null) {
               // Check for new messages
               if (session.ChatData.NewMessages > 0) {
                  // Create push message
                  string message = session.Profile.DisplayName + ": ";
                  // Builds the push text from this player's display name. A single new message is
                  // added after ": ", and several new messages each go on their own line.
                  if (session.ChatData.NewMessages == 1) {
                     message += session.ChatData.ChatLines[session.ChatData.ChatLines.Count - 1].Line;
                  } else {
                     int oldMessages = session.ChatData.ChatLines.Count - session.ChatData.NewMessages;
                     for (int i = oldMessages; i < session.ChatData.ChatLines.Count; i++) {
                        message += "\n" + session.ChatData.ChatLines[i].Line;
                     }
                  }
                  // Send push message
                  if(!string.IsNullOrEmpty(session.Opponent.Profile.Alias)) {   
                     // The push goes only to an opponent with an alias. Afterwards, the count is
                     // reduced by the captured new_messages rather than set to zero, so messages
                     // added during the request stay pending.
                     GameManager.Instance.PushSystem.SendPushMessage(session.Opponent.Profile.Alias, message, session.Opponent.Profile.Version);
                  }
                  // Reset new messages
                  session.ChatData.NewMessages -= new_messages;
               }
               // Handle conversation data
               if (!string.IsNullOrEmpty(www.text)) {
                  // An empty reply leaves the conversation untouched.
                  HandleConversation(ConvertData.JsonToDictionary(www.text), session, load);
               }
               // Request successful
               RequestData.RequestSuccessful("HandleChatData");
               // Load chat menu
               if (load) {
                  (MenuManager.Instance.MenuScripts["ChatMenu"] as ChatMenu).Session = session;
                  // Only a full load opens ChatMenu, and it hides the menu underneath.
                  MenuManager.Instance.ChangeMenu((Menu)MenuManager.Instance.MenuScripts["ChatMenu"], MenuManager.TransitionTypes.NONE, MenuManager.DisableTypes.HIDE, MenuManager.EnableTypes.ENABLE);
               }
            } 
            // Session already deleted
            else {
               // If the session or its chat parts are null, the reply is discarded but the request
               // is still marked successful, so the loop ends.
               RequestData.RequestSuccessful("HandleChatData");
            }
         } 
         // Failed
         else {
            // Request failed
            RequestData.RequestFailed("HandleChatData", www.error);
            // Popup closed
            while (MenuManager.Instance.Popup.enabled) {
               // Waits for the error popup to close, then resends the same form.
               yield return new WaitForSeconds(Time.deltaTime);
            }
            // Error popup 
            MenuManager.Instance.OpenPopup("POPUP_RECONNECTING_TITLE", "POPUP_RECONNECTING_DESCRIPTION", string.Empty);
         }
      }
   }
   
   /// <summary>
   /// Handles the conversation.
   /// </summary>
   private void HandleConversation(Dictionary<string, object> data, Session session, bool load) {
      // Clear old messages
      if (load) { session.ChatData.ChatLines.Clear(); }
      // Set new data
      if (data != null) {
         // The message lists are collected during the loop and applied afterwards, once all keys
         // are known.
         ArrayList ownerMessages = null;
         ArrayList rivalMessages = null;
         foreach (KeyValuePair<string, object> dictionary in data) {
            // Each value is converted to a string, and empty results are skipped. Malformed
            // numbers fall back to the default of 0 passed to StringToDouble and StringToInt.
            string content = Convert.ToString(dictionary.Value);
            if(!string.IsNullOrEmpty(content)) {
               switch (dictionary.Key) {
                  case "time":
                     session.ChatData.LoadTime = HandleData.StringToDouble(0d, content);
                     break;
                  case "chat_id":
                     session.ChatData.ChatID = content;
                     break;
                  case "owner_new_messages":
                  case "rival_new_messages":
                     // Both counters write the same field, so whichever key is enumerated later
                     // decides UnreadMessages.
                     session.ChatData.UnreadMessages = HandleData.StringToInt(0, content);
                     break;
                  case "owner_messages":
                     // Parsed as a JSON list of the owner's messages.
                     ownerMessages = ConvertData.JsonToList(content);
                     break;
                  case "rival_messages":
                     // Parsed as a JSON list of the rival's messages.
                     rivalMessages = ConvertData.JsonToList(content);
                     break;
               }
            }
         }
         // Set chat data
         if (ownerMessages != null) { session.ChatData.SetData(ownerMessages, session.ChatData.IsOwner, load ? 0 : HandleData.StringToInt(0, data.ContainsKey("owner_new_messages") ? Convert.ToString(data["owner_new_messages"]) : string.Empty)); }
         // The owner's list is applied with ChatData.IsOwner and the rival's list with its
         // negation. The new-message count is 0 on a full load, and otherwise comes from the
         // matching *_new_messages key, or 0 if the key is absent.
         if (rivalMessages != null) { session.ChatData.SetData(rivalMessages, !session.ChatData.IsOwner, load ? 0 : HandleData.StringToInt(0, data.ContainsKey("rival_new_messages") ? Convert.ToString(data["rival_new_messages"]) : string.Empty)); }
      }
      // Sort messages
      session.ChatData.ChatLines.Sort(chatLineComparer);
      // Update chat
      if(!load && MenuManager.Instance.CurrentMenu == MenuManager.Instance.MenuScripts["ChatMenu"]) {
         (MenuManager.Instance.CurrentMenu as ChatMenu).UpdateChat ();
      }
      // Set sessions to reload (unread messages)
      if (session.ChatData.UnreadMessages > 0) {
         // Unread messages are reset and the session list is flagged for reload, so only one
         // reload is requested per batch.
         session.ChatData.UnreadMessages = 0;
         // Sets the flag through GameManager's SessionSystem rather than the local field.
         GameManager.Instance.SessionSystem.ForceUpdateSessions = true;
      }
   }
   
   //
   // APPLICATION QUIT
   // ----------------------------------------
   /// <summary>
   /// Raises the application quit event.
   /// </summary>
   void OnApplicationQuit() {
      // Only a real session is completed on quit. It must not be a tutorial or a TvShow session,
      // and it must have SessionData, be started and not be complete.
      if(currentSession != null && currentSession.TutorialSession == null && !currentSession.IsTvShowSession && currentSession.SessionData != null && currentSession.Started && !currentSession.Complete) {
         Debug.Log ("OnApplicationQuit: Upload session data");
         // HandleComplete is started synchronously during quit, and no wait is made for anything
         // it starts.
         currentSession.HandleComplete();
      }
   }
   
   /// <summary>
   /// Debug function.
   /// </summary>
   public void DebugSession() {
      // The tutorial session for the current Options.Language is initialized first, so it is ready
      // before it becomes current.
      TutorialData.TutorialSessions[Options.Language].Initialize();
      currentSession = TutorialData.TutorialSessions[Options.Language].Session;
      // Marked as an equalizing round. The sessions list and the menus are not touched.
      currentSession.EqualizingRound = true;
   }
}
