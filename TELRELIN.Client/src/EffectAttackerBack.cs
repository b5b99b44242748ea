using UnityEngine;

/// <summary>
/// 后退
/// param
/// 0:消耗时间
/// </summary>
public class EffectAttackerBack : Effect {
	private Battle.BattlePointData _pos;
	private Vector3 _dir;

	protected override void OnStart () {
		_pos = _battleUnit._pos;
		Vector3 oldpos = new Vector3 ((float)_pos.x, (float)_pos.y, 1f);
		Vector3 targetpos = new Vector3 ((float)_battleUnit._oldpos.x, (float)_battleUnit._oldpos.y, 1f);
		// Only the x part is multiplied by orientation, so the retreat direction flips for units
		// facing -1.
		_dir = Vector3.Scale (new Vector3 ((float)_battleUnit._orientation, 1f, 1f), targetpos - oldpos);
	}

	protected override void OnUpdate (float time) {
		// nParam[0] is the duration in units of 1/10000 s, so time * 10000 is the elapsed time in
		// the same unit.
		if (time * 10000 < _effectData.nParam [0]) {
			// The power of 1 leaves the fraction linear. The offset is added to the start
			// position every frame, so each step is set from the start.
			Vector3 newPos = _dir * Mathf.Pow (time * 10000 / _effectData.nParam [0], 1);
			_battleUnit._pos = new Battle.BattlePointData (_pos.x + (int)newPos.x, _pos.y + (int)newPos.y);
		} else {
			// Once the duration has passed, the unit is placed exactly at the start position plus _dir,
			// however far the per-frame steps had gone.
			_battleUnit._pos = new Battle.BattlePointData (_pos.x + (int)_dir.x, _pos.y + (int)_dir.y);
		}
		if (time * 10000 >= _effectData.nParam [0]) {
			Destroy (this);
		}
	}
}
