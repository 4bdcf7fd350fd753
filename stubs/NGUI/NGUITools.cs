// Stand-in for NGUI's helpers NGUITools and NGUIMath: the few the game calls.
using System.Text.RegularExpressions;
using UnityEngine;

public static class NGUITools
{
	/// <summary>Removes NGUI's colour symbols ([rrggbb] and [-]) from the text.</summary>
	public static string StripSymbols(string text)
	{
		return text == null ? null : Regex.Replace(text, @"\[(-|[0-9a-fA-F]{6})\]", "");
	}
}

public static class NGUIMath
{
	public static Bounds CalculateRelativeWidgetBounds(Transform trans) { return CalculateRelativeWidgetBounds(trans, trans); }

	/// <summary>The bounds, in root's space, of the active widgets under child; each widget is a unit square
	/// around its centre, scaled by its transform (NGUI 2 widgets take their size from their scale).</summary>
	public static Bounds CalculateRelativeWidgetBounds(Transform root, Transform child)
	{
		UIWidget[] widgets = child.GetComponentsInChildren<UIWidget>();
		if (widgets.Length == 0) return new Bounds(Vector3.zero, Vector3.zero);
		Bounds b = new Bounds(root.InverseTransformPoint(widgets[0].transform.position), Vector3.zero);
		foreach (UIWidget w in widgets)
		{
			Transform t = w.transform;
			b.Encapsulate(root.InverseTransformPoint(t.TransformPoint(new Vector3(-0.5f, -0.5f, 0f))));
			b.Encapsulate(root.InverseTransformPoint(t.TransformPoint(new Vector3(0.5f, 0.5f, 0f))));
		}
		return b;
	}
}
