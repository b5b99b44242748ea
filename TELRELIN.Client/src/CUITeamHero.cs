/*
 * Renders one hero slot of a team screen and lets the player swap that hero's two weapons. Create
 * instantiates the prefab under a parent; Init then fills the name, level, rank stars, rank frame,
 * face, weapon icons (LoadWeaponPic) and stats (SetWeaponIndex, which calls LoadWeaponVal and
 * ShowHeroExplain), while CloseTeamHero turns the slot into an empty placeholder. The currently
 * selected weapon slot is read from the PlayerPrefs key "NowWeaponIndex". Clicking a weapon icon
 * runs SelectWeapon, which opens a SelectEquip list; picking an entry shows a confirm popup whose
 * accept path posts a C2M_HeroEquip packet through OnClickWeaponChange. The rank-6 and
 * equipment-set effects are spawned objects that are destroyed before being replaced.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.GameData;

public class CUITeamHero : BaseWnd
{
    public enum TeamHeroTypes
    {
        NULL = 0,
        TEAM,
        DETAIL
    }

    public delegate void Click(GameObject NowHero);

    public int _index = 0;
    public UISprite _spriteBG;
    /// <summary>
    /// One star sprite per rank step; Init shows the first rank of them, so a rank of 3 lights
    /// indices 0 to 2 and hides the rest.
    /// </summary>
    public UISprite[] _spriteHeroRank = new UISprite[7];
    public GameObject _selectedFrame;
    public GameObject _btnExit;
    public UILabel _labelLevelNum;
    public UILabel _labelHeroName;
    public UISprite _HeroNameFrame;

    public DB_HERO_DATA m_dbHeroData = null;
    public DB_EQUIP_DATA[] m_dbEquipData = null;  //0是第一把武器，1是第二把武器

    public bool bFriend = false;

    public UISprite m_HeroFrame;
    public UISprite m_HeroBG;

    public UISprite m_HeroSD;

    public UISprite m_HeroJob;

    public UISprite m_HeroAtkSprite;
    public UILabel m_HeroAtkVal;
    public UILabel m_HeroDefVal;
    public UILabel m_HeroHPVal;
    public UILabel m_HeroAddAtkVal;
    public UILabel m_HeroAddDefVal;
    public UILabel m_HeroAddHPVal;
    /// <summary>
    /// The EquipUnit icons are created under these transforms by the first LoadWeaponPic call and
    /// reset and reused on later calls.
    /// </summary>
    public Transform m_HeroWeapon1Trans,m_HeroWeapon2Trans;
    EquipUnit m_EquipUint1,m_EquipUint2;
    public UISprite m_Hint;

    /// <summary>
    /// Frame effect spawned only for rank 6 heroes; destroyed by Init and CloseTeamHero, and
    /// rescaled by SetRankFrameEffect.
    /// </summary>
    GameObject m_EffectObj;
    [HideInInspector]
    public Click m_ClickFunc = null;

    public UISprite m_Friend;

    /// <summary>
    /// Pending weapon UIDs for slots 0 and 1. Init seeds them with the current equips and the
    /// confirm popups overwrite them; OnClickWeaponChange sends a packet only when they differ from
    /// the hero's lEquipUIDs.
    /// </summary>
    long m_Weapon1UID;
    long m_Weapon2UID;

    public UILabel m_HeroHP;
    public UILabel m_HeroATK;
    public UILabel m_HeroDEF;

    public UILabel m_HeroCrit;
    public UILabel m_HeroCritHurt;
    public UILabel m_HeroResist;
    public UILabel m_HeroHurt;

    //右側技能說明幫助按扭
    public GameObject m_ExplainHelpBnt;
    public GameObject m_Explain;
    public GameObject m_ExplainOkBtn;
    public GameObject m_MaskObject;
    public UILabel m_FlagLabel;

    /// <summary>
    /// Every element must be assigned, because Init and CloseTeamHero call SetActive on each entry
    /// without a null check.
    /// </summary>
    public GameObject[] m_ShouldHideObjs = new GameObject[20];

    /// <summary>
    /// Equipment-set effect, spawned when the two equipped weapons form a set.
    /// </summary>
    GameObject m_SuiteEffect;


    /// <summary>
    /// The returned window is shown but empty; the caller still has to call Init or CloseTeamHero
    /// to fill it.
    /// </summary>
    public static CUITeamHero Create(Transform tParent)
    {
        CUITeamHero kRsp = GData.dataLoadManager.LoadUI<CUITeamHero>("THSGUIEx/TeamWnd/TeamHero");

        GameMainObject.InitTransform(tParent, kRsp.transform);

        kRsp.SetActive(true);
        return kRsp;
    }

    /// <summary>
    /// A null hero turns the slot into the empty placeholder. A hero missing from the hero table,
    /// or lacking either of its two equips, makes the method stop early after m_dbHeroData has
    /// already been replaced. When dbEquipData is given it needs at least two entries.
    /// </summary>
    public void Init(DB_HERO_DATA dbHeroData, DB_EQUIP_DATA[] dbEquipData = null, bool bFriendData = false)
    {
        // Hides the stat panel so a previous hero's numbers are not left on screen.
        m_Explain.SetActive(false);

        if (dbHeroData == null)
        {
            CloseTeamHero();
            return;
        }

        m_dbHeroData = dbHeroData;
        _HERODATA_ kHeroData = _HERODATA_.GetData(dbHeroData.heroID);

        if (kHeroData == null)
        {
            return;
        }

        // Removes the previous hero's set effect before the set is checked again further down.
        if (m_SuiteEffect != null)
            GameObject.Destroy(m_SuiteEffect.gameObject);

        // With no array passed, each slot comes from the hero's currently equipped pair via
        // GetHeroSetEquip.
        DB_EQUIP_DATA kEquip1 = dbEquipData == null ? GData.PlayerParams.GetHeroSetEquip(dbHeroData)[0] : dbEquipData[0];
        DB_EQUIP_DATA kEquip2 = dbEquipData == null ? GData.PlayerParams.GetHeroSetEquip(dbHeroData)[1] : dbEquipData[1];
        if (kEquip1 == null || kEquip2 == null)
        {
            return;
        }

        // Seeding the pending UIDs with the current weapons means OnClickWeaponChange sends
        // nothing until a different weapon is confirmed.
        m_Weapon1UID = kEquip1.lUniqueID;
        m_Weapon2UID = kEquip2.lUniqueID;

        _spriteBG.spriteName = "090814";
        // Restores everything CloseTeamHero hid, then keeps entries 4, 5 and 7 off in this view.
        foreach (GameObject kGo in m_ShouldHideObjs)
        {
            kGo.SetActive(true);
        }

        m_ShouldHideObjs[4].SetActive(false);
        m_ShouldHideObjs[5].SetActive(false);
        m_ShouldHideObjs[7].SetActive(false);

        _labelLevelNum.text = "Lv. " + dbHeroData.level;

        _labelHeroName.text = kHeroData.pName + dbHeroData.GetExceedPlus();
        _labelHeroName.color = GData.PlayerParams.GetExceedColor(dbHeroData.nExceed);
        _labelHeroName.effectColor = Color.black;
        _HeroNameFrame.SetActive(true);
        m_Hint.SetActive(false);

        _labelLevelNum.SetActive(true);
        _labelHeroName.SetActive(true);

        for (int i = 0; i < _spriteHeroRank.Length; i++)
        {
            // A star is shown when its position is within the rank: for rank 4, indices 0 to 3 are
            // shown and 4 to 6 hidden.
            _spriteHeroRank[i].SetActive(i + 1 <= (int)dbHeroData.rank);
        }

        // Ranks 5 and 6 share the top frame and background; 4 and 3 each have their own, and every
        // other rank falls to the default pair.
        switch (dbHeroData.rank)
        {
            case 5:
            case 6:
                m_HeroFrame.spriteName = "092801";
                m_HeroBG.spriteName = "092811";
                break;
            case 4:
                m_HeroFrame.spriteName = "092802";
                m_HeroBG.spriteName = "092812";
                break;
            case 3:
                m_HeroFrame.spriteName = "092803";
                m_HeroBG.spriteName = "092813";
                break;
            default:
                m_HeroFrame.spriteName = "092804";
                m_HeroBG.spriteName = "092814";
                break;
        }

        // Destroying first keeps repeated Init calls from stacking effects; a new one is made only
        // for rank 6, parented to the frame and pushed to z -10.
        if (m_EffectObj != null)
            GameObject.Destroy(m_EffectObj);
        if (dbHeroData.rank == 6)
        {
            m_EffectObj = GData.CreateEffectObject("Data/par/Sys_effect/Frame/Team_Rank6", m_HeroFrame.transform, 0, new Vector3(0,0,-10));
        }

        LoadHeroSD(kHeroData, kEquip1.EquipData, kEquip1.cElement, kEquip1.lUniqueID);


        m_HeroJob.spriteName = kHeroData.GetProfessionIconName();

        m_HeroDefVal.text = m_dbHeroData.nDefense.ToString();
        m_HeroHPVal.text = dbHeroData.nHP.ToString();

        // Must be set before LoadWeaponPic, which reads it to decide whether the weapon icons get
        // click handlers.
        bFriend = bFriendData;

        // For the player's own hero, the icons and m_dbEquipData come from the equipped pair even
        // when an array was passed; for friends, the resolved kEquip1 and kEquip2 are used.
        if (!bFriendData)
        {
            LoadWeaponPic(GData.PlayerParams.GetHeroSetEquip(dbHeroData)[0], GData.PlayerParams.GetHeroSetEquip(dbHeroData)[1]);
            m_dbEquipData = GData.PlayerParams.GetHeroSetEquip(dbHeroData);
        }
        else
        {
            LoadWeaponPic(kEquip1, kEquip2);
            m_dbEquipData = new DB_EQUIP_DATA[2] { kEquip1, kEquip2 };
        }

        // Has to run after m_dbEquipData and both EquipUnits exist, because it indexes the array
        // and toggles the units' marks.
        SetWeaponIndex();

        m_Friend.SetActive(bFriend);

        // Assigning onClick replaces the previous handler, so calling Init again does not stack
        // handlers.
        UIEventListener.Get(m_ExplainHelpBnt).onClick = OnClickHelpBnt;
        UIEventListener.Get(m_ExplainOkBtn).onClick = OnClickExplainOkBtn;

        // The set check reads the data the EquipUnits just received; a non-null result from
        // CheckCanGetEquipSetBuff, given both equip IDs and elements, spawns the set effect at (0,
        // -66, -25) under this slot.
        if (m_EquipUint1.m_DBEquipData != null && m_EquipUint2.m_DBEquipData != null)
        {
            //算套装
            _EQUIPSETDATA_ data = _EQUIPSETDATA_.CheckCanGetEquipSetBuff(m_EquipUint1.m_DBEquipData.uEquipID,
                    m_EquipUint2.m_DBEquipData.uEquipID,
                    m_EquipUint1.m_DBEquipData.cElement,
                    m_EquipUint2.m_DBEquipData.cElement);
            if (data != null)
            {
                m_SuiteEffect = GData.CreateEffectObject("Data/par/Sys_effect/Equip/EquipSuite/EquipSuite01", this.transform, 0,
                    new Vector3(0, -66, -25));

                Debug.Log("Get Equip SET : " + data.id);
            }

        }

        //This is mine, and not in PVP
        if (GData.PlayerParams.m_Heros.ContainsKey(m_dbHeroData.lUniqueID) && PVPWnd.g_Instance == null)
            SetMask(GData.PlayerParams.IsExploreHero(m_dbHeroData.lUniqueID), _STRINGDATA_.GetString(4236));
    }

    //顯示英雄說明
    public void ShowHeroExplain(int idx = -1)
    {
        // Passing -1 falls back to the saved weapon index.
        if (idx == -1)
        {
            idx = PlayerPrefs.GetInt("NowWeaponIndex", 0);
        }
        // 0 selects the first slot; any other value selects the second.
        DB_EQUIP_DATA kEquip = idx == 0 ? m_dbEquipData[0] : m_dbEquipData[1];
        //攻擊力
        string kEquipAdjAttack = kEquip != null ? "(" + kEquip.nAttack + ")" : string.Empty;
        //防禦力
        string kEquipAdjDefense = kEquip != null ? "(" + kEquip.nDefense + ")" : string.Empty;
        //等於總 暴擊機率
        string kEquipAdjCtiRate = kEquip != null ? "(" + (kEquip.fCrit * 100).ToString("0.00") + "%)" : string.Empty;
        //暴擊傷害
        string kEquipAdjCtiPower = kEquip != null && kEquip.fCritHurt - 1 > 0 ? "(" + ((kEquip.fCritHurt - 1) * 100).ToString("0.00") + "%)" : string.Empty;
        //抵抗
        string kEquipAdjResist = kEquip != null ? "(" + (kEquip.fResist * 100).ToString("0.00") + "%)" : string.Empty;;
        //增傷害
        string kEquipAdjDamPer = kEquip != null && kEquip.fHurt - 1 > 0 ? "(" + ((kEquip.fHurt - 1) * 100).ToString("0.00") + "%)" : string.Empty;

        // Same rule for the hero's own totals, except that a value of 1.0 or less shows "0"
        // instead of nothing.
        string fCritHurt = m_dbHeroData.fCritHurt - 1 > 0 ? ((m_dbHeroData.fCritHurt - 1) * 100).ToString("0.00") : "0";
        string fHurt = m_dbHeroData.fHurt - 1 > 0 ? ((m_dbHeroData.fHurt - 1) * 100).ToString("0.00") : "0";

        m_HeroHP.text = m_dbHeroData.nHP.ToString();

        //ATK
        m_HeroATK.text = m_dbHeroData.nAttack.ToString() + kEquipAdjAttack;
        //DEF
        m_HeroDEF.text = m_dbHeroData.nDefense.ToString() + kEquipAdjDefense;
        //暴擊
        m_HeroCrit.text = (m_dbHeroData.fCrit * 100).ToString("0.00") + "%" + kEquipAdjCtiRate;
        //暴擊傷害
        m_HeroCritHurt.text = fCritHurt + "%" + kEquipAdjCtiPower;
        //抵抗
        m_HeroResist.text = (m_dbHeroData.fResist * 100).ToString("0.00") + "%" + kEquipAdjResist;
        //增傷害
        m_HeroHurt.text = fHurt + "%" + kEquipAdjDamPer;
    }

    /// <summary>
    /// The face atlas path is built from the hero's table id. The 0.63 scale is set after
    /// MakePixelPerfect so that the native sizing does not override it.
    /// </summary>
    void LoadHeroSD(_HERODATA_ heroData, _EQUIPDATA_ equipData, byte bElement, long IUID)
    {
        string atlasName = "Data/MERC/face/" + heroData.id + "/face";

        m_HeroSD.atlas = GData.dataLoadManager.LoadAtlas(atlasName);
        m_HeroSD.spriteName = "small-1";
        m_HeroSD.MakePixelPerfect();
        m_HeroSD.transform.localScale = new Vector3(0.63f, 0.63f, 1f);
    }

    /// <summary>
    /// A null equip leaves the attack and defense labels as they were; only the HP bonus label is
    /// hidden, which happens in every case.
    /// </summary>
    void LoadWeaponVal(DB_EQUIP_DATA dbEquipData)
    {
        if (dbEquipData != null)
        {
            // A cGrowUpFormula of 5 marks a healing weapon: the icon becomes "HEAL" and both the
            // hero value and the bonus use cure ability instead of attack.
            bool isSage = dbEquipData.EquipData.cGrowUpFormula == 5;
            m_HeroAtkSprite.spriteName = isSage ? "HEAL" : "ATK";
            m_HeroAtkSprite.MakePixelPerfect();
            
            m_HeroAtkVal.text = isSage ? m_dbHeroData.GetSageCureAbility().ToString() : m_dbHeroData.nAttack.ToString();
            int weaponAtkValue = isSage ? dbEquipData.GetMagicBookCureAbility() : dbEquipData.nAttack;
            // A negative attack or defense hides its bonus label rather than showing "(+-n)".
            if (dbEquipData.nAttack >= 0)
                m_HeroAddAtkVal.text = "(+" + weaponAtkValue + ")";
            else
                m_HeroAddAtkVal.SetActive(false);
            if(dbEquipData.nDefense >= 0)
                m_HeroAddDefVal.text = "(+" + dbEquipData.nDefense + ")";
            else
                m_HeroAddDefVal.SetActive(false);
        }
        m_HeroAddHPVal.SetActive(false);
    }

    void LoadWeaponPic(DB_EQUIP_DATA dbEquipData_1, DB_EQUIP_DATA dbEquipData_2)
    {
        // Both equips and their table data must exist, otherwise neither icon is touched.
        if (dbEquipData_1 == null
            || dbEquipData_1.EquipData == null
            || dbEquipData_2 == null
            || dbEquipData_2.EquipData == null
            )
        {
            return;
        }

        //第一武器
        if (m_EquipUint1 != null) m_EquipUint1.ResetData();
        else m_EquipUint1 = EquipUnit.Create(m_HeroWeapon1Trans);

        m_EquipUint1.SetData(dbEquipData_1);
        // The gear background and holder are hidden for this compact slot, and the rank frame
        // effect is scaled to 0.7.
        m_EquipUint1.m_GearBG.SetActive(false);
        m_EquipUint1.m_HolderObject.SetActive(false);

        m_EquipUint1.SetRankFrameEffect(0.7f);


        //写入专属技能标识
        m_EquipUint1.m_ExclusiveSkillIcon.SetActive(_EXCLUSIVE_SKILL_DATA_.GetData(m_dbHeroData.heroID, dbEquipData_1.EquipData.id) != null);

        //第二武器
        if (m_EquipUint2 != null) m_EquipUint2.ResetData();
        else m_EquipUint2 = EquipUnit.Create(m_HeroWeapon2Trans);

        m_EquipUint2.SetData(dbEquipData_2);
        m_EquipUint2.m_GearBG.SetActive(false);
        m_EquipUint2.m_HolderObject.SetActive(false);

        m_EquipUint2.SetRankFrameEffect(0.7f);


        m_EquipUint2.m_ExclusiveSkillIcon.SetActive(_EXCLUSIVE_SKILL_DATA_.GetData(m_dbHeroData.heroID, dbEquipData_2.EquipData.id) != null);

        // The mark goes on the slot that is not selected: with a saved index of 0, the second icon
        // is marked.
        int idx = PlayerPrefs.GetInt("NowWeaponIndex", 0);

        m_EquipUint1.m_Mark.SetActive(idx != 0);
        m_EquipUint2.m_Mark.SetActive(idx == 0);

        // Friends' weapons get no click handler, so they cannot be swapped from here.
        if (!bFriend)
        {
            m_EquipUint1.m_ClickFunc = SelectWeapon;
            m_EquipUint2.m_ClickFunc = SelectWeapon;
        }
    }

    //打開武器選擇視窗
    public void SelectWeapon(EquipUnit equipUnit)
    {
        // The other slot's template ID is excluded from the list so the same weapon type cannot
        // fill both slots; it stays 0 when the unit matches neither slot.
        uint hideWeaponId = 0;
        if (equipUnit == m_EquipUint1)
            hideWeaponId = m_EquipUint2.m_DBEquipData.uEquipID;
        else if (equipUnit == m_EquipUint2)
            hideWeaponId = m_EquipUint1.m_DBEquipData.uEquipID;

        List<DB_EQUIP_DATA> list = new List<DB_EQUIP_DATA>();
        foreach (DB_EQUIP_DATA _dbEquipData in GData.PlayerParams.m_Equips.Values)
        {
            if (_dbEquipData.EquipData != null)
            {
                // The list keeps equips that are not exclusive to any hero (0) or are exclusive to
                // this one.
                if (_dbEquipData.EquipData.uExclusiveHero == 0 || _dbEquipData.EquipData.uExclusiveHero == m_dbHeroData.heroID)
                {
                    // The profession must match the hero's, and any equip sitting in either slot
                    // of any owned hero is excluded, including this hero's own weapons.
                    if ((byte)_dbEquipData.EquipData.eProfessionType == (byte)m_dbHeroData.HeroData.eProfessionType && !GData.PlayerParams.m_Heros.Values.Any(data => data.lEquipUIDs[0] == _dbEquipData.lUniqueID || data.lEquipUIDs[1] == _dbEquipData.lUniqueID))
                    {
                        if (_dbEquipData.uEquipID != hideWeaponId)
                            list.Add(_dbEquipData);
                    }
                }
            }
        }

        // Professions not listed in the switch keep the All ordering.
        OrderObject.EquipOrderType equipOrderType = OrderObject.EquipOrderType.All;
        int equipParamType = -1;
        switch (m_dbHeroData.HeroData.eProfessionType)
        {
            case _HERODATA_.ProfessionType.Saber:
                equipOrderType = OrderObject.EquipOrderType.HeroWarrior;
                break;
            case _HERODATA_.ProfessionType.Rider:
                equipOrderType = OrderObject.EquipOrderType.HeroKnight;
                break;
            case _HERODATA_.ProfessionType.Caster:
                equipOrderType = OrderObject.EquipOrderType.HeroMaster;
                break;
            case _HERODATA_.ProfessionType.Priest:
                equipOrderType = OrderObject.EquipOrderType.HeroSage;
                break;
            case _HERODATA_.ProfessionType.Pope:
                equipOrderType = OrderObject.EquipOrderType.HeroBishop;
                break;
            case _HERODATA_.ProfessionType.Archer:
                equipOrderType = OrderObject.EquipOrderType.HeroArcher;
                break;
        }

        // The selector opens under the team window at z -500, and is sorted by profession first
        // and then by parameter type.
        SelectEquip selectEquip = SelectEquip.Create(SelectEquip.CreateType.None, TeamWnd.g_Instance.transform, new Vector3(0f, 0f, -500f), 1, list);
        selectEquip.SelectEquipList(equipOrderType, false, false);
        selectEquip.SelectEquipList((OrderObject.EquipParamType)(equipParamType), true, false);
        selectEquip.m_TipText.text = _STRINGDATA_.GetString(3023) + "\n" + _STRINGDATA_.GetString(3030);

        // The selector destroys itself when it closes.
        selectEquip.m_LastWnd = gameObject;
        selectEquip.OnClose += delegate
        {
            Destroy(selectEquip.gameObject);
        };

        // The back button closes the selector; the confirm path pops this entry again.
        TeamWnd.g_Instance.m_MainScreenControll.m_BackEvent.Push(selectEquip.ClickClose);//添加按下按鈕返回按鈕時的事件
        // The callback is chosen by which icon was clicked, so a pick lands in the matching slot.
        if (equipUnit == m_EquipUint1)
            selectEquip.OnClickChangeEquip = OnClickSelectFirstEquip;
        if (equipUnit == m_EquipUint2)
            selectEquip.OnClickChangeEquip = OnClickSelectSecondEquip;
    }

    public void OnClickSelectFirstEquip(SelectEquip selectEquip,EquipUnit equipUnit)
    {
        DB_EQUIP_DATA weapon = equipUnit.m_DBEquipData;
        if (weapon == null)
            return;
        DB_EQUIP_DATA nowWeapon;
        // The weapon now in slot 0 is looked up through the hero's equip UID; if the player no
        // longer owns it, the pick is ignored.
        GData.PlayerParams.m_Equips.TryGetValue(m_dbHeroData.lEquipUIDs[0],out nowWeapon);
        if (nowWeapon == null)
            return;

        if (m_SuiteEffect != null)
            GameObject.Destroy(m_SuiteEffect.gameObject);
        string magicBook = _STRINGDATA_.GetString(480);
        string staff = _STRINGDATA_.GetString(423);
        // The healing-weapon test (formula 5) picks both the label and the value compared.
        bool magicBookOwnIsSage = nowWeapon.EquipData.cGrowUpFormula == 5;
        string equipOwnFormValue = magicBookOwnIsSage ? magicBook : staff;
        bool magicBookSelectIsSage = weapon.EquipData.cGrowUpFormula == 5;
        string atkOwnValue = (magicBookOwnIsSage ? nowWeapon.GetMagicBookCureAbility() : nowWeapon.nAttack).ToString();
        string atkSelectValue = (magicBookSelectIsSage ? weapon.GetMagicBookCureAbility() : weapon.nAttack).ToString();
        string atkSelectFormValue = string.Empty;
        // The form name is added before the new value only when the type changes, for example
        // "<staff> 250 -> <book> 180".
        if (magicBookOwnIsSage != magicBookSelectIsSage)
        {
            atkSelectFormValue = (magicBookSelectIsSage ? magicBook : staff) + " ";
        }

        string msg = equipOwnFormValue + " " + atkOwnValue + " -> " + atkSelectFormValue + atkSelectValue + "\n"
          + _STRINGDATA_.GetString(424) + " " + nowWeapon.nDefense + " -> " + weapon.nDefense + "\n"
          + _STRINGDATA_.GetString(479);
        // Accepting records the pick. If it differs from the equipped weapon, it plays the hero's
        // weapon-change voice, closes the selector, posts the packet and pops the back entry;
        // picking the same weapon leaves the selector open.
        PopupWnd.Function change = delegate
        {
            m_Weapon1UID = weapon.lUniqueID;

            if (m_dbHeroData.lEquipUIDs[0] != m_Weapon1UID)
            {
                _HEROVOICE_ hVoiceData = _HEROVOICE_.GetData(m_dbHeroData.heroID);

                if (hVoiceData != null)
                {
                    GData.PlayVoice(GData.dataLoadManager.LoadAudioClip(hVoiceData.pWeaponChangeVTalk), false);
                }

                Destroy(selectEquip.gameObject);
                OnClickWeaponChange(true);
                m_MainScreenControll.m_BackEvent.Pop();
            }

            return true;
        };
        // Cancelling re-binds the selector's callback to this slot so that another pick can be
        // made.
        PopupWnd.Function back = delegate 
        {
            selectEquip.OnClickChangeEquip = OnClickSelectFirstEquip;
            return true;
        };
        PopupWnd.Create(3006, PopupWnd.MainType.Confirm, PopupWnd.MinorType.Message, change, back).SetMessageData(msg);


        //算套装
        if (m_EquipUint1.m_DBEquipData != null && m_EquipUint2.m_DBEquipData != null)
        {
            _EQUIPSETDATA_ initData = _EQUIPSETDATA_.CheckCanGetEquipSetBuff(m_EquipUint1.m_DBEquipData.uEquipID,
                    m_EquipUint2.m_DBEquipData.uEquipID,
                    m_EquipUint1.m_DBEquipData.cElement,
                    m_EquipUint2.m_DBEquipData.cElement);
            if (initData != null)
            {
                m_SuiteEffect = GData.CreateEffectObject("Data/par/Sys_effect/Equip/EquipSuite/EquipSuite01", this.transform, 0,
                    new Vector3(0, -66, -25));
            }
        }
    }

    /// <summary>
    /// Mirrors OnClickSelectFirstEquip for slot 1, comparing against lEquipUIDs[1] and
    /// m_Weapon2UID.
    /// </summary>
    public void OnClickSelectSecondEquip(SelectEquip selectEquip, EquipUnit equipUnit)
    {
        DB_EQUIP_DATA weapon = equipUnit.m_DBEquipData;
        if (weapon == null)
            return;
        DB_EQUIP_DATA nowWeapon;
        GData.PlayerParams.m_Equips.TryGetValue(m_dbHeroData.lEquipUIDs[1], out nowWeapon);
        if (nowWeapon == null)
            return;

        if (m_SuiteEffect != null)
            GameObject.Destroy(m_SuiteEffect);
        string magicBook = _STRINGDATA_.GetString(480);
        string staff = _STRINGDATA_.GetString(423);
        bool magicBookOwnIsSage = nowWeapon.EquipData.cGrowUpFormula == 5;
        string equipOwnFormValue = magicBookOwnIsSage ? magicBook : staff;
        bool magicBookSelectIsSage = weapon.EquipData.cGrowUpFormula == 5;
        string atkOwnValue = (magicBookOwnIsSage ? nowWeapon.GetMagicBookCureAbility() : nowWeapon.nAttack).ToString();
        string atkSelectValue = (magicBookSelectIsSage ? weapon.GetMagicBookCureAbility() : weapon.nAttack).ToString();
        string atkSelectFormValue = string.Empty;
        if (magicBookOwnIsSage != magicBookSelectIsSage)
        {
            atkSelectFormValue = (magicBookSelectIsSage ? magicBook : staff) + " ";
        }

        string msg = equipOwnFormValue + " " + atkOwnValue + " -> " + atkSelectFormValue + atkSelectValue + "\n"
          + _STRINGDATA_.GetString(424) + " " + nowWeapon.nDefense + " -> " + weapon.nDefense + "\n"
          + _STRINGDATA_.GetString(479);
        PopupWnd.Function change = delegate
        {
            m_Weapon2UID = weapon.lUniqueID;

            if (m_dbHeroData.lEquipUIDs[1] != m_Weapon2UID)
            {
                _HEROVOICE_ hVoiceData = _HEROVOICE_.GetData(m_dbHeroData.heroID);
                
                if (hVoiceData != null)
                {
                    GData.PlayVoice(GData.dataLoadManager.LoadAudioClip(hVoiceData.pWeaponChangeVTalk), false);
                }

                Destroy(selectEquip.gameObject);
                OnClickWeaponChange(false);
                m_MainScreenControll.m_BackEvent.Pop();
            }
            return true;
        };

        PopupWnd.Function back = delegate 
        {
            selectEquip.OnClickChangeEquip = OnClickSelectSecondEquip;
            return true;
        };

        PopupWnd.Create(3006, PopupWnd.MainType.Confirm, PopupWnd.MinorType.Message, change, back).SetMessageData(msg);

        //算套装
        if (m_EquipUint1.m_DBEquipData != null && m_EquipUint2.m_DBEquipData != null)
        {
            _EQUIPSETDATA_ initData = _EQUIPSETDATA_.CheckCanGetEquipSetBuff(m_EquipUint1.m_DBEquipData.uEquipID,
                    m_EquipUint2.m_DBEquipData.uEquipID,
                    m_EquipUint1.m_DBEquipData.cElement,
                    m_EquipUint2.m_DBEquipData.cElement);
            if (initData != null)
            {
                m_SuiteEffect = GData.CreateEffectObject("Data/par/Sys_effect/Equip/EquipSuite/EquipSuite01", this.transform, 0,
                    new Vector3(0, -66, -25));
            }
        }
    }

    //更換武器
    void OnClickWeaponChange(bool bFirstWeapon = true)
    {
        // Posts a C2M_HeroEquip carrying the hero, the slot index and the pending UID only when
        // that UID differs from the one equipped. This method does not update the displayed slot.
        if (bFirstWeapon)
        {
            if (m_dbHeroData.lEquipUIDs[0] != m_Weapon1UID)
            {
                C2M_HeroEquip pkHeroEquip = new C2M_HeroEquip();
                pkHeroEquip.lEquipHero = m_dbHeroData;
                pkHeroEquip.nIndex = 0;
                pkHeroEquip.lEquipID = m_Weapon1UID;
                MainScreenControll.g_Instance.PostPacket(pkHeroEquip);
            }
        }
        else
        {
            if (m_dbHeroData.lEquipUIDs[1] != m_Weapon2UID)
            {
                C2M_HeroEquip pkHeroEquip = new C2M_HeroEquip();
                pkHeroEquip.lEquipHero = m_dbHeroData;
                pkHeroEquip.nIndex = 1;
                pkHeroEquip.lEquipID = m_Weapon2UID;
                MainScreenControll.g_Instance.PostPacket(pkHeroEquip);
            }
        }
    }

    /// <summary>
    /// Clearing m_dbHeroData makes the help button and SetWeaponIndex do nothing until the next
    /// Init. The parameter only picks the friend or own background and hint sprites; it does not
    /// change the bFriend field.
    /// </summary>
    public void CloseTeamHero(bool bFriend = false)
    {
        m_dbHeroData = null;

        foreach (UISprite kSprite in _spriteHeroRank)
        {
            kSprite.SetActive(false);
        }

        _HeroNameFrame.SetActive(false);

        foreach (GameObject kGo in m_ShouldHideObjs)
        {
            kGo.SetActive(false);
        }

        if (bFriend)
            _spriteBG.spriteName = ("090810");
        else
            _spriteBG.spriteName = "090809";


        if (bFriend)
            m_Hint.spriteName = "090823";
        else
            m_Hint.spriteName = "090824";

        m_Hint.SetActive(true);

        m_Friend.SetActive(false);

        // Removes any mask text left from the last hero.
        SetMask(false, string.Empty);

        if (m_EffectObj != null)
            GameObject.Destroy(m_EffectObj);

        if (m_SuiteEffect != null)
            GameObject.Destroy(m_SuiteEffect.gameObject);
    }

    /// <summary>
    /// Any missing piece (hero, hero table row, equip, equip table row) aborts silently. idx must
    /// be 0 or 1, because it indexes the two-entry m_dbEquipData.
    /// </summary>
    public void SetWeaponIndex(int idx = -1)
    {
        if (m_dbHeroData == null)
        {
            return;
        }

        if (idx == -1)
        {
            idx = PlayerPrefs.GetInt("NowWeaponIndex", 0);
        }

        _HERODATA_ kHeroData = _HERODATA_.GetData(m_dbHeroData.heroID);

        if (kHeroData == null)
            return;

        DB_EQUIP_DATA kEquip = m_dbEquipData[idx];

        if (kEquip == null)
            return;

        _EQUIPDATA_ kEquipData = _EQUIPDATA_.GetData(kEquip.uEquipID);

        if (kEquipData == null)
            return;

        LoadWeaponVal(kEquip);

        // Same rule as LoadWeaponPic: the mark goes on the slot that is not selected.
        if (idx == 0)
        {
            m_EquipUint1.m_Mark.SetActive(false);
            m_EquipUint2.m_Mark.SetActive(true);
        }
        else
        {
            m_EquipUint1.m_Mark.SetActive(true);
            m_EquipUint2.m_Mark.SetActive(false);
        }

        ShowHeroExplain(idx);
    }

    /// <summary>
    /// Scales each particle system under the rank-6 effect uniformly; does nothing when no such
    /// effect exists.
    /// </summary>
    public void SetRankFrameEffect(float objScale)
    {
        if (m_EffectObj == null)
            return;

        ParticleSystem[] particles = m_EffectObj.GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem particle in particles)
        {
            particle.transform.localScale = new Vector3(objScale, objScale, objScale);
        }
    }

    void OnClickHelpBnt(GameObject obj)
    {
        // The help button does nothing on an empty slot.
        if (m_dbHeroData == null)
        {
            return;
        }
        else
        {
            m_Explain.SetActive(true);
        }
    }

    void OnClickExplainOkBtn(GameObject obj)
    {
        m_Explain.SetActive(false);
    }

    /// <summary>
    /// Shows or hides the overlay and sets its text; CloseTeamHero clears it with false and an
    /// empty string.
    /// </summary>
    public void SetMask(bool flag, string str)
    {
        m_MaskObject.SetActive(flag);
        m_FlagLabel.text = str;
    }
}
