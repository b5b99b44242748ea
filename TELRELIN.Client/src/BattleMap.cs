/*
 * Scrolling battle background made of two sprites that take turns. Each wave change restyles one
 * of them and tweens this map left by one image width per wave. When the tween finishes,
 * BackgroundMove places the other image at wave × width.
 */
using TELRELIN.GameData;
using UnityEngine;

public class BattleMap : MonoBehaviour
{
	const int MAP_WIDTH = 1279; //地图图片的宽度。
	public UISprite m_MapImage1;
	public UISprite m_MapImage2;
	[HideInInspector]
	public UISprite m_CurrentBG;
	public TweenPosition m_Tween;

	private _MAPBGDATA_ bgData;
	private int nWave;

	internal void InitBG(_MAPBGDATA_ data)
	{
		this.bgData = data;
		SetImage(m_MapImage1, data.pStartAtlas, data.pStartSprite);
		SetImage(m_MapImage2, data.pMidAtlas1, data.pMidSprite1);
		m_Tween.onFinished.Add(new EventDelegate(this, "BackgroundMove"));
		m_CurrentBG = m_MapImage1;
	}

	internal void ChangeWave(int wave, bool lastWave)
	{
		this.nWave = wave;
		UISprite mapImg;
		// Parity picks the image to restyle: wave 2 restyles m_MapImage2, and wave 3 restyles
		// m_MapImage1.
		if (nWave % 2 == 0)
		{
			mapImg = m_MapImage2;
			m_CurrentBG = m_MapImage1;
		}
		else
		{
			mapImg = m_MapImage1;
			m_CurrentBG = m_MapImage2;
		}

		if (lastWave)
		{
			// Only the final wave gets the end sprite; every other wave reuses the first middle
			// sprite.
			SetImage(mapImg, this.bgData.pEndAtlas, this.bgData.pEndSprite);
		}
		else 
		{
			SetImage(mapImg, this.bgData.pMidAtlas1, this.bgData.pMidSprite1);
		}
		m_Tween.from = transform.localPosition;
		// The target x is -1279 × (wave - 1); for example, wave 3 gives -2558.
		m_Tween.to = new Vector3(-MAP_WIDTH * (nWave - 1), 0);
		m_Tween.ResetToPlay(true);
	}

	public void BackgroundMove()
	{
		// Example: after wave 2's tween, m_MapImage1 moves to x = 2558, and after wave 3's tween
		// m_MapImage2 moves to x = 3837.
		float pos = nWave * MAP_WIDTH;

		if (nWave % 2 == 0)
		{
			m_MapImage1.transform.localPosition = new Vector3(pos, 0, 50);
		}
		else
		{
			m_MapImage2.transform.localPosition = new Vector3(pos, 0, 50);
		}
	}

	private void SetImage(UISprite img, string atlasPath, string spriteName)
	{
		UIAtlas atlas = GData.dataLoadManager.LoadAtlas(atlasPath, false);
		img.atlas = atlas;
		img.spriteName = spriteName;
	}
}
