/*
 * Shows one explore-bonus map point: a wormhole or a boss model, chosen from the map data's type.
 * While an exploration of that point is running, it also shows two hero models and a countdown
 * that updates once a second against server time. Create loads and places the widget, and then
 * SetData must be called; SetData destroys the widget when the bonus or map data is missing. The
 * speed-up button passes the player's explore record to the explore window's info view.
 */
using System;
using UnityEngine;
using System.Collections;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using System.Collections.Generic;

public class ExploreBonus : MonoBehaviour {
    public GameObject m_WormholeObj;
    public GameObject m_BossTrans;

    public GameObject m_TimeObj;
    public UILabel m_CountTime;
    public Transform m_NPCTrans1;
    public Transform m_NPCTrans2;

    public GameObject m_SpeedUp;

    private HeroEquipAttach m_MonsterAni;
    private HeroEquipAttach m_exNpcAni1;
    private HeroEquipAttach m_exNpcAni2;

    /// <summary>
    /// Filled from the player's bonus table by SetData, not from the passed object; OpenInfo needs
    /// it to be non-null.
    /// </summary>
    private DB_EXPLOREBONUS_DATA m_DBExploreBonus;
    public DB_EXPLOREBONUS_DATA DBExploreBonus { get { return m_DBExploreBonus; } }
    private _EXPLOREMAPDATA_ m_ExploreBonusXml;
    public _EXPLOREMAPDATA_ ExploreBonusXml { get { return m_ExploreBonusXml; } }
    /// <summary>
    /// The player's running-exploration record for the same id; it stays null when none exists,
    /// which keeps the timer hidden and makes OpenInfo do nothing.
    /// </summary>
    private DB_EXPLORE_DATA m_DBExplore;
    public DB_EXPLORE_DATA DBExplore { get { return m_DBExplore; } }

    /// <summary>
    /// Kept so SetData can stop a running countdown before it starts another; two countdowns would
    /// both write to the same label.
    /// </summary>
    private Coroutine m_CountTimeCoroutine;

    public static ExploreBonus Create(Transform tParent) {
        ExploreBonus obj = GData.dataLoadManager.LoadUI<ExploreBonus>("THSGUIEx/ExploreWnd/ExploreBonus");

        GameMainObject.InitTransform(tParent, obj.transform);
        // The timer stays hidden until SetData finds a running exploration.
        obj.m_TimeObj.SetActive(false);
        obj.SetActive(true);
        return obj;
    }

    public void SetData(DB_EXPLOREBONUS_DATA data) {
        // Only ids present in the player's bonus table are shown; any other id removes the widget.
        if (data == null || !GData.PlayerParams.m_ExploreBonusDataS.TryGetValue(data.uExploreID, out m_DBExploreBonus)) {
            DeleteUnit();
            return;
        }
        m_ExploreBonusXml = _GAMEDATA_<uint, _EXPLOREMAPDATA_>.GetData(data.uExploreID);
        // A type of 0 counts as no bonus. Type 3 shows the wormhole, and every other type shows a
        // boss taken from nParam[0].
        if (m_ExploreBonusXml == null || m_ExploreBonusXml.cType == 0) {
            DeleteUnit();
            return;
        }
        if (m_ExploreBonusXml.cType == 3) {
            m_WormholeObj.SetActive(true);
            m_BossTrans.SetActive(false);
        }
        else {
            m_WormholeObj.SetActive(false);
            m_BossTrans.SetActive(true);
            ShowBoss();
        }



        if (GData.PlayerParams.m_ExploreDataS.TryGetValue(data.uExploreID, out m_DBExplore)) {
            // An EndTime equal to DateTime(0), which is zero ticks, keeps the timer and heroes
            // hidden. The countdown is still started; with a finish tick of 0 its loop is skipped
            // and it goes straight to the finished state.
            ShowCountTimeAndHero((m_DBExplore.EndTime == new System.DateTime(0)) ? false : true, m_DBExplore);
            if (m_CountTimeCoroutine != null)
                StopCoroutine(m_CountTimeCoroutine);
            m_CountTimeCoroutine = StartCoroutine(CountTime(m_DBExplore.EndTime.Ticks));
        }

        UIEventListener.Get(m_SpeedUp).onClick = OpenInfo;
    }

    public void ShowBoss() {
        // nParam[0] holds the monster id; an unknown id returns before the previous boss model is
        // removed.
        _MONSTERDATA_ xml = _GAMEDATA_<uint, _MONSTERDATA_>.GetData(System.Convert.ToUInt32(m_ExploreBonusXml.nParam[0]));
        if (xml == null) {
            return;
        }
        if (m_MonsterAni != null) {
            Destroy(m_MonsterAni.gameObject);
        }
        m_MonsterAni = HeroEquipAttach.CreateSD();
        // The boss is placed 40 units below its anchor, turned 180 degrees around Y, and then held
        // in its idle pose.
        GameMainObject.InitTransform(m_BossTrans.transform, m_MonsterAni.transform, new Vector3(0f, -40f, 0f));
        m_MonsterAni.AddOnlySDObj(xml.id, 1.0f);
        m_MonsterAni.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
        m_MonsterAni.SetStay();
    }

    public void ShowCountTimeAndHero(bool bShow, DB_EXPLORE_DATA data) {
        m_TimeObj.SetActive(bShow);
        
        // Old hero models are removed on every call, so a call with bShow false clears them.
        if (m_exNpcAni1 != null) {
            Destroy(m_exNpcAni1.gameObject);
        }
        if (m_exNpcAni2 != null) {
            Destroy(m_exNpcAni2.gameObject);
        }

        if (data == null || !bShow) {
            return;
        }

        DB_HERO_DATA hero = null;
        // Each hero slot is filled only if the player still has that hero, and the model plays its
        // move animation until the countdown ends.
        if (bShow && GData.PlayerParams.m_Heros.TryGetValue(data.lHero1, out hero)) {
            _HERODATA_ herodata = _GAMEDATA_<uint, _HERODATA_>.GetData(hero.heroID);

            m_exNpcAni1 = HeroEquipAttach.CreateSD();
            m_exNpcAni1.AddHeroSDObj(herodata.id, 0, 0, 0);
            m_exNpcAni1.SetMove();

            GameMainObject.InitTransform(m_NPCTrans1.transform, m_exNpcAni1.transform, Vector3.zero);
        }

        DB_HERO_DATA hero1 = null;
        if (bShow && GData.PlayerParams.m_Heros.TryGetValue(data.lHero2, out hero1)) {
            _HERODATA_ herodata = _GAMEDATA_<uint, _HERODATA_>.GetData(hero1.heroID);

            m_exNpcAni2 = HeroEquipAttach.CreateSD();
            m_exNpcAni2.AddHeroSDObj(herodata.id, 0, 0, 0);
            m_exNpcAni2.SetMove();

            GameMainObject.InitTransform(m_NPCTrans2.transform, m_exNpcAni2.transform, Vector3.zero);
        }
    }

    IEnumerator CountTime(long lFinishTime) {
        // Remaining time is recomputed from server time after each one-second wait rather than
        // decremented. Example: 3725 seconds left shows "01 02 05". The hours field is
        // TimeSpan.Hours, which runs 0 to 23, so whole days are not shown.
        long lDT = lFinishTime - GData.ServerTime.Ticks;
        while (lDT > 0) {
            if (lDT > TimeSpan.TicksPerSecond) {
                m_CountTime.text = new TimeSpan(lDT).Hours.ToString("00") + " "
                            + new TimeSpan(lDT).Minutes.ToString("00") + " " + new TimeSpan(lDT).Seconds.ToString("00");
                GData.PlayAudioClip("004b");
                m_CountTime.color = Color.white;
            }
            else {
                m_CountTime.text = "00 00 00";
                m_CountTime.color = Color.yellow;
                m_SpeedUp.SetActive(false);
            }
            yield return new WaitForSeconds(1);
            lDT = lFinishTime - GData.ServerTime.Ticks;
        }

        // The loop ends only when lDT is at or below zero, so the label finishes at "00 00 00" and
        // the heroes switch to their idle pose.
        if (new DateTime(lFinishTime) <= GData.ServerTime) {
            m_CountTime.color = Color.yellow;
        }
        else {
            m_CountTime.color = Color.white;
        }

        if (lDT < TimeSpan.TicksPerSecond) {
            m_CountTime.text = "00 00 00";
        }
        m_SpeedUp.SetActive(false);
        if (m_exNpcAni1 != null) {
            m_exNpcAni1.SetStay();
        }
        if (m_exNpcAni2 != null) {
            m_exNpcAni2.SetStay();
        }
    }

    public void OpenInfo(GameObject obj) {
        // This needs the explore window to be open and both records to have been set by SetData.
        if (ExploreWnd.g_Instance == null || m_DBExploreBonus == null || m_DBExplore == null) {
            return;
        }
        ExploreWnd.g_Instance.ShowExploreInfo(m_DBExplore);
    }

    public void DeleteUnit() {
        if (gameObject != null) {
            Destroy(gameObject);
        }
    }
}
