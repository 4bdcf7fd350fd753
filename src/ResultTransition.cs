/*
 * End-of-match screen that shows both players, their win counts and a result title. Enable reads
 * the player's and the opponent's win totals from the session according to IsOwner, shrinks the
 * loser's picture, shows the winner's crown, and displays the winner's count one below its total.
 * Transition then animates that score label up to its new value, waits, and completes. Reset
 * returns both pictures to full size and hides the crowns.
 */
using System.Collections;
using UnityEngine;

public class ResultTransition : TransitionObject
{
	[SerializeField]
	private float loserImageScale = 0.75f;
	[SerializeField]
	private float minScale;
	[SerializeField]
	private float baseScale = 1f;
	[SerializeField]
	private float maxScale = 1f;
	[SerializeField]
	private float lerpSpeed = 4f;
	
	private Transform player;
	private Transform opponent;
	
	private GameObject playerCrown;
	private GameObject opponentCrown;
	
	private GameObject playerCrownParticle;
	private GameObject opponentCrownParticle;
	
	private int playerWins;
	private int opponentWins;
	
	private Transform playerWinsObject;
	private Transform opponentWinsObject;
	
	private UILabel playerWinsLabel;
	private UILabel opponentWinsLabel;
	
	private UITexture playerImage;
	private UITexture opponentImage;
	
	private UILabel opponentName;
	
	private UILabel titleLabel;
	
	public override void Initialize ()
	{
		if(!initialized)
		{
			player = transform.FindChild("PLAYER");
			playerImage = player.FindChild("IMAGE").GetComponent<UITexture>();
			playerCrown = player.FindChild("CROWN").gameObject;
			playerCrownParticle = player.FindChild("CROWN_PARTICLE").gameObject;
			
			opponent = transform.FindChild("OPPONENT");
			opponentImage = opponent.FindChild("IMAGE").GetComponent<UITexture>();
			opponentName = opponent.FindChild("NAME").GetComponent<UILabel>();
			opponentCrown = opponent.FindChild("CROWN").gameObject;
			opponentCrownParticle = opponent.FindChild("CROWN_PARTICLE").gameObject;
			
			playerWinsObject = transform.FindChild("SCORE_BAR").FindChild("SCORE_LABELS").FindChild("PLAYER");
			playerWinsLabel = playerWinsObject.FindChild("WINS").GetComponent<UILabel>();
			
			opponentWinsObject = transform.FindChild("SCORE_BAR").FindChild("SCORE_LABELS").FindChild("OPPONENT");
			opponentWinsLabel = opponentWinsObject.FindChild("WINS").GetComponent<UILabel>();
			
			titleLabel = transform.FindChild("TITLE").GetComponent<UILabel>();
			
			base.Initialize();
		}
	}
	
	public override void Enable ()
	{
		playerImage.mainTexture = GameManager.Instance.ImageSystem.GetImage(GameManager.Instance.SessionSystem.CurrentSession.Profile.ImageURL);
		opponentImage.mainTexture = GameManager.Instance.ImageSystem.GetImage(GameManager.Instance.SessionSystem.CurrentSession.Opponent.Profile.ImageURL);
		opponentName.text = FormatString.FormatPlayerName(opponentName.font, 60f, GameManager.Instance.SessionSystem.CurrentSession.Opponent.Profile.DisplayName);
		
		// IsOwner decides which of the session's two totals belongs to this player; an owner with
		// OwnerWon 4 and RivalWon 2 gets playerWins 4 and opponentWins 2.
		playerWins = GameManager.Instance.SessionSystem.CurrentSession.IsOwner ? GameManager.Instance.SessionSystem.CurrentSession.OwnerWon : GameManager.Instance.SessionSystem.CurrentSession.RivalWon;
		
		opponentWins = GameManager.Instance.SessionSystem.CurrentSession.IsOwner ? GameManager.Instance.SessionSystem.CurrentSession.RivalWon : GameManager.Instance.SessionSystem.CurrentSession.OwnerWon;
		
		switch(GameManager.Instance.SessionSystem.CurrentSession.Result)
		{
		case Session.Results.WON:
			opponent.localScale = Vector3.one * loserImageScale;
			
			playerCrown.SetActive(true);
			playerCrownParticle.SetActive(true);
			
			// The winner's label starts one lower so that UpdateScore can show the increase; with
			// playerWins 4 it shows 3 first and then 4.
			playerWinsLabel.text = (playerWins - 1).ToString();
			opponentWinsLabel.text = opponentWins.ToString();

			titleLabel.text = Localization.instance.Get("MENU_ENDTURN_YOU") + " " + Localization.instance.Get("MENU_ENDTURN_WIN");
			
			break;
		case Session.Results.DRAW:
			// A draw shows both totals unchanged, and Transition then only waits 3 seconds.
			playerWinsLabel.text = playerWins.ToString();
			opponentWinsLabel.text = opponentWins.ToString();

			titleLabel.text = Localization.instance.Get("MENU_ENDTURN_DRAW_HEADER") + " " + Localization.instance.Get("MENU_ENDTURN_DRAW");

			break;
		case Session.Results.LOST:
			player.localScale = Vector3.one * loserImageScale;
			
			opponentCrown.SetActive(true);
			opponentCrownParticle.SetActive(true);
			
			playerWinsLabel.text = playerWins.ToString();
			opponentWinsLabel.text = (opponentWins - 1).ToString();

			// On a loss the title is the opponent's formatted name followed by the localized lose
			// text.
			titleLabel.text = FormatString.FormatPlayerName(titleLabel.font, 60f, GameManager.Instance.SessionSystem.CurrentSession.Opponent.Profile.DisplayName) + " " + Localization.instance.Get("MENU_ENDTURN_LOSE");
			break;
		}
	}
	
	public override IEnumerator Transition ()
	{
		// WON and LOST animate the winner's score; a Result outside these three cases completes
		// with no wait.
		switch(GameManager.Instance.SessionSystem.CurrentSession.Result)
		{
		case Session.Results.WON:
			yield return StartCoroutine(UpdateScore(playerWinsObject, playerWinsLabel, playerWins));
			yield return new WaitForSeconds(1.5f);
			break;
		case Session.Results.DRAW:
			yield return new WaitForSeconds(3f);
			break;
		case Session.Results.LOST:
			yield return StartCoroutine(UpdateScore(opponentWinsObject, opponentWinsLabel, opponentWins));
			yield return new WaitForSeconds(1.5f);
			break;
		}
		
		yield return StartCoroutine(BaseTransition());
	}
	
	/// <summary>
	/// Pulses a score label in three phases: it shrinks to minScale, sets the new text, grows to
	/// maxScale, then shrinks back to baseScale. Each phase lerps by the elapsed time times
	/// lerpSpeed, so with lerpSpeed 4 the factor reaches 1 after 0.25 s.
	/// </summary>
	private IEnumerator UpdateScore(Transform winsObject, UILabel label, int wins)
	{
		float startTime = Time.time;

		while(winsObject.localScale.x > minScale)
		{
			winsObject.localScale = Vector3.Lerp(winsObject.localScale, Vector3.one * minScale, (Time.time - startTime) * lerpSpeed);

			if(winsObject.localScale.x <= minScale)
			{
				winsObject.localScale = Vector3.one * minScale;
			}

			yield return new WaitForSeconds(Time.deltaTime);
		}

		label.text = wins.ToString();

		startTime = Time.time;

		// If the label is already at or above maxScale this phase is skipped; when baseScale
		// equals maxScale, as with both defaults of 1, the last phase is skipped too.
		while(winsObject.localScale.x < maxScale)
		{
			winsObject.localScale = Vector3.Lerp(winsObject.localScale, Vector3.one * maxScale, (Time.time - startTime) * lerpSpeed);

			if(winsObject.localScale.x >= maxScale)
			{
				winsObject.localScale = Vector3.one * maxScale;
			}

			yield return new WaitForSeconds(Time.deltaTime);
		}

		startTime = Time.time;

		while(winsObject.localScale.x > baseScale)
		{
			winsObject.localScale = Vector3.Lerp(winsObject.localScale, Vector3.one * baseScale, (Time.time - startTime) * lerpSpeed);

			if(winsObject.localScale.x <= baseScale)
			{
				winsObject.localScale = Vector3.one * baseScale;
			}

			yield return new WaitForSeconds(Time.deltaTime);
		}
	}
	
	public override void Reset ()
	{
		// Both pictures go back to full size because Enable shrinks one of them after a win or a
		// loss.
		player.localScale = Vector3.one;
		opponent.localScale = Vector3.one;

		playerCrown.gameObject.SetActive(false);
		playerCrownParticle.gameObject.SetActive(false);

		opponentCrown.gameObject.SetActive(false);
		opponentCrownParticle.gameObject.SetActive(false);
	}
}
