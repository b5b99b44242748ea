/*
 * Calls the unit's ResetToExclusiveTemporary once at start, then removes itself.
 */
using UnityEngine;
/// <summary>
/// 回复到常规动画
/// </summary>
public class EffectAttackerEquipReset : Effect {
	private const float _aniPlayTime = 1f;

	protected override void OnStart () {
		_battleUnit.ResetToExclusiveTemporary();
		Destroy (this);
	}
}
