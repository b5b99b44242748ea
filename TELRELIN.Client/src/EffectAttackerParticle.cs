/*
 * Spawns the particle prefab named by pParam for one battle unit and can mirror it to the unit's
 * facing. It places the effect in the battle effect area or under the unit's skeleton object, then
 * restarts its particles. When the show ends, Interrupt stops emission through ShowEndEffect and
 * the callback destroys this component, whose OnDestroy then destroys the spawned object. The
 * arrays filled in OnStart feed the base Pause and GetMaterials.
 */
using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// 粒子效果
/// </summary>
public class EffectAttackerParticle : Effect {
	protected GameObject _go;
	protected ParticleSystem[] _particleSystems;
	protected ParticleEmitter[] _particleEmitters;

	protected List<Material> m_Materials;

	private bool isStart=false;

	public override Transform GetTransform()
	{
		if(_go == null)
		{
			return null;
		}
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

	/// <summary>
	/// 获取所有材质
	/// </summary>
	public override List<Material> GetMaterials()
	{
		// Built on the first call and reused afterwards. It needs OnStart to have filled both
		// particle arrays.
		if(m_Materials == null) {
			m_Materials = new List<Material>();
			foreach (var item in _particleSystems) {
				m_Materials.AddRange(item.GetComponent<ParticleSystemRenderer>().sharedMaterials);
			}
			foreach (var item in _particleEmitters) {
				m_Materials.AddRange(item.GetComponent<ParticleRenderer>().sharedMaterials);
			}
		}
		return m_Materials;
	}

	public override bool IsMirror ()
	{
		return _effectData.nParam [0] > 0;
	}

	protected override void OnStart()
	{
		// Keeps a second OnStart from instantiating and placing the effect again.
		if (isStart==true)
		{
			return;
		}

		GameObject prefab;
		if ((prefab = GData.dataLoadManager.LoadObject (_effectData.pParam)) == null) {
			Destroy (this);
			return;
		}
		_go = GameObject.Instantiate (prefab) as GameObject;

		if(_go == null) {
			Destroy(this);
			return;
		}

		if (IsMirror ()) {
			// Facing -1 turns the effect 180 degrees about Y. A facing other than -1 or 1 leaves
			// the prefab's own rotation.
			if(_battleUnit._orientation == -1) {
				_go.transform.localRotation = Quaternion.Euler(0, 180, 0);
			} else if(_battleUnit._orientation == 1) {
				_go.transform.localRotation = Quaternion.Euler(0, 0, 0);
			}
		}

		NGUITools.SetLayer (_go, LayerMask.NameToLayer ("Main"));
		_go.SetActive(true);
		
		_particleSystems = _go.GetComponentsInChildren<ParticleSystem> ();
		_particleEmitters = _go.GetComponentsInChildren<ParticleEmitter> ();
		
		//设置RenderQueue
		RenderQueueController.AddRenderQueueController (_go);

		// nParam[5] == 1 lifts the effect by the skeleton animation's y offset. An array with
		// fewer than seven entries leaves it off.
		bool hasBody = false;

		if (_effectData.nParam.Length >= 7)
		{
			hasBody = _effectData.nParam[5] == 1;
		}
		
		// Placement needs nParam to hold at least seven entries. With nParam[6] == 0 the world x
		// offset is mirrored by facing: unit x 2, nParam[1] 1 and facing -1 give x 1.
		if (_effectData.nParam [6] == 0) {
			//放到演出层
			_go.transform.parent = _battleMain._effectArea;
			if(hasBody)
			{
				if(_battleUnit._orientation > 0) {
					_go.transform.position = new Vector3(_battleUnit.transform.position.x + _effectData.nParam [1], 
					                                        _battleUnit._unitRender._objUnitSkeletonAnimationPos.y + _battleUnit.transform.position.y + _effectData.nParam [2], 
					                                        _battleUnit.transform.position.z + _effectData.nParam [3]);
				} else {
					_go.transform.position = new Vector3(_battleUnit.transform.position.x - _effectData.nParam [1], 
					                                        _battleUnit._unitRender._objUnitSkeletonAnimationPos.y + _battleUnit.transform.position.y + _effectData.nParam [2], 
					                                        _battleUnit.transform.position.z + _effectData.nParam [3]);
				}
			}
			else
			{
				if(_battleUnit._orientation > 0) {
					_go.transform.position = new Vector3(_battleUnit.transform.position.x + _effectData.nParam [1], 
					                                        _battleUnit.transform.position.y + _effectData.nParam [2], 
					                                        _battleUnit.transform.position.z + _effectData.nParam [3]);
				} else {
					_go.transform.position = new Vector3(_battleUnit.transform.position.x - _effectData.nParam [1], 
					                                        _battleUnit.transform.position.y + _effectData.nParam [2], 
					                                        _battleUnit.transform.position.z + _effectData.nParam [3]);
				}
			}
		} else {
			// Otherwise the effect follows the skeleton object and uses nParam[1..3] as its local
			// offset, with no facing flip.
			_go.transform.parent = _battleUnit._unitData._objUnitSkeletonAnimation.transform;
			_go.transform.localPosition = new Vector3((float)_effectData.nParam [1], (float)_effectData.nParam [2], (float)_effectData.nParam [3]);
		}

		isStart=true;
		
		foreach(var item in _particleSystems)
		{
			// Each system is reset to time 0 with emission forced on before it plays, whatever
			// state the prefab saved.
			item.Simulate(0, true, true);
			var system = item.emission;
			system.enabled= true;

			item.Play();
		}
	}

	protected override void OnUpdate(float time)
	{
		// If the spawned object was destroyed elsewhere, the component removes itself; the end
		// check below still runs in this frame.
		if(_go == null)
		{
			Destroy(this);
		}

		if(_endShow)
		{
			Interrupt();
		}
	}

	public override void Interrupt ()
	{
		// OnUpdate calls this on every frame after the show ends, so the flag starts the end
		// sequence only once.
		if (_interrupted)
			return;
		_interrupted = true;
		StartCoroutine (ShowEndEffect (BackAction));
	}

	void OnDestroy()
	{
		// Destroying the component also destroys the spawned effect object.
		if (_go != null) {
			GameObject.Destroy(_go);
		}
	}

	void BackAction()
	{
		Destroy (this);
	}
}
