/*
 * Shows the victory report after a battle, built from the server's battle-end packet.
 * CreateBatteReportWin replaces any earlier instance, loads the window, fills it through SetReport
 * and arms the level-up window; Unity's Start then runs ShowReportResult, which starts the exp-bar
 * and reward-reveal coroutines and the star effects. SetReport branches by battle and map type:
 * boss panels, short mineral-war and PvP layouts, or the standard reward boxes, exp, rank and set
 * points. Every tap goes through ClickToNext. It first sets m_StopPerforming so running animations
 * jump to their end, then steps through level-up, dialog and friend offer, and ends in
 * ClickBackToStageWnd, which routes away and requests star rewards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TELRELIN;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using UnityEngine;
public class BattleReportWin : MonoBehaviour {
    /// <summary>
    /// The one live report window. CreateBatteReportWin destroys the previous instance's game
    /// object before loading a new one and storing it here.
    /// </summary>
    public static BattleReportWin g_Instance;
    public GameObject m_BackToTown;
    public UISprite m_BG;
    public UISprite m_WinIcon;
    /// <summary>
    /// Three star slots, matched by index to the map's achievement ids. Every loop over them stops
    /// at 3, even when the packet or map arrays are longer.
    /// </summary>
    public UISprite[] m_GetStars = new UISprite[3];
    public UILabel[] m_StarAchievements = new UILabel[3];
    public GameObject m_CalcResult;
    public GameObject m_StarBox;
    public UILabel m_GetExp;
    public UILabel m_GetMoney;
    public UISprite m_ExpBefore;
    public UILabel m_GetRank;
    public UILabel m_GetFriendPoints;
    public UIScrollView m_BoxScrollView;
    public UISlider m_UISlider;
    public UIGrid m_BoxGrid;

    public PlayerLevelUpWnd m_LevelUpWnd;
    public GameObject m_BottomTip;
    public TweenAlpha m_FirstRewarTipTween;
    [System.NonSerialized]
    private Box FirstRewardBox = null;
    public Transform m_MoneyTransform;

    public GameObject m_SetPoint;
    public UILabel m_SetPointLabel;
    public UISprite m_SetPointSprite;
    public UILabel m_SetPointTitle;
    public UIGrid m_GainGrid;
    /* Boss战 */
    public GameObject m_BossInfoBox;
    public UILabel m_BossTitle;
    public Transform m_BossUnitTrans;
    public UISprite m_Property;
    public UISprite m_HPFill;
    public UILabel m_HPValue;
    public UILabel m_MVPLabel;
    public UILabel m_EndTime;
    public UISprite m_KOIcon;
    /* 晶石战 */
    public GameObject m_MineralWar;
    public UILabel m_GetMineral;
    public UILabel m_MineralWarTime;

    /* PvP */
    public GameObject m_PVP;
    public UISprite[] m_PVPStar;
    public UILabel[] m_PVPAch;
    public UILabel m_GetPVPScore;
    public GameObject m_GetNetPVPScore;
    
    private _MAPDATA_ m_MapData;
    private _MAPAREADATA_.Type m_MapType;

    /// <summary>
    /// Starts as an empty packet and is replaced by SetReport. Every later step reads battle type,
    /// stars, exp, money and score from it.
    /// </summary>
    private M2C_BattleEnd m_SendData = new M2C_BattleEnd();
    /// <summary>
    /// Set by CreateBatteReportWin when the player's level rose in this battle. ClickToNext uses it
    /// once to open m_LevelUpWnd and then clears it.
    /// </summary>
    private bool m_ShowLVWndFlag = false;
    /// <summary>
    /// ShowDialog plays the map's finish talk only while this is true, and clears it the first
    /// time.
    /// </summary>
    internal bool IsLastMapNew = true;
    /// <summary>
    /// When true, ClickBackToStageWnd shows one extra alert after it has routed away from the
    /// report.
    /// </summary>
    public bool m_ShowSetPointFlag = false;

    /// <summary>
    /// Set by the first tap in ClickToNext and never cleared. Every animation coroutine checks it
    /// to skip its waits and snap to its final value.
    /// </summary>
    bool m_StopPerforming = false;
    bool m_ShowDialog = false;
    /// <summary>
    /// Each coroutine sets its own handle to null when it finishes. ClickToNext treats a non-null
    /// handle as "still animating" and ignores that tap.
    /// </summary>
    Coroutine m_RunPlayerExpCoroutine;
    Coroutine m_ShowGetResourceCoroutine;
    [HideInInspector]
    protected StateType m_NowStateType = StateType.FiveHero;

    public enum StateType : byte
    {
        OneHero = 0,
        ThreeHero = 1,
        FiveHero = 2,
    }

    /// <summary>
    /// Reward boxes created by SetBox in this order: star awards, heroes, items, equipment.
    /// ShowGetResource reveals them in the same order, and OpenAllBox walks the same list.
    /// </summary>
    private List<Box> m_Boxes = new List<Box>();
    /// <summary>
    /// Star achievements newly earned in this battle, collected by SetBox. SendGetAchievementReward
    /// sends their slot indices when the window closes.
    /// </summary>
    private List<GetStarAward> m_GetStarAwards = new List<GetStarAward>();
    /// <summary>
    /// Becomes true when ShowGetResource finishes or OpenAllBox runs, and is reset to false when a
    /// reveal starts.
    /// </summary>
    private bool allBoxOpen = false;

    /// <summary>
    /// Runs after CreateBatteReportWin has called SetReport, so m_SendData and m_MapData are
    /// already set. The first-reward tip tween is rewound here so it stays hidden until
    /// ShowGetResource replays it.
    /// </summary>
    void Start()
    {
        m_FirstRewarTipTween.ResetToBeginning(true);
        ShowReportResult();
    }


    void OnDestroy()
    {
        // Closing the report in any way, including the DestroyImmediate calls in the Click
        // methods, also tears down the battle scene object if it still exists.
        if (BattleMain._instance != null)
            BattleMain._instance.DeleteBattleMain();
    }

    /// <summary>
    /// A null packet leaves the window unfilled. The boss and tower-boss panels are set up before
    /// the map-type branch, so they can join any layout. Mineral-war and PvP battles return early:
    /// they get no boxes, exp, set points or bottom-tip handler, because their own panels carry the
    /// click. The first-clear box is created before the regular boxes.
    /// </summary>
    public void SetReport(M2C_BattleEnd protocol, _MAPDATA_ aMapData, _MAPAREADATA_.Type bMapType, bool firstTime = false)
    {
        if (protocol == null)
            return;
        m_MapData = aMapData;
        FirstRewardBox = null;
        m_SendData = protocol;
        m_MapType = bMapType;
        if (protocol.cBattleType == (byte)C2M_CreateBattle.BattleType.ACTIVITY_FIGHT_BOSS)
            ShowBossInfo();
        if (protocol.cBattleType == (byte)C2M_CreateBattle.BattleType.TOWER_BOSS)
            ShowTowerBossReport();
        if (bMapType == _MAPAREADATA_.Type.MineralWarPlunder)
        {
            SetMineralWar();
            return;
        }
        else if (m_SendData.cBattleType == (byte)C2M_CreateBattle.BattleType.PVP_1V1
            || m_SendData.cBattleType == (byte)C2M_CreateBattle.BattleType.PVP_3V3)
        {
            SetPVP();
            return;
        }
        if (firstTime)
        {
            DB_ITEM_DATA dbItemData = new DB_ITEM_DATA();
            dbItemData.ItemID = aMapData.uFirstRewardItemID;
            dbItemData.Num = aMapData.uFirstRewardItemNum;
            SetFirstReward(dbItemData);
        }

        SetBox();

        m_GetExp.text = "+" + protocol.iExp;
        m_GetFriendPoints.text = protocol.friendPoints.ToString();
        // Exp before the battle is the current total minus the exp gained. Example: m_lExp 1500
        // and iExp 200 give 1300, so the bar starts at the level and fill for 1300, and
        // RunPlayerExp later animates it up to 1500.
        byte oldLv = _EXPDATA_.g_PlayerExp.FindLevel((GData.PlayerParams.m_lExp - protocol.iExp));
        m_ExpBefore.fillAmount = _EXPDATA_.g_PlayerExp.GetExpRate(oldLv, GData.PlayerParams.m_lExp - protocol.iExp);
        m_GetRank.text = "Rank." + GData.PlayerParams.m_iLevel;
        // With set points the gains grid uses 250-wide cells to make room for the extra column;
        // without them the set-point block is hidden and cells widen to 400.
        if (protocol.iSetPoint > 0)
        {
            // Looks for an activity that is active at server time with type 34. Its target is the
            // group id used to find the first set-point row that has a sprite. If either lookup
            // fails, the plain text title is shown in place of the sprite.
            DB_ACTIVITY_DATA actData = GData.PlayerParams.m_Activities.FindAll((DB_ACTIVITY_DATA data) => { return data.IsActive(GData.ServerTime) && data.type == 34; }).FirstOrDefault();
            if(actData != null)
            {
                _SETPOINT_ xml = _GAMEDATA_<uint, _SETPOINT_>.GetDataList().FirstOrDefault(x=>x.uGroupID == actData.target && !string.IsNullOrEmpty(x.pSprite));
                if(xml != null)
                {
                    m_SetPointSprite.SetActive(true);
                    m_SetPointTitle.SetActive(false);
                    m_SetPointSprite.atlas = GData.dataLoadManager.LoadAtlas(xml.pAtlas, false);
                    m_SetPointSprite.spriteName = xml.pSprite;
                    m_SetPointSprite.MakePixelPerfect();
                }
                else
                {
                    m_SetPointSprite.SetActive(false);
                    m_SetPointTitle.SetActive(true);
                }
            }
            else
            {
                m_SetPointSprite.SetActive(false);
                m_SetPointTitle.SetActive(true);
            }

            m_SetPoint.SetActive(true);
            m_SetPointLabel.text = protocol.iSetPoint.ToString();
            m_GainGrid.cellWidth = 250f;
        }
        else
        {
            m_SetPoint.SetActive(false);
            m_GainGrid.cellWidth = 400f;
        }
        m_GainGrid.repositionNow = true;
        
        // Only for battle type 9: an extra alert whose text is string 10501 formatted with the
        // packet's score.
        if (m_SendData.cBattleType == 9)
        {
            var pvpWin = PopupWnd.Create(1009, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message);
            pvpWin.SetMessageData(string.Format(_STRINGDATA_.GetString(10501), m_SendData.nScore));
        }


        // On the standard path, tapping the bottom tip drives the whole tap sequence in
        // ClickToNext.
        UIEventListener.Get(m_BottomTip).onClick = (GameObject go) =>
        {
            ClickToNext();
        };
    }

    /// <summary>
    /// Builds every reward box in the scrolling grid. One index i reads bGetStars, bOldStars,
    /// unAchievementXIDs, unAchievementAwardXIDs and nAchievementAwardAmounts together. The bound
    /// is the smallest of 3, the star array length and the achievement id array length. A star
    /// award is made only when the achievement row exists, the old value is at most 1, this
    /// battle's value is 1, and the award item resolves.
    /// </summary>
    private void SetBox()
    {
        DB_MAP_DATA dbMapData = GData.PlayerParams.m_Maps.Values.FirstOrDefault(x => x.uMapXID == m_MapData.id);
        for (int i = 0; i < 3 && i < m_SendData.bGetStars.Length && i < m_MapData.unAchievementXIDs.Length; i++)
        {
            _ACHIEVEMENTDATA_ achievementXml = _GAMEDATA_<uint, _ACHIEVEMENTDATA_>.GetData(m_MapData.unAchievementXIDs[i]);
            if (achievementXml != null && m_SendData.bOldStars[i] <= 1 && m_SendData.bGetStars[i] == 1)
            {
                _ITEMDATA_ item = _GAMEDATA_<uint, _ITEMDATA_>.GetData(m_MapData.unAchievementAwardXIDs[i]);
                if (item != null)
                {
                    GetStarAward award = new GetStarAward();
                    award.Index = i;
                    // The player's own record of this map supplies the uid later sent with the
                    // reward request; it falls back to 0 when no record matches.
                    award.MaplUID = dbMapData != null ? dbMapData.lUID : 0;
                    award.ItemXml = item;
                    award.nNum = m_MapData.nAchievementAwardAmounts[i];
                    m_GetStarAwards.Add(award);
                }
            }
        }

        foreach (GetStarAward starAward in m_GetStarAwards)
        {

            DB_ITEM_DATA item = new DB_ITEM_DATA();
            item.ItemID = starAward.ItemXml.id;
            item.Num = starAward.nNum;
            Box box = GData.dataLoadManager.LoadUI<Box>("THSGUIEx/BattleWnd/Box", true);
            box.transform.parent = m_BoxGrid.transform;
            box.transform.localPosition = Vector3.zero;
            // The fourth argument to SetBoxData is true only for star-award boxes. Hero, item,
            // equipment and first-clear boxes pass false.
            box.SetBoxData(null, item, null, true);
            box.m_BattleBtnDelegate = OnBoxClick;
            m_Boxes.Add(box);
        }

        foreach (DB_HERO_DATA heroData in m_SendData.GetAward.HeroDatas)
        {
            // Entries whose game data resolves to null are skipped and get no box. The same rule
            // applies to items and equipment below.
            if (heroData.HeroData == null) continue;
            Box box = GData.dataLoadManager.LoadUI<Box>("THSGUIEx/BattleWnd/Box", true);
            box.transform.parent = m_BoxGrid.transform;
            box.transform.localPosition = Vector3.zero;
            box.SetBoxData(heroData, null, null, false);
            box.m_BattleBtnDelegate = OnBoxClick;
            m_Boxes.Add(box);
        }
        foreach (DB_ITEM_DATA itemData in m_SendData.GetAward.ItemDatas)
        {
            if (itemData.ItemData == null) continue;
            Box box = GData.dataLoadManager.LoadUI<Box>("THSGUIEx/BattleWnd/Box", true);
            box.transform.parent = m_BoxGrid.transform;
            box.transform.localPosition = Vector3.zero;
            box.SetBoxData(null, itemData, null, false);
            box.m_BattleBtnDelegate = OnBoxClick;
            m_Boxes.Add(box);
        }
        foreach (DB_EQUIP_DATA equipData in m_SendData.GetAward.EquipDatas)
        {
            if (equipData.EquipData == null) continue;
            Box box = GData.dataLoadManager.LoadUI<Box>("THSGUIEx/BattleWnd/Box", true);
            box.transform.parent = m_BoxGrid.transform;
            box.transform.localPosition = Vector3.zero;
            box.SetBoxData(null, null, equipData, false);
            box.m_BattleBtnDelegate = OnBoxClick;
            m_Boxes.Add(box);
        }

        // After new children are added the grid is repositioned and the scroll view and slider are
        // reset, so the list opens at its start.
        m_BoxGrid.repositionNow = true;
        m_BoxScrollView.ResetScrollbars();
        m_UISlider.value = 0f;
    }
    /// <summary>
    /// Mineral-war layout. The back-to-town button is destroyed and the bottom tip's collider is
    /// disabled, so ClickToNext cannot run. The only way out is a click on the mineral panel, which
    /// goes to ClickBackToStageWnd. The time label copies the battle UI's timer when the battle
    /// scene still exists.
    /// </summary>
    private void SetMineralWar()
    {
        Destroy(m_BackToTown);
        m_MineralWar.SetActive(true);
        m_GetMineral.text = m_SendData.nScore.ToString();
        if (BattleMain._instance != null)
            m_MineralWarTime.text = BattleMain._instance._battleMainUI.m_PVPTime.text;
        m_BottomTip.GetComponent<BoxCollider>().enabled = false;
        UIEventListener.Get(m_MineralWar).onClick = (button) =>
        {
            ClickBackToStageWnd();
        };
    }
    private void SetPVP()
    {
        Destroy(m_BackToTown);
        m_BottomTip.GetComponent<BoxCollider>().enabled = false;
        m_PVP.SetActive(true);
        // The gain is the new score minus the score held in the player's PvP info. Example: new
        // 1250 and held 1200 show "1250(+50)". The new-best marker appears when the new score
        // exceeds the held maximum.
        int scoreGain = m_SendData.nScore - GData.PlayerParams.m_MainPVPInfo.PlayerPVP.nScore;
        m_GetPVPScore.text = m_SendData.nScore.ToString() + "(+" + scoreGain + ")";
        if (m_SendData.nScore > GData.PlayerParams.m_MainPVPInfo.PlayerPVP.nMaxScore)
            m_GetNetPVPScore.SetActive(true);
        if (BattleMain._instance != null)
        {
            int star = 0;
            if (m_SendData.cBattleType == (byte)TELRELIN.Network.Protocols.GameClient.GameServer.C2M_CreateBattle.BattleType.PVP_1V1)
            {
                // In 1v1, stars come from DEATH records with target 0 on the left side: star = 4 −
                // deaths, capped at 3. Examples: 0 deaths gives 4, capped to 3; 1 death gives 3; 2
                // deaths give 2; 5 deaths give −1, so no star is lit.
                int iDeadNum = BattleMain._instance.authDatas.Where(x => x.cAction == (byte)TELRELIN.Network.Protocols.GameClient.GameServer.BattleResultAuthData.Action.DEATH).Where(x => x.cTarget == 0).Where(x => x.isLeft == true).ToList().Count;
                star = (4 - iDeadNum) >= 4 ? 3 : (4 - iDeadNum);
                // The achievement labels take consecutive string ids starting at 1760 for 1v1, and
                // at 1763 for 3v3 below.
                for (uint j = 0; j < m_PVPAch.Length; j++)
                {
                    uint id = 1760 + j;
                    m_PVPAch[j].text = _STRINGDATA_.GetString(id);
                }
            }

            if (m_SendData.cBattleType == (byte)TELRELIN.Network.Protocols.GameClient.GameServer.C2M_CreateBattle.BattleType.PVP_3V3)
            {
                // In 3v3, the star count is the number of USE_SKILL records, with no cap. Any
                // count at or above the number of star sprites lights all of them.
                star = BattleMain._instance.authDatas.FindAll(x => x.cAction == (byte)TELRELIN.Network.Protocols.GameClient.GameServer.BattleResultAuthData.Action.USE_SKILL).Count;
                for (uint j = 0; j < m_PVPAch.Length; j++)
                {
                    uint id = 1763 + j;
                    m_PVPAch[j].text = _STRINGDATA_.GetString(id);
                }
            }

            // The first `star` slots get the earned-star sprite and the rest get the unearned one.
            // No star sprite is changed when the battle scene is gone.
            for (int j = 0; j < m_PVPStar.Length; j++)
            {
                if (j < star)
                    m_PVPStar[j].spriteName = "Battle (19)";
                else
                    m_PVPStar[j].spriteName = "Battle (18)";
            }
        }
        UIEventListener.Get(m_PVP).onClick = (button) =>
        {
            ClickBackToStageWnd();
        };
    }
    /// <summary>
    /// Ignored when the item does not resolve or its id is 0, so FirstRewardBox stays null and
    /// ShowGetResource skips the first-reward stage. The box is marked with ShowFirst and joins the
    /// same grid as the regular boxes.
    /// </summary>
    internal void SetFirstReward(DB_ITEM_DATA dbItemData)
    {
        if (dbItemData.ItemData == null || dbItemData.ItemData.id == 0)
            return;
        this.FirstRewardBox = GData.dataLoadManager.LoadUI<Box>("THSGUIEx/BattleWnd/Box", true);
        this.FirstRewardBox.transform.parent = m_BoxGrid.transform;
        this.FirstRewardBox.transform.localPosition = Vector3.zero;
        this.FirstRewardBox.SetBoxData(null, dbItemData, null, false);
        this.FirstRewardBox.ShowFirst();
        FirstRewardBox.m_BattleBtnDelegate = this.OnBoxClick;
        FirstRewardBox.SetActive(true);
        m_BoxGrid.repositionNow = true;
        m_BoxScrollView.ResetScrollbars();
        m_UISlider.value = 0f;
    }
    private void OnBoxClick(Box box)
    {
        // Responds only once m_Gift is active, the same flag OpenAllBox uses to skip boxes already
        // shown. Hero data wins over equipment, and equipment wins over item, when a box holds
        // more than one.
        if (!box.m_Gift.activeSelf)
            return;
        if (box.m_HeroData != null)
            PopupWnd.Create(559, PopupWnd.MainType.Alert, PopupWnd.MinorType.UnitsMessage).SetUnitsMessageData(new DB_HERO_DATA[]{box.m_HeroData},box.m_HeroData.HeroData.pName);
        else if (box.m_EquipData != null)
            PopupWnd.Create(1524, PopupWnd.MainType.Alert, PopupWnd.MinorType.UnitsMessage).SetUnitsMessageData(new DB_EQUIP_DATA[] { box.m_EquipData }, box.m_EquipData.EquipData.pName);
        else if (box.m_ItemData != null)
            PopupWnd.Create(2028, PopupWnd.MainType.Alert, PopupWnd.MinorType.UnitsMessage).SetUnitsMessageData(new DB_ITEM_DATA[] { box.m_ItemData }, box.m_ItemData.ItemData.pName);
        return;
    }
    /// <summary>
    /// Steps a private exp counter up by 1 each frame, from the pre-battle total to the current
    /// total. Each step redraws the bar from that value's level and rate, and plays a sound
    /// whenever the fill lands on 0. Example: a gain of 200 takes 200 frames. A skip jumps straight
    /// to the current total, and hiding m_CalcResult stops the loop early.
    /// </summary>
    IEnumerator RunPlayerExp(int iExp)
    {
        long iChangeExp = GData.PlayerParams.m_lExp - iExp;
        while (GData.PlayerParams.m_lExp > iChangeExp && m_CalcResult.activeSelf)
        {
            if (m_StopPerforming)
                iChangeExp = GData.PlayerParams.m_lExp;
            else
                iChangeExp++;
            byte cOldLV = _EXPDATA_.g_PlayerExp.FindLevel(iChangeExp);
            m_ExpBefore.fillAmount = _EXPDATA_.g_PlayerExp.GetExpRate(cOldLV, iChangeExp);
            if (m_ExpBefore.fillAmount == 0)
                GData.PlayAudioClip("04b", null);
            yield return new WaitForEndOfFrame();
        }
        // Clearing the handle tells ClickToNext that the exp animation has finished.
        m_RunPlayerExpCoroutine = null;
        yield break;
    }
    /// <summary>
    /// Reveals rewards and then counts up money. It waits 1 s, then reveals each box with an
    /// effect, leaving 0.4 s between boxes. If there is a first-clear box, its tip tween plays,
    /// then the box is shown after the tween duration and revealed 1 s later. After a skip, every
    /// wait is bypassed and the whole sequence finishes in one pass.
    /// </summary>
    IEnumerator ShowGetResource()
    {
        allBoxOpen = false;
        if (!m_StopPerforming)
            yield return new WaitForSeconds(1);
        foreach (Box aBox in m_Boxes)
        {
            GData.CreateEffectObject("Data/par/Sys_effect/sys_box", aBox.transform, 0.6f, new Vector3(0, 0, -10));
            aBox.ShowData();
            if (!m_StopPerforming)
                yield return new WaitForSeconds(0.4f);
        }

        if (FirstRewardBox != null)
        {
            m_FirstRewarTipTween.ResetToPlay(true);
            if (!m_StopPerforming)
                yield return new WaitForSeconds(m_FirstRewarTipTween.duration);
            GData.CreateEffectObject("Data/par/Sys_effect/sys_box", FirstRewardBox.transform, 0.6f, new Vector3(0, 0, -5));
            FirstRewardBox.SetActive(true);
            if (!m_StopPerforming)
                yield return new WaitForSeconds(1);
            FirstRewardBox.ShowData();
        }

        if (m_GetMoney != null && m_GetMoney.gameObject.activeSelf)
            m_GetMoney.text = m_SendData.iMoney.ToString();
        // The money total is the packet's money plus, for every item box whose item type is 4, Num
        // × uParam1[0]. Each such box also starts a coin flying from the box toward the money
        // label.
        int nGetMoney = m_SendData.iMoney;
        foreach (Box box in m_Boxes)
        {
            if (box.m_ItemData != null)
            {
                _ITEMDATA_ data = _GAMEDATA_<uint, _ITEMDATA_>.GetData(box.m_ItemData.ItemID);
                if (data != null && data.cType == 4)
                {
                    StartCoroutine(ShowMoneyEffect(box.transform.position));
                    nGetMoney += box.m_ItemData.Num * (int)data.uParam1[0];
                }
            }
        }
        // Counts up in roughly 100 steps when the total exceeds 100, otherwise by 1. Example: 2550
        // gives 2550/100f = 25.5, which rounds to 26; after 98 steps the counter reads 2548, and
        // the 99th step is clamped to 2550, with 0.02 s per step. A total of 0 or less skips the
        // loop.
        int nAddMoney = nGetMoney > 100 ? System.Convert.ToInt32(System.Math.Round(nGetMoney / 100f)) : 1;
        int nNowMoney = 0;
        while (nNowMoney < nGetMoney)
        {
            if (m_StopPerforming)
                nNowMoney = nGetMoney;
            else
                nNowMoney += nAddMoney;
            if (nNowMoney > nGetMoney)
                nNowMoney = nGetMoney;
            // The count-up stops as soon as the money label is missing or hidden.
            if (m_GetMoney != null && m_GetMoney.gameObject.activeSelf)
                m_GetMoney.text = nNowMoney.ToString();
            else
                break;
            if (!m_StopPerforming)
                yield return new WaitForSeconds(0.02f);
        }
        if (m_GetMoney != null && m_GetMoney.gameObject.activeSelf)
            m_GetMoney.text = nGetMoney.ToString();
        if (!m_StopPerforming)
            yield return new WaitForSeconds(1);
        // Marks the reveal as complete and clears the handle, so the next tap in ClickToNext moves
        // on.
        allBoxOpen = true;
        m_ShowGetResourceCoroutine = null;
        yield break;
    }
    /// <summary>
    /// The coin starts at the box's x and y with z set to −1500. It then eases toward
    /// m_MoneyTransform with SmoothDamp for at most about 50 steps of 0.01 s. A skip snaps it onto
    /// the target.
    /// </summary>
    IEnumerator ShowMoneyEffect(Vector3 v3)
    {
        GameObject effectObject = GData.CreateEffectObject("Data/par/Sys_effect/sys_coin01", m_MoneyTransform, 1f);
        if (effectObject == null)
            yield break;
        effectObject.transform.position = new Vector3(v3.x, v3.y, -1500);
        Vector3 velocity = Vector3.zero;
        for (float _fDeltaTime = 0.0f; _fDeltaTime <= 0.5f; _fDeltaTime += 0.01f)
        {
            if (effectObject.gameObject == null)
                yield break;

            if (m_StopPerforming)
            {
                effectObject.transform.position = m_MoneyTransform.position;
                yield break;
            }
            effectObject.transform.position = Vector3.SmoothDamp(effectObject.transform.position, m_MoneyTransform.position, ref velocity, 0.15f);
            yield return new WaitForSeconds(0.01f);
        }
        yield break;
    }
    /// <summary>
    /// Reveals every box whose m_Gift is not yet active, with the same effect as the timed reveal,
    /// and marks all boxes open.
    /// </summary>
    private void OpenAllBox()
    {
        foreach (Box aBox in m_Boxes)
        {
            if (aBox.m_Gift.activeSelf)
                continue;
            GData.CreateEffectObject("Data/par/Sys_effect/sys_box", aBox.transform, 0.6f, new Vector3(0, 0, -5));
            aBox.ShowData();
        }
        allBoxOpen = true;
    }
    /// <summary>
    /// Plays the map's finish talk the first time, with OnDialogFinish as its callback; on later
    /// calls it calls OnDialogFinish directly. If no dialog window came back and a helper friend is
    /// named, it goes straight on to ClickToNext. Because m_ShowDialog is already true by then,
    /// that call reaches the friend-offer branch.
    /// </summary>
    private void ShowDialog()
    {
        DialogWnd win = null;
        if (IsLastMapNew)
        {
            IsLastMapNew = false;
            win = DialogWnd.Create(m_MapData.uFinishBattleTalk, OnDialogFinish, true);
        }
        else
            OnDialogFinish();

        if (win == null && BattleMain._instance.battleFriendName != null)
            ClickToNext();
    }
    /// <summary>
    /// Starts the victory music, the exp bar and the win effect for every battle type.
    /// </summary>
    private void ShowReportResult()
    {
        StartCoroutine(GData.SetBGM("109", true));
        m_CalcResult.SetActive(true);
        m_RunPlayerExpCoroutine = StartCoroutine(RunPlayerExp(m_SendData.iExp));
        GData.CreateEffectObject("Data/par/Sys_effect/sys_win2", this.transform, 30f, new Vector3(0, 0, -5));
        // Mineral-war and PvP map types stop here, so they get no star row and no reward reveal,
        // and m_ShowGetResourceCoroutine stays null.
        if (m_MapType == _MAPAREADATA_.Type.MineralWarPlunder
            || m_MapType == _MAPAREADATA_.Type.PVP_1V1
            || m_MapType == _MAPAREADATA_.Type.PVP_3V3)
            return;
        DB_MAP_DATA map = GData.PlayerParams.m_Maps.Values.FirstOrDefault(x => x.uMapXID == m_MapData.id);
        for (int i = 0; i < 3 && i < m_SendData.bGetStars.Length && i < m_MapData.unAchievementXIDs.Length; i++)
        {
            _ACHIEVEMENTDATA_ data = _GAMEDATA_<uint, _ACHIEVEMENTDATA_>.GetData(m_MapData.unAchievementXIDs[i]);
            if (data != null)
            {
                // A star earned before is lit at once. A star newly earned plays a sound and an
                // effect, and ShowEffect lights it when the effect ends or a skip removes it. Any
                // other star gets the unearned sprite.
                if (m_SendData.bOldStars[i] >= 1)
                    m_GetStars[i].spriteName = "Battle (19)";
                else if (m_SendData.bGetStars[i] == 1)
                {
                    GData.PlayAudioClip("04a", null);
                    StartCoroutine(ShowEffect(GData.CreateEffectObject("Data/par/Sys_effect/sys_win1", m_GetStars[i].transform, 0.6f, Vector3.zero), i));

                }
                else
                    m_GetStars[i].spriteName = "Battle (18)";

                m_StarAchievements[i].text = data.stComment;


            }
        }
        // The reward reveal starts after the star effects have been launched, so both run at the
        // same time.
        m_ShowGetResourceCoroutine = StartCoroutine(ShowGetResource());
    }

    /// <summary>
    /// Without a helper friend, finishing the dialog leaves the report. With one, the window stays
    /// open and the next tap reaches the friend offer in ClickToNext.
    /// </summary>
    private void OnDialogFinish()
    {
        if (BattleMain._instance.battleFriendName == null)
            ClickBackToStageWnd();
    }

    /// <summary>
    /// Returns silently for someone who is already a friend or for the player's own invite id.
    /// Shows alert 4420 or 4421 when the id is already in one of the two pending lists. Otherwise
    /// it posts a search packet for the id.
    /// </summary>
    public void SendInviteData(string pFriendID)
    {
        if (GData.PlayerParams.m_Friends.ContainsKey(pFriendID))
            return;
        if (GData.PlayerParams.m_pInviteId == pFriendID)
            return;
        if (GData.PlayerParams.m_CheckAddFriendList.ContainsKey(pFriendID))
        {
            PopupWnd.Create(3006, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message).SetMessageData(4420);
            return;
        }
        if (GData.PlayerParams.m_CheckFriendList.ContainsKey(pFriendID))
        {
            PopupWnd.Create(3006, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message).SetMessageData(4421);
            return;
        }
        C2M_FriendIDSearch protocol = new C2M_FriendIDSearch();
        protocol.pInviteId = pFriendID;
        MainScreenControll.g_Instance.PostPacket(protocol, true);
    }

    private void ClickBackToTown()
    {
        // The window is destroyed first, which also tears down the battle scene through OnDestroy,
        // and then the town opens.
        DestroyImmediate(gameObject);
        MainScreenControll.g_Instance.TownOnClick(null);
    }
    /// <summary>
    /// One tap advances one stage. The first tap only sets m_StopPerforming; if either coroutine is
    /// still running it returns, and those coroutines then rush to their end. Later taps open the
    /// level-up window once, then the dialog once, then handle the helper friend. A missing helper,
    /// an existing friend or an assister NPC leads straight back. Otherwise the friend offer
    /// appears with ClickBackToStageWnd as its callback, and clearing the name makes later taps in
    /// this stage do nothing.
    /// </summary>
    private void ClickToNext()
    {
        if (!m_StopPerforming)
        {
            m_StopPerforming = true;
            if (m_RunPlayerExpCoroutine != null || m_ShowGetResourceCoroutine != null)
                return;
        }
        if (m_ShowLVWndFlag)
        {
            m_LevelUpWnd.SetActive(true);
            m_LevelUpWnd.PlayAnimationArrow();
            m_ShowLVWndFlag = false;
            return;
        }
        else if (!m_ShowDialog)
        {
            m_ShowDialog = true;
            ShowDialog();
            return;
        }
        else
        {
            string battleFriendName = BattleMain._instance.battleFriendName;
            if (battleFriendName != null)
            {
                HERO_HELPER_DATA helperData = null;
                CUIHeroHelper.HERO_HELPER_DICT.TryGetValue(BattleMain._instance.battleFriendName, out helperData);
                if (helperData == null || GData.PlayerParams.m_Friends.ContainsKey(helperData._inviteID) || TELRELIN.Network.Protocols.ALL_DEFINE.IsAssisterNpc(helperData._inviteID))
                {
                    ClickBackToStageWnd();
                }
                else
                {
                    GData.SearchResponse(new DB_FRIEND_DATA()
                    {
                        pFriendName = helperData._playerName,
                        pFriendID = helperData._inviteID,
                        Leader = helperData._dbHeroDataLeader,
                        iLevel = helperData._dbHeroDataLeader.level
                    }, ClickBackToStageWnd);
                    BattleMain._instance.battleFriendName = null;
                }
            }
        }
    }

    /// <summary>
    /// Leaves the report. If the main map window is open, its back handler is pushed first. The
    /// window is then destroyed, and the plain fields read afterward still hold their values on the
    /// managed object. A newcomer item task redirects to the item-finding window through
    /// BackItemFind; otherwise the map type picks the destination. Afterward, the optional
    /// set-point alert, the star-reward request and an asset unload always run.
    /// </summary>
    private void ClickBackToStageWnd()
    {
        if (MainMapWnd.g_Instance != null)
            MainScreenControll.g_Instance.m_BackEvent.Push(new MainScreenControll.BackEvent(MainMapWnd.g_Instance.OnBackBtn));
        DestroyImmediate(gameObject);

        if (!BackItemFind())
        {
            switch (m_MapType)
            {
                case _MAPAREADATA_.Type.Main:
                    MainScreenControll.g_Instance.OpenMainStageWindow(true, false);
                    break;
                case _MAPAREADATA_.Type.Activity:
                case _MAPAREADATA_.Type.ActivityWorldBoss:
                    MainScreenControll.g_Instance.OpenMainStageWindow(false, true);
                    break;
                case _MAPAREADATA_.Type.Favorite:
                    // Reopens the hostel only when none is open. The back-event stack is cleared,
                    // and the hero is chosen by the id stored in PlayerPrefs under
                    // "HostelHeroXID"; heroData stays null when no owned hero matches.
                    if (Hostel.g_Instance == null)
                    {
                        MainScreenControll.g_Instance.m_BackEvent.Clear();
                        int HeroID = PlayerPrefs.GetInt("HostelHeroXID");
                        DB_HERO_DATA heroData = GData.PlayerParams.m_Heros.Values.FirstOrDefault(r => r.heroID == HeroID);
                        Hostel.Create(BackAction, heroData);
                    }
                    break;
                case _MAPAREADATA_.Type.FightTogether:
                    MainScreenControll.g_Instance.CO_opOnClick(null);
                    break;
                case _MAPAREADATA_.Type.Support:
                    MainScreenControll.g_Instance.MultiOnClick(null);
                    break;
                case _MAPAREADATA_.Type.WorldBoss:
                    MainScreenControll.g_Instance.ActivityFightBossOnClick(null);
                    break;
                case _MAPAREADATA_.Type.MineralWarPlunder:
                    {//資源戰死亡返回資源戰場景
                        C2M_GetMineralWarData protocol = new C2M_GetMineralWarData();
                        protocol.bDataType = 3;
                        // Sends data type 3 with the city number taken from the battle-end packet.
                        protocol.bCityType = (byte)m_SendData.nCity;
                        MainScreenControll.g_Instance.PostPacket(protocol, true);
                    }
                    break;
                case _MAPAREADATA_.Type.MineralWarMining:
                    {//資源戰採礦死亡返回資源戰採礦
                        C2M_GetMineralWarData protocol = new C2M_GetMineralWarData();
                        protocol.bMapType = (byte)m_MapType;
                        MainScreenControll.g_Instance.PostPacket(protocol, true);
                    }
                    break;
                case _MAPAREADATA_.Type.Tower:
                    MainScreenControll.g_Instance.EnterTower();
                    break;
                case _MAPAREADATA_.Type.PVP_1V1:
                case _MAPAREADATA_.Type.PVP_3V3:
                    C2M_GetPVPRank protocol2 = new C2M_GetPVPRank();
                    if (m_SendData.cBattleType == 10)
                        protocol2.ActivityType = 36;//項的錦標的維系是36
                    else if (m_SendData.cBattleType == 11)
                        protocol2.ActivityType = 37;//劍類的錦標的維系是37
                    MainScreenControll.g_Instance.PostPacket(protocol2, true);
                    break;
            }
        }
        if (m_ShowSetPointFlag)
        {
            PopupWnd.Create(3006, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message).SetMessageData(9012);
        }
        SendGetAchievementReward();

        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Destroys any previous instance first; because Destroy is deferred, the old object lingers
    /// until the end of the frame. A null packet still destroys the old window and then returns
    /// null. The level-up check compares the player's current level with the packet's old level.
    /// When the level rose, the bottom tip is hidden until the level-up window's callback shows it
    /// again, and the back-to-town button is rerouted to ClickToNext.
    /// </summary>
    public static BattleReportWin CreateBatteReportWin(M2C_BattleEnd protocol, _MAPDATA_ aMapData, _MAPAREADATA_.Type bMapType, bool firstTime = false)
    {
        if (g_Instance != null)
            Destroy(g_Instance.gameObject);
        if (protocol == null)
            return null;
        g_Instance = GData.dataLoadManager.LoadUI<BattleReportWin>("THSGUIEx/BattleWnd/BattleReportWin", true);
        g_Instance.transform.parent = GData.m_MainPanel.transform;
        g_Instance.transform.localPosition = new Vector3(0, -10, -500f);
        g_Instance.SetReport(protocol, aMapData, bMapType, firstTime);
        ushort newLevel = (ushort)GData.PlayerParams.m_iLevel;
        ushort oldLevel = protocol.playerOldLevel;
        if (newLevel > oldLevel)
        {
            g_Instance.m_ShowLVWndFlag = true;
            g_Instance.m_LevelUpWnd.SetData(oldLevel, newLevel, (ushort)protocol.oldAP, (ushort)GData.PlayerParams.GetEnergyLimit(), delegate
            {
                g_Instance.m_BottomTip.SetActive(true);
            });
            g_Instance.m_BottomTip.SetActive(false);
            UIEventListener.Get(g_Instance.m_BackToTown).onClick = delegate(GameObject go)
            {
                g_Instance.ClickToNext();
            };
            //AppsFlyer新手引導=>玩家等級=達到某等級流程追蹤事件。
            if (AppsFlyerManager.g_Ready)
            {
                AppsFlyerManager.g_Instance.TrackLevelEvent();
            }
        }
        return g_Instance;
    }

    /// <summary>
    /// One newly earned star award: its slot index, the uid of the player's record for this map,
    /// the award item row and the amount.
    /// </summary>
    private class GetStarAward
    {
        public int Index;
        public long MaplUID;
        public _ITEMDATA_ ItemXml;
        public int nNum;
    }

    /** BOSS战 **/
    public void ShowBossInfo()
    {
        _MONSTERDATA_ monster = _GAMEDATA_<uint, _MONSTERDATA_>.GetData(m_MapData.uBoss);
        if (monster == null)
            return;
        DB_FIGHTBOSSINFO_DATA proto = m_SendData.targetFightBossInfo;
        if (proto.bossData == null || proto.awardData == null)
            return;
        m_StarBox.SetActive(false);

        m_BossInfoBox.SetActive(true);
        HeroUnit monsterUnit = HeroUnit.Create(m_BossUnitTrans.transform);
        monsterUnit.transform.localScale = Vector3.one;
        monsterUnit.GetComponent<BoxCollider>().enabled = false;
        monsterUnit.m_MainBossIcon.SetActive(true);
        SetPropertySpriteName((OrderObject.EquipParamType)monster.attr);
        monsterUnit.m_HeroPic.atlas = GData.dataLoadManager.LoadAtlas("Data/ICON/merc1/merc1", false);
        monsterUnit.m_HeroPic.spriteName = monster.pSprite;

        if (proto.bossData.iHp == 0)
        {
            m_BossTitle.text = string.Empty;
            m_HPFill.fillAmount = 0 / monster.iHP[0];
            m_HPValue.text = "0" + " / " + monster.iHP[0];
            m_EndTime.text = "00 00 00";
            SetMVPName(proto);
            m_KOIcon.SetActive(true);
        }
        else
        {
            m_WinIcon.SetActive(false);
            m_BossTitle.text = m_MapData.pName;
            m_HPFill.fillAmount = (float)proto.bossData.iHp / monster.iHP[0];
            m_HPValue.text = proto.bossData.iHp + " / " + monster.iHP[0];
            SetMVPName(proto);
            m_KOIcon.SetActive(false);
            TimeSpan ts = proto.bossData.DeathTime - GData.ServerTime;
            // Only the hours, minutes and seconds parts of the TimeSpan are shown, each as two
            // digits separated by spaces. Example: 1:05:09 gives "01 05 09", and 0:00:30 gives "00
            // 00 30". When no part is positive, the label keeps its previous text.
            if (ts.Hours > 0)
            {
                m_EndTime.text = ts.Hours.ToString("00") + " " + ts.Minutes.ToString("00") + " " + ts.Seconds.ToString("00");
            }
            else if (ts.Minutes > 0)
            {
                m_EndTime.text = "00" + " " + ts.Minutes.ToString("00") + " " + ts.Seconds.ToString("00");
            }
            else if (ts.Seconds > 0)
            {
                m_EndTime.text = "00" + " " + "00" + " " + ts.Seconds.ToString("00");
            }
        }
    }

    /// <summary>
    /// Tower version of the boss panel. The MVP name comes directly from the packet. The HP fill is
    /// nHealth divided by the monster's first HP entry: 2500 of 10000 gives 0.25. A health of 0
    /// shows the win icon and KO mark.
    /// </summary>
    private void ShowTowerBossReport()
    {
        _MONSTERDATA_ monster = _GAMEDATA_<uint, _MONSTERDATA_>.GetData(m_MapData.uBoss);
        if (monster == null)
            return;
        DB_TOWER_BOSS_DATA proto = m_SendData.towerBattleInfo.dbTowerBossData;
        if (proto == null)
            return;
        m_StarBox.SetActive(false);

        m_BossInfoBox.SetActive(true);
        HeroUnit monsterUnit = HeroUnit.Create(m_BossUnitTrans.transform);
        monsterUnit.transform.localScale = Vector3.one;
        monsterUnit.GetComponent<BoxCollider>().enabled = false;
        monsterUnit.m_MainBossIcon.SetActive(true);
        SetPropertySpriteName((OrderObject.EquipParamType)monster.attr);
        monsterUnit.m_HeroPic.atlas = GData.dataLoadManager.LoadAtlas("Data/ICON/merc1/merc1", false);
        monsterUnit.m_HeroPic.spriteName = monster.pSprite;
        m_MVPLabel.text = m_SendData.towerBattleInfo.stMVPName;
        m_HPFill.fillAmount = (float)proto.nHealth / monster.iHP[0];
        m_HPValue.text = proto.nHealth + " / " + monster.iHP[0];
        if (proto.nHealth == 0)
        {
            m_WinIcon.SetActive(true);
            m_BossTitle.text = string.Empty;
            m_KOIcon.SetActive(true);
        }
        else
        {
            m_WinIcon.SetActive(false);
            m_BossTitle.text = m_MapData.pName;
            m_KOIcon.SetActive(false);
        }
        m_EndTime.text = "00 00 00";
    }

    /// <summary>
    /// Builds the MVP label from the fight-boss rows in the map's special award group that have a
    /// non-empty pMVP. If any exist, the label is cleared and each type appends one name followed
    /// by a space. Discoverer uses the position of the boss's discoverer id in InviteIds. The other
    /// types take the first position of the highest value in their stat array: SingleHits [300,
    /// 900, 900] gives index 1, so InviteNames[1]. A highest value of 0 appends nothing.
    /// </summary>
    private void SetMVPName(DB_FIGHTBOSSINFO_DATA data)
    {
        List<_FIGHTBOSS_> listFightBoss = _GAMEDATA_<uint, _FIGHTBOSS_>.GetDataList().ToList().FindAll(x => x.uGroupID == m_MapData.uSpecialAwardID);
        if (listFightBoss == null)
            return;
        List<_FIGHTBOSS_> listSpecial = listFightBoss.FindAll(x => !string.IsNullOrEmpty(x.pMVP));
        if (listSpecial.Count > 0)
        {
            m_MVPLabel.text = string.Empty;
        }
        foreach (_FIGHTBOSS_ fight in listSpecial)
        {
            int index = 0;
            int iMaxScore = 0;
            switch (fight.eType)
            {
                case _FIGHTBOSS_.Type.Discoverer:
                    index = data.awardData.InviteIds.ToList().IndexOf(data.bossData.sPlayerInviteId);
                    if (index != -1)
                        if (!string.IsNullOrEmpty(data.InviteNames.ElementAtOrDefault(index)))
                            m_MVPLabel.text += data.InviteNames.ElementAtOrDefault(index) + " ";
                    break;
                case _FIGHTBOSS_.Type.SingleHit:
                    iMaxScore = data.awardData.SingleHits.ToList().OrderByDescending(x => x).Select(x => x).FirstOrDefault();
                    if (iMaxScore != 0)
                    {
                        index = data.awardData.SingleHits.ToList().IndexOf(iMaxScore);
                        if (index != -1)
                            if (!string.IsNullOrEmpty(data.InviteNames.ElementAtOrDefault(index)))
                                m_MVPLabel.text += data.InviteNames.ElementAtOrDefault(index) + " ";
                    }
                    break;
                case _FIGHTBOSS_.Type.HeapHit:
                    iMaxScore = data.awardData.HeapHits.ToList().OrderByDescending(x => x).Select(x => x).FirstOrDefault();
                    if (iMaxScore != 0)
                    {
                        index = data.awardData.HeapHits.ToList().IndexOf(iMaxScore);
                        if (index != -1)
                            if (!string.IsNullOrEmpty(data.InviteNames.ElementAtOrDefault(index)))
                                m_MVPLabel.text += data.InviteNames.ElementAtOrDefault(index) + " ";
                    }
                    break;
                case _FIGHTBOSS_.Type.SkillHit:
                    iMaxScore = data.awardData.SkillHits.ToList().OrderByDescending(x => x).Select(x => x).FirstOrDefault();
                    if (iMaxScore != 0)
                    {
                        index = data.awardData.SkillHits.ToList().IndexOf(iMaxScore);
                        if (index != -1)
                            if (!string.IsNullOrEmpty(data.InviteNames.ElementAtOrDefault(index)))
                                m_MVPLabel.text += data.InviteNames.ElementAtOrDefault(index) + " ";
                    }
                    break;
                case _FIGHTBOSS_.Type.NormalHit:
                    iMaxScore = data.awardData.NormalHits.ToList().OrderByDescending(x => x).Select(x => x).FirstOrDefault();
                    if (iMaxScore != 0)
                    {
                        index = data.awardData.NormalHits.ToList().IndexOf(iMaxScore);
                        if (index != -1)
                            if (!string.IsNullOrEmpty(data.InviteNames.ElementAtOrDefault(index)))
                                m_MVPLabel.text += data.InviteNames.ElementAtOrDefault(index) + " ";
                    }
                    break;
                case _FIGHTBOSS_.Type.ChallengeNum:
                    iMaxScore = data.awardData.ChallengeNums.ToList().OrderByDescending(x => x).Select(x => x).FirstOrDefault();
                    if (iMaxScore != 0)
                    {
                        index = data.awardData.ChallengeNums.ToList().IndexOf(iMaxScore);
                        if (index != -1)
                            if (!string.IsNullOrEmpty(data.InviteNames.ElementAtOrDefault(index)))
                                m_MVPLabel.text += data.InviteNames.ElementAtOrDefault(index) + " ";
                    }
                    break;
                case _FIGHTBOSS_.Type.SkillNum:
                    iMaxScore = data.awardData.SkillNums.ToList().OrderByDescending(x => x).Select(x => x).FirstOrDefault();
                    if (iMaxScore != 0)
                    {
                        index = data.awardData.SkillNums.ToList().IndexOf(iMaxScore);
                        if (index != -1)
                            if (!string.IsNullOrEmpty(data.InviteNames.ElementAtOrDefault(index)))
                                m_MVPLabel.text += data.InviteNames.ElementAtOrDefault(index) + " ";
                    }
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Maps the monster's element to its icon sprite. Any type not listed leaves the previous
    /// sprite unchanged.
    /// </summary>
    private void SetPropertySpriteName(OrderObject.EquipParamType type)
    {
        switch (type)
        {
            case OrderObject.EquipParamType.NONE:
                m_Property.spriteName = "hero (19)";
                break;
            case OrderObject.EquipParamType.FIRE:
                m_Property.spriteName = "hero (18)";
                break;
            case OrderObject.EquipParamType.WATER:
                m_Property.spriteName = "hero (17)";
                break;
            case OrderObject.EquipParamType.ELECTRICAL:
                m_Property.spriteName = "hero (20)";
                break;
            case OrderObject.EquipParamType.LIGHT:
                m_Property.spriteName = "hero (15)";
                break;
            case OrderObject.EquipParamType.DARK:
                m_Property.spriteName = "hero (16)";
                break;
        }
    }

    /// <summary>
    /// Returns true, and opens the item-finding window, only when the newcomer detail panel is
    /// active, the current award is of type NEWCOMER_AWARD_GET, and its Finterm2 resolves to an
    /// item. In every other case the caller's normal routing runs.
    /// </summary>
    private bool BackItemFind()
    {
        if (!MainScreenControll.g_Instance.m_NewComerDetail.activeSelf)
            return false;

        _AWARDDATA_ todayTask = MainScreenControll.g_Instance.m_NowAward;
        if (todayTask == null || todayTask.FinType != _AWARDDATA_.AwardFinType.NEWCOMER_AWARD_GET)
            return false;

        _ITEMDATA_ itemData = _GAMEDATA_<uint, _ITEMDATA_>.GetData(todayTask.Finterm2);
        if (itemData == null)
            return false;
        GoFindItemWnd(itemData.id);
        return true;
    }

    /// <summary>
    /// Queues the find-item window as the controller's next window, inactive, with LOAD_NEXT_WND as
    /// the next action. When a window is current, its Leave drives the transition; otherwise
    /// NextStep is called directly.
    /// </summary>
    private void GoFindItemWnd(uint itemID)
    {
        MainScreenControll aScreenCT = MainScreenControll.g_Instance;
        aScreenCT.m_NextWnd = FindItemStageWnd.CreateFindItemStageWnd(itemID);
        aScreenCT.m_NextWnd.transform.parent = aScreenCT.transform;
        aScreenCT.m_NextAction = MainScreenControll.Action.LOAD_NEXT_WND;
        aScreenCT.m_NextWnd.SetActive(false);
        if (aScreenCT.m_NowWnd != null)
            aScreenCT.m_NowWnd.Leave();
        else
            aScreenCT.NextStep();
    }

    /// <summary>
    /// Back callback handed to the hostel. It toggles entries 1, 2, 3, 6 and 7 of the controller's
    /// m_DisAbleObj, then creates the player's own town, with its voice, only if no town exists.
    /// </summary>
    private void BackAction()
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
            TownMain.Create(TownMain.Type.Me).PlayVoice();
    }

    private void ClickNextStage()
    {
        DestroyImmediate(gameObject);
        MainScreenControll.g_Instance.OpenMainStageWindow(true, false);
    }
    private void ClickBackToMain()
    {
        DestroyImmediate(gameObject);
        MainScreenControll.g_Instance.OpenMainScreen();
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Waits frame by frame until Unity reports the effect object as gone, or destroys it at once
    /// after a skip. In both cases the slot then gets the earned-star sprite.
    /// </summary>
    IEnumerator ShowEffect(GameObject effectObject, int nRank)
    {
        while (effectObject != null)
        {
            if (m_StopPerforming)
            {
                Destroy(effectObject);
                break;
            }
            yield return null;
        }
        m_GetStars[nRank].spriteName = "Battle (19)";
    }


    /// <summary>
    /// Sends one request covering every newly earned star. Example: new stars in slots 0 and 2 send
    /// [0, 2]. The map uid comes from the first award; SetBox gives every award the same value.
    /// </summary>
    private void SendGetAchievementReward()
    {
        if (m_GetStarAwards.Count <= 0)
            return;
        List<byte> achievementIndex = new List<byte>();
        foreach (GetStarAward starAward in m_GetStarAwards)
        {
            achievementIndex.Add((byte)starAward.Index);
        }

        C2M_GetAchievementAward protocol = new C2M_GetAchievementAward();
        protocol.lMapUID = m_GetStarAwards.First().MaplUID;
        protocol.bAchievementIndex = achievementIndex.ToArray();
        MainScreenControll.g_Instance.PostPacket(protocol, true);

    }
}
