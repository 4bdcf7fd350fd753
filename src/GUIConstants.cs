/*
 * Holds compile-time layout constants: two width fractions, two new-slot offsets and one tile
 * spacing.
 */
using UnityEngine;

public static class GUIConstants
{
	public const float GameScreenSlotsWidth = 0.935f;
	public const float GameScreenKeyboardWidth = 0.94f;
	
	public const float NewSlotVerticalOffset = 50f;
	public const float NewSlotHorizontalOffset = 40f;
	
	public const float GhostTileSpace = 36f;
}
