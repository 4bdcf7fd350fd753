// Stand-in for NGUI's UITexture: keeps the texture the game shows in it.
using UnityEngine;

public class UITexture : UIWidget
{
	public Texture mainTexture;
}
