/*
 * Makes a unit jump toward its attack target in an arc, hold, then tween back. OnStart computes
 * the landing point m_Target, hides the shadow and stores the start positions. OnUpdate moves the
 * skeleton object along the arc for nParam[2] time units and holds it for nParam[0] more. BackPos
 * then tweens it to its rest position, shows the shadow and destroys the component. BackPos also
 * runs early if m_Target is zero or the attack target is no longer in the battle's unit list.
 */
using UnityEngine;

public class EffectJumpAttack : Effect
{
    private float m_attackTime;
    private Vector3 m_Target = Vector3.zero;
    private Vector3 m_Pos = Vector3.zero;
    private Vector3 m_Sourse = Vector3.zero;
    private Vector2 m_Dif = Vector2.zero;
    public EffectJumpAttack()
    {

    }

    protected override void OnStart()
    {
        if (_battleUnit != null && _battleMain._allUnitList.Contains(_battleUnit._attackTarget))
        {
            // When _effectTargetPos equals this fixed vector, the landing point is based on the
            // attack target's transform. Otherwise X and Z come from _effectTargetPos, and Y adds
            // the target's skeleton animation y to it.
            if (_battleUnit._effectTargetPos == new Vector3(-560, -220, -150))
            {
                // The X offset nParam[4] points from the target back toward the unit's side. For
                // example, a unit at x=-300 and a target at x=200 give Sign(-500) = -1, so the
                // unit lands nParam[4] to the left of the target; Mathf.Sign(0) is 1.
                m_Target = new Vector3(_battleUnit._attackTarget.transform.position.x, _battleUnit._attackTarget.transform.position.y, _battleUnit._attackTarget.transform.position.z) + new Vector3(Mathf.Sign(_battleUnit._unitRender._objUnitSkeletonAnimationPos.x - _battleUnit._attackTarget.transform.position.x) * _effectData.nParam[4], _effectData.nParam[5], _effectData.nParam[6]);
            }
            else
            {
                m_Target = new Vector3(_battleUnit._effectTargetPos.x, _battleUnit._attackTarget._unitRender._objUnitSkeletonAnimationPos.y + _battleUnit._effectTargetPos.y, _battleUnit._effectTargetPos.z) + new Vector3(Mathf.Sign(_battleUnit._unitRender._objUnitSkeletonAnimationPos.x - _battleUnit._effectTargetPos.x) * _effectData.nParam[4], _effectData.nParam[5], _effectData.nParam[6]);
            }
        }
        else
        {
            // With no target in the unit list, _effectTargetPos plus the same signed offset is
            // used.
            m_Target = _battleUnit._effectTargetPos + new Vector3(Mathf.Sign(_battleUnit._unitRender._objUnitSkeletonAnimationPos.x - _battleUnit._effectTargetPos.x) * _effectData.nParam[4], _effectData.nParam[5], _effectData.nParam[6]);
        }

       
        m_Pos = _battleUnit._unitRender._objUnitSkeletonAnimationPos;
        _battleUnit._unitRender._spriteShadow.SetActive(false);
        // nParam[0] is the hold time after the jump, divided by 10000 to match the unit of time.
        m_attackTime = _effectData.nParam[0] / 10000f;
        m_Sourse = _battleUnit._unitData._objUnitSkeletonAnimation.transform.position;
        // m_Dif is the displacement from the rest position to the landing point; for example, a
        // rest x of -300 and m_Target.x of 150 give dx = 450.
        m_Dif = new Vector2(m_Target.x - m_Pos.x, m_Target.y - m_Pos.y);
    }
    protected override void OnUpdate(float time)
    {
        if (m_Target == Vector3.zero || !_battleMain._allUnitList.Contains(_battleUnit._attackTarget))
        {
            BackPos();
            return;
        }

        // Three phases by time: jumping while time is below nParam[2]/10000, holding for
        // m_attackTime after that, then returning.
        if (time < (float)_effectData.nParam[2] / 10000f)
        {
            float per = time * 10000f / _effectData.nParam[2];
            // The position is set from the start each frame: X moves per*dx along the path and Y
            // follows the sine arc.
            float posX = per * m_Dif.x;
            // Height peaks at nParam[3] halfway through the jump (per = 0.5) and is back at zero
            // when the jump ends.
            float posY = Mathf.Sin(per * Mathf.PI) * _effectData.nParam[3];
            _battleUnit._unitData._objUnitSkeletonAnimation.transform.position = m_Sourse + new Vector3(posX, posY, 0);
        }
        else if (time < (float)_effectData.nParam[2] / 10000f + m_attackTime)
        {
        }
        else
        {
            BackPos();
        }
    }

    private void BackPos()
    {
        GameObject go = _battleUnit._unitData._objUnitSkeletonAnimation;
        Vector3 pos =  _battleUnit._unitRender._objUnitSkeletonAnimationPos;
        // The tween takes nParam[3]/10000 to reach the stored rest position; the component
        // destroys itself right after starting it, and the tween carries on by itself.
        TweenPosition.Begin(go, (float)_effectData.nParam[3] / 10000, pos);
        _battleUnit._unitRender._spriteShadow.SetActive(true);
        Destroy(this);
    }
}
