/*
 * Drives the hero exceed window: it shows a hero's level cap before and after one more exceed
 * step, the items and money that step costs, and sends the request to the server. SetData is the
 * central step. It builds two detached hero records at exceed counts n and n+1, fills stats and
 * break icons from them, then calls CreateItemUnits and ExceedItemIcon so the shared m_CostItem
 * pool exists before it is filled. OnExceedBtn relies on the m_Hero and m_Itemlack left by the
 * last SetData, and posts C2M_HeroLevelLimitUp after a confirm popup. ResetData plays the success
 * sequence in EffectMobllo, whose click handler runs Init and SetData again to refresh the view.
 */
using System;
using System.Collections.Generic;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using System.Linq;
using UnityEngine;
using System.Collections;

public class HeroExceedWnd : BaseWnd
{

    /// <summary>
    /// Single live window. CreateHeroExceedWnd returns it when set, and Open, Resume and OnBackBtn
    /// all act through it.
    /// </summary>
    public static HeroExceedWnd g_Instance;

    public UISprite m_HeroSD;
    public UISprite m_HeroSDBG;
    public UISprite m_HeroSDFrame;
    public UISprite m_HeroJob;
    public UISprite[] m_HeroSDRank;
    public UISprite[] m_HeroBigRank;
    public UISprite[] m_BreakValues;
    public UIGrid m_UnitGrid;
    public Transform[] m_CostItemTrans;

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
    public UILabel m_Next;

    public UISprite[] m_BreakValueIcons;
    public UISprite[] m_AfterBreakValueIcons;

    public UILabel m_HeroLevelBefore;
    public UILabel m_HeroLevelAfter;

    /// <summary>
    /// Hero from the last SetData call that passed its data checks. It is null until then, which
    /// makes OnExceedBtn return at once.
    /// </summary>
    protected DB_HERO_DATA m_Hero;

    protected SelectHero m_SelectHero;

    public GameObject m_ArrowBG;

    /// <summary>
    /// Pool of cost-item widgets, one per m_CostItemTrans slot. CreateItemUnits grows it and later
    /// calls reuse its entries, so ExceedItemIcon can index it by the count of items filled.
    /// </summary>
    private List<ItemUnit> m_CostItem = new List<ItemUnit>();
    public UISprite[] m_Rank;

    public GameObject m_BackBtn;
    public GameObject m_ExceedBtn;
    public GameObject m_MaxLevelTip;

    public GameObject m_SuccessOBJ;
    public UISprite m_SuccessBG;
    public UILabel m_SuccessHeroBefore;
    public UILabel m_SuccessHeroAfter;
    public UISprite[] m_SuccessNowBreak;
    public UISprite[] m_SuccessAfterBreak;
    public UISprite m_SuccessHeroSD;
    public GameObject m_EffectMask;


    public GameObject m_NowInfoArea;
    public GameObject m_NextInfoArea;
    public GameObject m_MoneyInfo;
    public UILabel m_MaxRankLabel;
    public UISprite[] m_SpriteArrow;
    public GameObject m_HelpBnt;

    /// <summary>
    /// Rank 6 frame effect. SetData destroys the previous one before possibly creating a new one,
    /// so repeated calls do not stack effects.
    /// </summary>
    private GameObject m_EffectObj;

    /// <summary>
    /// True when the last ExceedItemIcon found any required item short. OnExceedBtn refuses to send
    /// the request while it is set.
    /// </summary>
    private bool m_Itemlack = false;

    public GameObject m_NowMoneyObj;
    public UILabel m_NowMoneyLabel;

    public bool m_OpenSelect = true;//是否打开了选择角色界面
    public bool m_IsBackToItemWnd;//是否是骑士养成返回的
    /// <summary>
    /// Handle to the running arrow loop, kept so ResetData can stop it before starting another.
    /// </summary>
    private Coroutine m_AnimationArrow;//箭头动画

    protected override void Start()
    {
        base.Start();
        UIEventListener.Get(m_ExceedBtn).onClick = OnExceedBtn;
        UIEventListener.Get(m_HelpBnt).onClick = OnClickHelpBnt;
    }

    /// <summary>
    /// Starts the success sequence for the given hero, destroys any open hero picker, and restarts
    /// the arrow animation. The old coroutine is stopped first so two loops never toggle the same
    /// sprites.
    /// </summary>
    public void ResetData(DB_HERO_DATA hero)
    {
        StartCoroutine(EffectMobllo(hero));
        if (m_SelectHero != null)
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
    /// Blanks every stat and text label and resets cost items already in the pool. It also clears
    /// m_Itemlack so a stale shortage cannot block the exceed button before SetData runs again.
    /// </summary>
    protected override void Init()
    {
        base.Init();
        m_BeforeHP.text = string.Empty;
        m_BeforeHEALSprite.SetActive(false);
        m_BeforeATK.text = string.Empty;
        m_BeforeDEF.text = string.Empty;
        m_BeforeHEAL.text = string.Empty;

        m_AfterHP.text = string.Empty;
        m_AfterATK.text = string.Empty;
        m_AfterDEF.text = string.Empty;

        m_HeroName.text = string.Empty;
        m_HeroName.effectColor = Color.black;
        m_SkillName.text = string.Empty;
        m_SkillComment.text = string.Empty;
        m_NeedMoney.text = "0";
        m_Itemlack = false;
        for (int i = 0; i < m_CostItem.Count; i++)
        {
            m_CostItem[i].ResetData();
        }

        m_HeroLevelBefore.text = string.Empty;
        m_HeroLevelAfter.text = string.Empty;
    }

    /// <summary>
    /// Fills the window for one hero. If the hero, its hero data or its skill data is missing, it
    /// returns before touching any widget, so the previous display and m_Hero stay as they were.
    /// </summary>
    public void SetData(DB_HERO_DATA hero)
    {
        if (hero == null)
        {
            return;
        }

        _HERODATA_ heroData = _GAMEDATA_<uint, _HERODATA_>.GetData(hero.heroID);

        if (heroData == null)
        {
            return;
        }

        _SKILLDATA_ skillData = _GAMEDATA_<uint, _SKILLDATA_>.GetData(heroData.uHeroSkill);

        if (skillData == null)
        {
            return;
        }

        // Current money is shown next to the cost so the two can be compared.
        m_NowMoneyLabel.text = GData.GetValueToString(GData.PlayerParams.m_lMoney);

        CreateItemUnits();

        m_Hero = hero;
        m_HeroName.text = heroData.pName + hero.GetExceedPlus();
        m_HeroName.color = GData.PlayerParams.GetExceedColor(hero.nExceed);
        m_HeroName.effectColor = Color.black;
        m_SkillName.text = skillData.pName;
        m_SkillComment.text = skillData.pDetail;
        // C# integer division truncates toward zero, so nExceed 0 gives (0−1)/3 = 0; the loop
        // therefore also checks nExceed != 0. nExceed 4 gives 3/3 = 1, opening slots 0 and 1, each
        // colored as exceed step i*3+1.
        int openValue = (hero.nExceed - 1) / 3;
        for (int i = 0; i < m_BreakValueIcons.Length; i++)
        {
            if (i <= openValue && hero.nExceed != 0)
            {
                m_BreakValueIcons[i].spriteName = "083012";
                m_BreakValueIcons[i].color = GData.PlayerParams.GetExceedColor((i * 3) + 1);
                m_BreakValues[i].color = GData.PlayerParams.GetExceedColor((i * 3) + 1);
                m_BreakValues[i].SetActive(true);
            }
            else
            {
                m_BreakValueIcons[i].spriteName = "083011";
                m_BreakValueIcons[i].color = Color.white;
                m_BreakValues[i].SetActive(false);
            }
        }
        // After-state icons describe count nExceed+1, and ((nExceed+1)−1)/3 reduces to nExceed/3.
        // At nExceed 0 this opens slot 0, because the next step is the first one.
        int openValue1 = (hero.nExceed) / 3;
        for (int i = 0; i < m_AfterBreakValueIcons.Length; i++)
        {
            if (i <= openValue1)
            {
                m_AfterBreakValueIcons[i].spriteName = "083012";
                m_AfterBreakValueIcons[i].color = GData.PlayerParams.GetExceedColor((i * 3) + 1);
            }
            else
            {
                m_AfterBreakValueIcons[i].spriteName = "083011";
                m_AfterBreakValueIcons[i].color = Color.white;

            }
        }

        // Detached record at the current exceed count, with its level set to that count's level
        // cap. The before column reads its level and stats.
        DB_HERO_DATA nowhero = new DB_HERO_DATA();
        nowhero.heroID = hero.heroID;
        nowhero.rank = hero.rank;
        nowhero.nExceed = hero.nExceed;
        nowhero.level = (byte)hero.GetLevelLimit();

        // Only Priest heroes show the heal value. For others the heal sprite is hidden and the
        // label left empty.
        bool isHealingClass = nowhero.HeroData.eProfessionType == _HERODATA_.ProfessionType.Priest;
        m_BeforeHEALSprite.SetActive(isHealingClass);

        m_HeroLevel.text = "LV." + nowhero.level;
        m_BeforeHP.text = nowhero.nHP.ToString();
        m_BeforeATK.text = nowhero.nAttack.ToString();
        m_BeforeDEF.text = nowhero.nDefense.ToString();
        m_BeforeHEAL.text = isHealingClass ? nowhero.GetSageCureAbility().ToString() : string.Empty;

        // Same record one exceed step higher, giving the after column and the level cap the step
        // would unlock.
        DB_HERO_DATA newHero = new DB_HERO_DATA();
        newHero.heroID = hero.heroID;
        newHero.rank = hero.rank;
        newHero.nExceed = hero.nExceed + 1;
        newHero.level = (byte)newHero.GetLevelLimit();

        // When the next step would not raise the cap, the hero counts as maxed. The next column,
        // cost items, money and exceed button are then hidden, and the current column moves toward
        // the centre.
        bool bMax= nowhero.level >= newHero.level;
        m_AfterHP.text = newHero.nHP.ToString();
        m_AfterATK.text = newHero.nAttack.ToString();
        m_AfterDEF.text = newHero.nDefense.ToString();
        // The face atlas path is built from the hero id. The small sprite is used here and the
        // large one in EffectMobllo.
        string pAtlas = "Data/MERC/face/" + hero.heroID + "/face";

        m_HeroSD.atlas = GData.dataLoadManager.LoadAtlas(pAtlas, false);



        m_HeroSD.spriteName = "small-1";
        m_HeroSD.MakePixelPerfect();

        // Shows one rank marker for each rank point, e.g. rank 3 shows markers 0 to 2.
        for (int i = 0; i < m_Rank.Length; i++)
        {
            m_Rank[i].SetActive(i < hero.rank);
        }

        m_NowInfoArea.SetActive(true);
        if (bMax)
        {
            m_ArrowBG.SetActive(false);
            foreach (ItemUnit item in m_CostItem)
            {
                item.SetActive(false);
            }
            m_NextInfoArea.SetActive(false);
            m_NowInfoArea.transform.localPosition = new Vector3(-26f, -9.3f, 0f);
            m_HeroLevelBefore.text = nowhero.level + "";
            m_MoneyInfo.SetActive(false);

            m_ExceedBtn.SetActive(false);
            m_MaxRankLabel.SetActive(true);
        }
        else
        {
            m_ArrowBG.SetActive(true);
            foreach (ItemUnit item in m_CostItem)
            {
                item.SetActive(true);
            }
            // Must run after CreateItemUnits so the pool has entries to fill. Its result later
            // gates OnExceedBtn.
            m_Itemlack =ExceedItemIcon();
            m_NextInfoArea.SetActive(true);
            m_NowInfoArea.transform.localPosition = new Vector3(-250.3f, -9.3f, 0f);
            m_HeroLevelBefore.text = nowhero.level + "";
            m_HeroLevelAfter.text = newHero.level + "";
            m_MoneyInfo.SetActive(true);
            // Uses the same formula that OnExceedBtn checks the player's money against.
            m_NeedMoney.text = GetUPExceedNeedMoney(m_Hero.nExceed).ToString();

            m_ExceedBtn.SetActive(true);
            m_MaxRankLabel.SetActive(false);
        }

        // Ranks 1 to 6 pick the matching background and frame sprites. Any other rank falls back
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
            Destroy(m_EffectObj);
        }
        // Only rank 6 gets the extra frame effect, attached under the frame sprite and stored in
        // m_EffectObj for later removal.
        if (hero.rank == 6)
        {
            m_EffectObj = GData.CreateEffectObject("Data/par/Sys_effect/Frame/FrameBig_Rank6",
                m_HeroSDFrame.transform, 0, new Vector3(0, 0, -10), null, null, "Main");
        }
        m_HeroJob.spriteName = heroData.GetProfessionIconName();
        // m_HeroBigRank is indexed by the same i, so it must be at least as long as m_HeroSDRank.
        for (int i = 0; i < m_HeroSDRank.Length; i++)
        {
            m_HeroSDRank[i].SetActive(hero.rank > i);
            m_HeroBigRank[i].SetActive(hero.rank > i);
        }


    }

    /// <summary>
    /// Writes the experience still needed for the next level into m_Next. Level 150 shows 0.
    /// Otherwise it shows the table value for level+1 minus current exp, e.g. 5000 − 4200 shows
    /// 800.
    /// </summary>
    private void ShopHeroExp()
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
    /// Creates the hero picker on first use, ordered by the value saved under the HeroOrder
    /// preference, or reshows the existing one. It then makes this window the picker's last window
    /// and registers OnClickSelectHero on its item event.
    /// </summary>
    public void SelectMainHero(GameObject obj)
    {
        if (m_SelectHero == null)
        {
            m_SelectHero = SelectHero.Create(SelectHero.CreateType.HeroExceed, transform, new Vector3(0, 0, -300), 1,
                (OrderObject.HeroOrderType)PlayerPrefs.GetInt("HeroOrder"));
        }
        else
        {
            m_SelectHero.SetActive(true);
        }
        m_SelectHero.m_LastWnd = gameObject;
        m_SelectHero.OnClickItem += OnClickSelectHero;
    }

    /// <summary>
    /// Called by the picker. It ignores a unit without a database record; otherwise it fills the
    /// window and hides the picker.
    /// </summary>
    public void OnClickSelectHero(SelectHero obj, HeroUnit Hero)
    {
        DB_HERO_DATA m_SelectHeroDB = Hero.m_DBHeroData;
        if (m_SelectHeroDB == null)
        {
            return;
        }
        SetData(m_SelectHeroDB);

        obj.SetActive(false);
    }

    /// <summary>
    /// Ensures one ItemUnit exists per cost slot transform. ElementAtOrDefault yields null past the
    /// end of the list, so missing entries are created at their slot's local origin and existing
    /// ones are reset.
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
                ItemUnit item = ItemUnit.Create(m_CostItemTrans[i]);
                item.transform.localPosition = Vector3.zero;
                m_CostItem.Add(item);
            }

        }
    }

    /// <summary>
    /// Fills the cost widgets for the hero's current exceed count and returns true if any required
    /// item is short. The cost row gives six pairs: items 201, 202 and 203 with counts Val1 to
    /// Val3, then item ids Val4, Val6 and Val8 with counts Val5, Val7 and Val9. With no row it
    /// returns false and leaves the widgets alone.
    /// </summary>
    private bool ExceedItemIcon()
    {

        _GAMEVAL_ valXml = GData.PlayerParams.GetHeroExceedNeed(m_Hero.nExceed);
        if (valXml == null)
        {
            return false;
        }

        List<_ITEMDATA_> needItem = new List<_ITEMDATA_>();
        needItem.Add(_GAMEDATA_<uint, _ITEMDATA_>.GetData(201u));
        needItem.Add(_GAMEDATA_<uint, _ITEMDATA_>.GetData(202u));
        needItem.Add(_GAMEDATA_<uint, _ITEMDATA_>.GetData(203u));
        needItem.Add(_GAMEDATA_<uint, _ITEMDATA_>.GetData((uint)valXml.Val4));
        needItem.Add(_GAMEDATA_<uint, _ITEMDATA_>.GetData((uint)valXml.Val6));
        needItem.Add(_GAMEDATA_<uint, _ITEMDATA_>.GetData((uint)valXml.Val8));

        // Owned stack for each needed item, taken as the first inventory entry with a matching id.
        // It is null when the player has none.
        List<DB_ITEM_DATA> itemcount = new List<DB_ITEM_DATA>();
        itemcount.Add(GData.PlayerParams.m_Items.Values.FirstOrDefault(x => x.ItemID == 201u));
        itemcount.Add(GData.PlayerParams.m_Items.Values.FirstOrDefault(x => x.ItemID == 202u));
        itemcount.Add(GData.PlayerParams.m_Items.Values.FirstOrDefault(x => x.ItemID == 203u));
        itemcount.Add(GData.PlayerParams.m_Items.Values.FirstOrDefault(x => (int)x.ItemID == valXml.Val4));
        itemcount.Add(GData.PlayerParams.m_Items.Values.FirstOrDefault(x => (int)x.ItemID == valXml.Val6));
        itemcount.Add(GData.PlayerParams.m_Items.Values.FirstOrDefault(x => (int)x.ItemID == valXml.Val8));

        bool bLack = false;

        List<int> costValues = new List<int>();

        costValues.Add(valXml.Val1);
        costValues.Add(valXml.Val2);
        costValues.Add(valXml.Val3);
        costValues.Add(valXml.Val5);
        costValues.Add(valXml.Val7);
        costValues.Add(valXml.Val9);

        // Every pool widget is reset and hidden before the entries below are filled.
        foreach (var item in m_CostItem)
        {
            item.ResetData();
            item.SetActive(false);
        }

        // index counts filled widgets separately from i, so skipped entries leave no gaps. If only
        // entries 0, 2 and 4 apply, they fill widgets 0, 1 and 2.
        int index = 0;

        for (int i = 0; i < costValues.Count; i++)
        {
            // Entries with no item data or a zero required count are skipped and use no widget.
            if (needItem.ElementAtOrDefault(i) == null || costValues.ElementAtOrDefault(i) == 0)
            {
                continue;
            }
            m_CostItem[index].SetData(needItem[i]);
            m_CostItem[index].SetRankFrameEffect(m_UnitGrid.transform.localScale.x);
            // No stack at all, or an empty one: the widget is drawn grey with a red 0 over the
            // required count.
            if (itemcount.ElementAtOrDefault(i) == null || itemcount.ElementAtOrDefault(i).Num == 0)
            {
                m_CostItem[index].m_ItemPic.color = Color.gray;
                m_CostItem[index].m_ElementBg.color = Color.gray;
                m_CostItem[index].m_FrameBg.color = Color.gray;
                m_CostItem[index].SetNumberLabel("[FF0000]0[-]/" + costValues[i]);
                if (costValues[i] != 0)
                {
                    bLack = true;
                }
            }
            else if (itemcount[i].Num < costValues[i])
            {
                // Partly covered, e.g. 3 owned of 5 needed shows a red 3/5 and marks the shortage.
                m_CostItem[index].m_ItemPic.color = Color.gray;
                m_CostItem[index].m_ElementBg.color = Color.gray;
                m_CostItem[index].m_FrameBg.color = Color.gray;
                m_CostItem[index].SetNumberLabel("[FF0000]" + itemcount[i].Num + "[-]/" + costValues[i]);
                bLack = true;
            }
            else
            {
                // Enough owned: normal colors and a white count.
                m_CostItem[index].m_ItemPic.color = Color.white;
                m_CostItem[index].m_ElementBg.color = Color.white;
                m_CostItem[index].m_FrameBg.color = Color.white;
                m_CostItem[index].SetNumberLabel("[FFFFFF]" + itemcount[i].Num + "[-]/" + costValues[i]);
            }

            m_CostItem[index].SetOnClickShowDetail();
            index += 1;
        }

        m_UnitGrid.repositionNow = true;

        // 统计costValues中大于0的元素数量
        int count = 0;
        foreach (var x in costValues)
        {
            if (x > 0)
                count++;
        }
        // The grid's x shifts left 60 for each extra item: 1 item gives 98, and 3 items give 98 −
        // 120 = −22. count includes every positive cost, even one skipped above for missing item
        // data.
        float width = 98f - 60 * (count - 1);
        m_UnitGrid.transform.localPosition = new Vector3(width, -200, -10);
        return bLack;
    }

    /// <summary>
    /// 获取升品需要的金钱
    /// </summary>
    /// <param name="nExceed"></param>
    /// <returns></returns>
    private int GetUPExceedNeedMoney(int nExceed)
    {
        // Base amount Val1 of game value row 10803 grows by a factor of 1.5 per step. Base 1000 at
        // nExceed 0 costs 1000 × 1.5 = 1500; at nExceed 2 it costs 1000 × 3.375 = 3375. A missing
        // row makes the cost 0.
        _GAMEVAL_ valXml = _GAMEDATA_<uint, _GAMEVAL_>.GetData(10803);
        if (valXml == null)
        {
            return 0;
        }
        // Convert.ToInt32 rounds the double to the nearest integer, with halves going to the even
        // neighbour.
        return Convert.ToInt32(valXml.Val1 * Math.Pow(1.5, nExceed + 1));
    }

    /// <summary>
    /// 返回按钮
    /// </summary>
    /// <param name="obj"></param>
    public void OnBackBtn(GameObject obj)
    {
        // 打开选择界面，并放入返回栈
        if (m_SelectHero == null)
        {
            // With no picker yet, it opens one and pushes this handler again so the next back
            // press comes here once more.
            g_Instance.SelectMainHero(null);
            g_Instance.m_MainScreenControll.m_BackEvent.Push(g_Instance.OnBackBtn);
        }
        // 如果打开过选择界面但已隐藏，重新打开选择界面
        else if (m_OpenSelect && m_SelectHero != null && !m_SelectHero.gameObject.activeSelf)
        {
            g_Instance.SelectMainHero(null);
            g_Instance.m_MainScreenControll.m_BackEvent.Push(g_Instance.OnBackBtn);
        }
        // 如果从骑士养成返回来的
        else if (m_IsBackToItemWnd)
        {
            // When the window was reached from the knight training screen, back returns to the
            // item window instead of the picker or main screen.
            MainScreenControll.g_Instance.OpenItemWnd();
        }
        // 否则返回到主界面
        else
        {
            // Final branch leaves the window: it closes it, shows the main screen, reshows the
            // hero select window if one exists, and destroys this object.
            Back();
            m_MainScreenControll.OpenMainScreen();
            if (SelectHeroWnd.g_Instance != null)
            {
                SelectHeroWnd.g_Instance.SetActive(true);
            }
            Destroy(gameObject);
        }
    }

    public override void Open()
    {
        // With no window yet, creation is handed to HeroRefreshController. A hidden window is just
        // reactivated. The main screen lock is released in either case.
        if (g_Instance == null)
        {
            HeroRefreshController.Set(() =>
            {
                CreateHeroExceedWnd();
            }, true);
        }
        else if (g_Instance != null && !g_Instance.gameObject.activeInHierarchy)
        {
            g_Instance.SetActive(true);
        }
        MainScreenControll.SetLock(false);
    }

    public override void Resume()
    {
        // Follows the same steps as Open.
        if (g_Instance == null)
        {
            HeroRefreshController.Set(() =>
            {
                CreateHeroExceedWnd();
            }, true);
        }
        else if (g_Instance != null && !g_Instance.gameObject.activeInHierarchy)
        {
            g_Instance.SetActive(true);
        }
        MainScreenControll.SetLock(false);
    }

    /// <summary>
    /// 升品按钮
    /// </summary>
    /// <param name="gameobject"></param>
    public void OnExceedBtn(GameObject gameobject)
    {
        // The checks run in order: exceed cap, items, money. Each failure shows its own alert and
        // stops, and only when all pass does the confirm popup appear.
        if (m_Hero == null)
        {
            return;
        }
        if (m_Hero.nExceed >= 18) // 最大突破次数
        {
            PopupWnd.Create(3006, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message, null, null, null)
                .SetMessageData(2518);
            return;
        }
        if (m_Itemlack == true)
        {
            PopupWnd.Create(3006, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message, null, null, null)
                .SetMessageData(2517);
            return;
        }
        // Uses the exceed count at click time, matching the amount SetData displayed.
        if (GData.PlayerParams.m_lMoney < GetUPExceedNeedMoney(m_Hero.nExceed))
        {
            PopupWnd.Create(3006, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message, null, null, null)
                .SetMessageData(451);
            return;
        }

        // The packet is built and posted only inside the confirm callback, carrying the hero's
        // unique id.
        PopupWnd.Function okCallback = () =>
        {
            C2M_HeroLevelLimitUp packet = new C2M_HeroLevelLimitUp();
            packet.lHeroUID = m_Hero.lUniqueID;
            MainScreenControll.g_Instance.PostPacket(packet, true);
            return true;
        };

        // Message 3015 is formatted with the hero's name and the money cost.
        string str = string.Format(_STRINGDATA_.GetString(3015), _GAMEDATA_<uint, _HERODATA_>.GetData(m_Hero.heroID).pName, GetUPExceedNeedMoney(m_Hero.nExceed));
        
        PopupWnd.Create(3009, PopupWnd.MainType.Confirm, PopupWnd.MinorType.Message, okCallback, null, null)
            .SetMessageData(str);
    }

    /// <summary>
    /// Returns the existing window. Otherwise it runs the tutorial check, loads the window prefab,
    /// zeroes its z, links it to the main screen, pushes its back handler and calls Init, so the
    /// labels start blank before any SetData.
    /// </summary>
    public static HeroExceedWnd CreateHeroExceedWnd()
    {
        if (g_Instance != null)
        {
            return g_Instance;
        }

        TutorialWnd.RunTutorial(GData.PlayerParams.CheckTutorFlag(C2M_SendTutorFlag.TUTOR_FLAG.HeroExceedWnd));  // 检查教程

        g_Instance = GData.dataLoadManager.LoadUI<HeroExceedWnd>("THSGUIEx/HeroWnd/HeroExceedWnd", true);

        g_Instance.transform.localPosition = new Vector3(g_Instance.transform.localPosition.x, g_Instance.transform.localPosition.y, 0f);


        g_Instance.m_MainScreenControll = MainScreenControll.g_Instance;
        g_Instance.m_MainScreenControll.m_BackEvent.Push(g_Instance.OnBackBtn);
        g_Instance.Init();
        return g_Instance;
    }

    public void Tutorial_HeroExceedWnd_HeroClick()
    {
        // Uses m_SelectHero directly, so the picker must already exist.
        m_SelectHero.TutorialClickOnItem();
    }

    /// <summary>
    /// Loops forever every 0.5 s. Index 0, 1 and 2 show arrows 0 up to index, index 3 hides them
    /// all, and then it wraps to 0. The while test stays true because index never leaves 0 to 3.
    /// </summary>
    IEnumerator AnimationArrow()
    {
        int index = 0;
        while (index >= 0 && index < 4)
        {
            for (int i = 0; i < m_SpriteArrow.Length; i++)
            {
                m_SpriteArrow[i].SetActive(i <= index && index != 3);
            }
            if (index >= 3)
            {
                index = 0;
            }
            else
            {
                index += 1;
            }

            yield return new WaitForSeconds(0.5f);
        }
    }
    /// <summary>
    /// Plays the exceed success sequence for a hero whose nExceed already includes the new step:
    /// before values come from nExceed−1 and after values from nExceed. It greys the main screen
    /// buttons, fills the levels and break icons, and starts the effect. After 1.7 s it shows the
    /// large portrait, reveals the result panel and plays the hero's level-up voice if one is
    /// defined.
    /// </summary>
    IEnumerator EffectMobllo(DB_HERO_DATA hero)
    {
        // Clicking the result panel closes it, restores the main screen buttons, and rebuilds the
        // window with Init then SetData for the same hero.
        UIEventListener.Get(m_SuccessOBJ).onClick = (go) => {
            m_SuccessOBJ.SetActive(false);
            SetSuccessActive(false);
            Init();
            SetData(hero);
        };
        SetSuccessActive(true);

        DB_HERO_DATA nowhero = new DB_HERO_DATA();
        nowhero.heroID = hero.heroID;
        nowhero.rank = hero.rank;
        nowhero.nExceed = hero.nExceed - 1;
        nowhero.level = (byte)nowhero.GetLevelLimit();

        DB_HERO_DATA newHero = new DB_HERO_DATA();
        newHero.heroID = hero.heroID;
        newHero.rank = hero.rank;
        newHero.nExceed = hero.nExceed;
        newHero.level = (byte)newHero.GetLevelLimit();

        m_SuccessHeroAfter.text = newHero.level.ToString();
        m_SuccessHeroBefore.text = nowhero.level.ToString();

        // Same slot formula as SetData. A before count of 3 gives 2/3 = 0, opening slot 0.
        int openValue = (nowhero.nExceed - 1) / 3;
        for (int i = 0; i < m_SuccessNowBreak.Length; i++)
        {
            if (i <= openValue && nowhero.nExceed != 0)
            {
                m_SuccessNowBreak[i].spriteName = "083012";
                m_SuccessNowBreak[i].color = GData.PlayerParams.GetExceedColor(i * 3 + 1);
            }
            else
            {
                m_SuccessNowBreak[i].spriteName = "083011";
                m_SuccessNowBreak[i].color = Color.white;
            }
        }
        // An after count of 4 gives 3/3 = 1, opening slots 0 and 1.
        int openValue1 = (newHero.nExceed - 1) / 3;
        for (int i = 0; i < m_SuccessAfterBreak.Length; i++)
        {
            if (i <= openValue1 && newHero.nExceed != 0)
            {
                m_SuccessAfterBreak[i].spriteName = "083012";
                m_SuccessAfterBreak[i].color = GData.PlayerParams.GetExceedColor(i * 3 + 1);
            }
            else
            {
                m_SuccessAfterBreak[i].spriteName = "083011";
                m_SuccessAfterBreak[i].color = Color.white;
            }
        }

        // The mask stays up during the 1.7 s wait and is lowered once the result panel is shown.
        m_EffectMask.SetActive(true);

        GData.CreateEffectObject("Data/par/Sys_effect/windows_effect/tbs_keyup/tbs_keyup",
                    transform, 2.5f, new Vector3(0, 0, -200), null, null, "Main");
        yield return new WaitForSeconds(1.7f);
        string pAtlas = "Data/MERC/face/" + hero.heroID + "/face";

        m_SuccessHeroSD.atlas = GData.dataLoadManager.LoadAtlas(pAtlas, false);

        m_SuccessHeroSD.spriteName = "large-1";
        m_SuccessHeroSD.MakePixelPerfect();
        // Portrait x is the face offset from hero data minus half the sprite width.
        // MakePixelPerfect must run first so the width is the sprite's real size.
        m_SuccessHeroSD.transform.localPosition = new Vector3(hero.HeroData.nFacePos[0] - m_SuccessHeroSD.width / 2f, m_SuccessHeroSD.transform.localPosition.y, m_SuccessHeroSD.transform.localPosition.z);

        m_SuccessOBJ.SetActive(true);

        m_EffectMask.SetActive(false);


        _HEROVOICE_ heroVoiceData = _GAMEDATA_<uint, _HEROVOICE_>.GetData(hero.heroID);
        if (heroVoiceData != null)
        {
            GData.PlayVoice(GData.dataLoadManager.LoadAudioClip(heroVoiceData.pLevelupVTalk), false);
        }
        yield return null;
    }

    /// <summary>
    /// Instantiates an effect prefab, places it under the given transform at the offset, moves it
    /// to the Main layer and registers it for render queue control. The caller owns the returned
    /// object.
    /// </summary>
    GameObject SpecialEffect(string effectName, Transform trans, Vector3 mobile)
    {

        GameObject effect = Instantiate(GData.dataLoadManager.LoadObject(effectName)) as GameObject;

        GameMainObject.InitTransform(trans, effect.transform, mobile);
        NGUITools.SetLayer(effect, LayerMask.NameToLayer("Main"));

        RenderQueueController.AddRenderQueueController(effect);
        return effect;
    }

    private void OnClickHelpBnt(GameObject obj)
    {
        // Placed at z −500 so the explanation sits in front of this window.
        ExplanationWnd w = ExplanationWnd.Create(transform, ExplanationWnd.ExplanationType.HeroExceed);
        w.transform.localPosition = new Vector3(0, 0, -500);
    }

    /// <summary>
    /// Disables or restores main screen objects 6 and 7 while the success panel is up. When flag is
    /// true their colliders are off and their sprites, plus the labels of object 7, turn grey;
    /// false re-enables them and turns them white. Objects inactive at call time are left
    /// untouched.
    /// </summary>
    private void SetSuccessActive(bool flag)
    {
        MainScreenControll mainScreen = MainScreenControll.g_Instance;
        if (mainScreen.m_DisAbleObj[6].activeSelf)
        {
            GameObject backBtn = mainScreen.m_DisAbleObj[6];
            UISprite[] spriteBtns = backBtn.GetComponentsInChildren<UISprite>();
            backBtn.GetComponent<BoxCollider>().enabled = !flag;
            foreach (UISprite Sprite in spriteBtns)
            {
                Sprite.color = flag ? Color.gray : Color.white;
            }
        }

        if (mainScreen.m_DisAbleObj[7].activeSelf)
        {
            GameObject RightTopBtn = mainScreen.m_DisAbleObj[7];
            UISprite[] spriteBtns = RightTopBtn.GetComponentsInChildren<UISprite>();
            UILabel[] labelBtns = RightTopBtn.GetComponentsInChildren<UILabel>();
            RightTopBtn.GetComponent<BoxCollider>().enabled = !flag;
            foreach (UISprite Sprite in spriteBtns)
            {
                Sprite.color = flag ? Color.gray : Color.white;
            }
            foreach (UILabel label in labelBtns)
            {
                label.color = flag ? Color.gray : Color.white;
            }
        }
        m_SuccessBG.SetActive(flag);
    }
}
