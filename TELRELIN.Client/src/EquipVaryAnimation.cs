/*
 * Plays a full-screen animation in which material items merge into a piece of equipment that then
 * changes to its upgraded record, and also defines a small slot that holds hidden equipment and
 * item units. Create builds one window, stores the current and next equipment records, copies the
 * material item units and hides two main-screen objects. Start lays out the copies and runs
 * OpenScene, which chains ShowEquipAnim and then ChangeEquipRank, each moving m_Step forward.
 * Clicks during steps 1 to 4 lower m_Speed, the multiplier on every wait and tween duration. At
 * step 5 a click restores the main screen, passes the new record to the rank-up window and
 * destroys the animation.
 */
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class EquipVaryAnimation : MonoBehaviour
{
    /// <summary>
    /// Create returns this unchanged while it exists; Unity's overloaded equality makes a destroyed
    /// window compare equal to null, so a new one can be created after CloseAnimationWnd.
    /// </summary>
    public static EquipVaryAnimation g_Instance;
    public UISprite m_AnimBlackAask;
    public GameObject m_EffectObj;

    public UISprite m_SuccessSprite;
    public GameObject m_MainEquipObj;
    public GameObject m_EquipInfoBox;
    public UISprite m_SelectEquipIcon;
    public UISprite m_SelectEquipRank;
    public UISprite m_SelectEquipBG;

    public UISprite m_EquipElement;
    public UISprite m_Profession;
    /// <summary>
    /// Rank pips; SetEquipData shows only the first cRank of them.
    /// </summary>
    public UISprite[] m_Rank;
    public UILabel m_EquipName;
    public UISprite m_EquipATKSprite;
    public UILabel m_EquipATK;
    public UILabel m_EquipDEF;
    public UISprite m_EquipLock;

    private DB_EQUIP_DATA m_NowDBEquip;
    private DB_EQUIP_DATA m_NextDBEquip;

    /// <summary>
    /// Frame effect for exceed equipment; SetEquipData destroys the old one before it may create
    /// another, so switching records never stacks two frames.
    /// </summary>
    private GameObject m_RankEffect;

    /// <summary>
    /// Created in OpenScene and destroyed at the end of ChangeEquipRank, together with
    /// m_SmokeEffect; the other two effects OpenScene spawns are not kept.
    /// </summary>
    private GameObject m_BubbleEffect;

    private GameObject m_SmokeEffect;
    /// <summary>
    /// Copies of the caller's material units; only the first four get a position and tweens.
    /// </summary>
    List<ItemUnit> m_NeedItemUnitUnitS = new List<ItemUnit>();

    /// <summary>
    /// Animation phase from 1 to 5, read by OnClickNextStep; it stays 0 until OpenScene starts, and
    /// a click then does nothing.
    /// </summary>
    private int m_Step;

    /// <summary>
    /// Every wait and tween length is multiplied by this, so a smaller value plays faster; a change
    /// only affects waits and tweens started after it.
    /// </summary>
    private float m_Speed = 1f;

    public static EquipVaryAnimation Create(Transform tParent, List<ItemUnit> itemUnite, DB_EQUIP_DATA nowDBEquip, DB_EQUIP_DATA nextDBEquip)
    {
        if (g_Instance != null)
            return g_Instance;
        // Here g_Instance is still null, so the caller gets null and no UI is loaded when either
        // record is missing or there are no items.
        if (nowDBEquip == null || nextDBEquip == null || itemUnite.Count == 0)
            return g_Instance;
        g_Instance = GData.dataLoadManager.LoadUI<EquipVaryAnimation>("THSGUIEx/EquipWnd/EquipVaryAnimation", true);
        GameMainObject.InitTransform(tParent, g_Instance.transform, new Vector3(0f, 0f, -100f));
        g_Instance.m_NowDBEquip    = nowDBEquip;
        g_Instance.m_NextDBEquip   = nextDBEquip;
        // Instantiate makes new objects, so later moves, scaling and hidden parts touch only the
        // copies and not the caller's units.
        foreach (var r in itemUnite)
        {
            var item = Instantiate(r.gameObject).GetComponent<ItemUnit>();
            g_Instance.m_NeedItemUnitUnitS.Add(item);
        }
        // Slots 6 and 7 stay hidden while the animation plays; CloseAnimationWnd turns them back
        // on.
        if (MainScreenControll.g_Instance != null)
        {
            MainScreenControll.g_Instance.m_DisAbleObj[6].SetActive(false);
            MainScreenControll.g_Instance.m_DisAbleObj[7].SetActive(false);
        }
        return g_Instance;
    }

    private void Start()
    {
        // The overlay starts transparent so OpenScene can fade it in.
        m_AnimBlackAask.alpha = 0f;

        // The current record is shown first; ChangeEquipRank replaces it with m_NextDBEquip at
        // step 4.
        SetEquipData(m_NowDBEquip);

        // The frame, count and element background are hidden so only the icon travels into the
        // equipment.
        foreach (var r in m_NeedItemUnitUnitS)
        {
            r.m_FrameBg.SetActive(false);
            r.m_Num.SetActive(false);
            r.m_ElementBg.SetActive(false);
        }
        // ElementAtOrDefault gives null past the end of the list, so a list with fewer than four
        // units just skips the missing slots.
        if (m_NeedItemUnitUnitS.ElementAtOrDefault(0) != null)
        {
            GameMainObject.InitTransform(this.gameObject.transform, m_NeedItemUnitUnitS[0].transform, new Vector3(-350f, -137f, -30f));
        }
        if (m_NeedItemUnitUnitS.ElementAtOrDefault(1) != null)
        {
            GameMainObject.InitTransform(this.gameObject.transform, m_NeedItemUnitUnitS[1].transform, new Vector3(-117f, -137f, -30f));
        }
        if (m_NeedItemUnitUnitS.ElementAtOrDefault(2) != null)
        {
            GameMainObject.InitTransform(this.gameObject.transform, m_NeedItemUnitUnitS[2].transform, new Vector3(116f, -137f, -30f));
        }
        if (m_NeedItemUnitUnitS.ElementAtOrDefault(3) != null)
        {
            GameMainObject.InitTransform(this.gameObject.transform, m_NeedItemUnitUnitS[3].transform, new Vector3(350f, -137f, -30f));
        }
        StartCoroutine(OpenScene());

        // Any click on the window goes to OnClickNextStep, which acts according to m_Step.
        UIEventListener.Get(this.gameObject).onClick = new UIEventListener.VoidDelegate(OnClickNextStep);
    }

    private void SetEquipData(DB_EQUIP_DATA dbEquip)
    {
        _EQUIPDATA_ equipDate = dbEquip.EquipData;

        m_EquipName.text = equipDate.pName
            ;
        m_SelectEquipIcon.atlas = GData.dataLoadManager.LoadAtlas(equipDate.pFaceAtlas, false);
        m_SelectEquipIcon.spriteName = equipDate.GetEquipSpriteName(dbEquip.cRank);

        m_SelectEquipRank.spriteName = dbEquip.GetRankBigFrameName();
        m_SelectEquipBG.spriteName = dbEquip.GetEelmentBigBGName();
        m_EquipElement.spriteName = dbEquip.GetEelmentResName();
        m_Profession.spriteName = equipDate.GetEquipIconName();

        // This runs before the new record is checked, so a non-exceed record also clears the old
        // frame.
        if (m_RankEffect != null)
            GameObject.Destroy(m_RankEffect);
        // Rank 5 with the exceed flag gets the Rank6 frame, any other exceed record gets the
        // Exceed frame, and a record without the flag gets none.
        if (dbEquip.cRank == 5 && dbEquip.bExceedFlag == true)
        {
            m_RankEffect = GData.CreateEffectObject("Data/par/Sys_effect/Frame/FrameBig_Rank6"
                , m_SelectEquipRank.transform
                , 0f, new Vector3(0f, 0f, -10f)
                , null
                , null
                , "Main");
        }
        else if (dbEquip.bExceedFlag == true)
        {
            m_RankEffect = GData.CreateEffectObject("Data/par/Sys_effect/Frame/FrameBig_Exceed"
                , m_SelectEquipRank.transform
                , 0f, new Vector3(0f, 0f, -10f)
                , null
                , null
                 , "Main");
        }
        // A growth formula of 5 is treated as a magic book: the panel shows the HEAL sprite and
        // the cure ability instead of ATK and nAttack.
        bool bIsMagicBook = dbEquip.EquipData.cGrowUpFormula == 5;
        m_EquipATKSprite.spriteName = bIsMagicBook ? "HEAL" : "ATK";
        m_EquipATKSprite.MakePixelPerfect();
        m_EquipATK.text = bIsMagicBook ? dbEquip.GetMagicBookCureAbility().ToString() : dbEquip.nAttack.ToString();
        m_EquipDEF.text = dbEquip.nDefense.ToString();

        // Only the top bit of flag picks the lock sprite; other bits are ignored here.
        if ((dbEquip.flag & 0x80000000u) != 0)
        {
            m_EquipLock.spriteName = "Lock_On";
        }
        else
        {

            m_EquipLock.spriteName = "Lock_Off";
        }

        // With cRank 3, m_Rank[0] to m_Rank[2] are shown and the rest are hidden.
        for (var i = 0; i < m_Rank.Length; i++)
        {
            m_Rank[i].SetActive(i < dbEquip.cRank);
        }
    }

    /// <summary>
    /// At speed 1 this fades in for 0.5 s, moves everything down for 1 s and fades out for 0.5 s,
    /// so ShowEquipAnim starts after 2 s.
    /// </summary>
    IEnumerator OpenScene()
    {
        m_Step = 1;

        TweenAlpha.Begin(m_AnimBlackAask.gameObject, 0.5f * m_Speed, 1f);
        yield return new WaitForSeconds(0.5f * m_Speed);

        // The equipment and the material tweens start in the same frame and share the single wait
        // below.
        TweenPosition.Begin(m_MainEquipObj, 1f * m_Speed, new Vector3(0f, 0f, -25f));

        if (m_NeedItemUnitUnitS.ElementAtOrDefault(0) != null)
        {
            TweenPosition.Begin(m_NeedItemUnitUnitS[0].gameObject, 1f * m_Speed, new Vector3(-350f, -253f, -40f));
        }
        if (m_NeedItemUnitUnitS.ElementAtOrDefault(1) != null)
        {
            TweenPosition.Begin(m_NeedItemUnitUnitS[1].gameObject, 1f * m_Speed, new Vector3(-117f, -253f, -40f));
        }
        if (m_NeedItemUnitUnitS.ElementAtOrDefault(2) != null)
        {
            TweenPosition.Begin(m_NeedItemUnitUnitS[2].gameObject, 1f * m_Speed, new Vector3(116f, -253f, -40f));
        }
        if (m_NeedItemUnitUnitS.ElementAtOrDefault(3) != null)
        {
            TweenPosition.Begin(m_NeedItemUnitUnitS[3].gameObject, 1f * m_Speed, new Vector3(350f, -253f, -40f));
        }
        yield return new WaitForSeconds(1f * m_Speed);

        TweenAlpha.Begin(m_AnimBlackAask.gameObject, 0.5f * m_Speed, 0f);
        yield return new WaitForSeconds(0.5f * m_Speed);

        m_BubbleEffect = GData.CreateEffectObject("Data/par/Sys_effect/sys_call01", m_EffectObj.transform, 0f, new Vector3(0f, -155f, -20f), null, null, "Main");

        m_SmokeEffect  = GData.CreateEffectObject("Data/par/Sys_effect/sys_call02b", m_EffectObj.transform, 0f, new Vector3(0f, 40f, -20f), null, null, "Main");
        GData.CreateEffectObject("Data/par/Sys_effect/sys_call02", m_EffectObj.transform, 0f, new Vector3(0f, -365f, -20f), null, null, "Main");
        GData.CreateEffectObject("Data/par/Sys_effect/sys_call02a", m_EffectObj.transform, 0f, new Vector3(0f, 15f, -20f), null, null, "Main");

        // The next phase runs as its own coroutine and sets m_Step itself, so this one just ends.
        StartCoroutine(ShowEquipAnim());
        yield return null;
    }

    /// <summary>
    /// The equipment shrinks to nothing at (0, -147), then the materials fly to the same point and
    /// shrink too, so they appear to be absorbed.
    /// </summary>
    IEnumerator ShowEquipAnim()
    {
        m_Step = 2;

        TweenScale.Begin(m_MainEquipObj, 0.5f * m_Speed, Vector3.zero);
        TweenPosition.Begin(m_MainEquipObj, 0.5f * m_Speed, new Vector3(0f, -147f, -18f));

        yield return new WaitForSeconds(0.5f * m_Speed);
        GData.CreateEffectObject("Data/par/Sys_effect/sys_call05b", m_EffectObj.transform, 2f * m_Speed, new Vector3(0f, -155f, -25f), null, null, "Main");
        // A short gap so the burst effect starts before the materials arrive.
        yield return new WaitForSeconds(0.05f * m_Speed);
        if (m_NeedItemUnitUnitS.ElementAtOrDefault(0) != null)
        {
            TweenPosition.Begin(m_NeedItemUnitUnitS[0].gameObject, 0.5f * m_Speed, new Vector3(0f, -147f, -15f));
            TweenScale.Begin(m_NeedItemUnitUnitS[0].gameObject, 0.5f * m_Speed, Vector3.zero);
        }
        if (m_NeedItemUnitUnitS.ElementAtOrDefault(1) != null)
        {
            TweenPosition.Begin(m_NeedItemUnitUnitS[1].gameObject, 0.5f * m_Speed, new Vector3(0f, -147f, -15f));
            TweenScale.Begin(m_NeedItemUnitUnitS[1].gameObject, 0.5f * m_Speed, Vector3.zero);
        }
        if (m_NeedItemUnitUnitS.ElementAtOrDefault(2) != null)
        {
            TweenPosition.Begin(m_NeedItemUnitUnitS[2].gameObject, 0.5f * m_Speed, new Vector3(0f, -147f, -15f));
            TweenScale.Begin(m_NeedItemUnitUnitS[2].gameObject, 0.5f * m_Speed, Vector3.zero);
        }
        if (m_NeedItemUnitUnitS.ElementAtOrDefault(3) != null)
        {
            TweenPosition.Begin(m_NeedItemUnitUnitS[3].gameObject, 0.5f * m_Speed, new Vector3(0f, -147f, -15f));
            TweenScale.Begin(m_NeedItemUnitUnitS[3].gameObject, 0.5f * m_Speed, Vector3.zero);
        }

        yield return new WaitForSeconds(0.5f * m_Speed);

        StartCoroutine(ChangeEquipRank());

        yield return null;
    }

    /// <summary>
    /// Two sys_call03 bursts play, the first scaled to half size; then the equipment reappears with
    /// the next record.
    /// </summary>
    IEnumerator ChangeEquipRank()
    {
        m_Step = 3;

        var eObj = GData.CreateEffectObject("Data/par/Sys_effect/sys_call03", m_EffectObj.transform, 0.8f * m_Speed, new Vector3(0f, 0f, -300f), null, null, "Main");
        foreach (ParticleSystem eff in eObj.GetComponentsInChildren<ParticleSystem>())
        {
            eff.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        }
        yield return new WaitForSeconds(0.8f * m_Speed);

        GData.CreateEffectObject("Data/par/Sys_effect/sys_call03", m_EffectObj.transform, 1.2f * m_Speed, new Vector3(0f, 0f, -300f), null, null, "Main");

        yield return new WaitForSeconds(1.2f * m_Speed);
        // Step 4 is set before the swap, so clicks from here on still only speed things up.
        m_Step = 4;

        SetEquipData(m_NextDBEquip);
        // The equipment grows back from zero to full size and returns to the position it had after
        // OpenScene.
        TweenScale.Begin(m_MainEquipObj, 1f * m_Speed, Vector3.one);
        TweenPosition.Begin(m_MainEquipObj, 1f * m_Speed, new Vector3(0f, 0f, -25f));
        yield return new WaitForSeconds(1f * m_Speed);

        if(m_BubbleEffect != null)
        {
            GameObject.Destroy(m_BubbleEffect);
        }
        if (m_SmokeEffect != null)
        {
            GameObject.Destroy(m_SmokeEffect);
        }

        TweenRotation.Begin(m_MainEquipObj, 0.01f, Quaternion.Euler(0f, 0f, 0f));
        // Step 5 is reached only after every tween and effect has finished, so the window cannot
        // be closed any earlier.
        m_Step = 5;
        yield return null;
    }

    private void CloseAnimationWnd()
    {
        if (MainScreenControll.g_Instance != null)
        {
            MainScreenControll.g_Instance.m_DisAbleObj[6].SetActive(true);
            MainScreenControll.g_Instance.m_DisAbleObj[7].SetActive(true);
        }
        if (EquipRankUpWnd.g_Instance != null)
        {
            // The rank-up window gets the next record, not the one shown at the start.
            EquipRankUpWnd.g_Instance.ShowResult(m_NextDBEquip);
        }
        Destroy(this.gameObject);
    }

    private void OnClickNextStep(GameObject obj)
    {
        switch (m_Step)
        {
            case 1://暗幕动画
            case 2://装备压缩动画
            case 3://装备突破动画
            case 4://突破后装备动画
                {
                    // Each click subtracts 0.1 while m_Speed is above 0.1, otherwise it sets
                    // m_Speed to 0.1; after one click at speed 1, a 0.5 s wait that starts later
                    // lasts 0.45 s.
                    m_Speed = m_Speed > 0.1f ? m_Speed - 0.1f : 0.1f;
                }
                break;
            case 5:
                {
                    CloseAnimationWnd();
                }
                break;
        }
    }
}

public class MergeItem : MonoBehaviour
{
    public GameObject m_NullItem;
    public EquipUnit m_EquipUnit;
    public ItemUnit m_ItemUnit;
    /// <summary>
    /// Creates both units; only one is meant to be shown at a time through the Set methods.
    /// </summary>
    public void SetData()
    {
        CreateEquipUnit();
        CreateItemUnit();
    }

    //设置为装备
    public EquipUnit CreateEquipUnit()
    {
        m_EquipUnit = EquipUnit.Create(this.transform);
        // With the collider off, the slot's own unit does not take clicks.
        m_EquipUnit.GetComponent<BoxCollider>().enabled = false;
        m_EquipUnit.SetActive(false);
        return m_EquipUnit;
    }
    //设置为道具
    public ItemUnit CreateItemUnit()
    {
        m_ItemUnit = ItemUnit.Create(this.transform);
        m_ItemUnit.GetComponent<BoxCollider>().enabled = false;
        m_ItemUnit.SetActive(false);
        return m_ItemUnit;
    }

    public void SetNullItem(bool isNull)
    {
        m_NullItem.SetActive(isNull);
    }
    //关闭装备道具框
    public void SetActiveFalse()
    {
        // Shows the placeholder, then hides and resets both units; it needs SetData or both Create
        // methods to have run first, or the units are null.
        m_NullItem.SetActive(true);       
        m_EquipUnit.SetActive(false);
        m_ItemUnit.SetActive(false);
        m_EquipUnit.ResetData();
        m_ItemUnit.ResetData();
    }



}
