/*
 * Switches the unit to its temporary exclusive animation at start, then removes itself.
 */
using UnityEngine;
/// <summary>
/// 改变到专属动画 != Hide
/// </summary>
public class EffectAttackerEquipChange : Effect {
	private const float _aniPlayTime = 1f;

	protected override void OnStart () {
		_battleUnit.ChangeToExclusiveTemporary();
		Destroy (this);
	}
}
