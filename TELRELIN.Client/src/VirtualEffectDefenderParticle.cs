/*
 * Loads a particle prefab named by the effect's pParam and instantiates it when the inherited
 * timer calls OnStart. The instance goes either into the editor's battle effect area or under the
 * hero this component sits on, offset by nParam[1..3]. Once the base Update sets _endShow,
 * OnUpdate calls Interrupt, which stops emission through ShowEndEffect and removes this component
 * 0.3 s later. OnDestroy then destroys the spawned instance, and the getters hand its particle
 * systems and emitters to the base helpers.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Spawns a particle prefab for a defender hit; its facing follows m_targetSD and its position the
/// hero this sits on.
/// </summary>
public class VirtualEffectDefenderParticle : VirtualEffect
{
	protected GameObject _go;
	protected ParticleSystem[] _particleSystems;
	protected ParticleEmitter[] _particleEmitters;
	protected List<Material> _materials;

    /// <summary>
    /// Guards OnStart so the prefab is loaded and spawned at most once; it is set only after
    /// placement finishes.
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
	/// Built once on first call and cached, so later changes to the particle arrays are not
	/// reflected.
	/// </summary>
	public override List<Material> GetMaterials ()
	{
		if (_materials == null) {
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
	/// A positive nParam[0] makes OnStart turn the prefab to match m_targetSD's facing.
	/// </summary>
	public override bool IsMirror()
	{
		return _effectData.nParam[0] > 0;
	}
    /// <summary>
    /// Fields are re-read here because OnStart can run during Init before they are assigned.
    /// </summary>
    protected override void OnStart()
	{
        if (isStart) return;
        m_EffectEditorArea                      = EffectEditor.g_Instance;
		m_battleSD                              = GetComponent<EditorHero>();
        _go                                     = GData.dataLoadManager.LoadObject(_effectData.pParam);
        // The load result is not null-checked before Instantiate; only the instance is checked.
        _go                                     = GameObject.Instantiate (_go) as GameObject;
        
        if (_go == null)
        {
            Destroy(this);
            return;
        }
        
		// Rotation follows m_targetSD facing, which must be set before start; the sense is
		// opposite to the attacker version.
		if(IsMirror()) {
			// A negative target orientation leaves zero rotation; any other value turns the prefab
			// 180 degrees about Y.
			if (m_targetSD._orientation < 0)
				_go.transform.localRotation             = Quaternion.Euler (0, 0, 0);
			else
				_go.transform.localRotation             = Quaternion.Euler (0, 180, 0);
		}
		NGUITools.SetLayer(_go, LayerMask.NameToLayer("Main"));
		_go.SetActive(true);
		_particleSystems	= _go.GetComponentsInChildren<ParticleSystem>();
		_particleEmitters	= _go.GetComponentsInChildren<ParticleEmitter>();
		RenderQueueController.AddRenderQueueController(_go);

        // Separate from IsMirror: nParam[5] == 1 adds the hero's GetAnimPos().y to the height, and
        // it is read only when nParam has at least 7 entries.
        bool isMirror = false;
        if (_effectData.nParam.Length >= 7)
        {
            isMirror = _effectData.nParam[5] == 1 ? true : false;
        }

		// Zero places the effect in the shared battle effect area using the hero's world x and y;
		// any other value parents it to the hero with plain local offsets.
		if (_effectData.nParam[6] == 0)
		{
			_go.transform.parent = m_EffectEditorArea.m_BattleEffectArea;
            if (isMirror)
            {
                // The x offset follows facing: with the hero at x 100 and nParam[1] 30,
                // orientation above zero gives 130, otherwise 70.
                if (m_battleSD._orientation > 0)
                {
                    _go.transform.localPosition =  new Vector3(m_battleSD.transform.position.x + _effectData.nParam[1], m_battleSD.GetAnimPos().y + m_battleSD.transform.position.y + _effectData.nParam[2], m_battleSD.transform.localPosition.z + _effectData.nParam[3]);
                }
                else
                {
                    _go.transform.localPosition =  new Vector3(m_battleSD.transform.position.x - _effectData.nParam[1], m_battleSD.GetAnimPos().y + m_battleSD.transform.position.y + _effectData.nParam[2], m_battleSD.transform.localPosition.z + _effectData.nParam[3]);
                }
            }
            else if (m_battleSD._attackTarget != null && m_EffectEditorArea.m_ShowUnitS.Contains(m_battleSD._attackTarget))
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
            // Here the offsets are local to the hero, so facing does not flip the x offset.
            _go.transform.parent = m_battleSD.transform;
            if (isMirror)
            {
                _go.transform.localPosition =  new Vector3(_effectData.nParam[1], m_battleSD.GetAnimPos().y + _effectData.nParam[2], _effectData.nParam[3]);
            }
            else if (m_battleSD._attackTarget != null && m_EffectEditorArea.m_ShowUnitS.Contains(m_battleSD._attackTarget))
            {
                _go.transform.localPosition =  new Vector3(_effectData.nParam[1], _effectData.nParam[2], _effectData.nParam[3]);
            }
            else
            {
                _go.transform.localPosition =  new Vector3(_effectData.nParam[1], _effectData.nParam[2], _effectData.nParam[3]);
            }
        }
        isStart = true;

        foreach (var pSystem in _particleSystems)
        {
            // Resetting to time zero and restarting, then re-enabling emission, undoes any earlier
            // StartOrPause(false) so the effect plays from its beginning.
            pSystem.Simulate(0, true, true);
            var emission = pSystem.emission;
            emission.enabled = true;
            pSystem.Play();
        }
    }

    protected override void OnUpdate(float time)
	{
		if (_go == null)
		{
			// Destroy is deferred and there is no return, so the _endShow check below still runs
			// this frame.
			Destroy(this);
		}

        // _endShow comes from the base Update once the lifetime elapses, or from CutInEndEffect.
        if (_endShow)
            Interrupt();
    }

	/// <summary>
	/// The _interrupted guard starts the end coroutine only once while _endShow stays set.
	/// </summary>
	public override void Interrupt()
	{
		if (_interrupted)
			return;
		_interrupted = true;
		// BackAction runs as the callback 0.3 s after emission stops and removes this component.
		StartCoroutine(ShowEndEffect(BackAction));
    }

    void OnDestroy()
    {
        // Removing the component, including through BackAction, also removes the spawned instance.
        if(_go != null)
        Destroy(_go);
    }

    void BackAction ()
    {
        Destroy(this);
    }
}
