// Stand-in for NGUI: UIPanel, written from this game's callers.
using UnityEngine;

/// <summary>
/// A group of widgets with a shared alpha, a depth, a render queue and an optional clip region
/// (baseClipRegion: centre x, centre y, width, height; a zero size means no clipping).
/// </summary>
public class UIPanel : UIRect
{
	/// <summary>FY: the game's own mode, in which objects under the panel set their render queue from their depth.</summary>
	public enum RenderQueue { Automatic, StartAt, Explicit, FY }

	public RenderQueue renderQueue = RenderQueue.Automatic;
	public int startingRenderQueue = 3000;

	[SerializeField] float mAlpha = 1f;
	[SerializeField] int mDepth = 0;
	[SerializeField] Vector4 mClipRange = new Vector4(0f, 0f, 0f, 0f);
	[SerializeField] Vector2 mClipOffset = new Vector2(0f, 0f);

	public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp(value, 0f, 1f); } }

	public int depth { get { return mDepth; } set { mDepth = value; } }

	public Vector4 baseClipRegion { get { return mClipRange; } set { mClipRange = value; } }

	public Vector2 clipOffset { get { return mClipOffset; } set { mClipOffset = value; } }

	public bool hasClipping { get { return mClipRange.z > 0f && mClipRange.w > 0f; } }

	public override void SetRect(float x, float y, float width, float height)
	{
		mClipRange = new Vector4(x + width * 0.5f, y + height * 0.5f, width, height);
	}

	/// <summary>The nearest panel at or above the transform.</summary>
	public static UIPanel Find(Transform trans)
	{
		for (Transform t = trans; t != null; t = t.parent)
		{
			UIPanel p = t.GetComponent<UIPanel>();
			if (p != null)
				return p;
		}
		return null;
	}

	/// <summary>Size of the visible area: the clip size, or the screen when the panel does not clip.</summary>
	public Vector2 GetViewSize()
	{
		if (hasClipping)
			return new Vector2(mClipRange.z, mClipRange.w);
		return new Vector2(Screen.width, Screen.height);
	}

	/// <summary>Whether a world point falls inside the clip region (always, when the panel does not clip).</summary>
	public bool IsVisible(Vector3 worldPos)
	{
		if (!hasClipping)
			return true;
		Vector3 local = transform.InverseTransformPoint(worldPos);
		float cx = mClipRange.x + mClipOffset.x, cy = mClipRange.y + mClipOffset.y;
		float hw = mClipRange.z * 0.5f, hh = mClipRange.w * 0.5f;
		return local.x >= cx - hw && local.x <= cx + hw && local.y >= cy - hh && local.y <= cy + hh;
	}
}
