/*
 * Scales another effect's transform in X and Y from nParam[1],nParam[2] percent to
 * nParam[3],nParam[4] percent over nParam[0] ten-thousandths of a second, keeping Z at 1, then
 * removes itself.
 */
using UnityEngine;

/// <summary>
/// 特效，粒子缩放
/// </summary>
public class VirtualEffectParticleScale : VirtualEffectBase
{
    public VirtualEffectBase m_CreateParticle;

    protected override void OnUpdate(float time)
    {
        if (m_CreateParticle.GetTransform() != null)
        {
            if (time * 10000 < m_EffectData.nParam[0])
            {
                // The scale changes linearly. For example, going from 100 to 200 percent gives 1.5
                // at half time.
                m_CreateParticle.GetTransform().localScale =
                    Vector3.Lerp(new Vector3(m_EffectData.nParam[1] / 100f, m_EffectData.nParam[2] / 100f, 1), new Vector3(m_EffectData.nParam[3] / 100f, m_EffectData.nParam[4] / 100f, 1), (time * 10000 / m_EffectData.nParam[0]));
            }
            else
            {
                m_CreateParticle.GetTransform().localScale = new Vector3(m_EffectData.nParam[3] / 100f, m_EffectData.nParam[4] / 100f, 1);
            }
        }
        if (time * 10000 >= m_EffectData.nParam[0])
        {
            Destroy(this);
        }
    }
}
