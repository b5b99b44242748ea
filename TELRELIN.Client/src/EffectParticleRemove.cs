/*
 * Destroys the game object of another effect's particle object when both that effect and its
 * transform exist, then removes itself in the same OnStart call.
 */
using UnityEngine;

public class EffectParticleRemove : EffectBase
{
    public EffectBase m_CreateParticle;
    public EffectParticleRemove()
    {

    }
    protected override void OnStart()
    {
        if (m_CreateParticle != null && m_CreateParticle.GetTransform() != null)
        {
            Destroy(m_CreateParticle.GetTransform().gameObject);
        }
        Destroy(this);
    }
}
