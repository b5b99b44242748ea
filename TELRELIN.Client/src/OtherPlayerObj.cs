/*
 * Shows one rival's mineral war entry (name, mineral count and one hero view per non-empty slot)
 * and turns a click on it into a battle request. SetData fills the view and wires two click
 * handlers, and both return early once the entry is marked as won. A click on the object resolves
 * a map from the rival's city type and opens a team window through OpenTeamWnd. The team window's
 * confirm callback, StageDetailApBtnDelegate, checks the chosen heroes, sends a create-battle
 * command aimed at the rival's account and then removes the team, town and mineral war windows.
 * OnBackBtn leaves the team window without a battle.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using Spine;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;

public class OtherPlayerObj : MonoBehaviour  {
    /// <summary>
    /// Rival data from the last SetData call that passed its checks; the click handlers and the
    /// battle command read it, so they rely on SetData having run first.
    /// </summary>
    DB_MINERAL_WAR_DATA m_DBMineralWar = null;
    public  DB_MINERAL_WAR_DATA DBMineralWar { get { return m_DBMineralWar; } }

    public UILabel m_PlayerName;
    public UILabel m_MineralLabel;

    public Transform[] m_UnitTrans;
    /// <summary>
    /// Hero views created on demand and reused across SetData calls; entry n sits under
    /// m_UnitTrans[n].
    /// </summary>
    List<HeroUnit> m_HeroUnits = new List<HeroUnit>();

    public GameObject m_InfoBtn;

    public GameObject m_Mask;
    bool m_isWin = false;

    static public OtherPlayerObj Create(Transform tParent)
    {
        // The object is loaded hidden and SetData never activates it, so the caller has to show
        // it.
        OtherPlayerObj obj = GData.dataLoadManager.LoadUI<OtherPlayerObj>("CalraRio/MineralWarWnd/OtherPlayerObj", true);
        GameMainObject.InitTransform(tParent, obj.transform);
        obj.gameObject.SetActive(false);
        return obj;
    }

    public void SetData(DB_MINERAL_WAR_DATA data, int nWin)
    {
        // Returns with nothing changed, so an object reused for a rival with no party keeps its
        // previous text, mask and handlers.
        if (data==null || data.mineralWarPartyHeroList.Length==0)
            return;

        m_DBMineralWar = data;
        m_PlayerName.text = data.stPlayerName;
        // Only a value of exactly 1 counts as won; the mask then covers the entry and both click
        // handlers return without acting.
        m_isWin = nWin == 1? true: false;
        m_Mask.SetActive(m_isWin);
        m_MineralLabel.text = string.Format(_STRINGDATA_.GetString(10552), data.nMineral);

        int nAppearCount = 0;

        // Everything is hidden first so that units left over from a larger earlier party do not
        // stay visible.
        foreach (HeroUnit unit in m_HeroUnits)
            unit.gameObject.SetActive(false);

        //英雄信息
        for (int i = 0; i < m_UnitTrans.Length; i++)
        {
            WineralWarHeroInfo data1 = data.mineralWarPartyHeroList.ElementAtOrDefault(i);

            // Empty slots are skipped and the shown units are packed to the front: for entries A,
            // an id-0 entry, B, unit 0 shows A, unit 1 shows B and nAppearCount ends at 2.
            if (data1 == null || data1.mineralWarHero.lUniqueID == 0)
                continue;

            HeroUnit unit = m_HeroUnits.ElementAtOrDefault(nAppearCount);
            if (unit == null)
            {
                unit = HeroUnit.Create(m_UnitTrans[nAppearCount]);
                m_HeroUnits.Add(unit);
            }
            unit.gameObject.SetActive(true);
            unit.SetData(data1.mineralWarHero, false);
            unit.SetRankFrameEffect(0.7f);
            unit.GetComponent<BoxCollider>().enabled = false;
            unit.m_Leader.gameObject.SetActive(false);

            nAppearCount++;
        }

        UIEventListener.Get(m_InfoBtn).onClick = OpenRivalInfoWnd;
        UIEventListener.Get(gameObject).onClick = OnClickMineralWarTeamWnd;
    }

    //查看敌人详情
    void OpenRivalInfoWnd(GameObject obj)
    {
        if (m_isWin)
            return;

        if (MineralWarWnd.g_Instance == null)
            return;

        MineralWarWnd.g_Instance.OpenRivalInfoWnd(m_DBMineralWar);
    }

    //开启组队界面
    void OnClickMineralWarTeamWnd(GameObject obj)
    {
        if (m_isWin)
            return;

        // The area entry is only used as a gate: if no area of this type is configured, the click
        // does nothing.
        _MAPAREADATA_ areaData = _GAMEDATA_<uint, _MAPAREADATA_>.GetDataList().FirstOrDefault(x => x.type == _MAPAREADATA_.Type.MineralWarPlunder);
        if (areaData == null)
            return;

        _MAPDATA_ data = null;
        // A city type outside the three cases leaves data null, which ends the click below.
        switch ((DB_MINERAL_WAR_DATA.CityType)m_DBMineralWar.bCityType)
        {
            case DB_MINERAL_WAR_DATA.CityType.Wodu: data = _GAMEDATA_<uint, _MAPDATA_>.GetData(400011); break;
            case DB_MINERAL_WAR_DATA.CityType.Hengcheng: data = _GAMEDATA_<uint, _MAPDATA_>.GetData(400012); break;
            case DB_MINERAL_WAR_DATA.CityType.Huadu: data = _GAMEDATA_<uint, _MAPDATA_>.GetData(400013); break;
        }

        if (data == null)
            return;

        DB_MAP_DATA dbMapData = new DB_MAP_DATA();
        dbMapData.uMapXID = data.id;
        dbMapData.cMapDifficulty = 0;
        // Only the map id, a difficulty of 0 and the fake flag are set here before the record goes
        // to the team window and later into the battle command.
        dbMapData.bFakeData = true;

        PopupWnd.Function fun = delegate()
        {
            //跳转到组队界面
            OpenTeamWnd(dbMapData);
            return true;
        };

        // A rival with no mineral first gets a confirm popup whose callback opens the team window;
        // otherwise the team window opens straight away.
        if (m_DBMineralWar.nMineral == 0)
        {
            PopupWnd.Create(2887, PopupWnd.MainType.Confirm, PopupWnd.MinorType.Message, fun, null, null).SetMessageData(10591);
        }
        else
        {
            OpenTeamWnd(dbMapData);
        }
    }

    //组队界面
    void OpenTeamWnd(DB_MAP_DATA dbMapData)
    {
        // The team window is built inside a delegate passed to HeroRefreshController.Set rather
        // than here directly; the delegate also hooks the back action and hides the rival picker.
        System.Action method = delegate()
        {
            //组队界面
            TeamWnd.Create(TeamWnd.OpenType.MineralWarEdit, TeamWnd.ActionMode.MineralWar, dbMapData, StageDetailApBtnDelegate);
            if (TeamWnd.g_Instance != null)
                TeamWnd.g_Instance.m_BackAction = OnBackBtn;

            MineralWarWnd.g_Instance.m_SelectRival.SetActive(false);
        };

        HeroRefreshController.Set(method, true);
    }

    /// <summary>
    /// Sends the battle request for the chosen party against this rival; if any chosen hero makes
    /// IsExploreHero true, an alert is shown and nothing is sent.
    /// </summary>
    public void StageDetailApBtnDelegate(DB_MAP_DATA dbMapData, List<long> heroUIDs, int iParty, string supInviteID = "", C2M_CreateBattle.BattleType cBattleType = C2M_CreateBattle.BattleType.MINERAL_WAR)
    {
        // An empty list is filled from party iParty, which also changes the caller's list.
        if (heroUIDs.Count == 0)
        {
            GData.PlayerParams.GetHerosByParty(iParty).Values.ToList().ForEach(r => { heroUIDs.Add(r.lUniqueID); });
        }

        foreach (long heroUID in heroUIDs)
        {
            DB_HERO_DATA stBattleHero = new DB_HERO_DATA();
            if (!GData.PlayerParams.m_Heros.TryGetValue(heroUID, out stBattleHero))
            {
                // Ids missing from the player's heroes are skipped by this check but still go into
                // the command below.
                continue;
            }
            if (GData.PlayerParams.IsExploreHero(stBattleHero.lUniqueID))
            {
                PopupWnd.Create(3006, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message, null, null, null)
                    .SetMessageData(7028);
                return;
            }
        }

        _MAPDATA_ stpStage = _GAMEDATA_<uint, _MAPDATA_>.GetData(dbMapData.uMapXID);
        if (stpStage == null)
        {
            return;
        }

        C2M_CreateBattle cmd = new C2M_CreateBattle();
        cmd.cBattleType = (byte)C2M_CreateBattle.BattleType.MINERAL_WAR;
        cmd.lMapUID = dbMapData.lUID;
        cmd.uMapID = dbMapData.uMapXID;
        cmd.cMapDifficulty = dbMapData.cMapDifficulty;
        cmd.cParty = iParty;
        cmd.aHeroUIDs = heroUIDs.ToArray();
        cmd.sSupportInviteID = supInviteID;
        // The rival is identified by the account id from the stored rival data.
        cmd.lOtherPlayerID = m_DBMineralWar.lAccountID;

        MainScreenControll.g_Instance.SendCreateBattle(cmd);

        // Once the request is sent, the team, town and mineral war windows are removed.
        DelectWnd();
    }

    //跳转副本时删除界面
    void DelectWnd()
    {
        if (TeamWnd.g_Instance != null)
            GameObject.Destroy(TeamWnd.g_Instance.gameObject);

        if (TownMain.g_Instance != null)
            TownMain.g_Instance.DestroyObject();

        if (MineralWarWnd.g_Instance != null)
            GameObject.Destroy(MineralWarWnd.g_Instance.gameObject);
    }

    /// <summary>
    /// Undoes what OpenTeamWnd did: the team window is destroyed, and the mineral war window and
    /// its rival picker are shown again.
    /// </summary>
    void OnBackBtn()
    {
        if (TeamWnd.g_Instance != null)
            GameObject.Destroy(TeamWnd.g_Instance.gameObject);

        if (MineralWarWnd.g_Instance != null)
        {
            MineralWarWnd.g_Instance.gameObject.SetActive(true);
            MineralWarWnd.g_Instance.m_SelectRival.SetActive(true);
        }
    }
 }
