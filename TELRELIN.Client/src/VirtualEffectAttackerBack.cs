/*
 * Moves the hero in a straight line from its current local position to m_OldV3 over
 * nParam[0]/10000 s, then snaps to the end point and removes itself.
 */
using UnityEngine;

public class VirtualEffectAttackerBack : VirtualEffect
{
	private Vector3 _pos;
	private Vector3 _dir;

	protected override void OnStart()
	{
		_pos = m_battleSD.transform.localPosition;
		Vector3 ori = _pos;
		Vector3 dst = m_battleSD.m_OldV3;
		_dir = Vector3.Scale(new Vector3(m_battleSD._orientation, 1, 1), (dst - ori));
	}

	protected override void OnUpdate(float time)
	{
		if (time * 10000.0f < _effectData.nParam[0])
		{
			// Progress is elapsed over duration: with nParam[0] = 2000, time 0.1 s gives half of
			// _dir.
			m_battleSD.transform.localPosition = _pos + _dir * Mathf.Pow(time * 10000 / (float)_effectData.nParam[0], 1);
		}
		else
		{
			m_battleSD.transform.localPosition = _pos + _dir;
		}

		if (time * 10000.0f >= _effectData.nParam[0])
		{
			Destroy(this);
		}
	}
}
