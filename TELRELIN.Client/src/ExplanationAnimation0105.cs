/*
 * Loops a weapon-drag demonstration while enabled. The finger moves to the weapon icon, lighting
 * m_WeaponLight on the way. Then the finger and m_DragWeapon slide across together, the hurt hero
 * plays dg and is hidden along with the weapon icon, and after a second both return and the cycle
 * repeats. Play sets the first state itself and advances m_Type one pass per fixed update.
 */
using System.Collections;
using UnityEngine;

public class ExplanationAnimation0105 : MonoBehaviour
{
	public enum Type : byte
	{
		None,
		FingerMove,
		FingerDrag,
		ShowSkill,
		ShowWin,
	}

	public UISprite			m_Finger;
	public GameObject		m_WeaponIcon;
	public UISprite			m_WeaponLight;
	public UISprite			m_DragWeapon;

	public GameObject		m_HurtedHeroSD;
	public GameObject		m_Skill;
	public UISprite			m_W;
	public UISprite			m_I;
	public UISprite			m_N;
	public UISprite			m_FireWork;

	private Type			m_Type;

	/// <summary>
	/// Positions are reset here to the restart positions; the drag branch also puts the finger and
	/// weapon back at the end of each pass.
	/// </summary>
	void OnEnable()
	{
		m_Finger.transform.localPosition = new Vector3(0, -230, -15);
		m_DragWeapon.transform.localPosition = new Vector3(-150, -100, -10);
		StartCoroutine(Play());
	}

	private IEnumerator Play()
	{
		m_Type = Type.FingerMove;
		while (true)
		{
			switch(m_Type)
			{
			case Type.FingerMove:
				// The drag hides the finger at its end, so after a loop the first pass only shows
				// it again and movement starts on the next pass.
				if (m_Finger.isActiveAndEnabled)
				{
					// From (0, -230), each pass moves (-2, 2), so x reaches -100 and y reaches
					// -130 together after 50 passes; the light turns on at x = -60, after 30
					// passes.
					if (m_Finger.transform.localPosition.x > -100 && m_Finger.transform.localPosition.y < -130)
					{
						m_Finger.transform.Translate(new Vector3(-2, 2, 0));
						if (m_Finger.transform.localPosition.x <= -60 && m_WeaponLight.isActiveAndEnabled == false)
							m_WeaponLight.SetActive(true);
					}
					else if (m_Finger.transform.localPosition.x <= -100 && m_Finger.transform.localPosition.y >= -130)
					{
						m_WeaponLight.SetActive(false);
						m_Type = Type.FingerDrag;
					}
				}
				else
				{
					m_Finger.SetActive(true);
				}
				break;

			case Type.FingerDrag:
				if (m_DragWeapon.isActiveAndEnabled)
				{
					// Both move (9, -3) per pass; from x = -100 the finger reaches 170 after 30
					// passes.
					if (m_Finger.transform.localPosition.x < 170)
					{
						m_Finger.transform.Translate(new Vector3(9, -3, 0));
						m_DragWeapon.transform.Translate(new Vector3(9, -3, 0));
					}
					else if (m_Finger.transform.localPosition.x >= 170)
					{
						m_Finger.SetActive(false);
						m_DragWeapon.SetActive(false);
						// Same positions as OnEnable, so the next loop starts from the same spot.
						m_Finger.transform.localPosition = new Vector3(0, -230, -15);
						m_DragWeapon.transform.localPosition = new Vector3(-150, -100, -10);

						m_Type = Type.ShowSkill;
					}
				}
				else
				{
					m_DragWeapon.SetActive(true);
				}
				break;

			case Type.ShowSkill:
				m_HurtedHeroSD.GetComponentInChildren<SkeletonAnimation>().AnimationName = "dg";
				yield return new WaitForSeconds(1f);
				m_HurtedHeroSD.SetActive(false);
				// Reset to fp after hiding, so the hero shows fp when switched back on.
				m_HurtedHeroSD.GetComponentInChildren<SkeletonAnimation>().AnimationName = "fp";
				m_WeaponIcon.SetActive(false);
				m_Type = Type.ShowWin;
				break;

			case Type.ShowWin:
				// One-second pause with the hero and icon hidden before they are shown again.
				yield return new WaitForSeconds(1f);
				m_HurtedHeroSD.SetActive(true);
				m_WeaponIcon.SetActive(true);
				m_Type = Type.FingerMove;
				break;
			}

			yield return new WaitForFixedUpdate();
		}
	}
}
