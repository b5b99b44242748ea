/*
 * Calls the hero's ChangeToExclusiveTemporary once at start, then removes this component.
 */
using UnityEngine;

public class VirtualEffectAttackerEquipChange : VirtualEffect
{
	private const float _aniPlayTime = 1.0f;

	protected override void OnStart()
	{
        m_battleSD.ChangeToExclusiveTemporary();
        Destroy(this);
	}
}
