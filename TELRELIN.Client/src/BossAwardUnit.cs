/*
 * Builds one row of the boss reward list. Create loads the row prefab under a parent, and then one
 * of two SetData overloads fills it. The map-area overload only re-lays out the title and text and
 * grows the background. The boss overload keeps its template, fills the labels, spawns one award
 * icon and hooks a click on the background. That click opens a detail popup owned by the
 * BossAwardWnd singleton, replacing any earlier one.
 */
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using UnityEngine;
using MapAreaData = TELRELIN.GameData._MAPAREADATA_;

/// <summary>
/// Boss奖励单元
/// </summary>
public class BossAwardUnit : MonoBehaviour
{
    public UISprite m_Background;                       //背景
    public GameObject m_TitleObj;                       //标题
    public UILabel m_TitleName;                         //name
    public Transform m_AwardTrans;                      //物品区
    public UILabel m_Comment;                           //内容
    public UILabel m_SelfNum;                           //自己数据
    public UILabel m_FirstPlayer;                       //第一名
    /// <summary>
    /// Set only by the boss overload of SetData; OnClickAwardObj reads its award type, ID and
    /// count, and area rows never hook that click.
    /// </summary>
    private _FIGHTBOSS_ m_BossXml;

    /// <summary>
    /// 创建
    /// </summary>
    public static BossAwardUnit Create(Transform tParent)
    {
        BossAwardUnit BossAward = GData.dataLoadManager.LoadUI<BossAwardUnit>("THSGUIEx/FightBoss/BossAwardUnit");
        GameMainObject.InitTransform(tParent, BossAward.transform);
        return BossAward;
    }

    /// <summary>
    /// 设置信息（地图区域数据）
    /// </summary>
    public void SetData(MapAreaData mapAreaXml)
    {
        // A null template destroys the row itself rather than leaving an empty row in the table;
        // Unity defers the destroy to the end of the frame.
        if (mapAreaXml == null)
        {
            Destroy(gameObject);
            return;
        }
        m_TitleName.text = mapAreaXml.pName;
        MapAreaTemplate(mapAreaXml.pComment);
    }

    /// <summary>
    /// 设置信息（活动排行数据）
    /// </summary>
    public void SetData(_FIGHTBOSS_ bossXml, int selfNum, string firstName, int firstNum)
    {
        if (bossXml == null)
        {
            Destroy(gameObject);
            return;
        }
        m_BossXml = bossXml;
        m_TitleName.text = bossXml.pName;
        m_Comment.text = bossXml.pComment;
        CreateAwardUnit(bossXml);
        UIEventListener.Get(m_Background.gameObject).onClick = OnClickAwardObj;

        // The personal stat label is filled only for count and hit types; Killer and any other
        // type keep the prefab's label text.
        switch (bossXml.eType)
        {
            case _FIGHTBOSS_.Type.ChallengeNum:
            case _FIGHTBOSS_.Type.SkillNum:
                m_SelfNum.text = _STRINGDATA_.GetString(10010) + selfNum;
                break;
            case _FIGHTBOSS_.Type.SingleHit:
            case _FIGHTBOSS_.Type.HeapHit:
            case _FIGHTBOSS_.Type.SkillHit:
            case _FIGHTBOSS_.Type.NormalHit:
                m_SelfNum.text = _STRINGDATA_.GetString(10011) + selfNum;
                break;
            default:
                break;
        }

        if (!string.IsNullOrEmpty(firstName))
        {
            string endName = firstName;
            // Names over 8 characters are cut, so a 10-character name shows its first 8 characters
            // plus "...".
            if(firstName.ToCharArray().Length > 8)
            {
                endName = firstName.Substring(0, 8) + "...";
            }
            // The Killer template takes only the name, while the other two templates take the name
            // and the leader's number.
            switch (bossXml.eType)
            {
                case _FIGHTBOSS_.Type.Killer:
                    m_FirstPlayer.text = string.Format(_STRINGDATA_.GetString(10003), endName);
                    break;
                case _FIGHTBOSS_.Type.ChallengeNum:
                case _FIGHTBOSS_.Type.SkillNum:
                    m_FirstPlayer.text = string.Format(_STRINGDATA_.GetString(10009), endName, firstNum);
                    break;
                default:
                    m_FirstPlayer.text = string.Format(_STRINGDATA_.GetString(10002), endName, firstNum);
                    break;
            }
        }
    }

    /// <summary>
    /// 地图区域奖励模板
    /// </summary>
    private void MapAreaTemplate(string comment)
    {
        // Area layout moves the title up and pins the comment by its top edge, so longer text
        // grows downward.
        m_TitleObj.transform.localPosition = new Vector3(0, 40, -5);
        m_Comment.pivot = UIWidget.Pivot.Top;
        m_Comment.transform.localPosition = new Vector3(0, 15, -5);
        m_Comment.text = _STRINGDATA_.GetString(1703) + "\n" + comment;
        // The background is the comment height plus 65, never below 230: a 120-high comment gives
        // 230, a 200-high one gives 265.
        m_Background.height = (m_Comment.height + 65) > 230 ? (m_Comment.height + 65) : 230;
    }

    /// <summary>
    /// 创建奖励物品（王活动专用）
    /// </summary>
    private void CreateAwardUnit(_FIGHTBOSS_ bossXml)
    {
        switch (bossXml.eAwardType)
        {
            case _FIGHTBOSS_.AwardType.Hero:
                _HERODATA_ hXml = TELRELIN.GameData._GAMEDATA_<uint, _HERODATA_>.GetData(bossXml.uAwardID);
                // A missing template returns before any icon is made, leaving the row with text
                // only.
                if (hXml == null) return;
                // For hero awards the award number is read as a rank, truncated to a byte and
                // clamped into [cInitRank, cMaxRank]; with 2..5, an input of 7 gives 5 and 0 gives
                // 2.
                byte rank = (byte)bossXml.nAwardNum;
                if (rank == 0 || rank < hXml.cInitRank) rank = hXml.cInitRank;
                if (rank > hXml.cMaxRank) rank = hXml.cMaxRank;
                HeroUnit hUnit = HeroUnit.Create(m_AwardTrans);
                hUnit.SetData(hXml, true);
                hUnit.m_RankpPic.spriteName = GData.PlayerParams.GetHeroRankSprite(rank);
                // Icon colliders are turned off so the icon takes no clicks of its own; the detail
                // popup comes only from the background listener.
                hUnit.GetComponent<BoxCollider>().enabled = false;
                hUnit.ShowRank(rank);
                break;
            case _FIGHTBOSS_.AwardType.Equip:
                _EQUIPDATA_ eXml = TELRELIN.GameData._GAMEDATA_<uint, _EQUIPDATA_>.GetData(bossXml.uAwardID);
                if (eXml == null) return;
                EquipUnit eUnit = EquipUnit.Create(m_AwardTrans);
                eUnit.GetComponent<BoxCollider>().enabled = false;
                eUnit.SetData(eXml);
                eUnit.m_MarkLabel.SetActive(true);
                eUnit.m_MarkLabel.text = bossXml.nAwardNum.ToString();
                break;
            case _FIGHTBOSS_.AwardType.Item:
                _ITEMDATA_ iXml = TELRELIN.GameData._GAMEDATA_<uint, _ITEMDATA_>.GetData(bossXml.uAwardID);
                if (iXml == null) return;
                ItemUnit iUnit = ItemUnit.Create(m_AwardTrans);
                iUnit.GetComponent<BoxCollider>().enabled = false;
                iUnit.SetData(iXml);
                // Currency items show the count times the first entry of uParam1, so 3 with a
                // parameter of 100 displays 300.
                int num = bossXml.nAwardNum;
                if (iXml.IsCurrencyType())
                {
                    num *= (int)iXml.uParam1[0];
                }
                iUnit.SetNumber(num);
                if (iUnit.m_EffectObj != null)
                {
                    Destroy(iUnit.m_EffectObj);
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 详细信息
    /// </summary>
    private void OnClickAwardObj(GameObject obj)
    {
        if (obj == null) return;
        // Only one detail popup exists at a time: the previous one is destroyed before a new one
        // is created.
        if (BossAwardWnd.g_Instance.m_AwardInformation != null)
        {
            Destroy(BossAwardWnd.g_Instance.m_AwardInformation.gameObject);
        }
        BossAwardWnd.g_Instance.m_AwardInformation = AwardInformation.Create(BossAwardWnd.g_Instance.transform);
        BossAwardWnd.g_Instance.m_AwardInformation.transform.localPosition = new Vector3(0f, 0f, -100f);

        // Award types other than Hero, Equip and Item stay None. The popup gets the raw award
        // number, not the clamped rank or the multiplied currency count shown on the icon.
        AwardInformation.GetRewardType type = AwardInformation.GetRewardType.None;
        if (m_BossXml.eAwardType == _FIGHTBOSS_.AwardType.Hero)
        {
            type = AwardInformation.GetRewardType.Hero;
        }
        if (m_BossXml.eAwardType == _FIGHTBOSS_.AwardType.Equip)
        {
            type = AwardInformation.GetRewardType.Equip;
        }
        if (m_BossXml.eAwardType == _FIGHTBOSS_.AwardType.Item)
        {
            type = AwardInformation.GetRewardType.Item;
        }
        BossAwardWnd.g_Instance.m_AwardInformation.SetData(type, m_BossXml.uAwardID, (int)m_BossXml.nAwardNum, 0);
    }
}
