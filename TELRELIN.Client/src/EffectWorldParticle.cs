/*
 * Plays a particle prefab, named by the effect data, inside the battle's effect area, placed
 * relative to the battle unit's facing. OnStart loads and clones the prefab, then mirrors it if
 * needed, positions it and restarts its particle systems. OnUpdate and Interrupt end the effect,
 * and destroying this component also destroys the clone. nParam[0] turns on mirroring and
 * nParam[1..3] give the local offset.
 */
using UnityEngine;
using System.Collections.Generic;

public class EffectWorldParticle : Effect
{
	protected GameObject _go;
	protected ParticleSystem[] _particleSystems;
	protected ParticleEmitter[] _particleEmitters;
	protected List<Material> _materials;
	
	public override Transform GetTransform()
	{
		if ( _go == null )
			return null;
		return _go.transform;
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
		// The materials are collected on the first call and cached after that. OnStart must have
		// run first, since it fills the particle arrays.
		if (_materials == null) {
			_materials = new List<Material>();
			foreach (ParticleSystem ps in _particleSystems)
				_materials.AddRange (ps.GetComponent<ParticleSystemRenderer>().sharedMaterials);
			foreach (ParticleEmitter pe in _particleEmitters)
				_materials.AddRange (pe.GetComponent<ParticleRenderer>().sharedMaterials);
		}
		
		return _materials;
	}

	public override bool IsMirror ()
	{
		return _effectData.nParam[0] > 0;
	}

	protected override void OnStart ()
	{
		_go = GData.dataLoadManager.LoadObject(_effectData.pParam);
		// The loaded asset is only a template; the clone is what is shown and later destroyed in
		// OnDestroy.
		_go = GameObject.Instantiate(_go) as GameObject;

		if (_go == null) {
			DestroyObject(this);
			return;
		}

		// Turns the clone 180 degrees about Y when mirroring is on and the unit faces the negative
		// direction.
		if(IsMirror() && _battleUnit._orientation < 0)
			_go.transform.localRotation = Quaternion.Euler(0,180,0);
			
		NGUITools.SetLayer(_go, LayerMask.NameToLayer("Main"));		
		_go.SetActive(true);
		
		_particleSystems = _go.GetComponentsInChildren<ParticleSystem>();
		_particleEmitters = _go.GetComponentsInChildren<ParticleEmitter>();
		
		RenderQueueController.AddRenderQueueController(_go);
		
		_go.transform.parent = _battleMain._effectArea.transform;
		// The X offset is multiplied by orientation so it follows the unit's facing. For example,
		// nParam[1]=30 with orientation -1 gives x=-30.
		_go.transform.localPosition = new Vector3(_battleUnit._orientation * _effectData.nParam[1], _effectData.nParam[2], _effectData.nParam[3]);

		foreach (ParticleSystem ps in _particleSystems) 
		{
			// Resets each system and its children to the start before turning emission on and
			// playing.
			ps.Simulate(0,true,true);
			var emission = ps.emission; 
			emission.enabled = true;

			ps.Play();
		}
	}

	protected override void OnUpdate (float time)
	{
		if (_go == null)
			DestroyObject(this);

		if (_endShow)
			Interrupt ();
	}

	public override void Interrupt ()
	{
		// The flag makes sure the end coroutine starts only once, however many times this is
		// called. ShowEndEffect gets BackAction as its callback to remove this component.
		if (_interrupted)
			return;
		_interrupted = true;
		StartCoroutine(ShowEndEffect(BackAction));
	}

	void OnDestroy()
	{
		if(_go != null)
			GameObject.Destroy(_go);
	}

	void BackAction()
	{
		DestroyObject(this);
	}
}
