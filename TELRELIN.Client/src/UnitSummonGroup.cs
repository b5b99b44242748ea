/*
 * Runs the unit summon sequence. It sets the crystal sprites to the normal or special look, places
 * one CardRevolve per drawn card on the matching axis, and plays a group animation that then
 * starts each card's reveal. SetData must run before PlayAnimator, which reads m_IsSingle and
 * m_CardRevolves. StopAnimator sets m_Stopped so that a running PlayAnimator exits at its next
 * check, then freezes all animators and destroys the crystal sprites.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UnitSummonGroup : MonoBehaviour
{
    public UISprite[] m_Crystals;
    public Transform[] m_Axis;
    Animator m_Animator;
    bool m_IsSingle;
    bool m_Stopped;
    Transform m_Parent;
    List<CardRevolve> m_CardRevolves = new List<CardRevolve>();
    List<DrawInfoCard> m_Cards = new List<DrawInfoCard>();

    public static UnitSummonGroup Create(Transform tParent)
    {
        UnitSummonGroup group = GData.dataLoadManager.LoadUI<UnitSummonGroup>("THSGUIEx/SummonWnd/UnitSummonGroup");
        GameMainObject.InitTransform(tParent, group.transform);
        group.m_Animator = group.GetComponent<Animator>();
        group.m_Parent = tParent;
        group.SetActive(true);
        return group;
    }

    public void SetData(List<DrawInfoCard> cards, bool isSpecialShow)
    {
        // An empty list changes nothing, so m_IsSingle stays false and m_CardRevolves stays empty.
        if (cards.Count <= 0)
            return;

        if (isSpecialShow)
        {
            foreach (var item in m_Crystals)
                item.spriteName = "stone2";
        }
        else
        {
            foreach (var item in m_Crystals)
                item.spriteName = "stone1";
        }

        m_Cards = cards;
        m_IsSingle = (cards.Count == 1);

        for (int i = 0; i < m_Cards.Count; i++)
        {
            // ElementAtOrDefault gives null past the end of m_Axis, so cards beyond the number of
            // axes, or on a null axis, get no CardRevolve and are never revealed.
            if (m_Axis.ElementAtOrDefault(i) == null)
                continue;

            CardRevolve card = CardRevolve.Create(m_Axis[i]);
            card.SetData(m_Cards[i]);
            m_CardRevolves.Add(card);
        }
    }

    public IEnumerator PlayAnimator()
    {
        m_Stopped = false;
        m_Animator.enabled = true;
        if (m_IsSingle)
        {
            m_Animator.Play("UnitSummonSingle");
            yield return new WaitForSeconds(0.4f);
            // Stopping during the 0.4 s intro wait prevents the single card's reveal from
            // starting.
            if (m_Stopped)
                yield break;

            if (m_CardRevolves[0] != null)
                StartCoroutine(m_CardRevolves[0].OnPlayCardRevolve(m_IsSingle));
        }
        else
        {
            m_Animator.Play("UnitSummonMultiple");
            yield return new WaitForSeconds(0.4f);

            foreach (var tar in m_CardRevolves)
            {
                // m_Stopped is checked before each card, so StopAnimator prevents further reveals
                // but does not cancel the ones already running.
                if (m_Stopped)
                    yield break;
                if (tar == null)
                    continue;

                // Reveal starts are spread evenly over two seconds. With five revolves, each one
                // starts 0.4 s after the previous one.
                float sec = 2f / (m_CardRevolves.Count());
                StartCoroutine(tar.OnPlayCardRevolve(m_IsSingle));
                yield return new WaitForSeconds(sec);
            }
        }

        // The final 5 s wait keeps the coroutine running until well after the two-second card
        // reveals have finished.
        yield return new WaitForSeconds(5);
    }

    public void StopAnimator()
    {
        m_Stopped = true;
        foreach (var item in m_CardRevolves)
        {
            if (item != null && item.m_Animator != null)
                item.m_Animator.enabled = false;
        }
        m_Animator.enabled = false;

        foreach (var item in m_Crystals)
        {
            if (item != null)
                Destroy(item.gameObject);
        }
    }

    /// <summary>
    /// Moves every drawn card back under the group's parent and hides it, using the card list set
    /// by SetData.
    /// </summary>
    void DelSummonGroup()
    {
        foreach (var card in m_Cards)
        {
            card.transform.parent = m_Parent;
            card.SetActive(false);
        }
    }
}
