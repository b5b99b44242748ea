/*
 * Drives a hero card used in a timed reveal. Create loads the prefab, resets it and hides it, and
 * SetData binds a hero's stats, rank frame effect and click callback. The ShowCard coroutine then
 * plays the swirl, fade-in and fire effects, and for repeats a spinning item animation.
 * ShowNewIcon and ShowGetStoneText cut the reveal short by stopping coroutines and restoring the
 * frame effect; the latter then switches to an item view built from the item that
 * RepeatHeroChangeItemXml picks by rank. Effect names chosen in SetData are kept in fields so the
 * later reveal steps can reuse them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TELRELIN;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;

public class HeroInfoCard : MonoBehaviour
{
    public UISprite m_HeroRankBG;
    public UISprite m_HeroRankFrame;
    public UISprite m_HeroJob;
    public UISprite m_HeroIcon;
    public UISprite[] m_HeroRank;
    public UILabel m_HeroName;
    public UILabel m_HeroHP;
    public UILabel m_HeroATK;
    public UILabel m_HeroDEF;
    public UILabel m_HeroHEAL;
    public UILabel m_GetStoneLabel;
    public int m_Index;
    public GameObject m_HeroHEALObj;

    public DB_HERO_DATA m_HeroDB;
    GameObject m_EffectRankObj;

    public Transform m_ItemUnitTran;
    public UILabel m_ItemName;
    public UILabel m_ItemComment;
    public GameObject m_HolderObject;
    public UISprite m_HolderIcon;

    /// <summary>
    /// Item widget built under m_ItemUnitTran by OpenItemInfo; it is destroyed before each rebuild
    /// and by Init, so at most one exists.
    /// </summary>
    ItemUnit m_StoneItemUnit;
    [HideInInspector]
    public Action<HeroInfoCard> OnClickHeroCard = null;
    [HideInInspector]
    public _ITEMDATA_ m_ItemXml = null;

    public UISprite[] m_ItemSprite;

    private GameObject LightEffectObject;
    private GameObject FireEffectObject;
    /// <summary>
    /// Keeps ShowCard's per-frame polling from starting GetStoneAnimation more than once; only Init
    /// clears it.
    /// </summary>
    bool isShowGetStoneDone = false;
    /// <summary>
    /// Filled by rank in SetData and read later by ShowCard and CleanAllEffectsAndShowRanks.
    /// </summary>
    string stLightEffectName = string.Empty;
    string stFireEffectName = string.Empty;
    string stFrameEffectName = string.Empty;
    public GameObject m_HeroInfo;
    public GameObject m_ItemInfo;
    /// <summary>
    /// Parents the loaded card under tParent, scales it to 0.7 and resets every field, then hides
    /// it so ShowCard can fade it in.
    /// </summary>
    public static HeroInfoCard Create(Transform tParent)
    {
        {
            var card = GData.dataLoadManager.LoadUI<HeroInfoCard>("THSGUIEx/HeroWnd/HeroInfoCard", true);

            GameMainObject.InitTransform(tParent, card.transform);
            card.transform.localScale = new Vector3(0.7f, 0.7f, 1);
            card.Init();
            card.SetActive(false);
            return card;
        }
    }

    /// <summary>
    /// Clears labels, destroys a leftover stone widget and drops effect references, the callback
    /// and the stone guard, so a reused card starts in the hero view.
    /// </summary>
    void Init()
    {
        // set UI
        m_HeroName.text = string.Empty;
        m_HeroHP.text = string.Empty;
        m_HeroATK.text = string.Empty;
        m_HeroDEF.text = string.Empty;
        m_HeroHEAL.text = string.Empty;
        m_HeroHEALObj.SetActive(false);
        m_GetStoneLabel.SetActive(false);
        m_GetStoneLabel.text = _STRINGDATA_.GetString(3547U);
        m_ItemName.text = string.Empty;
        m_ItemComment.text = string.Empty;
        m_HolderObject.SetActive(false);
        if (m_StoneItemUnit != null)
        {
            GameObject.DestroyImmediate(m_StoneItemUnit.gameObject);
        }

        // set data
        stLightEffectName = string.Empty;
        stFireEffectName = string.Empty;
        stFrameEffectName = string.Empty;
        m_HeroDB = null;
        m_ItemXml = null;
        m_EffectRankObj = null;
        OnClickHeroCard = null;
        LightEffectObject = null;
        FireEffectObject = null;
        isShowGetStoneDone = false;
        m_HeroInfo.SetActive(true);
        m_ItemInfo.SetActive(false);
        m_Index = 0;
    }

    public void SetData(DB_HERO_DATA hero, int index, Action<HeroInfoCard> onClickCard)
    {

        // A null record or a missing table entry returns early and leaves the card as it was.
        if (hero == null)
            return;

        _HERODATA_ heroData = _GAMEDATA_<uint, _HERODATA_>.GetData(hero.heroID);
        if (heroData == null)
        {
            return;
        }
        m_HeroInfo.SetActive(true);
        m_ItemInfo.SetActive(false);

        // set data
        m_HeroDB = hero;
        m_Index = index;
        OnClickHeroCard = onClickCard;

        // set icon
        string path = "Data/MERC/face/" + hero.heroID + "/face";
        m_HeroIcon.atlas = GData.dataLoadManager.LoadAtlas(path, false);
        m_HeroIcon.spriteName = "small-1";
        m_HeroIcon.MakePixelPerfect();

        // set hero ui
        m_HeroRankBG.spriteName = m_HeroDB.GetRankBigBGName();
        m_HeroRankFrame.spriteName = m_HeroDB.GetRankBigFrameName();
        m_HeroJob.spriteName = heroData.GetProfessionIconName();
        // Shows the first rank-count rank sprites, so rank 4 activates indices 0 to 3.
        for (int i = 0; i < m_HeroRank.Length; ++i)
        {
            m_HeroRank[i].SetActive(i < hero.rank);
        }

        // Only Priest heroes show the heal row, which is filled from GetSageCureAbility.
        bool bHEAL = false;
        if (heroData.eProfessionType == _HERODATA_.ProfessionType.Priest)
            bHEAL = true;
        m_HeroHEALObj.SetActive(bHEAL);
        m_HeroName.text = heroData.pName;
        m_HeroHP.text = m_HeroDB.nHP.ToString();   
        m_HeroATK.text = m_HeroDB.nAttack.ToString();
        m_HeroDEF.text = m_HeroDB.nDefense.ToString();
        m_HeroHEAL.text = (bHEAL) ? m_HeroDB.GetSageCureAbility().ToString() : string.Empty;

        // Removes the frame effect from a previous SetData before spawning a new one, so repeated
        // binding keeps a single frame effect.
        if (m_EffectRankObj != null)
        {
            GameObject.DestroyImmediate(m_EffectRankObj);
        }

        // Ranks 1 and 2 set no frame name, and ranks outside 1 to 6 change none of the three
        // names.
        switch (m_HeroDB.rank)
        {
            case 1:
            case 2:
                stLightEffectName = "sys_swirl";
                stFireEffectName = "sys_card1_Hero";
                break;
            case 3:
                stLightEffectName = "sys_swirl_b";
                stFireEffectName = "sys_card1_Hero";
                stFrameEffectName = "sys_light3b_Hero";
                break;
            case 4:
                stLightEffectName = "sys_swirl_g";
                stFireEffectName = "sys_card1a-1";
                stFrameEffectName = "sys_light3g_Hero";
                break;
            case 5:
                stLightEffectName = "sys_swirl_r";
                stFireEffectName = "sys_card1b-1";
                stFrameEffectName = "sys_light3r_Hero";
                break;
            case 6:
                stLightEffectName = "sys_swirl_y";
                stFireEffectName = "sys_card1b-1";
                stFrameEffectName = "sys_light3y_Hero";
                break;
        }

        m_EffectRankObj = GData.CreateEffectObject("Data/par/Sys_effect/" + stFrameEffectName, transform, 0f, new Vector3(0f, 0f, -20f), null, null, "Main");
        // The created effect can be null, so it is checked before scaling.
        if (m_EffectRankObj != null)
        {
            m_EffectRankObj.transform.localScale = Vector3.one;
        }
        // click event
        UIEventListener.Get(this.gameObject).onClick = OnClickHeroInfoCard;
    }

    void OnClickHeroInfoCard(GameObject obj)
    {
        if (OnClickHeroCard != null)
        {
            OnClickHeroCard(this);
        }
    }

    /// <summary>
    /// WaitUntil polls the lambda every frame while fTime accumulates deltaTime. Before 1 s the
    /// swirl spawns under MakeHeroWnd's window, and from 1 s the card activates with its
    /// TweenAlpha. From 2 s the fire effect is added, and from 3 s a repeat starts the stone
    /// animation. The wait ends at fShowTime (4 s for repeats, 3 s otherwise) or on a left click
    /// after 2 s.
    /// </summary>
    public IEnumerator ShowCard(bool isRepeat)
    {
        float fShowTime = isRepeat ? 4f : 3f;
        float fTime = 0f;
        m_GetStoneLabel.SetActive(isRepeat);

        yield return new WaitUntil(() =>
        {
            fTime += Time.deltaTime;
            // The null checks make each effect spawn once even though this runs every frame.
            if (fTime < 1f &&
                LightEffectObject == null)
            {
                LightEffectObject = GData.CreateEffectObject("Data/par/Sys_effect/" + stLightEffectName, MakeHeroWnd.g_Instance.transform, 3f, new Vector3(0f, 0f, -200f), null, null, "Main");
                LightEffectObject.transform.localScale = Vector3.one;
            }
            if (fTime >= 1f && gameObject.activeSelf == false)
            {
                GetComponent<TweenAlpha>().enabled = true;
                gameObject.SetActive(true);
            }
            if (fTime >= 2f &&
                FireEffectObject == null)
            {
                FireEffectObject = GData.CreateEffectObject("Data/par/Sys_effect/" + stFireEffectName, transform, 0f, new Vector3(0f, 0f, -5f), null, null, "Main");
                FireEffectObject.transform.localScale = Vector3.one;
            }
            // This requires isRepeat, so first-time cards never run the stone animation; repeats
            // start it at 3 s, one second before the 4 s timeout.
            if (fTime >= 3f && isRepeat == true && isShowGetStoneDone == false && gameObject.activeSelf == true)
            {
                StartCoroutine(GetStoneAnimation());
                isShowGetStoneDone = true;
            }
            // Clicks before 2 s are ignored; after that a left click ends the reveal before the
            // timeout.
            if ((Input.GetMouseButtonDown(0) && fTime >= 2f) ||
                fTime >= fShowTime)
            {

                gameObject.SetActive(true);

                CleanAllEffectsAndShowRanks();
                return true;
            }

            return false;
        }
        );

        // # 아이템 스프라이트 두개 초기화
        foreach (var sprite in m_ItemSprite)
        {
            // This runs once the wait completes and hides the item sprites even if
            // GetStoneAnimation had shown them.
            sprite.SetActive(false);
        }
    }

    /// <summary>
    /// Does nothing when the rank maps to no item or the item table lacks it. Otherwise it swaps to
    /// the item view, rebuilds the ItemUnit from m_ItemXml and uses the hero ID as the holder
    /// sprite name.
    /// </summary>
    public void OpenItemInfo()
    {
        if (!RepeatHeroChangeItemXml()) return;
        m_HeroInfo.SetActive(false);
        m_ItemInfo.SetActive(true);

        if( m_StoneItemUnit != null)
            GameObject.DestroyImmediate(m_StoneItemUnit.gameObject);

        m_StoneItemUnit = ItemUnit.Create(m_ItemUnitTran);
        m_StoneItemUnit.SetData(m_ItemXml);
        m_StoneItemUnit.SetRankFrameEffect(0.7f);
        m_ItemName.text = m_ItemXml.pName;
        m_ItemComment.text = m_ItemXml.pComment;
        m_HolderObject.SetActive(true);
        m_HolderIcon.spriteName = m_HeroDB.heroID.ToString();

        GData.CreateEffectObject("Data/par/Sys_effect/sys_item", m_ItemInfo.transform, 0.8f, new Vector3(0f, 200f, -60f), null, null, "Main");
    }

    /// <summary>
    /// Gives each item sprite the rank item's sprite and an effect. It then spins the first two
    /// sprites 5 degrees per step until about 3 s of deltaTime has accumulated, and hides them all;
    /// it expects at least two entries in m_ItemSprite.
    /// </summary>
    IEnumerator GetStoneAnimation()
    {
        foreach (var sprite in m_ItemSprite)
        {
            // The item is looked up only when m_ItemXml is still empty; a failed lookup leaves
            // that sprite hidden and unchanged.
            if (m_ItemXml == null) if (!RepeatHeroChangeItemXml()) continue;

            sprite.spriteName = m_ItemXml.pSprite;

            GData.CreateEffectObject("Data/par/Skill/00/sp02", sprite.transform, 0.8f, new Vector3(0f, 0f, 2f), null, null, "Main");
            sprite.SetActive(true);
        }

        float time = 0f;
        while(time < 3f)
        {
            time += Time.deltaTime;
            m_ItemSprite[0].transform.Rotate(new Vector3(0, 0, 5));
            m_ItemSprite[1].transform.Rotate(new Vector3(0, 0, 5));
            yield return new WaitForSeconds(0.00001f);
        }


        foreach (var sprite in m_ItemSprite)
            sprite.SetActive(false);

        yield break;
    }

    public void ShowNewIcon()
    {
        // Stopping every coroutine ends ShowCard and any stone animation before the swirl and fire
        // effects are removed and the frame effect is restored.
        StopAllCoroutines();
        CleanAllEffectsAndShowRanks();
    }

    /// <summary>
    /// The frame effect is recreated only when it is gone, so repeated calls keep a single one.
    /// </summary>
    public void CleanAllEffectsAndShowRanks()
    {
        if(LightEffectObject != null)
            GameObject.DestroyImmediate(LightEffectObject);
        if (FireEffectObject != null)
            GameObject.DestroyImmediate(FireEffectObject);
        if (m_EffectRankObj == null)
        {
            m_EffectRankObj = GData.CreateEffectObject("Data/par/Sys_effect/" + stFrameEffectName, transform, 0f, new Vector3(0f, 0f, -20f), null, null, "Main");
        }
        if (m_EffectRankObj != null)
        {
            m_EffectRankObj.transform.localScale = Vector3.one;
        }
    }

    /// <summary>
    /// Performs the same shortcut as ShowNewIcon, then switches the card to the item view.
    /// </summary>
    public void ShowGetStoneText()
    {
        StopAllCoroutines();
        CleanAllEffectsAndShowRanks();
        OpenItemInfo();
    }

    public void ShowHeroIcon()
    {
    }

    /// <summary>
    /// Needs SetData to have bound a hero first. Ranks 1 to 5 map to item IDs 101 to 105, and rank
    /// 6 shares 105. Any other rank returns false without touching m_ItemXml, and a missing table
    /// entry returns false with m_ItemXml left null.
    /// </summary>
    bool RepeatHeroChangeItemXml()
    {
        int nItemID = 0;
        switch (m_HeroDB.rank)
        {
            case 1:
                nItemID = 101;
                break;
            case 2:
                nItemID = 102;
                break;
            case 3:
                nItemID = 103;
                break;
            case 4:
                nItemID = 104;
                break;
            case 5:
                nItemID = 105;
                break;
            case 6:
                nItemID = 105;
                break;
            default:
                return false;
        }

        m_ItemXml = _GAMEDATA_<uint, _ITEMDATA_>.GetData((uint)nItemID);

        if (m_ItemXml == null)
            return false;

        return true;
    }
}
