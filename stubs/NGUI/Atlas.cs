// Stand-in for NGUI: UIAtlas and UISpriteData, written from this game's callers.
using System.Collections.Generic;
using UnityEngine;

/// <summary>One sprite of an atlas: its place, border and padding in pixels.</summary>
public class UISpriteData
{
	public string name = "Sprite";
	public int x = 0;
	public int y = 0;
	public int width = 0;
	public int height = 0;

	public int borderLeft = 0;
	public int borderRight = 0;
	public int borderTop = 0;
	public int borderBottom = 0;

	public int paddingLeft = 0;
	public int paddingRight = 0;
	public int paddingTop = 0;
	public int paddingBottom = 0;
}

/// <summary>A named set of sprites sharing one texture.</summary>
public class UIAtlas : MonoBehaviour
{
	public List<UISpriteData> spriteList = new List<UISpriteData>();

	[SerializeField] Texture mTexture;

	/// <summary>The atlas texture; a blank one when none was given.</summary>
	public Texture texture
	{
		get
		{
			if (mTexture == null)
				mTexture = new Texture2D(1, 1);
			return mTexture;
		}
		set { mTexture = value; }
	}

	/// <summary>
	/// The sprite of that name. The stand-in has no atlas files, so a name it has not seen yet
	/// gets an empty entry, which is then kept (callers edit the shared entry).
	/// </summary>
	public UISpriteData GetSprite(string name)
	{
		if (string.IsNullOrEmpty(name))
			return null;
		foreach (UISpriteData sp in spriteList)
			if (sp.name == name)
				return sp;
		var added = new UISpriteData { name = name };
		spriteList.Add(added);
		return added;
	}

	/// <summary>Names of all sprites, sorted.</summary>
	public List<string> GetListOfSprites()
	{
		var list = new List<string>();
		foreach (UISpriteData sp in spriteList)
			list.Add(sp.name);
		list.Sort(System.StringComparer.Ordinal);
		return list;
	}
}
