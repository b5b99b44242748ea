/*
 * Destroys another effect's game object, when one exists, in OnStart, and removes itself at once.
 */
using UnityEngine;

/// <summary>
/// 特效播放中，删除粒子系统
/// </summary>
public class VirtualEffectParticleRemove : VirtualEffectBase
{
    public EffectBase m_CreateParticle;

    protected override void OnStart()
    {
        if (m_CreateParticle != null && m_CreateParticle.GetTransform() != null)
        {
            Destroy(m_CreateParticle.GetTransform().gameObject);
        }
        Destroy(this);
    }
}
