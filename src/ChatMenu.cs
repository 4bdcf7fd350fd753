/*
 * Shows one session's chat as a scrolling table of speech bubbles. Enable builds a bubble for each
 * stored line, sizes the clipped scroll area and starts a timer. Each time the timer completes,
 * Update asks the session system to refresh the chat data, and UpdateChat appends bubbles for any
 * lines added since. SubmitMessage stores a typed line in the session's ChatData and draws it at
 * once. Update also keeps the view at the bottom: it jumps there once after Enable and otherwise
 * eases up toward draggablePanelTargetPosition, which ScrollToBottom sets and a touch release
 * cancels. The Session setter must be called before Enable.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChatMenu : Menu
{
  [SerializeField]
  private GameObject chatPlayerPrefab;
  [SerializeField]
  private GameObject chatFriendPrefab;

  private Transform table;
  private UIInput inputField;
  private Session session;
  private UIDraggablePanel draggablePanel;

  /// <summary>
  /// One bubble per chat line, in line order, so its Count tells UpdateChat how many lines are
  /// already drawn.
  /// </summary>
  private List<GameObject> chatPanels = new List<GameObject>();

  /// <summary>
  /// Set at the end of Enable so that the first Update, which runs after layout, jumps straight to
  /// the bottom.
  /// </summary>
  private bool chatLoaded = false;
  /// <summary>
  /// Zero means there is no scroll pending.
  /// </summary>
  private Vector3 draggablePanelTargetPosition = Vector3.zero;

  private Menu previousMenu;

  /// <summary>
  /// Drives the HandleChatData poll in Update; Enable resets and starts it, and Disable stops it.
  /// </summary>
  private Timer handleDataTimer = new Timer(5f, true);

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

      table = this.transform.FindChild("Panel").FindChild("Anchor_CENTER").FindChild("SCROLLVIEW_PANEL").FindChild("TABLE");
      inputField = this.transform.FindChild("Panel").FindChild("Anchor_BOTTOM").FindChild("INPUT_MESSAGE").GetComponent<UIInput>();
      draggablePanel = this.transform.FindChild("Panel").FindChild("Anchor_CENTER").FindChild("SCROLLVIEW_PANEL").GetComponent<UIDraggablePanel>();

      handleDataTimer.Initialize(false);
    }
  }

  public override void Enable()
  {
    Initialize();

    // Kept here because the menu manager's PreviousMenu changes once this menu opens, and Back
    // returns to it.
    previousMenu = MenuManager.Instance.PreviousMenu;

    inputField.text = string.Empty;

    for (int i = 0; i < this.session.ChatData.ChatLines.Count; i++)
    {
      AddChat(this.session.ChatData.ChatLines[i], i);
    }

    this.Show();

    table.GetComponent<UITable>().Reposition();
    draggablePanelTargetPosition = Vector3.zero;

    draggablePanel.DisableSpring();
    // The clip area is centred 30 units down and is manualHeight minus 428 tall. For example, a
    // manualHeight of 1024 gives a height of 596.
    draggablePanel.panel.clipRange = new Vector4(draggablePanel.panel.clipRange.x, -30, draggablePanel.panel.clipRange.z, this.manualHeight - 428f);
    // Puts the table at the clip area's left and top edges; with a height of 596 the table sits at
    // y = 298 - 30 = 268.
    table.transform.localPosition = new Vector3(draggablePanel.panel.clipRange.z * -0.5f, draggablePanel.panel.clipRange.w * 0.5f - 30f, 0f);
    draggablePanel.transform.localPosition = Vector3.zero;

    handleDataTimer.Reset();
    handleDataTimer.Start();

    chatLoaded = true;
  }

  public void UpdateChat()
  {
    // Assumes lines are only ever appended, so only the lines past the drawn count get bubbles.
    if (chatPanels.Count != this.session.ChatData.ChatLines.Count)
    {
      for (int i = chatPanels.Count; i < this.session.ChatData.ChatLines.Count; i++)
      {
        AddChat(this.session.ChatData.ChatLines[i], i);
      }

      table.GetComponent<UITable>().Reposition();
      ScrollToBottom();
    }
  }

  public override void Disable()
  {
    Clear();
    handleDataTimer.Stop(false);

    base.Disable();
  }

  public override void Clear()
  {
    foreach (GameObject chat in chatPanels)
    {
      DestroyImmediate(chat);
    }

    chatPanels.Clear();
  }

  private void Update()
  {
    if (chatLoaded)
    {
      this.ScrollToBottom(true);
      chatLoaded = false;
    }

    if(handleDataTimer.Started && handleDataTimer.Complete(true))
    {
      HandleChatData();
    }

    // Bounce back
    if (!GameManager.Instance.InputSystem.TouchingScreen())
    {
      // Lifting a finger off the pressed panel cancels the pending scroll and clears the first
      // touch.
      if (GameManager.Instance.InputSystem.TouchEnded() && draggablePanel.MPressed)
      {
        draggablePanelTargetPosition = Vector3.zero;
        GameManager.Instance.InputSystem.Touches[0] = null;
      }
      else if (draggablePanelTargetPosition != Vector3.zero)
      {
        if(draggablePanel.transform.localPosition.y < draggablePanelTargetPosition.y)
        {
          // Each frame closes six times the remaining gap per second. For example, being 60 below
          // the target with a 0.016 s frame moves the panel about 5.76. It only moves up.
          draggablePanel.MoveRelative(new Vector3(0f, (draggablePanelTargetPosition.y - draggablePanel.transform.localPosition.y) * 6f * Time.deltaTime, 0f));
        }
      }
    }
  }

  /// <summary>
  /// Aims at the bottom of the content, with target y = -(min.y + max.y - 20), but only while the
  /// panel isn't pressed and needs vertical scrolling. Instant mode jumps there and clears the
  /// target. Otherwise the target is dropped if the panel already sits above it, because Update
  /// only moves the panel upward.
  /// </summary>
  private void ScrollToBottom(bool instant = false)
  {
    draggablePanel.calculatedBounds = false;

    if (!draggablePanel.MPressed && draggablePanel.shouldMoveVertically)
    {
      Bounds b = NGUIMath.CalculateRelativeWidgetBounds(draggablePanel.transform);
      draggablePanelTargetPosition = new Vector3(0f, -(b.min.y + b.max.y - 20f), 0f);

      if (instant)
      {
        draggablePanel.MoveRelative(new Vector3(0f, draggablePanelTargetPosition.y - draggablePanel.transform.localPosition.y, 0f));
        draggablePanelTargetPosition = Vector3.zero;
      }
      else if (draggablePanel.transform.localPosition.y > draggablePanelTargetPosition.y)
      {
        draggablePanelTargetPosition = Vector3.zero;
      }
    }
  }

  public void AddChat(ChatLine chatLine, int index)
  {
    GameObject chatPanel = (GameObject)Instantiate(chatLine.IsPlayer ? chatPlayerPrefab : chatFriendPrefab);
    chatPanel.name = FormatString.FormatObjectID(index) + "_" + chatPanel.name;

    chatPanels.Add(chatPanel);

    Vector3 localPos = chatPanel.transform.position;
    Quaternion localRot = chatPanel.transform.rotation;
    Vector3 localScale = chatPanel.transform.localScale;

    // Restoring the prefab's scale after reparenting keeps the bubble from taking on the table's
    // scale.
    chatPanel.transform.parent = table;
    chatPanel.transform.position = localPos;
    chatPanel.transform.rotation = localRot;
    chatPanel.transform.localScale = localScale;

    // TEXT
    UILabel text = chatPanel.transform.FindChild("ChatTextAnchor").FindChild("ChatText").GetComponent<UILabel>();
    text.text = chatLine.Line;

    // PLAYER NAME
    UILabel playerName = chatPanel.transform.FindChild("PlayerName").GetComponent<UILabel>();
    playerName.text = FormatString.FormatPlayerName(playerName.font, 60f, chatLine.IsPlayer ? session.Profile.DisplayName : session.Opponent.Profile.DisplayName);

    // PLAYER ICON
    UITexture tex = chatPanel.transform.FindChild("PlayerIcon").GetComponent<UITexture>();
    tex.mainTexture = GameManager.Instance.ImageSystem.GetImage(chatLine.IsPlayer ? session.Profile.ImageURL : session.Opponent.Profile.ImageURL);

    Transform bubble = chatPanel.transform.FindChild("ChatBubble");

    Vector2 size = text.font.CalculatePrintedSize(text.processedText, false, UIFont.SymbolStyle.Uncolored);
    // The bubble is the printed text size times the label scale, plus 105 in width and 50 in
    // height. For example, 200 by 20 text at scale 1 gives a 305 by 70 bubble.
    bubble.localScale = new Vector3(size.x * text.transform.localScale.x + 105, size.y * text.transform.localScale.y + 50, bubble.localScale.z);

    // Text wraps 80 inside the bubble, so the 305-wide bubble wraps its text at 225.
    int maxWidth = Mathf.RoundToInt(bubble.localScale.x) - 80;
    text.GetComponent<UILabel>().lineWidth = maxWidth;
  }

  public void SubmitMessage(string inputString)
  {
    // Input that is empty after symbols are stripped is ignored.
    string input = NGUITools.StripSymbols(inputString);

    if (!string.IsNullOrEmpty(input))
    {
      // The timestamp is the chat's load time plus the seconds elapsed since its InitTime.
      ChatLine line = new ChatLine(true, input, HandleData.UnixTime(this.session.ChatData.LoadTime, Time.realtimeSinceStartup - this.session.ChatData.InitTime));

      this.session.ChatData.AddLine(line);
      AddChat(line, this.session.ChatData.ChatLines.Count - 1);
      this.session.ChatData.NewMessages++;

      table.GetComponent<UITable>().Reposition();
      ScrollToBottom();

      inputField.text = string.Empty;
    }
  }

  public void Send()
  {
    this.SubmitMessage(this.inputField.text);
  }

  private void HandleChatData()
  {
    if (!HandlingRequest)
    {
      GameManager.Instance.SessionSystem.HandleChatData(this.session, false);
    }
  }

  public override void Back()
  {
    // Runs one more refresh before leaving, then returns to the menu stored in Enable.
    HandleChatData();

    MenuManager.Instance.ChangeMenu(previousMenu, MenuManager.TransitionTypes.NONE, MenuManager.DisableTypes.DISABLE, MenuManager.EnableTypes.SHOW, null, string.Empty);
  }
}
