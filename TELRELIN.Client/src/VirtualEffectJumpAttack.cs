/*
 * Makes the attacker's skeleton jump along an arc to a point near the target, hold there for the
 * attack period, then tween back to its anim position and remove itself. OnStart works out the
 * landing point and the timing once, and OnUpdate drives the motion from the elapsed time.
 * nParam[2] is the jump duration and nParam[0] the attack hold, both in ten-thousandths of a
 * second. nParam[3] is the arc height and also the return tween duration, and nParam[4..6] is the
 * offset from the target point.
 */
using UnityEngine;

/// <summary>
/// 特效播放中，跳出攻击
/// </summary>
public class VirtualEffectJumpAttack : VirtualEffect
{
    private Vector3 m_Target = Vector3.zero, m_Pos = Vector3.zero, m_Sourse = Vector3.zero;
    private Vector2 m_Dif = Vector2.zero;
    private float m_attackTime = 0f;

	protected override void OnStart()
	{
        // When the attack target is shown, the landing point is built from the target's position,
        // or from _effectTargetPos when that differs from the fixed vector. The X offset nParam[4]
        // takes its sign from the attacker's side of that point.
        if (m_battleSD != null && m_EffectEditorArea.m_ShowUnitS.Contains(m_battleSD._attackTarget))
        {
			if(m_battleSD._effectTargetPos == new Vector3(-560f, -220f, -150f))
			{
				m_Target = new Vector3(m_battleSD._attackTarget.transform.position.x,
					m_battleSD._attackTarget.transform.position.y,
					m_battleSD._attackTarget.transform.position.z)
					+ new Vector3(Mathf.Sign(m_battleSD.GetAnimPos().x - m_battleSD._attackTarget.transform.position.x) * _effectData.nParam[4],
						_effectData.nParam[5],
						_effectData.nParam[6]);
			}
			else
			{
	            m_Target = new Vector3(m_battleSD._effectTargetPos.x,
	                                   m_battleSD._attackTarget.GetAnimPos().y + m_battleSD._effectTargetPos.y,
	                                   m_battleSD._effectTargetPos.z)
	                + new Vector3(Mathf.Sign(m_battleSD.GetAnimPos().x - m_battleSD._effectTargetPos.x) * _effectData.nParam[4],
						_effectData.nParam[5],
						_effectData.nParam[6]);
			}
        }
        else
        {
            m_Target = m_battleSD._effectTargetPos
                + new Vector3(Mathf.Sign(m_battleSD.GetAnimPos().x - m_battleSD._effectTargetPos.x) * _effectData.nParam[4],
                              _effectData.nParam[5],
                              _effectData.nParam[6]);
        }
        m_Pos = m_battleSD.GetAnimPos();
        m_attackTime = _effectData.nParam[0] / 10000f;
        m_Sourse = m_battleSD.GetSkeletonAnimation().transform.position;
        // m_Dif is measured from the anim position, while the motion is applied from the
        // skeleton's position m_Sourse. Only the X part of m_Dif is used, for the horizontal
        // travel.
        m_Dif = new Vector2(m_Target.x - m_Pos.x, m_Target.y - m_Pos.y);
    }

    protected override void OnUpdate(float time)
    {
        // The unit returns at once if no landing point was set or if the target is no longer
        // shown.
        if (m_Target == Vector3.zero || !m_EffectEditorArea.m_ShowUnitS.Contains(m_battleSD._attackTarget))
        {
			BackPos();
        }
        else
        {
			if(time < _effectData.nParam[2] / 10000f)
            {
                // This is the progress from 0 to 1. For example, with nParam[2]=5000 and time 0.25
                // it is 0.5, so X covers half of m_Dif.x and Y is at its peak of nParam[3],
                // because sin(π/2)=1.
                float tIme11 = time * 10000f / _effectData.nParam[2];
                float x = tIme11 * m_Dif.x;
                float y = Mathf.Sin(tIme11 * Mathf.PI) * _effectData.nParam[3];
                // The position is set from the start position each frame, so the movement
                // follows a fixed curve; Z stays at m_Sourse.z.
                m_battleSD.GetSkeletonAnimation().transform.position = new Vector3(m_Sourse.x + x, m_Sourse.y + y, m_Sourse.z);
			}
			else if(time < (_effectData.nParam[2] / 10000f + m_attackTime))
			{
				//攻击时间
			}
            else
            {
				BackPos();
            }
        }
    }

    /// <summary>
    /// 回归
    /// </summary>
    private void BackPos()
    {
		GameObject go = m_battleSD.GetSkeletonAnimation().gameObject;
		Vector3 v3 = m_battleSD.GetAnimPos();
		// The return tween lasts nParam[3]/10000 seconds and runs on its own after this component
		// is destroyed.
		TweenPosition.Begin(go, _effectData.nParam[3] / 10000f, v3);
		Destroy(this);
    }
}
