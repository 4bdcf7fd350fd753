// Stand-in for NGUI's UILabel: keeps the text, font and layout values the game writes.
public class UILabel : UIWidget
{
	string mText = "";
	UIFont mFont;

	public string text { get { return mText; } set { mText = value ?? ""; } }
	/// <summary>A label always has a font here, so that measuring its text works without a scene.</summary>
	public UIFont font { get { return mFont ?? (mFont = new UIFont()); } set { mFont = value; } }
	/// <summary>Nothing wraps, so the printed text is the text itself.</summary>
	public string processedText { get { return mText; } }
	public int lineWidth;
	public UIFont.SymbolStyle symbolStyle = UIFont.SymbolStyle.Uncolored;
}
