/*
 * Loops a drag-to-cast demonstration against two monsters while enabled. A finger and magic circle
 * slide diagonally, the hero plays at2, a hit effect spawns near the monsters, both monsters play
 * dg, and a win sprite animates before the scene resets. OnEnable restores positions and
 * animations, clears a leftover effect and starts Play. Play advances m_Type one pass per fixed
 * update. m_All is hidden while the win frames play.
 */
using System.Collections;
using UnityEngine;

public class ExplanationAnimation0104 : MonoBehaviour
{
	public enum Type : byte
	{
		None,
		FingerDrag,
		HeroCastSkill,
		MonsterHurt,
		ShowWin,
	}

	public GameObject		m_All;
	public UISprite			m_Finger;
	public GameObject		m_HeroIconObject;
	public GameObject		m_WeaponIconObject;
	public UISprite			m_MagicCircle;
	public GameObject		m_HeroSD;
	public GameObject		m_MonsterSD1;
	public GameObject		m_MonsterSD2;
	public UISprite			m_WinSprite;

	private GameObject		m_EffectObject;
	private Type			m_Type;

	void OnEnable()
	{
		m_All.SetActive(true);
		m_WinSprite.SetActive(false);
		m_Finger.transform.localPosition = new Vector3(50, -230, -20);
		// The circle starts at the finger's x and y but a different depth, and both get the same
		// step, so they stay together.
		m_MagicCircle.transform.localPosition = new Vector3(50, -230, -15);
		m_HeroSD.GetComponentInChildren<SkeletonAnimation>().AnimationName = "fp";
		m_MonsterSD1.GetComponentInChildren<SkeletonAnimation>().AnimationName = "fp";
		m_MonsterSD2.GetComponentInChildren<SkeletonAnimation>().AnimationName = "fp";

		// Unity's overloaded null check is also true for a destroyed effect, so only a live
		// leftover is removed.
		if (m_EffectObject != null)
			GameObject.DestroyImmediate(m_EffectObject);
		m_Type = Type.FingerDrag;
		StartCoroutine(Play());
	}

	private IEnumerator Play()
	{
		while (true)
		{
			switch(m_Type)
			{
			case Type.FingerDrag:
				// The end of each drag hides both, so the next pass shows them again.
				if (!m_MagicCircle.isActiveAndEnabled || !m_Finger.isActiveAndEnabled)
				{
					m_MagicCircle.SetActive(true);
					m_Finger.SetActive(true);
				}
				// From x = 50 at 5 per pass, the finger reaches 180 after 26 passes when nothing
				// rotates or scales it.
				if (m_Finger.transform.localPosition.x < 180)
				{
					m_Finger.transform.Translate(new Vector3(5, 5, 0));
					m_MagicCircle.transform.Translate(new Vector3(5, 5, 0));
				}
				else if (m_Finger.transform.localPosition.x >= 180)
				{
					m_Finger.SetActive(false);
					m_MagicCircle.SetActive(false);
					m_Finger.transform.localPosition = new Vector3(50, -230, -20);
					m_MagicCircle.transform.localPosition = new Vector3(50, -230, -15);
					m_HeroSD.GetComponentInChildren<SkeletonAnimation>().AnimationName = "at2";
					yield return new WaitForSeconds(0.8f);
					m_HeroSD.GetComponentInChildren<SkeletonAnimation>().AnimationName = "fp";
					m_Type = Type.HeroCastSkill;
				}
				break;

			case Type.HeroCastSkill:
				m_EffectObject = Instantiate(GData.dataLoadManager.LoadObject("Data/par/Skill/100241/100241hit")) as GameObject;
				// The effect is placed relative to this object at (140, -90, -300), not relative
				// to either monster.
				GameMainObject.InitTransform(transform, m_EffectObject.transform, new Vector3(140, -90, -300));
				NGUITools.SetLayer(m_EffectObject, LayerMask.NameToLayer("Main"));
				RenderQueueController.AddRenderQueueController(m_EffectObject);
				// Destroy is scheduled before the 0.1 s wait, so the effect lives about one second
				// from spawn.
				Destroy(m_EffectObject, 1);

				yield return new WaitForSeconds(0.1f);
				m_Type = Type.MonsterHurt;
				break;

			case Type.MonsterHurt:
				// Both monsters react together and return to fp only in the reset after the win
				// frames.
				m_MonsterSD1.GetComponentInChildren<SkeletonAnimation>().AnimationName = "dg";
				m_MonsterSD2.GetComponentInChildren<SkeletonAnimation>().AnimationName = "dg";
				yield return new WaitForSeconds(1f);
				m_Type = Type.ShowWin;
				break;

			case Type.ShowWin:
				m_All.SetActive(false);
				m_WinSprite.SetActive(true);
				for (int _nIndex = 1; _nIndex <= 10; ++_nIndex)
				{
					m_WinSprite.spriteName = "win_0" + _nIndex;
					yield return new WaitForSeconds(0.1f);
				}
				yield return new WaitForSeconds(0.4f);
				m_All.SetActive(true);
				m_WinSprite.SetActive(false);
				m_HeroSD.GetComponentInChildren<SkeletonAnimation>().AnimationName = "fp";
				m_MonsterSD1.GetComponentInChildren<SkeletonAnimation>().AnimationName = "fp";
				m_MonsterSD2.GetComponentInChildren<SkeletonAnimation>().AnimationName = "fp";
				m_Type = Type.FingerDrag;
				break;
			}

			yield return new WaitForFixedUpdate();
		}
	}
}
