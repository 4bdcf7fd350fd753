/*
 * Drives the screen shown before a turn. Enable fills in both players' names, win counts,
 * pictures, the opponent's used boosters and the dictionary flag, then clears any booster choice.
 * The player picks up to Constants.MAX_BOOSTERS boosters through the SelectBoosterN and
 * DeselectBoosterN handlers. These all lead into SelectBooster, which keeps boostersSelected,
 * boostersActive and creditsToSpend in step and then redraws the slots and buttons. BeginTurn
 * charges the credits, hands the chosen boosters to BoosterData and switches the game into play.
 * The Session setter must run before Enable, because Enable, Show and BeginTurn all read the
 * session, and Disable sets it back to null.
 */
using System.Collections.Generic;
using UnityEngine;

public class BeginTurnMenu : Menu
{
  private Session session;

  private UILabel ownerWon;
  private UILabel ownerID;
  private UITexture ownerImage;

  private UILabel rivalWon;
  private UILabel rivalID;
  private UITexture rivalImage;

  private UILabel boosterDescription;
  private UILabel creditsToSpendLabel;
  private UISprite flag;

  /// <summary>
  /// Indicators for the first three boosters the opponent used; Enable hides any that have no
  /// matching entry.
  /// </summary>
  private UISprite[] opponentBoosters = new UISprite[3];
  private List<Transform> boosterButtons = new List<Transform>();
  /// <summary>
  /// Slots that show the chosen boosters packed together, unlike boostersSelected, which is indexed
  /// by booster.
  /// </summary>
  private Transform[] boosterSlotsSelected = new Transform[Constants.MAX_BOOSTERS];

  private UIButtonMessage chatButton;
  private UILabel chatLabel;
  private UISprite chatSprite;

  private Transform versus;
  private Transform versusEqualizing;

  /// <summary>
  /// Count of non-null entries in boostersSelected, compared against Constants.MAX_BOOSTERS to cap
  /// the choice.
  /// </summary>
  private int boostersActive = 0;
  /// <summary>
  /// Sum of CreditsCost over the selected boosters not yet Purchased; it is only charged in
  /// BeginTurn.
  /// </summary>
  private int creditsToSpend = 0;

  /// <summary>
  /// Indexed like BoosterData.Boosters and the five booster buttons, so entry i is either null or
  /// BoosterData.Boosters[i].
  /// </summary>
  private Booster[] boostersSelected = new Booster[5];

  public Session Session
  {
    set
    {
      this.session = value;
    }
  }

  protected override void Initialize()
  {
    if (!this.initialized)
    {
      base.Initialize();

      this.ownerWon = this.content.FindChild("OWNER_WON").GetComponent<UILabel>();
      this.rivalWon = this.content.FindChild("RIVAL_WON").GetComponent<UILabel>();
      this.ownerID = this.content.FindChild("OWNER_NAME").GetComponent<UILabel>();
      this.rivalID = this.content.FindChild("RIVAL_NAME").GetComponent<UILabel>();
      this.ownerImage = this.content.FindChild("OWNER_IMAGE").GetComponent<UITexture>();
      this.rivalImage = this.content.FindChild("RIVAL_IMAGE").GetComponent<UITexture>();

      this.boosterDescription = this.content.FindChild("BOOSTER_DESCRIPTION").GetComponent<UILabel>();
      this.creditsToSpendLabel = this.content.FindChild("CREDITS_ST").FindChild("CREDITS_STACK_LABEL").GetComponent<UILabel>();

      this.versus = this.content.FindChild("VERSUS");
      this.versusEqualizing = this.content.FindChild("VERSUS_EQUALIZING");

      this.chatButton = this.content.FindChild("CHAT_BUTTON").GetComponent<UIButtonMessage>();
      this.chatLabel = this.chatButton.transform.FindChild("Label").GetComponent<UILabel>();
      this.chatSprite = this.chatButton.transform.FindChild("Sprite").GetComponent<UISprite>();

      // The order of this list fixes the index shared by the SelectBoosterN handlers,
      // boostersSelected and BoosterData.Boosters: the Nth button is booster N-1.
      boosterButtons.Clear();
      boosterButtons.Add(content.FindChild("BOOSTER_BUTTONS").FindChild("1_BOOSTER"));
      boosterButtons.Add(content.FindChild("BOOSTER_BUTTONS").FindChild("2_BOOSTER"));
      boosterButtons.Add(content.FindChild("BOOSTER_BUTTONS").FindChild("3_BOOSTER"));
      boosterButtons.Add(content.FindChild("BOOSTER_BUTTONS").FindChild("4_BOOSTER"));
      boosterButtons.Add(content.FindChild("BOOSTER_BUTTONS").FindChild("5_BOOSTER"));

      this.opponentBoosters[0] = this.content.FindChild("RIVAL_BOOSTER_INDICATORS").FindChild("1_BOOSTER").GetComponent<UISprite>();
      this.opponentBoosters[1] = this.content.FindChild("RIVAL_BOOSTER_INDICATORS").FindChild("2_BOOSTER").GetComponent<UISprite>();
      this.opponentBoosters[2] = this.content.FindChild("RIVAL_BOOSTER_INDICATORS").FindChild("3_BOOSTER").GetComponent<UISprite>();

      this.boosterSlotsSelected[0] = content.FindChild("BOOSTER_SLOTS").FindChild("1_BOOSTER_SLOT");
      this.boosterSlotsSelected[1] = content.FindChild("BOOSTER_SLOTS").FindChild("2_BOOSTER_SLOT");
      this.boosterSlotsSelected[2] = content.FindChild("BOOSTER_SLOTS").FindChild("3_BOOSTER_SLOT");

      this.flag = this.content.FindChild("LANGUAGE_FLAG").GetComponent<UISprite>();
    }
  }

  public override void Enable()
  {
    base.Enable();

    this.ownerID.text = FormatString.FormatPlayerName(this.ownerID.font, 60, session.Profile.DisplayName);
    this.rivalID.text = FormatString.FormatPlayerName(this.rivalID.font, 60, session.Opponent.Profile.DisplayName);
    // The owner labels always show the local player, so the two win counts are swapped when the
    // local player is not the session owner.
    this.ownerWon.text = this.session.IsOwner ? this.session.OwnerWon.ToString() : this.session.RivalWon.ToString();
    this.rivalWon.text = this.session.IsOwner ? this.session.RivalWon.ToString() : this.session.OwnerWon.ToString();
    this.ownerImage.mainTexture = GameManager.Instance.ImageSystem.GetImage(this.session.Profile.ImageURL);
    this.rivalImage.mainTexture = GameManager.Instance.ImageSystem.GetImage(this.session.Opponent.Profile.ImageURL);

    this.versus.gameObject.SetActive(!this.session.EqualizingRound);
    this.versusEqualizing.gameObject.SetActive(this.session.EqualizingRound);

    // Shows one indicator per entry in the opponent's BoostersUsed, up to three. With no
    // SessionData, or with fewer entries, the rest are hidden. For example, two used boosters show
    // indicators 0 and 1 and hide 2.
    for (int i = 0; i < this.opponentBoosters.Length; i++)
    {
      if(this.session.Opponent.SessionData != null && this.session.Opponent.SessionData.BoostersUsed.Count > i)
      {
        this.opponentBoosters[i].spriteName = BoosterData.Boosters[this.session.Opponent.SessionData.BoostersUsed[i]].SpriteName;
        this.opponentBoosters[i].MakePixelPerfect();
        this.opponentBoosters[i].gameObject.SetActive(true);
      }
      else
      {
        this.opponentBoosters[i].gameObject.SetActive(false);
      }
    }

    this.boosterDescription.text = string.Empty;

    // Clears any choice left from an earlier visit before the cost labels below are reset.
    ResetBoosterData();

    // Restores each button's price from BoosterData and sets its label back to black, which undoes
    // the tint SelectBooster applies.
    for (int i = 0; i < boosterButtons.Count; i++)
    {
      boosterButtons[i].FindChild("CREDITS_COST_LABEL").GetComponent<UILabel>().text = BoosterData.Boosters[i].CreditsCost.ToString();
      boosterButtons[i].FindChild("CREDITS_COST_LABEL").GetComponent<UILabel>().color = Color.black;
      boosterButtons[i].FindChild("CREDITS_COST").GetComponent<UISprite>().color = Color.white;
    }

    // The flag sprite comes from the lowercased dictionary name; for example, a dictionary named
    // French gives flag_french.
    flag.spriteName = "flag_" + WordDictionaryData.DictionaryNames[session.Dictionary].ToLower();
  }

  public override void Show()
  {
    base.Show();

    // Tutorial sessions leave the chat button as it is, and TV show sessions hide it. Other
    // sessions show it with the unread count, or with the empty-chat icon when nothing is unread.
    if (this.session.TutorialSession == null)
    {
      if (!this.session.IsTvShowSession)
      {
        this.chatButton.gameObject.SetActive(true);
        if (this.session.ChatData.UnreadMessages > 0)
        {
          this.chatSprite.spriteName = "icon_active_chat";
          this.chatLabel.text = this.session.ChatData.UnreadMessages.ToString();
        }
        else
        {
          this.chatSprite.spriteName = "icon_no_chat";
          this.chatLabel.text = string.Empty;
        }
      }
      else
      {
        this.chatButton.gameObject.SetActive(false);
      }
    }
  }

  public override void Disable()
  {
    // Booster state is cleared while the session is still set. The session is nulled afterwards,
    // so a later BeginTurn does nothing.
    ResetBoosterData();

    this.session = null;

    base.Disable();
  }

  /// <summary>
  /// Returns the screen to having no boosters chosen: a fresh array, zero count and zero cost, with
  /// the buttons and slots reset and redrawn. Enable and Disable both call it.
  /// </summary>
  private void ResetBoosterData()
  {
    boostersSelected = new Booster[5];
    boostersActive = 0;
    creditsToSpend = 0;
    creditsToSpendLabel.text = creditsToSpend.ToString();
    ResetBoosterButtons();
    UpdateBoosterSlots();
    UpdateBoosterButtons();
  }

  public override void Back()
  {
    if (!this.HandlingRequest)
    {
      MenuManager.Instance.ChangeMenu(MenuManager.Instance.MenuScripts["MainMenu"], MenuManager.TransitionTypes.NONE, MenuManager.DisableTypes.DISABLE, MenuManager.EnableTypes.SHOW, null, string.Empty);
    }
  }

  public void Resign()
  {
    if (!this.HandlingRequest)
    {
      // TV show sessions are not resigned here; they just go back to the main menu.
      if (GameManager.Instance.SessionSystem.CurrentSession.IsTvShowSession)
      {
        this.Back();
      }
      else
      {
        GameManager.Instance.SessionSystem.ResignSession(this.session);
      }
    }
  }

  public void BeginTurn()
  {
    // Does nothing when there is no session or while a request is pending.
    if (this.session != null && !this.HandlingRequest)
    {
      if(this.creditsToSpend > 0)
      {
        // Affordability is checked against the session's profile. If the player can't afford it, a
        // popup opens and nothing is charged or started.
        if(this.creditsToSpend > this.session.Profile.Credits)
        {
          MenuManager.Instance.OpenPopup("POPUP_NOT_ENOUGH_CREDITS_TITLE", "POPUP_NOT_ENOUGH_CREDITS_DESCRIPTION", "POPUP_BUTTON_CONTINUE");
          return;
        }

        // The cost is taken from the user system's profile only after the check passes.
        GameManager.Instance.UserSystem.Profile.Credits -= this.creditsToSpend;
      }

      if (this.boostersActive > 0)
      {
        // Boosters are gathered in button order. Each one is marked Purchased, so choosing it
        // again costs nothing, and it is cleared from the selection before the list goes to
        // BoosterData.
        List<Booster> boosters = new List<Booster>();
        for (int i = 0; i < boostersSelected.Length; i++)
        {
          if (boostersSelected[i] != null)
          {
            BoosterData.Boosters[i].Purchased = true;
            boosters.Add(boostersSelected[i]);
            boostersSelected[i] = null;
          }
        }

        BoosterData.SelectBoostersForGame(boosters);
        boostersActive = 0;
      }

      // Switching the game state is the last step, after credits and boosters are settled.
      GameManager.Instance.CurrentGameState = GameManager.GameState.INGAME;
    }
  }

  public void SelectBooster1(bool active)
  {
    SelectBooster(active, 0);
  }

  public void SelectBooster2(bool active)
  {
    SelectBooster(active, 1);
  }

  public void SelectBooster3(bool active)
  {
    SelectBooster(active, 2);
  }

  public void SelectBooster4(bool active)
  {
    SelectBooster(active, 3);
  }

  public void SelectBooster5(bool active)
  {
    SelectBooster(active, 4);
  }

  public void DeselectBooster1(bool active)
  {
    DeselectBooster(active, 0);
  }

  public void DeselectBooster2(bool active)
  {
    DeselectBooster(active, 1);
  }

  public void DeselectBooster3(bool active)
  {
    DeselectBooster(active, 2);
  }

  /// <summary>
  /// Handles the selected-slot checkboxes. On a false event it looks for the booster whose sprite
  /// is shown in slot index and whose button is unchecked, which is how a chosen booster's button
  /// stands. It sets that button back to checked and removes the booster through
  /// SelectBooster(true, i). Only the first match is removed, and true events are ignored.
  /// </summary>
  public void DeselectBooster(bool active, int index)
  {
    if(!active)
    {
      for (int i = 0; i < BoosterData.Boosters.Count; i++)
      {
        if (boosterSlotsSelected[index].FindChild("Icon").GetComponent<UISprite>().spriteName == BoosterData.Boosters[i].SpriteName && !boosterButtons[i].GetComponent<UICheckbox>().isChecked)
        {
          boosterButtons[i].GetComponent<UICheckbox>().SuppressedEventSet(true);
          SelectBooster(!active, i);
          UpdateBoosterSlots();
          UpdateBoosterButtons();
          return;
        }
      }
    }
  }

  /// <summary>
  /// The flag is inverted: active false adds booster index and active true removes it, matching the
  /// button checkbox, which is checked while a booster is not chosen. Adding is refused if the
  /// booster is already chosen or if MAX_BOOSTERS are active. Removing is ignored if the booster
  /// was not chosen. For example, adding an unpurchased booster that costs 4 raises creditsToSpend
  /// from 0 to 4, and removing it brings it back to 0; purchased boosters never change the cost.
  /// </summary>
  private void SelectBooster(bool active, int index)
  {
    if (!active)
    {
      if (this.boostersSelected[index] == null && this.boostersActive < Constants.MAX_BOOSTERS)
      {
        if(!BoosterData.Boosters[index].Purchased)
        {
          this.creditsToSpend += BoosterData.Boosters[index].CreditsCost;
          this.creditsToSpendLabel.text = this.creditsToSpend.ToString();
        }

        this.boostersSelected[index] = BoosterData.Boosters[index];
        // Checks the next free slot before boostersActive grows, so slot k lights up for the
        // (k+1)th booster.
        this.boosterSlotsSelected[boostersActive].GetComponent<UICheckbox>().SuppressedEventSet(true);
        this.boostersActive++;
        UpdateBoosterSlots();
        UpdateBoosterButtons();

        boosterDescription.text = Localization.instance.Get(BoosterData.Boosters[index].Description);
        // The cost label takes the selection tint, at half alpha when the booster is already
        // purchased.
        boosterButtons[index].FindChild("CREDITS_COST_LABEL").GetComponent<UILabel>().color = BoosterData.Boosters[index].Purchased ? new Color(0.8313726f, 0.3764706f, 0f, 0.5f) : new Color(0.8313726f, 0.3764706f, 0f, 1f);
      }
    }
    else
    {
      if (this.boostersSelected[index] != null)
      {
        if(!BoosterData.Boosters[index].Purchased)
        {
          this.creditsToSpend -= BoosterData.Boosters[index].CreditsCost;
          this.creditsToSpendLabel.text = this.creditsToSpend.ToString();
        }

        this.boostersSelected[index] = null;
        this.boostersActive--;
        UpdateBoosterSlots();
        UpdateBoosterButtons();

        boosterDescription.text = Localization.instance.Get(BoosterData.Boosters[index].Description);
        // Back to black, again at half alpha for purchased boosters.
        boosterButtons[index].FindChild("CREDITS_COST_LABEL").GetComponent<UILabel>().color = BoosterData.Boosters[index].Purchased ? new Color(0, 0, 0, 0.5f) : new Color(0, 0, 0, 1f);
      }
    }
  }

  /// <summary>
  /// At the cap, the checkbox of every unselected button is disabled, so only chosen boosters can
  /// still be toggled; below the cap all are enabled.
  /// </summary>
  private void UpdateBoosterButtons()
  {
    for (int i = 0; i < boosterButtons.Count; i++)
    {
      if (this.boostersSelected[i] == null && this.boostersActive >= Constants.MAX_BOOSTERS)
      {
        boosterButtons[i].GetComponent<UICheckbox>().enabled = false;
      }
      else
      {
        boosterButtons[i].GetComponent<UICheckbox>().enabled = true;
      }
    }
  }

  /// <summary>
  /// Makes each button's checkmark fully opaque, checks the button and clears its selection entry,
  /// then unchecks every slot checkbox.
  /// </summary>
  private void ResetBoosterButtons()
  {
    for (int i = 0; i < boosterButtons.Count; i++)
    {
      Color c = boosterButtons[i].FindChild("Checkmark").GetComponent<UISprite>().color;
      c.a = 1;
      boosterButtons[i].FindChild("Checkmark").GetComponent<UISprite>().color = c;
      boosterButtons[i].GetComponent<UICheckbox>().SuppressedEventSet(true);
      this.boostersSelected[i] = null;
    }

    for (int i = 0; i < Constants.MAX_BOOSTERS; i++)
    {
      boosterSlotsSelected[i].GetComponent<UICheckbox>().SuppressedEventSet(false);
    }
  }

  /// <summary>
  /// First lights the first boostersActive slots and enables a slot's collider only while its
  /// checkbox is checked, so empty slots can't be clicked. Then it packs the chosen boosters into
  /// slots in booster order. For example, with boosters 0 and 3 chosen, slot 0 shows booster 0 and
  /// slot 1 shows booster 3, whatever order they were picked in.
  /// </summary>
  private void UpdateBoosterSlots()
  {
    for (int i = 0; i < boosterSlotsSelected.Length; i++)
    {
      boosterSlotsSelected[i].GetComponent<UICheckbox>().SuppressedEventSet(i < boostersActive);
      boosterSlotsSelected[i].GetComponent<BoxCollider>().enabled = boosterSlotsSelected[i].GetComponent<UICheckbox>().isChecked ? true : false;
    }

    int index = 0;
    for (int i = 0; i < this.boostersSelected.Length; i++)
    {
      if (this.boostersSelected[i] != null)
      {
        boosterSlotsSelected[index].FindChild("Icon").GetComponent<UISprite>().spriteName = BoosterData.Boosters[i].SpriteName;
        boosterSlotsSelected[index].FindChild("Icon").GetComponent<UISprite>().MakePixelPerfect();
        boosterSlotsSelected[index].GetComponent<UIImageButton>().hoverSprite = BoosterData.Boosters[i].SpriteName;
        boosterSlotsSelected[index].GetComponent<UIImageButton>().normalSprite = BoosterData.Boosters[i].SpriteName;
        // The pressed state uses the sprite name with an _active suffix.
        boosterSlotsSelected[index].GetComponent<UIImageButton>().pressedSprite = BoosterData.Boosters[i].SpriteName + "_active";
        index++;
      }
    }
  }

  public void StartChat()
  {
    // Chat opens only outside tutorial and TV show sessions, and not while the current menu is
    // handling a request.
    if (!MenuManager.Instance.CurrentMenu.HandlingRequest)
    {
      if(this.session.TutorialSession == null && !this.session.IsTvShowSession)
      {
        GameManager.Instance.SessionSystem.HandleChatData(this.session, true);
      }
    }
  }
}
