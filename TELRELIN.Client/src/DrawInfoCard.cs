/*
 * Shows one drawn card, face down at first and then revealing a hero, an equipment piece or an
 * item with its rank art, name, stats and star row. Create loads the prefab, parents it, scales it
 * down, resets the sections through Init and hides it. A SetData overload then fills the sections
 * for its card type and stores the data, slot index and click callback. The item overload ends
 * with ChangeItemNum, which changes nothing unless the change flag is set and the hero overload
 * already stored hero data on this same card. Clicks on the info area go to the stored callback,
 * and the mask button destroys the card.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;

/// <summary>
/// One card of a draw result, driven by its caller through Create, a SetData overload and the
/// reveal calls OpenNew and OpenCardFlash.
/// </summary>
public class DrawInfoCard : MonoBehaviour
{
    public enum CardType : byte
    {
        None = 0,
        Hero,
        Equip,
        Item
    }

    /// <summary>
    /// Slot position passed in by SetData, so the caller can tell which card was clicked when the
    /// callback hands back this instance.
    /// </summary>
    public int                            m_Index;
    /// <summary>
    /// Stays None until a SetData overload succeeds; each overload sets it to its own type.
    /// </summary>
    public CardType                       m_CardType;

    public UISprite                       m_SpriteBack;
    public GameObject                     m_InfoObj;
    
    // 英雄資訊
    public UISprite                       m_BigRankBG;
    public UISprite                       m_RankFrame;
    public UISprite                       m_Job;
    public UILabel                        m_CradName;
    public UISprite                       m_Icon;
    public UISprite                       m_ItemIcon;

    public UISprite                       m_New;
    public UISprite                       m_Change;

    // 星星
    public GameObject                     m_Rank;
    public UISprite[]                     m_Stars;

    // 英雄能力值資訊
    public GameObject                     m_HeroAbility;
    public GameObject                     m_HeroHEALObj;
    public UILabel                        m_HeroHEAL;
    public UILabel                        m_HeroDEF;
    public UILabel                        m_HeroATK;
    public UILabel                        m_HeroHP;

    // 裝備能力值
    public GameObject                     m_EquipAbility;
    public GameObject                     m_EquipHEALObj;
    public GameObject                     m_EquipATKObj;
    public UILabel                        m_EquipHEAL;
    public UILabel                        m_EquipDEF;
    public UILabel                        m_EquipATK;

    // 道具資訊
    public GameObject                     m_ItemInfo;
    public UISlider                       m_ItemSlider;
    public UILabel                        m_ItemComment;
    public UILabel                        m_ItemNum;

    // 卡片翻面光效
    public UISpriteAnimation              m_CardFlash;
    public TweenAlpha                     m_CardFlashAlpha;

    public GameObject                     m_MaskBtn;

    /// <summary>
    /// Callback handed to SetData; Init clears it, so a card that was never given data ignores
    /// clicks.
    /// </summary>
    private Action<DrawInfoCard>          m_OnClick;
    private DB_HERO_DATA                  m_HeroData;
    private DB_EQUIP_DATA                 m_EquipData;
    private DB_ITEM_DATA                  m_ItemData;

    /// <summary>
    /// Set only by the item overload of SetData; ChangeItemNum reads it to decide whether the item
    /// count comes from the hero rank table.
    /// </summary>
    private bool                          m_IsChangeItem = false;

    public DB_HERO_DATA HeroData
    {
        get { return m_HeroData; }
    }

    public DB_EQUIP_DATA EquipData
    {
        get { return m_EquipData; }
    }

    public DB_ITEM_DATA ItemData
    {
        get { return m_ItemData; }
    }

    public bool ChangeItem
    {
        get { return m_IsChangeItem; }
    }

    /// <summary>
    /// The 0.4 scale and the hidden state are applied before the caller sees the card, so the
    /// caller must activate it to show it.
    /// </summary>
    public static DrawInfoCard Create(Transform tParent)
    {
        DrawInfoCard drawInfoCard = GData.dataLoadManager.LoadUI<DrawInfoCard>("THSGUIEx/ShopWnd/DrawInfoCard", true);
        GameMainObject.InitTransform(tParent, drawInfoCard.transform);
        drawInfoCard.transform.localScale = new Vector3(0.4f, 0.4f, 1);
        drawInfoCard.Init();
        drawInfoCard.SetActive(false);
        return drawInfoCard;
    }

    /// <summary>
    /// Puts every section in its empty state: card back visible, info hidden, labels blank, all
    /// stars off. It also wires the info object and mask button listeners once per instance.
    /// </summary>
    private void Init()
    {
        m_SpriteBack.SetActive(true);
        m_InfoObj.SetActive(false);
        m_CradName.text = string.Empty;
        m_HeroHP.text = string.Empty;
        m_HeroATK.text = string.Empty;
        m_HeroDEF.text = string.Empty;
        m_HeroHEAL.text = string.Empty;
        m_HeroHEALObj.SetActive(false);
        m_HeroAbility.SetActive(false);
        m_Rank.SetActive(true);

        foreach (UISprite star in m_Stars)
        {
            star.SetActive(false);
        }

        m_EquipAbility.SetActive(false);
        m_EquipHEALObj.SetActive(false);
        m_EquipATKObj.SetActive(true);
        m_EquipHEAL.text = string.Empty;
        m_EquipDEF.text = string.Empty;
        m_EquipATK.text = string.Empty;

        m_ItemInfo.SetActive(false);
        m_ItemComment.text = string.Empty;
        m_OnClick = null;

        UIEventListener.Get(m_InfoObj).onClick = OnClickCard;
        UIEventListener.Get(m_MaskBtn).onClick = DeleteCard;
    }

    /// <summary>
    /// A null hero returns before anything is stored, leaving the card in the state Init gave it.
    /// </summary>
    public void SetData(int index, DB_HERO_DATA hero, Action<DrawInfoCard> onClickCard)
    {
        if (hero == null)
        {
            return;
        }

        m_OnClick = onClickCard;
        m_HeroData = hero;
        m_Index = index;
        m_CardType = CardType.Hero;

        // Ranks outside 1 to 5 fall back to the rank 1 back in GetCardBackName.
        m_SpriteBack.spriteName = GetCardBackName(hero.rank);

        m_HeroAbility.SetActive(true);

        m_BigRankBG.atlas = GData.dataLoadManager.LoadAtlas("Atlas/HeroBaseUI2/HeroBaseUI2", false);
        m_BigRankBG.spriteName = hero.GetRankBigBGName();

        m_RankFrame.atlas = GData.dataLoadManager.LoadAtlas("Atlas/HeroBaseUI/HeroBaseUI", false);
        m_RankFrame.spriteName = hero.GetRankBigFrameName();

        // The face atlas path is built from the hero id; for id 1001 it is
        // "Data/MERC/face/1001/face", with the "small-1" sprite taken from it.
        string uiName = "Data/MERC/face/" + hero.HeroData.id + "/face";
        m_Icon.atlas = GData.dataLoadManager.LoadAtlas(uiName, false);
        m_Icon.spriteName = "small-1";
        m_Icon.MakePixelPerfect();
        m_Icon.transform.localPosition = Vector3.zero;
        m_Icon.alpha = 1;

        m_Job.atlas = GData.dataLoadManager.LoadAtlas("Atlas/Atlas_Battle", false);
        m_Job.spriteName = hero.HeroData.GetProfessionIconName();

        // Only the Priest profession gets a heal row; other heroes get a hidden row and an empty
        // label.
        bool sageHeal = (hero.HeroData.eProfessionType == _HERODATA_.ProfessionType.Priest);

        m_CradName.text = hero.HeroData.pName;
        m_HeroHP.text = hero.nHP.ToString();

        m_HeroHEALObj.SetActive(sageHeal);
        m_HeroHEAL.text = sageHeal ? hero.GetSageCureAbility().ToString() : string.Empty;

        m_HeroATK.text = hero.nAttack.ToString();
        m_HeroDEF.text = hero.nDefense.ToString();

        // Lights the first rank stars and turns off the rest; for rank 3 and five stars, stars 0
        // to 2 are on and 3 and 4 are off. A rank above the array length lights all of them.
        for (int i = 0; i < m_Stars.Length; ++i)
        {
            if (i < hero.rank)
            {
                m_Stars[i].SetActive(true);
            }
            else
            {
                m_Stars[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// A null equipment entry returns before anything is stored.
    /// </summary>
    public void SetData(int index, DB_EQUIP_DATA equip, Action<DrawInfoCard> onClickCard)
    {
        if (equip == null)
        {
            return;
        }

        m_OnClick = onClickCard;
        m_EquipData = equip;
        m_Index = index;
        m_CardType = CardType.Equip;

        m_SpriteBack.spriteName = GetCardBackName(equip.cRank);

        m_EquipAbility.SetActive(true);

        m_Job.atlas = GData.dataLoadManager.LoadAtlas("Atlas/Atlas_Battle", false);
        m_Job.spriteName = equip.EquipData.GetEquipIconName();

        m_BigRankBG.atlas = GData.dataLoadManager.LoadAtlas("Atlas/ItemBaseUI/ItemBaseUI", false);
        m_BigRankBG.spriteName = equip.GetEelmentBigBGName();

        m_RankFrame.atlas = GData.dataLoadManager.LoadAtlas("Atlas/ItemBaseUI2/ItemBaseUI2", false);
        m_RankFrame.spriteName = equip.GetRankBigFrameName();

        m_Icon.atlas = GData.dataLoadManager.LoadAtlas(equip.EquipData.pFaceAtlas, false);
        m_Icon.spriteName = equip.EquipData.GetEquipSpriteName(equip.EquipData.cInitRank);
        m_Icon.MakePixelPerfect();
        m_Icon.alpha = 1;
        // A grow-up formula of 5 shows the heal row in place of the attack row; the heal and
        // attack labels are both filled either way, and only the visible row shows.
        bool isMagic = equip.EquipData.cGrowUpFormula == 5;

        m_CradName.text = equip.EquipData.pName;

        m_EquipHEALObj.SetActive(isMagic);
        m_EquipATKObj.SetActive(!isMagic);

        m_EquipHEAL.text = equip.GetMagicBookCureAbility().ToString();
        m_EquipDEF.text = equip.nDefense.ToString();
        m_EquipATK.text = equip.nAttack.ToString();

        // Same star rule as the hero overload, keyed on the equipment rank.
        for (int i = 0; i < m_Stars.Length; ++i)
        {
            if (i < equip.cRank)
            {
                m_Stars[i].SetActive(true);
            }
            else
            {
                m_Stars[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// changeItem marks the card as a change item: it shows the change marker, keeps the main icon
    /// visible behind the item icon and lets ChangeItemNum replace the count.
    /// </summary>
    public void SetData(int index, DB_ITEM_DATA item, Action<DrawInfoCard> onClickCard, bool changeItem = false)
    {
        if (item == null)
        {
            return;
        }

        m_OnClick = onClickCard;
        m_ItemData = item;
        m_Index = index;
        m_CardType = CardType.Item;
        m_HeroAbility.SetActive(false);

        m_Job.SetActive(false);
        m_Change.SetActive(changeItem);
        m_IsChangeItem = changeItem;

        // The card back comes from the item's table rank, not from any rank stored on the item
        // itself.
        m_SpriteBack.spriteName = GetCardBackName(item.ItemData.cRank);

        m_ItemInfo.SetActive(true);

        UIAtlas atlas = GData.dataLoadManager.LoadAtlas(item.ItemData.pAtlas, false);
        // If the atlas fails to load, the item icon keeps its old sprite and the main icon keeps
        // its alpha and active state.
        if (atlas != null)
        {
            m_ItemIcon.atlas = atlas;
            m_ItemIcon.spriteName = item.ItemData.pSprite;
            m_ItemIcon.MakePixelPerfect();
            m_ItemIcon.transform.localScale = new Vector3(1.5f, 1.5f, 1);
            // The main icon is dimmed to 0.4 and shown only for change items, so a hero face set
            // earlier on this card shows faintly behind the item.
            m_Icon.alpha = 0.4f;
            m_Icon.SetActive(changeItem);
        }

        m_RankFrame.atlas = GData.dataLoadManager.LoadAtlas("Atlas/ItemBaseUI3/ItemBaseUI3", false);
        m_RankFrame.spriteName = item.GetRankBigFrameName();

        m_BigRankBG.atlas = GData.dataLoadManager.LoadAtlas("Atlas/ItemBaseUI/ItemBaseUI", false);
        m_BigRankBG.spriteName = "BGBig_Null";

        // Equipment affix items replace the empty background with an element background, whose
        // element comes from the first uParam2 value.
        if (item.ItemData.cType == (byte)_ITEMDATA_.ITEMTYPE.EQUIP_AFFIX)
        {
            m_BigRankBG.spriteName = GData.PlayerParams.GetEelmentBigBGName((byte)item.ItemData.uParam2[0]);
        }
        
        m_Rank.SetActive(false);
        m_ItemSlider.value = 0;

        m_CradName.text = item.ItemData.pName;
        m_ItemComment.text = item.ItemData.pComment;
        // A count of 0 is shown as 1. For currency items the count is multiplied by the first
        // uParam1 value, so a count of 3 with 100 there shows 300, followed by a suffix chosen by
        // item type.
        int hasNum = (item.Num == 0) ? 1 : item.Num;
        if (item.ItemData.IsCurrencyType())
        {
            hasNum *= (int)item.ItemData.uParam1[0];
            m_ItemNum.text = hasNum.ToString();

            // Currency types not named in this switch show the bare number with no suffix.
            switch ((_ITEMDATA_.ITEMTYPE)item.ItemData.cType)
            {
                case _ITEMDATA_.ITEMTYPE.POINT:
                    m_ItemNum.text += _STRINGDATA_.GetString(52u);
                    break;

                case _ITEMDATA_.ITEMTYPE.REPUTATION:
                    m_ItemNum.text += _STRINGDATA_.GetString(53u);
                    break;

                case _ITEMDATA_.ITEMTYPE.MONEY:
                    m_ItemNum.text += _STRINGDATA_.GetString(54u);
                    break;

                case _ITEMDATA_.ITEMTYPE.PVPCurrency:
                    m_ItemNum.text += _STRINGDATA_.GetString(55u);
                    break;

                case _ITEMDATA_.ITEMTYPE.GuildCurrency:
                    m_ItemNum.text += _STRINGDATA_.GetString(56u);
                    break;
            }
        }
        else
        {
            // Non-currency items show the count through a format string, without the multiplier.
            m_ItemNum.text = string.Format(_STRINGDATA_.GetString(3551u), hasNum);
        }

        // Runs last so that its count, when it applies, overwrites the text written above.
        ChangeItemNum();
    }

    /// <summary>
    /// Looks up the draw change-item entry in the game value table and picks Val1 to Val6 by the
    /// stored hero's rank. It writes that value into the stored item's Num and into the label, so
    /// later readers of ItemData see the replaced count.
    /// </summary>
    private void ChangeItemNum()
    {
        if (!m_IsChangeItem || m_HeroData == null)
        {
            return;
        }

        _GAMEVAL_ data = _GAMEDATA_<uint, _GAMEVAL_>.GetData(TELRELIN.Network.Protocols.ALL_DEFINE.DRAW_HERO_CHANGE_ITEM);

        // If the table has no entry, the count set by SetData stays.
        if (data == null)
        {
            return;
        }

        switch (m_HeroData.rank)
        {
            case 1:
                m_ItemData.Num = data.Val1;
                m_ItemNum.text = string.Format(_STRINGDATA_.GetString(3551u), data.Val1);
                break;

            case 2:
                m_ItemData.Num = data.Val2;
                m_ItemNum.text = string.Format(_STRINGDATA_.GetString(3551u), data.Val2);
                break;

            case 3:
                m_ItemData.Num = data.Val3;
                m_ItemNum.text = string.Format(_STRINGDATA_.GetString(3551u), data.Val3);
                break;

            case 4:
                m_ItemData.Num = data.Val4;
                m_ItemNum.text = string.Format(_STRINGDATA_.GetString(3551u), data.Val4);
                break;

            case 5:
                m_ItemData.Num = data.Val5;
                m_ItemNum.text = string.Format(_STRINGDATA_.GetString(3551u), data.Val5);
                break;

            case 6:
                m_ItemData.Num = data.Val6;
                m_ItemNum.text = string.Format(_STRINGDATA_.GetString(3551u), data.Val6);
                break;

            // Ranks outside 1 to 6 keep the count and text set by SetData.
            default:
                break;

        }
    }

    /// <summary>
    /// While the hero-making window exists, clicks are ignored until it reports IsEndCard; with no
    /// such window, clicks pass straight through.
    /// </summary>
    private void OnClickCard(GameObject obj)
    {
        if (MakeHeroWnd.g_Instance != null)
        {
            if (!MakeHeroWnd.g_Instance.IsEndCard)
            {
                return;
            }
        }

        if (m_OnClick != null)
        {
            m_OnClick(this);
        }
    }

    /// <summary>
    /// Maps ranks 1 to 5 to their card back sprite; 0, values above 5 and any other rank get the
    /// rank 1 back.
    /// </summary>
    private string GetCardBackName(byte rank)
    {
        string name = "Back_Rank1";

        switch (rank)
        {
            case 1:
                name = "Back_Rank1";
                break;

            case 2:
                name = "Back_Rank2";
                break;

            case 3:
                name = "Back_Rank3";
                break;

            case 4:
                name = "Back_Rank4";
                break;

            case 5:
                name = "Back_Rank5";
                break;
        }

        return name;
    }

    public void OpenNew()
    {
        m_New.SetActive(true);
    }

    /// <summary>
    /// Each effect is null-checked, so a prefab without the flash animation or its alpha tween
    /// still works; the tween is restarted from its start each call.
    /// </summary>
    public void OpenCardFlash()
    {
        if (m_CardFlash != null)
        {
            m_CardFlash.SetActive(true);
            m_CardFlash.Play();
        }

        if (m_CardFlashAlpha != null)
        {
            m_CardFlashAlpha.ResetToPlay(true);
        }

    }

    /// <summary>
    /// Coroutine for the caller to start: after a 0.01 second wait it moves the item slider from
    /// the 0 set in SetData to 0.01.
    /// </summary>
    public IEnumerator ResSlider()
    {
        yield return new WaitForSeconds(0.01f);

        m_ItemSlider.value = 0.01f;
    }

    /// <summary>
    /// Listener on the mask button; destroying the game object removes the card and its listeners
    /// together.
    /// </summary>
    private void DeleteCard(GameObject obj)
    {
        Destroy(this.gameObject);
    }
}
