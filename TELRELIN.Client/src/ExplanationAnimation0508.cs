/*
 * Loops a tutorial animation in which a finger appears, moves diagonally to a hero icon and drags
 * it left. The drop shows a hero figure and switches the tag background to its filled sprite for
 * one second. Play is a coroutine state machine on m_Type that advances once per physics update.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 副英雄替换说明动画
/// </summary>
public class ExplanationAnimation0508 : MonoBehaviour {
	public UISprite m_Finger;
	public UISprite m_HeroIcon;
	public UISprite m_HeroTagBackground;
	public GameObject m_HeroSD;
	Type m_Type;

	void OnEnable() {
		m_Finger.transform.localPosition = new Vector3(270, -210, -15);
		m_HeroIcon.transform.localPosition = new Vector3(170, -100, -10);
		m_HeroIcon.SetActive(false);
		m_HeroSD.SetActive(false);
		m_HeroTagBackground.spriteName = "hero tag background_null";
		m_Type = Type.FingerMove;
		StartCoroutine(Play());
	}

	IEnumerator Play() {
		while (true) {
			switch (m_Type) {
			case Type.None:
				break;
			case Type.FingerMove:
				// Showing the finger takes a pass of its own, so movement starts on the following
				// physics update.
				if (m_Finger.isActiveAndEnabled) {
					if (m_Finger.transform.localPosition.x > 200 && m_Finger.transform.localPosition.y < -140) {
						m_Finger.transform.Translate(new Vector3(-5, 5, 0));
					} else if (m_Finger.transform.localPosition.x <= 200 && m_Finger.transform.localPosition.y >= -140) {
						m_Type = Type.FingerDrag;
					}
				} else {
					m_Finger.SetActive(true);
				}
				break;
			case Type.FingerDrag:
				if (m_HeroIcon.isActiveAndEnabled) {
					if (m_Finger.transform.localPosition.x > -130) {
						m_Finger.transform.Translate(new Vector3(-5, 0, 0));
						m_HeroIcon.transform.Translate(new Vector3(-5, 0, 0));
					} else if (m_Finger.transform.localPosition.x <= -130) {
						m_Finger.SetActive(false);
						m_HeroIcon.SetActive(false);
						// Positions go back to the OnEnable values, so the next loop starts from
						// the same place.
						m_Finger.transform.localPosition = new Vector3(270, -210, -15);
						m_HeroIcon.transform.localPosition = new Vector3(170, -100, -10);
						m_Type = Type.ShowHeroSD;
					}
				} else {
					m_HeroIcon.SetActive(true);
				}
				break;
			case Type.ShowHeroSD:
				// The first pass only shows the hero figure. The next pass swaps the tag sprite,
				// waits one second, then hides the figure and restores the empty sprite.
				if (m_HeroSD.activeSelf) {
					m_HeroTagBackground.spriteName = "hero tag background_exist";
					yield return new WaitForSeconds(1.0f);
					m_HeroSD.SetActive(false);
					m_HeroTagBackground.spriteName = "hero tag background_null";
					m_Type = Type.FingerMove;
				} else {
					m_HeroSD.SetActive(true);
				}
				break;
			}
			yield return new WaitForFixedUpdate();
		}
	}

	public enum Type : byte {
		None = 0,
		FingerMove = 1,
		FingerDrag = 2,
		ShowHeroSD = 3,
	}
}
