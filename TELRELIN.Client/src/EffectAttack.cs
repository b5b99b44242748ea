/*
 * Sets the unit's animation wait time once, then removes itself. The time is nParam[0]/10000 s if
 * nParam[1] is nonzero (5000 gives 0.5), else 1 s times the skill's attack speed.
 */
using UnityEngine;
using TELRELIN.GameData;
/// <summary>
/// 攻击
/// param
/// 0:等待完成时间 0为普通动画时间
/// </summary>
public class EffectAttack : Effect {
	private const float _aniPlayTime = 1f;

	protected override void OnStart () {
		if(_effectData.nParam[1] != 0){
			_battleUnit._animationWaitTime = (float)_effectData.nParam[0] / 10000f;
		} else if(_battleUnit != null && _battleUnit._skillData != null){
			_battleUnit._animationWaitTime = _aniPlayTime * _battleUnit._skillData._attackSpeed;
		}
		Destroy (this);
	}
}
