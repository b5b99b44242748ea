/*
 * Spawns the particle prefab named by pParam, mirrors and places it by the nParam layout above,
 * and restarts its particles. Without BattleMain it parents the effect to the unit. Without a unit
 * it leaves the effect wherever the prefab put it. When the show ends, Interrupt pauses emission,
 * BackAction removes the component after the base delay, and OnDestroy destroys the spawned
 * object.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 粒子效果
/// param
/// 0 QuaternionFlag
/// 1:offsetX
/// 2:offsetY
/// 3:offsetZ
/// 4:存活时间
/// 5:存活类型: 0相对屏幕不动,1跟随角色整体纵轴移动,2跟随角色攻击区域
/// 6:挂载方式 0:放到演出层,相对屏幕不动 其他:跟随角色
/// </summary>
public class EffectAttackerParticle1 : Effect 
{
	protected GameObject _go;
	protected ParticleSystem[] _particleSystems;
	protected ParticleEmitter[] _particleEmitters;
	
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

	protected List<Material> m_Materials;
	/// <summary>
	/// 获取所有材质
	/// </summary>
	public override List<Material> GetMaterials()
	{
		// Built on the first call and then reused. It needs OnStart to have filled both particle
		// arrays.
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
		// Keeps a second OnStart from spawning and placing the effect again.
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
			// Facing -1 turns the effect 180 degrees about Y. With no unit or another facing, the
			// prefab's rotation stays.
			if(_battleUnit != null && _battleUnit._orientation == -1) {
				_go.transform.localRotation = Quaternion.Euler(0, 180, 0);
			} else if (_battleUnit != null && _battleUnit._orientation == 1){
				_go.transform.localRotation = Quaternion.Euler(0, 0, 0);
			} 
		}
		
		NGUITools.SetLayer (_go, LayerMask.NameToLayer ("Main"));
		_go.SetActive(true);
		
		_particleSystems = _go.GetComponentsInChildren<ParticleSystem> ();
		_particleEmitters = _go.GetComponentsInChildren<ParticleEmitter> ();
		
		//设置RenderQueue
		RenderQueueController.AddRenderQueueController (_go);

		bool hasBody = false;
		
		if (_effectData.nParam.Length >= 7)
		{
			// nParam[5] == 1 adds the skeleton animation's y offset; shorter arrays leave it off.
			hasBody = _effectData.nParam[5] == 1;
		}
		
		// Needs nParam to hold at least seven entries. This branch writes the unit's world
		// coordinates into localPosition, so they match the unit only while the effect area has an
		// identity transform.
		if (_battleMain != null && _effectData.nParam [6] == 0) {
			//放到演出层
			_go.transform.parent = _battleMain._effectArea;
			if(hasBody)
			{
				// Facing 1 adds nParam[1] to x and any other facing subtracts it: unit x 2 with
				// nParam[1] 1 gives 3 or 1.
				if(_battleUnit._orientation > 0) {
					_go.transform.localPosition = new Vector3(_battleUnit.transform.position.x + _effectData.nParam [1], 
					                                          _battleUnit._unitRender._objUnitSkeletonAnimationPos.y + _battleUnit.transform.position.y + _effectData.nParam [2], 
					                                          _battleUnit.transform.position.z + _effectData.nParam [3]);
				} else {
					_go.transform.localPosition = new Vector3(_battleUnit.transform.position.x - _effectData.nParam [1], 
					                                          _battleUnit._unitRender._objUnitSkeletonAnimationPos.y + _battleUnit.transform.position.y + _effectData.nParam [2], 
					                                          _battleUnit.transform.position.z + _effectData.nParam [3]);
				}
			}
			else
			{
				if(_battleUnit._orientation > 0) {
					_go.transform.localPosition = new Vector3(_battleUnit.transform.position.x + _effectData.nParam [1], 
					                                          _battleUnit.transform.position.y + _effectData.nParam [2], 
					                                          _battleUnit.transform.position.z + _effectData.nParam [3]);
				} else {
					_go.transform.localPosition = new Vector3(_battleUnit.transform.position.x - _effectData.nParam [1], 
					                                          _battleUnit.transform.position.y + _effectData.nParam [2], 
					                                          _battleUnit.transform.position.z + _effectData.nParam [3]);
				}
			}
		} else if (_battleUnit != null){
			// Without BattleMain, or with nParam[6] nonzero, the effect follows the unit. Local x
			// is facing times nParam[1], so facing -1 with nParam[1] 30 gives -30.
			_go.transform.parent = _battleUnit.transform;
			if(hasBody)
			{
				_go.transform.localPosition = new Vector3((float)_battleUnit._orientation * (float)_effectData.nParam [1],   
				                                          _battleUnit._unitRender._objUnitSkeletonAnimationPos.y + _effectData.nParam [2], (float)_effectData.nParam [3]);
			}
			else
			{
				_go.transform.localPosition = new Vector3((float)_battleUnit._orientation * (float)_effectData.nParam [1],   
				                                          (float)_effectData.nParam [2], (float)_effectData.nParam [3]);
			}
		}
		
		isStart=true;
		
		foreach(var item in _particleSystems)
		{
			// Each system is reset to time 0 with emission forced on before it plays.
			item.Simulate(0, true, true);
			var system = item.emission;
			system.enabled= true;
			
			item.Play();
		}
	}
	
	protected override void OnUpdate(float time)
	{
		// If the spawned object is gone, the component removes itself; the end check still runs
		// this frame.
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
		// OnUpdate calls this every frame after the end, so the flag starts the end sequence only
		// once.
		if (_interrupted)
			return;
		_interrupted = true;
		StartCoroutine (ShowEndEffect (BackAction));
	}
	
	void OnDestroy()
	{
		// Destroying the component also destroys the spawned object.
		if (_go != null) {
			GameObject.Destroy(_go);
		}
	}
	
	void BackAction()
	{
		Destroy (this);
	}
}
