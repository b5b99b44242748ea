/*
 * Loops a tutorial for breaking down equipment. The button is pressed, a three-arrow sprite runs
 * through five frames, then three equipment slots each show an item with a brief particle effect
 * before the scene resets. OnEnable restores the empty look, removes effects left from a previous
 * run and starts Play, a coroutine state machine on m_Type. Each full cycle spends 2.5 seconds in
 * timed waits (0.5 + 1.0 + 1.0), plus one physics update per state.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 装备分解说明动画
/// </summary>
public class ExplanationAnimation0706 : MonoBehaviour {
	public UISprite m_BreakButton;
	public UISprite m_ThreeArrow;
	public UISprite m_Equip01;
	public UILabel m_Equip01Text;
	public UISprite m_Equip02;
	public UILabel m_Equip02Text;
	public UISprite m_Equip03;
	public UILabel m_Equip03Text;
	/// <summary>
	/// Latest effect for each slot, kept so OnEnable can remove any that is still alive.
	/// </summary>
	GameObject m_EffectObject01;
	GameObject m_EffectObject02;
	GameObject m_EffectObject03;
	Type m_Type;

	void OnEnable() {
		m_BreakButton.spriteName = "break down button_normal";
		m_Equip01.spriteName = "equip background";
		m_Equip01Text.SetActive(false);
		m_Equip02.spriteName = "equip background";
		m_Equip02Text.SetActive(false);
		m_Equip03.spriteName = "equip background";
		m_Equip03Text.SetActive(false);
		m_ThreeArrow.spriteName = "arrow_three_1";
		// Effects destroy themselves after 0.2 seconds, and Unity's null check is false once that
		// has happened. So only an effect still alive when the component is re-enabled is removed
		// here.
		if (m_EffectObject01 != null) {
			DestroyImmediate(m_EffectObject01);
		}
		if (m_EffectObject02 != null) {
			DestroyImmediate(m_EffectObject02);
		}
		if (m_EffectObject03 != null) {
			DestroyImmediate(m_EffectObject03);
		}
		m_Type = Type.ClickBreakButton;
		StartCoroutine(Play());
	}

	IEnumerator Play() {
		while (true) {
			switch (m_Type) {
			case Type.None:
				break;
			case Type.ClickBreakButton:
				// The short wait before the press sprite and the longer one after it make a
				// 0.5-second tap.
				yield return new WaitForSeconds(0.1f);
				m_BreakButton.spriteName = "break down button_press";
				yield return new WaitForSeconds(0.4f);
				m_BreakButton.spriteName = "break down button_normal";
				m_Type = Type.ThreeArrowRun;
				break;
			case Type.ThreeArrowRun:
				// Frames 2 to 6 play at 0.2-second intervals. Frame 1 is the rest frame, which
				// ShowEquips restores at the end.
				m_ThreeArrow.spriteName = "arrow_three_2";
				yield return new WaitForSeconds(0.2f);
				m_ThreeArrow.spriteName = "arrow_three_3";
				yield return new WaitForSeconds(0.2f);
				m_ThreeArrow.spriteName = "arrow_three_4";
				yield return new WaitForSeconds(0.2f);
				m_ThreeArrow.spriteName = "arrow_three_5";
				yield return new WaitForSeconds(0.2f);
				m_ThreeArrow.spriteName = "arrow_three_6";
				yield return new WaitForSeconds(0.2f);
				m_Type = Type.ShowEquips;
				break;
			case Type.ShowEquips:
				m_Equip01.spriteName = "item 301";
				m_Equip01Text.SetActive(true);
				m_Equip02.spriteName = "item 301";
				m_Equip02Text.SetActive(true);
				m_Equip03.spriteName = "item 301";
				m_Equip03Text.SetActive(true);
				// Each slot gets its own copy of the same particle prefab. The copy is placed at
				// the slot through InitTransform with offset (0, 0, -300), put on the Main layer
				// and registered with the render-queue helper.
				m_EffectObject01 = Instantiate(GData.dataLoadManager.LoadObject("Data/par/Skill/100121/100121")) as GameObject;
				GameMainObject.InitTransform(m_Equip01.transform, m_EffectObject01.transform, new Vector3(0, 0, -300));
				NGUITools.SetLayer(m_EffectObject01, LayerMask.NameToLayer("Main"));
				RenderQueueController.AddRenderQueueController(m_EffectObject01);
				Destroy(m_EffectObject01, 0.2f);
				m_EffectObject02 = Instantiate(GData.dataLoadManager.LoadObject("Data/par/Skill/100121/100121")) as GameObject;
				GameMainObject.InitTransform(m_Equip02.transform, m_EffectObject02.transform, new Vector3(0, 0, -300));
				NGUITools.SetLayer(m_EffectObject02, LayerMask.NameToLayer("Main"));
				RenderQueueController.AddRenderQueueController(m_EffectObject02);
				Destroy(m_EffectObject02, 0.2f);
				m_EffectObject03 = Instantiate(GData.dataLoadManager.LoadObject("Data/par/Skill/100121/100121")) as GameObject;
				GameMainObject.InitTransform(m_Equip03.transform, m_EffectObject03.transform, new Vector3(0, 0, -300));
				NGUITools.SetLayer(m_EffectObject03, LayerMask.NameToLayer("Main"));
				RenderQueueController.AddRenderQueueController(m_EffectObject03);
				Destroy(m_EffectObject03, 0.2f);
				// The items stay visible for one second, well after the 0.2-second effects are
				// gone. Then every slot and the arrow return to their OnEnable look.
				yield return new WaitForSeconds(1.0f);
				m_Equip01.spriteName = "equip background";
				m_Equip01Text.SetActive(false);
				m_Equip02.spriteName = "equip background";
				m_Equip02Text.SetActive(false);
				m_Equip03.spriteName = "equip background";
				m_Equip03Text.SetActive(false);
				m_ThreeArrow.spriteName = "arrow_three_1";
				m_Type = Type.ClickBreakButton;
				break;
			}
			yield return new WaitForFixedUpdate();
		}
	}

	public enum Type : byte {
		None = 0,
		ClickBreakButton = 1,
		ThreeArrowRun = 2,
		ShowEquips = 3,
	}
}
