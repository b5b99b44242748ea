/*
 * Loops a short scripted scene for as long as the object stays enabled: hero and monster walk,
 * both play at1, the hero switches to fp while the monster plays dg, then a win sprite animates
 * before everything is put back and the loop starts over. OnEnable resets the start positions and
 * launches Play. Play is a state machine over m_Type that runs one state per pass and sets the
 * next state before breaking.
 */
using System.Collections;
using UnityEngine;

public class ExplanationAnimation0101 : MonoBehaviour
{
	public enum Type : byte
	{
		None,
		Move,
		Attack,
		MonsterHurt,
		ShowWin,
	}

	public GameObject		m_HeroSD;
	public GameObject		m_MonsterSD;
	public UISprite			m_WinSprite;

	private Type			m_Type;

	void OnEnable()
	{
		m_HeroSD.SetActive(true);
		m_MonsterSD.SetActive(true);
		m_WinSprite.SetActive(false);
		m_HeroSD.transform.localPosition = new Vector3(-180, -200, -10);
		m_MonsterSD.transform.localPosition = new Vector3(180, -200, -10);
		m_Type = Type.Move;
		StartCoroutine(Play());
	}

	private IEnumerator Play()
	{
		while (true)
		{
			switch(m_Type)
			{
			case Type.Move:
				m_HeroSD.GetComponentInChildren<SkeletonAnimation>().AnimationName = "wk";
				m_MonsterSD.GetComponentInChildren<SkeletonAnimation>().AnimationName = "wk";
				// 40 steps of -2 along each object's own x axis, one per fixed update, so each
				// moves 80 units before the attack starts.
				for (int _nIndex = 0; _nIndex < 40; _nIndex++)
				{
					m_HeroSD.transform.Translate(-2, 0, 0);
					m_MonsterSD.transform.Translate(-2, 0, 0);
					yield return new WaitForFixedUpdate();
				}
				m_Type = Type.Attack;
				break;

			case Type.Attack:
				m_HeroSD.GetComponentInChildren<SkeletonAnimation>().AnimationName = "at1";
				m_MonsterSD.GetComponentInChildren<SkeletonAnimation>().AnimationName = "at1";
				yield return new WaitForSeconds(1);
				m_Type = Type.MonsterHurt;
				break;

			case Type.MonsterHurt:
				m_HeroSD.GetComponentInChildren<SkeletonAnimation>().AnimationName = "fp";
				m_MonsterSD.GetComponentInChildren<SkeletonAnimation>().AnimationName = "dg";
				yield return new WaitForSeconds(1);
				m_Type = Type.ShowWin;
				break;

			case Type.ShowWin:
				m_HeroSD.SetActive(false);
				m_MonsterSD.SetActive(false);
				m_WinSprite.SetActive(true);
				// Frame names come from appending the index, giving win_01 through win_09 and then
				// win_010; at 0.1 s each plus the 0.4 s hold, the win shows for about 1.4 s.
				for (int _nIndex = 1; _nIndex <= 10; ++_nIndex)
				{
					m_WinSprite.spriteName = "win_0" + _nIndex;
					yield return new WaitForSeconds(0.1f);
				}
				yield return new WaitForSeconds(0.4f);
				m_HeroSD.SetActive(true);
				m_MonsterSD.SetActive(true);
				m_WinSprite.SetActive(false);
				// Same positions as OnEnable, so every Move pass starts from the same spot.
				m_HeroSD.transform.localPosition = new Vector3(-180, -200, -10);
				m_MonsterSD.transform.localPosition = new Vector3(180, -200, -10);
				m_Type = Type.Move;
				break;
			}

			// Every pass ends with one fixed-update wait, so a state change takes effect on the
			// next physics step.
			yield return new WaitForFixedUpdate();
		}
	}
}
