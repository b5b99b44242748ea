/*
 * Runs a tower-boss activity window: it shows the current boss floor, health and skills, lets the
 * player register a supported hero with a cost, opens a team window to fight the boss, and shows
 * leaderboards with their awards. Create loads the window and calls Initialize, which checks that
 * an activity of type 38 is active, builds the unit slots, wires the buttons and posts
 * C2M_GetTowerData. SetData takes the M2C_GetTowerData reply and hands it to ReSetData, which
 * fills the boss panel, the skill list read by the ShowBossSkill coroutine, and the supported-hero
 * slots. Entering runs Organize, then TeamWnd, then EnterBattle, which sends C2M_CreateBattle. The
 * ranking path goes SendGetRankingData, then ShowRanking, then SetTypeTag, then SetRankingTag, and
 * m_StageXID decides both the ranking scope and the award group.
 */
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TowerWnd : BaseWnd
{
    /// <summary>
    /// Set by Create; each call to Create overwrites it with the newest window.
    /// </summary>
    public static TowerWnd g_Instance;

    public UILabel m_FloorLabel;

    public UILabel m_BossNameLabel;
    public Transform m_BossUnitTransform;
    public UISprite m_BossAttributeSprite;
    public UISprite m_BossHealthSprite;
    public UILabel m_BossHealthLabel;
    public UILabel m_BossSkillNameLabel;
    public UILabel m_BossSkillCommentLabel;

    public Transform m_SupportedHeroUnitTransform;
    public Transform m_SupportedEquipUnitTransform_1;
    public Transform m_SupportedEquipUnitTransform_2;

    public GameObject m_EnterButton;
    public GameObject m_RankingButton;

    public GameObject m_SetSupportedHeroWindow;
    public GameObject m_SetSupportedHeroMask;
    public Transform m_SetSupportedHeroUnitTransform;
    public Transform m_SetSupportedEquipUnitTransform_1;
    public Transform m_SetSupportedEquipUnitTransform_2;
    public UILabel m_ATKLabel;
    public UILabel m_DEFLabel;
    public UILabel m_HPLabel;
    /// <summary>
    /// Initialize fills the labels from GetTowerSupportCost(0..3), and OnSetSupportedHeroConfirm
    /// parses the chosen label back as the cost it sends, so the label text is the cost value.
    /// </summary>
    public GameObject[] m_CostButtons = new GameObject[4];
    public GameObject m_SetSupportedHeroConfirmButton;

    public GameObject m_Leaderboard;
    public UILabel m_TitleLabel;
    public GameObject m_LeftButton;
    public GameObject m_RightButton;
    public Transform m_RankingHeroUnitTransform;
    public UILabel m_NameLabel;
    public UILabel m_RankingLabel;
    public UILabel m_ValueLabel;
    public UIGrid m_TowerRankingUnitsGrid;
    public UIScrollView TypeTagScrollView;
    /// <summary>
    /// Bracket tabs; SetRankingTag maps positions 0, 1 and 2 to ranks 1-10, 11-50 and 51-100.
    /// </summary>
    public GameObject[] m_RankingTags = new GameObject[3];
    /// <summary>
    /// SetTypeTag adds 2 to a tag's position to get the award and ranking type, so the first tag is
    /// type 2 and the seventh is type 8.
    /// </summary>
    public GameObject[] m_TypeTags = new GameObject[7];
    public UISprite m_TypeTagSelectFrame;
    public UIGrid m_TowerAwardUnitsGrid;

    /// <summary>
    /// Initialize replaces this with the result of Find, which is null when no activity of type 38
    /// exists.
    /// </summary>
    private DB_ACTIVITY_DATA m_dbActivityData = new DB_ACTIVITY_DATA();
    /// <summary>
    /// Replaced by the reply's boss data in SetData; SetData closes the window when it is null.
    /// </summary>
    private DB_TOWER_BOSS_DATA m_dbTowerBossData = new DB_TOWER_BOSS_DATA();
    /// <summary>
    /// One record per map; the code finds the player's registration for the current boss by
    /// unMapXID.
    /// </summary>
    private List<DB_TOWER_PLAYER_DATA> m_dbTowerPlayerDataList = new List<DB_TOWER_PLAYER_DATA>();

    private Action m_BackAction;
    /// <summary>
    /// These three units show the registered supported hero; clicking the hero opens the setting
    /// window prefilled with that hero.
    /// </summary>
    private HeroUnit m_SupportedHeroUnit;
    private EquipUnit m_SupportedHeroEquipUnit_1;
    private EquipUnit m_SupportedHeroEquipUnit_2;
    /// <summary>
    /// These three units show the pending choice inside the setting window; nothing is sent until
    /// confirm.
    /// </summary>
    private HeroUnit m_SetSupportedHeroUnit;
    private EquipUnit m_SetSupportedHeroEquipUnit_1;
    private EquipUnit m_SetSupportedHeroEquipUnit_2;

    /// <summary>
    /// ReSetData assigns a new list rather than editing this one, so a ShowBossSkill pass already
    /// underway keeps enumerating the old list until that pass ends.
    /// </summary>
    private List<_SKILLDATA_> m_SkillDataList = new List<_SKILLDATA_>();

    private HeroUnit m_RankingHeroUnit;
    /// <summary>
    /// Map id sent with the ranking request; ReSetData and the left arrow set it to the boss map,
    /// and the right arrow sets it to 0, which makes SetTypeTag take the award group from the
    /// activity's param1.
    /// </summary>
    private uint m_StageXID;
    private List<DB_TOWER_PLAYER_DATA> m_dbRankingTowerPlayerDataList = new List<DB_TOWER_PLAYER_DATA>();
    /// <summary>
    /// Maps each rank to the players holding it; rebuilt each time a type tag is chosen.
    /// </summary>
    private Dictionary<int, List<DB_TOWER_PLAYER_DATA>> m_RankDictionary = new Dictionary<int, List<DB_TOWER_PLAYER_DATA>>();

    /// <summary>
    /// Starts at 0, so the first cost button is used until another one is clicked.
    /// </summary>
    private byte m_CostIndex;
    /// <summary>
    /// Already holds the +2 offset, so it is passed straight to GetTypeValue, GetTypeName and the
    /// award type.
    /// </summary>
    private byte m_TypeTagIndex;

    
    private SelectHero m_SelectHero;

    
    
    /// <summary>
    /// Loads and parents the window, registers OnBackButtonClick as the back handler, adjusts the
    /// main screen, and then initializes; the back action is stored before Initialize because
    /// Initialize may close the window at once.
    /// </summary>
    public static TowerWnd Create(Action backAction)
    {
        g_Instance = GData.dataLoadManager.LoadUI<TowerWnd>("THSGUIEx/TownMain/TowerWnd");
        g_Instance.transform.SetParent(GData.m_MainPanel.transform);
        g_Instance.m_BackAction = backAction;
        g_Instance.m_MainScreenControll = MainScreenControll.g_Instance;
        g_Instance.m_MainScreenControll.m_BackEvent.Push(g_Instance.OnBackButtonClick);
        if (MainScreenControll.g_Instance != null)
        {
            // While this window is open, entries 1, 2 and 3 of the main screen's m_DisAbleObj are
            // hidden and entries 6 and 7 are shown.
            MainScreenControll.g_Instance.m_DisAbleObj[3].SetActive(false);
            MainScreenControll.g_Instance.m_DisAbleObj[1].SetActive(false);
            MainScreenControll.g_Instance.m_DisAbleObj[2].SetActive(false);
            MainScreenControll.g_Instance.m_DisAbleObj[6].SetActive(true);
            MainScreenControll.g_Instance.m_DisAbleObj[7].SetActive(true);
        }
        g_Instance.Initialize();
        return g_Instance;
    }

    private void Initialize()
    {
        // Find returns null when no activity has type 38; either that or an inactive activity at
        // the current server time closes the window.
        m_dbActivityData = GData.PlayerParams.m_Activities.Find((DB_ACTIVITY_DATA data) => { return data.type == 38; });
        if (m_dbActivityData == null || !m_dbActivityData.IsActive(GData.ServerTime))
        {
            OnBackButtonClick(null);
            return;
        }
        
        // Starts before the skill list is filled; with an empty list the coroutine only waits one
        // frame per loop until ReSetData supplies skills.
        StartCoroutine(ShowBossSkill());

        m_SupportedHeroUnit = HeroUnit.Create(m_SupportedHeroUnitTransform);
        m_SupportedHeroUnit.transform.localPosition = Vector3.zero;
        // Gives the summary slot non-null data, so a click before the reply arrives still passes
        // an object to SetSupportedHero.
        m_SupportedHeroUnit.m_DBHeroData = new DB_HERO_DATA();
        m_SupportedHeroUnit.m_ClickFunc = ((HeroUnit x) => { SetSupportedHero(x.m_DBHeroData); });
        m_SupportedHeroEquipUnit_1 = EquipUnit.Create(m_SupportedEquipUnitTransform_1);
        m_SupportedHeroEquipUnit_1.transform.localPosition = Vector3.zero;
        m_SupportedHeroEquipUnit_1.ShowHolder(false);
        m_SupportedHeroEquipUnit_2 = EquipUnit.Create(m_SupportedEquipUnitTransform_2);
        m_SupportedHeroEquipUnit_2.transform.localPosition = Vector3.zero;
        m_SupportedHeroEquipUnit_2.ShowHolder(false);

        m_SetSupportedHeroUnit = HeroUnit.Create(m_SetSupportedHeroUnitTransform);
        m_SetSupportedHeroUnit.transform.localPosition = Vector3.zero;
        // Clicking the hero slot in the setting window opens the hero picker rather than the
        // setting window itself.
        m_SetSupportedHeroUnit.m_ClickFunc = ((HeroUnit x) => { SelectSupportedHero(); });
        m_SetSupportedHeroEquipUnit_1 = EquipUnit.Create(m_SetSupportedEquipUnitTransform_1);
        m_SetSupportedHeroEquipUnit_1.transform.localPosition = Vector3.zero;
        m_SetSupportedHeroEquipUnit_1.ShowHolder(false);
        m_SetSupportedHeroEquipUnit_2 = EquipUnit.Create(m_SetSupportedEquipUnitTransform_2);
        m_SetSupportedHeroEquipUnit_2.transform.localPosition = Vector3.zero;
        m_SetSupportedHeroEquipUnit_2.ShowHolder(false);

        m_RankingHeroUnit = HeroUnit.Create(m_RankingHeroUnitTransform);
        m_RankingHeroUnit.transform.localPosition = Vector3.zero;

        for (byte i = 0; i < 4; i++)
        {
            m_CostButtons[i].GetComponentInChildren<UILabel>().text = _GAMEVAL_.GetTowerSupportCost(i).ToString();
        }

        UIEventListener.Get(m_EnterButton).onClick = ((GameObject x) => { Organize(); });
        UIEventListener.Get(m_RankingButton).onClick = ((GameObject x) => { SendGetRankingData(); });

        // Clicking the mask closes the setting window without sending anything.
        UIEventListener.Get(m_SetSupportedHeroMask).onClick = ((GameObject x) => { m_SetSupportedHeroWindow.SetActive(false); });
        foreach (GameObject button in m_CostButtons)
        {
            UIEventListener.Get(button).onClick = SetCostIndex;
        }
        UIEventListener.Get(m_SetSupportedHeroConfirmButton).onClick = ((GameObject x) => { OnSetSupportedHeroConfirm(); });

        // Both arrows share one handler, which checks which button was pressed.
        UIEventListener.Get(m_LeftButton).onClick = SwitchRankingTitle;
        UIEventListener.Get(m_RightButton).onClick = SwitchRankingTitle;
        foreach (GameObject tag in m_RankingTags)
        {
            UIEventListener.Get(tag).onClick = SetRankingTag;
        }
        foreach (GameObject tag in m_TypeTags)
        {
            UIEventListener.Get(tag).onClick = SetTypeTag;
        }

        // Reply data is expected through SetData, which drives the rest of the window's content.
        m_MainScreenControll.PostPacket(new C2M_GetTowerData(), true);
    }

    public void SetData(M2C_GetTowerData protocol)
    {
        m_dbTowerBossData = protocol.dbTowerBossData;
        if (m_dbTowerBossData == null)
        {
            OnBackButtonClick(null);
            return;
        }
        ReSetData(protocol.dbTowerPlayerDatas);
    }

    /// <summary>
    /// Rebuilds the boss panel from game data for the boss's map, then the skill list and the
    /// supported-hero slots, using the given player records.
    /// </summary>
    public void ReSetData(DB_TOWER_PLAYER_DATA[] dbTowerPlayerDatas)
    {
        // Resets the ranking scope to the current boss's map every time the data is refreshed.
        m_StageXID = m_dbTowerBossData.unMapXID;

        _MAPDATA_ stageData = _GAMEDATA_<uint, _MAPDATA_>.GetData(m_dbTowerBossData.unMapXID);
        if (stageData != null)
        {
            m_FloorLabel.text = stageData.pName;

            _MONSTERDATA_ bossData = _GAMEDATA_<uint, _MONSTERDATA_>.GetData(stageData.uBoss);
            if (bossData != null)
            {
                // The effect is loaded from a path built from the boss's pSprite and is parented
                // to this window at a fixed local offset.
                GameObject summoningEffectObject = UnityEngine.Object.Instantiate(GData.dataLoadManager.LoadObject("Data/MERC/ani/" + bossData.pSprite + "/ani")) as GameObject;
                summoningEffectObject.transform.SetParent(transform);
                summoningEffectObject.transform.localPosition = new Vector3(-120, -300, -50);
                
                m_BossNameLabel.text = bossData.pName;
                
                // Clears the old boss unit first, so repeated refreshes leave a single boss unit
                // in the slot.
                NGUITools.DestroyChildren(m_BossUnitTransform);
                HeroUnit bossUnit = HeroUnit.Create(m_BossUnitTransform);
                bossUnit.transform.localPosition = Vector3.zero;
                bossUnit.m_ProfessionIcon.transform.localPosition = new Vector3(150, 25, -40);
                bossUnit.SetData(bossData);
                // Attribute types 0 to 5 each pick a sprite; any other value leaves the previous
                // spriteName unchanged.
                switch (bossData.cAttributesType)
                {
                    case 0:
                        m_BossAttributeSprite.spriteName = "hero (19)";
                        break;
                    case 1:
                        m_BossAttributeSprite.spriteName = "hero (18)";
                        break;
                    case 2:
                        m_BossAttributeSprite.spriteName = "hero (17)";
                        break;
                    case 3:
                        m_BossAttributeSprite.spriteName = "hero (20)";
                        break;
                    case 4:
                        m_BossAttributeSprite.spriteName = "hero (15)";
                        break;
                    case 5:
                        m_BossAttributeSprite.spriteName = "hero (16)";
                        break;
                }
                // The float cast avoids integer division: with nHealth 3000 and iHP[0] 12000 the
                // bar fills to 0.25 and the label reads "3000/12000".
                m_BossHealthSprite.fillAmount = (float)m_dbTowerBossData.nHealth / bossData.iHP[0];
                m_BossHealthLabel.text = m_dbTowerBossData.nHealth + "/" + bossData.iHP[0];
                m_SkillDataList = new List<_SKILLDATA_>();
                // Each aAIs entry may hold several ids separated by ';', and pieces that do not
                // parse as uint are skipped; for example "101;102" gives two AI lookups. Skills
                // from every AI are appended in order, and duplicates are kept.
                foreach (string _AIID in bossData.aAIs)
                {
                    string[] AIIDSplit = _AIID.Split(new[] { ';' });
                    foreach (string _AIData in AIIDSplit)
                    {
                        uint AIID;
                        if (uint.TryParse(_AIData, out AIID))
                        {
                            _AIDATA_ aiData = _GAMEDATA_<uint, _AIDATA_>.GetData(AIID);
                            if (aiData != null)
                            {
                                foreach (uint skillID in aiData.uActSkills)
                                {
                                    _SKILLDATA_ skillData = _GAMEDATA_<uint, _SKILLDATA_>.GetData(skillID);
                                    if (skillData != null)
                                    {
                                        m_SkillDataList.Add(skillData);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        m_dbTowerPlayerDataList = dbTowerPlayerDatas.ToList();
        // Without a registration for this boss map, the setting window opens empty and the method
        // returns, leaving the summary slots as they were.
        if (!m_dbTowerPlayerDataList.Any((DB_TOWER_PLAYER_DATA data) => data.unMapXID == m_dbTowerBossData.unMapXID))
        {
            SetSupportedHero(null);
            return;
        }
        DB_HERO_DATA supportedData;
        // Looks up the registered hero by unique id among the player's own heroes; TryGetValue
        // leaves supportedData null when the hero is not owned.
        GData.PlayerParams.m_Heros.TryGetValue(m_dbTowerPlayerDataList.Find((DB_TOWER_PLAYER_DATA data) => data.unMapXID == m_dbTowerBossData.unMapXID).dbSupportedHeroData.lUniqueID, out supportedData);
        if (supportedData != null)
        {
            m_SupportedHeroUnit.SetData(supportedData);
            DB_EQUIP_DATA dbEquipData;
            // Equip ids 0 and 1 fill the two slots; an id not found in the player's equipment
            // clears that slot.
            GData.PlayerParams.m_Equips.TryGetValue(supportedData.lEquipUIDs[0], out dbEquipData);
            if (dbEquipData != null)
            {
                m_SupportedHeroEquipUnit_1.SetData(dbEquipData);
            }
            else
            {
                m_SupportedHeroEquipUnit_1.ResetData();
            }
            DB_EQUIP_DATA dbEquipData2;
            GData.PlayerParams.m_Equips.TryGetValue(supportedData.lEquipUIDs[1], out dbEquipData2);
            if (dbEquipData2 != null)
            {
                m_SupportedHeroEquipUnit_2.SetData(dbEquipData2);
            }
            else
            {
                m_SupportedHeroEquipUnit_2.ResetData();
            }
        }
        else
        {
            // The registered hero is not in the player's hero list, so the setting window opens
            // empty and the summary equip slots are cleared.
            SetSupportedHero(null);
            m_SupportedHeroEquipUnit_1.ResetData();
            m_SupportedHeroEquipUnit_2.ResetData();
        }
    }

    /// <summary>
    /// Returns silently when there is no boss data, when the boss's dtWake time is still in the
    /// future, or when the player has no registration for the boss map.
    /// </summary>
    private void Organize()
    {
        if (m_dbTowerBossData == null)
        {
            return;
        }
        if (m_dbTowerBossData.dtWake > GData.ServerTime)
        {
            return;
        }
        if (!m_dbTowerPlayerDataList.Any((DB_TOWER_PLAYER_DATA data) => data.unMapXID == m_dbTowerBossData.unMapXID))
        {
            return;
        }

        // If the player has no map record for the boss map, a record is built with difficulty 0
        // and bFakeData set, so TeamWnd still receives a map.
        DB_MAP_DATA dbMapData = GData.PlayerParams.m_Maps.Values.ToList().Find((DB_MAP_DATA data) => data.uMapXID == m_dbTowerBossData.unMapXID);
        if (dbMapData == null)
        {
            dbMapData = new DB_MAP_DATA();
            dbMapData.uMapXID = m_dbTowerBossData.unMapXID;
            dbMapData.cMapDifficulty = 0;
            dbMapData.bFakeData = true;
        }

        // The action is handed to HeroRefreshController.Set; the team window it opens calls
        // EnterBattle back, and a back handler is pushed to destroy that team window.
        Action action = () =>
        {
            TeamWnd teamWnd = TeamWnd.Create(TeamWnd.OpenType.TowerBoss, TeamWnd.ActionMode.TowerBoss, dbMapData, EnterBattle);
            m_MainScreenControll.m_BackEvent.Push((GameObject x) => { Destroy(teamWnd.gameObject); });
        };
        HeroRefreshController.Set(action);
    }

    /// <summary>
    /// Checks the chosen heroes and sends C2M_CreateBattle, optionally after the map's pre-battle
    /// dialog; unknown map ids do nothing.
    /// </summary>
    public void EnterBattle(DB_MAP_DATA dbMapData, List<long> lHeroUIDList, int nParty, string stSupportInviteID, C2M_CreateBattle.BattleType eBattleType)
    {
        _MAPDATA_ mapData = _GAMEDATA_<uint, _MAPDATA_>.GetData(dbMapData.uMapXID);
        if (mapData != null)
        {
            // An empty selection is filled in place with the unique ids of the party nParty's
            // heroes, so the caller's list is modified.
            if (!lHeroUIDList.Any())
            {
                lHeroUIDList.AddRange(GData.PlayerParams.GetHerosByParty(nParty).Values.Select(data => data.lUniqueID));
            }
            foreach (long lUniqueID in lHeroUIDList)
            {
                DB_HERO_DATA db_HeroData = new DB_HERO_DATA();
                // Ids not in the player's hero list are skipped; any hero currently exploring
                // aborts with popup 3006 and message 7028, and no battle is sent.
                if (!GData.PlayerParams.m_Heros.TryGetValue(lUniqueID, out db_HeroData))
                {
                    continue;
                }
                if (GData.PlayerParams.IsExploreHero(db_HeroData.lUniqueID))
                {
                    PopupWnd.Create(3006, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message, null, null, null).SetMessageData(7028);
                    return;
                }
            }
            // The battle type, map, party, hero ids and support invite id are packed, along with
            // the "FriendLocation" preference (default 5), and the team window is destroyed after
            // sending.
            Action action = () =>
            {
                C2M_CreateBattle protocol = new C2M_CreateBattle();
                protocol.cBattleType = (byte)eBattleType;
                protocol.uMapID = mapData.id;
                protocol.cParty = nParty;
                protocol.aHeroUIDs = lHeroUIDList.ToArray();
                protocol.sSupportInviteID = stSupportInviteID;
                protocol.nFriendLocation = PlayerPrefs.GetInt("FriendLocation", 5);
                MainScreenControll.g_Instance.SendCreateBattle(protocol);
                Destroy(TeamWnd.g_Instance.gameObject);
            };
            // The battle is sent at once unless the map has a pre-battle talk id with no matching
            // entry in the player's dialog list; in that case DialogWnd is shown with the send
            // action as its continuation.
            if (mapData.uPreBattleTalk != 0)
            {
                DB_DIALOG_DATA dialogData = GData.PlayerParams.m_DBDialogDataList.Find(x => x.unXmlID == mapData.uPreBattleTalk);
                if (dialogData != null)
                {
                    action();
                }
                else
                {
                    DialogWnd.Create(mapData.uPreBattleTalk, action, true);
                }
            }
            else
            {
                action();
            }
        }
    }

    /// <summary>
    /// Opens the setting window and shows the given hero with its equipment and stats, or clears
    /// the slots for null; any open hero picker is then hidden.
    /// </summary>
    private void SetSupportedHero(DB_HERO_DATA dbHeroData)
    {
        m_SetSupportedHeroWindow.SetActive(true);

        if (dbHeroData != null && dbHeroData.HeroData != null)
        {
            m_SetSupportedHeroUnit.SetData(dbHeroData);

            DB_EQUIP_DATA dbEquipData;
            GData.PlayerParams.m_Equips.TryGetValue(dbHeroData.lEquipUIDs[0], out dbEquipData);
            if (dbEquipData != null)
            {
                m_SetSupportedHeroEquipUnit_1.SetData(dbEquipData);
            }
            else
            {
                m_SetSupportedHeroEquipUnit_1.ResetData();
            }
            DB_EQUIP_DATA dbEquipData2;
            GData.PlayerParams.m_Equips.TryGetValue(dbHeroData.lEquipUIDs[1], out dbEquipData2);
            if (dbEquipData2 != null)
            {
                m_SetSupportedHeroEquipUnit_2.SetData(dbEquipData2);
            }
            else
            {
                m_SetSupportedHeroEquipUnit_2.ResetData();
            }

            // The stat labels are only written in this branch, so the empty branch leaves the
            // previous numbers showing.
            m_ATKLabel.text = dbHeroData.nAttack.ToString();
            m_DEFLabel.text = dbHeroData.nDefense.ToString();
            m_HPLabel.text = dbHeroData.nHP.ToString();
        }
        else
        {
            m_SetSupportedHeroUnit.ResetData();
            // The empty branch still gives the slot a non-null data object, which
            // OnSetSupportedHeroConfirm reads.
            m_SetSupportedHeroUnit.m_DBHeroData = new DB_HERO_DATA();
            m_SetSupportedHeroEquipUnit_1.ResetData();
            m_SetSupportedHeroEquipUnit_2.ResetData();
        }

        // Hiding the picker after a pick returns the player to the setting window.
        if (m_SelectHero != null)
        {
            m_SelectHero.SetActive(false);
        }
    }

    /// <summary>
    /// Through HeroRefreshController.Set, any previous picker is destroyed and a new one is created
    /// at z -400, sorted by the "HeroOrder" preference. Picking a hero calls SetSupportedHero, and
    /// a back handler destroys the picker.
    /// </summary>
    private void SelectSupportedHero()
    {
        Action action = () =>
        {
            if (m_SelectHero != null)
            {
                Destroy(m_SelectHero.gameObject);
            }
            m_SelectHero = SelectHero.Create(SelectHero.CreateType.MyDataDetail, transform, new Vector3(0, 0, -400), 1, (OrderObject.HeroOrderType)PlayerPrefs.GetInt("HeroOrder"));
            m_SelectHero.m_LastWnd = gameObject;
            m_SelectHero.OnClickItem += ((SelectHero x, HeroUnit y) => { SetSupportedHero(y.m_DBHeroData); });
            m_MainScreenControll.m_BackEvent.Push((GameObject x) => { Destroy(m_SelectHero.gameObject); });
        };
        HeroRefreshController.Set(action);
    }

    /// <summary>
    /// Stores the clicked button's position as the cost index, then resets every button to sprite
    /// "0027" and highlights the clicked one with "0026".
    /// </summary>
    private void SetCostIndex(GameObject button)
    {
        m_CostIndex = (byte)m_CostButtons.ToList().IndexOf(button);
        foreach (GameObject costButton in m_CostButtons)
        {
            costButton.GetComponent<UISprite>().spriteName = "0027";
        }
        button.GetComponent<UISprite>().spriteName = "0026";
    }

    /// <summary>
    /// Sends C2M_SetTowerPlayer only when the pending hero is one the player owns and the selected
    /// cost label parses as an int; the window closes whether or not a packet was sent.
    /// </summary>
    private void OnSetSupportedHeroConfirm()
    {
        int nCostValue;
        if (m_SetSupportedHeroUnit != null && m_SetSupportedHeroUnit.m_DBHeroData != null && GData.PlayerParams.m_Heros.ContainsKey(m_SetSupportedHeroUnit.m_DBHeroData.lUniqueID) && int.TryParse(m_CostButtons[m_CostIndex].GetComponentInChildren<UILabel>().text, out nCostValue))
        {
            C2M_SetTowerPlayer protocol = new C2M_SetTowerPlayer();
            protocol.lSupportedHeroUID = m_SetSupportedHeroUnit.m_DBHeroData.lUniqueID;
            protocol.nSupportCost = nCostValue;
            m_MainScreenControll.PostPacket(protocol, true);
        }
        m_SetSupportedHeroWindow.SetActive(false);
    }

    /// <summary>
    /// Asks for rankings of the current scope (the boss map, or 0); the resulting list is shown
    /// through ShowRanking.
    /// </summary>
    private void SendGetRankingData()
    {
        C2M_GetTowerRankingData protocol = new C2M_GetTowerRankingData();
        protocol.unMapXID = m_StageXID;
        MainScreenControll.g_Instance.PostPacket(protocol, true);
    }

    /// <summary>
    /// Stores the list, shows the leaderboard, registers a back handler that hides it, and selects
    /// the first type tag.
    /// </summary>
    public void ShowRanking(List<DB_TOWER_PLAYER_DATA> dbTowerPlayerDataList)
    {
        m_dbRankingTowerPlayerDataList = dbTowerPlayerDataList;
        m_Leaderboard.SetActive(true);
        m_MainScreenControll.m_BackEvent.Push((GameObject x) => { m_Leaderboard.SetActive(false); });
        SetTypeTag(m_TypeTags.FirstOrDefault());
    }

    private void SetTypeTag(GameObject tag)
    {
        // For example, the third tag (position 2) gives type 4.
        m_TypeTagIndex = (byte)(m_TypeTags.ToList().IndexOf(tag) + 2);
        m_TypeTagSelectFrame.transform.localPosition = tag.transform.localPosition;
        // If the player has no entry in the ranking list the method stops here, so the rank list
        // and award grid keep their previous content.
        DB_TOWER_PLAYER_DATA playerData = m_dbRankingTowerPlayerDataList.Find(data => data.lAccountID == GData.PlayerParams.m_lLoginID);
        if (playerData == null)
        {
            return;
        }

        m_NameLabel.text = playerData.dbSamplePlayerData.pName;
        _HERODATA_ picHeroData = _GAMEDATA_<uint, _HERODATA_>.GetData(GData.PlayerParams.m_ChatPicXid);
        if (picHeroData != null)
        {
            m_RankingHeroUnit.SetData(picHeroData, true);
        }
        m_RankDictionary = _TOWER_BOSS_AWARD_DATA.GetRankDictionary((_TOWER_BOSS_AWARD_DATA.Type)m_TypeTagIndex, m_dbRankingTowerPlayerDataList);
        int nValue = playerData.GetTypeValue(m_TypeTagIndex);
        // Finds the rank that contains the player; the rank number is shown only when the player's
        // value is above 0, otherwise "---".
        foreach (var keyValue in m_RankDictionary)
        {
            if (keyValue.Value.Any(data => data.lAccountID == GData.PlayerParams.m_lLoginID))
            {
                m_RankingLabel.text = _STRINGDATA_.GetString(4311) + "：" + (nValue > 0 ? keyValue.Key.ToString() : "---");
                break;
            }
        }
        m_ValueLabel.text = playerData.GetTypeName(m_TypeTagIndex) + "：" + nValue;
        // Each type change resets the list to the first bracket, ranks 1-10.
        SetRankingTag(m_RankingTags.FirstOrDefault());

        // With scope 0 the award group comes from the activity's param1; otherwise it is the
        // stage's uSpecialAwardID. A group of 0 leaves the award grid untouched.
        uint unGroupID = 0;
        if (m_StageXID == 0)
        {
            unGroupID = (uint)m_dbActivityData.param1;
        }
        else
        {
            _MAPDATA_ stageData = _GAMEDATA_<uint, _MAPDATA_>.GetData(m_StageXID);
            if (stageData != null)
            {
                unGroupID = stageData.uSpecialAwardID;
            }
        }
        if (unGroupID != 0)
        {
            NGUITools.DestroyChildren(m_TowerAwardUnitsGrid.transform);
            // Lists only the award rows that match both the group and the chosen type.
            foreach (var data in _GAMEDATA_<uint, _TOWER_BOSS_AWARD_DATA>.GetDataList().Where(data => data.unGroupID == unGroupID && data.eType == (_TOWER_BOSS_AWARD_DATA.Type)m_TypeTagIndex))
            {
                TowerAwardUnit towerAwardUnit = TowerAwardUnit.Create(m_TowerAwardUnitsGrid.transform);
                towerAwardUnit.SetData(data);
            }
            m_TowerAwardUnitsGrid.Reposition();
        }
    }

    private void SetRankingTag(GameObject tag)
    {
        // The tag's position selects the bracket, and the tag sprites are highlighted the same way
        // as the cost buttons.
        byte tagIndex = (byte)m_RankingTags.ToList().IndexOf(tag);

        foreach (GameObject rankTag in m_RankingTags)
        {
            rankTag.GetComponent<UISprite>().spriteName = "0027";
        }
        tag.GetComponent<UISprite>().spriteName = "0026";
        int nMinValue = 0;
        int nMaxValue = 0;
        switch (tagIndex)
        {
            case 0:
                nMinValue = 1;
                nMaxValue = 10;
                break;
            case 1:
                nMinValue = 11;
                nMaxValue = 50;
                break;
            case 2:
                nMinValue = 51;
                nMaxValue = 100;
                break;
        }
        NGUITools.DestroyChildren(m_TowerRankingUnitsGrid.transform);
        // Walks the bracket's ranks in order and stops at the first missing rank; within a rank,
        // it stops at the first player whose value is 0 or less. For example, in bracket 11-50
        // with ranks only up to 30, rows for ranks 11 through 30 are listed.
        for (int i = nMinValue; i <= nMaxValue; i++)
        {
            if (m_RankDictionary.ContainsKey(i))
            {
                foreach (DB_TOWER_PLAYER_DATA data in m_RankDictionary[i])
                {
                    if (data.GetTypeValue(m_TypeTagIndex) <= 0)
                    {
                        break;
                    }
                    TowerRankingUnit towerRankingUnit = TowerRankingUnit.Create(m_TowerRankingUnitsGrid.transform);
                    towerRankingUnit.SetData(i, data, m_TypeTagIndex);
                    towerRankingUnit.SetActive(true);
                }
            }
            else
            {
                break;
            }
        }
        m_TowerRankingUnitsGrid.Reposition();
    }

    /// <summary>
    /// The left arrow switches to the boss-map scope, sets title 4309 and hides the last type tag;
    /// the right arrow switches to scope 0, sets title 4310 and shows it. Both then request the
    /// rankings again.
    /// </summary>
    private void SwitchRankingTitle(GameObject button)
    {
        if (button == m_LeftButton)
        {
            m_LeftButton.SetActive(false);
            m_RightButton.SetActive(true);
            m_TitleLabel.text = _STRINGDATA_.GetString(4309);
            m_TypeTags.Last().SetActive(false);
            m_StageXID = m_dbTowerBossData.unMapXID;
        }
        else if (button == m_RightButton)
        {
            m_LeftButton.SetActive(true);
            m_RightButton.SetActive(false);
            m_TitleLabel.text = _STRINGDATA_.GetString(4310);
            m_TypeTags.Last().SetActive(true);
            m_StageXID = 0;
        }
        SendGetRankingData();
    }

    /// <summary>
    /// Shows each boss skill for 4 seconds in turn and repeats forever; the end-of-frame wait keeps
    /// the loop yielding even when the list is empty.
    /// </summary>
    private System.Collections.IEnumerator ShowBossSkill()
    {
        while (true)
        {
            foreach (_SKILLDATA_ _skillData in m_SkillDataList)
            {
                m_BossSkillNameLabel.text = _skillData.pName;
                m_BossSkillCommentLabel.text = _skillData.pDetail;
                yield return new WaitForSeconds(4.0f);
            }
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Acts only when a back action was given: it runs that action and then destroys this window.
    /// The argument is not used.
    /// </summary>
    public void OnBackButtonClick(GameObject go)
    {
        if (m_BackAction != null)
        {
            m_BackAction();
            Destroy(gameObject);
        }
    }
}
