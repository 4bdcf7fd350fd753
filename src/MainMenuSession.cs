using UnityEngine;

/// <summary>
/// A game in MainMenu's lists: the opponent, the wins on both sides and whose turn it is. A tap
/// opens the game in the player's turn; while the list is managed, its delete button removes it.
/// </summary>
public class MainMenuSession : MonoBehaviour
{
	private Session session = null;
	private int index = 0;

	private UILabel nameLabel = null;
	private UILabel scoreLabel = null;
	private UILabel statusLabel = null;
	private GameObject normalBackground = null;
	private GameObject invertBackground = null;
	private GameObject deleteButton = null;

	public Session Session { get { return session; } }

	public int Index
	{
		get { return index; }
		set { index = value; }
	}

	public void Initialize(Session _session, int _index)
	{
		session = _session;
		index = _index;

		nameLabel = transform.FindChild("NAME").GetComponent<UILabel>();
		scoreLabel = transform.FindChild("SCORE").GetComponent<UILabel>();
		statusLabel = transform.FindChild("STATUS").GetComponent<UILabel>();
		normalBackground = transform.FindChild("BG").gameObject;
		invertBackground = transform.FindChild("BG_INVERT").gameObject;
		deleteButton = transform.FindChild("DELETE_BUTTON").gameObject;

		// A random game shows no name until an opponent joins
		nameLabel.text = session.WaitingForRandomOpponent ? Localization.instance.Get("MENU_MAIN_RANDOM_OPPONENT") : FormatString.FormatPlayerName(nameLabel.font, 60f, session.Opponent.Profile.DisplayName);

		// Wins are shown from this player's side
		scoreLabel.text = session.IsOwner ? session.OwnerWon + " - " + session.RivalWon : session.RivalWon + " - " + session.OwnerWon;
		// A game left for a week counts as ended (Session sets it resigned), so it says expired
		statusLabel.text = Localization.instance.Get(!session.Resigned ? (session.MyTurn ? "MENU_MAIN_YOUR_TURN" : "MENU_MAIN_THEIR_TURN")
			: session.SecondsSinceLastUpdate >= Constants.SESSION_LIMIT_IN_SECONDS ? "MENU_MAIN_EXPIRED" : "MENU_MAIN_RESIGNED");

		SetManagable(false);
	}

	public void SetInvert(bool invert)
	{
		normalBackground.SetActive(!invert);
		invertBackground.SetActive(invert);
	}

	public void SetManagable(bool managable)
	{
		deleteButton.SetActive(managable);
	}

	public void OnClick()
	{
		// The server answers with the round of whoever's turn it is, so only that player loads it
		if (!MenuManager.Instance.CurrentMenu.HandlingRequest && session.MyTurn)
		{
			GameManager.Instance.SessionSystem.LoadSessionData(session);
		}
	}

	/// <summary>
	/// The server deletes the game, then MainMenu.RemoveSession takes the row away.
	/// </summary>
	public void Delete()
	{
		if (!MenuManager.Instance.CurrentMenu.HandlingRequest)
		{
			GameManager.Instance.UserSystem.DeleteSession(this);
		}
	}

	public void Clear()
	{
		session = null;
	}
}
