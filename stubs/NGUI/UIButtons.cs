// Stand-in for NGUI's button scripts: UIButtonMessage (a tap sends a message), UIButtonColor (hover and press
// colours, the base of the game's UIButton), UIImageButton (sprite names) and TweenColor (colour changes, applied at once).
using UnityEngine;

public class UIButtonMessage : MonoBehaviour
{
	/// <summary>Gets the message; the button's own object when left null.</summary>
	public GameObject target;
	public string functionName;

	/// <summary>A tap (the host sends "OnClick" to the button's object) sends functionName with the button's object.</summary>
	void OnClick()
	{
		if (!enabled || string.IsNullOrEmpty(functionName)) return;
		(target != null ? target : gameObject).SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}

public class UIButtonColor : MonoBehaviour
{
	/// <summary>The object whose widget is coloured; the button's own object when left null.</summary>
	public GameObject tweenTarget;
	public Color hover = new Color(0.6f, 1f, 0.2f, 1f);
	public Color pressed = Color.grey;
	public float duration = 0.2f;

	protected Color mColor;
	protected bool mInitDone;
	protected bool mStarted;
	protected bool mHighlighted;

	/// <summary>The widget's colour when the button was set up.</summary>
	public Color defaultColor
	{
		get { if (!mInitDone) Init(); return mColor; }
		set { mColor = value; }
	}

	void Start()
	{
		mStarted = true;
		if (!mInitDone) Init();
	}

	protected virtual void OnEnable()
	{
		if (mStarted && mHighlighted) OnHover(false);
	}

	protected void Init()
	{
		mInitDone = true;
		if (tweenTarget == null) tweenTarget = gameObject;
		mColor = tweenTarget.GetComponent<UIWidget>().color;
		OnEnable();
	}

	protected virtual void OnHover(bool isOver)
	{
		if (!enabled) return;
		if (!mInitDone) Init();
		TweenColor.Begin(tweenTarget, duration, isOver ? hover : mColor);
		mHighlighted = isOver;
	}

	protected virtual void OnPress(bool isPressed)
	{
		if (!enabled) return;
		if (!mInitDone) Init();
		TweenColor.Begin(tweenTarget, duration, isPressed ? pressed : (mHighlighted ? hover : mColor));
	}
}

public class UIImageButton : MonoBehaviour
{
	public string normalSprite;
	public string hoverSprite;
	public string pressedSprite;
}

public class TweenColor : MonoBehaviour
{
	/// <summary>The colour of the widget on this object.</summary>
	public Color color
	{
		get { return GetComponent<UIWidget>().color; }
		set { GetComponent<UIWidget>().color = value; }
	}

	/// <summary>Starts a colour change on go; the stand-in shows the final colour at once.</summary>
	public static TweenColor Begin(GameObject go, float duration, Color color)
	{
		TweenColor comp = go.GetComponent<TweenColor>();
		comp.enabled = true;
		comp.color = color;
		return comp;
	}
}
