/*
 * Shakes the main camera and the current battle background along sine curves for nParam[0]/10000
 * s. When removed, it puts the camera back at the origin and restores the background's position,
 * texture rect and wrap mode.
 */
using UnityEngine;

public class VirtualEffectEarthQuake : VirtualEffect
{
	private Vector3 _pos;
	private TextureWrapMode _wrapMode;

	protected override void OnStart()
	{
		_pos		= m_BattleMain._battleMap.m_CurrentBG.transform.position;
		_wrapMode	= m_BattleMain._battleMap.m_CurrentBG.mainTexture.wrapMode;
		// Clamp keeps an offset texture rect from wrapping the opposite edge into view.
		m_BattleMain._battleMap.m_CurrentBG.mainTexture.wrapMode	= TextureWrapMode.Clamp;
	}

	protected override void OnUpdate(float time)
	{
		if (time * 10000 > _effectData.nParam[0])
		{
			Destroy(this);
		}
		else
		{
			// nParam[1] and nParam[2] are the x and y amplitudes. nParam[3] and nParam[4] are
			// half-cycles over the duration: 4 gives two full swings that end at 0.
			float x	= Mathf.Sin (time * 10000 / (float)_effectData.nParam[0] * Mathf.PI * _effectData.nParam[3]) * _effectData.nParam[1];
			float y	= Mathf.Sin (time * 10000 / (float)_effectData.nParam[0] * Mathf.PI * _effectData.nParam[4]) * _effectData.nParam[2];
			GData.m_CameraMain.transform.position		= new Vector3(x, y, 0);
			m_BattleMain._battleMap.m_CurrentBG.transform.position	= _pos + new Vector3(x, y, 0);
			// Dividing by the view width (2·orthographicSize·aspect) and height
			// (2·orthographicSize) shifts the rect by the same fraction of the view that the
			// camera moved.
			m_BattleMain._battleMap.m_CurrentBG.SetRect(x/GData.m_CameraMain.cachedCamera.orthographicSize/GData.m_CameraMain.cachedCamera.aspect/2, y/GData.m_CameraMain.cachedCamera.orthographicSize/2, 1, 1);
		}
	}

	void OnDestroy()
	{
		GData.m_CameraMain.transform.position	= Vector3.zero;
		m_BattleMain._battleMap.m_CurrentBG.transform.position	= _pos;
		m_BattleMain._battleMap.m_CurrentBG.SetRect(0, 0, 1, 1);
		m_BattleMain._battleMap.m_CurrentBG.mainTexture.wrapMode	= _wrapMode;
	}
}
