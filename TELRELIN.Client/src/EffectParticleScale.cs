/*
 * Scales another effect's object linearly in X and Y from nParam[1], nParam[2] to nParam[3],
 * nParam[4], each divided by 100, over nParam[0] time units. Z is kept at 1, and at the end the
 * final scale is held and the component removes itself.
 */
using UnityEngine;

public class EffectParticleScale : EffectBase
{
    public EffectBase m_CreateParticle;

    public EffectParticleScale()
    {

    }
	
	protected override void OnUpdate (float time) {
	    if (m_CreateParticle.GetTransform() != null)
        {
	        if (time*10000 < m_EffectData.nParam[0])
	        {
	            // For example, going from 50, 50 to 100, 100 gives a local scale of (0.75, 0.75,
	            // 1) halfway through.
	            m_CreateParticle.GetTransform().localScale = Vector3.Lerp(new Vector3(m_EffectData.nParam[1] / 100.0f, m_EffectData.nParam[2] / 100.0f, 1), new Vector3(m_EffectData.nParam[3] / 100.0f, m_EffectData.nParam[4] / 100.0f, 1), time*10000/m_EffectData.nParam[0]);
            }
	        else
	        {
                m_CreateParticle.GetTransform().localScale = new Vector3(m_EffectData.nParam[3] / 100.0f, m_EffectData.nParam[4] / 100.0f, 1);
            }
	    }
		if (time*10000 >= m_EffectData.nParam[0]) 
        {
			Destroy(this);
		}
	}
}
