/*
 * Stops new emission on each non-null particle system and legacy emitter of another effect, and
 * removes itself at once in OnStart.
 */
using UnityEngine;

/// <summary>
/// 特效播放中，暂停发射粒子
/// </summary>
public class VirtualEffectParticlePause : VirtualEffect
{
    public VirtualEffect _createParticle;

    protected override void OnStart()
    {
        if (_createParticle.GetTransform() != null)
        {
            foreach (ParticleSystem ps in _createParticle.GetParticleSystems())
            {
                if (ps != null)
                {
                    // EmissionModule is a struct that wraps the system, so setting enabled on this
                    // copy still applies to the particle system.
                    ParticleSystem.EmissionModule em = ps.emission;
                    em.enabled = false;
                }
            }
            foreach (ParticleEmitter pe in _createParticle.GetParticleEmitters())
            {
                if (pe != null)
                {
                    pe.emit = false;
                }
            }
        }
        Destroy(this);
    }
}
