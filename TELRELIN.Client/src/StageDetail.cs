/*
 * Fills a stage-detail panel from a saved map record. SetMapData looks up the static map data by
 * the record's uMapXID and shows recommended job and attribute icons, the monster portraits, a
 * reward list and a daily battle count. It then opens the reward tab and fills the three
 * achievement rows. m_DBMapData and m_MapData are the state these steps share, and
 * RefreshAchievementData redraws only the achievement rows, so SetMapData has to run before it.
 * Inside SetMapData, LoadAllMonsters has to run before ShowGift, because ShowGift reads the
 * m_AllMonsters list it builds.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;
using TELRELIN;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;

public class StageDetail : MonoBehaviour
{
    /// <summary>
    /// One entry in the reward list: an item or an equipment id, plus a rank for equipment.
    /// ShowGift treats two items as duplicates when type and id match, and two equipment entries as
    /// duplicates when type, id and rank all match.
    /// </summary>
    public class GiftData
    {
        public Type m_GiftType;

        public UInt32 m_GiftXID;

        public Byte m_EquipRank;

        /// <summary>
        /// Null is the value a new GiftData holds until ShowGift sets the type.
        /// </summary>
        public enum Type
        {
            Null = 0,
            Item, // 道具
            Equip, // 武器
        }
    }

    /// <summary>
    /// Set in Start and cleared in OnDestroy, so it is null before the panel starts and after it is
    /// destroyed.
    /// </summary>
    public static StageDetail g_Instance;

    public GameObject m_MonsterBtn;

    
    public GameObject m_GetItemBtn;


    
    public GameObject m_CloseBtn;

    public GameObject m_GetItemObj;

    public GameObject m_MonsterObj;

    /// <summary>
    /// 成就完成右上角的光點們
    /// </summary>
    public UISprite[] m_BtnBGs = new UISprite[2];
    /// <summary>
    /// One star per achievement row. SetAchievementData switches its sprite between two names by
    /// the row's achievement state.
    /// </summary>
    public UISprite[] m_Stars = new UISprite[3];

    /// <summary>
    /// 成就的文字
    /// </summary>
    public UILabel[] m_AchievementComments = new UILabel[3];

    /// <summary>
    /// 成就的獎勵Transform
    /// </summary>
    public GameObject[] m_AchievementGetBtn;

    /// <summary>
    /// Parents for the award ItemUnit of each achievement row. Each unit is placed at (150, 0, -5)
    /// and scaled to 0.45.
    /// </summary>
    public UnityEngine.Transform[] m_AchievementAwardTransforms = new UnityEngine.Transform[3];

    /// <summary>
    /// Completion marks, shown for state 2 and hidden for state 1. Clicking one opens popup message
    /// 2055.
    /// </summary>
    public UISprite[] m_AchievementGets = new UISprite[3];
    /// <summary>
    /// 關卡成就與關卡特性
    /// </summary>
    public UILabel m_StageName;

    /// <summary>
    /// 推薦職業
    /// </summary>
    public UISprite[] m_Jobs = new UISprite[6];
    /// <summary>
    /// Repositioned at the end of SetMapData, after its job icons have been switched on or off.
    /// </summary>
    public UIGrid m_JobsGrid;

    /// <summary>
    /// 推薦屬性
    /// </summary>
    public UISprite[] m_Params = new UISprite[5];
    public UIGrid m_ParamsGrid;

    /// <summary>
    /// 怪物大頭照
    /// </summary>
    public GameObject[] m_MonsterObjs = new GameObject[8];

    /// <summary>
    /// 職業
    /// </summary>
    public UISprite[] m_MonsterJobs = new UISprite[8];
    /// <summary>
    /// 屬性
    /// </summary>
    public UISprite[] m_MonsterParams = new UISprite[8];
    /// <summary>
    /// 怪物圖
    /// </summary>
    public UISprite[] m_MonsterPics = new UISprite[8];


    /// <summary>
    /// Big boss slot, used for the monster whose id equals the map's uBoss.
    /// </summary>
    public GameObject m_BigBossObjs;

    public UISprite m_BigBossJobs;

    public UISprite m_BigBossParams;

    public UISprite m_BigBossPics;


    /// <summary>
    /// Mid boss slot, used for the monster whose id equals the map's uSecBoss.
    /// </summary>
    public GameObject m_MidBossObjs;

    public UISprite m_MidBossJobs;

    public UISprite m_MidBossParams;

    public UISprite m_MidBossPics;

    /// <summary>
    /// 怪物的Icon
    /// </summary>
    public UISprite m_MonsterSecBossIcon;

    /// <summary>
    /// 每日戰鬥次數
    /// </summary>
    public UILabel m_DailyBattleNum;

    /// <summary>
    /// Parents of the reward slots. CreateItemUnits keeps one MapShowObj per transform, at the same
    /// index.
    /// </summary>
    public Transform[] m_MapShowObjTrans;

    /// <summary>
    /// Grows to match m_MapShowObjTrans and is reused, after ResetData, on later SetMapData calls.
    /// </summary>
    private List<MapShowObj> m_MapShowObjs = new List<MapShowObj>();

    private _MAPDATA_ m_MapData;

    /// <summary>
    /// Filled in this order: boss, second boss, then regular monsters. Its index is the slot index
    /// passed to SetMonsterUnit.
    /// </summary>
    private List<_MONSTERDATA_> m_AllMonsters = new List<_MONSTERDATA_>();

    /// <summary>
    /// Remembers the award unit placed in each row so the previous one is destroyed when the rows
    /// are redrawn.
    /// </summary>
    private ItemUnit[] m_ItemUnits = new ItemUnit[3]; // 記錄三個成就列的Icon

    private DB_MAP_DATA m_DBMapData;
    #region Unity
    /// <summary>
    /// Registers the instance and wires the two tab buttons and the close button.
    /// </summary>
    void Start()
    {
        g_Instance = this;
        if (MainScreenControll.g_Instance != null)
        {
            // Entry 7 of the main screen list stays hidden while this panel is open, and Close
            // shows it again.
            MainScreenControll.g_Instance.m_DisAbleObj[7].SetActive(false);
        }
        UIEventListener.Get(this.m_MonsterBtn).onClick = this.ClickMonsterBtn;
        UIEventListener.Get(this.m_GetItemBtn).onClick = this.ClickGetItemBtn;
        UIEventListener.Get(this.m_CloseBtn).onClick = Close;
    }

    void OnDestroy()
    {
        g_Instance = null;
    }
    #endregion

    /// <summary>
    /// Runs the main screen's back event, then restores main screen entry 7.
    /// </summary>
    public void Close(GameObject go)
    {
        if (MainScreenControll.g_Instance != null)
        {
            MainScreenControll.g_Instance.OnBackEvent(null);
            MainScreenControll.g_Instance.m_DisAbleObj[7].SetActive(true);
        }
    }

    /// <summary>
    /// 鍵值使用stageid
    /// </summary>
    public void SetMapData(DB_MAP_DATA dbMapData)
    {
        // A null record leaves the panel as it was.
        if (dbMapData == null)
        {
            return;
        }
        m_DBMapData = dbMapData;
        // If the static map data is missing, the method returns here with m_DBMapData already
        // replaced but nothing on screen redrawn.
        _MAPDATA_ mapData = _GAMEDATA_<uint, _MAPDATA_>.GetData(dbMapData.uMapXID);
        if (mapData == null)
        {
            return;
        }
        this.m_MapData = mapData;
        // Resets or creates the reward slots and hides them all, so that ShowGift reveals only the
        // slots it fills.
        this.CreateItemUnits();
        this.m_StageName.text = this.m_MapData.pName;
        // All job and attribute icons are hidden first, so the icons shown are built fresh from
        // the recommendations and the monsters below.
        this.m_Jobs.ToList().ForEach(delegate(UISprite r)
            {
                r.SetActive(false);
            });
        this.m_Params.ToList().ForEach(delegate(UISprite r)
            {
                r.SetActive(false);
            });
        // Recommended job codes are 1-based slot numbers. For example, code 3 turns on m_Jobs[2].
        // Monster job types instead go through ShowJobs and its own mapping.
        foreach (byte code in mapData.aRecommendJob)
            this.m_Jobs[code - 1].SetActive(true);
        // A zero entry is skipped. Otherwise type 2 turns on m_Params[1], and so on.
        foreach (byte type in mapData.aRecommendParam)
        {
            if (type == 0)
                continue;
            this.m_Params[type - 1].SetActive(true);
        }
        // The boss and the second boss add their own job and attribute icons. For attribute 0,
        // ShowParams falls into its default case and lights all five attribute icons.
        var boss = _GAMEDATA_<uint, _MONSTERDATA_>.GetData(m_MapData.uBoss);
        if (boss != null)
        {
            this.ShowJobs(boss.cJobType);
            this.ShowParams(boss.cAttributesType);
        }
        var monstersec = _GAMEDATA_<uint, _MONSTERDATA_>.GetData(m_MapData.uSecBoss);
        if (monstersec != null)
        {
            this.ShowJobs(monstersec.cJobType);
            this.ShowParams(monstersec.cAttributesType);
        }
        if (boss != null && boss.cAttributesType == 0)
        {
            foreach (UISprite icon in this.m_Params)
            {
                icon.SetActive(true);
            }
        }
        if (monstersec != null && monstersec.cAttributesType == 0)
        {
            foreach (UISprite icon in this.m_Params)
            {
                icon.SetActive(true);
            }
        }
        // This local list feeds only the check below. The kept monster list is built later by
        // LoadAllMonsters.
        List<_MONSTERDATA_> allMonstersList = new List<_MONSTERDATA_>();
        foreach (UInt32 xuid in mapData.uMonsters)
        {
            var data = _GAMEDATA_<uint, _MONSTERDATA_>.GetData(xuid);
            if (data == null)
                continue;
            this.ShowJobs(data.cJobType);
            this.ShowParams(data.cAttributesType);
            allMonstersList.Add(data);
        }
        // Any returns false on an empty list, so a map with no regular monsters, or only
        // zero-attribute ones, also lights all five attribute icons.
        if (!allMonstersList.Any(x => x.cAttributesType != 0))
        {
            foreach (UISprite icon in this.m_Params)
            {
                icon.SetActive(true);
            }
        }
        // Each achievement get button opens an alert with title 3006 and message 2054.
        foreach (GameObject go in this.m_AchievementGetBtn)
        {
            UIEventListener.Get(go).onClick = delegate(GameObject x)
            {
                PopupWnd.Create(3006u, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message, null, null, null).SetMessageData(2054u);
            };
        }
        foreach (UISprite go in this.m_AchievementGets)
        {
            UIEventListener.Get(go.gameObject).onClick = delegate(GameObject x)
            {
                PopupWnd.Create(3006u, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message, null, null, null).SetMessageData(2055u);
            };
        }

        // While the daily reset time is still ahead of server time, the count left is the limit
        // minus the battles used. For example, a limit of 5 with 2 used shows 3 and 5 in format
        // 2058. Once the reset time has passed, the full limit is shown twice. A limit of 0 clears
        // the label.
        if (m_DBMapData.lDailyUpTime > GData.ServerTime && this.m_MapData.iLimitTimes != 0)
        {
            this.m_DailyBattleNum.text = string.Format(_STRINGDATA_.GetString(2058u), this.m_MapData.iLimitTimes - m_DBMapData.nDailyNum, this.m_MapData.iLimitTimes);
        }
        else if (m_DBMapData.lDailyUpTime <= GData.ServerTime && this.m_MapData.iLimitTimes != 0)
        {
            this.m_DailyBattleNum.text = string.Format(_STRINGDATA_.GetString(2058u), this.m_MapData.iLimitTimes, this.m_MapData.iLimitTimes);
        }
        else
        {
            this.m_DailyBattleNum.text = string.Empty;
        }

        // Both grids are laid out again because icons were switched on and off above.
        m_JobsGrid.repositionNow = true;
        m_ParamsGrid.repositionNow = true;

        // Order matters: ShowGift reads the m_AllMonsters list that LoadAllMonsters fills, and the
        // reward tab is opened before the achievement rows are filled.
        LoadAllMonsters();
        ShowGift();
        ClickGetItemBtn(null);
        SetAchievementData();
    }

	/// <summary>
	/// Ignores a null record, a call made before SetMapData, and a record for another lUID.
	/// Otherwise it stores the new record and redraws the achievement rows.
	/// </summary>
	public void RefreshAchievementData(DB_MAP_DATA dbMapData)
	{
        if (dbMapData == null) return;
        if (m_DBMapData == null) return;
        if (dbMapData.lUID != m_DBMapData.lUID) return;
        m_DBMapData = dbMapData;
        SetAchievementData();
	}

    /// <summary>
    /// Draws up to three rows. A row is skipped when the record's states or either award array is
    /// too short for it. A row whose achievement data is missing is left unchanged. The states are
    /// 0, 1 and 2.
    /// </summary>
    private void SetAchievementData()
    {
        for (int i = 0; i < 3; i++)
        {
            if (i >= m_DBMapData.bAchievements.Length) continue;
            if (i >= m_MapData.unAchievementXIDs.Length) continue;
            if (i >= m_MapData.unAchievementAwardXIDs.Length) continue;
            // 設定成就要求KO次數的敘述
            var achievementData = _GAMEDATA_<uint, _ACHIEVEMENTDATA_>.GetData(m_MapData.unAchievementXIDs[i]);
            if (achievementData != null)
            {
                m_AchievementComments[i].text = achievementData.stComment;
                // 設定成就獎勵
                var itemData = _GAMEDATA_<uint, _ITEMDATA_>.GetData(m_MapData.unAchievementAwardXIDs[i]);
                if (itemData != null)
                {
                    // A new unit is made on every call. The one made last time is destroyed
                    // further down, through m_ItemUnits.
                    var itemUnit = ItemUnit.Create(m_AchievementAwardTransforms[i]);
                    itemUnit.transform.localPosition = new Vector3(150, 0, -5);
                    itemUnit.transform.localScale = new Vector3(0.45f, 0.45f, 1f);
                    itemUnit.AutoAdjustLabelScale();
                    int count = m_MapData.nAchievementAwardAmounts[i];
                    itemUnit.SetData(itemData);
                    itemUnit.SetRankFrameEffect(0.45f);
                    itemUnit.SetActive(true);
                    BoxCollider boxCollider = itemUnit.GetComponent<BoxCollider>();
                    UIEventListener uiEventListener = itemUnit.GetComponent<UIEventListener>();
                    // The unit's dispatcher is removed, and a listener click now goes to
                    // SendGetAchievementAward with this unit.
                    var eventDispatcher = itemUnit.GetComponent<UIEventDispatcher>();
                    if (eventDispatcher != null)
                    {
                        Destroy(eventDispatcher);
                    }
                    if (uiEventListener != null)
                    {
                        uiEventListener.onClick = delegate(GameObject x)
                        {
                            SendGetAchievementAward(itemUnit);
                        };
                    }
                    // For currency items, the amount is multiplied by the first uParam1 value, or
                    // by 0 if uParam1 is empty. For example, amount 2 with a first value of 500
                    // shows 1000.
                    if (itemData.IsCurrencyType())
                    {
                        count *= (int)itemData.uParam1.FirstOrDefault();
                    }

                    // 設定成就完成狀態
                    if (m_DBMapData.bAchievements[i] == 1)
                    {
                        // State 1: the completion mark is hidden and the award accepts clicks.
                        // State 0 changes neither the mark nor the collider.
                        m_AchievementGets[i].SetActive(false);
                        if (boxCollider != null)
                        {
                            boxCollider.enabled = true;
                        }
                    }
                    else if (m_DBMapData.bAchievements[i] == 2)
                    {
                        // State 2: the completion mark is shown and clicks on the award are
                        // switched off.
                        m_AchievementGets[i].SetActive(true);
                        if (boxCollider != null)
                        {
                            boxCollider.enabled = false;
                        }
                    }
                    if (m_ItemUnits[i] != null)
                    {
                        // 移除上次的ItemUnit
                        Destroy(m_ItemUnits[i].gameObject);
                    }
                    // The number is set after any currency multiplication.
                    itemUnit.SetNumber(count);
                    m_ItemUnits[i] = itemUnit;
                }

                // 設定成就完成圖示
                if (this.m_DBMapData.bAchievements[i] == 0)
                {
                    // State 0 shows the first star sprite and the get button. States 1 and 2 use
                    // the other sprite and hide the button.
                    m_Stars[i].spriteName = "090722";
                    m_AchievementGetBtn[i].SetActive(true);
                }
                else
                {
                    m_Stars[i].spriteName = "090721";
                    m_AchievementGetBtn[i].SetActive(false);
                }
            }
            
        }
    }

    private void SendGetAchievementAward(ItemUnit itemUnit)
    {
    }
    /// <summary>
    /// Maps monster job types to slots: 1 to 5, 2 to 3, 3 to 1, 4 to 2, 5 to 0 and 6 to 4. Other
    /// values change nothing.
    /// </summary>
    private void ShowJobs(byte type)
    {
        switch (type)
        {
            case 1:
                this.m_Jobs[5].SetActive(true);
                break;
            case 2:
                this.m_Jobs[3].SetActive(true);
                break;
            case 3:
                this.m_Jobs[1].SetActive(true);
                break;
            case 4:
                this.m_Jobs[2].SetActive(true);
                break;
            case 5:
                this.m_Jobs[0].SetActive(true);
                break;
            case 6:
                this.m_Jobs[4].SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Maps attribute types 1 to 5 onto slots 1, 2, 0, 4 and 3. Any other value, 0 included, lights
    /// every slot.
    /// </summary>
    private void ShowParams(byte type)
    {
        switch (type)
        {
            case 1:
                this.m_Params[1].SetActive(true);
                break;
            case 2:
                this.m_Params[2].SetActive(true);
                break;
            case 3:
                this.m_Params[0].SetActive(true);
                break;
            case 4:
                this.m_Params[4].SetActive(true);
                break;
            case 5:
                this.m_Params[3].SetActive(true);
                break;
            default:
                foreach (UISprite icon in this.m_Params)
                {
                    icon.SetActive(true);
                }
                break;
        }
    }




    /// <summary>
    /// 加入出現的怪物到 m_AllMonsters
    /// 將m_AllMonsters的怪物的職業與屬性配置到各個欄位
    /// </summary>
    private void LoadAllMonsters()
    {
        // Cleared so that repeated SetMapData calls do not pile up monsters.
        m_AllMonsters.Clear();
        // Zero ids are skipped.
        if (m_MapData.uBoss != 0)
        {
            var data = _GAMEDATA_<uint, _MONSTERDATA_>.GetData(m_MapData.uBoss);
            if (data != null)
            {
                m_AllMonsters.Add(data);
            }
        }
        // The second boss icon is shown when its data is found and hidden when uSecBoss is 0. A
        // nonzero id with no data leaves the icon as it was.
        if (m_MapData.uSecBoss != 0)
        {
            var data = _GAMEDATA_<uint, _MONSTERDATA_>.GetData(m_MapData.uSecBoss);
            if (data != null)
            {
                m_AllMonsters.Add(data);
                m_MonsterSecBossIcon.SetActive(true);
            }
        }
        else
        {
            m_MonsterSecBossIcon.SetActive(false);
        }

        foreach (UInt32 xuid in this.m_MapData.uMonsters)
        {
            if (xuid != 0)
            {
                var data = _GAMEDATA_<uint, _MONSTERDATA_>.GetData(xuid);
                if (data != null )
                {
                    m_AllMonsters.Add(data);
                }
            }
        }

        // Every slot is hidden first. SetMonsterUnit then shows the ones that get a monster.
        foreach (GameObject obj in this.m_MonsterObjs)
        {
            obj.SetActive(false);
        }
        m_BigBossObjs.SetActive(false);
        m_MidBossObjs.SetActive(false);
        // Walks the eight regular slots. Past the end of the list, ElementAtOrDefault gives null
        // and SetMonsterUnit returns. Bosses take list positions but go to their own slots, so
        // with both bosses present the first regular monster is at index 2 and appears in
        // m_MonsterObjs[2]. Monsters beyond index 7 are not shown.
        for (int i = 0; i < this.m_MonsterObjs.Length; i++)
        {
            _MONSTERDATA_ data = this.m_AllMonsters.ElementAtOrDefault(i);
            // 把每個怪物的職業與屬性配置到各個欄位
            SetMonsterUnit(data, i);
        }
    }



    /// <summary>
    /// 把怪物的職業與屬性配置到各個格子
    /// </summary>
    /// <param name="data"></param>
    /// <param name="index"></param>
    private void SetMonsterUnit(_MONSTERDATA_ data, int index)
    {
        // A null monster is skipped. Otherwise the slot is chosen by matching its id against
        // uBoss, then uSecBoss, then the given index. If any regular slot element is missing, the
        // method returns without drawing.
        if (data == null)
            return;

        UISprite jobsSprite = null;
        UISprite paramsSprite = null;
        UISprite picSprite = null;

        if (this.m_MapData.uBoss == data.id)
        {
            m_BigBossObjs.SetActive(true);
            jobsSprite = m_BigBossJobs;
            paramsSprite = m_BigBossParams;
            picSprite = m_BigBossPics;
        }
        else if (this.m_MapData.uSecBoss == data.id)
        {
            m_MidBossObjs.SetActive(true);
            jobsSprite = m_MidBossJobs;
            paramsSprite = m_MidBossParams;
            picSprite = m_MidBossPics;
        }
        else 
        {
            jobsSprite = this.m_MonsterJobs.ElementAtOrDefault(index);
            if (jobsSprite == null)
                return;
            paramsSprite = this.m_MonsterParams.ElementAtOrDefault(index);
            if (paramsSprite == null)
                return;
            picSprite = this.m_MonsterPics.ElementAtOrDefault(index);
            if (picSprite == null)
                return;
            GameObject go = this.m_MonsterObjs.ElementAtOrDefault(index);
            if (go == null)
                return;
            go.SetActive(true);
        }

        // The portrait atlas is loaded on each call.
        picSprite.atlas = GData.dataLoadManager.LoadAtlas("Data/ICON/merc1/merc1", false);
        picSprite.spriteName = data.pSprite;
        // Job types outside 1 to 6 keep the sprite the slot already had.
        switch (data.cJobType)
        {
            case 1:
                jobsSprite.spriteName = "Saber";
                break;
            case 2:
                jobsSprite.spriteName = "Rider";
                break;
            case 3:
                jobsSprite.spriteName = "Caster";
                break;
            case 4:
                jobsSprite.spriteName = "Priest";
                break;
            case 5:
                jobsSprite.spriteName = "Pope";
                break;
            case 6:
                jobsSprite.spriteName = "Archer";
                break;
        }
        paramsSprite.SetActive(true);
        // Attribute 0, and any value outside 1 to 5, uses the default sprite.
        switch (data.cAttributesType)
        {
            case 1:
                paramsSprite.spriteName = "hero (18)";
                break;
            case 2:
                paramsSprite.spriteName = "hero (17)";
                break;
            case 3:
                paramsSprite.spriteName = "hero (20)";
                break;
            case 4:
                paramsSprite.spriteName = "hero (15)";
                break;
            case 5:
                paramsSprite.spriteName = "hero (16)";
                break;
            default:
                paramsSprite.spriteName = "hero (19)";
                break;
        }
    }

    /// <summary>
    /// For each slot transform, reuses the existing MapShowObj by resetting it, or creates one at z
    /// -2. Every transform is then hidden.
    /// </summary>
    private void CreateItemUnits()
    {
        for (int i = 0; i < m_MapShowObjTrans.Length; ++i)
        {
            if (this.m_MapShowObjs.ElementAtOrDefault(i) != null)
                m_MapShowObjs[i].ResetData();
            else
            {
                var obj = MapShowObj.Create(m_MapShowObjTrans[i]);
                obj.transform.localPosition = new Vector3(0, 0, -2);
                this.m_MapShowObjs.Add(obj);
            }
            m_MapShowObjTrans[i].SetActive(false);
        }
    }

    /// <summary>
    /// 關卡特性的頁面欄
    /// </summary>
    private void ShowGift()
    {
        // Builds the reward list: first the map's first-reward item, then the item and equipment
        // drops of each monster at the record's difficulty, without duplicates, then fills the
        // slots in list order.
        List<GiftData> gifts = new List<GiftData>();

        // List 最前面偏進關卡特色設定的道具
        var giftData = new GiftData();
        giftData.m_GiftType = GiftData.Type.Item;
        giftData.m_GiftXID = m_MapData.uFirstRewardItemID;

        gifts.Add(giftData);
        foreach (_MONSTERDATA_ data in m_AllMonsters)
        {
            if (data != null)
            {
                byte diff = 0; // 這個prefab中下一行的數值只有0 所以先定位0
                if (m_DBMapData != null)
                {
                    diff = m_DBMapData.cMapDifficulty;
                }
                // aMonsterData is indexed by the record's cMapDifficulty.
                var monsterData = data.aMonsterData[diff]; // 這邊是怪物在可選擇難度中的選擇
                giftData = null;
                foreach (UInt32 id in monsterData.m_DropItems)
                {
                    giftData = new GiftData();
                    giftData.m_GiftType = GiftData.Type.Item;
                    giftData.m_GiftXID = id;
                    // Items count as duplicates by type and id. Equipment, further down, also
                    // compares rank, so one piece dropping at two ranks is listed twice.
                    if (gifts.Find(r => r.m_GiftType == giftData.m_GiftType && r.m_GiftXID == giftData.m_GiftXID) == null)
                    {
                        gifts.Add(giftData);
                    }
                        
                }

                for (int i = 0; i < monsterData.m_DropEquips.Length; ++i)
                {
                    var equipData = _GAMEDATA_<uint, _EQUIPDATA_>.GetData(monsterData.m_DropEquips[i]);
                    if (equipData == null)
                        continue;
                    giftData = new GiftData();
                    giftData.m_GiftType = GiftData.Type.Equip;
                    giftData.m_GiftXID = equipData.id;
                    // A missing or zero rank entry falls back to the equipment's cInitRank. For
                    // example, if m_EquipRanks is shorter than m_DropEquips, the later drops use
                    // their initial rank.
                    giftData.m_EquipRank = monsterData.m_EquipRanks.ElementAtOrDefault(i) == 0 ? equipData.cInitRank : (byte)monsterData.m_EquipRanks[i];
                    if (!gifts.Any(r => r.m_GiftType == giftData.m_GiftType && r.m_GiftXID == giftData.m_GiftXID && r.m_EquipRank == giftData.m_EquipRank))
                        gifts.Add(giftData);
                }
            }
        }

        // 把資料分配到介面
        for (int i = 0; i < m_MapShowObjs.Count; ++i)
        {
            MapShowObj mapShowObj = this.m_MapShowObjs.ElementAtOrDefault(i);
            if (mapShowObj == null)
                continue;
            // Gifts beyond the slot count are not shown, and slots beyond the gift count are
            // hidden. The shared index relies on CreateItemUnits keeping the slot objects and the
            // transforms aligned.
            if (gifts.Count > i)
            {
                m_MapShowObjTrans[i].SetActive(true);
                switch (gifts[i].m_GiftType)
                {
                    case GiftData.Type.Item:
                        var itemData = _GAMEDATA_<uint, _ITEMDATA_>.GetData(gifts[i].m_GiftXID);
                        // When the item data is missing, the slot is still shown, holding its
                        // reset state.
                        if (itemData == null)
                            break;
                        mapShowObj.SetMapShowObj(null, null, itemData, null, 0);
                        break;

                    case GiftData.Type.Equip:
                        var equData = _GAMEDATA_<uint, _EQUIPDATA_>.GetData(gifts[i].m_GiftXID);
                        if (equData == null)
                            break;
                        mapShowObj.SetMapShowObj(null, null, null, equData, 0);
                        // The gift's rank replaces the rank SetMapShowObj set, along with the rank
                        // sprite. The unit's effect object is destroyed.
                        mapShowObj.m_Rank = gifts[i].m_EquipRank;
                        mapShowObj.m_EquipUnit.m_RankpPic.spriteName = GData.PlayerParams.GetEquipRankSprite(gifts[i].m_EquipRank);
                        if (mapShowObj.m_EquipUnit.m_EffectObj != null)
                        {
                            Destroy(mapShowObj.m_EquipUnit.m_EffectObj);
                        }
                        break;

                    default:
                        break;
                }
                // The frame effect is scaled to the slot transform's x scale.
                mapShowObj.SetRankFrameEffect(m_MapShowObjTrans[i].transform.localScale.x);
            }
            else
            {
                m_MapShowObjTrans[i].SetActive(false);
            }
        }

        // The first slot holds the first-reward item. It gets the first label, and an OK mark when
        // the player's maps include one whose uMapXID equals this map's id.
        MapShowObj obj = m_MapShowObjs.FirstOrDefault();
        if (obj != null)
        {
            obj.m_FirstLabel.SetActive(true);
            var mapStructOK = GData.PlayerParams.m_Maps.Values.FirstOrDefault(r => r.uMapXID == m_MapData.id);
            obj.m_SpriteOK.SetActive(!(mapStructOK == null));
        }
    }

    /// <summary>
    /// Switches to the monster tab. m_BtnBGs[0] highlights this tab and m_BtnBGs[1] the reward tab.
    /// Nothing happens if the tab is already open.
    /// </summary>
    private void ClickMonsterBtn(GameObject go)
    {
        if (this.m_MonsterObj.activeSelf)
            return;

        m_MonsterObj.SetActive(true);
        m_GetItemObj.SetActive(false);
        m_BtnBGs[0].SetActive(true);
        m_BtnBGs[1].SetActive(false);
    }

    private void ClickGetItemBtn(GameObject go)
    {
        if (this.m_GetItemObj.activeSelf)
            return;

        m_MonsterObj.SetActive(false);
        m_GetItemObj.SetActive(true);
        m_BtnBGs[0].SetActive(false);
        m_BtnBGs[1].SetActive(true);
    }

    /// <summary>
    /// Destroys the panel at once, and OnDestroy then clears g_Instance. Start does not wire this
    /// to any button.
    /// </summary>
    public void CloseWnd(GameObject go)
    {
        DestroyImmediate(gameObject);
    }
}
