/*
 * Drives one hero portrait slot made of NGUI widgets. It fills the picture, rank frame, stars,
 * exceed icons, profession icon, leader mark and an optional function button from an owned hero
 * record, a catalogue entry or a monster entry, and ResetData empties it again. Input comes
 * through OnClick, OnDrag and the press callback registered in Start, and each one forwards to a
 * delegate that the owner sets. Click and press fire only while the component is enabled and
 * m_DBHeroData is set. OrderLabel switches the corner display between rank stars and a sort value.
 */
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using UnityEngine;

public class HeroUnit : MonoBehaviour
{
    public UISprite m_HeroPic;
    public UISprite m_RankpPic;
    public UISprite m_Background;
    public GameObject m_HeroInfo;
    public GameObject m_Rank;
    public UISprite[] m_RankStars;
    public UISprite[] m_ExceedIcons;
    public UILabel m_OrderLevel;
    public UILabel m_OrderLabel;
    public UILabel m_pName;
    public GameObject m_Mark;
    public GameObject m_Select;
    public UISprite m_Leader;
    public UILabel m_FlagLabel;
    public GameObject m_FuncBtn;
    public UILabel m_FuncBtnText;
    public UISprite m_ExclamationMarkSprite; //感叹号图片
    public UISprite m_NewSprite;
    public UISprite m_ProfessionIcon;
    public UISprite m_MainBossIcon;
    public UISprite m_MinorBossIcon;

    /// <summary>
    /// Hero currently shown; null marks an empty slot, and click and press callbacks are then
    /// blocked.
    /// </summary>
    [HideInInspector]
    public DB_HERO_DATA m_DBHeroData;
    [HideInInspector]
    public Click m_ClickFunc; //点击.
    [HideInInspector]
    public Press m_PressFunc;
    [HideInInspector]
    public Drag m_DragFunc;

    /// <summary>
    /// Nearest UIPanel, looked up once by CreatePanel and reused after that.
    /// </summary>
    private UIPanel m_Panel;
    /// <summary>
    /// Set only by SetData when it receives a callback; OnFuncBtnClick forwards the button click to
    /// it.
    /// </summary>
    private Click m_BtnFuncEvent; //功能按钮 点击事件.

    [HideInInspector]
    public GameObject m_EffectObj;

    public UISprite m_SelectNumSprite;
    public UISprite m_SelectPic;
    
    [SerializeField]
    GameObject m_OnSelectTextObj;

    /// <summary>
    /// Press handler registered in Start; it does nothing while the component is disabled or no
    /// hero is set.
    /// </summary>
    void TapShowHeroDetail(GameObject go)
    {
        if (!enabled)
        {
            return;
        }

        if (m_PressFunc != null && m_DBHeroData != null)
        {
            m_PressFunc(this);
        }
    }
    
    /// <summary>
    /// Adds a second HeroUnit to the same GameObject that shares this one's picture, rank,
    /// profession and info widgets. The copy starts disabled, so its click and press handlers
    /// return at once until it is enabled.
    /// </summary>
    public HeroUnit Clone()
    {
        var result = gameObject.AddComponent<HeroUnit>();
        result.m_ProfessionIcon = m_ProfessionIcon;
        result.m_HeroPic = m_HeroPic;
        result.m_RankpPic = m_RankpPic;
        result.m_HeroInfo = m_HeroInfo;
        result.enabled = false;
        result.CreatePanel();
        return result;
    }

    void CreatePanel()
    {
        if (m_Panel == null)
        {
            m_Panel = UIPanel.Find(transform);
        }
    }

    /// <summary>
    /// Assigning onPressed replaces any handler the dispatcher held before.
    /// </summary>
    void Start()
    {
        var dispatcher = UIEventDispatcher.Get(gameObject);
        dispatcher.onPressed = TapShowHeroDetail;
    }

    void OnDrag(Vector2 Delta)
    {
        if (m_DragFunc != null)
        {
            m_DragFunc(Delta);
        }
    }

    /// <summary>
    /// Empties the slot. Optional widgets are null-checked, but m_HeroPic, m_Select and m_RankpPic
    /// must be assigned; the rank frame falls back to the rank 0 sprite and the stars are hidden.
    /// </summary>
    public void ResetData()
    {
        m_DBHeroData = null;
        m_HeroPic.spriteName = string.Empty;
        m_Select.SetActive(false);
        SetMutiCancelSelect();
        UnityEngineExtension.SetActive(m_NewSprite, false);
        m_RankpPic.spriteName = GData.PlayerParams.GetHeroRankSprite(0);

        if (m_Mark != null)
        {
            m_Mark.SetActive(false);
        }

        if (m_Leader != null)
        {
            UnityEngineExtension.SetActive(m_Leader, false);
        }
        if (m_EffectObj != null)
        {
            Destroy(m_EffectObj);
        }
        if (m_FuncBtn != null)
        {
            m_FuncBtn.SetActive(false);
        }
        if (m_FlagLabel != null)
        {
            UnityEngineExtension.SetActive(m_FlagLabel, false);
        }
        ShowRank(0);
    }

    public void SetData(DB_HERO_DATA hero, bool bShowInfo = false, Click funcBtn = null, string btnText = null)
    {
        // An id with no catalogue entry leaves the slot exactly as it was.
        _HERODATA_ data = _GAMEDATA_<uint, _HERODATA_>.GetData(hero.heroID);

        if (data == null)
        {
            return;
        }

        m_DBHeroData = hero;
        m_HeroPic.atlas = GData.dataLoadManager.LoadHeroAtlas("Data/ICON/merc1/merc1", this.gameObject);
        m_HeroPic.spriteName = hero.heroID.ToString();
        m_RankpPic.spriteName = GData.PlayerParams.GetHeroRankSprite(hero.rank);
        // The collider is optional here, unlike the catalogue overload, which assumes one exists.
        if (this.gameObject.GetComponent<Collider>() != null)
        {
            this.gameObject.GetComponent<Collider>().enabled = true;
        }
        ShowExceed(m_DBHeroData.nExceed);
        if (m_EffectObj != null)
        {
            Destroy(m_EffectObj);
        }
        m_pName.text = data.pName;
        if (m_Mark != null)
        {
            m_Mark.SetActive(false);
        }
        m_HeroInfo.SetActive(bShowInfo);

        HeroJobSprite(hero);
        ShowLeaderIcon(hero.heroID);

        // With a callback, the button shows btnText or, when that is null or empty, string 1020
        // from the string table. Clicks then route through OnFuncBtnClick. Without a callback the
        // button is hidden, so m_FuncBtn must be assigned in both cases.
        if (funcBtn != null)
        {
            if (!string.IsNullOrEmpty(btnText))
            {
                m_FuncBtnText.text = btnText;
            }
            else
            {
                m_FuncBtnText.text = _STRINGDATA_.GetString(1020);
            }
            m_BtnFuncEvent = funcBtn;
            UIEventListener.Get(m_FuncBtn).onClick = OnFuncBtnClick;
            m_FuncBtn.SetActive(true);
        }
        else
        {
            m_FuncBtn.SetActive(false);
        }
    }

    /// <summary>
    /// 图鉴只需运用数据向数据显示.
    /// </summary>
    /// <param name="hero"> 战英数据 .</param>
    /// <param name="bGet"> 是否获得 .</param>
    public void SetData(_HERODATA_ hero, bool bGet = true)
    {
        if (hero == null)
        {
            return;
        }

        // A fresh record carrying only the id keeps m_DBHeroData non-null, so click and press
        // callbacks can still fire; its other fields, such as rank and level, stay at their
        // defaults.
        m_DBHeroData = new DB_HERO_DATA();
        m_DBHeroData.heroID = hero.id;

        if (m_EffectObj != null)
        {
            Destroy(m_EffectObj);
        }

        // Owned heroes show their portrait, profession icon and initial-rank frame and accept
        // clicks. Unowned heroes show the "unknown" sprite from Atlas/Atlas1, the rank 0 frame and
        // no profession icon, with the collider off.
        if (bGet)
        {
            m_HeroPic.atlas = GData.dataLoadManager.LoadHeroAtlas("Data/ICON/merc1/merc1", this.gameObject);
            m_HeroPic.spriteName = hero.id.ToString();

            UnityEngineExtension.SetActive(m_ProfessionIcon, true);
            m_ProfessionIcon.atlas = GData.dataLoadManager.LoadAtlas("Atlas/Atlas_Battle");
            m_ProfessionIcon.spriteName = hero.GetProfessionIconName();
            m_RankpPic.spriteName = GData.PlayerParams.GetHeroRankSprite(hero.cInitRank);
            this.gameObject.GetComponent<Collider>().enabled = true;
        }
        else
        {
            m_HeroPic.atlas = GData.dataLoadManager.LoadHeroAtlas("Atlas/Atlas1", this.gameObject);
            m_HeroPic.spriteName = "unknown";
            this.gameObject.GetComponent<Collider>().enabled = false;
            m_RankpPic.spriteName = GData.PlayerParams.GetHeroRankSprite(0);
            UnityEngineExtension.SetActive(m_ProfessionIcon, false);
        }

        m_HeroInfo.SetActive(false);
    }

    /// <summary>
    /// Leaves m_DBHeroData and the collider untouched. A cJobType outside the six listed
    /// professions keeps the profession icon's previous sprite.
    /// </summary>
    public void SetData(_MONSTERDATA_ monsterData)
    {
        m_HeroPic.atlas = GData.dataLoadManager.LoadAtlas("Data/ICON/merc1/merc1");
        m_HeroPic.spriteName = monsterData.pSprite;
        switch (monsterData.cJobType)
        {
            case (byte)_HERODATA_.ProfessionType.Saber:
                m_ProfessionIcon.spriteName = "Saber1";
                break;
            case (byte)_HERODATA_.ProfessionType.Rider:
                m_ProfessionIcon.spriteName = "Rider1";
                break;
            case (byte)_HERODATA_.ProfessionType.Caster:
                m_ProfessionIcon.spriteName = "Caster1";
                break;
            case (byte)_HERODATA_.ProfessionType.Priest:
                m_ProfessionIcon.spriteName = "Priest1";
                break;
            case (byte)_HERODATA_.ProfessionType.Pope:
                m_ProfessionIcon.spriteName = "Pope1";
                break;
            case (byte)_HERODATA_.ProfessionType.Archer:
                m_ProfessionIcon.spriteName = "Archer1";
                break;
        }
    }

    /// <summary>
    /// Hides the profession icon and shows exactly one of the two boss icons.
    /// </summary>
    public void ShowBossIcon(bool isMain)
    {
        UnityEngineExtension.SetActive(m_ProfessionIcon, false);
        UnityEngineExtension.SetActive(this.m_MainBossIcon, isMain);
        UnityEngineExtension.SetActive(this.m_MinorBossIcon, !isMain);
    }

    void OnFuncBtnClick(GameObject go)
    {
        if (m_BtnFuncEvent == null)
        {
            return;
        }
        m_BtnFuncEvent(this);
    }

    public void SetExclamationMark(bool isSetActive)
    {
        UnityEngineExtension.SetActive(this.m_ExclamationMarkSprite, isSetActive);
    }

    public void ShowNew()
    {
        UnityEngineExtension.SetActive(this.m_NewSprite, true);
    }

    /// <summary>
    /// The leader marker shows only when the given id equals the player's m_ChatPicXid.
    /// </summary>
    public void ShowLeaderIcon(uint heroXID)
    {
        if (GData.PlayerParams.m_ChatPicXid == heroXID)
        {
            UnityEngineExtension.SetActive(this.m_Leader, true);
        }
        else
        {
            UnityEngineExtension.SetActive(this.m_Leader, false);
        }
    }
    
    /// <summary>
    /// Uses the same guards as the press handler, so disabled copies and empty slots never reach
    /// m_ClickFunc.
    /// </summary>
    void OnClick()
    {
        if (!enabled)
        {
            return;
        }

        if (m_ClickFunc != null && m_DBHeroData != null)
        {
            m_ClickFunc(this);

        }
    }

    /// <summary>
    /// Returns quietly on a null record or an unknown id; the profession icon is optional here.
    /// </summary>
    public void HeroJobSprite(DB_HERO_DATA dbHero)
    {
        if (dbHero == null)
        {
            return;
        }

        _HERODATA_ hero = _GAMEDATA_<uint, _HERODATA_>.GetData(dbHero.heroID);

        if (hero == null)
        {
            return;
        }


        if (m_ProfessionIcon != null)
        {
            UnityEngineExtension.SetActive(m_ProfessionIcon, true);
            m_ProfessionIcon.atlas = GData.dataLoadManager.LoadAtlas("Atlas/Atlas_Battle");
            m_ProfessionIcon.spriteName = hero.GetProfessionIconName();
        }
    }

    //设置rank框特效
    public void SetRankFrameEffect(float objScale)
    {
        // Scales every particle system under the effect uniformly; with no effect attached it does
        // nothing.
        if (m_EffectObj == null) return;
        var arrs = m_EffectObj.GetComponentsInChildren<ParticleSystem>();
        foreach (var t in arrs)
        {
            t.transform.localScale = new Vector3(objScale, objScale, objScale);
        }
    }

    public void SetEffect(bool isShow)
    {
        if (m_EffectObj != null)
        {
            m_EffectObj.SetActive(isShow);
        }
    }

    /// <summary>
    /// None and Rank show the rank stars. Any other sort type hides them and lets OrderObject write
    /// that value into m_OrderLabel. m_DBHeroData must be set before calling.
    /// </summary>
    public void OrderLabel(OrderObject.HeroOrderType orderType)
    {
        if (orderType == OrderObject.HeroOrderType.None || orderType == OrderObject.HeroOrderType.Rank)
        {
            ShowRank(m_DBHeroData.rank);
        }
        else
        {
            m_Rank.SetActive(false);
            OrderObject.SetHeroOrderValueLabel(m_OrderLabel, m_DBHeroData, orderType);
        }
        SetOrderLevel(orderType);
    }

    /// <summary>
    /// The level label appears only for None, for example "LV.30". At max level it is red with a
    /// white outline; otherwise it is white with a black outline.
    /// </summary>
    private void SetOrderLevel(OrderObject.HeroOrderType orderType)
    {
        if (orderType == OrderObject.HeroOrderType.None)
        {
            UnityEngineExtension.SetActive(m_OrderLevel, true);
            m_OrderLevel.text = "LV."+m_DBHeroData.level;

            if (GData.PlayerParams.IsHeroMaxLevel(m_DBHeroData))
            {
                m_OrderLevel.color = Color.red;
                m_OrderLevel.effectColor = Color.white;
            }
            else
            {
                m_OrderLevel.color = Color.white;
                m_OrderLevel.effectColor = Color.black;
            }

        }
        else
        {
            UnityEngineExtension.SetActive(m_OrderLevel, false);
        }
    }

    /// <summary>
    /// Works like the other OrderLabel overload but never changes the level label.
    /// </summary>
    public void OrderLabel(OrderObject.BattleHeroOrderType orderType)
    {
        if (orderType == OrderObject.BattleHeroOrderType.None || orderType == OrderObject.BattleHeroOrderType.Rank)
        {
            ShowRank(m_DBHeroData.rank);
        }
        else
        {
            m_Rank.SetActive(false);
            OrderObject.SetHeroOrderValueLabel(m_OrderLabel, m_DBHeroData, orderType);
        }
    }

    /// <summary>
    /// Lights the first bRank stars and hides the order label. With five star sprites and bRank 3,
    /// stars 0 to 2 show and stars 3 and 4 hide. Rank 0 hides the whole rank block.
    /// </summary>
    public void ShowRank(byte bRank)
    {
        if (bRank > 0)
        {
            m_Rank.SetActive(true);
            UnityEngineExtension.SetActive(m_OrderLabel, false);
            for (int i = 0; i < m_RankStars.Length; i++)
            {
                UnityEngineExtension.SetActive(m_RankStars[i], (i < bRank));
            }
        }
        else
        {
            m_Rank.SetActive(false);
        }
    }

    /// <summary>
    /// Each icon covers a band of three exceed levels, and (nExceed-1)/3 is the last lit index. For
    /// nExceed 7 that gives 2, so icons 0 to 2 show, coloured by GetExceedColor(1), (4) and (7).
    /// The nExceed != 0 check is needed because (0-1)/3 truncates to 0 in C#, which would otherwise
    /// light icon 0.
    /// </summary>
    public void ShowExceed(int nExceed)
    {
        int nCountExceedColor = (nExceed - 1) / 3;
        for (int i = 0; i < m_ExceedIcons.Length; i++)
        {
            if (i <= nCountExceedColor && nExceed != 0)
            {
                m_ExceedIcons[i].color = GData.PlayerParams.GetExceedColor((i * 3) + 1);
                UnityEngineExtension.SetActive(m_ExceedIcons[i], true);
            }
            else
            {
                UnityEngineExtension.SetActive(m_ExceedIcons[i], false);
            }
        }
    }

    /// <summary>
    /// Loads the prefab, parents it and activates it; the owner fills it later through SetData.
    /// </summary>
    public static HeroUnit Create(Transform tParent)
    {
        var hero = GData.dataLoadManager.LoadUI<HeroUnit>("THSGUIEx/HeroWnd/HeroUnit");

        GameMainObject.InitTransform(tParent, hero.transform);
        UnityEngineExtension.SetActive(hero, true);

        return hero;
    }

    /// <summary>
    /// The index is 0-based: index 0 shows "Select_01" and index 11 shows "Select_12".
    /// </summary>
    public void SetMutiSelect(int index)
    {
        var spriteName = "Select_" + (index + 1).ToString("00");
        UnityEngineExtension.SetActive(m_SelectPic, true);
        UnityEngineExtension.SetActive(m_SelectNumSprite, true);
        m_SelectNumSprite.spriteName = spriteName;
    }
    public void SetMutiCancelSelect()
    {
        UnityEngineExtension.SetActive(m_SelectNumSprite, false);
        UnityEngineExtension.SetActive(m_SelectPic, false);
    }
    /// <summary>
    /// Hides the leader icon even when deactivating; m_OnSelectTextObj must be assigned.
    /// </summary>
    public void SetOnSelectObjActive(bool active)
    {
        UnityEngineExtension.SetActive(m_Leader, false);
        UnityEngineExtension.SetActive(m_SelectPic, active);
        m_OnSelectTextObj.SetActive(active);
    }

    /// <summary>
    /// Signatures for the owner's callbacks: Click serves both slot clicks and the function button.
    /// </summary>
    public delegate void Click(HeroUnit NowHero);
    public delegate void Drag(Vector2 Delta);
    public delegate void Press(HeroUnit heroUnit);
}
