[UnityEngine.AddComponentMenu("NGUI/Interaction/Button")]
public class UIButton : UIButtonColor
{
	public UnityEngine.Color disabledColor = UnityEngine.Color.grey;
	// Called when the script is enabled
	protected override void OnEnable()
	{
		if (this.isEnabled)
		{
			base.OnEnable();
		}
		else
		{
			if (RequestData.ButtonsEnabled) {
				this.UpdateColor(false, true);
			}
		}
	}

	// Called when the hover state changes
	protected override void OnHover (bool isOver)
	{
		if (this.isEnabled) base.OnHover(isOver);
	}

	// Called when the pressed state changes
	protected override void OnPress(bool isPressed)
	{
		if (this.isEnabled) base.OnPress(isPressed);
	}

	// Convenience function that retrieves or sets whether the collider is enabled
	public bool isEnabled
	{
		get
		{
			UnityEngine.Collider c = this.collider;
			// A missing collider counts as disabled, and the global switch can block a button
			// whose collider is on.
			return c && c.enabled && RequestData.ButtonsEnabled;
		}
		set
		{
			UnityEngine.Collider c = this.collider;
			
			if (!c) return;
			// Only a real change recolours, so repeated sets do not restart the fade.
			if (c.enabled != value)
			{
				c.enabled = value;
				this.UpdateColor(value, false);
			}
		}
	}
	
	public void UpdateColor(bool shouldBeEnabled, bool immediate)
	{
		if (this.tweenTarget)
		{
			UnityEngine.Color c = shouldBeEnabled ? this.defaultColor : this.disabledColor;
			TweenColor tc = TweenColor.Begin(this.tweenTarget, 0.15f, c);
			
			if (immediate)
			{
				// Jump straight to the final colour and stop the tween, skipping the 0.15 second
				// fade.
				tc.color = c;
				tc.enabled = false;
			}
		}
	}
}
