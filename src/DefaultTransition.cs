/*
 * Loading transition that shows localized loading text, waits two seconds, and then waits until no
 * session save or clear request is pending before it marks itself complete. Reset starts the
 * end-turn replay.
 */
using System.Collections;
using UnityEngine;

public class DefaultTransition : TransitionObject
{
	private UILabel loadingText;
	
	public override void Initialize ()
	{
		if(!initialized)
		{
			base.Initialize();
			
			loadingText = transform.FindChild("Title").GetComponent<UILabel>();
		}
	}
	
	public override void Enable ()
	{
		loadingText.text = Localization.instance.Get(((LoadingScreen)MenuManager.Instance.MenuScripts["LoadingScreen"]).LoadingText);
	}
	
	public override IEnumerator Transition ()
	{
		yield return new WaitForSeconds(2f);
		
        // Wait for all calls to complete before showing the results
		while (RequestData.Requests.ContainsKey("SaveOpenSessionData") || RequestData.Requests.ContainsKey("ClearFinishedSessionData") || RequestData.Requests.ContainsKey("SaveFinishedSessionData"))
        {
            // Polls about once per frame; if one of these keys never leaves RequestData.Requests,
            // the transition never completes.
            yield return new WaitForSeconds(Time.deltaTime);
        }
		
		yield return StartCoroutine(BaseTransition());
	}
	
	public override void Reset ()
	{
		((EndTurnMenu)MenuManager.Instance.MenuScripts["EndTurnMenu"]).StartReplay();
	}
}
