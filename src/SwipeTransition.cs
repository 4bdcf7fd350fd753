/*
 * Slides this object horizontally to targetPosition while keeping its own y and z. It lerps with a
 * factor that grows with elapsed time, snaps to the target once within 5 units, then marks itself
 * complete.
 */
using System.Collections;
using UnityEngine;

public class SwipeTransition : TransitionObject
{
	public override IEnumerator Transition ()
	{
		if(cachedTransform != null)
		{
			float startTime = Time.time;
			
			// Cleared first so that Complete reads false during the slide.
			complete = false;
			
			targetPosition.y = cachedTransform.localPosition.y;
			targetPosition.z = cachedTransform.localPosition.z;
			
			while(Vector3.Distance(cachedTransform.localPosition, targetPosition) > 5f)
			{
				cachedTransform.localPosition = Vector3.Lerp(cachedTransform.localPosition, targetPosition, (Time.time - startTime) * Constants.SWIPE_TRANSITION_LERP_SPEED);

				yield return new WaitForSeconds(Time.deltaTime);
			}
			
			cachedTransform.localPosition = targetPosition;
		}
		
		yield return StartCoroutine(BaseTransition());
	}
}
