/*
 * Battle effect components built on Effect. EffectParticleTraceLinear moves an existing particle
 * effect from its start point toward a point offset from a target over a set time, and in pierce
 * mode it flies past that point. EffectPointAllTargetParticle, EffectPointParticle and
 * EffectThrowParticle each load a particle prefab and place a copy on the targets, on a target, or
 * near the caster. EffectSound plays one clip and removes itself. All of them read their settings
 * from _effectData.nParam: slots 1 to 3 are x/y/z offsets, slot 5 adds skeleton height and slot 6
 * picks attaching or rotating, while slot 0 is a duration in the tracer and a mirror flag in the
 * others. The three particle classes stop the same way: Interrupt runs ShowEndEffect with
 * BackAction, which destroys the component, and OnDestroy then removes the spawned objects.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

/// <summary>
/// ************针指型类型******
/// </summary>

/// <summary>
/// 按设定时间从位置A到位置B的特效。地面横向冲击波
/// </summary>
public class EffectParticleTraceLinear : Effect
{
	/// <summary>
	/// The effect whose transform this class moves and rotates; OnStart calls GetTransform on it
	/// without a null check, so it has to be assigned before the effect starts.
	/// </summary>
	public Effect _createParticle;
	public long m_TargetEffectID;
	public int _index = 0;
	/// <summary>
	/// Read only by SetTarget when no rotation applies: true rebuilds _target from _targetPos,
	/// false interrupts _createParticle.
	/// </summary>
	public bool _isSet = false;
	bool _moveEnd = false;
	/// <summary>
	/// Start point captured once in OnStart; every Lerp in OnUpdate begins here while _target may
	/// change each frame, so the particle follows a moving target.
	/// </summary>
	Vector3 _pos = Vector3.zero;
	Vector3 _target = Vector3.zero;
	/// <summary>
	/// Launch point stored in pierce mode; OnUpdate measures the aim line from it rather than from
	/// the particle's current position, so the overshoot direction stays tied to where the shot
	/// began.
	/// </summary>
	Vector3 _StartV3 = Vector3.zero;
	//----------------2016-12-28: 增加穿透值---------------------
	public bool _bGetAllTarget = false;
	bool _bIsPireceMode = false;
	int _nPierce = 0;
	//增加穿透值计算方法
	public void SetPerice(int nDiff)
	{
		_bIsPireceMode = true;
		_nPierce = nDiff;
	}

	protected override void OnStart()
	{
		if (_createParticle.GetTransform() != null)
		{
			_pos = _createParticle.GetTransform().position;
		}
		if (_bGetAllTarget && _targetUnit != null)
		{
			// In pierce mode the end point lies on the line from the projectile through the aim
			// point, _nPierce past the aim point, so the projectile flies through the target.
			if (_bIsPireceMode)
			{
				// Aim point: target position plus offsets, with the x offset multiplied by the
				// attacker's orientation, so orientation -1 and nParam[1] = 30 put it 30 units to
				// the left. The y offset is nParam[2], plus the target's skeleton height when
				// nParam[5] is non-zero.
				Vector3 p = _targetUnit.transform.position + Vector3.Scale(new Vector3(_battleUnit._orientation,1,1),
					new Vector3(_effectData.nParam[1], _effectData.nParam[5] == 0 ? _effectData.nParam[2] : _targetUnit._unitRender._objUnitSkeletonAnimationPos.y + _effectData.nParam[2], _effectData.nParam[3]));
				//计算x,y的夹角
				if((p.x -_createParticle.GetTransform().position.x) == 0)
				{	
					// A vertical aim line has no finite slope, so the overshoot is added straight
					// up or down along y, away from the launch point.
					if(p.y > _createParticle.GetTransform().position.y)
					{
						_target = new Vector3(p.x,p.y + _nPierce,p.z);
					}
					else
					{
						_target = new Vector3(p.x,p.y - _nPierce,p.z);
					}
				}
				else
				{					
					//获取X夹角 Y夹角
					float tana = (p.y - _createParticle.GetTransform().position.y)/(p.x -_createParticle.GetTransform().position.x);
					float newx = 0;
					float newy = 0;
					
					// With tana = dy/dx, a = sqrt(n² / (tana² + 1)) is the x-offset of a point n
					// units past the aim point along the aim line. Example: n = 10, tana = 0.75 gives
					// a = 8 and y-offset 6. _nPierce is an int, so n*n is integer math and can
					// overflow for very large values.
					float a = (float)Math.Sqrt(((_nPierce*_nPierce)/(tana*tana+1)));
					// Which side of the launch point the aim point lies on picks the sign of a, so
					// the endpoint moves further from the shooter and never back toward it.
					if(p.x > _createParticle.GetTransform().position.x)
					{
						newx = p.x + a;
						newy = tana * (newx - _createParticle.GetTransform().position.x) + _createParticle.GetTransform().position.y;
						_target = new Vector3(newx,newy,p.z);
					}
					else
					{
						newx = p.x - a;
						newy = tana * (newx - _createParticle.GetTransform().position.x) + _createParticle.GetTransform().position.y;
						_target = new Vector3(newx,newy,p.z);
					}

				}
				_StartV3 = _createParticle.GetTransform().position;
			}
			else
			{
				// Without pierce mode the endpoint is the aim point itself.
				_target = _targetUnit.transform.position + Vector3.Scale(new Vector3(_battleUnit._orientation, 1, 1),
					new Vector3(_effectData.nParam[1], _effectData.nParam[5] == 0 ? _effectData.nParam[2] : _targetUnit._unitRender._objUnitSkeletonAnimationPos.y + _effectData.nParam[2], _effectData.nParam[3]));
			}
			// With nParam[6] = 1 the particle is turned about z so its x-axis points from _pos to
			// _target; its x and y Euler angles are kept.
			if (_effectData.nParam[6] == 1 && _createParticle.GetTransform() != null)
			{
				Vector3 angle = _createParticle.GetTransform().localEulerAngles;
				_createParticle.GetTransform().localRotation = Quaternion.Euler(angle.x, angle.y, GetWRotation(_pos, _target));
			}
		}
		else if (_battleUnit != null && _battleUnit._attackTarget && _createParticle != null)
		{
			// Same aiming as the branch above, but both the aim point and the skeleton height come
			// from the attacker's _attackTarget.
			if (_bIsPireceMode)
			{
				Vector3 p =  _battleUnit._attackTarget.transform.position + Vector3.Scale(new Vector3(_battleUnit._orientation, 1, 1),
					new Vector3(_effectData.nParam[1], _effectData.nParam[5] == 0 ? _effectData.nParam[2] : _battleUnit._attackTarget._unitRender._objUnitSkeletonAnimationPos.y + _effectData.nParam[2], _effectData.nParam[3]));
				//计算x,y的夹角
				if((p.x -_createParticle.GetTransform().position.x) == 0)
				{	
					if(p.y > _createParticle.GetTransform().position.y)
					{
						_target = new Vector3(p.x,p.y + _nPierce,p.z);
					}
					else
					{
						_target = new Vector3(p.x,p.y - _nPierce,p.z);
					}
				}
				else
				{					
					//获取X夹角 Y夹角
					float tana = (p.y - _createParticle.GetTransform().position.y)/(p.x -_createParticle.GetTransform().position.x);
					float newx = 0;
					float newy = 0;
					
					float a = (float)Math.Sqrt(((_nPierce*_nPierce)/(tana*tana+1)));
					if(p.x > _createParticle.GetTransform().position.x)
					{
						newx = p.x + a;
						newy = tana * (newx - _createParticle.GetTransform().position.x) + _createParticle.GetTransform().position.y;
						_target = new Vector3(newx,newy,p.z);
					}
					else
					{
						newx = p.x - a;
						newy = tana * (newx - _createParticle.GetTransform().position.x) + _createParticle.GetTransform().position.y;
						_target = new Vector3(newx,newy,p.z);
					}
					
				}
				_StartV3 = _createParticle.GetTransform().position;
			}
			else
			{
				_target = _battleUnit._attackTarget.transform.position + Vector3.Scale(new Vector3(_battleUnit._orientation, 1, 1),
					new Vector3(_effectData.nParam[1], _effectData.nParam[5] == 0 ? _effectData.nParam[2] : _battleUnit._attackTarget._unitRender._objUnitSkeletonAnimationPos.y + _effectData.nParam[2], _effectData.nParam[3]));
			}
			if (_effectData.nParam[6] == 1 && _createParticle.GetTransform() != null)
			{
				Vector3 angle = _createParticle.GetTransform().localEulerAngles;
				_createParticle.GetTransform().localRotation = Quaternion.Euler(angle.x, angle.y, GetWRotation(_pos, _target));
			}
		}
		
	}
	
	/// <summary>
	/// Each call rebuilds _target from the target's current position, then places the particle on
	/// an eased path from _pos. The call that reaches the end sets _moveEnd, and the next call
	/// destroys this component.
	/// </summary>
	protected override void OnUpdate(float time)
	{
		// The flag is checked first, so the call that finishes the move still places the particle,
		// and destruction waits for the following call.
		if (_moveEnd)
		{
			GameObject.Destroy(this);
			return;
		}
		// With no target unit the move ends; the particle keeps its last placed position.
		if (_targetUnit == null)
		{
			_moveEnd = true;
			return;
		}
		if (_bGetAllTarget && _targetUnit != null)
		{
			if (_bIsPireceMode)
			{
				Vector3 p = _targetUnit.transform.position + Vector3.Scale(new Vector3(_battleUnit._orientation,1,1),
					new Vector3(_effectData.nParam[1], _effectData.nParam[5] == 0 ? _effectData.nParam[2] : _targetUnit._unitRender._objUnitSkeletonAnimationPos.y + _effectData.nParam[2], _effectData.nParam[3]));
				//计算x,y的夹角
				if((p.x - _StartV3.x) == 0)
				{	
					if(p.y > _StartV3.y)
					{
						_target = new Vector3(p.x,p.y + _nPierce,p.z);
					}
					else
					{
						_target = new Vector3(p.x,p.y - _nPierce,p.z);
					}
				}
				else
				{					
					//获取X夹角 Y夹角
					float tana = (p.y - _StartV3.y)/(p.x - _StartV3.x);
					float newx = 0;
					float newy = 0;
					
					float a = (float)Math.Sqrt(((_nPierce*_nPierce)/(tana*tana+1)));
					if(p.x > _StartV3.x)
					{
						newx = p.x + a;
						newy = tana * (newx - _StartV3.x) + _StartV3.y;
						_target = new Vector3(newx,newy,p.z);
					}
					else
					{
						newx = p.x - a;
						newy = tana * (newx - _StartV3.x) + _StartV3.y;
						_target = new Vector3(newx,newy,p.z);
					}
					
				}
			}
			else
			{
				// Non-pierce endpoint, recomputed each call so it follows the target as it moves.
				_target = _targetUnit.transform.position + Vector3.Scale(new Vector3(_battleUnit._orientation, 1, 1),
					new Vector3(_effectData.nParam[1], _effectData.nParam[5] == 0 ? _effectData.nParam[2] : _targetUnit._unitRender._objUnitSkeletonAnimationPos.y + _effectData.nParam[2], _effectData.nParam[3]));
			}
			if (_effectData.nParam[6] == 1 && _createParticle.GetTransform() != null)
			{
				Vector3 angle = _createParticle.GetTransform().localEulerAngles;
				_createParticle.GetTransform().localRotation = Quaternion.Euler(angle.x, angle.y, GetWRotation(_pos, _target));
			}
		}
		else if (_battleUnit != null && _battleUnit._attackTarget)
		{
			if (_bIsPireceMode)
			{
				Vector3 p =  _targetUnit.transform.position + Vector3.Scale(new Vector3(_battleUnit._orientation, 1, 1),
					new Vector3(_effectData.nParam[1], _effectData.nParam[5] == 0 ? _effectData.nParam[2] : _battleUnit._attackTarget._unitRender._objUnitSkeletonAnimationPos.y + _effectData.nParam[2], _effectData.nParam[3]));
				//计算x,y的夹角
				if((p.x - _StartV3.x ) == 0)
				{	
					if(p.y > _StartV3.y)
					{
						_target = new Vector3(p.x,p.y + _nPierce,p.z);
					}
					else
					{
						_target = new Vector3(p.x,p.y - _nPierce,p.z);
					}
				}
				else
				{					
					//获取X夹角 Y夹角
					float tana = (p.y - _StartV3.y)/(p.x - _StartV3.x);
					float newx = 0;
					float newy = 0;
					
					float a = (float)Math.Sqrt(((_nPierce*_nPierce)/(tana*tana+1)));
					if(p.x > _StartV3.x)
					{
						newx = p.x + a;
						newy = tana * (newx - _StartV3.x) + _StartV3.y;
						_target = new Vector3(newx,newy,p.z);
					}
					else
					{
						newx = p.x - a;
						newy = tana * (newx - _StartV3.x) + _StartV3.y;
						_target = new Vector3(newx,newy,p.z);
					}

				}
			}
			else
			{
				_target = _targetUnit.transform.position + Vector3.Scale(new Vector3(_battleUnit._orientation, 1, 1),
					new Vector3(_effectData.nParam[1], _effectData.nParam[5] == 0 ? _effectData.nParam[2] : _battleUnit._attackTarget._unitRender._objUnitSkeletonAnimationPos.y + _effectData.nParam[2], _effectData.nParam[3]));
			}
			if (_effectData.nParam[6] == 1 && _createParticle.GetTransform() != null)
			{
				Vector3 angle = _createParticle.GetTransform().localEulerAngles;
				_createParticle.GetTransform().localRotation = Quaternion.Euler(angle.x, angle.y, GetWRotation(_pos, _target));
			}
		}
		else
		{
			// No usable target source: the particle is still placed this call, using the last
			// _target, and then the move ends.
			_moveEnd = true;
		}
		// nParam[4] is an easing exponent in hundredths; zero or negative values fall back to 1,
		// which gives linear motion.
		float power = _effectData.nParam[4] / 100f;
		if (power <= 0)
		{
			power = 1;
		}
		if (_createParticle.GetTransform() == null)
		{
		}
		else if (time *10000f < _effectData.nParam[0])
		{
			// nParam[0] is the travel time in ten-thousandths of the time argument. Example:
			// nParam[0] = 5000 and nParam[4] = 200 give power 2; at time 0.25 the fraction is
			// 2500/5000 = 0.5, squared to 0.25, so the particle has covered a quarter of the path
			// and speeds up later.
			_createParticle.GetTransform().position = Vector3.Lerp(_pos, _target, Mathf.Pow(time * 10000f/ _effectData.nParam[0], power));
		}
		else
		{
			_createParticle.GetTransform().position = _target;
		}
		// The same scaled-time test ends the move, so with non-negative time an nParam[0] of zero
		// or less puts the particle at _target and finishes on the first call.
		if (time * 10000f >= _effectData.nParam[0])
		{
			_moveEnd = true;
		}
	}
	
	/// <summary>
	/// Recomputes _target from _targetUnit and then applies either the rotation or the fallback. It
	/// has no effect on pierce mode or on _StartV3.
	/// </summary>
	protected override void SetTarget()
	{
		if (_battleUnit._attackTarget !=  null && _targetUnit != null)
		{
			_target = _targetUnit.transform.position + Vector3.Scale(new Vector3(_battleUnit._orientation, 1, 1),
			                     new Vector3(_effectData.nParam[1], _effectData.nParam[5] == 0 ? _effectData.nParam[2] : _battleUnit._attackTarget._unitRender._objUnitSkeletonAnimationPos.y + _effectData.nParam[2], _effectData.nParam[3]));
		}
		else if (_targetUnit != null)
		{
			// Without an attack target the skeleton height is never added, even when nParam[5] is
			// set.
			_target = _targetUnit.transform.position + Vector3.Scale(new Vector3(_battleUnit._orientation, 1, 1),
			                     new Vector3(_effectData.nParam[1], _effectData.nParam[2], _effectData.nParam[3]));
		}
		if (_effectData.nParam[6] == 1 && _createParticle.GetTransform() != null)
		{
			Vector3 angle = _createParticle.GetTransform().localEulerAngles;
			_createParticle.GetTransform().localRotation = Quaternion.Euler(angle.x, angle.y, GetWRotation(_pos, _target));
		}
		else
		{
			// This branch runs whenever nParam[6] is not 1 or the particle has no transform; the
			// rotate branch never reaches the _isSet handling.
			if (!_isSet)
			{
				_createParticle.Interrupt();
			}
			else
			{
				// Absolute target from _targetPos with raw offsets; here the x offset is not
				// mirrored by orientation.
				_target = new Vector3(_targetPos.x + _effectData.nParam[1], _targetPos.y + _effectData.nParam[2], _targetPos.z + _effectData.nParam[3]);
			}
		}
	}
	
	
	/// <summary>
	/// Returns the angle of the vector from myPlace to target in degrees, from Atan2. Example:
	/// delta (1,1) gives 45, delta (-1,0) gives 180 and delta (0,-1) gives -90.
	/// </summary>
	float GetWRotation(Vector3 myPlace, Vector3 target)
	{
		float delx = target.x - myPlace.x;
		float dely = target.y - myPlace.y;
		double an = Math.Atan2(dely, delx);
		
		return (float)(an/Math.PI*180);
	}
}

/// <summary>
///波及到所有目标的通用粒子特效。　新接口
/// </summary>
public class EffectPointAllTargetParticle : Effect
{
	/// <summary>
	/// Spawned copy for the first target; GetTransform exposes it and OnDestroy removes it.
	/// </summary>
	protected GameObject _go;
	protected ParticleSystem[] _particleSystems;
	protected ParticleEmitter[] _particleEmitters;
	protected List<Material> _materials;
	/// <summary>
	/// Copies made for the second and later targets, kept so OnDestroy can remove them too.
	/// </summary>
	List<GameObject> _extraGos = new List<GameObject>();
	bool isStart = false;
	
	
	public override Transform GetTransform()
	{
		return _go == null ? null : _go.transform;
	}
	
	public override ParticleSystem[] GetParticleSystems()
	{
		return _particleSystems;
	}
	
	public override ParticleEmitter[] GetParticleEmitters()
	{
		return _particleEmitters;
	}
	
	/// <summary>
	/// Builds the list from the renderers' shared materials on the first call and returns the same
	/// list afterwards.
	/// </summary>
	public override List<Material> GetMaterials()
	{
		if (_materials == null)
		{
			_materials = new List<Material>();
			foreach (ParticleSystem ps in _particleSystems)
			{
				_materials.AddRange(ps.GetComponent<ParticleSystemRenderer>().sharedMaterials);
			}
			foreach (ParticleEmitter pe in _particleEmitters)
			{
				_materials.AddRange(pe.GetComponent<ParticleRenderer>().sharedMaterials);
			}
		}
		return _materials;
	}
	
	/// <summary>
	/// In these particle classes nParam[0] is a mirror flag, not a duration: a positive value flips
	/// the effect for a caster facing left.
	/// </summary>
	public override bool IsMirror()
	{
		return _effectData.nParam[0] > 0;
	}
	
	protected override void OnStart()
	{
		// A second OnStart call does nothing once placement has happened, so no extra copies are
		// spawned.
		if (isStart == true)
		{
			return;
		}
		_go = GData.dataLoadManager.LoadObject(_effectData.pParam);
		// A clone of the loaded asset is placed and played; the loaded object itself is not
		// changed.
		_go = (GameObject)GameObject.Instantiate(_go);
		if (_go == null)
		{
			GameObject.Destroy(this);
			return;
		}
		// A 180-degree turn about y mirrors the prefab horizontally for a caster with negative
		// orientation.
		if (IsMirror() && _battleUnit._orientation < 0)
		{
			_go.transform.localRotation = Quaternion.Euler(0, 180, 0);
		}
		NGUITools.SetLayer(_go, LayerMask.NameToLayer("Main"));
		_go.SetActive(true);
		_particleSystems = _go.GetComponentsInChildren<ParticleSystem>();
		_particleEmitters = _go.GetComponentsInChildren<ParticleEmitter>();
		RenderQueueController.AddRenderQueueController(_go);
		if (_go == null)
		{
			GameObject.Destroy(this);
			return;
		}
		
		// The first target uses the spawned object; each further target gets its own copy, which
		// is placed and has its particles started on its own pass.
		List<BattleUnit> targetList = _battleUnit.GetAttackTarget();
		bool bFirst = true;
		
		foreach (BattleUnit _target in targetList)
		{
			GameObject go = _go;
			if (!bFirst)
			{
				go = (GameObject)GameObject.Instantiate(_go);
				RenderQueueController.AddRenderQueueController(go);
				_extraGos.Add(go);
				// The arrays grow with each copy, so GetParticleSystems and GetParticleEmitters
				// cover every target's copy.
				_particleSystems = _particleSystems.Concat(go.GetComponentsInChildren<ParticleSystem>()).ToArray();
				_particleEmitters = _particleEmitters.Concat(go.GetComponentsInChildren<ParticleEmitter>()).ToArray();
			}
			bFirst = false;
			if (_effectData.nParam[6] == 1)
			{
				// nParam[6] = 1 parents the copy to the target so it follows that unit; the
				// offsets are local, with x mirrored by the target's own orientation.
				go.transform.parent = _target.transform;
				if (_effectData.nParam[5] == 0)
				{//先括友x，y，z，用模型
					go.transform.localPosition = new Vector3 (_target._orientation*_effectData.nParam[1], _effectData.nParam[2], _effectData.nParam[3]);
				}
				else
				{
					go.transform.localPosition = new Vector3 (_target._orientation*_effectData.nParam[1], _target._unitRender._objUnitSkeletonAnimationPos.y + _effectData.nParam[2], _effectData.nParam[3]);
				}
			}
			else
			{
				// Otherwise the copy sits in the shared effect area at the target's position, with
				// x mirrored by the attacker's orientation rather than the target's.
				go.transform.parent = _battleMain._effectArea.transform;
				if (_effectData.nParam[5] == 0)
				{//先括友x，y，z，用模型
					go.transform.localPosition = new Vector3(_battleUnit._orientation * _effectData.nParam[1] + _target.transform.position.x, _target.transform.position.y + _effectData.nParam[2],
						                                          _target.transform.localPosition.z + _effectData.nParam[3]);
				}
				else
				{
					go.transform.localPosition = new Vector3(_battleUnit._orientation * _effectData.nParam[1] + _target.transform.position.x,
					                                     _target._unitRender._objUnitSkeletonAnimationPos.y + _target.transform.position.y + _effectData.nParam[2],
						                                          _target.transform.localPosition.z + _effectData.nParam[3]);
				}
			} 
			isStart = true;

			// Simulate(0, true, true) restarts each system and its children from time zero before
			// emission is enabled and Play is called.
			foreach (ParticleSystem ps in go.GetComponentsInChildren<ParticleSystem>())
			{
				ps.Simulate(0, true, true);
				ParticleSystem.EmissionModule em = ps.emission;
				em.enabled = true;
				ps.Play();
			}
		}
	}
	
	protected override void OnUpdate(float time)
	{
		// A lost spawned object ends the component; a set _endShow starts the ending sequence,
		// which the _interrupted guard in Interrupt keeps from restarting.
		if (_go == null)
		{
			GameObject.Destroy(this);
		}
		if (_endShow)
		{
			Interrupt();
		}
	}
	
	/// <summary>
	/// Like EffectThrowParticle, the flag starts the ShowEndEffect coroutine only once while
	/// _endShow stays set.
	/// </summary>
	public override void Interrupt()
	{
		if (_interrupted)
			return;
		_interrupted = true;
		StartCoroutine(ShowEndEffect(BackAction));
	}
	
	/// <summary>
	/// The spawned objects are not children of this component, so they have to be destroyed
	/// explicitly here or they would stay in the scene.
	/// </summary>
	void OnDestroy()
	{
		if (_go != null)
		{
			GameObject.Destroy(_go);
		}
		foreach (GameObject extra in _extraGos)
		{
			if (extra != null)
			{
				GameObject.Destroy(extra);
			}
		}
	}
	
	/// <summary>
	/// Callback handed to ShowEndEffect; destroying this component then runs OnDestroy, which
	/// removes the spawned objects.
	/// </summary>
	void BackAction()
	{
		GameObject.Destroy(this);
	}
}


/// <summary>
/// 以自身为中心的通用粒子特效。（比如自身冲击波：：触手魂免疫技能）
/// </summary>
public class EffectPointParticle : Effect
{
	protected GameObject _go;
	protected ParticleSystem[] _particleSystems;
	protected ParticleEmitter[] _particleEmitters;
	protected List<Material> _materials;

	bool isStart = false;

	public override Transform GetTransform()
	{
		return _go == null ? null : _go.transform;
	}
	
	public override ParticleSystem[] GetParticleSystems()
	{
		return _particleSystems;
	}
	
	public override ParticleEmitter[] GetParticleEmitters()
	{
		return _particleEmitters;
	}
	
	public override List<Material> GetMaterials()
	{
		if (_materials == null)
		{
			_materials = new List<Material>();
			foreach (ParticleSystem ps in _particleSystems)
			{
				_materials.AddRange(ps.GetComponent<ParticleSystemRenderer>().sharedMaterials);
			}
			foreach (ParticleEmitter pe in _particleEmitters)
			{
				_materials.AddRange(pe.GetComponent<ParticleRenderer>().sharedMaterials);
			}
		}
		return _materials;
	}

	public override bool IsMirror()
	{
		return _effectData.nParam[0] > 0;
	}

	protected override void OnStart()
	{
		if (isStart == true)
		{
			return;
		}
		_go = GData.dataLoadManager.LoadObject(_effectData.pParam);
		_go = (GameObject)GameObject.Instantiate(_go);
		if (_go == null)
		{
			GameObject.Destroy(this);
			return;
		}
		if (IsMirror() && _battleUnit._orientation < 0)
		{
			_go.transform.localRotation = Quaternion.Euler(0, 180, 0);
		}
		NGUITools.SetLayer(_go, LayerMask.NameToLayer("Main"));
		_go.SetActive(true);
		_particleSystems = _go.GetComponentsInChildren<ParticleSystem>();
		_particleEmitters = _go.GetComponentsInChildren<ParticleEmitter>();
		RenderQueueController.AddRenderQueueController(_go);
		// The component is dropped if _targetUnit is no longer in the battle's unit list; _go,
		// already spawned, is then removed by OnDestroy.
		if (_go == null || !BattleMain._instance._allUnitList.Contains(_targetUnit))
		{
			GameObject.Destroy(this);
			return;
		}

		// nParam[6] = 0 places the effect in the shared effect area at the caster's
		// _effectTargetPos, with x mirrored by the caster's orientation.
		if (_effectData.nParam[6] == 0)
		{
			_go.transform.parent = _battleMain._effectArea.transform;
			if (_effectData.nParam[5] == 0)
			{
				_go.transform.localPosition = new Vector3(_battleUnit._orientation * _effectData.nParam[1] + _battleUnit._effectTargetPos.x, _battleUnit._effectTargetPos.y + _effectData.nParam[2],_battleUnit._effectTargetPos.z + _effectData.nParam[3]);


			}
			else if (_battleUnit._attackTarget != null && _battleMain._allUnitList.Contains(_battleUnit._attackTarget))
			{
				// Adds the skeleton height only while the attack target is still in the battle;
				// otherwise the branch below places the effect at the same point without it.
				_go.transform.localPosition = new Vector3(_battleUnit._orientation * _effectData.nParam[1] + _battleUnit._effectTargetPos.x, _battleUnit._attackTarget._unitRender._objUnitSkeletonAnimationPos.y + _battleUnit._effectTargetPos.y + _effectData.nParam[2],_battleUnit._effectTargetPos.z + _effectData.nParam[3]);


			}
			else
			{
				_go.transform.localPosition = new Vector3(_battleUnit._orientation * _effectData.nParam[1] + _battleUnit._effectTargetPos.x, _battleUnit._effectTargetPos.y + _effectData.nParam[2],_battleUnit._effectTargetPos.z + _effectData.nParam[3]);
			}
		}
		else
		{
			// Otherwise the effect is parented to _targetUnit and follows it; if that unit has
			// left the battle it stays where it was spawned.
			if (_targetUnit != null && BattleMain._instance._allUnitList.Contains(_targetUnit))
			{
				_go.transform.parent = _targetUnit.transform;
				if (_effectData.nParam[5] == 0)
				{
					_go.transform.localPosition = new Vector3(_targetUnit._orientation * _effectData.nParam[1],   _effectData.nParam[2]
					                                     , _effectData.nParam[3]);
				}
				else
				{
					// The x offset follows _targetUnit's orientation, and the y offset uses the
					// skeleton height of _targetUnit.
					_go.transform.localPosition = new Vector3(_targetUnit._orientation * _effectData.nParam[1],  _targetUnit._unitRender._objUnitSkeletonAnimationPos.y + _effectData.nParam[2],
					                                          _effectData.nParam[3]);
				}
			}
		}
		isStart = true;

		// Only the systems of the single spawned object are restarted and played.
		foreach (ParticleSystem ps in _particleSystems)
		{
			ps.Simulate(0, true, true);
			ParticleSystem.EmissionModule em = ps.emission;
			em.enabled = true;
			ps.Play();
		}
	}
	
	protected override void OnUpdate(float time)
	{
		if (_go == null)
		{
			GameObject.Destroy(this);
		}
		if (_endShow)
		{
			Interrupt();
		}
	}
	
	public override void Interrupt()
	{
		if (_interrupted)
			return;
		_interrupted = true;
		StartCoroutine(ShowEndEffect(BackAction));
	}
	
	/// <summary>
	/// _go is not a child of this component, so it has to be destroyed here or it would stay in the
	/// scene.
	/// </summary>
	void OnDestroy()
	{
		if (_go != null)
		{
			GameObject.Destroy(_go);
		}
	}
	
	void BackAction()
	{
		GameObject.Destroy(this);
	}
}
/// <summary>
/// 播放音乐
/// </summary>
public class EffectSound : Effect
{
	/// <summary>
	/// When set, OnStart looks for a crit-specific clip first.
	/// </summary>
	public bool _isCrit;
	protected override void OnStart()
	{
		AudioClip clip = null;
		if (_isCrit)
		{
			// The crit clip's name is pParam with "_" appended; if it does not load, the normal
			// clip is used instead.
			clip = GData.dataLoadManager.LoadAudioClip(_effectData.pParam + "_");
			if (clip == null)
			{
				clip = GData.dataLoadManager.LoadAudioClip(_effectData.pParam);
			}
		}
		else
		{
			clip = GData.dataLoadManager.LoadAudioClip(_effectData.pParam);
		}
		if (clip != null)
		{
			GData.PlaySound(clip, 1f, 1f);
		}
		// The component is removed as soon as playback has been requested; the clip is played
		// through GData.PlaySound, not by this component.
		GameObject.Destroy(this);
    }
}


/// <summary>
/// 自己头顶／中心发射粒子（不移动）
/// </summary>
public class EffectThrowParticle : Effect
{
	protected GameObject _go;
	protected ParticleSystem[] _particleSystems;
	protected ParticleEmitter[] _particleEmitters;
	protected List<Material> _materials;

	/// <summary>
	/// This class keeps its own interrupted flag, so Interrupt starts ShowEndEffect only once.
	/// </summary>
	protected bool interrupted;


	public override Transform GetTransform()
	{
		return _go == null ? null : _go.transform;
	}
	
	public override ParticleSystem[] GetParticleSystems()
	{
		return _particleSystems;
	}
	
	public override ParticleEmitter[] GetParticleEmitters()
	{
		return _particleEmitters;
	}
	
	public override List<Material> GetMaterials()
	{
		if (_materials == null)
		{
			_materials = new List<Material>();
			foreach (ParticleSystem ps in _particleSystems)
			{
				_materials.AddRange(ps.GetComponent<ParticleSystemRenderer>().sharedMaterials);
			}
			foreach (ParticleEmitter pe in _particleEmitters)
			{
				_materials.AddRange(pe.GetComponent<ParticleRenderer>().sharedMaterials);
			}
		}
		return _materials;
	}
	
	public override bool IsMirror()
	{
		return _effectData.nParam[0] > 0;
	}
	
	protected override void OnStart()
	{
		_go = GData.dataLoadManager.LoadObject(_effectData.pParam);
		_go = (GameObject)GameObject.Instantiate(_go);
		if (_go == null)
		{
			GameObject.Destroy(this);
			return;
		}
		if (IsMirror() && _battleUnit._orientation < 0)
		{
			_go.transform.localRotation = Quaternion.Euler(0, 180, 0);
		}
		NGUITools.SetLayer(_go, LayerMask.NameToLayer("Main"));
		_go.SetActive(true);
		_particleSystems = _go.GetComponentsInChildren<ParticleSystem>();
		_particleEmitters = _go.GetComponentsInChildren<ParticleEmitter>();
		RenderQueueController.AddRenderQueueController(_go);
		
		// Caster world coordinates are used as local coordinates under the effect area, so the two
		// line up only when that area has no offset.
		_go.transform.parent = _battleMain._effectArea.transform;
		
		bool useUnitPos = false;
		// The skeleton height is used only when nParam has at least seven entries and nParam[5] is
		// 1; shorter arrays never read slot 5.
		if (_effectData.nParam.Length >= 7)
		{
			useUnitPos = (_effectData.nParam[5] == 1);
		}
		if (useUnitPos)
		{
			// The sign of the orientation picks add or subtract for the x offset, and zero counts
			// as facing left. Example: orientation -1 and nParam[1] = 50 put the effect 50 units
			// left of the caster.
			if (_battleUnit._orientation > 0)
			{
				_go.transform.localPosition = new Vector3(_battleUnit.transform.position.x + _effectData.nParam[1],
				                                     _battleUnit._unitRender._objUnitSkeletonAnimationPos.y + _battleUnit.transform.position.y + _effectData.nParam[2],
				                                          _battleUnit.transform.position.z + _effectData.nParam[3]);
			}
			else
			{
				_go.transform.localPosition = new Vector3(_battleUnit.transform.position.x - _effectData.nParam[1],
				                                          _battleUnit._unitRender._objUnitSkeletonAnimationPos.y + _battleUnit.transform.position.y + _effectData.nParam[2],
				                                          _battleUnit.transform.position.z + _effectData.nParam[3]);
			}
		}
		else
		{
			if (_battleUnit._orientation > 0)
			{
				_go.transform.localPosition = new Vector3(_battleUnit.transform.position.x + _effectData.nParam[1],
				                                          _battleUnit.transform.position.y + _effectData.nParam[2],
				                                          _battleUnit.transform.position.z + _effectData.nParam[3]);
			}
			else
			{
				_go.transform.localPosition = new Vector3(_battleUnit.transform.position.x - _effectData.nParam[1],
				                                          _battleUnit.transform.position.y + _effectData.nParam[2],
				                                          _battleUnit.transform.position.z + _effectData.nParam[3]);
			}
		}
		// Each system is restarted from time zero, then emission is enabled and playback starts.
		foreach (ParticleSystem ps in _particleSystems)
		{
			ps.Simulate(0, true, true);
			ParticleSystem.EmissionModule em = ps.emission;
			em.enabled = true;
			ps.Play();
		}
	}
	
	protected override void OnUpdate(float time)
	{
		if (_go == null)
		{
			GameObject.Destroy(this);
		}
		if (_endShow)
		{
			Interrupt();
		}
	}
	
	public override void Interrupt()
	{
		if (interrupted)
		{
			return;
		}
		interrupted = true;
		StartCoroutine(ShowEndEffect(BackAction));
	}
	
	void OnDestroy()
	{
		if (_go != null)
		{
			GameObject.Destroy(_go);
		}
	}
	
	void BackAction()
	{
		GameObject.Destroy(this);
	}
}
