/*
 * Waits nParam[0]/10000 s after its start, then removes itself; Interrupt is overridden to do
 * nothing, so an interrupt does not cut it short.
 */
using UnityEngine;

public class VirtualEffectAttackerColor : VirtualEffectBase
{
	protected Color m_Old, m_Target;
	
	protected override void OnStart()
	{
	}

	protected override void OnUpdate(float time)
	{
		float lerpAlpha = (time * 10000.0f) / (m_EffectData.nParam[0]);
		if (lerpAlpha >= 1.0f)
		{
			Destroy(this);
			return;
		}
	}

	public override void Interrupt()
	{
	}
}
