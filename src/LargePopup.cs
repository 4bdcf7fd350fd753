using UnityEngine;

/// <summary>
/// A popup with room for a long text, such as the upcoming TV shows. Only its own close button
/// closes it.
/// </summary>
public class LargePopup : Popup
{
}
