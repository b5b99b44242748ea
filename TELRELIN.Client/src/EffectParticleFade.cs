/*
 * Fades the alpha of every material returned by another effect's GetMaterials from nParam[1] to
 * nParam[2], on a 0–255 scale, over nParam[0] time units, then removes itself. Each frame it runs
 * only while that effect still has a transform.
 */
using UnityEngine;

public class EffectParticleFade : EffectBase
{
    public EffectBase m_CreateParticle;

	public EffectParticleFade()
	{

	}

    protected override void OnUpdate(float time)
    {
        if (m_CreateParticle.GetTransform() != null)
        {
            foreach (var material in m_CreateParticle.GetMaterials())
            {
					// The starting colour comes from _Color if present, else from _TintColor, else
					// white; only its alpha is changed.
					Color color = material == null ? Color.white : material.HasProperty("_Color") ? material.GetColor("_Color") : material.HasProperty("_TintColor") ? material.GetColor("_TintColor") : Color.white;
                if (time * 10000 < m_EffectData.nParam[0])
                {
                    // For example, nParam[1]=255 and nParam[2]=0 give an alpha of 0.5 halfway
                    // through.
                    color.a = Mathf.Lerp(m_EffectData.nParam[1] / 255.0f, m_EffectData.nParam[2] / 255.0f, time * 10000 / m_EffectData.nParam[0]);
                }
                else
                {
                    color.a = m_EffectData.nParam[2] / 255.0f;
                }
                if (material != null && material.HasProperty("_TintColor"))
                {
                    // Materials with _TintColor get half the alpha, so 0.5 becomes 0.25; a
                    // material with both properties gets the halved value in each.
                    color.a /= 2.0f;
                }
                if (material != null && material.HasProperty("_Color"))
                {
                    material.SetColor("_Color",color);
                }
                if (material != null && material.HasProperty("_TintColor"))
                {
                    material.SetColor("_TintColor", color);
                }
            }
        }
        if (time*10000 >= m_EffectData.nParam[0])
        {
            Destroy(this);
        }
    }
}
