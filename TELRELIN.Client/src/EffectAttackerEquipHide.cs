/*
 * Calls the unit's HideToExclusiveTemporary once at start, then removes itself.
 */
using UnityEngine;
/// <summary>
/// 改变到专属动画 == Hide
/// </summary>
public class EffectAttackerEquipHide : Effect {
	private const float _aniPlayTime = 1f;

	protected override void OnStart () {
		_battleUnit.HideToExclusiveTemporary();
		Destroy (this);
	}
}
