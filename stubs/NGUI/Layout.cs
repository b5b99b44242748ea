// Stand-in for NGUI: UIGrid and UITable, written from this game's callers.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Places its child transforms in equal cells: cellWidth by cellHeight, maxPerLine cells per line
/// (0 = one line), lines running along the arrangement. The first child sits at (0, 0); the next
/// go right (x grows) and down (y falls).
/// </summary>
public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }
	public enum Sorting { None, Alphabetic, Horizontal, Vertical }

	public Arrangement arrangement = Arrangement.Horizontal;
	public Sorting sorting = Sorting.None;
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool hideInactive = true;

	protected bool mReposition = false;

	/// <summary>Setting it to true repositions on the next frame.</summary>
	public bool repositionNow { set { if (value) { mReposition = true; enabled = true; } } }

	void Start()
	{
		Reposition();
	}

	void Update()
	{
		if (mReposition)
			Reposition();
	}

	/// <summary>The children that take a cell, in placing order.</summary>
	public List<Transform> GetChildList()
	{
		var list = new List<Transform>();
		Transform t = transform;
		for (int i = 0; i < t.childCount; i++)
		{
			Transform c = t.GetChild(i);
			if (!hideInactive || c.gameObject.activeSelf)
				list.Add(c);
		}
		if (sorting == Sorting.Alphabetic)
			list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		else if (sorting == Sorting.Horizontal)
			list.Sort((a, b) => a.localPosition.x.CompareTo(b.localPosition.x));
		else if (sorting == Sorting.Vertical)
			list.Sort((a, b) => b.localPosition.y.CompareTo(a.localPosition.y));
		return list;
	}

	public virtual void Reposition()
	{
		mReposition = false;
		List<Transform> list = GetChildList();
		int x = 0, y = 0;
		foreach (Transform t in list)
		{
			float depth = t.localPosition.z;
			t.localPosition = arrangement == Arrangement.Horizontal
				? new Vector3(cellWidth * x, -cellHeight * y, depth)
				: new Vector3(cellWidth * y, -cellHeight * x, depth);
			if (++x >= maxPerLine && maxPerLine > 0)
			{
				x = 0;
				++y;
			}
		}
	}
}

/// <summary>
/// Places its children one after another by their own sizes: in `columns` columns (0 = one
/// column), each row as high as its highest child, plus padding.
/// </summary>
public class UITable : MonoBehaviour
{
	public enum Direction { Down, Up }
	public enum Sorting { None, Alphabetic }

	public int columns = 0;
	public Direction direction = Direction.Down;
	public Sorting sorting = Sorting.None;
	public Vector2 padding = new Vector2(0f, 0f);
	public bool hideInactive = true;

	protected bool mReposition = false;

	public bool repositionNow { set { if (value) { mReposition = true; enabled = true; } } }

	void Start()
	{
		Reposition();
	}

	void Update()
	{
		if (mReposition)
			Reposition();
	}

	public List<Transform> GetChildList()
	{
		var list = new List<Transform>();
		Transform t = transform;
		for (int i = 0; i < t.childCount; i++)
		{
			Transform c = t.GetChild(i);
			if (!hideInactive || c.gameObject.activeSelf)
				list.Add(c);
		}
		if (sorting == Sorting.Alphabetic)
			list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		return list;
	}

	public virtual void Reposition()
	{
		mReposition = false;
		List<Transform> list = GetChildList();
		int cols = columns > 0 ? columns : 1;
		int rows = (list.Count + cols - 1) / cols;
		var sizes = new Vector2[list.Count];
		var colWidth = new float[cols];
		var rowHeight = new float[Math.Max(rows, 1)];
		for (int i = 0; i < list.Count; i++)
		{
			sizes[i] = NGUIMath.CalculateSize(list[i]);
			colWidth[i % cols] = Math.Max(colWidth[i % cols], sizes[i].x);
			rowHeight[i / cols] = Math.Max(rowHeight[i / cols], sizes[i].y);
		}
		float y = 0f;
		for (int r = 0; r < rows; r++)
		{
			float x = 0f;
			for (int c = 0; c < cols && r * cols + c < list.Count; c++)
			{
				Transform t = list[r * cols + c];
				float py = direction == Direction.Down ? -y - padding.y : y + padding.y;
				t.localPosition = new Vector3(x + padding.x, py, t.localPosition.z);
				x += colWidth[c] + padding.x * 2f;
			}
			y += rowHeight[r] + padding.y * 2f;
		}
	}
}
