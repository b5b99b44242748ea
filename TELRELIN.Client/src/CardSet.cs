/*
 * Holds a drawn card in a rotating frame, flips it from back to face partway through the rotation,
 * and then gives the card back to the parent passed to Create. SetData reparents the card under
 * m_CardSprite at 0.7 scale. PlayAnimator plays the rotation, hides the card back and shows its
 * info after 0.15 s, and after another 0.3 s restores the card and destroys the frame.
 */
using System.Collections;
using UnityEngine;

public class CardSet : MonoBehaviour
{
    public Transform m_CardSprite;
    Animator m_Animator;
    DrawInfoCard m_Card;
    Transform m_Parent;

    public static CardSet Create(Transform tParent)
    {
        CardSet cardSet = GData.dataLoadManager.LoadUI<CardSet>("THSGUIEx/SummonWnd/CardSet");
        GameMainObject.InitTransform(tParent, cardSet.transform);
        cardSet.m_Animator = cardSet.GetComponent<Animator>();
        cardSet.m_Parent = tParent;
        cardSet.SetActive(true);
        return cardSet;
    }

    /// <summary>
    /// A null card destroys the frame. With flag set, the card is raised 50 units above the sprite
    /// anchor.
    /// </summary>
    public void SetData(DrawInfoCard card, bool flag = false)
    {
        if (card == null)
        {
            Destroy(gameObject);
            return;
        }
        m_Card = card;
        m_Card.SetActive(true);
        GameMainObject.InitTransform(m_CardSprite, m_Card.transform);
        m_Card.transform.localScale = new Vector3(0.7f, 0.7f, 1);
        m_Card.transform.localRotation = new Quaternion(0, 0, 0, 0);
        if (flag)
            m_Card.transform.localPosition = new Vector3(0, 50, 0);
    }

    public void PlayCardRotation()
    {
        m_Animator.Play("CardRotation");
    }

    /// <summary>
    /// Its flag argument is passed on to DelCardRevolve and picks where the card lands once the
    /// frame is destroyed.
    /// </summary>
    public IEnumerator PlayAnimator(bool flag = false)
    {
        if (m_Card == null)
            yield break;

        m_Card.SetActive(true);
        m_Animator.Play("CardRotation");

        yield return new WaitForSeconds(0.15f);

        // The card is checked again after the wait because it may have been destroyed during those
        // 0.15 s.
        if (m_Card != null)
        {
            m_Card.m_SpriteBack.SetActive(false);
            m_Card.m_InfoObj.SetActive(true);
        }

        yield return new WaitForSeconds(0.3f);

        DelCardRevolve(flag);
    }

    public void StopCardRevolve()
    {
        m_Animator.StopPlayback();
    }

    void DelCardRevolve(bool flag)
    {
        if (m_Card != null)
        {
            // With flag set, the card returns 50 units up and 800 units toward negative z. Without
            // it, the card sits at the parent's origin.
            Vector3 localPos = flag ? new Vector3(0, 50, -800) : Vector3.zero;
            GameMainObject.InitTransform(m_Parent, m_Card.transform, localPos);
            m_Card.transform.localScale = new Vector3(0.7f, 0.7f, 1);
            m_Card.transform.localRotation = new Quaternion(0, 0, 0, 0);
        }

        // The card has already been moved out, so destroying the frame leaves it alive.
        Destroy(gameObject);
    }
}
