/*
 * Fades every UIWidget under this object together. FadeIn and FadeOut move alpha by fadeSpeed per
 * second on each call and snap it to 1 or 0 through FadeComplete, which alone sets Complete; Reset
 * clears Complete.
 */
using UnityEngine;

public class FadeObject : MonoBehaviour 
{
	private UIWidget[]	widgets;

	private float		fadeSpeed = 0.0f;
	private float		alpha = 0.0f;
	
	private bool 		complete = false;

	#region Accessors
	public float Alpha 	{ get { return alpha; } set { alpha = value; } }
	public bool Complete { get { return complete; } set { complete = value; } }
	#endregion
	
	public void Initialize(float _fadeSpeed)
	{
		fadeSpeed = _fadeSpeed;
		// Passing true includes inactive children, so hidden widgets fade too.
		widgets = transform.GetComponentsInChildren<UIWidget>(true);
		Reset(0.0f);
	}
	
	public void FadeIn()
	{
		alpha += fadeSpeed * Time.deltaTime;
		
		if(alpha >= 1.0f)
		{
			FadeComplete(false);
		}
		else
		{
			SetAlpha(alpha);
		}
	}
	
	public void FadeOut()
	{
		alpha -= fadeSpeed * Time.deltaTime;
		
		if(alpha <= 0.0f)
		{
			FadeComplete(true);
		}
		else
		{
			SetAlpha(alpha);
		}
	}
	
	public void FadeComplete(bool disable)
	{
		complete = true;
		alpha = disable ? 0 : 1;
		SetAlpha(alpha);
	}
	
	public void Reset(float _alpha)
	{
		complete = false;
		alpha = _alpha;
		SetAlpha(alpha);
	}

	public void SetAlpha(float _alpha)
	{
		foreach(var widget in widgets)
		{
			// Writes the alpha field, which every caller here has just set.
			widget.alpha = alpha;
		}
	}
}
