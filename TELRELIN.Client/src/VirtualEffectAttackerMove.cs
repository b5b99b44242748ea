/*
 * Moves the hero in a straight line from the point stored by SetOldV3 to its attack target's local
 * position over nParam[0]/10000 s, then snaps and removes itself.
 */
using UnityEngine;

public class VirtualEffectAttackerMove : VirtualEffect
{
	private Vector3 _pos;
	private Vector3 _dir;

	protected override void OnStart()
	{
		// m_OldV3 is also the destination of VirtualEffectAttackerBack, so the two effects form a
		// round trip.
		m_battleSD.SetOldV3();
		_pos = m_battleSD.m_OldV3;
		Vector3 ori = _pos;
		Vector3 dst = m_battleSD._attackTarget.transform.localPosition;
		_dir = Vector3.Scale(new Vector3(m_battleSD._orientation, 1, 1), (dst - ori));
	}

	protected override void OnUpdate(float time)
	{
		if (time * 10000.0f < _effectData.nParam[0])
		{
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
