/*
 * Adds a vertical arc to another effect's transform over nParam[0] ten-thousandths of a second,
 * then removes itself. Y rises by sin(π·t) raised to nParam[4]/100, times nParam[3], and falls
 * back again. _lastPos holds what this component wrote last, so that it can tell whether something
 * else moved the transform in between.
 */
using UnityEngine;

/// <summary>
/// 特效，粒子根据抛物线走
/// </summary>
public class VirtualEffectParticleParabola : VirtualEffect
{
    public VirtualEffect _createParticle;

    private Vector3 _pos = Vector3.zero, _lastPos = Vector3.zero;

    protected override void OnStart()
    {
        if (_createParticle.GetTransform() != null)
        {
            _pos = _lastPos = _createParticle.GetTransform().position;
        }
    }

    protected override void OnUpdate(float time)
    {
        
        float a = _effectData.nParam[4] / 100f;
        if (a <= 0)
        {
            a = 1;
        }
        if (_createParticle.GetTransform() != null)
        {
            // If the position has not changed since the last frame, the arc height is set
            // absolutely from the start Y, and X and Z are left as they are.
            if (_createParticle.GetTransform().position == _lastPos)
            {
                if (time * 10000 < _effectData.nParam[0])
                {
                    // For example, with nParam[0]=10000, an exponent of 1 and time 0.5,
                    // sin(π/2)=1, so Y is the start Y plus nParam[3].
                    _lastPos = new Vector3(_createParticle.GetTransform().position.x, _pos.y + Mathf.Pow(Mathf.Sin(time * 10000 / _effectData.nParam[0] * Mathf.PI), a) * _effectData.nParam[3], _createParticle.GetTransform().position.z);
                }
                else
                {
                    _lastPos = new Vector3(_createParticle.GetTransform().position.x, _pos.y, _createParticle.GetTransform().position.z);
                }
                _createParticle.GetTransform().position = _lastPos;
            }
            else
            {
                // If another mover changed the position this frame, the arc height is added on top
                // of that new position instead.
                if (time * 10000 < _effectData.nParam[0])
                {
                    _createParticle.GetTransform().position += new Vector3(0f, Mathf.Pow(Mathf.Sin(time * 10000 / _effectData.nParam[0] * Mathf.PI), a) * _effectData.nParam[3], 0);
                }
                _lastPos = _createParticle.GetTransform().position;
            }
        }
        if (time * 10000 >= _effectData.nParam[0])
        {
            Destroy(this);
        }
    }
}
