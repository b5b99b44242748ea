/*
 * Drives a 4x4 mining board panel. Each cell has a mining event ID and a fill state taken from the
 * DB_MINERAL_WAR_DATA passed to SetData. SetData wires the cell buttons, draws cell sprites and
 * completed lines, starts the refresh countdown and selects one cell. Selecting a cell loads that
 * event's record into m_MiningEventXml and shows one of four sub-panels: battle, item choice,
 * two-button question, or pay-or-not. The handlers of those panels post C2M packets carrying
 * m_BtnIndex and the event ID. Battle cells go through a team window whose callback sends
 * C2M_CreateBattle and destroys the windows.
 */
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Mining : MonoBehaviour
{
    public UILabel m_MiningContent;
    /// <summary>
    /// Parallel to m_BingoSprites. A cell's position in this array is its index into
    /// MiningEventFills and uMiningEventIDs, read row by row, so 0-3 is the top row.
    /// </summary>
    public GameObject[] m_BingoBtns = new GameObject[16];
    public UISprite[] m_BingoSprites = new UISprite[16];
    /// <summary>
    /// Indexed like isComplete in ShowBingoLine: 0-3 are rows, 4-7 columns, 8 the 0-5-10-15
    /// diagonal and 9 the 3-6-9-12 diagonal. It must hold no more than ten entries, because each
    /// entry is read against that ten-slot array.
    /// </summary>
    public GameObject[] m_BingoLines;
    public UILabel m_AddMineralLable;
    public GameObject m_Battle;
    public GameObject m_BossUnit1;
    public GameObject m_BossUnit2;
    public UISprite m_BossPic1;
    public UISprite m_BossPic2;
    public UISprite m_BossAttr1;
    public UISprite m_BossAttr2;
    public UISprite m_BossJob1;
    public UISprite m_BossJob2;
    public UISprite m_BossRank1;
    public UISprite m_BossRank2;
    public GameObject m_GoBattleBtn;
    public GameObject m_Destiny;
    public GameObject m_ChanceBtn;
    public GameObject m_DestinyBtn;
    public GameObject m_InDestiny;
    public Transform m_DestinyTrans;
    public GameObject m_GetDestinyBtn;
    public GameObject m_InChance;
    public Transform m_ChanceTrans;
    public GameObject m_PayBtn;
    public GameObject m_NoPayBtn;
    public GameObject m_QAndA;
    public GameObject m_RightBtn;
    public GameObject m_LeftBtn;
    public UISprite m_RightBtnSprite;
    public UISprite m_LeftBtnSprite;
    public UILabel m_RightLabel;
    public UILabel m_LeftLabel;
    public UISprite m_Finish;
    public UISprite m_BattleFinish;
    public GameObject m_DestinyCloseBtn;
    /// <summary>
    /// Event record of the selected cell. OnClickChanceBtn swaps it for a follow-up event, so later
    /// pay and no-pay packets carry that event's ID.
    /// </summary>
    private _MININGEVENT_ m_MiningEventXml;
    private ItemUnit m_DestinyItem;
    private ItemUnit m_ChanceItem;
    /// <summary>
    /// Handle of the running countdown, kept so OpenCountdown can stop it before starting another.
    /// </summary>
    private Coroutine m_Countdown;
    public UILabel m_CountdownText;
    public UILabel m_PointCoin;
    public UILabel m_MoneyCoin;
    public UILabel m_FriendPointCoin;
    /// <summary>
    /// Index of the selected cell, or -1 before any cell in m_BingoBtns has been clicked. Every
    /// packet sent from this panel uses it as nBtnIndex.
    /// </summary>
    [HideInInspector] public int m_BtnIndex = -1;

    [HideInInspector]
    public DB_MINERAL_WAR_DATA m_DBMineralWar;

    /// <summary>
    /// Must run before the other members, since nearly all of them read m_DBMineralWar. index has
    /// to be a valid position in m_BingoBtns, because it is read directly to preselect that cell.
    /// </summary>
    public void SetData(DB_MINERAL_WAR_DATA data, int index)
    {
        m_DBMineralWar = data;
        m_PointCoin.text = GData.GetValueToString(GData.PlayerParams.GetFreePoint() + GData.PlayerParams.GetPoint());
        m_MoneyCoin.text = GData.GetValueToString(GData.PlayerParams.m_lMoney);
        // Assigning onClick replaces any earlier handler, so calling SetData again does not stack
        // listeners.
        foreach (var btn in m_BingoBtns)
        {
            UIEventListener.Get(btn).onClick = OnClickBingoBtn;
        }
        ShowBingoLine();
        SetBingoSprites();
        OpenCountdown();
        ShowCoinNumber();
        // Selection runs last so the detail panel is built from the data, sprites and countdown
        // set up above.
        OnClickBingoBtn(m_BingoBtns[index]);
        UIEventListener.Get(m_DestinyCloseBtn).onClick = ClearMiningWnd;
    }

    /// <summary>
    /// The point label shows free points and regular points added together.
    /// </summary>
    public void ShowCoinNumber()
    {
        m_PointCoin.text = GData.GetValueToString(GData.PlayerParams.GetFreePoint() + GData.PlayerParams.GetPoint());
        m_MoneyCoin.text = GData.GetValueToString(GData.PlayerParams.m_lMoney);
        m_FriendPointCoin.text = GData.GetValueToString(GData.PlayerParams.GetFriendPoint());
    }

    public void OpenCountdown()
    {
        // Stopping the previous coroutine keeps only one countdown alive when SetData runs again.
        if (m_Countdown != null)
            StopCoroutine(m_Countdown);
        
        m_Countdown = StartCoroutine(CountdownUpMiningEvent());
    }


    /// <summary>
    /// Rebuilds every cell's sprite from its fill value. A fill of 1 gives bingo02, -1 gives
    /// bingo03, and anything else gives bingo05. A cell past the end of a shorter fills array also
    /// gets bingo05, because ElementAtOrDefault yields 0. This also clears the highlight of a
    /// previously selected cell.
    /// </summary>
    private void SetBingoSprites()
    {
        int[] fills = m_DBMineralWar.MiningEventFills;
        for (int index = 0; index < m_BingoSprites.Length; index++)
        {
            switch (fills.ElementAtOrDefault(index))
            {
                case -1:
                    m_BingoSprites[index].spriteName = "bingo03";
                    break;
                case 1:
                    m_BingoSprites[index].spriteName = "bingo02";
                    break;
                default:
                    m_BingoSprites[index].spriteName = "bingo05";
                    break;
            }
            m_BingoSprites[index].MakePixelPerfect();
        }
    }

    /// <summary>
    /// Bound to m_DestinyCloseBtn in SetData. It hides the mining panel held by MineralWarWnd's
    /// shared instance.
    /// </summary>
    public void ClearMiningWnd(GameObject obj)
    {
        MineralWarWnd.g_Instance.m_Mining.SetActive(false);
    }


    /// <summary>
    /// Shows each completed line and a bonus label. The bonus comes from game value record 14301.
    /// If that record is missing, the label is cleared and line visibility is left unchanged.
    /// </summary>
    private void ShowBingoLine()
    {
        _GAMEVAL_ miningbingo = _GAMEDATA_<uint, _GAMEVAL_>.GetData(14301);
        if (miningbingo == null)
        {
            m_AddMineralLable.text = string.Empty;
            return;
        }

        // The ten lines read the board row by row, so cell r,c is mines[4*r+c]. A line counts only
        // when all four of its cells hold 1; a -1 breaks it just like an unfilled cell.
        // MiningEventFills must have at least 16 entries here.
        bool[] isComplete = new bool[10];
        var mines = m_DBMineralWar.MiningEventFills;
        // 横排
        isComplete[0] = (mines[0] == 1) && (mines[1] == 1) && (mines[2] == 1) && (1 == mines[3]);
        isComplete[1] = (mines[4] == 1) && (mines[5] == 1) && (mines[6] == 1) && (1 == mines[7]);
        isComplete[2] = (mines[8] == 1) && (mines[9] == 1) && (mines[10] == 1) && (1 == mines[11]);
        isComplete[3] = (mines[12] == 1) && (mines[13] == 1) && (mines[14] == 1) && (1 == mines[15]);
        // 纵排
        isComplete[4] = (mines[0] == 1) && (mines[4] == 1) && (mines[8] == 1) && (1 == mines[12]);
        isComplete[5] = (mines[1] == 1) && (mines[5] == 1) && (mines[9] == 1) && (1 == mines[13]);
        isComplete[6] = (mines[2] == 1) && (mines[6] == 1) && (mines[10] == 1) && (1 == mines[14]);
        isComplete[7] = (mines[3] == 1) && (mines[7] == 1) && (mines[11] == 1) && (1 == mines[15]);
        // 斜排
        isComplete[8] = (mines[0] == 1) && (mines[5] == 1) && (mines[10] == 1) && (1 == mines[15]);
        isComplete[9] = (mines[3] == 1) && (mines[6] == 1) && (mines[9] == 1) && (1 == mines[12]);
        // 显示已连成的线
        for (int i = 0; i < m_BingoLines.Length; i++)
        {
            m_BingoLines[i].SetActive(isComplete[i]);
        }

        // 计算所有成功的线条数
        int successCount = isComplete.Where(x => x).ToList().Count;
        // The bonus appears only when the count found here matches nMiningBingo from the data. An
        // empty label covers both the zero-line case and a mismatch.
        if (successCount == 0 || successCount != m_DBMineralWar.nMiningBingo)
        {
            m_AddMineralLable.text = string.Empty;
            return;
        }
        // Adds the first successCount entries of nValues, treating entries past its end as 0.
        // Example: two lines with nValues {100, 200, 300} give 100 + 200 = 300, shown with the
        // count 2 through string 10556.
        int totalMine = 0;
        for (int i = 0; i < successCount; i++)
            totalMine += miningbingo.nValues.ElementAtOrDefault(i);

        m_AddMineralLable.text = string.Format(_STRINGDATA_.GetString(10556), successCount, totalMine);
    }


    public void OnClickBingoBtn(GameObject obj)// 宝箱每一个取出事件的方法
    {
        // IndexOf gives -1 for an object not in m_BingoBtns, and the click is then ignored before
        // anything changes.
        m_BtnIndex = m_BingoBtns.ToList().IndexOf(obj);
        if (m_BtnIndex == -1)
            return;

        // All sprites are reset first so only the clicked cell ends up highlighted. The three
        // checks map bingo05 to bingo04, bingo03 to nobingo_up and bingo02 to bingo_up. None of
        // the new names matches a later check, so a cell changes at most once.
        SetBingoSprites();
        if (m_BingoSprites[m_BtnIndex].spriteName == "bingo05")
            m_BingoSprites[m_BtnIndex].spriteName = "bingo04";
        if (m_BingoSprites[m_BtnIndex].spriteName == "bingo03")
            m_BingoSprites[m_BtnIndex].spriteName = "nobingo_up";
        if (m_BingoSprites[m_BtnIndex].spriteName == "bingo02")
            m_BingoSprites[m_BtnIndex].spriteName = "bingo_up";
        m_BingoSprites[m_BtnIndex].MakePixelPerfect();

        // A position beyond uMiningEventIDs yields ID 0. When no event record exists, the
        // highlight stays but the panels keep their previous content.
        uint eventId = m_DBMineralWar.uMiningEventIDs.ElementAtOrDefault(m_BtnIndex);
        var mine = _GAMEDATA_<uint, _MININGEVENT_>.GetData(eventId);
        if (mine == null)
            return;

        m_MiningEventXml = mine;
        // Every sub-panel and result stamp is hidden before the event type picks which to show, so
        // nothing from the previously selected cell remains.
        m_Battle.SetActive(false);
        m_Destiny.SetActive(false);
        m_QAndA.SetActive(false);
        m_MiningContent.text = string.Empty;
        m_Finish.SetActive(false);
        m_BattleFinish.SetActive(false);
        switch (mine.eEventType)
        {
            case _MININGEVENT_.EventType.Battle:// 战斗
                {
                    // For battle events Val2 is the map ID; OnClickMiningGoBattle reads the same
                    // field.
                    _MAPDATA_ map = _GAMEDATA_<uint, _MAPDATA_>.GetData((uint)mine.Val2);
                    if (map == null)
                        return;
                    m_Battle.SetActive(true);
                    m_MiningContent.text = mine.Comment;
                    LoadMonsters(map);
                    UIEventListener.Get(m_GoBattleBtn).onClick = OnClickMiningGoBattle;
                    m_GoBattleBtn.SetActive(true);

                    // A fill of 1 or -1 marks the cell as resolved, and the battle button is
                    // replaced by a KO stamp (1) or a Failure stamp (-1). Any other value leaves
                    // the cell playable.
                    if (m_DBMineralWar.MiningEventFills[m_BtnIndex] != 1 && m_DBMineralWar.MiningEventFills[m_BtnIndex] != -1)
                        break;
                    m_BattleFinish.SetActive(true);
                    m_BattleFinish.spriteName = m_DBMineralWar.MiningEventFills[m_BtnIndex] == 1 ? "KO" : "Failure";
                    m_BattleFinish.MakePixelPerfect();
                    m_GoBattleBtn.SetActive(false);

                    break;
                }
            case _MININGEVENT_.EventType.Destiny:// 获得道具 天命
                {
                    m_Destiny.SetActive(true);
                    m_ChanceBtn.SetActive(true);
                    m_DestinyBtn.SetActive(true);
                    m_InDestiny.SetActive(false);
                    m_InChance.SetActive(false);
                    m_MiningContent.text = _STRINGDATA_.GetString(10534);
                    UIEventListener.Get(m_DestinyBtn).onClick = OnClickDestinyBtn;
                    UIEventListener.Get(m_ChanceBtn).onClick = OnClickChanceBtn;
                    m_DestinyBtn.SetActive(true);
                    m_ChanceBtn.SetActive(true);

                    // Unresolved item events show the two choice buttons. Resolved ones show the
                    // stamp and go straight to the item display.
                    if (m_DBMineralWar.MiningEventFills[m_BtnIndex] != 1 && m_DBMineralWar.MiningEventFills[m_BtnIndex] != -1)
                        break;

                    m_Finish.SetActive(true);
                    m_Finish.spriteName = m_DBMineralWar.MiningEventFills[m_BtnIndex] == 1 ? "OK" : "Failure";
                    m_Finish.MakePixelPerfect();
                    m_MiningContent.text = mine.Comment;
                    m_DestinyBtn.SetActive(false);
                    m_ChanceBtn.SetActive(false);
                    m_InDestiny.SetActive(true);
                    m_InChance.SetActive(false);
                    m_GetDestinyBtn.SetActive(false);
                    // 直接设置
                    SetDestinyItem();

                    break;
                }
            case _MININGEVENT_.EventType.QAndA:// 诘问 宝箱
                {
                    m_QAndA.SetActive(true);
                    m_MiningContent.text = mine.Comment;
                    UIEventListener.Get(m_RightBtn).onClick = OnClickRightBtn;
                    UIEventListener.Get(m_LeftBtn).onClick = OnClickLeftBtn;
                    m_RightLabel.text = mine.pRightBtn;
                    m_LeftLabel.text = mine.pLeftBtn;
                    m_LeftBtnSprite.color = Color.white;
                    m_LeftLabel.color = Color.white;
                    m_RightBtnSprite.color = Color.white;
                    m_RightLabel.color = Color.white;

                    if (m_DBMineralWar.MiningEventFills[m_BtnIndex] != 1 && m_DBMineralWar.MiningEventFills[m_BtnIndex] != -1)
                        break;

                    m_Finish.SetActive(true);
                    m_Finish.spriteName = m_DBMineralWar.MiningEventFills[m_BtnIndex] == 1 ? "OK" : "Failure";
                    m_Finish.MakePixelPerfect();
                    // On a resolved question, Val4 picks which answer stays white. A Val4 of 0
                    // keeps the left button white, any other value keeps the right one, and the
                    // other side is grayed.
                    if (mine.Val4 == 0)
                    {
                        m_LeftBtnSprite.color = Color.white;
                        m_LeftLabel.color = Color.white;
                        m_RightBtnSprite.color = Color.gray;
                        m_RightLabel.color = Color.gray;
                    }
                    else
                    {
                        m_LeftBtnSprite.color = Color.gray;
                        m_LeftLabel.color = Color.gray;
                        m_RightBtnSprite.color = Color.white;
                        m_RightLabel.color = Color.white;
                    }

                    break;
                }
            case _MININGEVENT_.EventType.Task:// 支付金钱 同获得道具容器
                {
                    m_Destiny.SetActive(true);
                    m_ChanceBtn.SetActive(false);
                    m_DestinyBtn.SetActive(false);
                    m_InDestiny.SetActive(false);
                    m_InChance.SetActive(true);
                    // SetChanceItem binds the pay buttons, which stay visible until the cell is
                    // resolved.
                    SetChanceItem();
                    m_PayBtn.SetActive(true);
                    m_NoPayBtn.SetActive(true);

                    if (m_DBMineralWar.MiningEventFills[m_BtnIndex] != 1 && m_DBMineralWar.MiningEventFills[m_BtnIndex] != -1)
                        break;
                    m_Finish.SetActive(true);
                    m_Finish.spriteName = m_DBMineralWar.MiningEventFills[m_BtnIndex] == 1 ? "OK" : "Failure";
                    m_Finish.MakePixelPerfect();
                    m_PayBtn.SetActive(false);
                    m_NoPayBtn.SetActive(false);

                    break;
                }
        }
    }

    /// <summary>
    /// 加载怪图片
    /// </summary>
    private void LoadMonsters(_MAPDATA_ mapXml)
    {
        // Each boss unit is shown only when its ID is nonzero and its monster record exists. A
        // zero second boss hides unit 2, while unit 1 is changed only when uBoss is nonzero.
        if (mapXml.uBoss != 0)
        {
            var boss01Xml = _GAMEDATA_<uint, _MONSTERDATA_>.GetData(mapXml.uBoss);
            if (boss01Xml == null)
            {
                m_BossUnit1.SetActive(false);
            }
            else
            {
                m_BossUnit1.SetActive(true);
                SetBossPic(m_BossPic1, boss01Xml);
                SetBossJob(m_BossJob1, boss01Xml);
                SetBossAttr(m_BossAttr1, boss01Xml);
            }
        }
        if (mapXml.uSecBoss != 0)
        {
            var boss02Xml = _GAMEDATA_<uint, _MONSTERDATA_>.GetData(mapXml.uSecBoss);
            if (boss02Xml == null)
            {
                m_BossUnit2.SetActive(false);
            }
            else
            {
                m_BossUnit2.SetActive(true);
                SetBossPic(m_BossPic2, boss02Xml);
                SetBossJob(m_BossJob2, boss02Xml);
                SetBossAttr(m_BossAttr2, boss02Xml);
            }
        }
        else
        {
            m_BossUnit2.SetActive(false);
        }
    }

    /// <summary>
    /// Boss pictures always come from the merc1 icon atlas, loaded each time a boss is shown.
    /// </summary>
    private void SetBossPic(UISprite pic, _MONSTERDATA_ xml)
    {
        pic.atlas = GData.dataLoadManager.LoadAtlas("Data/ICON/merc1/merc1", false);
        pic.spriteName = xml.pSprite;
    }

    /// <summary>
    /// cJobType values 1 to 6 map to a class sprite; any other value leaves the sprite name it
    /// already had.
    /// </summary>
    private void SetBossJob(UISprite job, _MONSTERDATA_ xml)
    {
        switch (xml.cJobType)
        {
            case 1:
                job.spriteName = "Saber";
                break;
            case 2:
                job.spriteName = "Rider";
                break;
            case 3:
                job.spriteName = "Caster";
                break;
            case 4:
                job.spriteName = "Priest";
                break;
            case 5:
                job.spriteName = "Pope";
                break;
            case 6:
                job.spriteName = "Archer";
                break;
        }
    }

    /// <summary>
    /// An attribute type of 0, or one outside 1 to 5, gives hero (19). SetActive(true) runs only on
    /// the nonzero branch.
    /// </summary>
    private void SetBossAttr(UISprite attr, _MONSTERDATA_ xml)
    {
        if (xml.cAttributesType == 0)
        {
            attr.spriteName = "hero (19)";
        }
        else
        {
            attr.SetActive(true);
            switch (xml.cAttributesType)
            {
                case 1:
                    attr.spriteName = "hero (18)";
                    break;
                case 2:
                    attr.spriteName = "hero (17)";
                    break;
                case 3:
                    attr.spriteName = "hero (20)";
                    break;
                case 4:
                    attr.spriteName = "hero (15)";
                    break;
                case 5:
                    attr.spriteName = "hero (16)";
                    break;
                default:
                    attr.spriteName = "hero (19)";
                    break;
            }
        }
    }

    /// <summary>
    /// 宝箱战斗事件进入方法
    /// </summary>
    private void OnClickMiningGoBattle(GameObject obj)
    {
        // Val2 of the current event is the map ID, as in the battle branch of OnClickBingoBtn.
        // GetDBMapData turns it into the player's map record or a placeholder.
        MiningBattleDelegate(GetDBMapData((uint)m_MiningEventXml.Val2));
    }

    /// <summary>
    /// Shows the event's ore count (Val1) on one ItemUnit under m_DestinyTrans, drawn white when
    /// Val3 is above 0 and gray otherwise. It switches the panel to the in-destiny view itself, so
    /// callers need not hide the choice buttons first.
    /// </summary>
    private void SetDestinyItem()
    {
        m_DestinyBtn.SetActive(false);
        m_ChanceBtn.SetActive(false);
        m_InDestiny.SetActive(true);
        m_InChance.SetActive(false);

        // The item is created only once and reused, so repeated selection does not pile up item
        // objects.
        if (m_DestinyItem == null)
            m_DestinyItem = ItemUnit.Create(m_DestinyTrans);

        m_DestinyItem.transform.localPosition = Vector3.zero;
        m_DestinyItem.m_ItemPic.atlas = GData.dataLoadManager.LoadAtlas("Atlas/MineralWarWndUI/MineralWarWndUI", false);
        m_DestinyItem.m_ItemPic.spriteName = "ore";

        m_DestinyItem.m_FrameBg.spriteName = "Rank1";

        m_DestinyItem.m_ItemPic.MakePixelPerfect();
        m_DestinyItem.SetNumber(m_MiningEventXml.Val1);

        m_MiningContent.text = m_MiningEventXml.Comment;

        m_DestinyItem.SetActive(true);

        if (m_MiningEventXml.Val3 > 0)
        {
            foreach (UISprite sprite in m_DestinyItem.GetComponentsInChildren<UISprite>())
            {
                sprite.color = Color.white;
            }
            m_DestinyItem.m_Num.color = Color.white;
        }
        else
        {
            foreach (UISprite sprite in m_DestinyItem.GetComponentsInChildren<UISprite>())
            {
                sprite.color = Color.gray;
            }
            m_DestinyItem.m_Num.color = Color.gray;
        }
    }

    /// <summary>
    /// The item is displayed before the packet is sent. The finish packet leaves nFlag unset and
    /// carries the current event ID.
    /// </summary>
    private void OnClickDestinyBtn(GameObject obj)
    {
        SetDestinyItem();
        C2M_MiningEventFinish c2mGet = new C2M_MiningEventFinish();
        c2mGet.nBtnIndex = m_BtnIndex;
        c2mGet.uEventID = m_MiningEventXml.id;
        MainScreenControll.g_Instance.PostPacket(c2mGet, true);
    }

    /// <summary>
    /// Built the same way as SetDestinyItem, but under m_ChanceTrans and without the Val3 coloring.
    /// It also rebinds the pay and no-pay buttons.
    /// </summary>
    private void SetChanceItem()
    {
        m_DestinyBtn.SetActive(false);
        m_ChanceBtn.SetActive(false);
        m_InDestiny.SetActive(false);
        m_InChance.SetActive(true);

        if (m_ChanceItem == null)
            m_ChanceItem = ItemUnit.Create(m_ChanceTrans);

        m_ChanceItem.transform.localPosition = Vector3.zero;
        m_ChanceItem.m_ItemPic.atlas = GData.dataLoadManager.LoadAtlas("Atlas/MineralWarWndUI/MineralWarWndUI", false);
        m_ChanceItem.m_ItemPic.spriteName = "ore";
        m_ChanceItem.m_ItemPic.MakePixelPerfect();

        m_ChanceItem.m_FrameBg.spriteName = "Rank1";

        m_ChanceItem.SetNumber(m_MiningEventXml.Val1);

        m_MiningContent.text = m_MiningEventXml.Comment;

        m_ChanceItem.SetActive(true);

        UIEventListener.Get(m_PayBtn).onClick = OnPayBtn;
        UIEventListener.Get(m_NoPayBtn).onClick = OnNoPayBtn;
    }

    private void OnClickChanceBtn(GameObject obj)
    {
        // The current event is replaced by the one whose ID is in Val2. The displayed count and
        // text, the ID in this packet, and the IDs in later pay or no-pay packets all come from
        // that event.
        m_MiningEventXml = _GAMEDATA_<uint, _MININGEVENT_>.GetData((uint)(m_MiningEventXml.Val2));
        SetChanceItem();
        m_PayBtn.SetActive(true);
        m_NoPayBtn.SetActive(true);
        C2M_MiningEventDestiny c2mGet = new C2M_MiningEventDestiny();
        c2mGet.nBtnIndex = m_BtnIndex;
        c2mGet.uEventID = m_MiningEventXml.id;
        MainScreenControll.g_Instance.PostPacket(c2mGet, true);
    }

    /// <summary>
    /// 投出
    /// </summary>
    private void OnPayBtn(GameObject obj)
    {
        // Paying sends nFlag 1 at once, with no confirmation step, unlike OnNoPayBtn.
        C2M_MiningEventFinish c2mGet = new C2M_MiningEventFinish();
        c2mGet.nBtnIndex = m_BtnIndex;
        c2mGet.uEventID = m_MiningEventXml.id;
        c2mGet.nFlag = 1;
        MainScreenControll.g_Instance.PostPacket(c2mGet, true);
    }

    /// <summary>
    /// 不投出
    /// </summary>
    private void OnNoPayBtn(GameObject obj)
    {
        // The -1 finish packet is sent only if the player accepts the confirmation popup built
        // below; the callback then returns true.
        PopupWnd.Function ok = () =>
        {
            C2M_MiningEventFinish c2mGet = new C2M_MiningEventFinish();
            c2mGet.nBtnIndex = m_BtnIndex;
            c2mGet.uEventID = m_MiningEventXml.id;
            c2mGet.nFlag = -1;
            MainScreenControll.g_Instance.PostPacket(c2mGet, true);
            return true;
        };
        PopupWnd.Create(3006, PopupWnd.MainType.Confirm, PopupWnd.MinorType.Message, ok, null, null).SetMessageData(10535);
    }

    private void OnClickRightBtn(GameObject obj)
    {
        // Cells already resolved with 1 or -1 ignore the answer buttons. A right answer is sent
        // with nFlag 1.
        if (m_DBMineralWar.MiningEventFills[m_BtnIndex] == 1 || m_DBMineralWar.MiningEventFills[m_BtnIndex] == -1)
            return;

        C2M_MiningEventFinish c2mGet = new C2M_MiningEventFinish();
        c2mGet.nBtnIndex = m_BtnIndex;
        c2mGet.uEventID = m_MiningEventXml.id;
        c2mGet.nFlag = 1;
        MainScreenControll.g_Instance.PostPacket(c2mGet, true);
    }

    private void OnClickLeftBtn(GameObject obj)
    {
        // Same guard as OnClickRightBtn; a left answer is sent with nFlag 0.
        if (m_DBMineralWar.MiningEventFills[m_BtnIndex] == 1 || m_DBMineralWar.MiningEventFills[m_BtnIndex] == -1)
            return;

        C2M_MiningEventFinish c2mGet = new C2M_MiningEventFinish();
        c2mGet.nBtnIndex = m_BtnIndex;
        c2mGet.uEventID = m_MiningEventXml.id;
        c2mGet.nFlag = 0;
        MainScreenControll.g_Instance.PostPacket(c2mGet, true);
    }

    /// <summary>
    /// Returns null when the map or its area record is missing. Otherwise it returns the player's
    /// own record for that map from m_Maps. If the player has none, it returns a new placeholder at
    /// difficulty 0 marked bFakeData.
    /// </summary>
    private DB_MAP_DATA GetDBMapData(uint mapID)
    {
        _MAPDATA_ mapdata = _GAMEDATA_<uint, _MAPDATA_>.GetData(mapID);
        if (mapdata == null)
            return null;
        _MAPAREADATA_ area = _GAMEDATA_<uint, _MAPAREADATA_>.GetData(mapdata.uAreaXID);
        if (area == null)
            return null;

        var dbmapdata = GData.PlayerParams.m_Maps.Values.FirstOrDefault(r => r.uMapXID == mapdata.id);
        if (dbmapdata == null)
        {
            dbmapdata = new DB_MAP_DATA();
            dbmapdata.uMapXID = mapdata.id;
            dbmapdata.cMapDifficulty = 0;
            dbmapdata.bFakeData = true;
        }
        return dbmapdata;
    }

    /// <summary>
    /// Rechecks the map and area records. It then hands the team-window opening to
    /// HeroRefreshController.Set as an action instead of running it here.
    /// </summary>
    private void MiningBattleDelegate(DB_MAP_DATA dbMapData)
    {
        _MAPDATA_ mapdata = _GAMEDATA_<uint, _MAPDATA_>.GetData(dbMapData.uMapXID);
        if (mapdata == null)
            return;
        _MAPAREADATA_ area = _GAMEDATA_<uint, _MAPAREADATA_>.GetData(mapdata.uAreaXID);
        if (area == null)
            return;

        Action badHero = () =>
        {
            // The team window gets StageDetailApBtnDelegate as its callback. OnTeamWndBack is
            // pushed on the back stack, so backing out undoes the SetActive(false) below.
            TeamWnd team = TeamWnd.Create(TeamWnd.OpenType.MineralWarEdit, TeamWnd.ActionMode.Main, dbMapData, StageDetailApBtnDelegate);
            MineralWarWnd.g_Instance.m_MainScreenControll.m_BackEvent.Push(OnTeamWndBack);
            gameObject.SetActive(false);
            team.transform.localPosition = new Vector3(0, 0, -600);
        };
        HeroRefreshController.Set(badHero, true);
    }

    /// <summary>
    /// Destroys the team window if one exists and shows this panel again.
    /// </summary>
    public void OnTeamWndBack(GameObject obj)
    {
        if (TeamWnd.g_Instance != null)
            Destroy(TeamWnd.g_Instance.gameObject);
        gameObject.SetActive(true);
    }

    /// <summary>
    /// When heroUIDs is empty it is filled in place from party iParty, so the caller's list changes
    /// too.
    /// </summary>
    public void StageDetailApBtnDelegate(DB_MAP_DATA dbMapData, List<long> heroUIDs, int iParty, string supInviteID = "", C2M_CreateBattle.BattleType cBattleType = C2M_CreateBattle.BattleType.SELF_BATTLE)
    {
        if (heroUIDs.Count == 0)
        {
            GData.PlayerParams.GetHerosByParty(iParty).Values.ToList().ForEach(r =>
            {
                heroUIDs.Add(r.lUniqueID);
            });
        }

        // UIDs missing from m_Heros are skipped. Any hero for which IsExploreHero is true stops
        // the battle with alert 7028, and nothing is sent.
        foreach (long lNUID in heroUIDs)
        {
            DB_HERO_DATA dbHero = new DB_HERO_DATA();
            if (!GData.PlayerParams.m_Heros.TryGetValue(lNUID, out dbHero))
                continue;

            if (GData.PlayerParams.IsExploreHero(dbHero.lUniqueID))
            {
                PopupWnd.Create(3006, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message).SetMessageData(7028);
                return;
            }
        }
        _MAPDATA_ aMapData = _GAMEDATA_<uint, _MAPDATA_>.GetData(dbMapData.uMapXID);
        if (aMapData == null)
            return;
        // The packet copies map UID, ID and difficulty from dbMapData; for a GetDBMapData
        // placeholder these are the defaults set there. FriendLocation comes from PlayerPrefs,
        // defaulting to 5 when unset.
        Action sendBattle = () =>
        {
            C2M_CreateBattle createBattle = new C2M_CreateBattle();
            createBattle.cBattleType = (byte)cBattleType; ;
            createBattle.lMapUID = dbMapData.lUID;
            createBattle.uMapID = dbMapData.uMapXID;
            createBattle.cMapDifficulty = dbMapData.cMapDifficulty;
            createBattle.cParty = iParty;
            createBattle.aHeroUIDs = heroUIDs.ToArray();
            createBattle.sSupportInviteID = supInviteID;
            createBattle.nFriendLocation = PlayerPrefs.GetInt("FriendLocation", 5);
            MainScreenControll.g_Instance.SendCreateBattle(createBattle);
        };
        // If the map has a pre-battle talk, it runs first through DialogWnd with sendBattle as its
        // callback. This is skipped when m_DBDialogDataList already holds a record for that talk.
        // Maps without a talk send at once.
        if (aMapData.uPreBattleTalk != 0)
        {
            var log = GData.PlayerParams.m_DBDialogDataList.Find(x => x.unXmlID == aMapData.uPreBattleTalk);
            if (log != null)
                sendBattle();
            else
                DialogWnd.Create(aMapData.uPreBattleTalk, sendBattle, true);
        }
        else
        {
            sendBattle();
        }
        // Both windows are destroyed right away, even while the battle waits on the dialog.
        // sendBattle uses only parameters, locals and MainScreenControll's shared instance, so it
        // does not depend on them.
        if (TeamWnd.g_Instance != null)
            Destroy(TeamWnd.g_Instance.gameObject);
        if (MineralWarWnd.g_Instance != null)
            Destroy(MineralWarWnd.g_Instance.gameObject);
    }

    /// <summary>
    /// 矿脉的倒计时
    /// </summary>
    private IEnumerator CountdownUpMiningEvent()
    {
        // Loops once per second while dtEventUpTime lies ahead of GData.ServerTime, then posts
        // C2M_UpdateMiningEvent once. If the time has already passed, the request goes out as soon
        // as OpenCountdown starts the coroutine.
        while (m_DBMineralWar.dtEventUpTime > GData.ServerTime)
        {
            TimeSpan time = m_DBMineralWar.dtEventUpTime - GData.ServerTime;
            string strTime = string.Empty;
            // Zero leading parts are written as 00: 1 h 5 min 9 s shows 01 : 05 : 09, and 45 s
            // shows 00 : 00 : 45. With less than one whole second left, strTime stays empty.
            if (time.Hours > 0)
            {
                strTime = time.Hours.ToString("00") + " : " + time.Minutes.ToString("00") + " : " + time.Seconds.ToString("00");
            }
            else if (time.Minutes > 0)
            {
                strTime = "00 : " + time.Minutes.ToString("00") + " : " + time.Seconds.ToString("00");
            }
            else if (time.Seconds > 0)
            {
                strTime = "00 : 00 : " + time.Seconds.ToString("00");
            }
            m_CountdownText.text = string.Format(_STRINGDATA_.GetString(10538), strTime);
            yield return new WaitForSeconds(1);
        }
        MainScreenControll.g_Instance.PostPacket(new C2M_UpdateMiningEvent(), true);
    }
}
