/*
 * Moves a battle projectile and manages its effects. SetFlyObj stores the logical position, speed
 * and direction, and FlyObjMove then steps it each frame through BattleCalcBase.ActArrowMove.
 * FlyToTarget instead moves it toward a transform, then times the attacker effects' removal and
 * destroys itself. SetPrevEffects keeps the attacker effects alive while the projectile is in
 * flight, and OnDestroy releases them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using TELRELIN.Battle;

using TELRELIN.Network.Protocols.GameClient.GameServer;

public class FlyObj : MonoBehaviour
{
	[HideInInspector]
	public long					m_HitHolder;
	[HideInInspector]
	public long					m_FlyObjID;
	[HideInInspector]
	public Vector3					ScaleBase = Vector3.one;

	private fVector2				m_vPos;
	private int					m_FlySpeed;

	private float					m_MoveX;
	private float					m_MoveY;
	
	public List<Effect>				m_Effects = new List<Effect>();
	public List<Effect>				m_FlyEffects = new List<Effect>();

	private bool					m_Stop;

	public void SetFlyObj(long lHitHolder, fVector2 vPos, int iFlySpeed, float fMoveX, float fMoveY, long lFlyObjID)
	{
		m_HitHolder = lHitHolder;
		m_FlyObjID = lFlyObjID;
		m_vPos = vPos;
		m_FlySpeed = iFlySpeed;
		m_MoveX = fMoveX;
		m_MoveY = fMoveY;

		transform.localPosition = BattleMain._instance.ChangeToVector3(m_vPos);
		// A negative fMoveX keeps the normal scale; any other value flips X.
		ScaleBase = fMoveX < 0 ? Vector3.one : new Vector3(-1, 1, 1);
	}

	public bool FlyObjMove(float difTime)
	{
		if ( true == m_Stop )
			return false;

		// The limits are ±640 by ±360 around the parent. True means the projectile has left that
		// area; false means it is still flying or has stopped.
		if (		   transform.localPosition.x > 640
					|| transform.localPosition.x < -640
					|| transform.localPosition.y > 360
					|| transform.localPosition.y < -360 )
			return true;

		m_vPos = GetMove(difTime);
		Vector3 to = BattleMain._instance.ChangeToVector3(m_vPos);
		transform.localPosition = to;
		
		return false;
	}

	public fVector2 GetMove(float difTime)
	{
		return BattleCalcBase.ActArrowMove(m_vPos.Clone(), m_FlySpeed, m_MoveX, m_MoveY, difTime);
	}

	internal Vector3			tarPos;
	internal float			removeDelay;
	internal int				destroyPrevEffDelay;

	public IEnumerator FlyToTarget(Transform tarTrans, int speed)
	{
		var displacementX = 0f;
		var displacementY = 0f;
		
		var effectFirst = m_FlyEffects.ElementAtOrDefault(0);
		if (effectFirst != null && effectFirst._effectData != null)
		{
			displacementX = effectFirst._effectData.nParam[1];
			displacementY = effectFirst._effectData.nParam[2];
		}
		
		// The aim point subtracts the first fly effect's offset (nParam[1], nParam[2]), so the
		// effect rather than the object's origin reaches the target.
		Vector3 targetPos = tarTrans.position - new Vector3(displacementX, displacementY, 0f);
		
		var startTime = Time.time;
		tarPos = tarTrans.position;
		
		// Matching the target's depth means the distance check below depends only on X and Y.
		transform.position = new Vector3(transform.position.x, transform.position.y, tarTrans.position.z);

		// Ends within 10 units of the aim point, or as soon as the target is destroyed.
		while (tarTrans && Vector3.Distance(transform.position, targetPos) > 10.0f)
		{
			transform.position = Vector3.MoveTowards(transform.position, targetPos, Time.deltaTime*speed);
			yield return null;
		}
		
		// Attacker effects live for the flight time plus destroyPrevEffDelay. For example, a 0.4 s
		// flight with a delay of 200 gives 600 ms.
		int destroyTime = (int)( ( Time.time - startTime )*1000 ) + destroyPrevEffDelay;
		foreach (Effect e in m_Effects)
		{
			if (e is EffectAttackerParticle)
				e._destroyTime = destroyTime;
		}

		foreach (Effect e in m_FlyEffects)
		{
			if (e is EffectFlyObjectParticle)
			{
				foreach (ParticleSystem ps in e.GetComponentsInChildren<ParticleSystem>())
					ps.loop = false;
			}
		}

		Invoke("DestroySelf", removeDelay);
	}
	
	void DestroySelf()
	{
		GameObject.Destroy(gameObject);
	}

	internal void SetPrevEffects(List<Effect> atkEffects)
	{
		m_Effects = atkEffects;

		foreach (Effect e in atkEffects)
		{
			if (e is EffectAttackerParticle)
				e._destroyTime = int.MaxValue;
		}
	}

	public void OnDestroy()
	{
		// m_Stop stops the release from running twice, and it also makes FlyObjMove stop moving.
		if ( true == m_Stop )
			return;
		m_Stop = true;

		foreach(Effect eff in m_Effects)
		{
			if(null != eff)
			{
				eff._startDateTime = DateTime.Now.Ticks;
				eff._endShow = false;
				eff._canDelete = true;
			}
		}
	}
}
