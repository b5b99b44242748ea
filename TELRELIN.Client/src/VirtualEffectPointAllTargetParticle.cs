/*
 * Spawns a particle prefab named by the effect data at the attack target and plays it. The prefab
 * is either parented to the target or placed in the battle effect area at the target's position.
 * OnStart loads and places the object and collects its particle components. OnUpdate then polls
 * _endShow and calls Interrupt, whose end-effect coroutine calls back to destroy this component,
 * and OnDestroy removes the spawned object with it.
 */
using System.Collections.Generic;

using UnityEngine;

public class VirtualEffectPointAllTargetParticle : VirtualEffect
{
	protected GameObject _go;
	protected ParticleSystem[] _particleSystems;
	protected ParticleEmitter[] _particleEmitters;
	
	/// <summary>
	/// Set once OnStart has placed the object, so a repeated OnStart returns without loading a
	/// second copy.
	/// </summary>
	private bool isStart = false;
	
	protected List<Material> _materials;
	
	public VirtualEffectPointAllTargetParticle ()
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
		// Built on the first call from the shared materials of every particle system renderer and
		// then every emitter renderer, and cached after that.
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
		// nParam[0] above zero turns mirroring on.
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
		
		// A 180-degree turn about Y flips the effect when the attacker faces the negative
		// direction.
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
		// nParam[6] equal to 1 parents the effect to the target, so it follows the target and the
		// offsets are local to it.
		if(_effectData.nParam[6] == 1)
		{
			// attach
			_go.transform.parent = m_battleSD._attackTarget.transform;
			if(_effectData.nParam[5]==0)
			{
				// X is scaled by the target's orientation: orientation -1 with nParam[1] 2 gives x
				// -2. When nParam[5] is nonzero, y is also raised by the target's GetAnimPos().y.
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
				// Unattached placement: x is the attacker's orientation times nParam[1] plus the
				// target's world x, y is the target's world y, and z is the target's local z, each
				// plus its offset.
				_go.transform.localPosition = new Vector3(m_battleSD._orientation*_effectData.nParam[1]+m_battleSD._attackTarget.transform.position.x,m_battleSD._attackTarget.transform.position.y+_effectData.nParam[2],m_battleSD._attackTarget.transform.localPosition.z+_effectData.nParam[3]);
			}
			else
			{
				_go.transform.localPosition = new Vector3(m_battleSD._orientation*_effectData.nParam[1]+m_battleSD._attackTarget.transform.position.x,m_battleSD._attackTarget.GetAnimPos().y+m_battleSD._attackTarget.transform.position.y+_effectData.nParam[2],m_battleSD._attackTarget.transform.localPosition.z+_effectData.nParam[3]);
			}
		}
		
		isStart = true;
		
		foreach (ParticleSystem ps in _particleSystems) {
			// Resets each system and its children to time zero before emission is enabled and
			// playback starts.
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
		StartCoroutine(ShowEndEffect(BackAction));
	}
	
	void OnDestroy()
	{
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
