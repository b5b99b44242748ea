/*
 * Base timed battle effect: Init caches the hero, fly object and battle singletons, then either
 * starts the effect at once or leaves it waiting for the effect data's start delay. Update keeps
 * two clocks. Time.time drives the delayed start and the progress passed to OnUpdate, and
 * wall-clock ticks drive the lifetime that sets _endShow. Subclasses supply OnStart, OnUpdate and
 * SetTarget, and particle effects also supply the transform, particle arrays and materials that
 * the loop, pause and speed helpers act on. ShowEndEffect stops emission and runs a callback 0.3 s
 * later.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using TELRELIN.GameData;

public class VirtualEffect : MonoBehaviour
{
	protected BattleMain m_BattleMain;
	protected EffectEditor m_EffectEditorArea;
	protected EditorHero   m_battleSD;
    public EditorHero m_targetSD;
    /// <summary>
    /// Lifetime in milliseconds, counted from _startDateTime; 0 means Update reads it from
    /// nParam[4] on its next run.
    /// </summary>
    public int _destroyTime = 0;

    public Vector3 _targetPos = Vector3.zero;
    public bool _canDelete = true;
    protected FlyObj _flyObj;
    protected float _startTime;
    public bool _started = false;
    public bool _endShow = false;
    public bool _interrupted = false;
    public long _startDateTime = 0;
    public long _effectID;
    public _EFFECTDATA_ _effectData;
    /// <summary>
    /// Scales only the start delay, e.g. scale 2 turns nStartTime 5000 into a 1 s wait.
    /// </summary>
    internal float _effectTimeScale = 1;

    public void Init ()
    {
        // Init has to run before Update can start the effect, because subclass OnStart code reads
        // m_battleSD, which is set here.
        if (EffectEditor.g_Instance == null)
            return;

        m_BattleMain    = BattleMain._instance;
        m_EffectEditorArea = EffectEditor.g_Instance;
        m_battleSD      = GetComponent<EditorHero>();
        _flyObj         = GetComponent<FlyObj>();
        _startTime      = Time.time;
        
        // No data, or a start time of zero or less, means no delay, so the effect starts now;
        // otherwise Update starts it once the delay has passed.
        if (_effectData == null || _effectData.nStartTime <= 0)
        {
            _startDateTime = System.DateTime.Now.Ticks;
            _started = true;
            OnStart();
        }

        SetTarget();
    }

    public void Update()
	{
    	if (_effectData == null)
    		return;

        float time = Time.time - _startTime;

        // nStartTime is in 1/10000 s, so 5000 delays the start by 0.5 s at scale 1; time stays
        // negative until then.
        time -= _effectData.nStartTime * _effectTimeScale / 10000f;

		// A tick is 100 ns, so dividing by 10000 gives milliseconds since the start.
		long nowTime = (System.DateTime.Now.Ticks - _startDateTime) / 10000;

        if (_destroyTime == 0)
            _destroyTime = _effectData.nParam[4] / 10;

        if(nowTime >= _destroyTime)
		{
			_endShow = true;
		}

        if (!_started && time >= 0)
        {
            _startDateTime = System.DateTime.Now.Ticks;
            // While the effect waits, _startDateTime is still 0, so nowTime is huge and _endShow
            // has been set above; clearing it here lets the lifetime run from now.
            _endShow = false;
            _started = true;
            OnStart();
        }
        else if (time >= 0)
        {
            OnUpdate(time);
        }
    }

    protected virtual void OnStart() {}
    protected virtual void SetTarget() { }
    protected virtual void OnUpdate(float time) { }

    public virtual Transform GetTransform()
    {
        return null;
    }

    public virtual ParticleSystem[] GetParticleSystems()
    {
        return new ParticleSystem[0];
    }

    public virtual ParticleEmitter[] GetParticleEmitters()
    {
        return new ParticleEmitter[0];
    }

    public virtual List<Material> GetMaterials ()
    {
        return new List<Material>();
    }

    public virtual bool IsMirror()
    {
        return true;
    }

    /// <summary>
    /// Destroys the whole GameObject this component is on, not just the component; particle effects
    /// override this to fade out first.
    /// </summary>
    public virtual void Interrupt()
    {
        if (gameObject != null)
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Runs as a coroutine only so it can pause emission at once. The callback sits in one field,
    /// so a second call within the 0.3 s replaces the first. Invoke looks up DoShowEndEffect by
    /// name.
    /// </summary>
    protected IEnumerator ShowEndEffect(System.Action callback)
    {
        StartOrPause(false);
        if (callback != null)
        {
            ShowEndEffectCallback = callback;
            Invoke("DoShowEndEffect", 0.3f);
        }
        yield break;
    }

    private System.Action ShowEndEffectCallback = null;

    void DoShowEndEffect()
    {
        ShowEndEffectCallback();
    }

    public void WaitForSkillTime (float waitTime)
    {
        if (_started && !_endShow)
        {
            // _destroyTime is in milliseconds, hence the scale by 1000; turning looping on keeps
            // the particles alive for the longer lifetime.
            _destroyTime += (int)waitTime * 1000;
            ParticleSystemsLoop(true);
        }
        
        if (!_started)
        {
            // Before the start, moving the reference time forward pushes the delayed start back by
            // waitTime seconds.
            _startTime += waitTime;
        }
    }

    public void CutInEndEffect ()
    {
        if (_started && !_endShow)
            _endShow = true;
    }

    /// <summary>
    /// Acts only when a subclass exposes a transform; switching each system off and on again
    /// restarts it with the new loop setting.
    /// </summary>
    public void ParticleSystemsLoop(bool flag)
    {
        if (GetTransform() != null)
        {
            ParticleSystem[] particleSystems = GetParticleSystems();
            for (int i = 0; i < particleSystems.Length; i++)
            {
                var pSystem = particleSystems[i];
                if (pSystem == null)
                    continue;
                
                pSystem.loop = flag;
                pSystem.SetActive(false);
                pSystem.SetActive(true);
            }
        }
    }
    
	/// <summary>
	/// false stops new particles while the live ones finish; true resumes emission.
	/// </summary>
	public void StartOrPause(bool flag = false)
	{
		if (GetTransform() != null)
		{
			ParticleSystem[] particleSystems = GetParticleSystems();
			for (int i = 0; i < particleSystems.Length; i++)
			{
				var pSystem = particleSystems[i];
				if (pSystem == null)
					continue;

				var emission = pSystem.emission;
				emission.enabled = flag;
			}

			ParticleEmitter[] particleEmitters = GetParticleEmitters();
			for (int i = 0; i < particleEmitters.Length; i++)
			{
				var pEmitter = particleEmitters[i];
				if (pEmitter == null)
					continue;
				
				pEmitter.emit = flag;
			}
		}
	}

    /// <summary>
    /// Sets playbackSpeed on each system from GetParticleSystems; the base returns an empty array,
    /// so nothing changes unless a subclass overrides it.
    /// </summary>
    public void SetPlaySpeed(float speed) {
		ParticleSystem[] particleSystems = GetParticleSystems();
		for (int i = 0; i < particleSystems.Length; i++) {
	        particleSystems[i].playbackSpeed = speed;
	    }
    }
}
