/*
 * Versus screen that shows both players' pictures, the opponent's name and two glove animations.
 * Enable fills in the pictures and name and starts both glove clips frozen on their first frame.
 * Transition releases them, waits for the orange clip's length plus 1.5 seconds, then completes.
 * Reset stops both animations so the next Enable starts them from the beginning.
 */
using System.Collections;
using UnityEngine;

public class EqualizingTransition : TransitionObject
{
	private UITexture playerImage;
	private UITexture opponentImage;
	private UILabel opponentName;
	private GameObject playerGlove;
	private GameObject opponentGlove;
	
	public override void Initialize ()
	{
		if(!initialized)
		{
			playerImage = transform.FindChild("PLAYER").FindChild("IMAGE").GetComponent<UITexture>();
			opponentImage = transform.FindChild("OPPONENT").FindChild("IMAGE").GetComponent<UITexture>();
			opponentName = transform.FindChild("OPPONENT").FindChild("NAME").GetComponent<UILabel>();
			
			playerGlove = transform.FindChild("VERSUS").FindChild("GLOVE_ORANGE").FindChild("Sprite").gameObject;
			opponentGlove = transform.FindChild("VERSUS").FindChild("GLOVE_BLUE").FindChild("Sprite").gameObject;
			
			base.Initialize();
		}
	}
	
	public override void Enable ()
	{
		playerImage.mainTexture = GameManager.Instance.ImageSystem.GetImage(GameManager.Instance.SessionSystem.CurrentSession.Profile.ImageURL);
		opponentImage.mainTexture = GameManager.Instance.ImageSystem.GetImage(GameManager.Instance.SessionSystem.CurrentSession.Opponent.Profile.ImageURL);
		opponentName.text = FormatString.FormatPlayerName(opponentName.font, 60f, GameManager.Instance.SessionSystem.CurrentSession.Opponent.Profile.DisplayName);
		
		playerGlove.animation.Play();
		// Calling Play and then setting time 0 and speed 0 holds the clip on its first frame until
		// Transition sets its speed back to 1.
		playerGlove.animation["gloveorange_bump"].time = 0f;
		playerGlove.animation["gloveorange_bump"].speed = 0f;
		
		opponentGlove.animation.Play();
		opponentGlove.animation["gloveblue_bump"].time = 0f;
		opponentGlove.animation["gloveblue_bump"].speed = 0f;
	}
	
	public override IEnumerator Transition ()
	{
		playerGlove.animation["gloveorange_bump"].speed = 1f;
		opponentGlove.animation["gloveblue_bump"].speed = 1f;
		
		// Only the orange clip's length is counted, so a 1 s clip gives a 2.5 s wait whatever the
		// blue clip's length is.
		yield return new WaitForSeconds(playerGlove.animation["gloveorange_bump"].length + 1.5f);
		yield return StartCoroutine(BaseTransition());
	}
	
	public override void Reset ()
	{
		playerGlove.animation.Stop();
		opponentGlove.animation.Stop();
	}
}
