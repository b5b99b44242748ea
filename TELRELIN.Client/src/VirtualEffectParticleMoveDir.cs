/*
 * Moves another effect's transform from its start position along an offset over nParam[0]
 * ten-thousandths of a second, eased by the exponent nParam[4]/100, then removes itself.
 */
using UnityEngine;

public class VirtualEffectParticleMoveDir : VirtualEffect
{
    public VirtualEffect _createParticle;

    private Vector3 _pos;
    private Vector3 _dir;


	protected override void OnStart()
    {
        if (_createParticle.GetTransform() != null)
        {
            _pos = _createParticle.GetTransform().position;
        }
        else
        {
            _pos = Vector3.zero;
        }
        // The X offset nParam[1] is multiplied by the unit's _orientation. For example, an
        // orientation of -1 with an offset of (100,0,0) gives (-100,0,0).
        _dir = Vector3.Scale(new Vector3(m_battleSD._orientation, 1f, 1f), 
            new Vector3(_effectData.nParam[1], _effectData.nParam[2], _effectData.nParam[3]));
    }

    protected override void OnUpdate(float time)
    {
        // A zero or negative value gives an exponent of 1, which is linear. An exponent above 1
        // starts slowly, and one below 1 starts quickly.
        float a = _effectData.nParam[4] / 100f;
        if (a <= 0)
        {
            a = 1;
        }

        if (_createParticle.GetTransform() != null)
        {
            if (time * 10000 < _effectData.nParam[0])
            {
                _createParticle.GetTransform().position = _pos + _dir * Mathf.Pow(time * 10000 / _effectData.nParam[0], a);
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
