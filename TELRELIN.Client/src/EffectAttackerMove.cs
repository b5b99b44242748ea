using UnityEngine;
/// <summary>
/// 移动
/// param
/// 0:消耗时间
/// </summary>
public class EffectAttackerMove : Effect {
	private Battle.BattlePointData _pos;
	private Vector3 _dir;

	protected override void OnStart () {
		// The start position is recorded first, so EffectAttackerBack can later return to _oldpos.
		_battleUnit.SetOldV3 ();
		_pos = _battleUnit._oldpos;
		Vector3 oldpos = new Vector3 ((float)_pos.x, (float)_pos.y, 1f);
		Vector3 targetpos = new Vector3 ((float)(_battleUnit._attackTarget._pos).x, (float)(
			_battleUnit._attackTarget._pos).y, 1f);
		// The direction runs from the recorded start to the attack target's position. Its x part
		// is scaled by orientation.
		_dir = Vector3.Scale (new Vector3 ((float)_battleUnit._orientation, 1f, 1f), targetpos - oldpos);
	}

	protected override void OnUpdate (float time) {
		if (time * 10000 < _effectData.nParam [0]) {
			// nParam[0] is in units of 1/10000 s. The linear fraction of _dir is added to the
			// recorded start position every frame.
			Vector3 newPos = _dir * Mathf.Pow (time * 10000 / _effectData.nParam [0], 1);
			_battleUnit._pos = new Battle.BattlePointData ((_battleUnit._oldpos).x + (int)newPos.x, (_battleUnit._oldpos).y + (int)newPos.y);
		} else {
			// Once time is up, the unit is placed at _oldpos plus _dir.
			_battleUnit._pos = new Battle.BattlePointData ((_battleUnit._oldpos).x + (int)_dir.x, (_battleUnit._oldpos).y + (int)_dir.y);
		}
		if (time * 10000 >= _effectData.nParam [0]) {
			Destroy (this);
		}
	}
}
