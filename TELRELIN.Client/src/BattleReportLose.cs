/*
 * Shows the battle-loss report and sends the player on to other screens from it.
 * CreateBatteReportLose builds at most one window, records it in g_Instance and passes the
 * server's battle-end packet to SetReport. SetReport chooses a layout: a mineral-war panel, a PVP
 * panel, or the default panel with link buttons. Every close path destroys this window and the
 * battle. OnDestroy also deletes BattleMain, so closing the report always ends the battle scene.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TELRELIN.GameData;

using UnityEngine;

using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.Battle;

using System;
public class BattleReportLose : MonoBehaviour
{
    /// <summary>
    /// Set by CreateBatteReportLose and checked there to block a second window. Unity's overloaded
    /// null test treats a destroyed window as null, so a new one can be created afterwards.
    /// </summary>
    public static BattleReportLose g_Instance;


    public UISprite m_LosePic;
    public UISprite m_BG;

    public GameObject m_Obj1;
    public GameObject m_Link1;
    public GameObject m_Link2;
    public GameObject m_Link3;
    public GameObject m_Link4;
    public GameObject m_Link5;
    public GameObject m_Link6;
    public GameObject m_Leave;

    //진영전
    public GameObject m_DownPart;
    public GameObject m_MineralWar;
    public UILabel m_GetMineral;
    public UILabel m_MineralWarTime;

    public GameObject m_PVP;
    public UILabel m_GetPVPScore;

    /// <summary>
    /// Set only on the default path of SetReport. The mineral-war and PVP paths leave it at its
    /// default value, which ClickBackToMain and LinkOne then read.
    /// </summary>
    [HideInInspector] _MAPAREADATA_.Type m_MapType;
    /// <summary>
    /// Kept so the click delegates set up in SetMineralWar and SetPVP can read the city, score and
    /// battle type later.
    /// </summary>
    M2C_BattleEnd m_BattleEnd;

    void OnDestroy()
    {
        if (BattleMain._instance != null)
        {
            BattleMain._instance.DeleteBattleMain();
        }
    }

    public void SetReport(M2C_BattleEnd protocol, _MAPAREADATA_.Type bMapType)
    {

        // With no packet, only the lose effect plays and no buttons are wired. The tutorial is
        // answered only when it is waiting for the hero-skill teaching message.
        if (protocol == null)
        {
            GData.CreateEffectObject("Data/par/Sys_effect/sys_lose2", transform, 30, new Vector3(0f, 0f, -5f));

            if (TutorialWnd.g_Instance != null
                && TutorialWnd.g_Instance.TutorialXML.pSendMessage == "Send_OnChickBattleTeachUseHeroSkill")
            {
                TutorialWnd.g_Instance.ServerResponse();
            }
            return;
        }

        m_BattleEnd = protocol;
        // Map type is tested before battle type, so a mineral-war plunder uses the mineral layout
        // whatever its battle type.
        if (bMapType == _MAPAREADATA_.Type.MineralWarPlunder)
        {
            SetMineralWar();
            return;
        }
        // Battle types 10 and 11 use the PVP layout. SetPVP maps them to activity types 36 and 37.
        if (m_BattleEnd.cBattleType == 10 || m_BattleEnd.cBattleType == 11)
        {
            SetPVP();
            return;
        }


        List<DB_HERO_DATA> lCutInHero = new List<DB_HERO_DATA>();

        foreach (long lHeroUID in protocol.BattleHeroUIDS)
        {
            DB_HERO_DATA pHeroInfoData;
            if (GData.PlayerParams.m_Heros.TryGetValue(lHeroUID, out pHeroInfoData))
            {
                lCutInHero.Add(pHeroInfoData);
            }
        }

        this.m_MapType = bMapType;

        // Clicking the lose picture hides it and reveals m_Obj1, which holds the link buttons.
        UIEventListener.Get(m_LosePic.gameObject).onClick = (GameObject go) => this.ClickLosePic();
        GData.CreateEffectObject("Data/par/Sys_effect/sys_lose2", transform, 30, new Vector3(0f, 0f, -5f));
        // Battle type 9 also shows an alert with the stage score formatted into string 10502.
        if (protocol.cBattleType == 9)
        {
            PopupWnd.Create(1009// 플레이어가 획득한 스테이지 전적 점수 :
                , PopupWnd.MainType.Alert, PopupWnd.MinorType.Message).
                SetMessageData(string.Format(_STRINGDATA_.GetString(10502), protocol.nScore));
        }

        UIEventListener.Get(m_Link1).onClick = (GameObject go) => this.LinkOne();
        UIEventListener.Get(m_Link2).onClick = (GameObject go) => this.LinkTwo();
        UIEventListener.Get(m_Link3).onClick = (GameObject go) => this.LinkThree();
        UIEventListener.Get(m_Link4).onClick = (GameObject go) => this.LinkFour();
        UIEventListener.Get(m_Link5).onClick = (GameObject go) => this.LinkFive();
        UIEventListener.Get(m_Link6).onClick = (GameObject go) => this.LinkSix();
        UIEventListener.Get(m_Leave).onClick = (GameObject go) => this.ClickBackToMain();
    }

    /// <summary>
    /// 진영전 리포트
    /// </summary>
    void SetMineralWar()
    {
        m_Obj1.SetActive(false);
        m_MineralWar.SetActive(true);
        m_GetMineral.text = m_BattleEnd.nScore.ToString();
        if (BattleMain._instance != null)
        {
            // t is the time left until the battle's end countdown, taken against the server clock.
            TimeSpan t = BattleMain._instance.m_EndCountdownTime - GData.ServerTime;
            // Elapsed time is 180 s minus the time left, shown as a clock on the zero date. For
            // example, 50 s left gives 130 s, shown as "00:02:10".
            DateTime u = default(DateTime).AddSeconds(180) - t;
            m_MineralWarTime.text = u.ToString("HH:mm:ss");
        }

        // Clicking requests mineral-war data type 3 for the battle's city, then destroys this
        // window and the battle object.
        UIEventListener.Get(m_MineralWar).onClick = delegate(GameObject button)
        {
            C2M_GetMineralWarData packet = new C2M_GetMineralWarData();
            packet.bDataType = 3;
            packet.bCityType = (byte)m_BattleEnd.nCity;
            MainScreenControll.g_Instance.PostPacket(packet);
            DestroyImmediate(gameObject);

            if (BattleMain._instance != null)
            {
                DestroyImmediate(BattleMain._instance.gameObject);
            }
        };

    }

    void SetPVP()
    {
        m_Obj1.SetActive(false);
        m_PVP.SetActive(true);

        // Shows the score change as the end packet's new score minus the stored PVP score. For
        // example, 1250 − 1200 shows "50".
        m_GetPVPScore.text = (m_BattleEnd.nScore - GData.PlayerParams.m_MainPVPInfo.PlayerPVP.nScore).ToString();
        UIEventListener.Get(m_PVP).onClick = delegate(GameObject button)
        {
            C2M_GetPVPRank packet = new C2M_GetPVPRank();
            if (m_BattleEnd.cBattleType == 10)
            {
                packet.ActivityType = 36;
            }
            else if (m_BattleEnd.cBattleType == 11)
            {
                packet.ActivityType = 37;
            }
            MainScreenControll.g_Instance.PostPacket(packet);
            DestroyImmediate(gameObject);

            if (BattleMain._instance != null)
            {
                DestroyImmediate(BattleMain._instance.gameObject);
            }
        };
    }

    /// <summary>
    /// Chooses the screen to return to from the map type, then destroys this window and BattleMain.
    /// Only the fallback branch also unloads unused assets.
    /// </summary>
    public void ClickBackToMain()
    {
        if (m_MapType == _MAPAREADATA_.Type.MineralWarPlunder)
        {
            C2M_GetMineralWarData packet = new C2M_GetMineralWarData();
            packet.bMapType = (byte)m_MapType;
            MainScreenControll.g_Instance.PostPacket(packet);
        }
        else if (m_MapType == _MAPAREADATA_.Type.Main)
        {
            MainScreenControll.g_Instance.OpenMainStageWindow(true, false);
        }
        else if (m_MapType == _MAPAREADATA_.Type.Encounter
            || m_MapType == _MAPAREADATA_.Type.Activity)
        {
            MainScreenControll.g_Instance.OpenMainStageWindow(false, true);
        }
        else
        {
            MainScreenControll.g_Instance.OpenMainScreen();
            Resources.UnloadUnusedAssets();
        }

        // DestroyImmediate runs OnDestroy at once, so DeleteBattleMain is called before the battle
        // object itself is destroyed below.
        DestroyImmediate(gameObject);

        if (BattleMain._instance != null)
        {
            DestroyImmediate(BattleMain._instance.gameObject);
        }
    }

    public void ClickLosePic()
    {
        m_LosePic.SetActive(false);
        m_Obj1.SetActive(true);
        GData.CreateEffectObject("Data/par/Sys_effect/sys_lose2", transform, 30, new Vector3(0f, 0f, -5f)); 
    }

    /// <summary>
    /// Closes the window through g_Instance, which is normally this object, then navigates by map
    /// type. Map types not listed only play the click sound.
    /// </summary>
    void LinkOne()
    {
        if (g_Instance != null)
        {
            DestroyImmediate(g_Instance.gameObject);
        }
        switch (m_MapType)
        {
            case _MAPAREADATA_.Type.Main:
                MainScreenControll.g_Instance.OpenMainStageWindow(false, false);
                break;
            case _MAPAREADATA_.Type.Activity:
            case _MAPAREADATA_.Type.Encounter:
                MainScreenControll.g_Instance.OpenMainStageWindow(false, true);
                break;
            case _MAPAREADATA_.Type.Favorite:
                // Opens the hostel only if none is open yet.
                if (Hostel.g_Instance == null)
                {

                    // The hostel hero comes from a saved PlayerPrefs id. If no owned hero matches
                    // it, FirstOrDefault passes the default value to Hostel.Create.
                    int heroID = PlayerPrefs.GetInt("HostelHeroXID");
                    DB_HERO_DATA pHero = GData.PlayerParams.m_Heros.Values.FirstOrDefault(r => r.heroID == heroID);

                    // BackAction is handed to the hostel as its return callback.
                    Hostel.Create(BackAction, pHero);
                }
                break;

            case _MAPAREADATA_.Type.FightTogether:
                MainScreenControll.g_Instance.CO_opOnClick(null);
                break;
            case _MAPAREADATA_.Type.Support:
                MainScreenControll.g_Instance.MultiOnClick(null);
                break;
            case _MAPAREADATA_.Type.Tower:
                MainScreenControll.g_Instance.EnterTower();
                break;


        }

        GData.PlayAudioClip("012b");

        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Restores the main-screen layout when the hostel returns: it hides the fixed m_DisAbleObj
    /// slots 1, 2, 3 and 6 and shows slot 7. It also creates the player's own town with its voice
    /// if no town exists.
    /// </summary>
    void BackAction()
    {
        if (MainScreenControll.g_Instance != null)
        {
            MainScreenControll.g_Instance.m_DisAbleObj[3].SetActive(false);
            MainScreenControll.g_Instance.m_DisAbleObj[1].SetActive(false);
            MainScreenControll.g_Instance.m_DisAbleObj[2].SetActive(false);
            MainScreenControll.g_Instance.m_DisAbleObj[6].SetActive(false);
            MainScreenControll.g_Instance.m_DisAbleObj[7].SetActive(true);
        }
        if (TownMain.g_Instance == null)
        {
            TownMain town = TownMain.Create(TownMain.Type.Me);
            town.PlayVoice();
        }
    }

    void LinkTwo()
    {

        if (g_Instance != null)
        {
            DestroyImmediate(g_Instance.gameObject);
        }

        MainScreenControll.g_Instance.DrawOnClick(null);
        GData.PlayAudioClip("012b");
    }

    void LinkThree()
    {
        if (g_Instance != null)
        {
            DestroyImmediate(g_Instance.gameObject);
        }
      
        MainScreenControll.g_Instance.OpenHeroLevelUpWnd();
        GData.PlayAudioClip("012b");
    }

    void LinkFour()
    {
        if (g_Instance != null)
        {
            DestroyImmediate(g_Instance.gameObject);
        }
      
        MainScreenControll.g_Instance.OpenEquipMergeWnd();
        GData.PlayAudioClip("012b");
    }

    void LinkFive()
    {
        if (g_Instance != null)
        {
            DestroyImmediate(g_Instance.gameObject);
        }
      
        MainScreenControll.g_Instance.OpenMainScreen();
        GData.PlayAudioClip("012b");
    }


    /// <summary>
    /// Unlike the other links, this one only closes the window and plays the click sound.
    /// </summary>
    void LinkSix()
    {
        if (g_Instance != null)
        {
            DestroyImmediate(g_Instance.gameObject);
        }
       
        GData.PlayAudioClip("012b");
    }
    /// <summary>
    /// Does nothing while a report window exists. Otherwise it loads the prefab under the main
    /// panel at a fixed position in front of it before filling it in.
    /// </summary>
    public static void CreateBatteReportLose(M2C_BattleEnd protocol, _MAPAREADATA_.Type bMapType)
    {
        if (g_Instance != null)
            return;

        g_Instance = GData.dataLoadManager.LoadUI<BattleReportLose>("THSGUIEx/BattleWnd/BattleReportLose");
        g_Instance.transform.parent = GData.m_MainPanel.transform;
        g_Instance.transform.localPosition = new Vector3(0f, -10f, -800f);
        g_Instance.SetReport(protocol, bMapType);
    }
    

}
