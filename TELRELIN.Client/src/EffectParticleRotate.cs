/*
 * Rotates another effect's object from its rotation at start to the Euler angles nParam[1..3] over
 * nParam[0] time units. The progress is eased by the exponent nParam[4]/100, and at the end the
 * object snaps to the end rotation and the component removes itself.
 */
using UnityEngine;

public class EffectParticleRotate : Effect
{
	public Effect _createParticle;
	private Quaternion _from = Quaternion.identity;
	private Quaternion _to = Quaternion.identity;
    public EffectParticleRotate()
    {

    }

	protected override void OnStart()
	{
		if (_createParticle.GetTransform() != null)
		{
			// If the transform is missing at start, _from stays at identity.
			_from = _createParticle.GetTransform().rotation;
		}
		_to = Quaternion.Euler(_effectData.nParam[1], _effectData.nParam[2], _effectData.nParam[3]);
	}

	protected override void OnUpdate(float time)
	{
		float power = _effectData.nParam[4] / 100.0f;
		if (power <= 0)
		{
			power = 1;
		}
		if (_createParticle.GetTransform() != null)
		{
			if (time * 10000 < _effectData.nParam[0])
			{
				// Slerp takes the shortest path between the two rotations, so a turn of more than
				// 180 degrees on an axis goes the other way round.
				_createParticle.GetTransform().rotation = Quaternion.Slerp(_from, _to, Mathf.Pow(time * 10000 / _effectData.nParam[0], power));
			}
			else
			{
				_createParticle.GetTransform().rotation = _to;
			}
		}
		if (time * 10000 >= _effectData.nParam[0])
		{
			Destroy(this);
		}
	}
}
