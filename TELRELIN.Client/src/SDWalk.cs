/*
 * Walks a hero figure along x around the spot it held when SetData ran and turns it to face the
 * way it goes. SetData must come before StartAni, which otherwise does nothing. Update moves it
 * only while walking.
 */
using UnityEngine;

/// <summary>
/// Makes a small hero figure walk back and forth within m_Range of where it stands, turning round
/// at each end.
/// </summary>
public class SDWalk : MonoBehaviour
{
    public float m_Speed = 40f;
    public float m_Range = 150f;

    private HeroEquipAttach m_Hero;
    private Vector3 m_StartPos;
    private float m_Dir = 1f;
    private bool m_Walking = false;

    public void SetData(HeroEquipAttach hero)
    {
        m_Hero = hero;
        // Captured once; the range is measured from this x.
        m_StartPos = hero.transform.localPosition;
    }

    public void StartAni()
    {
        if (m_Hero == null)
        {
            return;
        }
        m_Walking = true;
        m_Hero.SetMove();
    }

    public void StopAni()
    {
        // Only a walking hero is set to stay, so stopping an idle one leaves its animation alone.
        if (m_Walking && m_Hero != null)
        {
            m_Hero.SetStay();
        }
        m_Walking = false;
    }

    void Update()
    {
        if (!m_Walking || m_Hero == null)
        {
            return;
        }
        Vector3 pos = m_Hero.transform.localPosition;
        pos.x += m_Dir * m_Speed * Time.deltaTime;
        if (Mathf.Abs(pos.x - m_StartPos.x) >= m_Range)
        {
            // With start x 0 and range 150, a step reaching 153 is clamped to 150 and the
            // direction flips, so it walks back toward -150.
            pos.x = m_StartPos.x + m_Dir * m_Range;
            m_Dir = -m_Dir;
        }
        m_Hero.transform.localPosition = pos;
        // A y turn of 180 mirrors the figure while it walks toward negative x.
        m_Hero.transform.localEulerAngles = new Vector3(0f, m_Dir > 0f ? 0f : 180f, 0f);
    }
}
