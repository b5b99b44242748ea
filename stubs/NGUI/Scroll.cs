// Stand-in for NGUI: UIScrollView, UIDragScrollView, UICenterOnChild and UIWrapContent, written from this game's callers.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scrolls its content by moving its own object and shifting the panel's clipOffset the other
/// way. The scroll position is kept from the start position: content moves up (vertical) or left
/// (horizontal), at most by how much the content is larger than the view. Scroll bars show that
/// position and, when dragged, set it.
/// </summary>
public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical, Unrestricted }

	/// <summary>Pixels moved per unit of Scroll(delta).</summary>
	const float ScrollPixels = 200f;

	public Movement movement = Movement.Horizontal;
	public bool restrictWithinPanel = true;
	public UIProgressBar horizontalScrollBar;
	public UIProgressBar verticalScrollBar;

	UIPanel mPanel;
	bool mStartKept;
	Vector3 mStartPos;
	bool mUpdatingBars;

	public UIPanel panel
	{
		get
		{
			if (mPanel == null)
			{
				mPanel = GetComponent<UIPanel>();
				if (mPanel == null)
					mPanel = gameObject.AddComponent<UIPanel>();
			}
			return mPanel;
		}
	}

	bool moveX { get { return movement != Movement.Vertical; } }
	bool moveY { get { return movement != Movement.Horizontal; } }

	void Awake()
	{
		KeepStart();
	}

	void Start()
	{
		if (horizontalScrollBar != null)
			EventDelegate.Add(horizontalScrollBar.onChange, OnScrollBar);
		if (verticalScrollBar != null)
			EventDelegate.Add(verticalScrollBar.onChange, OnScrollBar);
		UpdateScrollbars();
	}

	void KeepStart()
	{
		if (mStartKept)
			return;
		mStartKept = true;
		mStartPos = transform.localPosition;
	}

	/// <summary>How far the content has moved from the start: x to the left, y upwards.</summary>
	public Vector2 scrollOffset
	{
		get
		{
			KeepStart();
			Vector3 p = transform.localPosition;
			return new Vector2(mStartPos.x - p.x, p.y - mStartPos.y);
		}
	}

	/// <summary>How far the content can move: its size beyond the view (rows of a wrap content count in full).</summary>
	public Vector2 scrollExtent
	{
		get
		{
			Vector2 view = panel.GetViewSize();
			UIWrapContent wrap = GetComponentInChildren<UIWrapContent>();
			if (wrap != null)
				return new Vector2(0f, wrap.scrollExtent);
			float minX = 0f, maxX = 0f, minY = 0f, maxY = 0f;
			bool any = false;
			foreach (UIWidget w in GetComponentsInChildren<UIWidget>())
			{
				Vector3 p = NGUIMath.PositionIn(w.transform, transform);
				float l = p.x - w.width * 0.5f, r = p.x + w.width * 0.5f, b = p.y - w.height * 0.5f, t = p.y + w.height * 0.5f;
				if (!any) { minX = l; maxX = r; minY = b; maxY = t; any = true; }
				else { minX = Math.Min(minX, l); maxX = Math.Max(maxX, r); minY = Math.Min(minY, b); maxY = Math.Max(maxY, t); }
			}
			return new Vector2(Math.Max(0f, maxX - minX - view.x), Math.Max(0f, maxY - minY - view.y));
		}
	}

	/// <summary>Moves the content by rel pixels (the clip region stays on screen).</summary>
	public void MoveRelative(Vector3 rel)
	{
		KeepStart();
		transform.localPosition = transform.localPosition + rel;
		Vector2 co = panel.clipOffset;
		panel.clipOffset = new Vector2(co.x - rel.x, co.y - rel.y);
		UpdateScrollbars();
	}

	/// <summary>Moves the content to the scroll offset (x left, y up), kept within the extent when restricted.</summary>
	public void SetScrollOffset(Vector2 offset)
	{
		if (restrictWithinPanel)
		{
			Vector2 ext = scrollExtent;
			offset = new Vector2(Mathf.Clamp(offset.x, 0f, ext.x), Mathf.Clamp(offset.y, 0f, ext.y));
		}
		if (!moveX) offset.x = scrollOffset.x;
		if (!moveY) offset.y = scrollOffset.y;
		Vector2 now = scrollOffset;
		MoveRelative(new Vector3(now.x - offset.x, offset.y - now.y, 0f));
	}

	/// <summary>A drag of delta pixels.</summary>
	public void Drag(Vector2 delta)
	{
		if (!enabled)
			return;
		Vector2 now = scrollOffset;
		SetScrollOffset(new Vector2(now.x - delta.x, now.y + delta.y));
	}

	/// <summary>A scroll-wheel step: positive goes back towards the start.</summary>
	public void Scroll(float delta)
	{
		if (!enabled)
			return;
		Vector2 now = scrollOffset;
		SetScrollOffset(new Vector2(now.x - delta * ScrollPixels, now.y - delta * ScrollPixels));
	}

	/// <summary>Back to the start position.</summary>
	public void ResetPosition()
	{
		SetScrollOffset(Vector2.zero);
		UpdateScrollbars();
	}

	/// <summary>Sets the scroll bars from the current position.</summary>
	public void ResetScrollbars()
	{
		UpdateScrollbars();
	}

	/// <summary>Moves to a fraction (0..1) of the extent on each axis.</summary>
	public void SetDragAmount(float x, float y)
	{
		Vector2 ext = scrollExtent;
		SetScrollOffset(new Vector2(x * ext.x, y * ext.y));
	}

	void UpdateScrollbars()
	{
		if (mUpdatingBars)
			return;
		mUpdatingBars = true;
		try
		{
			Vector2 ext = scrollExtent, off = scrollOffset, view = panel.GetViewSize();
			SetBar(horizontalScrollBar, ext.x > 0f ? off.x / ext.x : 0f, view.x, ext.x);
			SetBar(verticalScrollBar, ext.y > 0f ? off.y / ext.y : 0f, view.y, ext.y);
		}
		finally { mUpdatingBars = false; }
	}

	static void SetBar(UIProgressBar bar, float value, float view, float extent)
	{
		if (bar == null)
			return;
		bar.value = value;
		UIScrollBar sb = bar as UIScrollBar;
		if (sb != null)
			sb.barSize = view + extent > 0f ? view / (view + extent) : 1f;
	}

	void OnScrollBar()
	{
		if (mUpdatingBars)
			return;
		mUpdatingBars = true;
		try
		{
			Vector2 ext = scrollExtent, now = scrollOffset;
			float x = horizontalScrollBar != null ? horizontalScrollBar.value * ext.x : now.x;
			float y = verticalScrollBar != null ? verticalScrollBar.value * ext.y : now.y;
			SetScrollOffset(new Vector2(x, y));
		}
		finally { mUpdatingBars = false; }
	}
}

/// <summary>Hands drags on its object to a scroll view (the given one, or the nearest above).</summary>
public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;

	void OnDrag(Vector2 delta)
	{
		if (!enabled)
			return;
		if (scrollView == null)
			scrollView = GetComponentInParent<UIScrollView>();
		if (scrollView != null)
			scrollView.Drag(delta);
	}
}

/// <summary>Moves the scroll view above so that the child nearest the view centre is centred.</summary>
public class UICenterOnChild : MonoBehaviour
{
	public GameObject centeredObject;

	public void Recenter()
	{
		UIScrollView sv = GetComponentInParent<UIScrollView>();
		if (sv == null)
			return;
		Vector4 clip = sv.panel.baseClipRegion;
		Vector2 co = sv.panel.clipOffset;
		Vector2 centre = new Vector2(clip.x + co.x, clip.y + co.y);
		Transform best = null;
		float bestDist = float.MaxValue;
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform c = transform.GetChild(i);
			if (!c.gameObject.activeSelf)
				continue;
			Vector3 p = NGUIMath.PositionIn(c, sv.transform);
			float d = (p.x - centre.x) * (p.x - centre.x) + (p.y - centre.y) * (p.y - centre.y);
			if (d < bestDist) { bestDist = d; best = c; }
		}
		if (best != null)
			CenterOn(best);
	}

	public void CenterOn(Transform target)
	{
		UIScrollView sv = GetComponentInParent<UIScrollView>();
		if (sv == null || target == null)
			return;
		Vector4 clip = sv.panel.baseClipRegion;
		Vector2 co = sv.panel.clipOffset;
		Vector3 p = NGUIMath.PositionIn(target, sv.transform);
		sv.MoveRelative(new Vector3(clip.x + co.x - p.x, clip.y + co.y - p.y, 0f));
		centeredObject = target.gameObject;
	}
}

/// <summary>
/// A vertical list that reuses a few row objects (its children) for many rows. Rows are numbered
/// downwards from maxIndex to minIndex: the row shown k rows below the top has realIndex
/// maxIndex - k, and sits at y = -k * itemSize. Reset() and every scroll that brings other rows
/// into view call onInitializeItem(row object, its child slot, realIndex, false) for each row
/// object; Reset() first calls it with init = true. value is the scroll position (0 top, 1
/// bottom): following the scroll view it runs onValueChange, SetViewValue moves the view there.
/// With canUpdateItem off, rows are not rebound while scrolling.
/// </summary>
public class UIWrapContent : MonoBehaviour
{
	public delegate void OnInitializeItem(GameObject go, int wrapIndex, int realIndex, bool init);
	public delegate void OnValueChange();

	public int itemSize = 100;
	public bool cullContent = true;
	public int minIndex = 0;
	public int maxIndex = 0;
	public bool hideInactive = false;
	public bool canUpdateItem = true;
	public OnInitializeItem onInitializeItem;
	public OnValueChange onValueChange;

	readonly List<Transform> mChildren = new List<Transform>();
	float mValue = 0f;
	int mFirstRow = 0;
	UIScrollView mScroll;

	public float value { get { return mValue; } set { SetViewValue(value); } }

	int rowCount { get { return Math.Max(0, maxIndex - minIndex + 1); } }

	int scrollRows { get { return Math.Max(0, rowCount - mChildren.Count); } }

	/// <summary>How far (pixels) the scroll view can move over this list.</summary>
	public float scrollExtent { get { return scrollRows * (float)itemSize; } }

	UIScrollView scrollView
	{
		get
		{
			if (mScroll == null)
				mScroll = GetComponentInParent<UIScrollView>();
			return mScroll;
		}
	}

	void CollectChildren()
	{
		mChildren.Clear();
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform c = transform.GetChild(i);
			if (!hideInactive || c.gameObject.activeSelf)
				mChildren.Add(c);
		}
	}

	/// <summary>Back to the top: every row object is initialised, placed and bound again.</summary>
	public void Reset()
	{
		CollectChildren();
		mFirstRow = 0;
		mValue = 0f;
		if (onInitializeItem != null)
			for (int i = 0; i < mChildren.Count; i++)
				onInitializeItem(mChildren[i].gameObject, i, maxIndex - i, true);
		UpdateItems();
	}

	void UpdateItems()
	{
		for (int i = 0; i < mChildren.Count; i++)
		{
			Transform t = mChildren[i];
			if (t == null)
				continue;
			int row = mFirstRow + i;
			t.localPosition = new Vector3(t.localPosition.x, -row * itemSize, t.localPosition.z);
			if (onInitializeItem != null)
				onInitializeItem(t.gameObject, i, maxIndex - row, false);
		}
	}

	/// <summary>Shows the list at v (0 top, 1 bottom).</summary>
	public void SetViewValue(float v)
	{
		if (mChildren.Count == 0)
			CollectChildren();
		mValue = Mathf.Clamp(v, 0f, 1f);
		float offset = mValue * scrollExtent;
		if (scrollView != null)
		{
			Vector2 now = scrollView.scrollOffset;
			scrollView.MoveRelative(new Vector3(0f, offset - now.y, 0f));
		}
		SetFirstRow(offset);
	}

	void SetFirstRow(float offset)
	{
		int first = Mathf.Clamp(Mathf.FloorToInt(offset / Math.Max(itemSize, 1)), 0, scrollRows);
		if (first == mFirstRow || !canUpdateItem)
			return;
		mFirstRow = first;
		UpdateItems();
	}

	/// <summary>Follows the scroll view when it was dragged.</summary>
	void LateUpdate()
	{
		if (scrollView == null || mChildren.Count == 0)
			return;
		float extent = scrollExtent;
		float offset = scrollView.scrollOffset.y;
		float v = extent > 0f ? Mathf.Clamp(offset / extent, 0f, 1f) : 0f;
		if (Math.Abs(v - mValue) < 0.0001f)
			return;
		mValue = v;
		SetFirstRow(offset);
		if (onValueChange != null)
			onValueChange();
	}
}
