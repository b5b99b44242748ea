/*
 * Shows the reward list for one boss fight. Create keeps a single window on the main panel.
 * SetData follows the boss to its map, then to the map's area. It gathers every reward template
 * whose group matches the map's special award ID. It then adds one area row and one row per
 * template to the table. Each boss row gets the player's stat and the leader from GetTypeNumber,
 * which reads the stored fight info. The exit button and the mask both destroy the window.
 */
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using MapAreaData = TELRELIN.GameData._MAPAREADATA_;
using MapData = TELRELIN.GameData._MAPDATA_;

/// <summary>
/// Boss奖励
/// </summary>
public class BossAwardWnd : BaseWnd
{
    public UITable m_Table;
    public UISlider m_Slider;
    public GameObject m_ExitBtn;
    public UISprite m_Mark;

    /// <summary>
    /// Assigned in SetData before any boss row is built, because GetTypeNumber reads it for every
    /// row.
    /// </summary>
    private DB_FIGHTBOSSINFO_DATA m_InfoData;
    [HideInInspector]
    public AwardInformation m_AwardInformation;
    /// <summary>
    /// Create hands back this instance while it exists. Unity's overloaded null check makes a
    /// destroyed window count as null, so a new one is loaded after exit.
    /// </summary>
    public static BossAwardWnd g_Instance = null;

    public static BossAwardWnd Create()
    {
        if (g_Instance != null) return g_Instance;
        g_Instance = GData.dataLoadManager.LoadUI<BossAwardWnd>("THSGUIEx/FightBoss/BossAwardWnd");
        g_Instance.transform.parent = GData.m_MainPanel.transform;
        // Keeps the prefab's x and y and sets only the depth.
        g_Instance.transform.localPosition = new Vector3(g_Instance.transform.localPosition.x, g_Instance.transform.localPosition.y, -1820);
        g_Instance.m_MainScreenControll = MainScreenControll.g_Instance;
        return g_Instance;
    }

    protected override void Start()
    {
        UIEventListener.Get(m_ExitBtn).onClick = OnClickExit;
        UIEventListener.Get(m_Mark.gameObject).onClick = OnClickExit;
    }

    public void SetData(DB_FIGHTBOSSINFO_DATA infoData)
    {
        // A break anywhere in the chain from boss to map to area returns without adding rows.
        if (infoData == null || infoData.bossData == null)
        {
            return;
        }
        MapData mapXml = _GAMEDATA_<uint, MapData>.GetData(infoData.bossData.uMapXID);
        if (mapXml == null)
        {
            return;
        }
        MapAreaData aXml = _GAMEDATA_<uint, MapAreaData>.GetData(mapXml.uAreaXID);
        if (aXml == null)
        {
            return;
        }
        //找到奖励组列表
        List<_FIGHTBOSS_> bossXmlList = _GAMEDATA_<uint, _FIGHTBOSS_>.GetDataList().ToList()
            .FindAll(x => x.uGroupID == mapXml.uSpecialAwardID);
        // The filter covers every reward template, and rows follow the order GetDataList yields.
        // With no matching group nothing is built, not even the area row.
        if (bossXmlList.Count <= 0)
        {
            return;
        }

        // Stored only after every lookup succeeds, so GetTypeNumber never sees half-validated
        // data.
        m_InfoData = infoData;
        // 区域奖励
        BossAwardUnit aUnit = BossAwardUnit.Create(m_Table.transform);
        // The area row is created before the boss rows.
        aUnit.SetData(aXml);

        // 王活动奖励
        foreach (_FIGHTBOSS_ bossXml in bossXmlList)
        {
            int selfNum = 0, firstNum = 0;
            string firstName = string.Empty;
            // Each template gets its own lookup because the stat array used depends on its type.
            GetTypeNumber(bossXml.eType, out selfNum, out firstName, out firstNum);
            BossAwardUnit bUnit = BossAwardUnit.Create(m_Table.transform);
            bUnit.SetData(bossXml, selfNum, firstName, firstNum);
        }
        // Asks the table to lay out the new children and sets the scroll slider to 0.
        m_Table.repositionNow = true;
        m_Slider.value = 0;

    }
    /// <summary>
    /// 退出
    /// </summary>
    private void OnClickExit(GameObject obj)
    {
        Destroy(this.gameObject);
    }


    /// <summary>
    /// 排名活动的奖励记数 (自己的数据 第一名及其数据)
    /// </summary>
    private void GetTypeNumber(_FIGHTBOSS_.Type type, out int selfNum, out string firstName, out int firstNum)
    {
        // Outputs start at 0 and empty, so any early return leaves the row without a stat or a
        // leader.
        firstName = string.Empty;
        selfNum = 0;
        firstNum = 0;
        int index = 0;
        if (m_InfoData.awardData == null)
        {
            return;
        }
        //查找自己的位置
        int selfIndex = m_InfoData.awardData.InviteIds.ToList().IndexOf(GData.PlayerParams.m_pInviteId);
        // selfIndex is the player's position in InviteIds. Every stat array and InviteNames are
        // read at the same positions, so each stat array must be at least as long as InviteIds. A
        // value of -1 gives a personal stat of 0.
        switch (type)
        {
            case _FIGHTBOSS_.Type.Killer:
                // The killer's name comes from InviteNames at the killer's position. Otherwise it
                // comes from the friends map, then from the player's own name, and else stays
                // empty.
                index = m_InfoData.awardData.InviteIds.ToList().IndexOf(m_InfoData.bossData.sPlayerInviteId);
                if (index != -1)
                {
                    // ElementAtOrDefault yields null past the end of InviteNames, and
                    // BossAwardUnit then skips the leader label.
                    firstName = m_InfoData.InviteNames.ElementAtOrDefault<string>(index);
                }
                else
                {
                    DB_FRIEND_DATA playerData;
                    if (GData.PlayerParams.m_Friends.TryGetValue(m_InfoData.bossData.sPlayerInviteId, out playerData))
                    {
                        firstName = playerData.pFriendName;
                    }
                    else if (m_InfoData.bossData.sPlayerInviteId == GData.PlayerParams.m_pInviteId)
                    {
                        firstName = GData.PlayerParams.m_pName;
                    }
                }
                break;
            case _FIGHTBOSS_.Type.SingleHit:
                selfNum = selfIndex == -1 ? 0 : m_InfoData.awardData.SingleHits[selfIndex];
                // The descending sort picks the maximum, and an empty array gives 0. A zero
                // maximum shows no leader name. On ties IndexOf takes the earliest entry, so
                // [5,9,9] gives 9 at index 1.
                firstNum = m_InfoData.awardData.SingleHits.ToList().OrderByDescending(x => x).FirstOrDefault();
                if (firstNum == 0)
                {
                    break;
                }
                index = m_InfoData.awardData.SingleHits.ToList().IndexOf(firstNum);
                if (index != -1)
                {
                    firstName = m_InfoData.InviteNames.ElementAtOrDefault<string>(index);
                }
                break;
            case _FIGHTBOSS_.Type.HeapHit:
                // Same maximum-and-name pattern, over HeapHits.
                selfNum = selfIndex == -1 ? 0 : m_InfoData.awardData.HeapHits[selfIndex];
                firstNum = m_InfoData.awardData.HeapHits.ToList().OrderByDescending(x => x).FirstOrDefault();
                if (firstNum == 0)
                {
                    break;
                }
                index = m_InfoData.awardData.HeapHits.ToList().IndexOf(firstNum);
                if (index != -1)
                {
                    firstName = m_InfoData.InviteNames.ElementAtOrDefault<string>(index);
                }
                break;
            case _FIGHTBOSS_.Type.SkillHit:
                // Same pattern, over SkillHits.
                selfNum = selfIndex == -1 ? 0 : m_InfoData.awardData.SkillHits[selfIndex];
                firstNum = m_InfoData.awardData.SkillHits.ToList().OrderByDescending(x => x).FirstOrDefault();
                if (firstNum == 0)
                {
                    break;
                }
                index = m_InfoData.awardData.SkillHits.ToList().IndexOf(firstNum);
                if (index != -1)
                {
                    firstName = m_InfoData.InviteNames.ElementAtOrDefault<string>(index);
                }
                break;
            case _FIGHTBOSS_.Type.NormalHit:
                // Same pattern, over NormalHits.
                selfNum = selfIndex == -1 ? 0 : m_InfoData.awardData.NormalHits[selfIndex];
                firstNum = m_InfoData.awardData.NormalHits.ToList().OrderByDescending(x => x).FirstOrDefault();
                if (firstNum == 0)
                {
                    break;
                }
                index = m_InfoData.awardData.NormalHits.ToList().IndexOf(firstNum);
                if (index != -1)
                {
                    firstName = m_InfoData.InviteNames.ElementAtOrDefault<string>(index);
                }
                break;
            case _FIGHTBOSS_.Type.ChallengeNum:
                // Same pattern, over ChallengeNums.
                selfNum = selfIndex == -1 ? 0 : m_InfoData.awardData.ChallengeNums[selfIndex];
                firstNum = m_InfoData.awardData.ChallengeNums.ToList().OrderByDescending(x => x).FirstOrDefault();
                if (firstNum == 0)
                {
                    break;
                }
                index = m_InfoData.awardData.ChallengeNums.ToList().IndexOf(firstNum);
                if (index != -1)
                {
                    firstName = m_InfoData.InviteNames.ElementAtOrDefault<string>(index);
                }
                break;
            case _FIGHTBOSS_.Type.SkillNum:
                // Same pattern, over SkillNums.
                selfNum = selfIndex == -1 ? 0 : m_InfoData.awardData.SkillNums[selfIndex];
                firstNum = m_InfoData.awardData.SkillNums.ToList().OrderByDescending(x => x).FirstOrDefault();
                if (firstNum == 0)
                {
                    break;
                }
                index = m_InfoData.awardData.SkillNums.ToList().IndexOf(firstNum);
                if (index != -1)
                {
                    firstName = m_InfoData.InviteNames.ElementAtOrDefault<string>(index);
                }
                break;
            // Other types keep the default outputs, so their rows show no personal stat and no
            // leader.
            default:
                break;
        }
    }
}
