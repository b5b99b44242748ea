/*
 * Records the start position of another effect's transform, and removes itself once the elapsed
 * time reaches nParam[0] + nParam[4] ten-thousandths of a second.
 */
using UnityEngine;

/// <summary>
/// 特效播放中，粒子拖动，刚投掷时显示，在某个时间后删除
/// </summary>
public class VirtualEffectParticleDrag : VirtualEffectBase
{
    public EffectBase m_CreateParticle;
    private Vector3 m_Pos = Vector3.zero, m_LocalPos = Vector3.zero;

	protected override void OnStart()
    {
        if (m_CreateParticle.GetTransform() != null)
        {
            m_Pos = m_CreateParticle.GetTransform().position;
        }
    }

    

	protected override void OnUpdate(float time)
    {
		
		// For example, nParam[0]=3000 and nParam[4]=2000 end the effect at time 0.5.
		if (time * 10000 >= m_EffectData.nParam[0] + m_EffectData.nParam[4])
        {
            Destroy(this);
        }
    }
}
