/*
 * Fades the alpha of each material of another effect from nParam[1] to nParam[2] (on a 0–255
 * scale) over nParam[0] ten-thousandths of a second, then removes itself.
 */
using UnityEngine;

/// <summary>
/// 特效播放中，粒子淡出淡入
/// </summary>
public class VirtualEffectParticleFade : VirtualEffectBase
{
    public EffectBase m_CreateParticle;

    protected override void OnUpdate(float time)
    {
        if (m_CreateParticle.GetTransform() != null)
        {
            foreach (Material mat in m_CreateParticle.GetMaterials())
            {
                // Reads _Color first, then _TintColor, then falls back to white, so the RGB values
                // are kept and only the alpha changes.
                Color col = mat == null ? Color.white :
                    mat.HasProperty("_Color") ? mat.GetColor("_Color") :
                    mat.HasProperty("_TintColor") ? mat.GetColor("_TintColor") : Color.white;
                if (time * 10000 < m_EffectData.nParam[0])
                {
                    // For example, fading from 255 to 0 over 10000 gives an alpha of 0.5 at time
                    // 0.5.
                    col.a = Mathf.Lerp(m_EffectData.nParam[1] / 255f, m_EffectData.nParam[2] / 255f, (time * 10000 / m_EffectData.nParam[0]));
                }
                else
                {
                    col.a = m_EffectData.nParam[2] / 255f;
                }
                if (mat != null && mat.HasProperty("_TintColor"))
                {
                    // Materials with _TintColor receive half of the computed alpha.
                    col.a /= 2;
                }
                if (mat != null && mat.HasProperty("_Color"))
                {
                    mat.SetColor("_Color", col);
                }
                if (mat != null && mat.HasProperty("_TintColor"))
                {
                    mat.SetColor("_TintColor", col);
                }
            }
        }
        // On the last frame the else branch has already written the final alpha before this check
        // removes the component.
        if (time * 10000 >= m_EffectData.nParam[0])
        {
            Destroy(this);
        }
    }
}
