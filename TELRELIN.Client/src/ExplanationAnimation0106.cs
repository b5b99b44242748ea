/*
 * Loops a move demonstration while enabled. The finger slides right, the hero turns and walks
 * right, and the monster plays at1. Then the finger slides back, the hero turns and walks back,
 * and both return to fp. OnEnable resets finger and hero positions and animations and starts Play.
 * Play advances m_Type one pass per fixed update.
 */
using System.Collections;
using UnityEngine;

public class ExplanationAnimation0106 : MonoBehaviour
{
	public enum Type : byte
	{
		None,
		FingerDragRight,
		HeroMoveRight,
		MonsterAttack,
		FingerDragLeft,
		HeroMoveLeft,
	}

	public GameObject		m_HeroSD;
	public GameObject		m_MonsterSD;
	public UISprite			m_Finger;

	private Type			m_Type;

	void OnEnable()
	{
		m_Finger.transform.localPosition = new Vector3(-160, -130, -10);
		m_HeroSD.transform.localPosition = new Vector3(-160, -200, -5);
		m_HeroSD.GetComponentInChildren<SkeletonAnimation>().AnimationName = "fp";
		m_MonsterSD.GetComponentInChildren<SkeletonAnimation>().AnimationName = "fp";
		m_Type = Type.FingerDragRight;
		StartCoroutine(Play());
	}

	private IEnumerator Play()
	{
		while (true)
		{
			switch(m_Type)
			{
			case Type.FingerDragRight:
				if (m_Finger.transform.localPosition.x < 0)
				{
					// From -160 in steps of 10, the finger reaches 0 after 16 passes.
					m_Finger.transform.Translate(new Vector3(10, 0, 0));
				}
				else if (m_Finger.transform.localPosition.x >= 0)
				{
					m_HeroSD.GetComponentInChildren<SkeletonAnimation>().AnimationName = "wk";
					// Both walks use the same Translate(-5, 0, 0) along the hero's own axis. The
					// 180° turn about Y flips that axis, so here the hero moves toward +x, taking
					// 32 passes from -160 to 0 when no parent rotates or scales it.
					m_HeroSD.transform.localRotation = Quaternion.Euler(0, 180, 0);
					m_Type = Type.HeroMoveRight;
				}
				break;

			case Type.HeroMoveRight:
				if (m_HeroSD.transform.localPosition.x < 0)
				{
					m_HeroSD.transform.Translate(new Vector3(-5, 0, 0));
				}
				else if (m_HeroSD.transform.localPosition.x >= 0)
				{
					m_HeroSD.GetComponentInChildren<SkeletonAnimation>().AnimationName = "fp";
					m_Type = Type.MonsterAttack;
				}
				break;

			case Type.MonsterAttack:
				// This state lasts one pass: it only starts at1 and moves straight on, so the
				// monster's animation plays while the finger returns.
				m_MonsterSD.GetComponentInChildren<SkeletonAnimation>().AnimationName = "at1";
				m_Type = Type.FingerDragLeft;
				break;

			case Type.FingerDragLeft:
				// The finger returns 10 per pass from 0 to -160, again 16 passes.
				if (m_Finger.transform.localPosition.x > -160)
				{
					m_Finger.transform.Translate(new Vector3(-10, 0, 0));
				}
				else if (m_Finger.transform.localPosition.x <= -160)
				{
					m_HeroSD.GetComponentInChildren<SkeletonAnimation>().AnimationName = "wk";
					// Turning back to 0 makes the same -5 step move the hero toward -x.
					m_HeroSD.transform.localRotation = Quaternion.Euler(0, 0, 0);
					m_Type = Type.HeroMoveLeft;
				}
				break;

			case Type.HeroMoveLeft:
				if (m_HeroSD.transform.localPosition.x > -160)
				{
					m_HeroSD.transform.Translate(new Vector3(-5, 0, 0));
				}
				else if (m_HeroSD.transform.localPosition.x <= -160)
				{
					m_HeroSD.GetComponentInChildren<SkeletonAnimation>().AnimationName = "fp";
					// The monster keeps at1 until here, when the hero is back at -160.
					m_MonsterSD.GetComponentInChildren<SkeletonAnimation>().AnimationName = "fp";
					m_Type = Type.FingerDragRight;
				}
				break;
			}

			yield return new WaitForFixedUpdate();
		}
	}
}
