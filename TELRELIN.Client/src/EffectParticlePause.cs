/*
 * Stops another effect's object from producing new particles by disabling emission on each of its
 * particle systems and turning off emit on each legacy emitter. Particles already alive are not
 * cleared, and the component removes itself in the same OnStart call.
 */
using UnityEngine;

public class EffectParticlePause : Effect
{
	public Effect _createParticle;
    public EffectParticlePause()
    {

    }

	protected override void OnStart()
	{
		if(_createParticle.GetTransform() != null)
		{
			foreach(ParticleSystem ps in _createParticle.GetParticleSystems())
			{
				if(ps != null)
				{
					ParticleSystem.EmissionModule em = ps.emission;
					em.enabled = false;
				}
			}
			foreach(ParticleEmitter pe in _createParticle.GetParticleEmitters())
			{
				if(pe != null)
				{
					pe.emit = false;
				}
			}
		}
		Destroy(this);
	}
}
