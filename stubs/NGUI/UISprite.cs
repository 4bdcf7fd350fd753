// Stand-in for NGUI's sprites (UISprite, UISlicedSprite, UIFilledSprite): keep the sprite name and fill the game writes.
using UnityEngine;

public class UISprite : UIWidget
{
	public string spriteName = "";
}

public class UISlicedSprite : UISprite { }

public class UIFilledSprite : UISprite
{
	float mFillAmount = 1f;

	public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
}
