/*
 * Opening screen that shows both players' pictures, the opponent's name formatted through
 * FormatString, and one orange glove animation. Enable loads the pictures and name and holds the
 * glove clip on its first frame. Transition lets the clip run, waits for its length plus 1.5
 * seconds, then completes. Reset stops the clip.
 */
using System.Collections;
using UnityEngine;

public class OpenTransition : TransitionObject
{
	private UITexture playerImage;
	private UITexture opponentImage;
	private UILabel opponentName;
	private GameObject playerGlove;
	
	public override void Initialize ()
	{
		if(!initialized)
		{
			playerImage = transform.FindChild("PLAYER").FindChild("IMAGE").GetComponent<UITexture>();
			opponentImage = transform.FindChild("OPPONENT").FindChild("IMAGE").GetComponent<UITexture>();
			opponentName = transform.FindChild("OPPONENT").FindChild("NAME").GetComponent<UILabel>();
			playerGlove = transform.FindChild("VERSUS").FindChild("GLOVE_ORANGE").FindChild("Sprite").gameObject;
			
			base.Initialize();
		}
	}
	
	public override void Enable ()
	{
		playerImage.mainTexture = GameManager.Instance.ImageSystem.GetImage(GameManager.Instance.SessionSystem.CurrentSession.Profile.ImageURL);
		opponentImage.mainTexture = GameManager.Instance.ImageSystem.GetImage(GameManager.Instance.SessionSystem.CurrentSession.Opponent.Profile.ImageURL);
		opponentName.text = FormatString.FormatPlayerName(opponentName.font, 60f, GameManager.Instance.SessionSystem.CurrentSession.Opponent.Profile.DisplayName);
		
		playerGlove.animation.Play();
		// Setting time 0 and speed 0 after Play freezes the bump clip at its start until
		// Transition sets its speed back to 1.
		playerGlove.animation["gloveorange_bump"].time = 0f;
		playerGlove.animation["gloveorange_bump"].speed = 0f;
	}
	
	public override IEnumerator Transition ()
	{
		playerGlove.animation["gloveorange_bump"].speed = 1f;
		
		yield return new WaitForSeconds(playerGlove.animation["gloveorange_bump"].length + 1.5f);
		yield return StartCoroutine(BaseTransition());
	}
	
	public override void Reset ()
	{
		playerGlove.animation.Stop();
	}
}
