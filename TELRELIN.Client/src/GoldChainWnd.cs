/*
 * Lets the player spend a pool of points on four tech tracks (ATK, DEF, MONEY, EXP) before
 * committing the upgrade to the server. SetData derives the free pool from the gold chain row for
 * the player's pier level, minus the levels already held. It also records each track's held level
 * as both the old and the new count. The plus and minus buttons move points between the pool and
 * the pending new counts, either by click or by a held press that drives a repeating coroutine; a
 * count cannot go below the held level or above the number of table rows of that type. Confirming
 * shows before and after percentages, and on acceptance posts one level-up packet with the new
 * absolute levels. Reset is a separate, confirmed packet that is gated on the reset cost.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;

public class GoldChainWnd : BaseWnd
{
    #region Member
    /// <summary>
    /// Single live window; Create returns at once while this compares non-null, so a second call
    /// does nothing until this window is gone.
    /// </summary>
    public static GoldChainWnd g_Instance = null;
    public GameObject m_OKBtn;
    public GameObject m_ResetBtn;
    public UILabel m_WndTitle;
    public UILabel m_PointValues;

    public UILabel m_AtkDetail;
    public GameObject m_AtkPlusBtn;
    public GameObject m_AtkLessBtn;
    public UILabel m_AtkPoint;

    public UILabel m_DefDetail;
    public GameObject m_DefPlusBtn;
    public GameObject m_DefLessBtn;
    public UILabel m_DefPoint;

    public UILabel m_ExpDetail;
    public GameObject m_ExpPlusBtn;
    public GameObject m_ExpLessBtn;
    public UILabel m_ExpPoint;

    public UILabel m_MoneyDetail;
    public GameObject m_MoneyPlusBtn;
    public GameObject m_MoneyLessBtn;
    public UILabel m_MoneyPoint;

    public GameObject m_SDTrans;
    /// <summary>
    /// Private but serialized, so the label is assigned in the inspector like the public fields.
    /// </summary>
    [SerializeField]
    UILabel m_NowMoneyLabel;
    private HeroEquipAttach m_SmallHeroEquipAttach;

    /// <summary>
    /// Free points left to spend: the row's uTotalPoint minus every open held level in SetData.
    /// Each plus step lowers it by one and each minus step raises it by one.
    /// </summary>
    uint m_TotalPoints = 0;
    /// <summary>
    /// Gold chain row for the current pier level; uTotalPoint is the full pool and nResetCost is
    /// the price of a reset.
    /// </summary>
    _GOLDCHAIN_ m_NowGoldChainXml;

    /// <summary>
    /// Pending levels shown in the labels; these become the absolute levels sent in the level-up
    /// packet.
    /// </summary>
    uint m_NewAtkCount = 0;
    uint m_NewDefCount = 0;
    uint m_NewMoneyCount = 0;
    uint m_NewExpCount = 0;

    /// <summary>
    /// Levels held at the last SetData; a track is sent only when its new count exceeds this, and
    /// its label turns green above it.
    /// </summary>
    uint m_OldAtkCount = 0;
    uint m_OldDefCount = 0;
    uint m_OldMoneyCount = 0;
    uint m_OldExpCount = 0;

    /// <summary>
    /// Highest reachable level per track, equal to how many tech rows carry that type.
    /// </summary>
    int m_MAXAtkLimit = 0;
    int m_MAXDefLimit = 0;
    int m_MAXMoneyLimit = 0;
    int m_MAXExpLimit = 0;

    /// <summary>
    /// Runs when the window is closed through OnBackBtn; without it the window does not close
    /// there.
    /// </summary>
    Action m_BackAction;

    /// <summary>
    /// Effect percentages to one decimal: Origin is the held level's effect, and New is the pending
    /// level's, filled only while building the confirmation message.
    /// </summary>
    double m_OriginAtk = 0.0f;
    double m_NewAtk = 0.0f;
    double m_OriginDef = 0.0f;
    double m_NewDef = 0.0f;
    double m_OriginMoney = 0.0f;
    double m_NewMoney = 0.0f;
    double m_OriginExp = 0.0f;
    double m_NewExp = 0.0f;
    #endregion

    #region Function
    /// <summary>
    /// Loads the window under the main panel and pushes OnBackBtn onto the main screen's back event
    /// stack. It also hides the mail, dept and level progress widgets and shows the gold and gem
    /// add widgets.
    /// </summary>
    public static void Create(Action backAction)
    {
        if (g_Instance != null)
            return;

        g_Instance = GData.dataLoadManager.LoadUI<GoldChainWnd>("THSGUIEx/GoldChainWnd/GoldChainWnd");
        g_Instance.transform.parent = GData.m_MainPanel.transform;
        g_Instance.m_BackAction = backAction;
        g_Instance.m_MainScreenControll = MainScreenControll.g_Instance;
        g_Instance.m_MainScreenControll.m_BackEvent.Push(g_Instance.OnBackBtn);

        //关闭主面板相关按钮
        if (MainScreenControll.g_Instance != null)
        {
            MainScreenControll.g_Instance.m_DisAbleObj[(int)MainScreenControll.eMainScreenObj.MailButton].SetActive(false);
            MainScreenControll.g_Instance.m_DisAbleObj[(int)MainScreenControll.eMainScreenObj.DeptForm].SetActive(false);
            MainScreenControll.g_Instance.m_DisAbleObj[(int)MainScreenControll.eMainScreenObj.LevelProgress].SetActive(false);
            MainScreenControll.g_Instance.m_DisAbleObj[(int)MainScreenControll.eMainScreenObj.GoldAdd].SetActive(true);
            MainScreenControll.g_Instance.m_DisAbleObj[(int)MainScreenControll.eMainScreenObj.GemAdd].SetActive(true);
        }
    }

    /// <summary>
    /// SetData runs before the handlers are wired, so counts and labels are ready first; each plus
    /// and minus button gets a one-step click handler and a press handler for repeats.
    /// </summary>
    protected override void Start()
    {
        SetData();

        UIEventListener.Get(m_OKBtn).onClick = OnSendTechLevelUp;
        UIEventListener.Get(m_ResetBtn).onClick = OnSendTechReset;

        UIEventListener.Get(m_AtkPlusBtn).onClick = (GameObject go) => { ReviewAddPoint(_Tech_.TechType.ATK); };
        UIEventListener.Get(m_AtkLessBtn).onClick = (GameObject go) => { ReviewLessPoint(_Tech_.TechType.ATK); };
        UIEventListener.Get(m_AtkPlusBtn).onPress = OnPressDeployPoint;
        UIEventListener.Get(m_AtkLessBtn).onPress = OnPressDeployPoint;

        UIEventListener.Get(m_DefPlusBtn).onClick = (GameObject go) => { ReviewAddPoint(_Tech_.TechType.DEF); };
        UIEventListener.Get(m_DefLessBtn).onClick = (GameObject go) => { ReviewLessPoint(_Tech_.TechType.DEF); };
        UIEventListener.Get(m_DefPlusBtn).onPress = OnPressDeployPoint;
        UIEventListener.Get(m_DefLessBtn).onPress = OnPressDeployPoint;

        UIEventListener.Get(m_ExpPlusBtn).onClick = (GameObject go) => { ReviewAddPoint(_Tech_.TechType.EXP); };
        UIEventListener.Get(m_ExpLessBtn).onClick = (GameObject go) => { ReviewLessPoint(_Tech_.TechType.EXP); };
        UIEventListener.Get(m_ExpPlusBtn).onPress = OnPressDeployPoint;
        UIEventListener.Get(m_ExpLessBtn).onPress = OnPressDeployPoint;

        UIEventListener.Get(m_MoneyPlusBtn).onClick = (GameObject go) => { ReviewAddPoint(_Tech_.TechType.MONEY); };
        UIEventListener.Get(m_MoneyLessBtn).onClick = (GameObject go) => { ReviewLessPoint(_Tech_.TechType.MONEY); };
        UIEventListener.Get(m_MoneyPlusBtn).onPress = OnPressDeployPoint;
        UIEventListener.Get(m_MoneyLessBtn).onPress = OnPressDeployPoint;

        //英雄SD图
        m_SmallHeroEquipAttach = HeroEquipAttach.CreateSD();
        // Builds the small hero figure from the player's chat picture id, starts it in the stay
        // pose and places it under m_SDTrans; tapping it toggles the pose.
        m_SmallHeroEquipAttach.AddHeroSDObj(GData.PlayerParams.m_ChatPicXid, 0, 0, 0);
        m_SmallHeroEquipAttach.SetStay();
        GameMainObject.InitTransform(m_SDTrans.transform, m_SmallHeroEquipAttach.transform, Vector3.zero);
        UIEventListener.Get(m_SDTrans).onClick = SwapSDAnimation;

        UpdateNowMoney();
    }

    /// <summary>
    /// Rebuilds every count, label and colour from the player's tech data, so calling it again
    /// discards any pending, unsent points.
    /// </summary>
    public void SetData()
    {
        m_NewAtkCount = 0;
        m_NewDefCount = 0;
        m_NewMoneyCount = 0;
        m_NewExpCount = 0;
        m_OldAtkCount = 0;
        m_OldDefCount = 0;
        m_OldMoneyCount = 0;
        m_OldExpCount = 0;

        m_OriginAtk = 0.0f;
        m_OriginDef = 0.0f;
        m_OriginMoney = 0.0f;
        m_OriginExp = 0.0f;

        m_AtkPoint.color = Color.white;
        m_DefPoint.color = Color.white;
        m_MoneyPoint.color = Color.white;
        m_ExpPoint.color = Color.white;

        // The pool comes from the pier building level looked up for the player's level, not from
        // the player level itself.
        byte btSourceLevel = _TOWN_DATA_.GetBuildLevel((byte)GData.PlayerParams.m_iLevel, _TOWN_DATA_.ObjectType.Pier);
        m_NowGoldChainXml = _GOLDCHAIN_.GetData(btSourceLevel);
        m_TotalPoints = m_NowGoldChainXml.uTotalPoint;

        m_WndTitle.text = _STRINGDATA_.GetString(4002) + " Lv." + btSourceLevel;
        m_AtkPoint.text = m_NewAtkCount.ToString();
        m_AtkDetail.text = string.Empty;

        m_DefPoint.text = m_NewDefCount.ToString();
        m_DefDetail.text = string.Empty;

        m_MoneyPoint.text = m_NewMoneyCount.ToString();
        m_MoneyDetail.text = string.Empty;

        m_ExpPoint.text = m_NewExpCount.ToString();
        m_ExpDetail.text = string.Empty;

        // Tech IDs 1 to 4 map to ATK, DEF, MONEY and EXP. A row's key is the track's hundred plus
        // the level, e.g. DEF at level 3 reads row 203.
        foreach (DB_TECH_DATA xTechData in GData.PlayerParams.m_TechDataS.Values)
        {
            if (xTechData.uTechID == 1)
            {
                m_NewAtkCount = xTechData.cLevel;
                m_OldAtkCount = xTechData.cLevel;
                m_AtkPoint.text = m_NewAtkCount.ToString();
                _Tech_ pTechData = _Tech_.GetData(100u + xTechData.cLevel);
                // A held level costs pool points and shows an effect only when its row exists and
                // is open; otherwise it still sets both counts. Example: pool 10 with ATK 3 and
                // DEF 2 both open leaves 5 free points.
                if (pTechData != null && pTechData.bOpen)//判断是否开启
                {
                    m_TotalPoints -= xTechData.cLevel;
                    m_AtkDetail.text = pTechData.pComment;
                    // pEffect is a fraction string turned into a percentage with one decimal, e.g.
                    // "0.0333" gives 3.33, which rounds to 3.3.
                    m_OriginAtk = Math.Round(double.Parse(pTechData.pEffect) * 100.0f, 1);
                }
            }
            else if (xTechData.uTechID == 2)
            {
                m_NewDefCount = xTechData.cLevel;
                m_OldDefCount = xTechData.cLevel;
                m_DefPoint.text = m_NewDefCount.ToString();
                _Tech_ pTechData = _Tech_.GetData(200u + xTechData.cLevel);
                if (pTechData != null && pTechData.bOpen)
                {
                    m_TotalPoints -= xTechData.cLevel;
                    m_DefDetail.text = pTechData.pComment;
                    m_OriginDef = Math.Round(double.Parse(pTechData.pEffect) * 100.0f, 1);
                }
            }
            else if (xTechData.uTechID == 3)
            {
                m_NewMoneyCount = xTechData.cLevel;
                m_OldMoneyCount = xTechData.cLevel;
                m_MoneyPoint.text = m_NewMoneyCount.ToString();
                _Tech_ pTechData = _Tech_.GetData(300u + xTechData.cLevel);
                if (pTechData != null && pTechData.bOpen)
                {
                    m_TotalPoints -= xTechData.cLevel;
                    m_MoneyDetail.text = pTechData.pComment;
                    m_OriginMoney = Math.Round(double.Parse(pTechData.pEffect) * 100.0f, 1);
                }
            }
            else if (xTechData.uTechID == 4)
            {
                m_NewExpCount = xTechData.cLevel;
                m_OldExpCount = xTechData.cLevel;
                m_ExpPoint.text = m_NewExpCount.ToString();
                _Tech_ pTechData = _Tech_.GetData(400u + xTechData.cLevel);
                if (pTechData != null && pTechData.bOpen)
                {
                    m_TotalPoints -= xTechData.cLevel;
                    m_ExpDetail.text = pTechData.pComment;
                    m_OriginExp = Math.Round(double.Parse(pTechData.pEffect) * 100.0f, 1);
                }
            }
        }

        m_PointValues.text = _STRINGDATA_.GetString(4101) + ":" + m_TotalPoints.ToString();
        // The caps are recounted from the tech table on every SetData.
        MaxLimitGoldLevel();
    }

    /// <summary>
    /// Counts the rows of each type in the whole tech table. With five ATK rows (101 to 105) the
    /// cap is 5, so each track's levels are expected to run from 1 to N without gaps.
    /// </summary>
    private void MaxLimitGoldLevel()
    {
        this.m_MAXAtkLimit = _GAMEDATA_<uint, _Tech_>.GetDataList().Where(x => x.cType == (byte)_Tech_.TechType.ATK).Count();
        this.m_MAXDefLimit = _GAMEDATA_<uint, _Tech_>.GetDataList().Where(x => x.cType == (byte)_Tech_.TechType.DEF).Count();
        this.m_MAXMoneyLimit = _GAMEDATA_<uint, _Tech_>.GetDataList().Where(x => x.cType == (byte)_Tech_.TechType.MONEY).Count();
        this.m_MAXExpLimit = _GAMEDATA_<uint, _Tech_>.GetDataList().Where(x => x.cType == (byte)_Tech_.TechType.EXP).Count();
    }

    /// <summary>
    /// The back action runs first, then the window object is destroyed; with no action the call
    /// does nothing.
    /// </summary>
    public void OnBackBtn(GameObject obj)
    {
        if (this.m_BackAction != null)
        {
            this.m_BackAction();
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Closes this window through OnBackBtn, then closes the town screen if one exists.
    /// </summary>
    public void OnBackMainWnd(GameObject obj)
    {
        OnBackBtn(null);
        if (TownMain.g_Instance != null)
        {
            TownMain.g_Instance.Close();
        }
    }

    #region 发送
    /// <summary>
    /// Builds one before/after line for each track whose pending level is above its held level,
    /// leaving out tracks whose target row is missing. With nothing to list, no confirmation
    /// appears; accepting the popup calls SendTechLevel.
    /// </summary>
    public void OnSendTechLevelUp(GameObject go)
    {
        string strAlertMessage = string.Empty;
        if (m_NewAtkCount > m_OldAtkCount)
        {
            _Tech_ pTechData = _Tech_.GetData(100 + m_NewAtkCount);
            if (pTechData != null)
            {
                m_NewAtk = Math.Round(double.Parse(pTechData.pEffect) * 100.0f, 1);
                strAlertMessage += _STRINGDATA_.GetString(4102) + ":" + m_OriginAtk + "%" + "->" + m_NewAtk + "%" + "\n";
            }
        }

        if (m_NewDefCount > m_OldDefCount)
        {
            _Tech_ pTechData = _Tech_.GetData(200 + m_NewDefCount);
            if (pTechData != null)
            {
                m_NewDef = Math.Round(double.Parse(pTechData.pEffect) * 100.0f, 1);
                strAlertMessage += _STRINGDATA_.GetString(4103) + ":" + m_OriginDef + "%" + "->" + m_NewDef + "%" + "\n";
            }
        }

        if (m_NewMoneyCount > m_OldMoneyCount)
        {
            _Tech_ pTechData = _Tech_.GetData(300 + m_NewMoneyCount);
            if (pTechData != null)
            {
                m_NewMoney = Math.Round(double.Parse(pTechData.pEffect) * 100.0f, 1);
                strAlertMessage += _STRINGDATA_.GetString(4104) + ":" + m_OriginMoney + "%" + "->" + m_NewMoney + "%" + "\n";
            }
        }

        if (m_NewExpCount > m_OldExpCount)
        {
            _Tech_ pTechData = _Tech_.GetData(400 + m_NewExpCount);
            if (pTechData != null)
            {
                m_NewExp = Math.Round(double.Parse(pTechData.pEffect) * 100.0f, 1);
                strAlertMessage += _STRINGDATA_.GetString(4105) + ":" + m_OriginExp + "%" + "->" + m_NewExp + "%" + "\n";
            }
        }

        if (!string.IsNullOrEmpty(strAlertMessage))
        {
            PopupWnd.Create(4107, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message, SendTechLevel).SetMessageData(strAlertMessage);
        }
    }

    /// <summary>
    /// Collects one command per raised track, carrying the target level rather than the number of
    /// added points, and posts them all in one packet. The raise check does not depend on the row
    /// lookups done for the message. Returns false and posts nothing when no track was raised.
    /// </summary>
    bool SendTechLevel()
    {
        List<TechCmd> techCmdList = new List<TechCmd>();
        if (m_NewAtkCount > m_OldAtkCount)
        {
            TechCmd techCmd = new TechCmd();
            techCmd.cType = (byte)_Tech_.TechType.ATK;
            techCmd.uLevel = m_NewAtkCount;
            techCmdList.Add(techCmd);
        }

        if (m_NewDefCount > m_OldDefCount)
        {
            TechCmd techCmd = new TechCmd();
            techCmd.cType = (byte)_Tech_.TechType.DEF;
            techCmd.uLevel = m_NewDefCount;
            techCmdList.Add(techCmd);
        }

        if (m_NewMoneyCount > m_OldMoneyCount)
        {
            TechCmd techCmd = new TechCmd();
            techCmd.cType = (byte)_Tech_.TechType.MONEY;
            techCmd.uLevel = m_NewMoneyCount;
            techCmdList.Add(techCmd);
        }

        if (m_NewExpCount > m_OldExpCount)
        {
            TechCmd techCmd = new TechCmd();
            techCmd.cType = (byte)_Tech_.TechType.EXP;
            techCmd.uLevel = m_NewExpCount;
            techCmdList.Add(techCmd);
        }

        if (techCmdList.Count > 0)
        {
            C2M_TechLevelUp techUpdate = new C2M_TechLevelUp();
            techUpdate.aTechCmdS = techCmdList.ToArray();
            MainScreenControll.g_Instance.PostPacket(techUpdate);
            return true;
        }
        return false;
    }
    /// <summary>
    /// Checks in order that some tech is held, that a gold chain row is loaded and that money
    /// covers nResetCost; a missing row returns with no message. Only then does it ask for
    /// confirmation with the cost formatted into the text, and acceptance calls SendTechReset.
    /// </summary>
    public void OnSendTechReset(GameObject go)
    {
        if (GData.PlayerParams.m_TechDataS.Count() == 0)
        {
            PopupWnd.Create(3006, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message).SetMessageData(4108);
            return;
        }

        if (this.m_NowGoldChainXml == null)
        {
            return;
        }

        if (GData.PlayerParams.m_lMoney < this.m_NowGoldChainXml.nResetCost)
        {
            PopupWnd.Create(3006, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message).SetMessageData(3705);
            return;
        }
        PopupWnd.Create(3006, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message, SendTechReset).SetMessageData(string.Format(_STRINGDATA_.GetString(4106), m_NowGoldChainXml.nResetCost));
    }

    /// <summary>
    /// The reset packet is posted with no fields set, and the method returns true after posting.
    /// </summary>
    bool SendTechReset()
    {
        C2M_TechReset techReset = new C2M_TechReset();
        MainScreenControll.g_Instance.PostPacket(techReset);
        return true;
    }
    #endregion

    #region 点击按钮
    /// <summary>
    /// Alert raised by a refused plus step. While it is non-null no further alert is created and
    /// the hold-repeat loop stops, so a held plus button halts at the first limit.
    /// </summary>
    PopupWnd m_PopupWnd;
    /// <summary>
    /// Moves one point from the pool to a track. An empty pool, or a track at its cap, raises an
    /// alert and leaves all counts unchanged.
    /// </summary>
    void ReviewAddPoint(_Tech_.TechType techType)
    {
        // m_TotalPoints is unsigned, so this only catches zero.
        if (m_TotalPoints <= 0)
        {
            if (m_PopupWnd == null)
            {
                m_PopupWnd = PopupWnd.Create(3006, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message);
                m_PopupWnd.SetMessageData(4110);
            }
            return;
        }

        if (techType == _Tech_.TechType.ATK)
        {
            // Example: with cap 5 and pending 5, 6 > 5 and the step is refused; with pending 4 it
            // steps to 5.
            if (m_NewAtkCount + 1 > this.m_MAXAtkLimit)
            {
                if (m_PopupWnd == null)
                {
                    m_PopupWnd = PopupWnd.Create(3006, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message);
                    m_PopupWnd.SetMessageData(4109);
                }
                return;
            }

            m_NewAtkCount++;
            m_AtkPoint.text = m_NewAtkCount.ToString();
            m_AtkPoint.color = ((m_NewAtkCount > m_OldAtkCount) ? Color.green : Color.white);
            // Shows the comment of the row for the new pending level, e.g. row 103 when ATK
            // reaches 3.
            m_AtkDetail.text = _GAMEDATA_<uint, _Tech_>.GetData(100 + m_NewAtkCount).pComment;
            
        }
        else if (techType == _Tech_.TechType.DEF)
        {
            if (m_NewDefCount + 1 > this.m_MAXDefLimit)
            {
                if (m_PopupWnd == null)
                {
                    m_PopupWnd = PopupWnd.Create(3006, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message);
                    m_PopupWnd.SetMessageData(4109);
                }
                return;
            }
            m_NewDefCount++;
            m_DefPoint.text = m_NewDefCount.ToString();
            m_DefPoint.color = ((m_NewDefCount > m_OldDefCount) ? Color.green : Color.white);
            m_DefDetail.text = _GAMEDATA_<uint, _Tech_>.GetData(200 + m_NewDefCount).pComment;
            
        }
        else if (techType == _Tech_.TechType.MONEY)
        {
            if (m_NewMoneyCount + 1 > this.m_MAXMoneyLimit)
            {
                if (m_PopupWnd == null)
                {
                    m_PopupWnd = PopupWnd.Create(3006, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message);
                    m_PopupWnd.SetMessageData(4109);
                }
                return;
            }
            m_NewMoneyCount++;
            m_MoneyPoint.text = m_NewMoneyCount.ToString();
            m_MoneyPoint.color = ((m_NewMoneyCount > m_OldMoneyCount) ? Color.green : Color.white);
            m_MoneyDetail.text = _GAMEDATA_<uint, _Tech_>.GetData(300 + m_NewMoneyCount).pComment;
        }
        else if (techType == _Tech_.TechType.EXP)
        {
            if (m_NewExpCount + 1 > this.m_MAXExpLimit)
            {
                if (m_PopupWnd == null)
                {
                    m_PopupWnd = PopupWnd.Create(3006, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message);
                    m_PopupWnd.SetMessageData(4109);
                }
                return;
            }
            m_NewExpCount++;
            m_ExpPoint.text = m_NewExpCount.ToString();
            m_ExpPoint.color = ((m_NewExpCount > m_OldExpCount) ? Color.green : Color.white);
            m_ExpDetail.text = _GAMEDATA_<uint, _Tech_>.GetData(400 + m_NewExpCount).pComment;
        }
        // Reached after a successful increment in one of the four branches, which keeps the pool
        // plus pending levels constant.
        m_TotalPoints--;
        m_PointValues.text = _STRINGDATA_.GetString(4101) + ":" + m_TotalPoints.ToString();
    }

    /// <summary>
    /// Returns one pending point to the pool. It does nothing without a gold chain row, or when the
    /// pool is already full, since then no point is pending.
    /// </summary>
    void ReviewLessPoint(_Tech_.TechType techType)
    {
        if (this.m_NowGoldChainXml == null)
        {
            return;
        }
        if (m_TotalPoints >= this.m_NowGoldChainXml.uTotalPoint)
        {
            return;
        }
        if (techType == _Tech_.TechType.ATK)
        {
            // The floor is the level in the live player tech data, not m_OldAtkCount, so held
            // levels cannot be taken back; a missing entry gives floor 0. Example: held 3 and
            // pending 5 steps down to 4, then 3, then stops.
            DB_TECH_DATA pTechData = GData.PlayerParams.m_TechDataS.Values.ToList().Find(r => r.uTechID == 1);
            uint nServerPoint = ((pTechData == null) ? 0 : Convert.ToUInt32(pTechData.cLevel));
            if (m_NewAtkCount <= nServerPoint)
            {
                return;
            }

            m_NewAtkCount--;
            m_AtkPoint.text = m_NewAtkCount.ToString();
            m_AtkPoint.color = ((m_NewAtkCount > m_OldAtkCount) ? Color.green : Color.white);
            // Level 0 has no row to read, so the detail is cleared instead.
            m_AtkDetail.text = ((m_NewAtkCount > 0) ? _GAMEDATA_<uint, _Tech_>.GetData(100 + m_NewAtkCount).pComment : string.Empty);
        }
        else if (techType == _Tech_.TechType.DEF)
        {
            DB_TECH_DATA pTechData = GData.PlayerParams.m_TechDataS.Values.ToList().Find(r => r.uTechID == 2);
            uint nServerPoint = ((pTechData == null) ? 0 : Convert.ToUInt32(pTechData.cLevel));
            if (m_NewDefCount <= nServerPoint)
            {
                return;
            }

            m_NewDefCount--;
            m_DefPoint.text = m_NewDefCount.ToString();
            m_DefPoint.color = ((m_NewDefCount > m_OldDefCount) ? Color.green : Color.white);
            m_DefDetail.text = ((m_NewDefCount > 0) ? _GAMEDATA_<uint, _Tech_>.GetData(200 + m_NewDefCount).pComment : string.Empty);
        }
        else if (techType == _Tech_.TechType.MONEY)
        {
            DB_TECH_DATA pTechData = GData.PlayerParams.m_TechDataS.Values.ToList().Find(r => r.uTechID == 3);
            uint nServerPoint = ((pTechData == null) ? 0 : Convert.ToUInt32(pTechData.cLevel));
            if (m_NewMoneyCount <= nServerPoint)
            {
                return;
            }

            m_NewMoneyCount--;
            m_MoneyPoint.text = m_NewMoneyCount.ToString();
            m_MoneyPoint.color = ((m_NewMoneyCount > m_OldMoneyCount) ? Color.green : Color.white);
            m_MoneyDetail.text = ((m_NewMoneyCount > 0) ? _GAMEDATA_<uint, _Tech_>.GetData(300 + m_NewMoneyCount).pComment : string.Empty);
        }
        else if (techType == _Tech_.TechType.EXP)
        {
            DB_TECH_DATA pTechData = GData.PlayerParams.m_TechDataS.Values.ToList().Find(r => r.uTechID == 4);
            uint nServerPoint = ((pTechData == null) ? 0 : Convert.ToUInt32(pTechData.cLevel));
            if (m_NewExpCount <= nServerPoint)
            {
                return;
            }

            m_NewExpCount--;
            m_ExpPoint.text = m_NewExpCount.ToString();
            m_ExpPoint.color = ((m_NewExpCount > m_OldExpCount) ? Color.green : Color.white);
            m_ExpDetail.text = ((m_NewExpCount > 0) ? _GAMEDATA_<uint, _Tech_>.GetData(400 + m_NewExpCount).pComment : string.Empty);
        }
        // Reached only after a decrement, keeping the pool total in step with the pending counts.
        m_TotalPoints++;
        m_PointValues.text = _STRINGDATA_.GetString(4101) + ":" + m_TotalPoints.ToString();
    }

    /// <summary>
    /// Repeat routine of the button being held; each new press stops the old routine before
    /// starting another, so at most one runs.
    /// </summary>
    Coroutine m_DeployPointCoroutine;
    /// <summary>
    /// On press, starts a repeat for the pressed button's track and direction; on release, stops
    /// it. A press on any object other than the eight plus and minus buttons starts nothing.
    /// </summary>
    void OnPressDeployPoint(GameObject gameobject, bool isState)
    {
        if (isState == true)
        {
            if (m_DeployPointCoroutine != null)
            {
                StopCoroutine(m_DeployPointCoroutine);
            }
            if (gameobject == m_AtkPlusBtn)
            {
                m_DeployPointCoroutine = StartCoroutine(DeployPointCoroutine(_Tech_.TechType.ATK, true));
            }
            if (gameobject == m_DefPlusBtn)
            {
                m_DeployPointCoroutine = StartCoroutine(DeployPointCoroutine(_Tech_.TechType.DEF, true));
            }
            if (gameobject == m_ExpPlusBtn)
            {
                m_DeployPointCoroutine = StartCoroutine(DeployPointCoroutine(_Tech_.TechType.EXP, true));
            }
            if (gameobject == m_MoneyPlusBtn)
            {
                m_DeployPointCoroutine = StartCoroutine(DeployPointCoroutine(_Tech_.TechType.MONEY, true));
            }

            if (gameobject == m_AtkLessBtn)
            {
                m_DeployPointCoroutine = StartCoroutine(DeployPointCoroutine(_Tech_.TechType.ATK, false));
            }
            if (gameobject == m_DefLessBtn)
            {
                m_DeployPointCoroutine = StartCoroutine(DeployPointCoroutine(_Tech_.TechType.DEF, false));
            }
            if (gameobject == m_ExpLessBtn)
            {
                m_DeployPointCoroutine = StartCoroutine(DeployPointCoroutine(_Tech_.TechType.EXP, false));
            }
            if (gameobject == m_MoneyLessBtn)
            {
                m_DeployPointCoroutine = StartCoroutine(DeployPointCoroutine(_Tech_.TechType.MONEY, false));
            }
        }
        else
        {
            if (m_DeployPointCoroutine != null)
            {
                StopCoroutine(m_DeployPointCoroutine);
            }
        }
    }

    /// <summary>
    /// Waits one second, then steps every 0.1 seconds until an alert popup exists; the single click
    /// step comes separately from onClick. Holding plus for about two seconds gives roughly eleven
    /// repeated steps, fewer if the pool or cap runs out. Minus steps never create a popup, so a
    /// minus hold keeps running until release and does nothing once at the floor.
    /// </summary>
    IEnumerator DeployPointCoroutine(_Tech_.TechType techType, bool isAddFlag)
    {
        yield return new WaitForSeconds(1.0f);

        while (m_PopupWnd == null)
        {
            if (isAddFlag)
            {
                ReviewAddPoint(techType);
            }
            else
            {
                ReviewLessPoint(techType);
            }
            yield return new WaitForSeconds(0.1f);
        }
    }
    #endregion

    #region SD图动画
    /// <summary>
    /// Toggles the hero figure between the stay and move poses on each tap.
    /// </summary>
    void SwapSDAnimation(GameObject obj)
    {
        if (m_SmallHeroEquipAttach.m_NowState == HeroEquipAttach.HeroState.Stay)
        {
            m_SmallHeroEquipAttach.SetMove();
        }
        else
        {
            m_SmallHeroEquipAttach.SetStay();
        }
    }
    #endregion

    /// <summary>
    /// Writes the player's current money, formatted by GData, into the money label; it is public,
    /// so it can run outside Start too.
    /// </summary>
    public void UpdateNowMoney()
    {
        m_NowMoneyLabel.text = GData.GetValueToString(GData.PlayerParams.m_lMoney);
    }
    #endregion
}
