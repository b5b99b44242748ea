/*
 * Rotates another effect's transform in world space from its rotation at start to the Euler angles
 * nParam[1..3] over nParam[0] ten-thousandths of a second, then removes itself.
 */
using UnityEngine;

/// <summary>
/// 特效播放中，粒子从某个角度调到另一个角度
/// </summary>
public class VirtualEffectParticleRotate : VirtualEffect
{
    public VirtualEffect _createParticle;
    private Quaternion _from = Quaternion.identity, _to = Quaternion.identity;

    protected override void OnStart()
    {
        if (_createParticle.GetTransform() != null)
        {
            // If no transform exists at start, _from stays at identity.
            _from = _createParticle.GetTransform().rotation;
        }
        _to = Quaternion.Euler(_effectData.nParam[1], _effectData.nParam[2], _effectData.nParam[3]);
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
            if (time * 10000 < _effectData.nParam[0])
            {
                // Slerp takes the shortest path. The progress is raised to nParam[4]/100, or to 1
                // when that is not positive, so an exponent of 2 at half time gives a quarter of
                // the turn.
                _createParticle.GetTransform().rotation = Quaternion.Slerp(_from, _to, Mathf.Pow((time * 10000 / _effectData.nParam[0]), a));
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
