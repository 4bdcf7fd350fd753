/*
 * Shows the result of a finished round and replays it word by word: parsed session rows become
 * per-player word events, which are interleaved by elapsed time, paired when both players played
 * the same word, and added one per timer tick as list entries while score labels count up and a
 * meter shows the viewer's share. Session must be assigned before Enable, and
 * LoadFinishedSessionData fills the event lists. When it is asked to, it also passes copies of
 * those lists to UpdateProfile, which scores them once to settle the result, highscore and
 * credits, then zeroes the totals so the visible replay counts from zero. StartReplay starts the
 * timer; Update drains the events until both lists are empty and then calls HandleComplete, which
 * pays out the credits and fills the status bar. Continue and Back depend on the interstitial ad
 * state, and Disable calls Clear, which resets everything and sets the session back to null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EndTurnMenu : Menu
{
	/// <summary>
	/// AddWordScore instantiates this prefab once per replayed word under wordGrid, and the copy
	/// must carry an EndTurnWordScore component because it is read with GetComponent.
	/// </summary>
	[SerializeField] private GameObject wordScorePrefab;
	
	/// <summary>
	/// Assigned only through the write-only Session property. Enable, Show, UpdateProfile and the
	/// button handlers all dereference it, so it must be set before Enable. Clear sets it back to
	/// null.
	/// </summary>
	private Session session = null;
	
	#region Elements

	/// <summary>
	/// Enable and SubmitScore's button setup read indexes 0 to 5, so the serialized inspector array
	/// must hold at least six objects: 0 outside equalizing rounds, 1 to 3 in an equalizing round,
	/// and 4 and 5 in TV show mode.
	/// </summary>
	[SerializeField] private GameObject[] toggleButtons = new GameObject[4];
	private Transform chatButton;
	private UILabel chatLabel;
	private UISprite chatSprite;
	
	private readonly List<Tile> lockedLetters = new List<Tile>();
	
	/// <summary>
	/// Booster ids from "OB" and "RB" rows, used as indexes into BoosterData.Boosters. Only the
	/// first three are shown, because each side has three indicator sprites.
	/// </summary>
	private readonly List<int> ownerBoosters = new List<int>();
	private readonly List<int> rivalBoosters = new List<int>();
	
	/// <summary>
	/// Events in replay order. AddWordScore removes each event as it is scored, and the replay ends
	/// when both lists are empty.
	/// </summary>
	private readonly List<SessionEvent> ownerEvents = new List<SessionEvent>();
	private readonly List<SessionEvent> rivalEvents = new List<SessionEvent>();
	
	/// <summary>
	/// ownerScore and rivalScore are target totals, and the current* fields are the displayed
	/// values that UpdateScore raises by the step size each frame.
	/// </summary>
	private int ownerScore;
	/// <summary>
	/// Recomputed whenever the target grows, so the remaining gap closes in about 15 frames: from 2
	/// to 47 the step is ceil(45/15) = 3.
	/// </summary>
	private int ownerScoreStepSize = 1;
	private int currentOwnerScore;
	private int rivalScore;
	private int rivalScoreStepSize = 1;
	private int currentRivalScore;
	/// <summary>
	/// Set by UpdateProfile, then paid out and reset to zero in HandleComplete so it is never paid
	/// twice.
	/// </summary>
	private int creditsEarned;
	
	/// <summary>
	/// These are the fixed scene labels. Enable maps them onto ownerScoreLabel and rivalScoreLabel
	/// so the viewer's score always lands on OWNER_SCORE.
	/// </summary>
	private UILabel ownerScoreLabelObject;
	private UILabel rivalScoreLabelObject;
	private UILabel ownerScoreLabel;
	private UILabel rivalScoreLabel;
	
	private readonly List<EndTurnWordScore> wordEntries = new List<EndTurnWordScore>();
	
	private UIGrid wordGrid;
	
	/// <summary>
	/// Vector3.zero means no scroll is pending. ScrollToBottom sets a target, and Update eases the
	/// panel toward it while the timer runs.
	/// </summary>
	private Vector3 wordPanelTargetPosition = Vector3.zero;
	private UIDraggablePanel wordPanel;
	private Transform wordPanelBackground;
	private Transform wordPanelBorder;
	private Transform wordPanelCollider;
	private Transform wordPanelTransform;
	private float panelVerticalStart;
	private float panelVerticalOffset;

	/// <summary>
	/// Each time this completes in Update, one more word is revealed.
	/// </summary>
	private Timer wordTimer = new Timer(Constants.TIME_PER_WORD, false);
	
	private Transform meterNeedle;
	private UIFilledSprite meterCoverage;
	private int totalScore;
	private float meterPercentage;
	
	/// <summary>
	/// Winner scales are the neutral default applied by ResetStatusBar. The loser scales shrink the
	/// losing player's picture in UpdateStatusBar.
	/// </summary>
	private Vector3 winnerImageScale = new Vector3(200.0f, 200.0f, 1.0f);
	private Vector3 loserImageScale = new Vector3(150.0f, 150.0f, 1.0f);
	private Vector3 winnerImageBGScale = new Vector3(210.0f, 205.0f, 1.0f);
	private Vector3 loserImageBGScale = new Vector3(160.0f, 155.0f, 1.0f);
	private GameObject playerBG;
	private GameObject opponentBG;
	private GameObject buttonsBG;
	private GameObject buttonTvShowBG;
	private Transform playerImageBG;
	private Transform opponentImageBG;
	private UITexture playerImage;
	private UITexture opponentImage;
	private UISprite[] ownerBoosterIndicators = new UISprite[3];
	private UISprite[] rivalBoosterIndicators = new UISprite[3];
	
	/// <summary>
	/// Subtracted from a crown's position to place its particle effect.
	/// </summary>
	private Vector3 crownOffset = new Vector3(0.0f, 0.0f, 60.0f);
	private Transform ownerCrown;
	private Transform rivalCrown;
	private Transform ownerCrownParticle;
	private Transform rivalCrownParticle;
	private UILabel nameLabel;
	private UILabel statusLabel;
	private UILabel resultLabel;
	private Transform opponentScoreTvShowBar;
	
	private Transform bottomContent;
	/// <summary>
	/// Captured once in Initialize so Enable can add the current banner size without the offset
	/// building up across repeated openings.
	/// </summary>
	private Vector3 bottomContentPosition;
	#endregion
	
	/// <summary>
	/// Stays true until Continue first shows the large banner. While it is true, Back is ignored in
	/// non-paid builds unless the interstitial has failed.
	/// </summary>
	private bool showbanner = true;
	/// <summary>
	/// Set when the ad callback reports no ad, so that Continue and Back stop waiting for it.
	/// </summary>
	private bool interstitialError = false;
	
	#region Properties
	public Session Session
	{
		set
		{
			this.session = value;
		}
	}
	
	public int CreditsEarned
	{
		get { return creditsEarned; }
		set { creditsEarned = value; }
	}
	#endregion
	
	#region Initialization
	/// <summary>
	/// Resolves all child elements by hierarchy name once. A missing child makes Find return null,
	/// and the following call then throws.
	/// </summary>
	protected override void Initialize()
	{
		if ( initialized == false )
		{
			base.Initialize();
			
			Transform anchorTop = transform.FindChild("Panel").FindChild("Anchor_TOP");
			Transform anchorBottom = transform.FindChild("Panel").FindChild("Anchor_BOTTOM");
			
			bottomContent = transform.FindChild("Panel").FindChild("Anchor_BOTTOM").FindChild("PanelContent");
			// Stores the untouched position before any banner offset is applied.
			bottomContentPosition = bottomContent.localPosition;
			
			// Scores
			ownerScoreLabelObject =		anchorTop.FindChild("OWNER_SCORE").GetComponent< UILabel >();
			rivalScoreLabelObject =		anchorTop.FindChild("RIVAL_SCORE").GetComponent< UILabel >();
			
			// Chat
			chatButton =				bottomContent.FindChild("StatusBar").FindChild("CHAT_BUTTON");
			chatLabel =					chatButton.FindChild("Label") .GetComponent< UILabel >();
			chatSprite =				chatButton.FindChild("Sprite").GetComponent< UISprite >();
			
			// Player and rival images
			playerBG =					bottomContent.FindChild("StatusBar").FindChild("PLAYER_BG").gameObject;
			opponentBG =				bottomContent.FindChild("StatusBar").FindChild("OPPONENT_BG").gameObject;
			
			playerImageBG =				bottomContent.FindChild("StatusBar").FindChild("PLAYER_IMAGE_BG");
			opponentImageBG =			bottomContent.FindChild("StatusBar").FindChild("OPPONENT_IMAGE_BG");
			
			playerImage =				bottomContent.FindChild("StatusBar").FindChild("PLAYER_IMAGE").GetComponent< UITexture >();
			opponentImage =				bottomContent.FindChild("StatusBar").FindChild("OPPONENT_IMAGE").GetComponent< UITexture >();
			
			nameLabel =					bottomContent.FindChild("StatusBar").FindChild("NameLabel").GetComponent< UILabel >();
			statusLabel =				bottomContent.FindChild("StatusBar").FindChild("StatusLabel").GetComponent< UILabel >();
			resultLabel =				bottomContent.FindChild("StatusBar").FindChild("ResultLabel").GetComponent< UILabel >();
			
			// Crowns
			ownerCrown =				anchorTop.FindChild("OWNER_CROWN");
			rivalCrown =				anchorTop.FindChild("RIVAL_CROWN");
			ownerCrownParticle =		anchorTop.FindChild("OWNER_CROWN_PARTICLE");
			rivalCrownParticle =		anchorTop.FindChild("RIVAL_CROWN_PARTICLE");
			
			// Boosters
			ownerBoosterIndicators[0] =	anchorTop.FindChild("OWNER_BOOSTER_INDICATORS").FindChild("1_BOOSTER").GetComponent< UISprite >();
			ownerBoosterIndicators[1] =	anchorTop.FindChild("OWNER_BOOSTER_INDICATORS").FindChild("2_BOOSTER").GetComponent< UISprite >();
			ownerBoosterIndicators[2] =	anchorTop.FindChild("OWNER_BOOSTER_INDICATORS").FindChild("3_BOOSTER").GetComponent< UISprite >();
			rivalBoosterIndicators[0] =	anchorTop.FindChild("RIVAL_BOOSTER_INDICATORS").FindChild("1_BOOSTER").GetComponent< UISprite >();
			rivalBoosterIndicators[1] =	anchorTop.FindChild("RIVAL_BOOSTER_INDICATORS").FindChild("2_BOOSTER").GetComponent< UISprite >();
			rivalBoosterIndicators[2] =	anchorTop.FindChild("RIVAL_BOOSTER_INDICATORS").FindChild("3_BOOSTER").GetComponent< UISprite >();
			
			// Words and score list
			wordPanel =					anchorTop.FindChild("SCROLLVIEW_PANEL").GetComponent< UIDraggablePanel >();
			wordPanelTransform =		wordPanel.transform;
			wordPanelBackground =		anchorTop.FindChild("SCROLLVIEW_BACKGROUND");
			wordPanelBorder =			anchorTop.FindChild("SCROLLVIEW_BORDER");
			wordPanelCollider =			anchorTop.FindChild("SCROLLVIEW_COLLIDER");
			wordGrid =					wordPanelTransform.FindChild("GRID").GetComponent< UIGrid >();
			
			// Meter
			meterNeedle =				anchorTop.FindChild("METER").FindChild("NEEDLE");
			meterCoverage =				anchorTop.FindChild("METER").FindChild("COVERAGE").GetComponent< UIFilledSprite >();
			
			buttonsBG =				anchorBottom.FindChild("PanelContent").FindChild("BUTTONS").FindChild("Invert").FindChild("BG").gameObject;
			buttonTvShowBG =		anchorBottom.FindChild("PanelContent").FindChild("BUTTONS").FindChild("Invert").FindChild("BG TVSHOW").gameObject;
			
			//score bar for tvshow
			opponentScoreTvShowBar =	anchorTop.FindChild("SCOREBAR_RIGHT_TV");
			
			showbanner = true;
			interstitialError = false;
		}
	}
	#endregion
	
	#region Show/Hide
	public override void Enable()
	{
		Initialize();
		
		// When the viewer is not the session owner the labels are swapped, so the viewer's own
		// score always appears in the OWNER_SCORE slot.
		ownerScoreLabel = session.IsOwner ? ownerScoreLabelObject : rivalScoreLabelObject;
		rivalScoreLabel = session.IsOwner ? rivalScoreLabelObject : ownerScoreLabelObject;
		
		playerImage.mainTexture = GameManager.Instance.ImageSystem.GetImage(session.Profile.ImageURL);
		opponentImage.mainTexture = GameManager.Instance.ImageSystem.GetImage(session.Opponent.Profile.ImageURL);
		
		// The booster rows are swapped the same way as the labels, so the viewer's boosters sit on
		// the OWNER side.
		SetBoosterIndicators(ownerBoosterIndicators, session.IsOwner ? ownerBoosters : rivalBoosters);
		SetBoosterIndicators(rivalBoosterIndicators, session.IsOwner ? rivalBoosters : ownerBoosters);
		
		// The result buttons appear only in an equalizing round that is neither a tutorial nor
		// running on web; otherwise only button 0 is shown.
		bool showButtons = session.EqualizingRound && session.TutorialSession == null && !DeviceData.Web;
		toggleButtons[0].SetActive( showButtons ? false : true );
		toggleButtons[1].SetActive( showButtons ? true : false );
		toggleButtons[2].SetActive( showButtons ? true : false );
		toggleButtons[3].SetActive( showButtons ? true : false );
		toggleButtons[4].SetActive( false );
		toggleButtons[5].SetActive( false );
		
		// Dragging the list is disabled during the replay and enabled again in HandleComplete.
		wordPanel.enabled = false;
		wordPanelCollider.collider.enabled = false;
		
		// ResetStatusBar blanks resultLabel, so the result text has to be set after this call.
		ResetStatusBar();
		
		resultLabel.text = Localization.instance.Get( session.EqualizingRound ? "MENU_ENDTURN_RESULT" : "MENU_ENDTURN_REPLAY" );
		
		Show();
		
		// The list background fills the height left on screen: with manualHeight 2048 and a
		// 100-high banner it gets 2048 - 1288 - 100 = 660, and the border gets 650.
		this.wordPanelBackground.localScale = new Vector3(this.wordPanelBackground.localScale.x, this.manualHeight - 1288 - GameManager.Instance.AdvertSystem.BannerSize.y, this.wordPanelBackground.localScale.z);
		this.wordPanelBorder.localScale = new Vector3(this.wordPanelBorder.localScale.x, this.wordPanelBackground.localScale.y - 10, this.wordPanelBorder.localScale.z);
		// Centers the clip region inside the border: with a 650 border, half of (2048 - 650) = 699
		// is added to the background's y.
		panelVerticalOffset = this.wordPanelBackground.localPosition.y + (2048 - this.wordPanelBorder.localScale.y) * 0.5f;
		
		// The clip height is 40 units smaller than the border.
		this.wordPanel.panel.clipRange = new Vector4(wordPanel.panel.clipRange.x, panelVerticalOffset, wordPanel.panel.clipRange.z, this.wordPanelBorder.localScale.y - 40);

		// Starts from the same position that Clear restores.
		this.wordPanelTransform.localPosition = new Vector3(0.0f, -1030.0f, 0.0f);
		this.wordPanelCollider.localScale = new Vector3(this.wordPanelCollider.localScale.x, this.wordPanelBackground.localScale.y, this.wordPanelCollider.localScale.z);
		// Places the drag collider at the background's lower edge, which is its center minus half
		// its height.
		this.wordPanelCollider.localPosition = new Vector3(0.0f, this.wordPanelBackground.localPosition.y - this.wordPanelBackground.localScale.y * 0.5f, 0.0f);
		
		// Lifts the bottom content by the banner size so the banner does not cover it.
		this.bottomContent.localPosition = bottomContentPosition + GameManager.Instance.AdvertSystem.BannerSize;
		
		bool showTvShow = GameManager.Instance.SessionSystem.CurrentSession.IsTvShowSession;
		opponentScoreTvShowBar.gameObject.SetActive(showTvShow);
		rivalScoreLabelObject.gameObject.SetActive(!showTvShow);
		chatButton.gameObject.SetActive(!showTvShow);
		opponentImageBG.gameObject.SetActive(!showTvShow);
		opponentImage.gameObject.SetActive(!showTvShow);
		
		buttonsBG.gameObject.SetActive(!showTvShow);
		buttonTvShowBG.gameObject.SetActive(showTvShow);
		
		#region tvshow mode
		// TV show mode overrides the result text and the button choice made above, showing only
		// submit (4) and details (5).
		if (showTvShow)
		{
			resultLabel.text = Localization.instance.Get( "MENU_ENDTURN_TVSHOW" );
			toggleButtons[0].SetActive( false );
			toggleButtons[1].SetActive( false );
			toggleButtons[2].SetActive( false );
			toggleButtons[3].SetActive( false );
			toggleButtons[4].SetActive( true ); //submit score
			toggleButtons[5].SetActive( true ); //details
		}
		#endregion
		
		#region anonymous user buttons
		bool showForAnonymous = GameManager.Instance.UserSystem.Profile.UserType == UserProfile.UserTypes.Anonymous;
		// Anonymous users see the submit button at half alpha, and SubmitScore shows them a popup
		// instead of submitting.
		float alpha = showForAnonymous ? 0.5f : 1f;
		toggleButtons[4].transform.FindChild("BG").GetComponent<UIWidget>().alpha = alpha;
		#endregion
		
		this.showbanner = true;
		this.interstitialError = false;
			
		GameManager.Instance.AdvertSystem.LoadLargeBanner();
		// Unsubscribing first keeps repeated Enable calls from attaching the handler more than
		// once.
		AdvertSystem.interstitialReceivedAd -= interstitialReceivedAd;
		AdvertSystem.interstitialReceivedAd += interstitialReceivedAd;
	}
	
	/// <summary>
	/// Calls Initialize on the timer the first time and Start after that. Update advances the
	/// replay only while wordTimer.Started is true.
	/// </summary>
	public void StartReplay()
	{
		if ( wordTimer.Initialized == false )
		{
			wordTimer.Initialize();
		}
		else
		{
			wordTimer.Start();
		}
	}
	
	/// <summary>
	/// Fills the slots in order: with boosters [4, 1], slots 0 and 1 show the sprites of boosters 4
	/// and 1, and slot 2 is hidden. Boosters beyond the slot count are ignored.
	/// </summary>
	private void SetBoosterIndicators(UISprite[] boosters, List<int> boostersUsed)
	{
		for ( int id = 0; id < boosters.Length; id++ )
		{
			if ( boostersUsed.Count > id )
			{
				boosters[id].spriteName = BoosterData.Boosters[boostersUsed[id]].SpriteName;
				boosters[id].MakePixelPerfect();
				boosters[id].gameObject.SetActive( true );
			}
			else
			{
				boosters[id].gameObject.SetActive( false );
			}
		}
	}
	
	public override void Show()
	{
		base.Show();
		
		//we block chat for our first tutorial like game
		chatSprite.cachedTransform.parent.gameObject.SetActive(session.TutorialSession == null); 
		if (session.TutorialSession == null && !session.IsTvShowSession)
		{
			// Update chat button
			if ( session.ChatData.UnreadMessages > 0 )
			{
				chatSprite.spriteName = session.ChatData.UnreadMessages > 0 ? "icon_active_chat" : "icon_no_chat";
				chatLabel.text = session.ChatData.UnreadMessages > 0 ? session.ChatData.UnreadMessages.ToString() : String.Empty;
			}
			// Nothing unread: the previous session's count is cleared
			else
			{
				chatSprite.spriteName = "icon_no_chat";
				chatLabel.text = String.Empty;
			}
		}
	}
	#endregion
	
	#region Clearing
	public override void Disable()
	{
		// Clear runs before the base disable, while the elements are still reachable.
		Clear();
		
		base.Disable();
	}
	
	/// <summary>
	/// Clear writes to ownerScoreLabel and rivalScoreLabel, which Enable assigns, so it relies on
	/// Enable having run first.
	/// </summary>
	public override void Clear()
	{
		foreach ( EndTurnWordScore wordEntry in wordEntries )
		{
			wordEntry.Clear();
			// Each entry is cleared and destroyed before the list is emptied below.
			DestroyImmediate( wordEntry.gameObject );
		}
		
		lockedLetters.Clear();
		
		ownerBoosters.Clear();
		rivalBoosters.Clear();
		
		ownerEvents.Clear();
		rivalEvents.Clear();
		
		wordPanelTargetPosition = Vector3.zero;
		// Puts back the clip y of 50 and the start position that Enable would otherwise set.
		this.wordPanel.panel.clipRange = new Vector4(this.wordPanel.panel.clipRange.x, 50, this.wordPanel.panel.clipRange.z, this.wordPanel.panel.clipRange.w);
		this.wordPanel.transform.localPosition = new Vector3(0.0f, -1030.0f, 0.0f);
		
		wordEntries.Clear();
		
		ownerScore = 0;
		rivalScore = 0;
		currentOwnerScore = 0;
		currentRivalScore = 0;
		ownerScoreLabel.text = "0";
		rivalScoreLabel.text = "0";
		creditsEarned = 0;
		
		wordTimer.Stop();
		// Session has to be assigned again before the next Enable.
		session = null;
	}
	#endregion
	
	#region Data management
	/// <summary>
	/// Each row is "TAG|value": LL is a locked tile, OB and RB are booster ids, and OSE and RSE are
	/// comma-separated word events. Empty rows, rows without '|' and unknown tags are skipped.
	/// </summary>
	public void LoadFinishedSessionData( string[] rows, bool clearSessionData = false )
	{
		// Clears the first tracked touch slot, as Update does after it handles a tap.
		GameManager.Instance.InputSystem.Touches[0] = null;
		
		foreach ( string row in rows )
		{
			if ( String.IsNullOrEmpty( row ) == false )
			{
				string[] data = row.Split(new char[] { '|' });
				
				if ( data.Length > 1 )
				{
					switch ( data[0] )
					{
						case "LL":
						{
							lockedLetters.Add( TileData.GetTileFromID( HandleData.StringToEnum< TileData.TileNames >( TileData.TileNames._A, data[1] ) ) );
							break;
						}
						case "OB":
						{
							ownerBoosters.Add( HandleData.StringToInt( 0, data[1] ) );
							break;
						}
						case "RB":
						{
							rivalBoosters.Add( HandleData.StringToInt( 0, data[1] ) );
							break;
						}
						case "OSE":
						{
							ownerEvents.Add( new SessionEvent( data[1].Split(new char[] { ',' }) ) );
							break;
						}
						case "RSE":
						{
							rivalEvents.Add( new SessionEvent( data[1].Split(new char[] { ',' }) ) );
							break;
						}
					}
				}
			}
		}
		
		if ( clearSessionData )
		{
			// GetRange returns shallow copies, so UpdateProfile can empty them while ownerEvents
			// and rivalEvents stay full for the visible replay.
			UpdateProfile( ownerEvents.GetRange( 0, ownerEvents.Count ), rivalEvents.GetRange( 0, rivalEvents.Count ) );
			GameManager.Instance.SessionSystem.ClearFinishedSessionData( session, creditsEarned );
		}
		
		// Flags the session list to be refreshed whether or not profile data was written.
		GameManager.Instance.SessionSystem.ForceUpdateSessions = true;
	}
	
	/// <summary>
	/// Scores every event in calculate-only mode to reach the final totals. It then updates the
	/// viewer's highscore and win, loss or draw count and computes the credits, and finally zeroes
	/// the totals so the replay counts up from zero.
	/// </summary>
	public void UpdateProfile(List<SessionEvent> _ownerEvents, List<SessionEvent> _rivalEvents)
	{
		while ( _ownerEvents.Count > 0 || _rivalEvents.Count > 0 )
		{
			AddWordScore( _ownerEvents, _rivalEvents, true, false );
		}
		
		// The viewer's total is ownerScore when they own the session and rivalScore otherwise.
		if ( session.IsOwner ? ownerScore > session.Profile.Highscore : rivalScore > session.Profile.Highscore )
		{
			session.Profile.Highscore = session.IsOwner ? ownerScore : rivalScore;
		}
		
		// Equal scores fail both comparisons and are recorded as a draw.
		if ( session.IsOwner ? ownerScore > rivalScore : rivalScore > ownerScore )
		{
			session.Profile.Wins ++;
			session.Result = Session.Results.WON;
		}
		else if ( !session.IsOwner ? ownerScore > rivalScore : rivalScore > ownerScore )
		{
			session.Profile.Losses ++;
			session.Result = Session.Results.LOST;
		}
		else
		{
			session.Profile.Draws ++;
			session.Result = Session.Results.DRAW;
		}
		
		// Credits are the win bonus (wins only) plus the viewer's score times the per-point rate,
		// rounded, then capped at MAX_CREDITS_BONUS.
		creditsEarned = ( session.Result == Session.Results.WON ? Constants.CREDITS_PER_WIN : 0 ) + Mathf.RoundToInt( ( session.IsOwner ? ownerScore : rivalScore ) * Constants.CREDITS_PER_SCORED_POINT );
		
		if ( creditsEarned > Constants.MAX_CREDITS_BONUS )
		{
			creditsEarned = Constants.MAX_CREDITS_BONUS;
		}
		
		ownerScore = 0;
		rivalScore = 0;
	}
	
	/// <summary>
	/// Picks the next event to show. When both sides have events, the smaller TimeElapsed goes
	/// first and a tie goes to the owner: owner at 12.0 and rival at 9.5 means the rival goes
	/// first. When one side is empty the other is scored unpaired. Callers must ensure at least one
	/// list is non-empty.
	/// </summary>
	private void AddWordScore(List<SessionEvent> _ownerEvents, List<SessionEvent> _rivalEvents, bool calculateOnly = false, bool playSound = true)
	{
		if ( _ownerEvents.Count > 0 && _rivalEvents.Count > 0 )
		{
			if ( _ownerEvents[ 0 ].TimeElapsed <= _rivalEvents[ 0 ].TimeElapsed )
			{
				AddWordScore( _ownerEvents, _rivalEvents, true, calculateOnly, playSound );
			}
			else
			{
				AddWordScore( _rivalEvents, _ownerEvents, false, calculateOnly, playSound );
			}
		}
		else if ( _ownerEvents.Count > 0 )
		{
			AddWordScore( 0, _ownerEvents, calculateOnly, playSound, -1 );
		}
		else
		{
			AddWordScore( 1, _rivalEvents, calculateOnly, playSound, -1 );
		}
	}
	
	/// <summary>
	/// Looks for the same word in the other player's list. If it is found, the pair becomes one
	/// entry (code 2 or 3) carrying both scores, and the match is removed so it is not replayed on
	/// its own.
	/// </summary>
	private void AddWordScore(List<SessionEvent> handleFirst, List<SessionEvent> handleSecond, bool isOwner, bool calculateOnly, bool playSound)
	{
		SessionEvent handleSecondEvent = session.GetEventByWord( handleSecond, handleFirst[ 0 ].WordPlayed );
		
		if ( handleSecondEvent != null )
		{
			AddWordScore( isOwner ? 2 : 3, handleFirst, calculateOnly, playSound, handleSecondEvent.WordScore );
			
			handleSecond.Remove( handleSecondEvent );
			handleSecondEvent = null;
		}
		else
		{
			AddWordScore( isOwner ? 0 : 1, handleFirst, calculateOnly, playSound, -1 );
		}
	}
	
	/// <summary>
	/// whoPlayed codes: 0 is the owner alone, 1 the rival alone, 2 the owner first with a matching
	/// rival word, and 3 the rival first with a matching owner word. The score is always added, an
	/// entry is built unless calculateOnly is set, and the head event is removed at the end.
	/// </summary>
	private void AddWordScore(int whoPlayed, List<SessionEvent> sessionEvents, bool calculateOnly, bool playSound, int secondPlayedScore = -1)
	{
		SessionEvent sessionEventToDelete = sessionEvents != null ? sessionEvents[ 0 ] : null;
		
		switch ( whoPlayed )
		{
			case 0:
			{
				ownerScore += sessionEvents[ 0 ].WordScore;
				ownerScoreStepSize = Mathf.CeilToInt( ( ownerScore - currentOwnerScore ) / 15f );
				break;
			}
			case 1:
			{
				rivalScore += sessionEvents[ 0 ].WordScore;
				rivalScoreStepSize = Mathf.CeilToInt( ( rivalScore - currentRivalScore ) / 15f );
				break;
			}
			case 2:
			{
				ownerScore += Mathf.RoundToInt( sessionEvents[ 0 ].WordScore );
				ownerScoreStepSize = Mathf.CeilToInt( ( ownerScore - currentOwnerScore ) / 15f );
				
				rivalScore += secondPlayedScore;
				break;
			}
			case 3:
			{
				rivalScore += Mathf.RoundToInt( sessionEvents[ 0 ].WordScore );
				rivalScoreStepSize = Mathf.CeilToInt( ( rivalScore - currentRivalScore ) / 15f );
				
				ownerScore += secondPlayedScore;
				break;
			}
		}
		
		if ( calculateOnly == false )
		{
			// Without this block, calculateOnly leaves only the score totals changed.
			GameObject wordScore = (GameObject) Instantiate( wordScorePrefab );
			wordScore.name = FormatString.FormatObjectID( wordEntries.Count ) + "_" + wordScore.name;
			
			// The prefab's transform values are reapplied after parenting, so the entry keeps the
			// prefab's local scale inside the grid.
			Vector3 pos = wordScore.transform.position;
			Quaternion rot = wordScore.transform.rotation;
			Vector3 scale = wordScore.transform.localScale;
			
			wordScore.transform.parent = wordGrid.transform;
			wordScore.transform.position = pos;
			wordScore.transform.rotation = rot;
			wordScore.transform.localScale = scale;
			
			wordEntries.Add( wordScore.GetComponent< EndTurnWordScore >() );
			// Reads sessionEvents[0] before the removal below, which is why the removal comes
			// last.
			wordEntries[ wordEntries.Count - 1 ].Initialize( whoPlayed, sessionEvents[ 0 ].WordPlayed, sessionEvents[ 0 ].WordScore, secondPlayedScore, session.EqualizingRound, session.IsOwner, playSound );
			wordGrid.Reposition();
		}
		
		if ( sessionEventToDelete != null )
		{
			sessionEvents.Remove( sessionEventToDelete );
			sessionEventToDelete = null;
		}
	}
	#endregion
	
	#region Update
	/// <summary>
	/// Runs every frame: a finished tap skips the replay, the counters and meter are advanced, and
	/// while the timer runs the list eases toward its scroll target. Each timer completion adds one
	/// word until none are left.
	/// </summary>
	private void Update()
	{
		if ( GameManager.Instance.InputSystem.TouchEnded() )
		{
			SkipReplay();
			
			GameManager.Instance.InputSystem.Touches[0] = null;
		}
		
		UpdateScore();
		UpdateMeter();
		
		if ( wordTimer.Started )
		{
			if ( wordPanelTargetPosition != Vector3.zero )
			{
				// Each frame moves 6 × deltaTime of the remaining gap, so the panel approaches the
				// target gradually: about 10% per frame at 60 fps.
				wordPanel.MoveRelative( new Vector3( 0.0f, ( wordPanelTargetPosition.y - wordPanelTransform.localPosition.y - wordPanel.panel.clipRange.w - wordGrid.cellHeight ) * 6.0f * Time.deltaTime, 0.0f ) );
			}
			
			if ( wordTimer.Complete() )
			{
				if ( ownerEvents.Count > 0 || rivalEvents.Count > 0 )
				{
					AddWordScore( ownerEvents, rivalEvents, false, true );
					
					if ( wordEntries.Count > 0 && wordPanel.shouldMoveVertically )
					{
						ScrollToBottom();
					}
					
					// Makes the panel recompute its bounds now that an entry has been added.
					wordPanel.calculatedBounds = false;
				}
				else
				{
					HandleComplete();
				}
			}
		}
	}
	
	/// <summary>
	/// Reached from Update once both lists are empty, or from SkipReplay. Stopping the timer here
	/// makes later SkipReplay calls and Update's replay branch do nothing.
	/// </summary>
	private void HandleComplete()
	{
		foreach ( EndTurnWordScore wordEntry in wordEntries )
		{
			wordEntry.HandleComplete();
		}
		
		// The credits are added to the profile and then zeroed, so a second call cannot pay them
		// again.
		if ( creditsEarned > 0 )
		{
			GameManager.Instance.UserSystem.Profile.Credits += creditsEarned;
			MenuManager.Instance.BaseElements.UpdateCredits();
			MenuManager.Instance.OpenPopup( "POPUP_CREDITS_EARNED_TITLE", "POPUP_CREDITS_EARNED_DESCRIPTION", "POPUP_BUTTON_CONTINUE", null, creditsEarned );
			AudioManager.Instance.Play( "BUY_CREDITS" );
			
			creditsEarned = 0;
		}
		
		wordTimer.Stop();
		
		wordPanel.enabled = true;
		wordPanelCollider.collider.enabled = true;
		
		wordPanelTargetPosition = Vector3.zero;
		
		// The crown and result texts appear only in equalizing rounds.
		if ( session.EqualizingRound )
		{
			UpdateStatusBar();
		}
	}
	
	/// <summary>
	/// session.Result is from the viewer's side (it is set in UpdateProfile), so WON crowns the
	/// OWNER slot that Enable bound to the viewer's score.
	/// </summary>
	private void UpdateStatusBar()
	{
		ResetStatusBar();
		
		switch ( session.Result )
		{
			case Session.Results.WON:
			{
				ownerCrown.gameObject.SetActive( true );
				ownerCrownParticle.localPosition = ownerCrown.localPosition - crownOffset;
				ownerCrownParticle.gameObject.SetActive( true );
				
				opponentBG.SetActive( false );
				
				opponentImage.cachedTransform.localScale = loserImageScale;
				opponentImageBG.localScale = loserImageBGScale;
				
				nameLabel.text = Localization.instance.Get( "MENU_ENDTURN_YOU" );
				statusLabel.text = Localization.instance.Get( "MENU_ENDTURN_WIN" );
				break;
			}
			case Session.Results.LOST:
			{
				rivalCrown.gameObject.SetActive( true );
				rivalCrownParticle.localPosition = rivalCrown.localPosition - crownOffset;
				rivalCrownParticle.gameObject.SetActive( true );
				
				playerBG.SetActive( false );
				
				playerImage.cachedTransform.localScale = loserImageScale;
				playerImageBG.localScale = loserImageBGScale;
				
				nameLabel.text = FormatString.FormatPlayerName( nameLabel.font, 60.0f, session.Opponent.Profile.DisplayName );
				statusLabel.text = Localization.instance.Get( "MENU_ENDTURN_LOSE" );
				break;
			}
			case Session.Results.DRAW:
			{
				nameLabel.text = Localization.instance.Get( "MENU_ENDTURN_DRAW_HEADER" );
				statusLabel.text = Localization.instance.Get( "MENU_ENDTURN_DRAW" );
				break;
			}
		}
		
		// A TV show session always shows the TV show text and plays the won sound, whatever the
		// result.
		if (GameManager.Instance.SessionSystem.CurrentSession.IsTvShowSession)
		{
			statusLabel.text = Localization.instance.Get( "MENU_ENDTURN_TVSHOW" );
			AudioManager.Instance.Play("SESSION_WON");
		}
		else
			AudioManager.Instance.Play("SESSION_" + session.Result);
		
	}
	
	/// <summary>
	/// Returns the status bar to neutral: no crowns, both backgrounds visible, both pictures at
	/// winner scale, and all three labels empty.
	/// </summary>
	private void ResetStatusBar()
	{
		ownerCrown.gameObject.SetActive( false );
		rivalCrown.gameObject.SetActive( false );
		ownerCrownParticle.gameObject.SetActive( false );
		rivalCrownParticle.gameObject.SetActive( false );
		
		playerBG.SetActive( true );
		opponentBG.SetActive( true );
		
		playerImage.cachedTransform.localScale = winnerImageScale;
		opponentImage.cachedTransform.localScale = winnerImageScale;
		
		playerImageBG.localScale = winnerImageBGScale;
		opponentImageBG.localScale = winnerImageBGScale;
		
		nameLabel.text = String.Empty;
		statusLabel.text = String.Empty;
		resultLabel.text = String.Empty;
	}
	
	/// <summary>
	/// Works only while the timer runs. It drains every remaining event into visible entries
	/// without sound, snaps the counters to the totals, jumps the list to the bottom and finishes
	/// the replay.
	/// </summary>
	private void SkipReplay()
	{
		if ( wordTimer.Started )
		{
			while ( ownerEvents.Count > 0 || rivalEvents.Count > 0 )
			{
				AddWordScore( ownerEvents, rivalEvents, false, false );
			}
			
			currentOwnerScore = ownerScore;
			currentRivalScore = rivalScore;
			
			ownerScoreLabel.text = ownerScore.ToString();
			rivalScoreLabel.text = rivalScore.ToString();
			
			if ( wordEntries.Count > 0 && wordPanel.shouldMoveVertically )
			{
				ScrollToBottom( true );
			}
			
			HandleComplete();
		}
	}
	
	/// <summary>
	/// Counts each displayed score up by its step and clamps any overshoot: 45 + 3 gives 48, which
	/// is clamped to 47. It never counts down.
	/// </summary>
	private void UpdateScore()
	{
		if ( currentOwnerScore < ownerScore )
		{
			currentOwnerScore += ownerScoreStepSize;
			
			if ( currentOwnerScore > ownerScore )
			{
				currentOwnerScore = ownerScore;
			}
			
			ownerScoreLabel.text = currentOwnerScore.ToString();
		}
		
		if ( currentRivalScore < rivalScore )
		{
			currentRivalScore += rivalScoreStepSize;
			
			if ( currentRivalScore > rivalScore )
			{
				currentRivalScore = rivalScore;
			}
			
			rivalScoreLabel.text = currentRivalScore.ToString();
		}
	}
	
	/// <summary>
	/// The meter shows the viewer's share of the displayed total: 30 against 10 gives 0.75. The
	/// guard on a positive score prevents dividing by zero.
	/// </summary>
	private void UpdateMeter()
	{
		if ( session.EqualizingRound && ( currentOwnerScore > 0 || currentRivalScore > 0 ) )
		{
			totalScore = currentOwnerScore + currentRivalScore;
			
			meterPercentage = (float)( session.IsOwner ? currentOwnerScore : currentRivalScore ) / (float)totalScore;
			
			SetMeterPercentage( meterPercentage );
		}
		
		else
		{
			// Otherwise the needle rests at the center (0.5), or at 0 in a TV show.
			if (session.IsTvShowSession)
			{
				SetMeterPercentage(0f);
			}
			else
				SetMeterPercentage( 0.5f);
		}
	}
	
	/// <summary>
	/// The needle angle is 90 - 180p: p = 0 gives 90°, 0.5 gives 0° and 1 gives -90°. The coverage
	/// fill is the complement, 1 - p.
	/// </summary>
	private void SetMeterPercentage(float percentage)
	{
		meterPercentage = Mathf.Clamp01( percentage );
		
		meterNeedle.eulerAngles = new Vector3( 0.0f, 0.0f, 90.0f - 180.0f * meterPercentage );
		meterCoverage.fillAmount = 1.0f - meterPercentage;
	}
	
	/// <summary>
	/// Computes the target from the grid widgets' bounds. With instant set, the whole distance is
	/// moved at once and the target is cleared so Update does not move it further; otherwise Update
	/// eases toward it.
	/// </summary>
	public void ScrollToBottom(bool instant = false)
	{
		Bounds bounds;
		bounds = NGUIMath.CalculateRelativeWidgetBounds(wordPanelTransform);
		wordPanelTargetPosition = new Vector3(0.0f, -(bounds.min.y + bounds.max.y) - wordGrid.cellHeight * 1.75f, 0.0f);
		
		if (instant)
		{
			wordPanel.MoveRelative( new Vector3( 0.0f, ( wordPanelTargetPosition.y - wordPanelTransform.localPosition.y - wordPanel.panel.clipRange.w - wordGrid.cellHeight ), 0.0f ) );
			wordPanelTargetPosition = Vector3.zero;
		}
	}
	#endregion
	
	#region Buttons
	public override void Back()
	{
		Debug.LogError("BackButton:" + showbanner);
		// Back works once Continue has shown the ad (showbanner false), or when none is shown: the
		// paid version, or an interstitial that failed.
		if (HandlingRequest == false && (showbanner == false || Constants.VERSION_TYPE == Constants.VersionType.PAID || this.interstitialError))
		{
			// The replay is finished first, so the credits are paid before leaving. When
			// SocialInvite posts, the menu is not changed.
			SkipReplay();
			if (!SocialInvite())
				MenuManager.Instance.ChangeMenu( MenuManager.Instance.MenuScripts[ "MainMenu" ] );
		}
	}
	
	/// <summary>
	/// Works only in TV show sessions. The submitted score is the sum of all WORD_PLAYED finished
	/// events, and those events are sent along with it. Success returns to the main menu and
	/// failure opens an error popup.
	/// </summary>
	public void SubmitScore()
	{
		if (HandlingRequest == false && session.IsTvShowSession)
		{
			
			bool showForAnonymous = GameManager.Instance.UserSystem.Profile.UserType == UserProfile.UserTypes.Anonymous;
			if (showForAnonymous)
			{
				MenuManager.Instance.OpenPopup("POPUP_TVSHOW_SUBMITSCORE_ANONYMOUS_TITLE", "POPUP_TVSHOW_SUBMITSCORE_ANONYMOUS_DESCRIPTION");
				return;
			}
			
			//get total points
			int score = 0;
			List<SessionEvent> eventList = new List<SessionEvent>();
			foreach(SessionEvent finishedEvent in session.SessionData.FinishedEvents)
			{
				if (finishedEvent.MyType == SessionEvent.EventTypes.WORD_PLAYED)
				{
					eventList.Add(finishedEvent);
					score += finishedEvent.WordScore;
				}
			}
			
			GameManager.Instance.TVShowSystem.SaveTVShowSessionData(
				session.TvShowSession.TvShowData.showID,
				GameManager.Instance.UserSystem.Profile.UserID,
				score,
				eventList,
				OnSaveTVShowSessionDataSuccess,
				OnSaveTVShowSessionDataFailed);
		}
	}
	
	private void OnSaveTVShowSessionDataSuccess(string response)
	{
		MenuManager.Instance.ChangeMenu( MenuManager.Instance.MenuScripts[ "MainMenu" ] );
	}
	
	private void OnSaveTVShowSessionDataFailed(string error)
	{
		MenuManager.Instance.OpenPopup("POPUP_UNKNOWN_ERROR_TITLE", "POPUP_UNKNOWN_ERROR_DESCRIPTION");
	}
	
	/// <summary>
	/// A failed ad sets the error flag, which lets Continue and Back stop waiting for it. A
	/// received ad removes the black overlay after 0.5 seconds.
	/// </summary>
	private void interstitialReceivedAd(bool _show)
	{
		if (_show == false)
		{
			this.interstitialError = true;
		}
		else
		{
			Invoke("RemoveInterstitialOverlay", 0.5f);
		}
	}
	
	/// <summary>
	/// Undoes the overlay that Continue set up, detaches the ad handler and resets the error flag.
	/// </summary>
	private void RemoveInterstitialOverlay()
	{
		transform.FindChild("Panel").FindChild("Anchor_CENTER").FindChild("BlackLoading").gameObject.SetActive(false);
		MenuManager.Instance.BaseElements.transform.gameObject.SetActive(true);
		
		AdvertSystem.interstitialReceivedAd -= interstitialReceivedAd;
		this.interstitialError = false;
	}
	
	/// <summary>
	/// In non-paid builds without an ad error, the first press shows the large banner behind a
	/// black overlay and sets showbanner to false. A later press, or any press when no ad is due,
	/// finishes the replay and moves on.
	/// </summary>
	public void Continue()
	{
		if (HandlingRequest == false)
		{
			//only show banner if game is not paid and the interstitial did not fail
			if (this.showbanner &&
				Constants.VERSION_TYPE != Constants.VersionType.PAID &&
				this.interstitialError == false)
			{
				showbanner = false;
				GameManager.Instance.AdvertSystem.ShowLargeBanner();
				
				transform.FindChild("Panel").FindChild("Anchor_CENTER").FindChild("BlackLoading").gameObject.SetActive(true);
				MenuManager.Instance.BaseElements.transform.gameObject.SetActive(false);
			}
			else
			{
				SkipReplay();
				
				if (session.TutorialSession == null && !session.IsTvShowSession)
				{
					if ( session.EqualizingRound )
					{
						// The next round stays an equalizing round only while the opponent still
						// has locked letters: with zero, it becomes an open session and the
						// SESSION_OPEN loading screen is used.
						session.EqualizingRound = !( session.Opponent.SessionData.LockedLetters.Count == 0 );
						
						((BeginTurnMenu) MenuManager.Instance.MenuScripts[ "BeginTurnMenu" ]).Session = session;
						MenuManager.Instance.ChangeMenu( MenuManager.Instance.MenuScripts[ "BeginTurnMenu" ], MenuManager.TransitionTypes.LOAD, MenuManager.DisableTypes.DISABLE, MenuManager.EnableTypes.ENABLE,
							session.EqualizingRound ? new LoadingScreen.ScreenTypes[] { LoadingScreen.ScreenTypes.SESSION_RESULT, LoadingScreen.ScreenTypes.SESSION_EQUALIZING }
							: new LoadingScreen.ScreenTypes[] { LoadingScreen.ScreenTypes.SESSION_RESULT, LoadingScreen.ScreenTypes.SESSION_OPEN } );
					}
					else if (!SocialInvite())
						MenuManager.Instance.ChangeMenu( MenuManager.Instance.MenuScripts[ "MainMenu" ] );
				}
				else
				{
					MenuManager.Instance.ChangeMenu( MenuManager.Instance.MenuScripts[ "MainMenu" ] );
				}
			}
		}
	}
	
	/// <summary>
	/// Posts an invite only in the owner's first round on Android or iOS, preferring a Facebook
	/// friend and otherwise using a valid Twitter id. It returns true when something was posted,
	/// and callers then skip the menu change.
	/// </summary>
	public bool SocialInvite()
	{
		if (session.RoundsPlayed == 0 && session.IsOwner)
		{
			#region Social invite function
			if ( DeviceData.Android || DeviceData.iOS )
			{
				if ( FriendData.GetFriend( UserProfile.UserTypes.Facebook, session.Opponent.Profile.ID ) != null )
				{
					GameManager.Instance.SocialNetworkSystem.PostMessageToFacebook( Localization.instance.Get( "FACEBOOK_MESSAGE_INVITE", session.Opponent.Profile.Language ), session.Opponent.Profile.ID );
					return true;
				}
				else if ( PlatformUtility.ValidateTwitter( session.Opponent.Profile.ID ) )
				{
					GameManager.Instance.SocialNetworkSystem.PostMessageToTwitter( Localization.instance.Get( "TWITTER_MESSAGE_INVITE", session.Opponent.Profile.Language ), session.Opponent.Profile.ID );
					return true;
				}
				return false;
			}
			else
			{
				return false;
			}
			#endregion
		}
		return false;
	}
	
	public void ShareTwitter()
	{
		// The message key comes from the result name, for example SOCIAL_MESSAGE_WON, with [name]
		// replaced by the opponent's display name.
		string message = Localization.instance.Get( "SOCIAL_MESSAGE_" + session.Result.ToString() );
		message = message.Replace( "[name]", session.Opponent.Profile.DisplayName );
		
		GameManager.Instance.SocialNetworkSystem.PostMessageToTwitter( message, String.Empty );
	}

	public void ShareFacebook()
	{
		string message = Localization.instance.Get( "SOCIAL_MESSAGE_" + session.Result.ToString() );
		message = message.Replace( "[name]", session.Opponent.Profile.DisplayName );
		
		// Builds the same message as ShareTwitter, but posts it with the "me" target.
		GameManager.Instance.SocialNetworkSystem.PostMessageToFacebook( message, "me" );
	}
	
	public void StartChat()
	{
		// Checks the current menu's HandlingRequest rather than this menu's, and blocks chat
		// during tutorials.
		if (MenuManager.Instance.CurrentMenu.HandlingRequest == false && session.TutorialSession == null)
		{
			GameManager.Instance.SessionSystem.HandleChatData( session, true );
		}
	}
	#endregion
}
