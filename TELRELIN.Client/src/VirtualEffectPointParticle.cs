/*
 * Spawns a particle prefab named by the effect data either on the attack target or at the battle's
 * effect target position, and plays it. OnStart loads, mirrors, collects and positions the object,
 * then restarts its particle systems. OnUpdate forwards a set _endShow to Interrupt, which runs
 * the end-effect coroutine once and then destroys this component. OnDestroy removes the spawned
 * object.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class VirtualEffectPointParticle : VirtualEffect
{
	protected GameObject _go;
	protected ParticleSystem[] _particleSystems;
	protected ParticleEmitter[] _particleEmitters;
	
	/// <summary>
	/// Guards OnStart so the prefab is loaded and placed only once.
	/// </summary>
	private bool isStart = false;
	
	protected List<Material> _materials;
	
	public VirtualEffectPointParticle ()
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
		// Filled lazily from the shared materials of the particle renderers and then the emitter
		// renderers. The cached list is returned on later calls.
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
		if(isStart)
		{
			return;
		}
		
		_go = GData.dataLoadManager.LoadObject(_effectData.pParam);
		_go = (GameObject)GameObject.Instantiate(_go);
		
		if (_go == null) {
			Destroy(this);
			return;
		}
		
		// Mirroring needs both nParam[0] above zero and a negative attacker orientation, and it
		// turns the object 180 degrees about Y.
		if(IsMirror() && m_battleSD._orientation < 0)
		{
			_go.transform.localRotation = Quaternion.Euler (0,180,0);
		}
		
		NGUITools.SetLayer(_go, LayerMask.NameToLayer("Main"));
		_go.SetActive( true );
		_particleSystems = _go.GetComponentsInChildren<ParticleSystem>();
		_particleEmitters = _go.GetComponentsInChildren<ParticleEmitter>();
		RenderQueueController.AddRenderQueueController(_go);

		if (_go == null) {
			Destroy(this);
			return;
		}

		// nParam[6] equal to 1 attaches the effect to the target. The x offset is scaled by the
		// target's orientation, and a nonzero nParam[5] adds the target's animation y.
		if(_effectData.nParam[6] == 1)
		{
			// attach
			_go.transform.parent = m_battleSD._attackTarget.transform;
			if(_effectData.nParam[5]==0)
			{
				_go.transform.localPosition = new Vector3(m_battleSD._attackTarget._orientation*_effectData.nParam[1],_effectData.nParam[2],_effectData.nParam[3]);
			}
			else 
			{
				_go.transform.localPosition = new Vector3(m_battleSD._attackTarget._orientation*_effectData.nParam[1],m_battleSD._attackTarget.GetAnimPos().y+_effectData.nParam[2],_effectData.nParam[3]);
			}
		}
		else 
		{
			_go.transform.parent = m_EffectEditorArea.m_BattleEffectArea;
			if(_effectData.nParam[5]==0)
			{
				// Unattached effects are positioned from _effectTargetPos rather than the target's
				// transform. For example, with orientation 1, nParam[1] 3 and a target x of 5, x
				// is 8.
				_go.transform.localPosition = new Vector3(m_battleSD._orientation*_effectData.nParam[1]+m_battleSD._effectTargetPos.x,m_battleSD._effectTargetPos.y+_effectData.nParam[2],m_battleSD._effectTargetPos.z+_effectData.nParam[3]);
			}
			else if(m_battleSD._attackTarget!=null && m_EffectEditorArea.m_ShowUnitS.Contains(m_battleSD._attackTarget))
			{
				// Used only when nParam[5] is nonzero and the target exists and is in m_ShowUnitS.
				// Here y also adds the target's GetAnimPos().y. The branch below matches the
				// nParam[5] zero case.
				_go.transform.localPosition = new Vector3(m_battleSD._orientation*_effectData.nParam[1]+m_battleSD._effectTargetPos.x,m_battleSD._attackTarget.GetAnimPos().y+m_battleSD._effectTargetPos.y+_effectData.nParam[2],m_battleSD._effectTargetPos.z+_effectData.nParam[3]);
			}
			else
			{
				_go.transform.localPosition = new Vector3(m_battleSD._orientation*_effectData.nParam[1]+m_battleSD._effectTargetPos.x,m_battleSD._effectTargetPos.y+_effectData.nParam[2],m_battleSD._effectTargetPos.z+_effectData.nParam[3]);
			}
		}
		
		isStart = true;
		
		foreach (ParticleSystem ps in _particleSystems) {
			// Simulating zero seconds with restart resets each system and its children before
			// emission is enabled and Play starts it.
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
		if(_endShow){
			Interrupt ();
		}
	}
	
	public override void Interrupt ()
	{
		// Guarded, so repeated calls while _endShow stays set start only one coroutine.
		if(_interrupted)
		{
			return;
		}
		_interrupted = true;
		// The end-effect coroutine finishes by calling BackAction, which destroys this component.
		StartCoroutine(ShowEndEffect(BackAction));
	}
	
	void OnDestroy()
	{
		// Destroying the component also removes the spawned instance, so it is not left in the
		// scene.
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
