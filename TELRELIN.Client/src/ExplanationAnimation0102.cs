/*
 * Loops a drag-to-cast demonstration while enabled: a finger and target slide diagonally, the hero
 * plays at2, a skill hit effect spawns at the monster, the monster plays dg, and a win sprite
 * animates before the scene resets. OnEnable restores start positions and animations, clears a
 * leftover effect and starts Play. Play steps through the m_Type states, one pass per fixed
 * update. m_All is switched off while the win frames play and back on afterwards.
 */
using System.Collections;
using UnityEngine;

public class ExplanationAnimation0102 : MonoBehaviour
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
	public UISprite			m_Target;
	public GameObject		m_HeroSD;
	public GameObject		m_MonsterSD;
	public UISprite			m_WinSprite;

	/// <summary>
	/// Last spawned effect, kept so OnEnable can remove one that is still alive from an interrupted
	/// run.
	/// </summary>
	private GameObject		m_EffectObject;
	private Type			m_Type;

	void OnEnable()
	{
		m_All.SetActive(true);
		m_WinSprite.SetActive(false);
		m_Finger.transform.localPosition = new Vector3(50, -230, -20);
		m_Target.transform.localPosition = new Vector3(50, -230, -15);
		m_HeroSD.GetComponentInChildren<SkeletonAnimation>().AnimationName = "fp";
		m_MonsterSD.GetComponentInChildren<SkeletonAnimation>().AnimationName = "fp";

		// Unity's overloaded null check is also true for an effect that its delayed Destroy
		// already removed, so only a live leftover is destroyed here.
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
				// The end of each drag hides finger and target, so the next pass shows them again
				// here.
				if (!m_Target.isActiveAndEnabled || !m_Finger.isActiveAndEnabled)
				{
					m_Target.SetActive(true);
					m_Finger.SetActive(true);
				}
				// Each pass moves both by (5, 5) along their own axes; with no rotation or scaling
				// in between, x goes 50, 55, … and reaches 180 after 26 passes.
				if (m_Finger.transform.localPosition.x < 180)
				{
					m_Finger.transform.Translate(new Vector3(5, 5, 0));
					m_Target.transform.Translate(new Vector3(5, 5, 0));
				}
				else if (m_Finger.transform.localPosition.x >= 180)
				{
					m_Finger.SetActive(false);
					m_Target.SetActive(false);
					m_Finger.transform.localPosition = new Vector3(50, -230, -20);
					m_Target.transform.localPosition = new Vector3(50, -230, -15);
					m_HeroSD.GetComponentInChildren<SkeletonAnimation>().AnimationName = "at2";
					// The hero holds at2 for 0.8 s before the effect is spawned.
					yield return new WaitForSeconds(0.8f);
					m_HeroSD.GetComponentInChildren<SkeletonAnimation>().AnimationName = "fp";
					m_Type = Type.HeroCastSkill;
				}
				break;

			case Type.HeroCastSkill:
				// InitTransform gets the monster's transform, the effect's transform and the
				// offset (0, 64, -300); the effect is then put on the Main layer and given a
				// render queue controller.
				m_EffectObject = Instantiate(GData.dataLoadManager.LoadObject("Data/par/Skill/100241/100241hit")) as GameObject;
				GameMainObject.InitTransform(m_MonsterSD.transform, m_EffectObject.transform, new Vector3(0, 64, -300));
				NGUITools.SetLayer(m_EffectObject, LayerMask.NameToLayer("Main"));
				RenderQueueController.AddRenderQueueController(m_EffectObject);
				yield return new WaitForSeconds(0.1f);
				// Removal is scheduled one second later, so the effect lives about 1.1 s from
				// spawn while the states move on.
				Destroy(m_EffectObject, 1);

				m_Type = Type.MonsterHurt;
				break;

			case Type.MonsterHurt:
				m_MonsterSD.GetComponentInChildren<SkeletonAnimation>().AnimationName = "dg";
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
				m_MonsterSD.GetComponentInChildren<SkeletonAnimation>().AnimationName = "fp";
				m_Type = Type.FingerDrag;
				break;
			}

			yield return new WaitForFixedUpdate();
		}
	}
}
