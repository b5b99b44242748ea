/*
 * Timed effect component that starts itself from Unity's Start instead of an Init call. Start
 * caches the battle singleton and fly object and runs OnStart at once when there is no start
 * delay. Otherwise Update starts the effect after nStartTime/10000 s, then passes the time elapsed
 * since the delay to OnUpdate. The nParam[4] lifetime sets m_bEndShow for subclasses to react to.
 * Interrupt by default removes only the component, and ShowEndEffect pauses emission before a
 * delayed callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TELRELIN.GameData;

/// <summary>
/// Older timed effect base with m_ names; the lifetime check converts elapsed ticks to seconds.
/// </summary>
public class VirtualEffectBase : MonoBehaviour
{
	protected BattleMain m_BattleMain;
	protected FlyObj m_FlyObj;

	public long m_TarHeroID;

	public Vector3 m_TarPos = Vector3.zero;
	public bool m_CanDelete = true;

	protected float m_fStartTime;
	public bool m_bStarted = false;
	public bool m_bEndShow = false;

	public long m_StartTime = 0;
	public long m_EffectID;
	
	public _EFFECTDATA_ m_EffectData;

	void Start()
	{
		m_BattleMain	= BattleMain._instance;
		m_FlyObj		= GetComponent<FlyObj>();
		m_fStartTime	= Time.time;
		
		if (m_EffectData == null || m_EffectData.nStartTime <= 0)
		{
			m_StartTime = System.DateTime.Now.Ticks;
			m_bStarted = true;
			OnStart();
		}

		SetTarget();
	}
	
	void Update()
	{
		// Seconds elapsed minus the start delay in 1/10000 s, e.g. nStartTime 3000 keeps time
		// negative for 0.3 s; no time scale is applied here.
		float time	= Time.time - m_fStartTime;
		if (m_EffectData != null)
		{
			time	-= m_EffectData.nStartTime / 10000.0f;
		}

		long nowTime = System.DateTime.Now.Ticks - m_StartTime;
		// Reads m_EffectData.nParam only when m_EffectData is set, with the elapsed ticks
		// converted to seconds.
		if(m_EffectData != null && nowTime / (double)System.TimeSpan.TicksPerSecond >= (m_EffectData.nParam[4] / 10000.0f))
		{
			m_bEndShow = true;
		}

		if (!m_bStarted && time >= 0)
		{
			m_StartTime = System.DateTime.Now.Ticks;
			// Clears the m_bEndShow set while waiting, when m_StartTime was still 0 and the
			// elapsed span was large.
			m_bEndShow = false;
			m_bStarted = true;
			OnStart();
		}
		else if (time >= 0)
		{
			OnUpdate(time);
		}
	}
	protected virtual void OnStart() {}
	protected virtual void OnUpdate(float time) {}
	protected virtual void SetTarget() {}
	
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
	/// Removes only this component and leaves the GameObject in place.
	/// </summary>
	public virtual void Interrupt()
	{
		Destroy(this);
	}		
	
	/// <summary>
	/// Pauses emission at once. The single callback slot means a later call replaces a pending one,
	/// and Invoke finds DoShowEndEffect by name 0.3 s later.
	/// </summary>
	protected IEnumerator ShowEndEffect(System.Action callback)
	{
		Pause();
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
	
	/// <summary>
	/// Acts only when a subclass exposes a transform; stops new particles while the live ones
	/// finish.
	/// </summary>
	protected void Pause()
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
				emission.enabled = false;
			}

			ParticleEmitter[] particleEmitters = GetParticleEmitters();
			for (int i = 0; i < particleEmitters.Length; i++)
			{
				var pEmitter = particleEmitters[i];
				if (pEmitter == null)
					continue;
				
				pEmitter.emit = false;
			}
		}
	}
}
