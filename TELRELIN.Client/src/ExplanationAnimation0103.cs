/*
 * Loops a drag-to-cast demonstration while enabled. The arrow stays at its start point and is
 * stretched and turned on each pass to point at the moving finger. After the drag, the hero plays
 * at2, a skill effect spawns, the monster plays dg, and a win sprite animates before the scene
 * resets. OnEnable restores positions and animations, clears a leftover effect and starts Play.
 * Play advances m_Type one pass per fixed update.
 */
using System.Collections;
using UnityEngine;

public class ExplanationAnimation0103 : MonoBehaviour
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
	public UISprite			m_Arrow;
	public GameObject		m_HeroSD;
	public GameObject		m_MonsterSD;
	public UISprite			m_WinSprite;

	private GameObject		m_EffectObject;
	private Type			m_Type;

	void OnEnable()
	{
		m_All.SetActive(true);
		m_WinSprite.SetActive(false);
		m_Finger.transform.localPosition = new Vector3(50, -230, -20);
		// Anchor point of the arrow; only the finger moves during the drag.
		m_Arrow.transform.localPosition = new Vector3(-180, -90, -15);
		m_HeroSD.GetComponentInChildren<SkeletonAnimation>().AnimationName = "fp";
		m_MonsterSD.GetComponentInChildren<SkeletonAnimation>().AnimationName = "fp";

		// Unity's overloaded null check is also true for an already destroyed effect, so only a
		// live leftover is removed.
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
				if (!m_Arrow.isActiveAndEnabled || !m_Finger.isActiveAndEnabled)
				{
					m_Arrow.SetActive(true);
					m_Finger.SetActive(true);
				}
				if (m_Finger.transform.localPosition.x < 180)
				{
					// The finger moves (5, 5) per pass from x = 50 and reaches 180 after 26 passes
					// when no rotation or scaling lies between.
					m_Finger.transform.Translate(new Vector3(5, 5, 0));

					// The offset from arrow to finger uses world positions, not local ones.
					var _nX = m_Finger.transform.position.x - m_Arrow.transform.position.x;
					var _nY = m_Finger.transform.position.y - m_Arrow.transform.position.y;

					// Width is the straight-line distance but never below 180; Atan2 gives radians
					// that are turned into degrees, so a finger equally far right and up gives
					// 45°.
					m_Arrow.width = System.Math.Max(180, (int)System.Math.Sqrt(System.Math.Pow(_nX, 2) + System.Math.Pow(_nY, 2)));
					m_Arrow.transform.localEulerAngles  = new Vector3(0f, 0f, (float)(System.Math.Atan2(_nY, _nX) / System.Math.PI * 180));
				}
				else if (m_Finger.transform.localPosition.x >= 180)
				{
					// Only the finger is hidden and reset; the arrow stays visible until the
					// effect has played.
					m_Finger.SetActive(false);
					m_Finger.transform.localPosition = new Vector3(50, -230, -20);
					m_HeroSD.GetComponentInChildren<SkeletonAnimation>().AnimationName = "at2";
					yield return new WaitForSeconds(0.8f);
					m_HeroSD.GetComponentInChildren<SkeletonAnimation>().AnimationName = "fp";
					m_Type = Type.HeroCastSkill;
				}
				break;

			case Type.HeroCastSkill:
				m_EffectObject = Instantiate(GData.dataLoadManager.LoadObject("Data/par/Skill/319/319sw")) as GameObject;
				// The effect is placed relative to this object at (0, -100, -300), then turned
				// 180° about Y.
				GameMainObject.InitTransform(transform, m_EffectObject.transform, new Vector3(0, -100, -300));
				m_EffectObject.transform.localRotation = Quaternion.Euler(0, 180, 0);
				NGUITools.SetLayer(m_EffectObject, LayerMask.NameToLayer("Main"));
				RenderQueueController.AddRenderQueueController(m_EffectObject);
				// The 0.4 s wait comes before the destroy is scheduled, so the effect lasts about
				// 1.4 s from spawn.
				yield return new WaitForSeconds(0.4f);
				Destroy(m_EffectObject, 1);
				// Hidden here and shown again by the check at the start of FingerDrag.
				m_Arrow.SetActive(false);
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
