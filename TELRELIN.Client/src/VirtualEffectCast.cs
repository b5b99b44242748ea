/*
 * Sets the hero's _animationWaitTime to the absolute time Time.time + nParam[0]/10000 s, then
 * removes itself.
 */
using UnityEngine;

public class VirtualEffectCast : VirtualEffect
{
	protected override void OnStart()
	{
		m_battleSD._animationWaitTime = Time.time + _effectData.nParam[0] / 10000.0f;
        Destroy(this);
	}
}
