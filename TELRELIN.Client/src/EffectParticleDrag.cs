/*
 * Records the world position of the object created by another effect (m_CreateParticle) when it
 * starts, and removes itself once time*10000 reaches nParam[0] + nParam[4].
 */
using UnityEngine;

public class EffectParticleDrag : EffectBase
{
    public EffectBase m_CreateParticle;
    private Vector3 m_Pos = Vector3.zero;
    private Vector3 m_LocalPos = Vector3.zero;
	public EffectParticleDrag()
	{

	}


    protected override void OnStart()
    {
        if (m_CreateParticle.GetTransform() != null)
        {
            m_Pos = m_CreateParticle.GetTransform().position;
        }
    }

    protected override void OnUpdate(float time)
    {
		// For example, nParam[0]=3000 and nParam[4]=2000 end the effect when time reaches 0.5.
		if (time * 10000 >= (m_EffectData.nParam[0] + m_EffectData.nParam[4]))
		{
			Destroy(this);
		}
    }
}
