/*
 * Spawns a particle prefab at the attacker for a thrown effect and can tilt it toward the flying
 * object's target. OnStart loads, mirrors and optionally rotates the object, then places it in the
 * battle effect area at the attacker's position plus nParam offsets and plays its particles.
 * OnUpdate hands a set _endShow to Interrupt, which starts the end-effect coroutine once. That
 * coroutine's callback destroys this component, and OnDestroy then removes the spawned object.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class VirtualEffectThrowParticle : VirtualEffect
{
	protected GameObject _go;
	protected ParticleSystem[] _particleSystems;
	protected ParticleEmitter[] _particleEmitters;
	
	protected List<Material> _materials;
	
	/// <summary>
	/// Set by the first Interrupt call so that later calls from OnUpdate do not start another
	/// coroutine.
	/// </summary>
	protected bool interrupted = false;
	
	public VirtualEffectThrowParticle()
	{
	}
	
	public override Transform GetTransform ()
	{
		return _go == null ? null : _go.transform;
	}
	
	public override ParticleSystem[] GetParticleSystems ()
	{
		return _particleSystems;
	}
	
	public override ParticleEmitter[] GetParticleEmitters ()
	{
		return _particleEmitters;
	}

	public override List<Material> GetMaterials ()
	{
		// Lazily collected from shared renderer materials of all particle systems, then all
		// emitters, and cached.
		if (_materials == null) {
			_materials = new List<Material>();
			
			foreach (ParticleSystem ps in _particleSystems) {
				_materials.AddRange(ps.GetComponent<ParticleSystemRenderer>().sharedMaterials);
			}
			foreach (ParticleEmitter emitter in _particleEmitters) {
				_materials.AddRange(emitter.GetComponent<ParticleRenderer>().sharedMaterials);
			}
		}
		return _materials;
	}
	
	public override bool IsMirror ()
	{
		return _effectData.nParam[0]>0;
	}
	
	protected override void OnStart ()
	{
		_go = GData.dataLoadManager.LoadObject(_effectData.pParam);
		_go = (GameObject)GameObject.Instantiate(_go);
		
		if (_go == null) {
			Destroy(this);
			return;
		}
		
		if(IsMirror() && m_battleSD._orientation < 0)
		{
			_go.transform.localRotation = Quaternion.Euler (0,180,0);
		}
		
		NGUITools.SetLayer(_go, LayerMask.NameToLayer("Main"));
		_go.SetActive( true );
		_particleSystems = _go.GetComponentsInChildren<ParticleSystem>();
		_particleEmitters = _go.GetComponentsInChildren<ParticleEmitter>();
		RenderQueueController.AddRenderQueueController(_go);
		
		// nParam[6] equal to 1 sets the Z rotation to the angle toward the flying object's target,
		// keeping the X and Y angles.
		if(_effectData.nParam[6] == 1)
		{
			Vector3 v = _go.transform.localEulerAngles;
			float w = SetWRotation();
			_go.transform.localEulerAngles = new Vector3(v.x, v.y, w );
		}
		_go.transform.parent = m_EffectEditorArea.m_BattleEffectArea;
		if(_effectData.nParam[5]==0)
		{
			// Positions are relative to the attacker, not the target. X is the attacker's
			// orientation times nParam[1] plus its world x.
			_go.transform.localPosition = new Vector3(m_battleSD._orientation*_effectData.nParam[1]+m_battleSD.transform.position.x,m_battleSD.transform.position.y+_effectData.nParam[2],m_battleSD.transform.position.z+_effectData.nParam[3]);
		}
		else if(m_battleSD._attackTarget!=null && m_EffectEditorArea.m_ShowUnitS.Contains(m_battleSD._attackTarget))
		{
			// Used only when nParam[5] is nonzero and the attack target exists and is shown. In
			// that case y also adds the attacker's animation y.
			_go.transform.localPosition = new Vector3(m_battleSD._orientation*_effectData.nParam[1]+m_battleSD.transform.position.x,m_battleSD.GetAnimPos().y+m_battleSD.transform.position.y+_effectData.nParam[2],m_battleSD.transform.position.z+_effectData.nParam[3]);
		}
		else
		{
			_go.transform.localPosition = new Vector3(m_battleSD._orientation*_effectData.nParam[1]+m_battleSD.transform.position.x,m_battleSD.transform.position.y+_effectData.nParam[2],m_battleSD.transform.position.z+_effectData.nParam[3]);
		}

		foreach (ParticleSystem ps in _particleSystems) {
			// Restarts each system and its children at time zero, then enables emission and plays
			// it.
			ps.Simulate(0, true, true);
			ParticleSystem.EmissionModule emissionModule = ps.emission;
			emissionModule.enabled = true;
			ps.Play();
		}
	}
	
	protected override void OnUpdate (float time)
	{
		if(_go == null)
		{
			Destroy(this);
		}
		if(_endShow)
		{
			Interrupt ();
		}
	}
	
	public override void Interrupt ()
	{
		if(interrupted)
		{
			return;
		}
		interrupted = true;
		StartCoroutine(ShowEndEffect(BackAction));
	}
	
	private float SetWRotation()
	{
		// Measures from this component's own transform, and returns 0 when no flying object is
		// set.
		if(_flyObj!=null)
			return GetWRotation(transform.position, _flyObj.tarPos);
		else
			return 0;
	}
	
	private float GetWRotation(Vector3 myPlace, Vector3 target )
	{
		// Gives the direction angle in degrees, from -180 to 180. For example, a target at +1 x
		// and +1 y gives atan2(1, 1) = 45 degrees.
		float x = target.x - myPlace.x;
		float y = target.y - myPlace.y;
		double ang = System.Math.Atan2(y, x);
	    return (float)(ang / System.Math.PI * 180f);
	}
	
	void OnDestroy()
	{
		// Removes the spawned instance along with this component.
		if(_go != null)
		{
			Destroy (_go);
		}
		
	}
	
	private void BackAction()
	{
		Destroy (this);
	}
}
