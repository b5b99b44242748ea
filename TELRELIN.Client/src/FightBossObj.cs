/*
 * Shows one boss-fight entry: SetData looks up the map, the map's boss monster and the reward rows
 * for the map's reward group, and stops quietly at the first lookup that finds nothing. It then
 * fills the portrait, element icon, stage name, HP bar, key cost and MVP names from the boss and
 * award data. The row holds the fight callback and a map record for the caller to use. Start wires
 * two taps: the info button opens the award window, and the row itself hands this object to the
 * callback. TimeCountdown is a coroutine the caller must start; it updates the remaining time once
 * per second until the boss's death time passes.
 */
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class FightBossObj : MonoBehaviour
{
    public Transform m_BossUnitTrans;
    public UISprite m_Property;
    public UILabel m_StageName;
    public UILabel m_KeyNum;
    public GameObject m_InfoBtn;
    public UISprite m_HPFill;
    public UILabel m_HPValue;
    public UILabel m_MVPLabel;
    public UILabel m_EndTime;

    [HideInInspector]
    public DB_FIGHTBOSSINFO_DATA m_InfoData;
    [HideInInspector]
    public _MAPDATA_ m_MapXml;
    [HideInInspector]
    public _MONSTERDATA_ m_MonsterXml;
    [HideInInspector]
    public List<_FIGHTBOSS_> m_FightBossXmls;
    [HideInInspector]
    public DB_MAP_DATA m_DBMapData;

    /// <summary>
    /// Set only after every lookup in SetData succeeds, so a row whose map, monster or reward data
    /// is missing ignores taps.
    /// </summary>
    private Action<FightBossObj> m_FightAction;

    /// <summary>
    /// Loads the row prefab from the fixed resource path and parents it under tParent through
    /// InitTransform; data must still be given through SetData.
    /// </summary>
    public static FightBossObj Create(Transform tParent)
    {
        FightBossObj go = GData.dataLoadManager.LoadUI<FightBossObj>("THSGUIEx/FightBoss/FightBossObj", true);
        GameMainObject.InitTransform(tParent, go.transform);
        return go;
    }

    void Start()
    {
        // The info button and the whole row get separate handlers: the button opens the award
        // details, and any other tap on the row runs the fight callback.
        UIEventListener.Get(m_InfoBtn).onClick = OnClickInfoBtn;
        UIEventListener.Get(gameObject).onClick = OnClickBtn;
    }

    /// <summary>
    /// A null infoData leaves every field as it was. Each later lookup depends on the one before
    /// it: the map by uMapXID, then the monster by the map's uBoss, then the reward rows by the
    /// map's uSpecialAwardID.
    /// </summary>
    public void SetData(DB_FIGHTBOSSINFO_DATA infoData, Action<FightBossObj> objAction)
    {
        if (infoData == null)
        {
            return;
        }
        m_InfoData = infoData;

        m_MapXml = _GAMEDATA_<uint, _MAPDATA_>.GetData(m_InfoData.bossData.uMapXID);
        if (m_MapXml == null)
        {
            return;
        }

        m_MonsterXml = _GAMEDATA_<uint, _MONSTERDATA_>.GetData(m_MapXml.uBoss);
        if (m_MonsterXml == null)
        {
            return;
        }

        // Keeps every reward row whose uGroupID equals the map's uSpecialAwardID; SetMVPName reads
        // its MVP categories from these rows.
        m_FightBossXmls = _GAMEDATA_<uint, _FIGHTBOSS_>.GetDataList().ToList().FindAll(x => x.uGroupID == m_MapXml.uSpecialAwardID);
        if (m_FightBossXmls == null)
        {
            return;
        }
        m_FightAction = objAction;

        // The portrait is a HeroUnit under m_BossUnitTrans with its collider off and the boss
        // marker on. Its picture comes from the monster's pSprite in the merc1 atlas, and its
        // profession icon is hidden.
        HeroUnit heroUnit = HeroUnit.Create(m_BossUnitTrans.transform);
        heroUnit.transform.localScale = Vector3.one;
        heroUnit.GetComponent<BoxCollider>().enabled = false;
        UnityEngineExtension.SetActive(heroUnit.m_MainBossIcon, true);
        // The monster's attr value is read as an element type; a value the switch in
        // SetPropertySpriteName does not list leaves the sprite unchanged.
        SetPropertySpriteName((OrderObject.EquipParamType)m_MonsterXml.attr);
        heroUnit.m_HeroPic.atlas = GData.dataLoadManager.LoadAtlas("Data/ICON/merc1/merc1", false);
        heroUnit.m_HeroPic.spriteName = m_MonsterXml.pSprite;
        UnityEngineExtension.SetActive(heroUnit.m_ProfessionIcon, false);

        DB_FRIEND_DATA friendData;
        string playerName = string.Empty;
        // The name comes from the friend list entry for the inviting player's id. If the id is the
        // local player's own, the local name is used; otherwise it stays empty, so the label reads
        // "MapName-".
        if (GData.PlayerParams.m_Friends.TryGetValue(m_InfoData.bossData.sPlayerInviteId, out friendData))
        {
            playerName = friendData.pFriendName;
        }
        else if (m_InfoData.bossData.sPlayerInviteId == GData.PlayerParams.m_pInviteId)
        {
            playerName = GData.PlayerParams.m_pName;
        }
        m_StageName.text = m_MapXml.pName + "-" + playerName;
        // The first entry of the monster's HP array is the full HP. For example, iHp 2500 against
        // iHP[0] 10000 gives a fill of 0.25 and the text "2500 / 10000".
        m_HPFill.fillAmount = (float)m_InfoData.bossData.iHp / (float)m_MonsterXml.iHP[0];
        m_HPValue.text = m_InfoData.bossData.iHp.ToString() + " / " + m_MonsterXml.iHP[0].ToString();
        SetMVPName();
        
        // The first entry of the map's AP cost array is shown as the key count.
        m_KeyNum.text = m_MapXml.nCostAP[0].ToString();
        // The map record is built locally with difficulty 0 and bFakeData set, rather than taken
        // from the player's map data.
        m_DBMapData = new DB_MAP_DATA();
        m_DBMapData.uMapXID = m_MapXml.id;
        m_DBMapData.cMapDifficulty = 0;
        m_DBMapData.bFakeData = true;
    }

    /// <summary>
    /// 设置MVP名字
    /// </summary>
    private void SetMVPName()
    {
        // Only reward rows with a non-empty pMVP take part, and each row adds at most one name.
        // The awardData stat arrays and InviteNames are read by the same index, so the arrays must
        // line up with one entry per participant.
        List<_FIGHTBOSS_> fightXmlList = m_FightBossXmls.FindAll(x => !string.IsNullOrEmpty(x.pMVP));
        // The label is cleared only when at least one MVP row exists and the award has
        // participants; names are then appended, each followed by a space.
        if (fightXmlList.Count > 0 && m_InfoData.awardData.InviteIds.Length > 0)
        {
            m_MVPLabel.text = string.Empty;
        }
        foreach (var item in fightXmlList)
        {
            int index = 0;
            int maxValue = 0;
            switch (item.eType)
            {
                case _FIGHTBOSS_.Type.Discoverer:
                    // The discoverer is the participant whose invite id equals the boss's
                    // sPlayerInviteId. If that id is not in InviteIds, no name is added.
                    index = m_InfoData.awardData.InviteIds.ToList().IndexOf(m_InfoData.bossData.sPlayerInviteId);
                    if (index != -1)
                    {
                        string inviteName = m_InfoData.InviteNames.ElementAtOrDefault(index);
                        if (!string.IsNullOrEmpty(inviteName))
                        {
                            m_MVPLabel.text += inviteName + " ";
                        }
                    }
                    break;
                case _FIGHTBOSS_.Type.SingleHit:
                    // The top value wins, and a tie goes to the lowest index because IndexOf
                    // returns the first match. For example, SingleHits {300, 900, 900} gives 900
                    // at index 1, so InviteNames[1] is added. If the top value is 0, no name is
                    // added. ElementAtOrDefault yields null past the end of InviteNames, which
                    // also adds nothing.
                    maxValue = m_InfoData.awardData.SingleHits.ToList().OrderByDescending(x => x).FirstOrDefault();
                    if (maxValue == 0)
                    {
                        break;
                    }
                    index = m_InfoData.awardData.SingleHits.ToList().IndexOf(maxValue);
                    if (index != -1)
                    {
                        string inviteName = m_InfoData.InviteNames.ElementAtOrDefault(index);
                        if (!string.IsNullOrEmpty(inviteName))
                        {
                            m_MVPLabel.text += inviteName + " ";
                        }
                    }
                    break;
                case _FIGHTBOSS_.Type.HeapHit:
                    // Uses the same top-value and first-index rule as SingleHit, applied to
                    // HeapHits.
                    maxValue = m_InfoData.awardData.HeapHits.ToList().OrderByDescending(x => x).FirstOrDefault();
                    if (maxValue == 0)
                    {
                        break;
                    }
                    index = m_InfoData.awardData.HeapHits.ToList().IndexOf(maxValue);
                    if (index != -1)
                    {
                        string inviteName = m_InfoData.InviteNames.ElementAtOrDefault(index);
                        if (!string.IsNullOrEmpty(inviteName))
                        {
                            m_MVPLabel.text += inviteName + " ";
                        }
                    }
                    break;
                case _FIGHTBOSS_.Type.SkillHit:
                    // Uses the same rule, applied to SkillHits.
                    maxValue = m_InfoData.awardData.SkillHits.ToList().OrderByDescending(x => x).FirstOrDefault();
                    if (maxValue == 0)
                    {
                        break;
                    }
                    index = m_InfoData.awardData.SkillHits.ToList().IndexOf(maxValue);
                    if (index != -1)
                    {
                        string inviteName = m_InfoData.InviteNames.ElementAtOrDefault(index);
                        if (!string.IsNullOrEmpty(inviteName))
                        {
                            m_MVPLabel.text += inviteName + " ";
                        }
                    }
                    break;
                case _FIGHTBOSS_.Type.NormalHit:
                    // Uses the same rule, applied to NormalHits.
                    maxValue = m_InfoData.awardData.NormalHits.ToList().OrderByDescending(x => x).FirstOrDefault();
                    if (maxValue == 0)
                    {
                        break;
                    }
                    index = m_InfoData.awardData.NormalHits.ToList().IndexOf(maxValue);
                    if (index != -1)
                    {
                        string inviteName = m_InfoData.InviteNames.ElementAtOrDefault(index);
                        if (!string.IsNullOrEmpty(inviteName))
                        {
                            m_MVPLabel.text += inviteName + " ";
                        }
                    }
                    break;
                case _FIGHTBOSS_.Type.ChallengeNum:
                    // Uses the same rule, applied to ChallengeNums.
                    maxValue = m_InfoData.awardData.ChallengeNums.ToList().OrderByDescending(x => x).FirstOrDefault();
                    if (maxValue == 0)
                    {
                        break;
                    }
                    index = m_InfoData.awardData.ChallengeNums.ToList().IndexOf(maxValue);
                    if (index != -1)
                    {
                        string inviteName = m_InfoData.InviteNames.ElementAtOrDefault(index);
                        if (!string.IsNullOrEmpty(inviteName))
                        {
                            m_MVPLabel.text += inviteName + " ";
                        }
                    }
                    break;
                case _FIGHTBOSS_.Type.SkillNum:
                    // Uses the same rule, applied to SkillNums.
                    maxValue = m_InfoData.awardData.SkillNums.ToList().OrderByDescending(x => x).FirstOrDefault();
                    if (maxValue == 0)
                    {
                        break;
                    }
                    index = m_InfoData.awardData.SkillNums.ToList().IndexOf(maxValue);
                    if (index != -1)
                    {
                        string inviteName = m_InfoData.InviteNames.ElementAtOrDefault(index);
                        if (!string.IsNullOrEmpty(inviteName))
                        {
                            m_MVPLabel.text += inviteName + " ";
                        }
                    }
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// 设置属性图标Sprite
    /// </summary>
    /// <param name="type"></param>
    private void SetPropertySpriteName(OrderObject.EquipParamType type)
    {
        // Maps each of the six listed element types to a fixed sprite name in m_Property's atlas.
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
    /// 倒计时
    /// </summary>
    /// <returns></returns>
    public IEnumerator TimeCountdown()
    {
        // The loop runs while the death time is still ahead of server time and redraws the label
        // every second. It stops early if the label is gone or inactive, and in that case the grid
        // is not repositioned.
        while (m_InfoData.bossData.DeathTime > GData.ServerTime)
        {
            if (m_EndTime == null || !m_EndTime.gameObject.activeSelf)
            {
                yield break;
            }
            var lastTime = m_InfoData.bossData.DeathTime - GData.ServerTime;
            // Time left is shown as hh : mm : ss. For example, 1 h 5 min 9 s shows "01 : 05 : 09".
            if (lastTime.TotalHours > 0)
            {
                m_EndTime.text = lastTime.Hours.ToString("00") + " : " + lastTime.Minutes.ToString("00") + " : " + lastTime.Seconds.ToString("00");
            }
            else if (lastTime.TotalMinutes > 0)
            {
                m_EndTime.text = "00 : " + lastTime.Minutes.ToString("00") + " : " + lastTime.Seconds.ToString("00");
            }
            else if (lastTime.TotalSeconds > 0)
            {
                // Under one minute, the total seconds are formatted with "00", so the fraction is
                // rounded: 42.7 s shows "00 : 00 : 43".
                m_EndTime.text = "00 : 00 : " + lastTime.TotalSeconds.ToString("00");
            }
            yield return new WaitForSeconds(1f);
        }
        // Once the countdown ends, the main map's point grid is marked for a reposition on its
        // next update.
        if (MainMapWnd.g_Instance != null)
        {
            MainMapWnd.g_Instance.m_PointObjGrid.repositionNow = true;
        }
        yield break;
    }

    public void OnClickBtn(GameObject obj)
    {
        // Does nothing until SetData has stored a callback.
        if (m_FightAction != null)
        {
            m_FightAction.Invoke(this);
        }
    }

    private void OnClickInfoBtn(GameObject obj)
    {
        // Opens a new award window for this boss's info data; it uses m_InfoData as SetData last
        // stored it.
        BossAwardWnd wnd = BossAwardWnd.Create();
        wnd.SetData(m_InfoData);
    }
}
