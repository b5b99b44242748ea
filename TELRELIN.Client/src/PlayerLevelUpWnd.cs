/*
 * Level-up popup that shows level and AP before and after and loops an arrow animation. A click on
 * the window runs the optional back callback and destroys it.
 */
using System;
using System.Collections;
using UnityEngine;

public class PlayerLevelUpWnd : MonoBehaviour
{
	public UILabel m_LevelBefore;

	public UILabel m_LevelNow;

	public UILabel m_APBefore;

	public UILabel m_APNow;

	private Action _BackAction;

	private Coroutine m_AnimationArrow;

	public UISprite[] m_SpriteArrow;

	private void Start()
	{
		UIEventListener.Get(base.gameObject).onClick = OnClickBtn;
	}

	private IEnumerator AnimationArrow()
	{
		// Steps every 0.5 s: index 0 shows arrow 0, 1 shows arrows 0-1, 2 shows arrows 0-2, 3
		// hides all, then it goes back to 0.
		int index = 0;
		// The condition holds for every index, so the loop runs until the coroutine is stopped or
		// the object is destroyed.
		while (index >= 0 || index < 4)
		{
			for (int i = 0; i < m_SpriteArrow.Length; i++)
			{
				if (i <= index && index != 3)
				{
					UnityEngineExtension.SetActive(m_SpriteArrow[i], true);
				}
				else
				{
					UnityEngineExtension.SetActive(m_SpriteArrow[i], false);
				}
			}
			if (index >= 3)
			{
				index = 0;
			}
			else
			{
				index++;
			}
			yield return new WaitForSeconds(0.5f);
		}
	}

	public void SetData(ushort levelBefore, ushort leveNow, ushort apBefore, ushort apNow, Action backAction = null)
	{
		m_LevelBefore.text = levelBefore.ToString();
		m_LevelNow.text = leveNow.ToString();
		m_APBefore.text = apBefore.ToString();
		m_APNow.text = apNow.ToString();
		_BackAction = backAction;
	}

	public void PlayAnimationArrow()
	{
		// Stops a running loop first so only one coroutine drives the arrows.
		if (m_AnimationArrow != null)
		{
			StopCoroutine(m_AnimationArrow);
		}
		m_AnimationArrow = StartCoroutine(AnimationArrow());
	}

	private void OnClickBtn(GameObject obj)
	{
		if (_BackAction != null)
		{
			_BackAction();
		}
		UnityEngine.Object.Destroy(base.gameObject);
	}
}
