/*
 * Lays out a row of ItemSet previews on fixed anchor transforms and later sends them off one at a
 * time. The SetData coroutine creates one ItemSet per anchor, 0.3 s apart, and sets
 * m_IsBornComplete when all of them exist. IntoPool walks the sets from last to first, tweening
 * each anchor and ending each item. When MakeItemWnd is open, it also plays a pool effect and a
 * sound, and in every case it finally destroys the group.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ItemSummonGroup : MonoBehaviour
{
    public Transform[] m_Trans;
    /// <summary>
    /// This flag is false while SetData is still creating items and true once all num items are
    /// placed.
    /// </summary>
    public bool m_IsBornComplete;
    List<ItemSet> m_ItemSets = new List<ItemSet>();

    public static ItemSummonGroup Create(Transform tParent)
    {
        ItemSummonGroup group = GData.dataLoadManager.LoadUI<ItemSummonGroup>("THSGUIEx/SummonWnd/ItemSummonGroup");
        GameMainObject.InitTransform(tParent, group.transform);
        group.transform.localPosition = new Vector3(0, -95, -100);
        group.SetActive(true);
        return group;
    }

    public IEnumerator SetData(int num, List<bool> specialShows)
    {
        m_IsBornComplete = false;
        // m_Trans and specialShows are both indexed by i, so neither may be shorter than num.
        for (int i = 0; i < num; i++)
        {
            ItemSet item = ItemSet.Create(m_Trans[i]);
            item.SetData(specialShows[i]);
            m_ItemSets.Add(item);
            yield return new WaitForSeconds(0.3f);
        }
        m_IsBornComplete = true;
    }

    public IEnumerator IntoPool()
    {
        // Items leave in reverse order. Each one takes 0.4 s while MakeItemWnd is open and 0.1 s
        // otherwise, so three items with the window open take 1.2 s before the group is destroyed.
        for (int i = m_ItemSets.Count - 1; i >= 0; i--)
        {
            TweenPosition.Begin(m_Trans[i].gameObject, 0.2f, new Vector3(0, 0, -70));
            m_ItemSets[i].PlayItemEnd();
            if (MakeItemWnd.g_Instance != null)
            {
                yield return new WaitForSeconds(0.3f);
                Transform pondWate = MakeItemWnd.g_Instance.m_MakeItemAnim.m_PondWate.transform;
                // The effect variant follows the window's own m_SpecialShow, not the flag of each
                // item.
                if (MakeItemWnd.g_Instance.m_MakeItemAnim.m_SpecialShow)
                {
                    GData.CreateEffectObject("Data/par/Sys_effect/sys_call05",
                        pondWate, 3,
                        new Vector3(0, -40, -620),
                        null, null, "Main");
                }
                else
                {
                    GData.CreateEffectObject("Data/par/Sys_effect/sys_call05b",
                        pondWate, 3,
                        new Vector3(0, -40, -620),
                        null, null, "Main");
                }
                GData.PlayAudioClip("03e");
            }
            yield return new WaitForSeconds(0.1f);
            // The trail is destroyed only after the wait, so it stays visible for 0.1 s after the
            // end animation starts.
            if (m_ItemSets[i].m_Effect != null)
                Destroy(m_ItemSets[i].m_Effect);
        }
        Destroy(gameObject);
    }
}
