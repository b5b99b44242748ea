/*
 * Shows one PVP opponent as a clickable card and starts a battle against them. Create loads the
 * card under a parent and leaves it inactive. SetData stores the opponent, lays out their first
 * hero list and binds three click handlers. The info button passes the card to the callback given
 * to SetData, and the card itself sends a battle request on a random map of the matching PVP area.
 * The mask only re-runs the PVP window's challenge check, and once a request is sent the town
 * object and PVP window are destroyed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TELRELIN;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;

public class PVPPlayerObj : MonoBehaviour
{
    // Player Info
    DB_PVP_DATA m_DBPVPData;
    public DB_PVP_DATA DBPVPData
    {
        get
        {
            return m_DBPVPData;
        }
    }
    public UILabel m_NameLabel;
    public UILabel m_LevelLabel;
    public GameObject m_InfoBtn;
    public Transform[] m_UnitTrans;
    /// <summary>
    /// Pool of hero units that CreateHeroUnit hides and reuses instead of destroying, so it grows
    /// only when a later list has more filled slots.
    /// </summary>
    private List<HeroUnit> m_HeroUnits = new List<HeroUnit>();

    public UILabel m_Integral;
    public UISprite m_Mask;
    

    private Action<PVPPlayerObj> m_InfoAction;

    public static PVPPlayerObj Create(Transform tParent)
    {
        PVPPlayerObj obj = GData.dataLoadManager.LoadUI<PVPPlayerObj>("THSGUIEx/PVPWnd/PVPPlayerObj", true);
        GameMainObject.InitTransform(tParent, obj.transform);

        obj.SetActive(false);

        return obj;
    }

    public void SetData(DB_PVP_DATA data, Action<PVPPlayerObj> action)
    {
        // An empty or zero-id opponent destroys the card, and no handlers are bound.
        if (data == null || data.lAID == 0)
        {
            UnityEngine.Object.Destroy(gameObject);
            return;
        }

        m_DBPVPData = data;
        m_InfoAction = action;

        m_NameLabel.text = m_DBPVPData.Name;

        CreateHeroUnit();
        // The mask is shown when the window's check, called with false, says a challenge is not
        // possible now; clicking the mask calls the same check with true.
        m_Mask.SetActive(!PVPWnd.g_Instance.CheckCanChallenge(false));

        UIEventListener.Get(m_InfoBtn).onClick = OpenRivalInfoWnd;
        UIEventListener.Get(gameObject).onClick = SendCreateBattle;
        UIEventListener.Get(m_Mask).onClick = (obj) => { PVPWnd.g_Instance.CheckCanChallenge(true); };
    }

    void CreateHeroUnit()
    {
        // Hide every pooled unit first, so leftovers from a longer earlier list do not stay
        // visible.
        foreach (var item in m_HeroUnits)
        {
            item.SetActive(false);
        }

        // nCount counts placed heroes, so empty slots are skipped and heroes pack to the front:
        // with heroes [A, empty, C] and three transforms, A goes to transform 0, C to transform 1,
        // and nothing goes to transform 2.
        int nCount = 0;
        List<DB_HERO_DATA> heroList = m_DBPVPData.PVPHeroList1s.Select(x => x.PVPHero).ToList();
        for (int i = 0; i < m_UnitTrans.Length; i++)
        {
            DB_HERO_DATA heroData = heroList.ElementAtOrDefault(i);
            if (heroData == null || heroData.lUniqueID == 0)
            {
                continue;
            }

            HeroUnit unit = m_HeroUnits.ElementAtOrDefault(nCount);
            if (unit == null)
            {
                // New units are parented at m_UnitTrans[nCount], and reuse is indexed by nCount
                // too, so a pooled unit always sits in the slot it is reused for.
                unit = HeroUnit.Create(m_UnitTrans[nCount]);
                m_HeroUnits.Add(unit);
            }

            unit.SetActive(true);

            unit.SetData(heroData);
            unit.SetRankFrameEffect(0.52f);
            unit.GetComponent<BoxCollider>().enabled = false;
            unit.m_Leader.SetActive(false);
            unit.m_OrderLabel.SetActive(true);

            // The order label shows the hero's level, e.g. "LV.12".
            unit.m_OrderLabel.text = "LV." + heroData.level;
            unit.m_OrderLabel.color = Color.white;
            unit.m_OrderLabel.effectColor = Color.black;
            unit.m_OrderLabel.fontSize = 35;

            nCount++;
        }
    }

    void OpenRivalInfoWnd(GameObject obj)
    {
        if (m_InfoAction != null)
        {
            m_InfoAction(this);
        }
    }

    void SendCreateBattle(GameObject obj)
    {   
        // The opponent's activity picks battle type and map area, and with no matching activity
        // nothing is sent.
        DB_ACTIVITY_DATA activityData = GData.PlayerParams.m_Activities.Find(x => x.id == m_DBPVPData.uActivityID);

        if(activityData == null)
        {
            return;
        }

        // Any activity type other than PVP_1V1 or PVP_3V3 keeps the defaults: battle type 0 with the PVP_1V1
        // map area.
        byte battleType = 0;
        _MAPAREADATA_.Type cMapType = _MAPAREADATA_.Type.PVP_1V1;

        if (activityData.type == (byte)DB_ACTIVITY_DATA.PVP_1V1)
        {
            battleType = (byte)C2M_CreateBattle.BattleType.PVP_1V1;
            cMapType = _MAPAREADATA_.Type.PVP_1V1;
        }
        else if (activityData.type == (byte)DB_ACTIVITY_DATA.PVP_3V3)
        {
            battleType = (byte)C2M_CreateBattle.BattleType.PVP_3V3;
            cMapType = _MAPAREADATA_.Type.PVP_3V3;
        }

        _MAPAREADATA_ mapAreaXml = _GAMEDATA_<uint, _MAPAREADATA_>.GetDataList().FirstOrDefault(x => x.type == cMapType);

        if(mapAreaXml == null)
        {
            return;
        }

        List<_MAPDATA_> listMapXml = _GAMEDATA_<uint, _MAPDATA_>.GetDataList().ToList().FindAll(x => x.uAreaXID == mapAreaXml.id);
        
        if(listMapXml.Count==0)
        {
            return;
        }

        // The check with true runs only after a usable map is known to exist.
        if(!PVPWnd.g_Instance.CheckCanChallenge(true))
        {
            return;
        }

        // Random choose a map of pvp area to fight 
        _MAPDATA_ mapXml = null;

        // Redraws until an index yields an element, and listMapXml is non-empty here.
        while(mapXml == null)
        {
            int index = Utility.GetRandomInt(0, listMapXml.Count - 1);
            mapXml = listMapXml.ElementAtOrDefault(index);
        }

        DB_MAP_DATA map = new DB_MAP_DATA();
        map.uMapXID = mapXml.id;
        map.cMapDifficulty = (byte)_MAPDATA_.MapBattleType.PVP_ARENA;
        map.bFakeData = true;

        C2M_CreateBattle req = new C2M_CreateBattle();
        req.cBattleType = battleType;
        req.lMapUID = map.lUID;
        req.uMapID = map.uMapXID;
        req.cMapDifficulty = map.cMapDifficulty;
        req.sSupportInviteID = String.Empty;
        req.lOtherPlayerID = m_DBPVPData.lAID;
        MainScreenControll.g_Instance.SendCreateBattle(req);

        // Both teardowns are skipped when their instance is null.
        DelectWnd();
    }

    private void DelectWnd()
    {
        if (TownMain.g_Instance != null)
        {
            TownMain.g_Instance.DestroyObject();
        }

        if (PVPWnd.g_Instance != null)
        {
            UnityEngine.Object.Destroy(PVPWnd.g_Instance.gameObject);
        }
    }
}
