/*
 * Removes itself once time reaches nParam[0]/10000 seconds; the empty Interrupt override keeps
 * interruption from destroying it early.
 */
using UnityEngine;

/// <summary>
/// 变色
/// param
/// 0:消耗时间
/// </summary>
public class EffectAttackerColor : EffectBase 
{
	protected Color m_Old;
	protected Color m_Target;

	protected override void OnStart()
	{

	}

	protected override void OnUpdate(float time)
	{
		float per = time * 10000 / m_EffectData.nParam[0];

		if(per >= 1)
		{
			Destroy(this);
			return;
		}
	}

	public override void Interrupt()
	{

	}
}
