/*
 * Base component for timed battle effects. Init caches the battle components, then either starts
 * the effect at once or leaves it waiting on a delay from _effectData. Update runs that delay and
 * the lifetime, and calls the OnStart and OnUpdate hooks that subclasses override. Cut-in code
 * stretches or ends the lifetime through WaitForSkillTime and CutInEndEffect.
 */
using TELRELIN.GameData;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Effect : MonoBehaviour
{
	protected BattleMain _battleMain;

	protected BattleUnit _battleUnit;

	public Vector3 _targetPos = Vector3.zero;

	public BattleUnit _targetUnit;

	/// <summary>
	/// Lifetime in milliseconds, counted from _startDateTime; 0 means Update reads it from the
	/// effect data.
	/// </summary>
	public int _destroyTime = 0;

	protected FlyObj _flyObj;

	/// <summary>
	/// Unity time, in seconds, that the start delay is measured from.
	/// </summary>
	protected float _startTime;

	public bool _started = false;

	public bool _endShow;

	public bool _interrupted;

	public long _startDateTime;

	public bool m_IsNormal;

	public bool _canDelete = true;

	internal float _effectTimeScale = 1f;

	public long _effectID;

	public _EFFECTDATA_ _effectData;

	private Action ShowEndEffectCallback;

	public void Init()
	{
		// Without a battle instance, nothing is cached or started here.
		if (BattleMain._instance == null)
		{
			return;
		}
		_battleMain = BattleMain._instance;
		_battleUnit = GetComponent<BattleUnit>();
		_flyObj = GetComponent<FlyObj>();
		_startTime = Time.time;
		// With no data, or a delay of zero or less, the effect starts immediately; otherwise
		// Update starts it once the delay has passed.
		if (_effectData == null || _effectData.nStartTime <= 0)
		{
			_startDateTime = DateTime.Now.Ticks;
			_started = true;
			OnStart();
		}
		SetTarget();
	}

	public void Update()
	{
		if (_effectData != null)
		{
			float num = Time.time - _startTime;
			// The delay is in ten-thousandths of a second: nStartTime 5000 at scale 1 keeps num
			// negative for 0.5 s.
			num -= (float)_effectData.nStartTime * _effectTimeScale / 10000f;
			// DateTime ticks are 100 ns each, so dividing by 10000 gives milliseconds.
			long elapsedMs = (DateTime.Now.Ticks - _startDateTime) / 10000;
			if (_destroyTime == 0)
			{
				// Milliseconds, e.g. nParam[4] 20000 gives 2000.
				_destroyTime = _effectData.nParam[4] / 10;
			}
			if (elapsedMs >= _destroyTime)
			{
				_endShow = true;
			}
			// Before a delayed start, _startDateTime may still be 0, so _endShow can already be
			// true; starting resets the clock and clears it.
			if (!_started && num >= 0f)
			{
				_startDateTime = DateTime.Now.Ticks;
				_endShow = false;
				_started = true;
				OnStart();
			}
			else if (num >= 0f)
			{
				OnUpdate(num);
			}
		}
	}

	protected virtual void OnStart()
	{
	}

	protected virtual void SetTarget()
	{
	}

	protected virtual void OnUpdate(float time)
	{
	}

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

	public virtual List<Material> GetMaterials()
	{
		return new List<Material>();
	}

	public virtual bool IsMirror()
	{
		return true;
	}

	public virtual void Interrupt()
	{
		if (base.gameObject != null)
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}

	protected IEnumerator ShowEndEffect(Action callback)
	{
		StartOrPause();
		if (callback != null)
		{
			ShowEndEffectCallback = callback;
			// Invoke looks the method up by its name string, so the string must match
			// DoShowEndEffect.
			Invoke("DoShowEndEffect", 0.3f);
		}
		yield break;
	}

	private void DoShowEndEffect()
	{
		ShowEndEffectCallback();
	}

	public void WaitForSkillTime(float waitTime)
	{
		if (_started && !_endShow)
		{
			// A running effect lives longer by the wait in milliseconds (1.5 s adds 1500), and its
			// particles are set to loop.
			_destroyTime += (int)(waitTime * 1000);
			ParticleSystemsLoop(true);
		}
		if (!_started)
		{
			// A waiting effect has its delay pushed back instead.
			_startTime += waitTime;
		}
	}

	public void CutInEndEffect()
	{
		if (_started && !_endShow)
		{
			_endShow = true;
		}
	}

	public void ParticleSystemsLoop(bool flag)
	{
		// With no transform from the subclass, no particles are touched.
		if (!(GetTransform() != null))
		{
			return;
		}
		ParticleSystem[] particleSystems = GetParticleSystems();
		foreach (ParticleSystem particleSystem in particleSystems)
		{
			if (!(particleSystem == null))
			{
				particleSystem.loop = flag;
				UnityEngineExtension.SetActive(particleSystem, false);
				UnityEngineExtension.SetActive(particleSystem, true);
			}
		}
	}

	/// <summary>
	/// A flag of false, the default, stops emission on every system and emitter; true resumes it.
	/// </summary>
	public void StartOrPause(bool flag = false)
	{
		if (!(GetTransform() != null))
		{
			return;
		}
		ParticleSystem[] particleSystems = GetParticleSystems();
		foreach (ParticleSystem particleSystem in particleSystems)
		{
			if (!(particleSystem == null))
			{
				ParticleSystem.EmissionModule emission = particleSystem.emission;
				emission.enabled = flag;
			}
		}
		ParticleEmitter[] particleEmitters = GetParticleEmitters();
		foreach (ParticleEmitter particleEmitter in particleEmitters)
		{
			if (!(particleEmitter == null))
			{
				particleEmitter.emit = flag;
			}
		}
	}

	public void SetPlaySpeed(float speed)
	{
		ParticleSystem[] particleSystems = GetParticleSystems();
		foreach (ParticleSystem particleSystem in particleSystems)
		{
			particleSystem.playbackSpeed = speed;
		}
	}
}
