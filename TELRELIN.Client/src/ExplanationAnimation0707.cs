/*
 * Loops a three-part tutorial in which a highlight frame steps down through three rows (y 110,
 * -35, -180). Each row's hero figure plays for two seconds while the others hold still. Figures
 * are paused and resumed through their SkeletonAnimation timeScale, 0 to freeze and 1 to play, and
 * Play is a coroutine state machine on m_Type.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 酒馆开始训练说明动画
/// </summary>
public class ExplanationAnimation0707 : MonoBehaviour {
	public UISprite m_LightFrame;
	public GameObject m_TrainingHeroSD;
	public GameObject m_AccelerateHeroSD;
	public GameObject m_ConsummationHeroSD;
	Type m_Type;

	void OnEnable() {
		// Only the second and third figures are frozen here. The first is set to play as soon as
		// Play enters Training, and each state freezes its figure again before passing on.
		m_AccelerateHeroSD.GetComponentInChildren<SkeletonAnimation>().timeScale = 0.0f;
		m_ConsummationHeroSD.GetComponentInChildren<SkeletonAnimation>().timeScale = 0.0f;
		m_Type = Type.Training;
		StartCoroutine(Play());
	}

	IEnumerator Play() {
		while (true) {
			switch (m_Type) {
			case Type.None:
				break;
			case Type.Training:
				m_LightFrame.transform.localPosition = new Vector3(0, 110, 0);
				m_TrainingHeroSD.GetComponentInChildren<SkeletonAnimation>().timeScale = 1.0f;
				yield return new WaitForSeconds(2.0f);
				m_TrainingHeroSD.GetComponentInChildren<SkeletonAnimation>().timeScale = 0.0f;
				m_Type = Type.Accelerate;
				break;
			case Type.Accelerate:
				m_LightFrame.transform.localPosition = new Vector3(0, -35, 0);
				m_AccelerateHeroSD.GetComponentInChildren<SkeletonAnimation>().timeScale = 1.0f;
				yield return new WaitForSeconds(2.0f);
				m_AccelerateHeroSD.GetComponentInChildren<SkeletonAnimation>().timeScale = 0.0f;
				m_Type = Type.Consummation;
				break;
			case Type.Consummation:
				m_LightFrame.transform.localPosition = new Vector3(0, -180, 0);
				m_ConsummationHeroSD.GetComponentInChildren<SkeletonAnimation>().timeScale = 1.0f;
				yield return new WaitForSeconds(2.0f);
				m_ConsummationHeroSD.GetComponentInChildren<SkeletonAnimation>().timeScale = 0.0f;
				m_Type = Type.Training;
				break;
			}
			yield return new WaitForFixedUpdate();
		}
	}

	public enum Type : byte {
		None = 0,
		Training = 1,
		Accelerate = 2,
		Consummation = 3,
	}
}
