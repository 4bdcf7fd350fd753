// Stand-in for NGUI's UIWidget, the base of every drawn element: keeps the colour, alpha and depth the game writes.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	Color mColor = Color.white;
	int mDepth;

	public Color color { get { return mColor; } set { mColor = value; } }
	public float alpha { get { return mColor.a; } set { mColor.a = value; } }
	public int depth { get { return mDepth; } set { mDepth = value; } }
	public Transform cachedTransform { get { return transform; } }

	/// <summary>Nothing is drawn, so there is no size to fit.</summary>
	public virtual void MakePixelPerfect() { }
}
