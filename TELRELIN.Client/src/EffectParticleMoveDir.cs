/*
 * Moves another effect's object from its position at start along the offset nParam[1..3], with X
 * multiplied by the unit's _orientation, over nParam[0] time units. Progress is eased by the
 * exponent nParam[4]/100, and at the end the object snaps to the end point and the component
 * removes itself.
 */
using UnityEngine;

public class EffectParticleMoveDir : Effect
{
	public Effect _createParticle;
	private Vector3 _pos;
	private Vector3 _dir;
    public EffectParticleMoveDir()
    {

    }

	protected override void OnStart()
	{
		if(_createParticle.GetTransform() != null)
		{
			_pos = _createParticle.GetTransform().position;
		}
		else
		{
			_pos = Vector3.zero;
		}
		// If the other object has no transform at start, the path begins at the world origin.
		_dir = Vector3.Scale(new Vector3(_battleUnit._orientation, 1, 1),  new Vector3(_effectData.nParam[1], _effectData.nParam[2], _effectData.nParam[3]));
	}

	protected override void OnUpdate(float time)
	{
		// A power of 100 gives linear motion, and 200 gives a quadratic ease-in where half the
		// time covers a quarter of the path; zero or negative falls back to linear.
		float power = _effectData.nParam[4] / 100.0f;
		if (power <= 0)
		{
			power = 1;
		}
		if(_createParticle.GetTransform() != null)
		{
			if (time * 10000 < _effectData.nParam[0])
			{
				_createParticle.GetTransform().position = _pos + _dir * Mathf.Pow(time * 10000 / _effectData.nParam[0], power);
			}
			else
			{
				_createParticle.GetTransform().position = _pos + _dir;
			}
		}
		if (time * 10000 >= _effectData.nParam[0])
		{
			Destroy(this);
		}
	}
}
