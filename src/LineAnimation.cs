/*
 * Grows a line's x scale to a target width after a delay and plays the cross-out sound once when
 * growth begins. HandleComplete snaps the line to its end width and detaches it.
 */
using UnityEngine;

public class LineAnimation : MonoBehaviour 
{
	private Transform	line;
	
	private float		startTime;
	private float		delay = 0;
	
	private bool		playedSound = false;
	
	private Vector3		targetScale = Vector3.zero;
	
	public void Initialize(float _targetWidth, Transform _line, float _delay)
	{
		line = _line;
		startTime = Time.time;
		
		targetScale = line.localScale;
		targetScale.x = _targetWidth;
		
		delay = _delay;
	}
	
	private void Update()
	{
		if(line != null && Time.time - startTime > delay)
		{
			if(!playedSound)
			{
				AudioManager.Instance.Play("CROSS_OUT_WORD");
				playedSound = true;
			}
			// The lerp factor rises with the time since the delay ended, so the line closes in
			// faster and reaches the target once the factor passes 1.
			line.localScale = Vector3.Lerp(line.localScale, targetScale, ((Time.time - startTime) - delay) * Constants.LINE_LERP_SPEED);
		}
	}
	
	public void HandleComplete(bool reset = false)
	{
		if(line != null)
		{
			if(reset)
			{
				targetScale.x = 0;
			}
			
			line.localScale = targetScale;
			playedSound = false;
			line = null;
		}
		
	}
}
