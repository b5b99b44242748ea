/*
 * Attaches a particle prefab to a flying object (_flyObj) and can aim it at the object's target
 * position. OnStart loads and instantiates the prefab named by pParam and mirrors it when
 * nParam[0] is positive and ScaleBase.x is negative. It then sets the Main layer, caches the
 * particle systems and emitters, may rotate the prefab about Z toward tarPos, and parents it to
 * the fly object at an offset scaled by ScaleBase. OnUpdate interrupts only once both _endShow and
 * _canDelete are set. Interrupt asks BattleMain to destroy the fly object by its ID.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class EffectFlyObjectParticle : Effect
{
	protected GameObject _go;
	protected ParticleSystem[] _particleSystems;
	protected ParticleEmitter[] _particleEmitters;


	protected List<Material> _materials;

    public EffectFlyObjectParticle()
    {

    }

	public override Transform GetTransform()
	{
		if (_go == null) return null;
		else return _go.transform;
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
			foreach (var ps in _particleSystems)
			{
				_materials.AddRange(ps.GetComponent<ParticleSystemRenderer>().sharedMaterials);
			}
			foreach (var pe in _particleEmitters)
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
		// Cleared at start, so the end flag alone does not interrupt; OnUpdate waits until
		// _canDelete is true again.
		_canDelete = false;
		_go = GData.dataLoadManager.LoadObject(_effectData.pParam);
		_go = GameObject.Instantiate(_go) as GameObject;
		if (_go == null)
		{
			Destroy(this);
			return;
		}

		if (IsMirror() && _flyObj.ScaleBase.x < 0 )
		{
			_go.transform.localRotation = Quaternion.Euler(0, 180, 0);
		}

		NGUITools.SetLayer(_go, LayerMask.NameToLayer("Main"));
		_go.SetActive(true);
		
		_particleSystems = _go.GetComponentsInChildren<ParticleSystem>();
		_particleEmitters = _go.GetComponentsInChildren<ParticleEmitter>();

		RenderQueueController.AddRenderQueueController(_go);
		// When nParam[6] is 0, the Z angle is replaced by the direction from this component's
		// position to _flyObj.tarPos, and the prefab's X and Y angles are kept.
		if (_effectData.nParam[6] == 0)
		{
			Vector3 v3 = _go.transform.localEulerAngles;
			float angle = SetWRotation();
			_go.transform.localEulerAngles = new Vector3(v3.x, v3.y, angle);
		}
		_go.transform.parent = _flyObj.transform;
		// The offset nParam[1..3] is multiplied component by component by ScaleBase, so a negative
		// ScaleBase.x flips the X offset.
		_go.transform.localPosition = Vector3.Scale(_flyObj.ScaleBase, new Vector3(_effectData.nParam[1], _effectData.nParam[2], _effectData.nParam[3]));
	}
	protected override void OnUpdate(float time)
	{
		if (_go == null)
		{
			Destroy(this);
		}
		if (_endShow && _canDelete)
		{
			Interrupt();
		}
	}

	private void OnDestroy()
	{
		if (_go != null)
		{
			Destroy(_go);
		}
	}

	public override void Interrupt()
	{
		// This does not destroy the component itself; it removes the whole fly object through
		// BattleMain by m_FlyObjID.
		_battleMain.DestroyFlyObjs(_flyObj.m_FlyObjID);
	}

	private float SetWRotation()
	{
		return this.GetWRotation(transform.position, _flyObj.tarPos);
	}

	/// <summary>
	/// Returns atan2(dy, dx) in degrees, measured from +X. A target straight above gives 90, and
	/// one directly to the left gives 180.
	/// </summary>
	private float GetWRotation(Vector3 myPlace, Vector3 target)
	{
		var x = target.x - myPlace.x;
		var y = target.y - myPlace.y;

		//求弧度角
		double z = Math.Atan2(y, x);

		//转换为角度
		float angle = (float)((z * 180) / Math.PI);

		return angle;
	}
}
