/*
 * Shows one point-milestone reward as a tile. Create loads the prefab under a parent and hides it.
 * SetData stores the reward row, the server record and the click callback, then has SetInfo
 * rebuild the icon and labels. SetInfo sets the finished flag when the player's award list holds
 * an entry matching this reward id and one of the given activity ids, and the owning window reads
 * that flag afterwards. A click hands the tile itself to the stored callback.
 */
using UnityEngine;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.GameData;
using System.Linq;
using System;
using System.Collections.Generic;

public class AwardObj : MonoBehaviour
{
    public Transform m_AwardTrans;
    public UILabel m_AwardName;
    public UILabel m_NeedNum;
    public UISprite m_Complete;

    [HideInInspector]
    public _SETPOINT_ m_SetPointXml;

    [HideInInspector]
    public bool m_IsFinished;

    /// <summary>
    /// Icon unit built by SetInfo; it is destroyed and replaced on each rebuild so repeated SetData
    /// calls do not stack icons.
    /// </summary>
    GameObject m_UnitObj;

    DB_SETPOINT_DATA m_DBSetPoint;
    DB_AWARDSETPOINT_DATA m_AwardSetPoint;

    Action<AwardObj> m_AwardObjAction;

    public static AwardObj Create(Transform tParent)
    {
        var obj = GData.dataLoadManager.LoadUI<AwardObj>("THSGUIEx/SetPointWnd/AwardObj");
        GameMainObject.InitTransform(tParent, obj.transform);

        // Tiles start hidden; the owner activates main rewards, and shows accumulate rewards only
        // once all main ones are finished.
        obj.SetActive(false);

        return obj;
    }

    public void SetData(_SETPOINT_ xml, DB_SETPOINT_DATA data, List<uint> activityIDs, Action<AwardObj> objAction)
    {
        // A null row hides the tile and keeps its earlier data, callback and click handler as they
        // were.
        if (xml == null)
        {
            gameObject.SetActive(false);
            return;
        }

        m_SetPointXml = xml;

        m_AwardObjAction = objAction;


        m_DBSetPoint = data;

        // Stays null when no award record matches both this reward id and any of the activity ids,
        // and that null marks the tile unfinished.
        m_AwardSetPoint = GData.PlayerParams.m_AwardSetPoints.FirstOrDefault(x => x.iSetPointXID == xml.id && activityIDs.Any(y => y == x.iActivityID));

        SetInfo();

        UIEventListener.Get(gameObject).onClick = OnClickInfo;
    }

    public void SetInfo()
    {
        //如果有頭像就刪除
        if (m_UnitObj != null)
        {
            // Unity's Destroy takes effect at the end of the frame, so the old icon can still
            // exist while the new one is built.
            UnityEngine.Object.Destroy(m_UnitObj);
        }

        // Only these three types build an icon. For any other type, or when the data lookup fails,
        // no new icon is made and the name label keeps its earlier text.
        switch (m_SetPointXml.AwardType)
        {
            case _SETPOINT_.Type.Hero:
                {
                    var xml = _HERODATA_.GetData(m_SetPointXml.uAwardID);
                    if (xml == null) break;

                    // For heroes the award number is the rank to show, clamped to the hero's rank
                    // range. For example, 0 with initial rank 3 shows 3, and 9 with max rank 6
                    // shows 6.
                    byte heroRank = (byte)m_SetPointXml.nAwardNum;
                    if (heroRank == 0 || heroRank < xml.cInitRank)
                        heroRank = xml.cInitRank;

                    if (heroRank > xml.cMaxRank)
                        heroRank = xml.cMaxRank;

                    var unit = HeroUnit.Create(m_AwardTrans);
                    m_UnitObj = unit.gameObject;
                    unit.SetData(xml);
                    unit.m_RankpPic.spriteName = GData.PlayerParams.GetHeroRankSprite(heroRank);
                    unit.GetComponent<BoxCollider>().enabled = false;
                    unit.ShowRank(heroRank);
                    m_AwardName.text = xml.pName;
                }
                break;

            case _SETPOINT_.Type.Equip:
                {
                    var xml = _EQUIPDATA_.GetData(m_SetPointXml.uAwardID);
                    if (xml == null) break;

                    var unit = EquipUnit.Create(m_AwardTrans);
                    unit.GetComponent<BoxCollider>().enabled = false;
                    m_UnitObj = unit.gameObject;
                    unit.SetData(xml);
                    unit.m_MarkLabel.SetActive(true);
                    unit.m_MarkLabel.text = m_SetPointXml.nAwardNum.ToString();

                    m_AwardName.text = xml.pName;
                }
                break;

            case _SETPOINT_.Type.Item:
                {
                    var xml = _ITEMDATA_.GetData(m_SetPointXml.uAwardID);
                    if (xml == null) break;

                    var unit = ItemUnit.Create(m_AwardTrans);
                    unit.GetComponent<BoxCollider>().enabled = false;
                    m_UnitObj = unit.gameObject;
                    unit.SetData(xml);
                    var number = m_SetPointXml.nAwardNum;

                    // Currency items multiply the shown number by the row's first parameter, so 5
                    // with parameter 100 shows 500, while the name label still reads "X 5".
                    if (xml.IsCurrencyType())
                    {
                        number *= (int)xml.uParam1[0];
                    }

                    unit.SetNumber(number);
                    m_AwardName.text = xml.pName + " X " + m_SetPointXml.nAwardNum;

                    unit.SetRankFrameEffect(0.8f);
                }
                break;
        }

        m_NeedNum.text = string.Format(_STRINGDATA_.GetString(9006), m_SetPointXml.nPoint);
        m_Complete.SetActive(m_AwardSetPoint != null);
        m_IsFinished = m_AwardSetPoint != null;
    }

    //-- Button Event --//
    public void OnClickInfo(GameObject obj)
    {
        if (m_AwardObjAction != null)
        {
            m_AwardObjAction(this);
        }
    }
}
