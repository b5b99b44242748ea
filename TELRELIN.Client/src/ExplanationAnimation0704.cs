/*
 * Loops a three-part tutorial while a highlight frame moves down through three rows. At y 110 the
 * hero figure's skeleton animation plays for two seconds. At y -35 the lock's tween runs while its
 * sprite flips between locked and unlocked every half second. At y -180 the heart's tween runs
 * while the label counts 0%, 50%, 100% at 0.8-second intervals. Play is a coroutine state machine
 * on m_Type.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 酒馆锁定说明动画
/// </summary>
public class ExplanationAnimation0704 : MonoBehaviour {
	public UISprite m_LightFrame;
	public GameObject m_HeroSD;
	public UISprite m_Lock;
	public UISprite m_Heart;
	public UILabel m_Reputation;
	Type m_Type;

	void OnEnable() {
		m_Lock.spriteName = "lock_locked";
		// Tweens start disabled so only the highlighted row moves. Each state enables its own
		// tween and disables it before passing on.
		m_Lock.GetComponent<TweenPosition>().enabled = false;
		m_Reputation.text = "100%";
		m_Heart.GetComponent<TweenPosition>().enabled = false;
		m_Type = Type.Hero;
		StartCoroutine(Play());
	}

	IEnumerator Play() {
		while (true) {
			switch (m_Type) {
			case Type.None:
				break;
			case Type.Hero:
				m_LightFrame.transform.localPosition = new Vector3(0, 110, 0);
				// Enabling the SkeletonAnimation plays the figure. Disabling it after two seconds
				// freezes the figure until the next loop.
				m_HeroSD.GetComponentInChildren<SkeletonAnimation>().enabled = true;
				yield return new WaitForSeconds(2.0f);
				m_HeroSD.GetComponentInChildren<SkeletonAnimation>().enabled = false;
				m_Type = Type.Stage;
				break;
			case Type.Stage:
				m_LightFrame.transform.localPosition = new Vector3(0, -35, 0);
				m_Lock.GetComponent<TweenPosition>().enabled = true;
				m_Lock.spriteName = "lock_unlocked";
				yield return new WaitForSeconds(0.5f);
				m_Lock.spriteName = "lock_locked";
				yield return new WaitForSeconds(0.5f);
				m_Lock.spriteName = "lock_unlocked";
				yield return new WaitForSeconds(0.5f);
				m_Lock.spriteName = "lock_locked";
				yield return new WaitForSeconds(0.5f);
				m_Lock.GetComponent<TweenPosition>().enabled = false;
				m_Type = Type.Reputation;
				break;
			case Type.Reputation:
				m_LightFrame.transform.localPosition = new Vector3(0, -180, 0);
				m_Heart.GetComponent<TweenPosition>().enabled = true;
				m_Reputation.text = "0%";
				yield return new WaitForSeconds(0.8f);
				m_Reputation.text = "50%";
				yield return new WaitForSeconds(0.8f);
				m_Reputation.text = "100%";
				yield return new WaitForSeconds(0.8f);
				m_Heart.GetComponent<TweenPosition>().enabled = false;
				m_Type = Type.Hero;
				break;
			}
			yield return new WaitForFixedUpdate();
		}
	}

	public enum Type : byte {
		None = 0,
		Hero = 1,
		Stage = 2,
		Reputation = 3,
	}
}
