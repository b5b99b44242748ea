// Stand-in for NGUI: UISpriteAnimation and UILocalize, written from this game's callers.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the atlas sprites whose names start with namePrefix (in name order) on the sprite of its
/// object, framesPerSecond a second, looping when loop is set. With bReSize (the game's switch)
/// the sprite takes each frame's own size.
/// </summary>
public class UISpriteAnimation : MonoBehaviour
{
	public int framesPerSecond = 30;
	public bool loop = true;
	public bool bReSize = true;

	[SerializeField] string mPrefix = "";
	UISprite mSprite;
	readonly List<string> mNames = new List<string>();
	float mDelta = 0f;
	int mIndex = 0;
	bool mActive = true;
	UIAtlas mListAtlas;

	public string namePrefix { get { return mPrefix; } set { if (mPrefix != value) { mPrefix = value ?? ""; RebuildSpriteList(); } } }

	public bool isPlaying { get { return mActive; } }

	public int frames { get { return mNames.Count; } }

	void Start()
	{
		RebuildSpriteList();
	}

	void Update()
	{
		if (!mActive || framesPerSecond <= 0)
			return;
		if (mSprite == null || mSprite.atlas != mListAtlas)
			RebuildSpriteList();
		if (mNames.Count < 2)
			return;
		mDelta += Time.deltaTime;
		float rate = 1f / framesPerSecond;
		while (mDelta >= rate)
		{
			mDelta -= rate;
			if (++mIndex >= mNames.Count)
			{
				if (!loop)
				{
					mIndex = mNames.Count - 1;
					mActive = false;
					break;
				}
				mIndex = 0;
			}
		}
		ShowFrame();
	}

	void ShowFrame()
	{
		if (mSprite == null || mIndex >= mNames.Count)
			return;
		mSprite.spriteName = mNames[mIndex];
		if (bReSize)
			mSprite.MakePixelPerfect();
	}

	public void RebuildSpriteList()
	{
		if (mSprite == null)
			mSprite = GetComponent<UISprite>();
		mNames.Clear();
		mListAtlas = mSprite != null ? mSprite.atlas : null;
		if (mListAtlas == null)
			return;
		foreach (string name in mListAtlas.GetListOfSprites())
			if (string.IsNullOrEmpty(mPrefix) || name.StartsWith(mPrefix, System.StringComparison.Ordinal))
				mNames.Add(name);
		if (mIndex >= mNames.Count)
			mIndex = 0;
	}

	/// <summary>Plays on from the current frame.</summary>
	public void Play()
	{
		mActive = true;
	}

	public void Pause()
	{
		mActive = false;
	}

	/// <summary>Back to the first frame.</summary>
	public void ResetToBeginning()
	{
		mActive = true;
		mIndex = 0;
		mDelta = 0f;
		ShowFrame();
	}
}

/// <summary>
/// Puts a localized text on the label of its object. The stand-in has no localization table, so
/// the text is the key unless a value is given.
/// </summary>
public class UILocalize : MonoBehaviour
{
	public string key;

	public string value
	{
		set
		{
			UILabel lbl = GetComponent<UILabel>();
			if (lbl != null)
				lbl.text = value;
		}
	}

	void Start()
	{
		if (!string.IsNullOrEmpty(key))
			value = key;
	}
}
