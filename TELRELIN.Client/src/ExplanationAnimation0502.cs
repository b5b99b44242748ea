/*
 * Loops a tutorial animation: a finger sprite slides right to the second weapon and taps it, then
 * slides left to the first weapon and taps that. OnEnable resets the sprites and label and starts
 * Play, a coroutine that works as a state machine on m_Type. Slide states move one step per
 * physics update until the finger's local x passes a limit. Tap states spawn a brief particle
 * effect on the third weapon, swap its sprite and label, and wait one second.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 副英雄说明动画
/// </summary>
public class ExplanationAnimation0502 : MonoBehaviour {
	public UISprite m_Finger;
	public UISprite m_Weapon01;
	public UISprite m_Weapon01Light;
	public UISprite m_Weapon02;
	public UISprite m_Weapon02Light;
	public UISprite m_Weapon03;
	public UILabel m_Weapon03Label;
	GameObject m_Weapon03EffectObject;
	/// <summary>
	/// Current step of the loop. Play reads it on each pass, slide states hand over to tap states,
	/// and tap states set the next slide.
	/// </summary>
	Type m_Type;

	void OnEnable() {
		m_Finger.transform.localPosition = new Vector3(-100, -100, -10);
		m_Weapon01Light.SetActive(false);
		m_Weapon02Light.SetActive(false);
		m_Weapon03.spriteName = "7";
		m_Weapon03Label.text = "Skill 1";
		// Unity's null check is false for a destroyed object. So this only removes an effect whose
		// one-second timed Destroy has not run yet, when the component is re-enabled within that
		// second.
		if (m_Weapon03EffectObject != null) {
			DestroyImmediate(m_Weapon03EffectObject);
		}
		m_Type = Type.Right;
		StartCoroutine(Play());
	}

	IEnumerator Play() {
		// Every pass ends with WaitForFixedUpdate, so each slide advances one step per physics
		// update. None only idles.
		while (true) {
			switch (m_Type) {
			case Type.None:
				break;
			case Type.Right:
				if (m_Finger.transform.localPosition.x < 180.0f) {
					m_Finger.transform.Translate(5.0f, 0.0f, 0.0f);
					// On the way from local x -100 to 180, the second weapon's highlight turns on
					// once the finger crosses 100. It stays on until the tap turns it off.
					if (m_Finger.transform.localPosition.x >= 100 && !m_Weapon02Light.isActiveAndEnabled) {
						m_Weapon02Light.SetActive(true);
					}
				} else if (m_Finger.transform.localPosition.x >= 180.0f) {
					m_Type = Type.RightClick;
				}
				break;
			case Type.RightClick:
				// Finger and weapon are nudged by (+2, -2) here and back by (-2, +2) a few lines
				// later. There is no yield in between, so both end the frame where they started.
				m_Finger.transform.localPosition = new Vector3(m_Finger.transform.localPosition.x + 2.0f, m_Finger.transform.localPosition.y - 2.0f, m_Finger.transform.localPosition.z);
				m_Weapon02.transform.localPosition = new Vector3(m_Weapon02.transform.localPosition.x + 2.0f, m_Weapon02.transform.localPosition.y - 2.0f, m_Weapon02.transform.localPosition.z);
				// The effect is placed at the third weapon through InitTransform with offset (0,
				// 0, -300). It is then moved to the Main layer and handed to the render-queue
				// helper. The field keeps it so OnEnable can remove it.
				m_Weapon03EffectObject = Instantiate(GData.dataLoadManager.LoadObject("Data/par/Skill/100061/100061buff")) as GameObject;
				GameMainObject.InitTransform(m_Weapon03.transform, m_Weapon03EffectObject.transform, new Vector3(0, 0, -300));
				NGUITools.SetLayer(m_Weapon03EffectObject, LayerMask.NameToLayer("Main"));
				RenderQueueController.AddRenderQueueController(m_Weapon03EffectObject);
				Destroy(m_Weapon03EffectObject, 1.0f);
				m_Finger.transform.localPosition = new Vector3(m_Finger.transform.localPosition.x - 2.0f, m_Finger.transform.localPosition.y + 2.0f, m_Finger.transform.localPosition.z);
				m_Weapon02.transform.localPosition = new Vector3(m_Weapon02.transform.localPosition.x - 2.0f, m_Weapon02.transform.localPosition.y + 2.0f, m_Weapon02.transform.localPosition.z);
				m_Weapon02Light.SetActive(false);
				m_Weapon03.spriteName = "weapon";
				m_Weapon03Label.text = "Skill 2";
				yield return new WaitForSeconds(1.0f);
				m_Type = Type.Left;
				break;
			case Type.Left:
				if (m_Finger.transform.localPosition.x > -100.0f) {
					m_Finger.transform.Translate(-5.0f, 0.0f, 0.0f);
					// This mirrors the right slide. The first weapon lights at local x -55, and
					// the tap fires at -100, the same x that OnEnable starts from.
					if (m_Finger.transform.localPosition.x <= -55 && !m_Weapon01Light.isActiveAndEnabled) {
						m_Weapon01Light.SetActive(true);
					}
				} else if (m_Finger.transform.localPosition.x <= -100.0f) {
					m_Type = Type.LeftClick;
				}
				break;
			case Type.LeftClick:
				m_Finger.transform.localPosition = new Vector3(m_Finger.transform.localPosition.x + 2.0f, m_Finger.transform.localPosition.y - 2.0f, m_Finger.transform.localPosition.z);
				m_Weapon01.transform.localPosition = new Vector3(m_Weapon01.transform.localPosition.x + 2.0f, m_Weapon01.transform.localPosition.y - 2.0f, m_Weapon01.transform.localPosition.z);
				m_Weapon03EffectObject = Instantiate(GData.dataLoadManager.LoadObject("Data/par/Skill/100061/100061buff")) as GameObject;
				GameMainObject.InitTransform(m_Weapon03.transform, m_Weapon03EffectObject.transform, new Vector3(0, 0, -300));
				NGUITools.SetLayer(m_Weapon03EffectObject, LayerMask.NameToLayer("Main"));
				RenderQueueController.AddRenderQueueController(m_Weapon03EffectObject);
				Destroy(m_Weapon03EffectObject, 1.0f);
				m_Finger.transform.localPosition = new Vector3(m_Finger.transform.localPosition.x - 2.0f, m_Finger.transform.localPosition.y + 2.0f, m_Finger.transform.localPosition.z);
				m_Weapon01.transform.localPosition = new Vector3(m_Weapon01.transform.localPosition.x - 2.0f, m_Weapon01.transform.localPosition.y + 2.0f, m_Weapon01.transform.localPosition.z);
				m_Weapon01Light.SetActive(false);
				m_Weapon03.spriteName = "7";
				m_Weapon03Label.text = "Skill 1";
				yield return new WaitForSeconds(1.0f);
				m_Type = Type.Right;
				break;
			}
			yield return new WaitForFixedUpdate();
		}
	}

	public enum Type : byte {
		None = 0,
		Right = 1,
		Left = 2,
		RightClick = 3,
		LeftClick = 4,
	}
}
