using UnityEngine;
/// <summary>
/// 施法
/// param
/// 0:消耗时间
/// </summary>
public class EffectCast : Effect {

	protected override void OnStart () {
		// This stores an absolute end time (now plus nParam[0] / 10000 s), not a duration.
		_battleUnit._animationWaitTime = Time.time + (float)_effectData.nParam[0] / 10000f;
		Destroy (this);
	}
}
