/*
 * Spawns a particle prefab named by the effect data in the battle effect area at a fixed offset
 * mirrored by the attacker's orientation, and plays it. It ignores target positions. OnUpdate
 * passes a set _endShow to Interrupt, whose coroutine callback destroys this component, and
 * OnDestroy then removes the spawned object.
 */
using System.Collections.Generic;

using UnityEngine;

public class VirtualEffectWorldParticle : VirtualEffect
{
	protected GameObject _go;
	protected ParticleSystem[] _particleSystems;
	protected ParticleEmitter[] _particleEmitters;
	
	protected List<Material> _materials;
	
	public VirtualEffectWorldParticle()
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
		// Built once from the shared materials of particle system renderers, then emitter
		// renderers, and reused.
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
		
		// Flips the object 180 degrees about Y when mirroring is enabled and the attacker faces
		// negative.
		if(IsMirror() && m_battleSD._orientation < 0)
		{
			_go.transform.localRotation = Quaternion.Euler (0,180,0);
		}

		NGUITools.SetLayer(_go, LayerMask.NameToLayer("Main"));
		_go.SetActive( true );
		_particleSystems = _go.GetComponentsInChildren<ParticleSystem>();
		_particleEmitters = _go.GetComponentsInChildren<ParticleEmitter>();
		RenderQueueController.AddRenderQueueController(_go);
		
		_go.transform.parent = m_EffectEditorArea.m_BattleEffectArea;
		// Only x follows orientation, which is truncated to int first. For example, orientation -1
		// with nParam 3, 2, 0 gives local position (-3, 2, 0).
		_go.transform.localPosition = Vector3.Scale(new Vector3((int)m_battleSD._orientation, 1, 1), new Vector3(_effectData.nParam[1],_effectData.nParam[2],_effectData.nParam[3]));
		
		foreach (ParticleSystem ps in _particleSystems) {
			// Resets to time zero with children, then enables emission and plays.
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
		// Removes the spawned instance whenever this component is destroyed.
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
