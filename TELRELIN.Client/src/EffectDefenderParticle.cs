/*
 * Spawns a particle prefab as a defensive effect on the BattleUnit this component sits on, and
 * keeps it until its end effect has played. OnStart loads and instantiates the prefab named by
 * _effectData.pParam, may mirror it by the target unit's facing, and moves it to the Main layer.
 * It then caches the prefab's particle systems and legacy emitters and parents and places it
 * either in the battle's effect area or under the unit. The cached arrays back the
 * GetParticleSystems, GetParticleEmitters and GetMaterials overrides. Interrupt runs ShowEndEffect
 * with BackAction, which destroys the component, and OnDestroy then destroys the spawned instance.
 */
using UnityEngine;
using System.Collections.Generic;

public class EffectDefenderParticle : Effect
{

	protected GameObject _go;
	protected ParticleSystem[] _particleSystems;
	protected ParticleEmitter[] _particleEmitters;


	protected List<Material> _materials;


	/// <summary>
	/// Set at the end of a successful OnStart, so a repeated OnStart call returns early instead of
	/// spawning a second prefab.
	/// </summary>
	private bool isStart = false;

    public EffectDefenderParticle()
    {

    }

	/// <summary>
	/// Returns null until OnStart has created the instance, and again after it is destroyed,
	/// because Unity's == treats destroyed objects as null; the particle effects in this code test
	/// for that before touching the object.
	/// </summary>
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

	/// <summary>
	/// Builds the list lazily on the first call from the sharedMaterials of every cached
	/// ParticleSystemRenderer and ParticleRenderer, then returns that same list on later calls. It
	/// reads the arrays filled in OnStart, so it depends on OnStart having run. Because these are
	/// shared materials, changing them affects every renderer that uses the same assets.
	/// </summary>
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

	/// <summary>
	/// Mirroring is on only when nParam[0] is positive; zero or a negative value leaves the
	/// prefab's own rotation untouched.
	/// </summary>
	public override bool IsMirror()
	{
		return _effectData.nParam[0] > 0;
	}
	protected override void OnStart()
	{
		if (isStart)
			return;
		_battleMain = BattleMain._instance;
		_battleUnit = GetComponent<BattleUnit>();

		_go = GData.dataLoadManager.LoadObject(_effectData.pParam);
		// The loaded asset is replaced by its instance; if the result is null, the component
		// removes itself and none of the later setup runs.
		_go = GameObject.Instantiate(_go) as GameObject;
		if (_go == null)
		{
			Destroy(this);
			return;
		}

		if (IsMirror())
		{
            // The facing comes from the target unit, not from the owner: a negative _orientation
            // keeps the prefab unrotated, and any other value turns it 180 degrees about Y.
            if (_targetUnit._orientation < 0)
            {
                _go.transform.localRotation = Quaternion.Euler(0, 0, 0);
            }
            else
            {
                _go.transform.localRotation = Quaternion.Euler(0, 180, 0);
            }

        }

		NGUITools.SetLayer(_go, LayerMask.NameToLayer("Main"));
		_go.SetActive(true);


		// These are collected after SetActive(true), because the default GetComponentsInChildren
		// overload skips inactive objects.
		_particleSystems = _go.GetComponentsInChildren<ParticleSystem>();
		_particleEmitters = _go.GetComponentsInChildren<ParticleEmitter>();

		RenderQueueController.AddRenderQueueController(_go);


        // localPos is true only when nParam has at least seven entries and nParam[5] is 1;
        // otherwise it stays false.
        bool localPos = false;
        if (_effectData.nParam.Length >= 7)
        {
            localPos = _effectData.nParam[5] == 1;
        }
		// nParam[6] chooses the parent: 0 puts the effect in the battle's shared effect area at a
		// position computed from the unit, and any other value makes it a child of the unit so it
		// follows the unit.
		if (_effectData.nParam[6] == 0)
		{
            _go.transform.parent = _battleMain._effectArea;
            if (localPos)
            {
                // The X offset nParam[1] is added when the unit faces positive and subtracted
                // otherwise. For example, a unit at x=100 facing left with nParam[1]=30 gives
                // x=70. Y adds the unit's skeleton animation y and nParam[2], and Z is the unit's
                // local z plus nParam[3].
                if (_battleUnit._orientation > 0)
                {
                    _go.transform.localPosition = new Vector3(_battleUnit.transform.position.x + _effectData.nParam[1], _battleUnit._unitRender._objUnitSkeletonAnimationPos.y + _battleUnit.transform.position.y + _effectData.nParam[2], _battleUnit.transform.localPosition.z + _effectData.nParam[3]);
                }
                else
                {
                    _go.transform.localPosition = new Vector3(_battleUnit.transform.position.x - _effectData.nParam[1], _battleUnit._unitRender._objUnitSkeletonAnimationPos.y + _battleUnit.transform.position.y + _effectData.nParam[2], _battleUnit.transform.localPosition.z + _effectData.nParam[3]);
                }
            }
            else if (_battleUnit._attackTarget != null && _battleMain._allUnitList.Contains(_battleUnit._attackTarget))
            {
                // With an attack target that is still in the battle's unit list, the height base
                // is the target's skeleton animation y instead of the unit's own.
                if (_battleUnit._orientation > 0)
                {
                    _go.transform.localPosition = new Vector3(_battleUnit.transform.position.x + _effectData.nParam[1], _battleUnit._attackTarget._unitRender._objUnitSkeletonAnimationPos.y + _battleUnit.transform.position.y + _effectData.nParam[2], _battleUnit.transform.localPosition.z + _effectData.nParam[3]);
                }
                else
                {
                    _go.transform.localPosition = new Vector3(_battleUnit.transform.position.x - _effectData.nParam[1], _battleUnit._attackTarget._unitRender._objUnitSkeletonAnimationPos.y + _battleUnit.transform.position.y + _effectData.nParam[2], _battleUnit.transform.localPosition.z + _effectData.nParam[3]);
                }
            }
            else
            {
                // With neither the local flag nor a live target, Y is only the unit's y plus
                // nParam[2].
                if (_battleUnit._orientation > 0)
                {
                    _go.transform.localPosition = new Vector3(_battleUnit.transform.position.x + _effectData.nParam[1], _battleUnit.transform.position.y + _effectData.nParam[2], _battleUnit.transform.localPosition.z + _effectData.nParam[3]);
                }
                else
                {
                    _go.transform.localPosition = new Vector3(_battleUnit.transform.position.x - _effectData.nParam[1], _battleUnit.transform.position.y + _effectData.nParam[2], _battleUnit.transform.localPosition.z + _effectData.nParam[3]);
                }
            }
        }
		else
		{
			// As a child of the unit, the coordinates are relative to it. X is nParam[1] times
			// _orientation, so orientation -1 with nParam[1]=30 gives x=-30.
			_go.transform.parent = _battleUnit.transform;
            if (localPos)
            {
                _go.transform.localPosition = new Vector3((float)_battleUnit._orientation * _effectData.nParam[1], _effectData.nParam[2], _effectData.nParam[3]);
            }
            else if (_battleUnit._attackTarget != null && _battleMain._allUnitList.Contains(_battleUnit._attackTarget))
            {
                // Both remaining paths use the absolute value of the unit's own skeleton animation
                // y as the height base.
                _go.transform.localPosition = new Vector3(_battleUnit._orientation * _effectData.nParam[1], Mathf.Abs(_battleUnit._unitRender._objUnitSkeletonAnimationPos.y) + _effectData.nParam[2], _effectData.nParam[3]);
            }
            else
            {
                _go.transform.localPosition = new Vector3(_battleUnit._orientation * _effectData.nParam[1], Mathf.Abs(_battleUnit._unitRender._objUnitSkeletonAnimationPos.y) + _effectData.nParam[2], _effectData.nParam[3]);
            }
        }
        isStart = true;
		foreach (ParticleSystem ps in _particleSystems)
		{
			// Simulate(0, true, true) restarts each system and its children at time zero; emission
			// is then switched on before Play.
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
			Destroy(this);
		}
        // Once the end flag is set, Interrupt is called on every later update while it stays
        // set; its _interrupted guard starts ShowEndEffect only once.
        if (_endShow)
        {
            Interrupt();
        }
	}
	
	/// <summary>
	/// Passes BackAction to ShowEndEffect, and BackAction destroys this component, which in turn
	/// lets OnDestroy remove the spawned instance.
	/// </summary>
	public override void Interrupt()
	{
		if (_interrupted)
			return;
		_interrupted = true;
        StartCoroutine(ShowEndEffect(BackAction));
	}

	/// <summary>
	/// Runs however the component is destroyed, so the spawned instance is removed along with it.
	/// </summary>
	private void OnDestroy()
	{
		if (_go != null)
		{
			Destroy(_go);
		}
	}
    private void BackAction()
    {
        Destroy(this);
    }
}
