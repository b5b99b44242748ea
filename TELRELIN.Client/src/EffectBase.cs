using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Base component for timed battle effects. Start begins the effect at once when there is no data
/// or no nStartTime delay. Otherwise Update waits until that delay, in units of 1/10000 s, has
/// passed. Once started, Update passes the seconds since the delay ended to OnUpdate and raises
/// m_bEndShow after nParam[4]/10000 seconds of wall-clock time. ShowEndEffect and Pause let
/// subclasses stop their particles and finish later through a callback.
/// </summary>
public class EffectBase : MonoBehaviour
{
    public Vector3 m_TarPos = Vector3.zero;
    public bool m_CanDelete = true;

    protected BattleMain m_BattleMain;
    protected FlyObj m_FlyObj;

    public long m_TarHeroID = 0;

    protected float m_fStartTime;
    public bool m_bStarted;
    public bool m_bEndShow;
    public long m_StartTime;

    public long m_EffectID;
    public TELRELIN.GameData._EFFECTDATA_ m_EffectData;

    private void Start()
    {
        m_BattleMain = BattleMain._instance;

        m_FlyObj = GetComponent<FlyObj>();
        m_fStartTime = Time.time;

        if (m_EffectData == null || m_EffectData.nStartTime <= 0)
        {
            m_StartTime = System.DateTime.Now.Ticks;
            m_bStarted = true;
            OnStart();
        }

        SetTarget();
    }

    private void Update()
    {
        float time = Time.time - m_fStartTime;

        if (m_EffectData != null)
        {
            // nStartTime 5000 keeps time negative for the first 0.5 s, so the effect waits.
            time -= m_EffectData.nStartTime / 10000.0f;
        }

        long StartTime = System.DateTime.Now.Ticks - m_StartTime;
        // This compares elapsed DateTime seconds with nParam[4] / 10000. It requires
        // m_EffectData.nParam to have at least five entries.
        if(m_EffectData != null && StartTime / (double)System.TimeSpan.TicksPerSecond >= m_EffectData.nParam[4]/10000.0f)
        {
            m_bEndShow = true;
        }

        if (m_bStarted == false && time >= 0)
        {
            m_StartTime = System.DateTime.Now.Ticks;
            // Clears the end flag that the check above raises while m_StartTime is still 0 before
            // the start.
            m_bEndShow = false;
            m_bStarted = true;
            // On the start frame only OnStart runs; OnUpdate begins on the next frame.
            OnStart();
            return;
        }

        if (time >= 0)
        {
            OnUpdate(time);
        }
    }

    protected virtual void OnStart()
    {
    }

    protected virtual void OnUpdate(float time)
    {
    }

    protected virtual void SetTarget()
    {

    }

    /// <summary>
    /// 获取效果附着目标的 Transform
    /// </summary>
    /// <returns>目标的 Transform，如果值是 null 则不对该对象进行遮罩的操作</returns>
    public virtual Transform GetTransform()
    {
        // With this base value Pause does nothing unless a subclass returns the object the effect
        // is attached to.
        return null;
    }

    /// <summary>
    /// 获取效果附着目标身上的 ParticleSystem[]
    /// </summary>
    /// <returns>附着目标身上存在的 ParticleSystem[]</returns>
    public virtual ParticleSystem[] GetParticleSystems()
    {
        return new ParticleSystem[0];
    }

    /// <summary>
    /// 获取效果附着目标身上的 ParticleEmitter[]
    /// </summary>
    /// <returns>附着目标身上存在的 ParticleEmitter[]</returns>
    public virtual ParticleEmitter[] GetParticleEmitters()
    {
        return new ParticleEmitter[0];
    }

    /// <summary>
    /// 获得效果附着目标身上的 Material[]
    /// </summary>
    /// <returns>附着目标身上的 Material[]</returns>
    public virtual List<Material> GetMaterials()
    {
        return new List<Material>();
    }

    /// <summary>
    /// 该效果是否需要镜像
    /// </summary>
    /// <returns>镜像值</returns>
    public virtual bool IsMirror()
    {
        return true;
    }

    public virtual void Interrupt()
    {
        // Interrupting a plain effect removes it at once; subclasses override this to stop
        // emission first.
        Destroy(this);
    }

    protected System.Collections.IEnumerator ShowEndEffect(System.Action callback)
    {
        // The coroutine ends on its first step, and the delayed callback comes from Invoke. Invoke
        // looks the method up by the name DoShowEndEffect, so renaming that method breaks it. A
        // null callback only pauses.
        Pause();
        if (callback != null)
        {
            ShowEndEffectCallback = callback;
            Invoke("DoShowEndEffect", 0.3f);
        }
        yield break;
    }

    /// <summary>
    /// 停止效果的粒子发射
    /// </summary>
    protected void Pause()
    {
        if (GetTransform() != null)
        {
            foreach (var item in GetParticleSystems())
            {
                if (item != null)
                {
                    ParticleSystem.EmissionModule emission = item.emission;
                    emission.enabled = false;
                }
            }
            foreach (var item in GetParticleEmitters())
            {
                if (item != null)
                {
                    item.emit = false;
                }
            }
        }
    }

    private System.Action ShowEndEffectCallback;
    private void DoShowEndEffect()
    {
        ShowEndEffectCallback();
    }
}
