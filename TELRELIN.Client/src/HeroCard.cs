/*
 * Drives one card in a hero-summon reveal. SetData must run first: it loads the hero record,
 * builds the hero's 3D model under m_SpriteObject, sets the card art and three rank-based effect
 * names, and wires the click event. Every later method reads m_DBHero and the effect names.
 * ShowCard is a coroutine that plays the reveal on a timer and ends in ShowCardResult. ShowNewIcon
 * and ShowGetStoneText cut the reveal short, clear its effects and show the rank stars.
 * ShowGetStoneText also turns the card into a rank-based item through ShowHeroIcon and
 * ChangeHeroToItem.
 */
using System;
using System.Collections;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.GameData;
using UnityEngine;

public class HeroCard : BaseWnd
{
    public UISprite[] m_RankStar;
    public GameObject m_SpriteObject;
    public UISprite m_CardSprite;
    public UISprite m_CardFrame;

    public UISprite m_ItemIcon;
    public UISprite m_ItemBG;
    public UISprite m_ItemFrame;

    public UILabel m_ItemName;

    [HideInInspector]
    public DB_HERO_DATA m_DBHero;
    /// <summary>
    /// Effect names chosen per rank in SetData; ShowCard and SetData load effects by these names
    /// under the Data/par/Sys_effect/ path.
    /// </summary>
    string stLightEffectName = string.Empty;
    string stFireEffectName = string.Empty;
    string stFrameEffectName = string.Empty;
    /// <summary>
    /// Frame effect created in SetData as a child of the card; ChangeHeroToItem hides it while
    /// swapping the visuals and may show it again at the end.
    /// </summary>
    GameObject m_EffectRank;

    public int m_Index;
    public UILabel m_GetLabel;
    public UILabel m_StoneLabel;
    // 新卡提示图标
    public UISprite m_NewSprite;
    // 转换成碎片后的文本
    public UILabel m_GetStoneLabel;
    // 英雄头像页面
    public GameObject m_HeroIconObject;
    public UISprite m_HeroIconSprite;

    [HideInInspector]
    public HeroEquipAttach m_HeroSD;

    /// <summary>
    /// Created on demand by ShowCard and destroyed by CleanAllEffectsAndShowRanks; ShowCard's null
    /// checks keep it from being created twice in one reveal.
    /// </summary>
    GameObject LightEffectObject;

    GameObject FireEffectObject;

    [field: HideInInspector]
    public event System.Action<HeroCard> OnClick;

    bool isShowGetStoneDone = false;
    HeroCard stoneCard = null;

    public void SetData(DB_HERO_DATA dbHero, int index)
    {
        uint equipID = 0;
        m_Index = index;


        byte lv = 0;
        long exp = 0;
        // A hero missing from the game data still gets a model, built with equipment ID 3;
        // otherwise the hero's initial equipment is used.
        var heroData = _GAMEDATA_<uint, _HERODATA_>.GetData(dbHero.heroID);
        if (heroData == null)
        {
            equipID = 3;
        }
        else
        {
            equipID = heroData.uInitEquip;
        }
        m_DBHero = dbHero;
        // Level and experience stay at zero. The model is set to stay in place, moved with its
        // children onto the Main layer, and parented under m_SpriteObject at the origin.
        m_HeroSD = HeroEquipAttach.CreateSD();
        m_HeroSD.AddHeroSDObj(dbHero.heroID, equipID, lv, exp);
        m_HeroSD.SetStay();
        LayerMask lMask = LayerMask.NameToLayer("Main");
        NGUITools.SetLayer(m_HeroSD.gameObject, lMask.value);
        GameMainObject.InitTransform(m_SpriteObject.transform, m_HeroSD.transform, Vector3.zero);

        m_CardSprite.atlas = GData.dataLoadManager.LoadAtlas("Atlas/HeroBaseUI2/HeroBaseUI2");
        m_CardSprite.spriteName = m_DBHero.GetRankBigBGName();
        m_CardFrame.spriteName = m_DBHero.GetRankSmallFrameName();
        // Rank picks the effect set, e.g. rank 4 gives sys_swirl_g, sys_card1a-1 and sys_light3g.
        // Ranks 1 and 2 set no frame effect name, and ranks outside 1 to 6 leave all three names
        // unchanged.
        switch ((int)m_DBHero.rank)
        {
            case 1:
            case 2:
                stLightEffectName = "sys_swirl";
                stFireEffectName = "sys_card1";
                break;
            case 3:
                stLightEffectName = "sys_swirl_b";
                stFireEffectName = "sys_card1";
                stFrameEffectName = "sys_light3b";
                break;
            case 4:
                stLightEffectName = "sys_swirl_g";
                stFireEffectName = "sys_card1a-1";
                stFrameEffectName = "sys_light3g";
                break;
            case 5:
                stLightEffectName = "sys_swirl_r";
                stFireEffectName = "sys_card1b-1";
                stFrameEffectName = "sys_light3r";
                break;
            case 6:
                stLightEffectName = "sys_swirl_y";
                stFireEffectName = "sys_card1b-1";
                stFrameEffectName = "sys_light3y";
                break;
            default:
                break;
        }

        m_EffectRank = GData.CreateEffectObject("Data/par/Sys_effect/" + stFrameEffectName, this.transform, 0f, new Vector3(0f, 0f, -20f));

        // Assigning with = replaces any earlier handler, so calling SetData again does not raise
        // OnClick twice per click.
        UIEventListener.Get(gameObject).onClick = (obj) =>
        {
            if (OnClick != null)
            {
                OnClick(this);
            }
        };
    }

    //把卡片变成物品
    public void ChangeHeroToItem()
    {
        if (m_DBHero == null)
            return;

        if (m_EffectRank != null)
        {
            m_EffectRank.SetActive(false);
        }

        int itemID = 0;
        int nRank = (int)m_DBHero.rank;
        // Rank maps to an item ID: ranks 1 to 4 give 101 to 104, and ranks 5 and 6 share 105. Any
        // other rank returns before any visual is changed.
        switch (nRank)
        {
            case 1:
                itemID = 101;
                break;
            case 2:
                itemID = 102;
                break;
            case 3:
                itemID = 103;
                break;
            case 4:
                itemID = 104;
                break;
            case 5:
            case 6:
                itemID = 105;
                break;
            default:
                return;
        }
        _ITEMDATA_ itemData = _GAMEDATA_<uint, _ITEMDATA_>.GetData((uint)itemID);
        if (itemData == null)
            return;

        GData.CreateEffectObject("Data/par/Sys_effect/" + "sys_item", m_ItemFrame.transform, 0.8f, new Vector3(0, 0, -10));

        m_ItemIcon.atlas = GData.dataLoadManager.LoadAtlas(itemData.pAtlas);
        m_ItemIcon.spriteName = itemData.pSprite;

        m_ItemName.text = itemData.pName;

        m_CardSprite.atlas = GData.dataLoadManager.LoadAtlas("Atlas/HeroBaseUI2/HeroBaseUI2");
        m_CardSprite.spriteName = m_DBHero.GetRankBigBGName();
        m_CardFrame.atlas = GData.dataLoadManager.LoadAtlas("Atlas/ItemBaseUI/ItemBaseUI");
        // The frame takes its rank from the last two digits of the item ID, e.g. 105 % 100 = 5.
        m_CardFrame.spriteName = GData.PlayerParams.GetEquipRankSprite((byte)(((_GAMEDATA_<_ITEMDATA_>)itemData).id % 100));

        // The hero model holder is destroyed here, so the card cannot return to showing the hero
        // model.
        GameObject.Destroy(m_SpriteObject);
        m_ItemIcon.SetActive(true);
        m_ItemFrame.SetActive(false);

        m_ItemName.SetActive(true);
        m_ItemBG.SetActive(false);
        foreach (var item in m_RankStar)
        {
            item.SetActive(false);
        }
        // The frame effect is shown again only once the item icon is active.
        if (m_ItemIcon.gameObject.activeSelf && m_EffectRank != null)
            m_EffectRank.SetActive(true);
    }

    public IEnumerator ShowCard(bool isRepeat)
    {
        // A repeat reveal waits up to 4 seconds instead of 3.
        float fShowTime = isRepeat ? 4f : 3f;
        float fTime = 0;
        // 点击屏幕则直接显示结果
        yield return new WaitUntil(() =>
        {
            fTime += Time.deltaTime;

            if (fTime < 1f && LightEffectObject == null)
            {
                // The light effect is parented to MakeHeroWnd's instance, not to the card, so it
                // can show while the card is still inactive.
                LightEffectObject = GData.CreateEffectObject("Data/par/Sys_effect/" + stLightEffectName
                    , MakeHeroWnd.g_Instance.transform, 3f, new Vector3(0f, 0f, -200f));
            }
            if (fTime >= 1f)
            {
                if (!this.gameObject.activeSelf)
                {
                    m_CardSprite.GetComponent<TweenAlpha>().enabled = true;
                    gameObject.SetActive(true);
                }
            }
            if (fTime >= 2f)
            {
                if (FireEffectObject == null)
                {
                    FireEffectObject = GData.CreateEffectObject("Data/par/Sys_effect/" + stFireEffectName
                        , transform, 0f, new Vector3(0f, 0f, -5f));
                }
            }

            if (fTime >= 3f && isRepeat)
            {
                if (!isShowGetStoneDone && gameObject.activeSelf)
                {
                    isShowGetStoneDone = true;
                }
            }

            if (Input.GetMouseButtonDown(0) || fTime >= fShowTime)
            {
                return true;
            }
            return false;
        });

        if (isRepeat)
        {
            m_GetLabel.SetActive(false);
            m_StoneLabel.SetActive(false);
        }

        // 显示最终结果
        ShowCardResult();

        // After the final result the card stays up for one second, then hides itself.
        yield return new WaitForSeconds(1f);
        gameObject.SetActive(false);
        if (stoneCard != null)
        {
            DestroyImmediate(stoneCard.gameObject);
        }
    }

    public void ShowCardResult()
    {
        // Forces the finished state whether or not the reveal ran to the end. The card is made
        // active at its local origin, its fade is stopped and full opacity is set, so a cut-short
        // tween cannot leave it half transparent.
        m_HeroSD.SetActive(true);

        base.gameObject.SetActive(true);
        transform.localPosition = new Vector3(0, 0, 0);
        m_CardSprite.GetComponent<TweenAlpha>().enabled = false;
        m_CardSprite.alpha = 1f;
        // 清除所有动画
        CleanAllEffectsAndShowRanks();

        m_GetLabel.SetActive(false);
        m_StoneLabel.SetActive(false);
        // The collider is turned back on so the revealed card can receive clicks.
        gameObject.GetComponentInChildren<BoxCollider>().enabled = true;
    }

    /// <summary>
    /// Shrinks both labels by 5 points each frame, at least once, until neither is above 120. It
    /// then starts their fades and the fade on stoneCard's card sprite, so stoneCard must hold a
    /// card by then.
    /// </summary>
    IEnumerator GetStoneAnimation()
    {

        m_HeroSD.SetActive(true);

        m_GetLabel.SetActive(true);
        m_StoneLabel.SetActive(true);
        do
        {
            m_GetLabel.fontSize -= 5;
            m_StoneLabel.fontSize -= 5;
            yield return new WaitForEndOfFrame();
        } while (m_GetLabel.fontSize > 120 || m_StoneLabel.fontSize > 120);

        m_GetLabel.GetComponent<TweenAlpha>().enabled = true;
        m_StoneLabel.GetComponent<TweenAlpha>().enabled = true;

        stoneCard.m_CardSprite.GetComponent<TweenAlpha>().enabled = true;
    }

    public void ShowNewIcon()
    {
        // 停止可能正在播放的动画
        StopAllCoroutines();
        // 清除所有转星动画
        CleanAllEffectsAndShowRanks();
        // 显示New icon
        m_NewSprite.SetActive(true);
    }

    public void ShowGetStoneText()

    {
        StopAllCoroutines();
        CleanAllEffectsAndShowRanks();
        if (stoneCard != null)
        {
            DestroyImmediate(stoneCard.gameObject);
        }
        ShowHeroIcon();
        // Set last because ShowHeroIcon hides this label.
        m_GetStoneLabel.SetActive(true);
    }

    /// <summary>
    /// Destroys both reveal effects if present, then shows only the first rank stars. For example,
    /// rank 3 with six stars turns on indices 0 to 2 and turns off 3 to 5.
    /// </summary>
    void CleanAllEffectsAndShowRanks()
    {
        if (LightEffectObject != null)
        {
            DestroyImmediate(LightEffectObject);
        }
        if (FireEffectObject != null)
        {
            DestroyImmediate(FireEffectObject);
        }
        for (int i = 0; i < m_RankStar.Length; i++)
        {
            if (i < m_DBHero.rank)
            {
                m_RankStar[i].SetActive(true);
            }
            else
            {
                m_RankStar[i].SetActive(false);
            }
        }
    }

    public void ShowHeroIcon()
    {
        // The item swap runs first; the icon sprite is then looked up by the hero ID written as
        // text.
        ChangeHeroToItem();
        m_GetStoneLabel.SetActive(false);
        m_HeroIconSprite.spriteName = m_DBHero.heroID.ToString();
        m_HeroIconObject.SetActive(true);
    }
}
