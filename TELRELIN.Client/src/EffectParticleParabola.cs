/*
 * Adds a vertical arc to another effect's object over nParam[0] time units, with a height of
 * nParam[3] times sin(progress·π) raised to the power nParam[4]/100. Each frame it compares the
 * object's position with _lastPos, the position this effect last left it at, to decide whether
 * something else has moved it.
 */
using UnityEngine;

public class EffectParticleParabola : Effect
{
	public Effect _createParticle;
	private Vector3 _pos = Vector3.zero;
    private Vector3 _lastPos = Vector3.zero;
    public EffectParticleParabola()
    {

    }

	protected override void OnStart()
	{
		if (_createParticle.GetTransform() != null)
		{
			_pos = _lastPos = _createParticle.GetTransform().position;
		}
	}
	protected override void OnUpdate(float time)
	{
		// A power of 50 takes the square root of the sine, which makes the arc rise faster and
		// gives it a broader top; non-positive values become 1.
		float power = _effectData.nParam[4] / 100.0f;
		if (power <= 0)
		{
			power = 1;
		}
        if (_createParticle.GetTransform() == null)
        {
        }
        else if (_createParticle.GetTransform().position == _lastPos) //如果自身无移动速度的情况下
        {
            // If nothing else has moved the object, Y is set outright to the start y plus the arc,
            // keeping the current X and Z. After the duration, Y returns to the start height.
            if (time * 10000 < _effectData.nParam[0])
            {
                _lastPos = new Vector3(_createParticle.GetTransform().position.x, _pos.y + Mathf.Pow(Mathf.Sin(time * 10000 / _effectData.nParam[0] * Mathf.PI), power) * _effectData.nParam[3], _createParticle.GetTransform().position.z);
            }
            else
            {
                _lastPos = new Vector3(_createParticle.GetTransform().position.x, _pos.y, _createParticle.GetTransform().position.z);
            }
            _createParticle.GetTransform().position = _lastPos;
        }
        else
        {
            if (time * 10000 < _effectData.nParam[0])
            {
                // If something else has moved the object, the arc height is added on top of that
                // movement for this frame. _lastPos records the result so the next frame can tell
                // the two cases apart.
                _createParticle.GetTransform().position += new Vector3(0, Mathf.Pow(Mathf.Sin(time * 10000 / _effectData.nParam[0] * Mathf.PI), power) * _effectData.nParam[3], 0);
            }
            _lastPos = _createParticle.GetTransform().position;
        }

		if (time * 10000 >= _effectData.nParam[0])
		{
			Destroy(this);
		}
	}
}
