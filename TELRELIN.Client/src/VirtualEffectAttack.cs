/*
 * Sets the attacker's _animationWaitTime once, to nParam[0]/10000 s when nParam[1] is nonzero or
 * to 1 s otherwise, then removes this component.
 */
using UnityEngine;

public class VirtualEffectAttack : VirtualEffect
{
	private const float _aniPlayTime = 1.0f;
	
	protected override void OnStart()
	{
        if (_effectData.nParam[1] != 0)
        {
        	m_battleSD._animationWaitTime = _effectData.nParam[0] / 10000.0f;
        }
        else
        {
        	m_battleSD._animationWaitTime = _aniPlayTime;
        }
        Destroy(this);
	}
}
