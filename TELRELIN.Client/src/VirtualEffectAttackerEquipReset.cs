/*
 * Calls the hero's ResetToExclusiveTemporary once at start, then removes this component.
 */
using UnityEngine;

public class VirtualEffectAttackerEquipReset : VirtualEffect
{
	private const float _aniPlayTime = 1.0f;

	protected override void OnStart()
	{
        m_battleSD.ResetToExclusiveTemporary();
		Destroy(this);
	}
}
