/*
 * Turns one drawn card into a timed reveal: Create loads the prefab and records the parent,
 * SetData moves the card under m_CardSet, and the OnPlayCardRevolve coroutine plays a single or
 * multiple animation, spawns a CardSet to rotate the card, waits two seconds and then tears itself
 * down.
 */
using System.Collections;
using UnityEngine;

public class CardRevolve : MonoBehaviour
{
    public Transform m_CardSet;
    public Animator m_Animator;
    DrawInfoCard m_Card;
    Transform m_Parent;

    public static CardRevolve Create(Transform tParent)
    {
        CardRevolve cardRevolve = GData.dataLoadManager.LoadUI<CardRevolve>("THSGUIEx/SummonWnd/CardRevolve");
        GameMainObject.InitTransform(tParent, cardRevolve.transform);
        cardRevolve.m_Animator = cardRevolve.GetComponent<Animator>();
        cardRevolve.m_Parent = tParent;
        cardRevolve.SetActive(true);
        return cardRevolve;
    }

    public void SetData(DrawInfoCard card)
    {
        if (card == null)
        {
            // A null card destroys the wrapper at once instead of leaving an empty one behind.
            Destroy(gameObject);
            return;
        }
        m_Card = card;
        m_Card.transform.parent = m_CardSet;
    }

    public IEnumerator OnPlayCardRevolve(bool single)
    {
        if (m_Card == null)
            yield break;

        m_Card.SetActive(true);

        if (single)
        {
            m_Animator.Play("CardRevolveSingle");
        }
        else
        {
            m_Animator.Play("CardRevolveMultiple");
        }

        CardSet cardSet = CardSet.Create(transform);
        cardSet.SetData(m_Card);
        cardSet.PlayCardRotation();

        yield return new WaitForSeconds(2.0f);

        DelCardRevolve();
    }

    void DelCardRevolve()
    {
        if (m_Card != null)
        {
            // The card is moved back under the parent given to Create first, because destroying
            // this object would otherwise destroy the card nested beneath it.
            m_Card.transform.parent = m_Parent;
            m_Card.SetActive(false);
        }
        Destroy(gameObject);
    }
}
