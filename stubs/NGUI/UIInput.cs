// Stand-in for NGUI's UIInput: an input field whose text is what the player typed (the host types by setting text).
using UnityEngine;

public class UIInput : MonoBehaviour
{
	string mText = "";

	public string text { get { return mText; } set { mText = value ?? ""; } }
	/// <summary>Whether the field has the keyboard focus.</summary>
	public bool selected;
}
