/*
 * Spawns the particle prefab named by the effect's pParam, places it beside or under the hero, and
 * removes it when the effect ends. OnStart loads and instantiates the prefab, then mirrors it,
 * positions it from nParam and restarts its systems. OnUpdate calls Interrupt once the base class
 * sets _endShow. Interrupt stops emission, and 0.3 s later BackAction destroys this component,
 * whose OnDestroy destroys the spawned object, so live particles have time to fade.
 */
using UnityEngine;
using System.Collections.Generic;

public class VirtualEffectAttackerParticle: VirtualEffect
{
	protected GameObject _go;
	protected ParticleSystem[] _particleSystems;
	protected ParticleEmitter[] _particleEmitters;
	protected List<Material> m_Materials;

    /// <summary>
    /// Keeps the prefab from being instantiated twice if OnStart runs again.
    /// </summary>
    bool isStart;
    
	public override Transform GetTransform()
	{
		return (_go == null) ? null : _go.transform;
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
	/// Cached on the first call; OnStart must already have filled both arrays.
	/// </summary>
	public override List<Material> GetMaterials()
	{
		if (m_Materials == null) {
			m_Materials = new List<Material>();
			foreach (var ps in _particleSystems)
			{
				m_Materials.AddRange(ps.GetComponent<ParticleSystemRenderer>().sharedMaterials);
			}
			foreach (var pe in _particleEmitters)
			{
				m_Materials.AddRange(pe.GetComponent<ParticleRenderer>().sharedMaterials);
			}
		}
		return m_Materials;
	}

	public override bool IsMirror()
	{
		// nParam[0] > 0 turns on rotation by the hero's orientation.
		return _effectData.nParam[0] > 0;
	}

	protected override void OnStart()
	{
        if (isStart) return;

		GameObject prefab		= GData.dataLoadManager.LoadObject(_effectData.pParam);

        // A missing prefab or a failed instantiation removes the component, so no further update
        // runs.
        if (prefab == null)
        {
            Destroy(this);
            return;
        }

        _go = Object.Instantiate (prefab) as GameObject;
        
        if (_go == null)
        {
            Destroy(this);
            return;
        }

		if (IsMirror()) {
			// Orientation -1 turns the effect 180° about Y, and 1 resets the rotation; any other
			// value leaves the prefab's rotation.
			if (m_battleSD._orientation == -1)
				_go.transform.localRotation	= Quaternion.Euler (0, 180, 0);
			else if (m_battleSD._orientation == 1)
				_go.transform.localRotation	= Quaternion.Euler (0, 0, 0);
		}
        
		NGUITools.SetLayer(_go, LayerMask.NameToLayer("Main"));
		_go.SetActive(true);
		_particleSystems	= _go.GetComponentsInChildren<ParticleSystem>();
		_particleEmitters	= _go.GetComponentsInChildren<ParticleEmitter>();
		RenderQueueController.AddRenderQueueController(_go);

        bool isMirror = false;
        // nParam[5] == 1 adds the hero's GetAnimPos().y to the height; arrays shorter than 7 leave
        // this off.
        if (_effectData.nParam.Length >= 7)
        {
            isMirror = _effectData.nParam[5] == 1 ? true : false;
        }
        
		// With nParam[6] == 0 the effect goes into the shared battle effect area, so it does not
		// follow the hero when the hero moves; otherwise it is parented to the hero with a local
		// offset.
		if (_effectData.nParam[6] == 0)
		{
			_go.transform.parent = m_EffectEditorArea.m_BattleEffectArea;

            if (isMirror)
            {
                // The x offset nParam[1] is mirrored by orientation: hero x 2 and nParam[1] 50
                // give 52 when facing right and -48 otherwise. z starts from the hero's local z.
                if (m_battleSD._orientation > 0)
                {
                    _go.transform.localPosition =  new Vector3(m_battleSD.transform.position.x + _effectData.nParam[1], m_battleSD.GetAnimPos().y + m_battleSD.transform.position.y + _effectData.nParam[2], m_battleSD.transform.localPosition.z + _effectData.nParam[3]);
                }
                else
                {
                    _go.transform.localPosition =  new Vector3(m_battleSD.transform.position.x - _effectData.nParam[1], m_battleSD.GetAnimPos().y + m_battleSD.transform.position.y + _effectData.nParam[2], m_battleSD.transform.localPosition.z + _effectData.nParam[3]);
                }
            }
            else
            {
                if (m_battleSD._orientation > 0)
                {
                    _go.transform.localPosition =  new Vector3(m_battleSD.transform.position.x + _effectData.nParam[1], m_battleSD.transform.position.y + _effectData.nParam[2], m_battleSD.transform.localPosition.z + _effectData.nParam[3]);
                }
                else
                {
                    _go.transform.localPosition =  new Vector3(m_battleSD.transform.position.x - _effectData.nParam[1], m_battleSD.transform.position.y + _effectData.nParam[2], m_battleSD.transform.localPosition.z + _effectData.nParam[3]);
                }
            }
        }
        else
        {
            _go.transform.parent = m_battleSD.transform;
            if (isMirror)
            {
                _go.transform.localPosition =  new Vector3(_effectData.nParam[1], m_battleSD.GetAnimPos().y + _effectData.nParam[2], _effectData.nParam[3]);
            }
            else
            {
                _go.transform.localPosition =  new Vector3(_effectData.nParam[1], _effectData.nParam[2], _effectData.nParam[3]);
            }
        }

        isStart = true;

        foreach (var pSystem in _particleSystems)
        {
            // Simulate(0, true, true) resets each system and its children before emission is
            // turned on and Play starts it.
            pSystem.Simulate(0, true, true);
            var emission = pSystem.emission;
            emission.enabled = true;
            pSystem.Play();
        }
    }

    protected override void OnUpdate(float time)
	{
		// If the spawned object has been destroyed elsewhere, the component removes itself.
		if (_go == null)
		{
			Destroy(this);
		}

        if (_endShow)
            Interrupt();
    }

    public override void Interrupt()
	{
        // Once _endShow is set, this is called every frame; _interrupted makes the fade-out start
        // only once.
        if (_interrupted)
            return;

        _interrupted = true;
		StartCoroutine(ShowEndEffect(BackAction));
    }

    /// <summary>
    /// Destroying the component also destroys the spawned object.
    /// </summary>
    void OnDestroy()
    {
        if(_go != null)
            Destroy(_go);
    }

    void BackAction ()
    {
        Destroy(this);
    }
}
