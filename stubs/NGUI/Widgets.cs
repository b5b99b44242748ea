// Stand-in for NGUI: the widget classes (UIRect, UIWidget, UIBasicSprite, UISprite, UILabel, UITexture), written from this game's callers.
using System;
using UnityEngine;

/// <summary>Base of everything that has a rectangle and an alpha (widgets and panels).</summary>
public class UIRect : MonoBehaviour
{
	public Transform cachedTransform { get { return transform; } }

	public virtual float alpha { get; set; }

	public virtual void SetRect(float x, float y, float width, float height) { }
}

/// <summary>A drawable rectangle: colour, alpha, depth, size and pivot.</summary>
public class UIWidget : UIRect
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;
	[SerializeField] protected int mDepth = 0;
	[SerializeField] protected Pivot mPivot = Pivot.Center;
	[SerializeField] protected Vector4 mBorder = new Vector4(0f, 0f, 0f, 0f);
	[SerializeField] protected Texture mTexture;
	// The last rectangle given to SetRect (x, y, width, height).
	[SerializeField] protected Vector4 mRect = new Vector4(0f, 0f, 1f, 1f);

	public Color color { get { return mColor; } set { mColor = value; } }

	public override float alpha { get { return mColor.a; } set { mColor.a = value; } }

	public int depth { get { return mDepth; } set { mDepth = value; } }

	public int width { get { return mWidth; } set { mWidth = Math.Max(value, 0); } }

	public int height { get { return mHeight; } set { mHeight = Math.Max(value, 0); } }

	public Pivot pivot { get { return mPivot; } set { mPivot = value; } }

	public Vector2 localSize { get { return new Vector2(mWidth, mHeight); } }

	public virtual Vector4 border { get { return mBorder; } set { mBorder = value; } }

	public virtual Texture mainTexture { get { return mTexture; } set { mTexture = value; } }

	public Vector4 drawRect { get { return mRect; } }

	public override void SetRect(float x, float y, float width, float height)
	{
		mRect = new Vector4(x, y, width, height);
	}

	/// <summary>Snaps the widget to whole pixels.</summary>
	public virtual void MakePixelPerfect()
	{
		Vector3 pos = transform.localPosition;
		transform.localPosition = new Vector3(Mathf.RoundToInt(pos.x), Mathf.RoundToInt(pos.y), pos.z);
	}
}

/// <summary>Sprite drawing options shared by sprites: draw type and fill amount.</summary>
public class UIBasicSprite : UIWidget
{
	public enum Type { Simple, Sliced, Tiled, Filled, Advanced }
	public enum AdvancedType { Invisible, Sliced, Tiled }

	/// <summary>How the right border is drawn with the Advanced type.</summary>
	public AdvancedType rightType = AdvancedType.Sliced;

	[SerializeField] protected Type mType = Type.Simple;
	[SerializeField] protected float mFillAmount = 1f;

	public virtual Type type { get { return mType; } set { mType = value; } }

	public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp(value, 0f, 1f); } }
}

/// <summary>A sprite taken from an atlas by name.</summary>
public class UISprite : UIBasicSprite
{
	[SerializeField] UIAtlas mAtlas;
	[SerializeField] string mSpriteName;
	[SerializeField] bool mIsGray;

	public UIAtlas atlas { get { return mAtlas; } set { mAtlas = value; } }

	public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }

	/// <summary>Drawn in grey (a disabled look); only the state is kept.</summary>
	public bool IsGray { get { return mIsGray; } set { mIsGray = value; } }

	public bool isValid { get { return GetAtlasSprite() != null; } }

	public UISpriteData GetAtlasSprite()
	{
		if (mAtlas == null || string.IsNullOrEmpty(mSpriteName))
			return null;
		return mAtlas.GetSprite(mSpriteName);
	}

	public override Texture mainTexture
	{
		get { return mAtlas != null ? mAtlas.texture : base.mainTexture; }
		set { if (mAtlas != null) mAtlas.texture = value; else base.mainTexture = value; }
	}

	public override Vector4 border
	{
		get
		{
			UISpriteData sp = GetAtlasSprite();
			if (sp == null)
				return base.border;
			return new Vector4(sp.borderLeft, sp.borderBottom, sp.borderRight, sp.borderTop);
		}
		set { base.border = value; }
	}

	/// <summary>Takes the size of the atlas sprite, padding included.</summary>
	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		UISpriteData sp = GetAtlasSprite();
		if (sp == null || sp.width <= 0 || sp.height <= 0)
			return;
		if (mType == Type.Simple || mType == Type.Filled || mType == Type.Advanced)
		{
			width = sp.width + sp.paddingLeft + sp.paddingRight;
			height = sp.height + sp.paddingTop + sp.paddingBottom;
		}
	}
}

/// <summary>A widget that draws one whole texture (kept in mainTexture).</summary>
public class UITexture : UIBasicSprite
{
}

/// <summary>A text widget. Its size follows the text when the overflow method resizes.</summary>
public class UILabel : UIWidget
{
	public enum Effect { None, Shadow, Outline, Outline8 }
	public enum Overflow { ShrinkContent, ClampContent, ResizeFreely, ResizeHeight }

	[SerializeField] string mText = "";
	[SerializeField] int mFontSize = 16;
	[SerializeField] Effect mEffectStyle = Effect.None;
	[SerializeField] Color mEffectColor = Color.black;
	[SerializeField] Vector2 mEffectDistance = new Vector2(1f, 1f);
	[SerializeField] Overflow mOverflow = Overflow.ShrinkContent;
	[SerializeField] bool mApplyGradient = false;

	public string text
	{
		get { return mText; }
		set
		{
			mText = value ?? "";
			ProcessText();
		}
	}

	public int fontSize { get { return mFontSize; } set { mFontSize = Math.Max(value, 0); ProcessText(); } }

	public Effect effectStyle { get { return mEffectStyle; } set { mEffectStyle = value; } }

	public Color effectColor { get { return mEffectColor; } set { mEffectColor = value; } }

	public Vector2 effectDistance { get { return mEffectDistance; } set { mEffectDistance = value; } }

	public Overflow overflowMethod { get { return mOverflow; } set { mOverflow = value; ProcessText(); } }

	public bool applyGradient { get { return mApplyGradient; } set { mApplyGradient = value; } }

	/// <summary>
	/// Re-measures the text for the resizing overflow methods: a wide (CJK) character takes the
	/// font size, any other half of it; each line is one font size high. Colour codes such as
	/// [ff0000] and [-] take no room.
	/// </summary>
	void ProcessText()
	{
		if (mOverflow != Overflow.ResizeFreely && mOverflow != Overflow.ResizeHeight)
			return;
		string[] lines = StripCodes(mText).Split('\n');
		float widest = 0f;
		int lineCount = 0;
		foreach (string line in lines)
		{
			float w = 0f;
			foreach (char c in line)
				w += c >= 0x2E80 ? mFontSize : mFontSize * 0.5f;
			widest = Math.Max(widest, w);
			if (mOverflow == Overflow.ResizeHeight && mWidth > 0)
				lineCount += Math.Max(1, (int)Math.Ceiling(w / mWidth));
			else
				lineCount++;
		}
		if (mOverflow == Overflow.ResizeFreely)
			width = Mathf.CeilToInt(widest);
		height = lineCount * mFontSize;
	}

	static string StripCodes(string s)
	{
		var sb = new System.Text.StringBuilder(s.Length);
		for (int i = 0; i < s.Length; i++)
		{
			if (s[i] == '[')
			{
				int end = s.IndexOf(']', i);
				if (end > i && end - i <= 7)
				{
					i = end;
					continue;
				}
			}
			sb.Append(s[i]);
		}
		return sb.ToString();
	}
}
