/*
 * Animates one solution sprite through born, idle and end states, in a plain or a special style.
 * SetData picks the sprite and the born animation from specialShow, adding a spark effect in the
 * special case, and then starts a coroutine that switches to the idle animation after 0.5 s.
 * PlayItemEnd attaches a trail effect matching the style, keeps it in m_Effect and plays the end
 * animation.
 */
using System.Collections;
using UnityEngine;

public class ItemSet : MonoBehaviour
{
    Animator m_Animator;
    public UISprite m_Solution;
    /// <summary>
    /// This field is stored by SetData and read by PlayItemEnd to pick the trail effect.
    /// </summary>
    public bool m_SpecialShow;
    /// <summary>
    /// Holds only the most recent trail from PlayItemEnd. ItemSummonGroup.IntoPool destroys it
    /// after the item leaves.
    /// </summary>
    public GameObject m_Effect;

    public static ItemSet Create(Transform tParent)
    {
        ItemSet itemSet = GData.dataLoadManager.LoadUI<ItemSet>("THSGUIEx/SummonWnd/ItemSet");
        GameMainObject.InitTransform(tParent, itemSet.transform);
        itemSet.m_Animator = itemSet.GetComponent<Animator>();
        itemSet.SetActive(true);
        return itemSet;
    }

    public void SetData(bool specialShow)
    {
        StopPlayback();
        m_SpecialShow = specialShow;
        if (specialShow)
        {
            m_Solution.spriteName = "0278";
            GData.CreateEffectObject("Data/par/Sys_effect/SolutionSpark_rare",
                m_Solution.transform, 0,
                new Vector3(0, 0, -10),
                null, null, "Main");
            m_Animator.Play("ItemBornNormal");
        }
        else
        {
            m_Solution.spriteName = "0277";
            m_Animator.Play("ItemBornRare");
        }
        StartCoroutine(PlayItemIdle());
    }

    public void StopPlayback()
    {
        m_Animator.StopPlayback();
    }

    /// <summary>
    /// The idle switch is timed, not triggered by the animation's end, so a 0.5 s born clip always
    /// moves on to ItemIdle.
    /// </summary>
    public IEnumerator PlayItemIdle()
    {
        yield return new WaitForSeconds(0.5f);
        StopPlayback();
        m_Animator.Play("ItemIdle");
    }

    public void PlayItemEnd()
    {
        StopPlayback();
        if (m_SpecialShow)
        {
            m_Effect = GData.CreateEffectObject("Data/par/Sys_effect/SolutionTrail_rare",
                m_Solution.transform, 0,
                new Vector3(0, 0, -10),
                null, null, "Main");
        }
        else
        {
            m_Effect = GData.CreateEffectObject("Data/par/Sys_effect/SolutionTrail_normal",
                m_Solution.transform, 0,
                new Vector3(0, 0, -10),
                null, null, "Main");
        }
        // ItemEnd starts only after the trail effect has been created, so the trail is parented
        // under m_Solution while the item moves.
        m_Animator.Play("ItemEnd");
    }

    public void DestroyItem()
    {
        StopPlayback();
        Destroy(gameObject);
    }
}
