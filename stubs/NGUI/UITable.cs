// Stand-in for NGUI's layout helpers UITable and UIGrid: lay the active children out in name order, down one column.
using System.Collections.Generic;
using UnityEngine;

public class UITable : MonoBehaviour
{
	/// <summary>Stacks the children from the top down, each as tall as its widgets.</summary>
	public void Reposition()
	{
		float y = 0f;
		foreach (Transform child in Layout.Children(transform))
		{
			Bounds b = NGUIMath.CalculateRelativeWidgetBounds(child);
			float top = b.max.y * child.localScale.y, height = b.size.y * child.localScale.y;
			Vector3 pos = child.localPosition;
			child.localPosition = new Vector3(pos.x, y - top, pos.z);
			y -= height;
		}
	}
}

public class UIGrid : MonoBehaviour
{
	public float cellHeight = 200f;

	/// <summary>Puts the children one cell apart from the top down.</summary>
	public void Reposition()
	{
		int i = 0;
		foreach (Transform child in Layout.Children(transform))
			child.localPosition = new Vector3(0f, -cellHeight * i++, child.localPosition.z);
	}
}

static class Layout
{
	/// <summary>The active children, sorted by name as NGUI does.</summary>
	public static List<Transform> Children(Transform parent)
	{
		var list = new List<Transform>();
		foreach (Transform child in parent)
			if (child.gameObject.activeSelf) list.Add(child);
		list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		return list;
	}
}
