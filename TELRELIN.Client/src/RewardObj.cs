/*
 * Shows one mineral war reward: a title, a comment and a unit built from the reward's hero,
 * equipment or item entry. SetData stores the reward record and calls SetInfo, which destroys the
 * previously built unit and makes a new one under m_AwardTrans according to eGetType. A click
 * opens an AwardInformation popup under the mineral war window for the same article and amount,
 * replacing any popup this object opened before.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;
using System.IO;
using Spine;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;

public class RewardObj : MonoBehaviour {
    public Transform m_AwardTrans;
    public UILabel m_AwardName;
    public UILabel m_Comment;

    /// <summary>
    /// The unit built by the last SetInfo call, kept so the next call can destroy it first.
    /// </summary>
    GameObject m_UnitObj;

    _MINING_AREA_REWARD_ m_Xml;

    /// <summary>
    /// Popup opened by the last click; the next click destroys it before opening another.
    /// </summary>
    AwardInformation m_AwardInformation;

    static public RewardObj Create(Transform tParent)
    {
        RewardObj obj = GData.dataLoadManager.LoadUI<RewardObj>("CalraRio/MineralWarWnd/RewardObj", true);
        GameMainObject.InitTransform(tParent, obj.transform);
        obj.gameObject.SetActive(false);
        return obj;
    }

    public void SetData(int index, _MINING_AREA_REWARD_ xml)
    {
        if (xml == null)
            return;

        m_Xml = xml;

        // WorldRank rewards replace this indexed title with the prize's name in SetInfo.
        m_AwardName.text = string.Format(_STRINGDATA_.GetString(10551), index);
        m_Comment.text = m_Xml.pComment;

        SetInfo();

        UIEventListener.Get(gameObject).onClick = OnClickAwardObj;
    }

    /// <summary>
    /// Reads m_Xml, so SetData must have run with a non-null record first.
    /// </summary>
    public void SetInfo()
    {
        //删除实体数据
        if (m_UnitObj != null)
            Destroy(m_UnitObj.gameObject);

        //发放类型
        switch (m_Xml.eGetType)
        {
            case _MINING_AREA_REWARD_.GetRewardType.Hero:

                //"查询ID是否有此英雄"
                _HERODATA_ HeroData = _GAMEDATA_<uint, _HERODATA_>.GetData(m_Xml.unArticleID);
                // A missing hero, equipment or item entry returns with no unit shown and the
                // indexed title left in place.
                if (HeroData == null)
                    return;

                //显示类型
                if (m_Xml.eType == _MINING_AREA_REWARD_.Type.WorldRank)
                    m_AwardName.text = HeroData.pName;

                //创建英雄数据
                byte uval = (byte)m_Xml.nGetAmount;
                // The amount is used as the rank to show, clamped to the hero's range: with an
                // initial rank of 2 and a maximum of 6, an amount of 0 or 1 shows rank 2 and an
                // amount of 9 shows rank 6.
                if (uval == 0 || uval < HeroData.cInitRank)
                    uval = HeroData.cInitRank;

                if (uval > HeroData.cMaxRank)
                    uval = HeroData.cMaxRank;

                HeroUnit heroUnit = HeroUnit.Create(m_AwardTrans);
                m_UnitObj = heroUnit.gameObject;
                heroUnit.SetData(HeroData, true);
                heroUnit.m_RankpPic.spriteName = GData.PlayerParams.GetHeroRankSprite(uval);
                heroUnit.GetComponent<BoxCollider>().enabled = false;
                heroUnit.ShowRank(uval);
                break;
            case _MINING_AREA_REWARD_.GetRewardType.Equip:

                //"查询ID是否有此装备"
                _EQUIPDATA_ EquipData = _GAMEDATA_<uint, _EQUIPDATA_>.GetData(m_Xml.unArticleID);
                if (EquipData == null)
                    return;

                //显示类型
                if (m_Xml.eType == _MINING_AREA_REWARD_.Type.WorldRank)
                    m_AwardName.text = EquipData.pName;

                //更新界面装备实体数据
                EquipUnit equipUnit = EquipUnit.Create(m_AwardTrans);
                equipUnit.GetComponent<BoxCollider>().enabled = false;
                m_UnitObj = equipUnit.gameObject;
                equipUnit.SetData(EquipData);
                equipUnit.m_MarkLabel.gameObject.SetActive(true);  
                // For equipment, the amount is shown as plain text on the mark label.
                equipUnit.m_MarkLabel.text = m_Xml.nGetAmount.ToString();  //数量
                break;
            case _MINING_AREA_REWARD_.GetRewardType.Item:

                //"查询ID是否有此道具"
                _ITEMDATA_ ItemData = _GAMEDATA_<uint, _ITEMDATA_>.GetData(m_Xml.unArticleID);
                if (ItemData == null)
                    return;

                //显示类型
                if (m_Xml.eType == _MINING_AREA_REWARD_.Type.WorldRank)
                    m_AwardName.text = ItemData.pName;

                //更新界面道具实体数据
                ItemUnit itemUnit = ItemUnit.Create(m_AwardTrans);
                itemUnit.GetComponent<BoxCollider>().enabled = false;
                m_UnitObj = itemUnit.gameObject;
                itemUnit.SetData(ItemData);
                int amount = m_Xml.nGetAmount;
                // Currency items scale the amount by the first entry of uParam1: an amount of 5
                // with uParam1[0] of 100 shows 500.
                if (ItemData.IsCurrencyType())
                {
                    amount *= (int)ItemData.uParam1[0];
                }
                itemUnit.SetNumber(amount);
                itemUnit.SetRankFrameEffect(0.8f);
                break;
        }
    }

    void OnClickAwardObj(GameObject obj)
    {
        // A new click first destroys the popup opened by the previous one, then places the new
        // popup at z -1900.
        if (m_AwardInformation != null)
            Destroy(m_AwardInformation.gameObject);

        m_AwardInformation = AwardInformation.Create(MineralWarWnd.g_Instance.transform);
        m_AwardInformation.transform.localPosition = new Vector3(0, 0, -1900);

        // A reward type with no match leaves the popup type at None; the last argument is always
        // passed as 0.
        AwardInformation.GetRewardType type = AwardInformation.GetRewardType.None;
        if (m_Xml.eGetType == _MINING_AREA_REWARD_.GetRewardType.Hero)
            type = AwardInformation.GetRewardType.Hero;
        if (m_Xml.eGetType == _MINING_AREA_REWARD_.GetRewardType.Equip)
            type = AwardInformation.GetRewardType.Equip;
        if (m_Xml.eGetType == _MINING_AREA_REWARD_.GetRewardType.Item)
            type = AwardInformation.GetRewardType.Item;

        m_AwardInformation.SetData(type, m_Xml.unArticleID, m_Xml.nGetAmount,0);
    }
}
