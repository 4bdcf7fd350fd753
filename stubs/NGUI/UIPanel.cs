// Stand-in for NGUI's scroll views: UIPanel (the clip area), UIDraggablePanel (the list that scrolls in it, with the
// pull-to-refresh members the project added) and UIDragPanelContents (links an item to its list).
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	/// <summary>Centre x, y and width, height of the clip area, in the panel's space.</summary>
	public Vector4 clipRange;
	public bool widgetsAreStatic;

	/// <summary>The move that brings content of these bounds inside the clip area (NGUI's rule).</summary>
	public Vector3 CalculateConstrainOffset(Vector2 min, Vector2 max)
	{
		Vector2 minArea = new Vector2(clipRange.x - clipRange.z * 0.5f, clipRange.y - clipRange.w * 0.5f);
		Vector2 maxArea = new Vector2(clipRange.x + clipRange.z * 0.5f, clipRange.y + clipRange.w * 0.5f);
		Vector2 content = max - min, area = maxArea - minArea;
		if (content.x > area.x) { minArea.x -= content.x - area.x; maxArea.x += content.x - area.x; }
		if (content.y > area.y) { minArea.y -= content.y - area.y; maxArea.y += content.y - area.y; }
		Vector3 offset = Vector3.zero;
		if (min.x < minArea.x) offset.x += minArea.x - min.x;
		if (max.x > maxArea.x) offset.x -= max.x - maxArea.x;
		if (min.y < minArea.y) offset.y += minArea.y - min.y;
		if (max.y > maxArea.y) offset.y -= max.y - maxArea.y;
		return offset;
	}
}

public class UIDraggablePanel : MonoBehaviour
{
	Bounds mBounds;

	/// <summary>Cleared by the game when the content changed, so that bounds measures it again.</summary>
	public bool calculatedBounds;
	/// <summary>How far past the top the list was last pulled (project addition); nothing drags here, so it stays as set.</summary>
	public float LastTopSpringConstraint;
	/// <summary>The pull that triggers a refresh (project addition).</summary>
	public float topSpringConstraint = 150f;
	/// <summary>Whether the list is being pressed (project addition); nothing presses it here.</summary>
	public bool MPressed;

	public UIPanel panel { get { return GetComponent<UIPanel>(); } }

	public Bounds bounds
	{
		get
		{
			if (!calculatedBounds)
			{
				calculatedBounds = true;
				mBounds = NGUIMath.CalculateRelativeWidgetBounds(transform);
			}
			return mBounds;
		}
	}

	public bool shouldMoveVertically { get { return bounds.size.y > panel.clipRange.w; } }

	/// <summary>Nothing springs here.</summary>
	public void DisableSpring() { }

	public void MoveRelative(Vector3 relative)
	{
		transform.localPosition += relative;
		UIPanel p = panel;
		p.clipRange = new Vector4(p.clipRange.x - relative.x, p.clipRange.y - relative.y, p.clipRange.z, p.clipRange.w);
	}

	/// <summary>Moves the content back inside the clip area at once.</summary>
	public bool RestrictWithinBounds(bool instant)
	{
		Bounds b = bounds;
		Vector3 constraint = panel.CalculateConstrainOffset(b.min, b.max);
		if (constraint.magnitude <= 0.001f) return false;
		MoveRelative(constraint);
		return true;
	}

	/// <summary>Scrolls so that the given fraction (0 top .. 1 bottom) of the content shows; the game's lists scroll
	/// vertically only.</summary>
	public void SetDragAmount(float x, float y, bool updateScrollbars)
	{
		Bounds b = bounds;
		if (b.min.y == b.max.y) return;
		UIPanel p = panel;
		Vector4 cr = p.clipRange;
		float oy = Mathf.Lerp(b.max.y - cr.w * 0.5f, b.min.y + cr.w * 0.5f, y);
		transform.localPosition += new Vector3(0f, cr.y - oy, 0f);
		p.clipRange = new Vector4(cr.x, oy, cr.z, cr.w);
	}
}

public class UIDragPanelContents : MonoBehaviour
{
	public UIDraggablePanel draggablePanel;
}
