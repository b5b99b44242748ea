// Stand-in for NGUI: UIProgressBar, UISlider, UIScrollBar, UIToggle, UIInput and UIButton, written from this game's callers.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A value from 0 to 1 shown by a foreground widget over a background widget. onChange runs
/// whenever the value changes.
/// </summary>
public class UIProgressBar : MonoBehaviour
{
	public enum FillDirection { LeftToRight, RightToLeft, BottomToTop, TopToBottom }

	/// <summary>The bar whose onChange is running.</summary>
	public static UIProgressBar current;

	public FillDirection fillDirection = FillDirection.LeftToRight;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	public UIWidget foregroundWidget;

	protected UIWidget mBG;
	[SerializeField] protected float mValue = 1f;
	[SerializeField] protected float mAlpha = 1f;

	/// <summary>The background widget; the widget on the bar's own object when none was given.</summary>
	public UIWidget backgroundWidget
	{
		get
		{
			if (mBG == null)
			{
				mBG = GetComponent<UIWidget>();
				if (mBG == null)
					mBG = gameObject.AddComponent<UIWidget>();
			}
			return mBG;
		}
		set { mBG = value; }
	}

	public float value
	{
		get { return mValue; }
		set
		{
			float v = Mathf.Clamp(value, 0f, 1f);
			if (v == mValue)
				return;
			mValue = v;
			ForceUpdate();
			if (current == null)
			{
				current = this;
				try { EventDelegate.Execute(onChange); }
				finally { current = null; }
			}
			else
				EventDelegate.Execute(onChange);
		}
	}

	/// <summary>Alpha of the bar's widgets.</summary>
	public float alpha
	{
		get { return mAlpha; }
		set
		{
			mAlpha = value;
			if (foregroundWidget != null)
				foregroundWidget.alpha = value;
			backgroundWidget.alpha = value;
		}
	}

	/// <summary>Shows the value on the foreground widget (as its fill amount when it is a sprite).</summary>
	public virtual void ForceUpdate()
	{
		UIBasicSprite sp = foregroundWidget as UIBasicSprite;
		if (sp != null)
			sp.fillAmount = mValue;
	}

	protected bool isVertical { get { return fillDirection == FillDirection.BottomToTop || fillDirection == FillDirection.TopToBottom; } }

	/// <summary>Moves the value by a drag of delta pixels along the bar.</summary>
	protected void DragBy(Vector2 delta)
	{
		UIWidget bg = backgroundWidget;
		float size = isVertical ? bg.height : bg.width;
		if (size <= 0f)
			return;
		float d;
		switch (fillDirection)
		{
			case FillDirection.RightToLeft: d = -delta.x; break;
			case FillDirection.BottomToTop: d = delta.y; break;
			case FillDirection.TopToBottom: d = -delta.y; break;
			default: d = delta.x; break;
		}
		value = mValue + d / size;
	}
}

/// <summary>A progress bar the player drags.</summary>
public class UISlider : UIProgressBar
{
	void OnDrag(Vector2 delta)
	{
		if (enabled)
			DragBy(delta);
	}
}

/// <summary>A scroll view's bar: the value is the scroll position, barSize the visible part.</summary>
public class UIScrollBar : UIProgressBar
{
	public float barSize = 1f;

	void OnDrag(Vector2 delta)
	{
		if (enabled)
			DragBy(delta);
	}
}

/// <summary>
/// A check box. A click flips the value; toggles sharing a non-zero group act as radio buttons
/// (turning one on turns the others off, and a click does not turn the one that is on off).
/// </summary>
public class UIToggle : MonoBehaviour
{
	static readonly List<UIToggle> list = new List<UIToggle>();

	public static UIToggle current;

	public int group = 0;
	public bool startsActive = false;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] bool mValue;
	bool mStarted;

	public bool value
	{
		get { return mStarted ? mValue : startsActive; }
		set
		{
			if (!mStarted)
			{
				mStarted = true;
				mValue = startsActive;
			}
			if (mValue == value)
				return;
			mValue = value;
			if (value && group != 0)
			{
				list.RemoveAll(t => t == null);
				foreach (UIToggle other in list.ToArray())
					if (other != this && other.group == group && other.value)
						other.value = false;
			}
			UIToggle prev = current;
			current = this;
			try { EventDelegate.Execute(onChange); }
			finally { current = prev; }
		}
	}

	void Awake()
	{
		if (!list.Contains(this))
			list.Add(this);
	}

	void OnDestroy()
	{
		list.Remove(this);
	}

	void OnClick()
	{
		if (!enabled)
			return;
		if (group != 0 && value)
			return;
		value = !value;
	}
}

/// <summary>
/// A text field. The text is shown on its label (as stars for passwords, as defaultText when
/// empty); onChange runs when the text changes, onSubmit when Submit is called.
/// </summary>
public class UIInput : MonoBehaviour
{
	public enum InputType { Standard, AutoCorrect, Password }

	public static UIInput current;

	public UILabel label;
	public InputType inputType = InputType.Standard;
	public int characterLimit = 0;
	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] string mValue = "";
	[SerializeField] string mDefaultText = "";

	public string value
	{
		get { return mValue; }
		set
		{
			string v = value ?? "";
			if (characterLimit > 0 && v.Length > characterLimit)
				v = v.Substring(0, characterLimit);
			if (v == mValue)
			{
				UpdateLabel();
				return;
			}
			mValue = v;
			UpdateLabel();
			UIInput prev = current;
			current = this;
			try { EventDelegate.Execute(onChange); }
			finally { current = prev; }
		}
	}

	public string defaultText { get { return mDefaultText; } set { mDefaultText = value ?? ""; UpdateLabel(); } }

	/// <summary>Ends the typing: runs onSubmit.</summary>
	public void Submit()
	{
		UIInput prev = current;
		current = this;
		try { EventDelegate.Execute(onSubmit); }
		finally { current = prev; }
	}

	void UpdateLabel()
	{
		if (label == null)
			label = GetComponentInChildren<UILabel>();
		if (label == null)
			return;
		if (string.IsNullOrEmpty(mValue))
			label.text = mDefaultText;
		else if (inputType == InputType.Password)
			label.text = new string('*', mValue.Length);
		else
			label.text = mValue;
	}
}

/// <summary>A button: a click runs its onClick delegates while it is enabled.</summary>
public class UIButton : MonoBehaviour
{
	public static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();

	public bool isEnabled { get { return enabled; } set { enabled = value; } }

	void OnClick()
	{
		if (!enabled || current != null)
			return;
		current = this;
		try { EventDelegate.Execute(onClick); }
		finally { current = null; }
	}
}
