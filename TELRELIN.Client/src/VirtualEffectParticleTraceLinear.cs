/*
 * Moves a particle effect in a straight line from where it was launched toward a target unit,
 * recomputing the target on every update so the projectile follows a unit that moves. OnStart
 * records the launch point and builds the first target, from m_targetSD when _bGetAllTarget is set
 * or from the attacker's _attackTarget otherwise. OnUpdate repeats the same target calculation,
 * then places the particle on an eased lerp between the fixed launch point and the current target,
 * and flags completion once nParam[0]/10000 s have passed. Pierce mode, switched on by SetPerice,
 * extends the target beyond the aim point along the launch line; SetTarget retargets in
 * mid-flight, and nParam[6] == 1 keeps the particle turned to face its target.
 */
using System;
using UnityEngine;

/// <summary>
/// 特效播放中，粒子匀速追踪目标
/// </summary>
public class VirtualEffectParticleTraceLinear : VirtualEffect
{
    /// <summary>
    /// The effect whose transform this component moves and rotates; every position it reads or
    /// writes goes through _createParticle.GetTransform().
    /// </summary>
    public VirtualEffect _createParticle;
    public long m_TargetEffectID;
    public int _index;
    /// <summary>
    /// Read only in SetTarget when no rotation is applied: true redirects the target to _targetPos
    /// plus the nParam offset, false interrupts _createParticle.
    /// </summary>
    public bool _isSet;

    /// <summary>
    /// _pos is the launch position taken once in OnStart and not changed afterwards; it is the
    /// origin of both the lerp and the facing angle, while _target is rewritten on each update.
    /// </summary>
    private Vector3 _pos = Vector3.zero, _target = Vector3.zero;
    private Vector3 _StartV3 = Vector3.zero;
    /// <summary>
    /// Set when the flight time runs out or m_targetSD is lost; the next OnUpdate destroys the
    /// component.
    /// </summary>
    private bool _moveEnd;

    /// <summary>
    /// In pierce mode the target is pushed _nPierce units past the aim point along the line from
    /// the start, so the projectile flies through the unit.
    /// </summary>
    private bool _bIsPireceMode = false;
    /// <summary>
    /// Distance in world units beyond the aim point; it is set only through SetPerice, so it stays
    /// 0 unless pierce mode was switched on.
    /// </summary>
    private int _nPierce;
    /// <summary>
    /// Chooses the aim source: true aims at m_targetSD, false aims at m_battleSD._attackTarget, in
    /// both OnStart and OnUpdate.
    /// </summary>
    public bool _bGetAllTarget;

    protected override void OnStart()
    {

        // With no transform, _pos keeps Vector3.zero; OnUpdate then skips moving the particle,
        // because it checks the same transform for null.
        if (_createParticle.GetTransform() != null)
        {
            _pos = _createParticle.GetTransform().position;
        }
		// When _bGetAllTarget is set but m_targetSD is null, control falls through to the
		// _attackTarget branch below.
		if(_bGetAllTarget && m_targetSD != null)
		{
                if (this._bIsPireceMode)
                {
                    // Aim point: target position plus an X offset mirrored by orientation. When
                    // nParam[5] is set, Y is the attacker's anim y plus nParam[2] instead of
                    // nParam[2] alone.
                    Vector3 v3 = m_targetSD.transform.position + Vector3.Scale(new Vector3(m_battleSD._orientation, 1f, 1f), new Vector3(_effectData.nParam[1], _effectData.nParam[5] == 0 ? _effectData.nParam[2] : (m_battleSD.GetAnimPos().y + _effectData.nParam[2]), _effectData.nParam[3]));
                    // Slope of the line from the launch point to the aim point; it stays 0 when
                    // the line is vertical, since the vertical case never reads it.
                    float t_k = 0f;



                    // For a vertical line the slope is undefined, so the pierce distance is
                    // applied straight along Y.
                    if (v3.x - _createParticle.GetTransform().position.x == 0)
                    {
                        if (v3.y > _createParticle.GetTransform().position.y)
                        {
                            _target = new Vector3(v3.x, v3.y + (float)_nPierce, v3.z);
                        }
                        else
                        {
                            _target = new Vector3(v3.x, v3.y - (float)_nPierce, v3.z);
                        }
                    }
                    else
                    {
                        // Example: launch at (0, 0) and aim point at (4, 3) give t_k = 3 / 4 =
                        // 0.75; the sign of t_k follows whether the line rises or falls.
                        t_k = (v3.y - _createParticle.GetTransform().position.y) / (v3.x - _createParticle.GetTransform().position.x);

                        float t_CrossX = 0f;
                        float t_CrossY = 0f;
                        // Δx = √(d²/(1+k²)) keeps the distance past the aim point exactly d; for
                        // example d = 5 and k = 0.75 give Δx = 4 and Δy = 3.
                        float t_CrossX_Delta = (float)Math.Sqrt(Math.Pow((double)_nPierce,2f) / (1 + Math.Pow((double)t_k, 2f)));

                        // The extra distance is added on the far side of the aim point from the
                        // launch point. Example: launch (0, 0), aim (4, 3), _nPierce 5 gives
                        // t_CrossX = 8 and t_CrossY = 0.75 * 8 = 6, so the target is (8, 6), 5
                        // units past the aim point.
                        if (v3.x > _createParticle.GetTransform().position.x)
                        {
                            t_CrossX = v3.x + t_CrossX_Delta;
                            // Y is read back off the launch line instead of being offset
                            // separately, so the target stays exactly on the line through the
                            // launch and aim points; Z is taken straight from the aim point.
                            t_CrossY = t_k * (t_CrossX - _createParticle.GetTransform().position.x) + _createParticle.GetTransform().position.y;
                            _target = new Vector3(t_CrossX, t_CrossY, v3.z);

                        }
                        else
                        {
                            // Mirror case for a projectile flying toward smaller X: the distance
                            // is subtracted, so the target still lies beyond the aim point.
                            // Example: launch (0, 0), aim (-4, 3), _nPierce 5 gives t_k = -0.75
                            // and target (-8, 6).
                            t_CrossX = v3.x - t_CrossX_Delta;
                            t_CrossY = t_k * (t_CrossX - _createParticle.GetTransform().position.x) + _createParticle.GetTransform().position.y;
                            _target = new Vector3(t_CrossX, t_CrossY, v3.z);
                        }

                        
                    }

					// The start is saved so later frames, where the particle has already moved,
					// can work out the line from the original launch point.
					_StartV3 = _createParticle.GetTransform().position;

				}
				else
				{
                    _target = m_targetSD.transform.position + Vector3.Scale(new Vector3(m_battleSD._orientation, 1f, 1f), new Vector3(_effectData.nParam[1], _effectData.nParam[5] == 0 ? _effectData.nParam[2] : (m_battleSD.GetAnimPos().y + _effectData.nParam[2]), _effectData.nParam[3]));
                }

				// Only the Z rotation is replaced, turning the particle toward the target in the
				// XY plane while its X and Y Euler angles are kept.
				if(_effectData.nParam[6] == 1)
				{
					if(_createParticle.GetTransform() != null)
					{
						Vector3 angle = _createParticle.GetTransform().localEulerAngles;
						_createParticle.GetTransform().localRotation = Quaternion.Euler(angle.x, angle.y, GetWRotation(_pos,_target));
					}
				}
		}
		else
		{
	        if (m_battleSD != null && m_battleSD._attackTarget)
	        {
                if (this._bIsPireceMode)
                {

                    // Same aim point as the m_targetSD branch, but measured from the attacker's
                    // current _attackTarget.
                    Vector3 v3 = m_battleSD._attackTarget.transform.position + Vector3.Scale(new Vector3(m_battleSD._orientation, 1f, 1f), new Vector3(_effectData.nParam[1], _effectData.nParam[5] == 0 ? _effectData.nParam[2] : (m_battleSD.GetAnimPos().y + _effectData.nParam[2]), _effectData.nParam[3]));
                    float t_k = 0f;



                    if (v3.x - _createParticle.GetTransform().position.x == 0)
                    {
                        if (v3.y > _createParticle.GetTransform().position.y)
                        {
                            _target = new Vector3(v3.x, v3.y + (float)_nPierce, v3.z);
                        }
                        else
                        {
                            _target = new Vector3(v3.x, v3.y - (float)_nPierce, v3.z);
                        }
                    }
                    else
                    {
                        t_k = (v3.y - _createParticle.GetTransform().position.y) / (v3.x - _createParticle.GetTransform().position.x);

                        float t_CrossX = 0f;
                        float t_CrossY = 0f;
                        float t_CrossX_Delta = (float)Math.Sqrt(Math.Pow((double)_nPierce, 2) / (1 + Math.Pow((double)t_k, 2)));

                        if (v3.x > _createParticle.GetTransform().position.x)
                        {
                            t_CrossX = v3.x + t_CrossX_Delta;
                            t_CrossY = t_k * (t_CrossX - _createParticle.GetTransform().position.x) + _createParticle.GetTransform().position.y;
                            _target = new Vector3(t_CrossX, t_CrossY, v3.z);

                        }
                        else
                        {
                            t_CrossX = v3.x - t_CrossX_Delta;
                            t_CrossY = t_k * (t_CrossX - _createParticle.GetTransform().position.x) + _createParticle.GetTransform().position.y;
                            _target = new Vector3(t_CrossX, t_CrossY, v3.z);
                        }


                    }

					_StartV3 = _createParticle.GetTransform().position;

				}
				else
				{
                    // Unlike the other branches, this one uses 0 for Y when nParam[5] is 0, so
                    // nParam[2] is ignored.
                    _target = m_battleSD._attackTarget.transform.position + Vector3.Scale(new Vector3(m_battleSD._orientation, 1f, 1f), new Vector3(_effectData.nParam[1], _effectData.nParam[5] == 0 ? 0f : (m_battleSD.GetAnimPos().y + _effectData.nParam[2]), _effectData.nParam[3]));
                }
				if(_effectData.nParam[6] == 1)
				{
					if(_createParticle.GetTransform() != null)
					{
						Vector3 angle = _createParticle.GetTransform().localEulerAngles;
						_createParticle.GetTransform().localRotation = Quaternion.Euler(angle.x, angle.y, GetWRotation(_pos,_target));
					}
				}
	        }
		}
    }

    /// <summary>
    /// time is compared against nParam[0], which is in 1/10000 s, so it is handled as elapsed
    /// effect time in seconds.
    /// </summary>
    protected override void OnUpdate(float time)
    {
        // Destroying on the update after _moveEnd is set lets the last placement stay on screen
        // for one frame.
        if (_moveEnd)
        {
            Destroy(this);
            return;
        }
        // A lost target ends the move, and the component is destroyed on the next frame.
        if (m_targetSD == null)
        {
            _moveEnd = true;
            return;
        }
		if(_bGetAllTarget && m_targetSD != null)
		{
                if (this._bIsPireceMode)
                {
                    Vector3 v3 = m_targetSD.transform.position + Vector3.Scale(new Vector3(m_battleSD._orientation, 1f, 1f), new Vector3(_effectData.nParam[1], _effectData.nParam[5] == 0 ? _effectData.nParam[2] : (m_battleSD.GetAnimPos().y + _effectData.nParam[2]), _effectData.nParam[3]));
                    float t_k = 0f;
                    // The target is recomputed every frame from the live target position, so the
                    // projectile keeps tracking a moving unit.
                    if (v3.x - _StartV3.x == 0)
                    {
                        if (v3.y > _StartV3.y)
                        {
                            _target = new Vector3(v3.x, v3.y + (float)_nPierce, v3.z);
                        }
                        else
                        {
                            _target = new Vector3(v3.x, v3.y - (float)_nPierce, v3.z);
                        }
                    }
                    else
                    {
                        t_k = (v3.y - _StartV3.y) / (v3.x - _StartV3.x);

                        float t_CrossX = 0f;
                        float t_CrossY = 0f;
                        float t_CrossX_Delta = (float)Math.Sqrt(Math.Pow(_nPierce,2f) / (1 + Math.Pow(t_k, 2f)));

                        if (v3.x > _StartV3.x)
                        {
                            t_CrossX = v3.x + t_CrossX_Delta;
                            t_CrossY = t_k * (t_CrossX - _StartV3.x) + _StartV3.y;
                            _target = new Vector3(t_CrossX, t_CrossY, v3.z);

                        }
                        else
                        {
                            t_CrossX = v3.x - t_CrossX_Delta;
                            t_CrossY = t_k * (t_CrossX - _StartV3.x) + _StartV3.y;
                            _target = new Vector3(t_CrossX, t_CrossY, v3.z);
                        }
                    }


                }
                else
                {
                    _target = m_targetSD.transform.position + Vector3.Scale(new Vector3(m_battleSD._orientation, 1f, 1f), new Vector3(_effectData.nParam[1], _effectData.nParam[5] == 0 ? _effectData.nParam[2] : (m_battleSD.GetAnimPos().y + _effectData.nParam[2]), _effectData.nParam[3]));
                }
				if(_effectData.nParam[6] == 1)
				{
					if(_createParticle.GetTransform() != null)
					{
						Vector3 angle = _createParticle.GetTransform().localEulerAngles;
						_createParticle.GetTransform().localRotation = Quaternion.Euler(angle.x, angle.y, GetWRotation(_pos,_target));
					}
				}
		}
		else
		{
	        // When there is no _attackTarget here, _target keeps its last value and the particle
	        // goes on toward that point.
	        if (m_battleSD != null && m_battleSD._attackTarget != null)
	        {
                if (this._bIsPireceMode)
                {
                    Vector3 v3 = m_battleSD._attackTarget.transform.position + Vector3.Scale(new Vector3(m_battleSD._orientation, 1f, 1f), new Vector3(_effectData.nParam[1], _effectData.nParam[5] == 0 ? _effectData.nParam[2] : (m_battleSD.GetAnimPos().y + _effectData.nParam[2]), _effectData.nParam[3]));
                    float t_k = 0f;
                    if (v3.x - _StartV3.x == 0)
                    {
                        if (v3.y > _StartV3.y)
                        {
                            _target = new Vector3(v3.x, v3.y + (float)_nPierce, v3.z);
                        }
                        else
                        {
                            _target = new Vector3(v3.x, v3.y - (float)_nPierce, v3.z);
                        }
                    }
                    else
                    {
                        t_k = (v3.y - _StartV3.y) / (v3.x - _StartV3.x);

                        float t_CrossX = 0f;
                        float t_CrossY = 0f;
                        float t_CrossX_Delta = (float)Math.Sqrt(Math.Pow((double)_nPierce, 2) / (1 + Math.Pow((double)t_k, 2)));

                        if (v3.x > _StartV3.x)
                        {
                            t_CrossX = v3.x + t_CrossX_Delta;
                            t_CrossY = t_k * (t_CrossX - _StartV3.x) + _StartV3.y;
                            _target = new Vector3(t_CrossX, t_CrossY, v3.z);

                        }
                        else
                        {
                            t_CrossX = v3.x - t_CrossX_Delta;
                            t_CrossY = t_k * (t_CrossX - _StartV3.x) + _StartV3.y;
                            _target = new Vector3(t_CrossX, t_CrossY, v3.z);
                        }
                    }


                }
                else
                {
                    // This branch aims at m_targetSD even though it was reached by checking
                    // _attackTarget.
                    _target = m_targetSD.transform.position + Vector3.Scale(new Vector3(m_battleSD._orientation, 1f, 1f), new Vector3(_effectData.nParam[1], _effectData.nParam[5] == 0 ? _effectData.nParam[2] : (m_battleSD.GetAnimPos().y + _effectData.nParam[2]), _effectData.nParam[3]));
                }
				if(_effectData.nParam[6] == 1)
				{
					if(_createParticle.GetTransform() != null)
					{
						Vector3 angle = _createParticle.GetTransform().localEulerAngles;
						_createParticle.GetTransform().localRotation = Quaternion.Euler(angle.x, angle.y, GetWRotation(_pos,_target));
					}
				}
	        }
		}
        // nParam[4] / 100 is the easing exponent for the lerp progress. Example: nParam[4] = 200
        // gives a = 2, so halfway through the time the particle has covered 0.5² = 0.25 of the
        // path; 0 or negative values fall back to 1, which is a constant speed.
        float a = _effectData.nParam[4] / 100f;
        if (a <= 0)
        {
            a = 1;
        }
        if (_createParticle.GetTransform() != null)
        {
            if (time * 10000 < _effectData.nParam[0])
            {
                // The lerp always starts from the fixed _pos, so a target that moves shifts the
                // whole path, not just the end point.
                _createParticle.GetTransform().position = Vector3.Lerp(_pos, _target, Mathf.Pow((time * 10000 / _effectData.nParam[0]), a));
            }
            else
            {
                // Once the time is up the particle snaps to the current target, so any rounding in
                // the final lerp step is removed.
                _createParticle.GetTransform().position = _target;
            }
        }

        // Because this is checked after the target was refreshed, a target that moves is still
        // reached on the last frame.
        if (time * 10000 >= _effectData.nParam[0])
        {
            // Completion only sets a flag; destruction comes on the next update, so the final
            // position holds for one frame.
            _moveEnd = true;
        }
    }

    /// <summary>
    /// Retargets in mid-flight; when nParam[5] is set, Y includes the attacker's anim y only while
    /// the attacker still has an _attackTarget.
    /// </summary>
    protected override void SetTarget()
    {
		if(m_battleSD._attackTarget != null && m_targetSD != null)
		{
            _target = m_targetSD.transform.position + Vector3.Scale(new Vector3(m_battleSD._orientation, 1f, 1f), new Vector3(_effectData.nParam[1], _effectData.nParam[5] == 0 ? _effectData.nParam[2] : (m_battleSD.GetAnimPos().y + _effectData.nParam[2]), _effectData.nParam[3]));
		}
		else if(m_targetSD != null)
		{
			_target = m_targetSD.transform.position + Vector3.Scale(new Vector3(m_battleSD._orientation, 1f, 1f), new Vector3(_effectData.nParam[1], _effectData.nParam[2], _effectData.nParam[3]));
		}
		// When the rotation branch runs, neither the interrupt nor the _isSet override below takes
		// place, so the target chosen above is kept.
		if(_effectData.nParam[6] == 1 && _createParticle.GetTransform() != null)
		{
			Vector3 angle = _createParticle.GetTransform().localEulerAngles;
			_createParticle.GetTransform().localRotation = Quaternion.Euler(angle.x, angle.y, GetWRotation(_pos,_target));
		}
		else if(!_isSet)
		{
			// The particle is interrupted while _target is still updated above, so any later
			// update uses the new target.
			_createParticle.Interrupt();
		}
		else
		{
			// In the _isSet case, this replaces any target chosen above with _targetPos plus the
			// plain, unmirrored nParam offset.
			_target = new Vector3(_targetPos.x + _effectData.nParam[1], _targetPos.y + _effectData.nParam[2], _targetPos.z + _effectData.nParam[3]);
		}
	}
    /// <summary>
    /// Returns the angle in degrees from the +X axis to the vector from myPlace to target,
    /// counterclockwise, in the range -180 to 180. Examples: a target straight above gives 90,
    /// straight left gives 180, and equal points give 0 because Atan2(0, 0) is 0.
    /// </summary>
    private float GetWRotation(Vector3 myPlace, Vector3 target)
    {
        float diff_x = target.x - myPlace.x;
        float diff_y = target.y - myPlace.y;
        double angle = Math.Atan2(diff_y, diff_x);
        return (float)(angle / Math.PI * 180);
    }


    /// <summary>
    /// This must be called before OnStart runs, since OnStart is where the pierce target and
    /// _StartV3 are set.
    /// </summary>
    public void SetPerice(int nDiff)
    {
        // Nothing shown here turns pierce mode off again, so after this call every later target
        // calculation adds the pierce distance.
        this._bIsPireceMode =true;
        this._nPierce = nDiff;
        
    }
}
