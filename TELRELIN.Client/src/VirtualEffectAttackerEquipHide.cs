/*
 * Calls the hero's HideToExclusiveTemporary once at start, then removes this component.
 */
using UnityEngine;

public class VirtualEffectAttackerEquipHide : VirtualEffect
{
	private const float _aniPlayTime = 1.0f;

	protected override void OnStart()
	{
        m_battleSD.HideToExclusiveTemporary();
        Destroy(this);
	}
}
