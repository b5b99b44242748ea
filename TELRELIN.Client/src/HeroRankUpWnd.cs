/*
 * Drives the hero rank-up window: a player picks a hero, sees its current stats and rank next to a
 * rank+1 preview, and can ask the server to raise its rank. Open or Resume builds the single
 * shared instance through CreateHeroRankUpWnd, and a back press with no selector showing opens the
 * SelectHero list. A pick flows through OnClickSelectHero into SetData, which fills the panels,
 * and SetData calls ShowNeedItem to set m_ItemNotEnouth, which the rank-up checks read later.
 * OnRankUpBtn checks that flag, the level, the rank cap and money, then posts C2M_RankUpHero after
 * a confirm popup. ResetData plays the success sequence for the hero it is given, and tapping that
 * screen calls Init and SetData again to redraw the hero.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using System;

public class HeroRankUpWnd : BaseWnd
{
    /// <summary>
    /// Cost slot units, one per entry of m_CostItemTrans at the same index. They are created lazily
    /// by CreateItemUnits and reused across SetData calls.
    /// </summary>
    List<ItemUnit> m_CostItem = new List<ItemUnit>();
    /// <summary>
    /// Read only by OnBackBtn. While it is true and the selector is hidden, a back press reopens
    /// the hero list instead of closing the window.
    /// </summary>
    public bool m_OpenSelect = true;
    /// <summary>
    /// The single shared window. CreateHeroRankUpWnd returns it if it exists, so only one window is
    /// ever loaded through that path.
    /// </summary>
    public static HeroRankUpWnd g_Instance;
    public UISprite m_HeroSD;
    public Transform[] m_CostItemTrans;
    public UISprite m_HeroSDBG;
    public UISprite m_HeroSDFrame;
    public UISprite m_HeroJob;
    public UISprite[] m_HeroSDRank;
    public UISprite[] m_HeroBigRank;
    public UISprite[] m_ExceedIcons;

    public Transform m_HeroBeforeTrans;
    public Transform m_HeroAfterTrans;
    /// <summary>
    /// Current-hero card and the rank+1 preview card. SetData creates them on first use and reuses
    /// them after that.
    /// </summary>
    HeroUnit m_HeroBefore;
    HeroUnit m_HeroAfter;

    public UILabel m_HeroLevel;

    public UILabel m_BeforeHP;
    public UISprite m_BeforeHEALSprite;
    public UILabel m_BeforeATK;
    public UILabel m_BeforeDEF;

    public UILabel m_AfterHP;
    public UILabel m_AfterATK;
    public UILabel m_AfterDEF;
    public UILabel m_BeforeHEAL;

    public UILabel m_HeroName;
    public UILabel m_SkillName;
    public UILabel m_SkillComment;
    public UILabel m_NeedMoney;
    public UISprite[] NowRank;
    public UISprite[] AfterRank;

    public UILabel m_Next;

    public GameObject m_EffectMask;


    protected DB_HERO_DATA m_Hero = null;
    public GameObject m_BackBtn;
    public GameObject m_RankUpBtn;
    public GameObject m_RankInfo;
    public GameObject m_Rank;

    public GameObject m_SuccessOBJ;
    public UISprite m_SuccessBG;
    public Transform m_SuccessHeroBeforeTrans;
    public Transform m_SuccessHeroAfterTrans;
    /// <summary>
    /// Before and after cards for the success screen. EffectMobllo creates them lazily, separate
    /// from m_HeroBefore and m_HeroAfter.
    /// </summary>
    HeroUnit m_SuccessHeroBefore;
    HeroUnit m_SuccessHeroAfter;

    public UISprite[] m_SuccessNowRank;
    public UISprite[] m_SuccessAfterRank;
    public UISprite m_SuccessHeroSD;
    public UILabel m_MaxRankLabel;

    public UISprite m_Arrow;
    public GameObject m_NowRankArea;
    public GameObject m_MoneyInfoArea;

    public UISprite[] m_SpriteArrow;

    protected SelectHero m_SelectHero = null;

    /// <summary>
    /// Set by ShowNeedItem when the owned rank-up item count is short, and reset to false by Init
    /// and SetData. CheckQualification tests it first.
    /// </summary>
    bool m_ItemNotEnouth = false;

    public UILabel m_WarnLabel;

    /// <summary>
    /// Rank 6 frame effect that SetData spawns. SetData destroys the old one on every call so
    /// effects do not pile up when switching heroes.
    /// </summary>
    GameObject m_EffectObj;

    public GameObject m_HelpBnt;
    public GameObject m_NowMoneyObj;
    public UILabel m_NowMoneyLabel;

    /// <summary>
    /// Handle of the running AnimationArrow coroutine, kept so ResetData can stop it before
    /// starting a new one.
    /// </summary>
    Coroutine m_AnimationArrow;

    /// <summary>
    /// Wires the rank-up and help buttons. Back navigation instead goes through the OnBackBtn
    /// handler pushed onto m_BackEvent.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        UIEventListener.Get(m_RankUpBtn).onClick = OnRankUpBtn;
        UIEventListener.Get(m_HelpBnt).onClick = OnClickHelpBnt;
    }

    /// <summary>
    /// Handles a back press in three ways. If an item window exists, it is shown again and this
    /// window steps back. Otherwise, when no menu window exists, the hero selector is reopened, or
    /// the window is closed and the main screen restored. When a menu window does exist, nothing
    /// happens.
    /// </summary>
    public void OnBackBtn(GameObject obj)
    {
        if (ItemWnd.g_Instance != null)
        {
            ItemWnd.g_Instance.SetActive(true);
            Back();
        }
        else if (MenuWnd.g_Instance == null)
        {
            // Covers a selector that was never created, or one that is allowed to reopen and is
            // currently hidden.
            if (m_SelectHero == null || (m_OpenSelect && m_SelectHero != null && !m_SelectHero.gameObject.activeSelf))
            {
                g_Instance.SelectMainHero(null);

                // The handler is pushed again so the next back press returns here, where the
                // branch below can close the window.
                g_Instance.m_MainScreenControll.m_BackEvent.Push(g_Instance.OnBackBtn);
            }
            else
            {
                m_MainScreenControll.OpenMainScreen();
                if (SelectHeroWnd.g_Instance != null)
                {
                    SelectHeroWnd.g_Instance.SetActive(true);
                }


                // The window is destroyed here, after the main screen and hero list have been
                // restored.
                GameObject.Destroy(gameObject);
            }
        }
    }

    /// <summary>
    /// Creates the window through HeroRefreshController's callback if none exists yet, or shows an
    /// existing inactive one. In both cases the main screen lock is then released.
    /// </summary>
    public override void Open()
    {
        if (g_Instance == null)
        {
            HeroRefreshController.Set(() =>
            {
                CreateHeroRankUpWnd();
            });
        }
        else if (g_Instance != null && g_Instance.gameObject.activeInHierarchy == false)
        {
            g_Instance.SetActive(true);
        }
        MainScreenControll.SetLock(false);
    }

    /// <summary>
    /// Same steps as Open, used when the window is returned to rather than opened fresh.
    /// </summary>
    public override void Resume()
    {
        if (g_Instance == null)
        {
            HeroRefreshController.Set(() =>
            {
                CreateHeroRankUpWnd();
            });
        }
        else if (g_Instance != null && g_Instance.gameObject.activeInHierarchy == false)
        {
            g_Instance.SetActive(true);
        }
        MainScreenControll.SetLock(false);
    }

    /// <summary>
    /// Clears every stat and text label, shows "0" for money, hides the heal icon and empties the
    /// cost slots. This leaves a blank panel until SetData fills it.
    /// </summary>
    protected override void Init()
    {
        base.Init();
        m_BeforeHP.text = string.Empty;
        m_BeforeATK.text = string.Empty;
        m_BeforeDEF.text = string.Empty;
        m_BeforeHEAL.text = string.Empty;
        m_AfterHP.text = string.Empty;
        m_AfterATK.text = string.Empty;
        m_AfterDEF.text = string.Empty;
        m_HeroName.text = string.Empty;
        m_SkillName.text = string.Empty;
        m_SkillComment.text = string.Empty;
        m_NeedMoney.text = "0";
        m_Next.text = string.Empty;
        m_ItemNotEnouth = false;
        m_BeforeHEALSprite.SetActive(false);
        for (int i = 0; i < m_CostItem.Count; i++)
        {
            m_CostItem[i].ResetData();
        }
    }

    /// <summary>
    /// Shows the hero picker, creating it once at z -300 and sorted by the order saved in
    /// PlayerPrefs "HeroOrder". OnClickSelectHero is added to OnClickItem on each call.
    /// </summary>
    public void SelectMainHero(GameObject obj)
    {
        if (m_SelectHero == null)
        {
            m_SelectHero = SelectHero.Create(SelectHero.CreateType.HeroRankUp, transform, new Vector3(0, 0, -300), 1, (OrderObject.HeroOrderType)PlayerPrefs.GetInt("HeroOrder"));
        }
        else
        {
            m_SelectHero.SetActive(true);
        }

        m_SelectHero.m_LastWnd = gameObject;

        m_SelectHero.OnClickItem += OnClickSelectHero;
    }

    /// <summary>
    /// Ignores picks whose unit has no hero data. Otherwise it loads that hero by unique id and
    /// hides the picker.
    /// </summary>
    public void OnClickSelectHero(SelectHero obj, HeroUnit Hero)
    {
        DB_HERO_DATA hero = Hero.m_DBHeroData;
        if (hero == null)
        {
            return;
        }
        SetData(hero.lUniqueID);
        obj.SetActive(false);
    }

    /// <summary>
    /// Fills the whole window for the hero with this unique id. It returns early, leaving the
    /// previous display, if the hero, its table row or its skill row is missing. A hero below rank
    /// 6 and below its own cMaxRank gets a preview, cost items and the rank-up button. Otherwise it
    /// gets the centered max-rank layout.
    /// </summary>
    public void SetData(long uniqueID)
    {
        DB_HERO_DATA hero;
        if (!GData.PlayerParams.m_Heros.TryGetValue(uniqueID, out hero))
        {
            return;
        }
        m_NowMoneyLabel.text = GData.GetValueToString(GData.PlayerParams.m_lMoney);
        // The flag is cleared before ShowNeedItem runs, so a shortage from the previously shown
        // hero does not carry over.
        m_ItemNotEnouth = false;
        _HERODATA_ heroData = _GAMEDATA_<uint, _HERODATA_>.GetData(hero.heroID);

        if (heroData == null)
        {
            return;
        }

        _SKILLDATA_ sill = _GAMEDATA_<uint, _SKILLDATA_>.GetData(heroData.uHeroSkill);

        if (sill == null)
        {
            return; ;
        }

        if (m_HeroBefore == null)
        {
            m_HeroBefore = HeroUnit.Create(m_HeroBeforeTrans);
            m_HeroBefore.transform.localPosition = Vector3.zero;
        }

        if (m_HeroAfter == null)
        {
            m_HeroAfter = HeroUnit.Create(m_HeroAfterTrans);
            m_HeroAfter.transform.localPosition = Vector3.zero;
        }

        // Cost slots must exist before ShowNeedItem indexes them later in this method.
        CreateItemUnits();

        m_Hero = hero;

        m_HeroName.text = heroData.pName + hero.GetExceedPlus();
        m_HeroName.color = GData.PlayerParams.GetExceedColor(hero.nExceed);
        m_HeroName.effectColor = Color.black;
        m_SkillName.text = sill.pName;
        m_SkillComment.text = sill.pDetail;
        // Below rank 6, the warning shows string 2574 formatted with the hero name and the level
        // limit for the current rank. At rank 6 it is blank.
        if (m_Hero.rank != 6)
        {
            m_WarnLabel.text = string.Format( _STRINGDATA_.GetString( 2574 ),m_Hero.HeroData.pName, _EXPDATA_.g_HeroLevelLimit.GetExp(m_Hero.rank) );
        }
        else
        {
            m_WarnLabel.text = String.Empty;
        }

        // Only Priest heroes show the heal value and its icon.
        bool isSage = hero.HeroData.eProfessionType == _HERODATA_.ProfessionType.Priest;

        m_HeroBefore.SetData(hero);
        m_HeroBefore.m_OrderLabel.text = "LV." + hero.level;
        // The level label turns red with a white outline when IsHeroUpRankLevelLimit returns true,
        // and is white with black otherwise.
        if (GData.PlayerParams.IsHeroUpRankLevelLimit(hero))
        {
            m_HeroBefore.m_OrderLabel.color = Color.red;
            m_HeroBefore.m_OrderLabel.effectColor = Color.white;
        }
        else
        {
            m_HeroBefore.m_OrderLabel.color = Color.white;
            m_HeroBefore.m_OrderLabel.effectColor = Color.black;
        }
        m_HeroBefore.m_OrderLabel.SetActive(true);
        m_HeroLevel.text = "LV." + hero.level;
        m_BeforeHP.text = hero.nHP.ToString();
        m_BeforeATK.text = hero.nAttack.ToString();
        m_BeforeDEF.text = hero.nDefense.ToString();
        m_BeforeHEAL.text = isSage ? hero.GetSageCureAbility().ToString() : string.Empty;
        m_BeforeHEALSprite.SetActive( isSage );
        // Each pip below the current rank gets sprite "083009", each further pip below cMaxRank
        // gets "083008", and the rest are hidden. For example, with rank 2, max 5 and 6 pips: pips
        // 0 and 1 get the first sprite, pips 2 to 4 get the second, and pip 5 is hidden.
        var heroMaxRank = hero.HeroData.cMaxRank;
        for (int i = 0; i < NowRank.Length; i++)
        {
            if (i < hero.rank)
            {
                NowRank[i].SetActive(true);
                NowRank[i].spriteName = "083009";
            }
            else if (i < heroMaxRank)
            {
                NowRank[i].SetActive(true);
                NowRank[i].spriteName = "083008";
            }
            else
            {
                NowRank[i].SetActive(false);
            }
        }
        // Both the fixed cap of 6 and the hero's own cMaxRank must be above the current rank for a
        // preview to be shown.
        if (m_Hero.rank < 6 && m_Hero.rank < m_Hero.HeroData.cMaxRank)
        {
            m_Arrow.SetActive(true);
            m_MaxRankLabel.SetActive(false);
            // The preview is a fresh record at level 1 and rank+1, so the "after" stats are that
            // record's values, not the current hero's levelled stats.
            DB_HERO_DATA HeroData = new DB_HERO_DATA();
            HeroData.heroID = hero.heroID;
            HeroData.level = 1;
            HeroData.rank = (byte)(hero.rank + 1);
            m_HeroAfter.SetData(HeroData);

            m_HeroAfter.SetActive(true);
            m_AfterHP.text = HeroData.nHP.ToString();
            m_AfterATK.text = HeroData.nAttack.ToString();
            m_AfterDEF.text = HeroData.nDefense.ToString();
            for (int i = 0; i < AfterRank.Length; i++)
            {
                if (i < HeroData.rank)
                {
                    AfterRank[i].SetActive(true);
                    AfterRank[i].spriteName = "083009";
                }
                else if (i < heroMaxRank)
                {
                    AfterRank[i].SetActive(true);
                    AfterRank[i].spriteName = "083008";
                }
                else
                {
                    AfterRank[i].SetActive(false);
                }
            }
            m_HeroAfter.SetActive(true);
            // With a preview shown, the current card shifts left to x -211.7. The max-rank branch
            // below centers it at x 0.
            m_HeroBeforeTrans.transform.localPosition = new Vector3(-211.7f, 44f, -10f);
            m_NowRankArea.transform.localPosition = new Vector3(-100.2f, 76f, 0f);
            for (int i = 0; i < m_CostItem.Count; i++)
            {
                m_CostItem[i].SetActive(true);
            }
            ShowNeedItem();
            m_RankUpBtn.SetActive(true);
            m_MoneyInfoArea.SetActive(true);
        }
        else
        {
            for (int i = 0; i < m_CostItem.Count; i++)
            {
                m_CostItem[i].SetActive(false);
            }
            for (int i = 0; i < AfterRank.Length; i++)
            {
                AfterRank[i].SetActive(false);
            }
            m_HeroAfter.SetActive(false);
            m_HeroBeforeTrans.transform.localPosition = new Vector3(0, 44f, -10f);
            m_NowRankArea.transform.localPosition = new Vector3(104, 76f, 0);
            m_Arrow.SetActive(false);
            m_MaxRankLabel.SetActive(true);
            m_NeedMoney.text = string.Empty;
            m_RankUpBtn.SetActive(false);
            m_MoneyInfoArea.SetActive(false);
        }

        // Ranks 1 to 6 pick matching big background and frame sprites. Any other rank falls back
        // to the rank 1 pair.
        switch (hero.rank)
        {
            case 1:
                m_HeroSDBG.spriteName = "BGBig_Rank1";
                m_HeroSDFrame.spriteName = "FrameBig_Rank1";
                break;
            case 2:
                m_HeroSDBG.spriteName = "BGBig_Rank2";
                m_HeroSDFrame.spriteName = "FrameBig_Rank2";
                break;
            case 3:
                m_HeroSDBG.spriteName = "BGBig_Rank3";
                m_HeroSDFrame.spriteName = "FrameBig_Rank3";
                break;
            case 4:
                m_HeroSDBG.spriteName = "BGBig_Rank4";
                m_HeroSDFrame.spriteName = "FrameBig_Rank4";
                break;
            case 5:
                m_HeroSDBG.spriteName = "BGBig_Rank5";
                m_HeroSDFrame.spriteName = "FrameBig_Rank5";
                break;
            case 6:
                m_HeroSDBG.spriteName = "BGBig_Rank6";
                m_HeroSDFrame.spriteName = "FrameBig_Rank6";
                break;
            default:
                m_HeroSDBG.spriteName = "BGBig_Rank1";
                m_HeroSDFrame.spriteName = "FrameBig_Rank1";
                break;
        }

        if (m_EffectObj != null)
        {
            GameObject.Destroy(m_EffectObj);
        }

        // Only a rank 6 hero gets the extra frame effect, parented to the frame at z -10.
        if (hero.rank == 6)
        {
            m_EffectObj = GData.CreateEffectObject("Data/par/Sys_effect/Frame/FrameBig_Rank6", m_HeroSDFrame.transform, 0f, new Vector3(0f, 0f, -10f));

        }

        m_HeroJob.spriteName = m_Hero.HeroData.GetProfessionIconName();

        // Indexes m_HeroBigRank with the same i, so it needs at least as many entries as
        // m_HeroSDRank.
        for (int i = 0; i < m_HeroSDRank.Length; i++)
        {
            m_HeroSDRank[i].SetActive(hero.rank > i);
            m_HeroBigRank[i].SetActive(hero.rank > i);
        }

        ShowExceed(hero.nExceed);
        // The portrait atlas path is built from the hero id, and the "small-1" sprite is drawn at
        // its native pixel size.
        var pAtlas = "Data/MERC/face/" + hero.heroID + "/face";
        m_HeroSD.atlas = GData.dataLoadManager.LoadAtlas(pAtlas);
        m_HeroSD.spriteName = "small-1";
        m_HeroSD.MakePixelPerfect();

        m_HeroBefore.m_Leader.SetActive(false);
        m_HeroAfter.m_Leader.SetActive(false);
    }

    /// <summary>
    /// Shows one icon per started group of three exceed points, each tinted with the colour for the
    /// first point of its group. For example, nExceed 5 gives nLevel (5-1)/3 = 1, so icons 0 and 1
    /// show, tinted with GetExceedColor(1) and GetExceedColor(4). nExceed 0 hides them all through
    /// the != 0 check.
    /// </summary>
    public void ShowExceed(int nExceed)
    {
        int nLevel = (nExceed - 1) / 3;

        for (int i = 0; i < m_ExceedIcons.Length; i++)
        {

            if (i <= nLevel && nExceed != 0)
            {
                m_ExceedIcons[i].color = GData.PlayerParams.GetExceedColor((i) * 3 + 1);
                m_ExceedIcons[i].SetActive(true);
            }
            else
            {
                m_ExceedIcons[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Writes the experience still needed for the next level. For example, if level 11 needs 1200
    /// and the hero has 1000, it shows "200". At level 150 it shows "0".
    /// </summary>
    void ShopHeroExp()
    {
        if (m_Hero.level == 150)
        {
            m_Next.text = "0";
        }
        else
        {
            m_Next.text = ((int)_EXPDATA_.g_HeroExp.GetExp(m_Hero.level + 1) - (int)m_Hero.exp).ToString();
        }
    }

    /// <summary>
    /// Makes the cost slot list match m_CostItemTrans. ElementAtOrDefault returns null past the end
    /// of the list, so existing slots are reset and missing ones are created under their transform.
    /// </summary>
    private void CreateItemUnits()
    {
        for (int i = 0; i < m_CostItemTrans.Length; i++)
        {
            if (m_CostItem.ElementAtOrDefault(i) != null)
            {
                m_CostItem[i].ResetData();

            }
            else
            {
                ItemUnit itemUnit = ItemUnit.Create(m_CostItemTrans[i]);
                itemUnit.transform.localPosition = Vector3.zero;
                m_CostItem.Add(itemUnit);
            }
        }
    }

    /// <summary>
    /// Fills only slot 1 with the rank-up item for this hero and hides slots 0 and 2, so at least
    /// three slots must exist. The owned count comes from the first inventory entry whose item id
    /// matches.
    /// </summary>
    private void ShowNeedItem()
    {
        uint needItem = GData.PlayerParams.GetRankItemID(m_Hero.heroID);
        DB_ITEM_DATA itemData = GData.PlayerParams.m_Items.Values.FirstOrDefault( x=>x.ItemData.id == needItem );

        m_CostItem[0].SetActive(false);
        m_CostItem[2].SetActive(false);
        _ITEMDATA_ ItemsData = _ITEMDATA_.GetData(needItem);

        m_CostItem[1].SetData(ItemsData);
        m_CostItem[1].SetRankFrameEffect(m_CostItemTrans[1].transform.localScale.x);
        m_CostItem[1].m_ItemPic.color = Color.white;
        m_CostItem[1].m_ElementBg.color = Color.white;
        m_CostItem[1].m_FrameBg.color = Color.white;

        int ItemNumber = GData.PlayerParams.GetRankUpNeedItemNumber(m_Hero.rank);
        string nowitemnum = string.Empty;

        // NGUI colour markup wraps the owned count: red when short, white when enough. For
        // example, owning 3 of 5 gives "[FF0000]3[-]/5", grays the icon and sets m_ItemNotEnouth.
        if (itemData == null || itemData.Num == 0)
        {
            nowitemnum = "[FF0000]" + 0 + "[-]/";
            m_CostItem[1].m_ItemPic.color = Color.gray;
            m_CostItem[1].m_ElementBg.color = Color.gray;
            m_CostItem[1].m_FrameBg.color = Color.gray;
            m_ItemNotEnouth = true;
        }
        else if (itemData.Num < GData.PlayerParams.GetRankUpNeedItemNumber(m_Hero.rank))
        {
            nowitemnum = "[FF0000]" + itemData.Num + "[-]/";
            m_CostItem[1].m_ItemPic.color = Color.gray;
            m_CostItem[1].m_ElementBg.color = Color.gray;
            m_CostItem[1].m_FrameBg.color = Color.gray;
            m_ItemNotEnouth = true;
        }
        else
        {
            nowitemnum = "[FFFFFF]" + itemData.Num + "[-]/";
        }

        m_CostItem[1].SetNumberLabel(nowitemnum + ItemNumber);
        m_CostItem[1].SetOnClickShowDetail();
        // The money label is refreshed here, so the max-rank branch of SetData, which skips this
        // call, clears it itself.
        m_NeedMoney.text = GetUPRankNeedMoney(m_Hero.rank).ToString();
    }


    /// <summary>
    /// Does nothing without a selected hero or when a check fails. Otherwise it asks for
    /// confirmation, showing string 3010 with the hero name and cost, and only the confirm action
    /// posts the rank-up packet by the hero's unique id.
    /// </summary>
    public void OnRankUpBtn(GameObject obj)
    {
        if (m_Hero == null)
        {
            return;
        }

        if (CheckQualification() == false)
        {
            return;
        }

        PopupWnd.Function confirmFuc = () =>
        {
            C2M_RankUpHero rankUP = new C2M_RankUpHero();
            rankUP.lHeroUID = m_Hero.lUniqueID;
            MainScreenControll.g_Instance.PostPacket( rankUP );
            return true;
        };

        PopupWnd.Create(3009, PopupWnd.MainType.Confirm, PopupWnd.MinorType.Message, confirmFuc)
            .SetMessageData(string.Format(_STRINGDATA_.GetString(3010), _HERODATA_.GetData(m_Hero.heroID).pName, GetUPRankNeedMoney(m_Hero.rank)));
    }

    /// <summary>
    /// Runs the checks in order and shows an alert for the first one that fails: item shortage
    /// (2515), level limit (540 with the limit level), rank cap (2519), then money (451).
    /// </summary>
    bool CheckQualification()
    {
        if (m_ItemNotEnouth)
        {
            PopupWnd.Create( 3006, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message ).SetMessageData( 2515 );
            return false;
        }
        else if(GData.PlayerParams.IsHeroUpRankLevelLimit(m_Hero) == false)
        {
            long limitLevel = _EXPDATA_.g_HeroLevelLimit.GetExp(m_Hero.rank);
            PopupWnd.Create(3006, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message).SetMessageData(string.Format( _STRINGDATA_.GetString( 540 ),limitLevel ));
            return false;
        }
        else if (m_Hero.rank == 6 || m_Hero.rank >= m_Hero.HeroData.cMaxRank)
        {
            PopupWnd.Create(3006, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message).SetMessageData(2519);
            return false;
        }
        else if (GData.PlayerParams.m_lMoney < GetUPRankNeedMoney(m_Hero.rank))
        {
            PopupWnd.Create(3006, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message).SetMessageData(451);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Looks up the cost row by rank, with key 11001 + rank - 1, and returns its Val2. For example,
    /// rank 1 reads 11001 and rank 4 reads 11004. A missing row gives 0, so the money check then
    /// passes.
    /// </summary>
    int GetUPRankNeedMoney(byte heroRank)
    {
        uint key = 11001 + ((uint)heroRank - 1);
        _GAMEVAL_ pVal = _GAMEVAL_.GetData(key);
        if( pVal != null )
        {
            return pVal.Val2;
        }

        return 0;
    }

    /// <summary>
    /// Cycles nowindex through 0, 1, 2, 3 every half second. Steps 0 to 2 light arrows 0 up to
    /// nowindex, and step 3 hides all of them. The loop condition is always true, so it runs until
    /// StopCoroutine or the object goes away.
    /// </summary>
    IEnumerator AnimationArrow()
    {
        int nowindex = 0;
        while (nowindex >= 0 || nowindex < 4)
        {
            for (int i = 0; i < m_SpriteArrow.Length; i++)
            {
                if (i <= nowindex && nowindex != 3)
                {
                    m_SpriteArrow[i].SetActive(true);
                }
                else
                {
                    m_SpriteArrow[i].SetActive(false);
                }
            }
            if (nowindex >= 3)
            {
                nowindex = 0;
            }
            else
            {
                nowindex++;
            }
            yield return new WaitForSeconds(.5f);
        }

    }

    /// <summary>
    /// Plays the success sequence for the given hero, destroys the picker if it exists, and
    /// restarts the arrow animation so only one copy of it runs.
    /// </summary>
    public void ResetData(DB_HERO_DATA hero)
    {
        StartCoroutine(EffectMobllo(hero));
        if ( m_SelectHero != null )
        {
            Destroy(m_SelectHero.gameObject);
        }
        if (m_AnimationArrow != null)
        {
            StopCoroutine(m_AnimationArrow);
        }
        m_AnimationArrow = StartCoroutine(AnimationArrow());
    }


    /// <summary>
    /// Loads the window prefab once and zeroes its z. It then links the main screen, pushes
    /// OnBackBtn onto the back stack and clears the panels. The tutorial check runs before the
    /// load.
    /// </summary>
    public static HeroRankUpWnd CreateHeroRankUpWnd()
    {
        if (g_Instance != null)
        {
			return g_Instance;
        }

        TutorialWnd.RunTutorial( GData.PlayerParams.CheckTutorFlag( C2M_SendTutorFlag.TUTOR_FLAG.HeroRankUpWnd ) );

        g_Instance = GData.dataLoadManager.LoadUI<HeroRankUpWnd>("THSGUIEx/HeroWnd/HeroRankUpWnd");
        g_Instance.transform.localPosition = new Vector3(g_Instance.transform.localPosition.x, g_Instance.transform.localPosition.y, 0);
        g_Instance.m_MainScreenControll = MainScreenControll.g_Instance;
        g_Instance.m_MainScreenControll.m_BackEvent.Push(g_Instance.OnBackBtn);
        g_Instance.Init();

        return g_Instance;
    }

    /// <summary>
    /// Forwards a tutorial click to the picker, which must already exist.
    /// </summary>
    public void Tutorial_HeroRankUpWnd_HeroClick()
    {
        m_SelectHero.TutorialClickOnItem();
    }

    /// <summary>
    /// The hero given here is treated as the ranked-up one: the "before" card is built at level 1
    /// and rank - 1, and the pip rows compare both ranks against the same cMaxRank. The mask blocks
    /// input during the one-second star effect. After that the large portrait, the tap-to-close
    /// screen and the level-up voice appear.
    /// </summary>
    IEnumerator EffectMobllo( DB_HERO_DATA hero )
    {
        // The tap handler is installed before anything is shown. It undoes the greying, clears the
        // window and reloads the hero by id, so the panels show the stored data after the rank-up.
        UIEventListener.Get(m_SuccessOBJ).onClick = gameObject =>
        {
            m_SuccessOBJ.SetActive(false);
            SetSuccessActive(false);
            Init();
            SetData(hero.lUniqueID);
        };
        SetSuccessActive(true);

        DB_HERO_DATA newHero = new DB_HERO_DATA();
        newHero.heroID = hero.heroID;
        newHero.level = 1;
        newHero.rank = (byte)(hero.rank - 1);

        if (m_SuccessHeroBefore == null)
        {
            m_SuccessHeroBefore = HeroUnit.Create(m_SuccessHeroBeforeTrans);
            m_SuccessHeroBefore.transform.localPosition = Vector3.zero;
        }

        if (m_SuccessHeroAfter == null)
        {
            m_SuccessHeroAfter = HeroUnit.Create(m_SuccessHeroAfterTrans);
            m_SuccessHeroAfter.transform.localPosition = Vector3.zero;
        }

        m_SuccessHeroBefore.SetData(newHero);
        m_SuccessHeroBefore.m_Leader.SetActive(false);
        m_SuccessHeroAfter.SetData(hero);
        m_SuccessHeroAfter.m_Leader.SetActive(false);
        var heroMaxRank = newHero.HeroData.cMaxRank;

        for (int i = 0; i < m_SuccessNowRank.Length; i++)
        {
            if (i < newHero.rank)
            {
                m_SuccessNowRank[i].SetActive(true);
                m_SuccessNowRank[i].spriteName = "083009";
            }
            else if (i < heroMaxRank)
            {
                m_SuccessNowRank[i].SetActive(true);
                m_SuccessNowRank[i].spriteName = "083008";
            }
            else
            {
                m_SuccessNowRank[i].SetActive(false);
            }
        }

        for (int i = 0; i < m_SuccessAfterRank.Length; i++)
        {
            if (i < hero.rank)
            {
                m_SuccessAfterRank[i].SetActive(true);
                m_SuccessAfterRank[i].spriteName = "083009";
            }
            else if (i < heroMaxRank)
            {
                m_SuccessAfterRank[i].SetActive(true);
                m_SuccessAfterRank[i].spriteName = "083008";
            }
            else
            {
                m_SuccessAfterRank[i].SetActive(false);
            }
        }


        m_EffectMask.SetActive(true);
        GData.CreateEffectObject("Data/par/Sys_effect/windows_effect/tbs_starup/tbs_starup", gameObject.transform, 1.5f, new Vector3(0, 0, -1850));

        yield return new WaitForSeconds(1.0f);
        var pAtlas = "Data/MERC/face/" + hero.heroID + "/face";
        m_SuccessHeroSD.atlas = GData.dataLoadManager.LoadAtlas(pAtlas);
        m_SuccessHeroSD.spriteName = "large-1";
        m_SuccessHeroSD.MakePixelPerfect();
        // Places the portrait so its left edge sits at nFacePos[0] minus half its width, keeping
        // the current y and z.
        m_SuccessHeroSD.transform.localPosition = new Vector3(hero.HeroData.nFacePos[0] - m_SuccessHeroSD.width / 2f, m_SuccessHeroSD.transform.localPosition.y, m_SuccessHeroSD.transform.localPosition.z);

        m_SuccessOBJ.SetActive(true);
        m_EffectMask.SetActive(false);


        _HEROVOICE_ heroVoiceData = _HEROVOICE_.GetData(hero.heroID);
        if (heroVoiceData != null)
        {
            GData.PlayVoice(GData.dataLoadManager.LoadAudioClip(heroVoiceData.pLevelupVTalk));
        }

        yield return null;
    }

    /// <summary>
    /// Instantiates a loaded effect under the given transform at the given offset, puts it on the
    /// "Main" layer and registers it with the render queue controller. The caller owns the returned
    /// object.
    /// </summary>
    GameObject SpecialEffect(string effectName, Transform trans, Vector3 mobile)
    {
        GameObject EffectObj = (GameObject)GameObject.Instantiate(GData.dataLoadManager.LoadObject(effectName));

        GameMainObject.InitTransform(trans, EffectObj.transform, mobile);
        NGUITools.SetLayer(EffectObj, LayerMask.NameToLayer("Main"));
        RenderQueueController.AddRenderQueueController(EffectObj);

        return EffectObj;
    }

    /// <summary>
    /// Opens the rank-up explanation as a child of this window at z -500.
    /// </summary>
    void OnClickHelpBnt(GameObject obj)
    {
        var g = ExplanationWnd.Create(this.gameObject.transform, ExplanationWnd.ExplanationType.HeroRankUp);
        g.transform.localPosition = new Vector3(0f, 0f, -500f);

    }

    /// <summary>
    /// When flag is true, disables the colliders and grays the sprites of main screen objects 6 and
    /// 7. Labels are grayed only on object 7. False restores white and re-enables the colliders.
    /// Objects that are inactive are left alone, and the success background follows the flag.
    /// </summary>
    void SetSuccessActive(bool flag)
    {

        var main = MainScreenControll.g_Instance;
        if (main.m_DisAbleObj[6].activeSelf)
        {
            var obj = main.m_DisAbleObj[6];
            var sprites = obj.GetComponentsInChildren<UISprite>();
            obj.GetComponent<BoxCollider>().enabled = !flag;
            foreach (var sprite in sprites)
            {
                sprite.color = flag ? Color.gray : Color.white;
            }
        }

        if (main.m_DisAbleObj[7].activeSelf)
        {
            var obj = main.m_DisAbleObj[7];
            var sprites = obj.GetComponentsInChildren<UISprite>();
            var labels = obj.GetComponentsInChildren<UILabel>();

            obj.GetComponent<BoxCollider>().enabled = !flag;
            foreach (var sprite in sprites)
            {
                sprite.color = flag ? Color.gray : Color.white;
            }

            foreach (var label in labels)
            {
                label.color = flag ? Color.gray : Color.white;
            }
        }


        m_SuccessBG.SetActive(flag);
        
    }


}
