
/*
 * Shows one exchange offer as a tile with the reward item, equipment or hero, a count label from
 * the server record, and a marker when that count reaches a configured threshold. SetData finds
 * every recipe in the record's group and displays the first one with a nonzero reward ID and
 * amount. It keeps the whole group in SwitchXmls for the caller. Clicks on the tile pass this unit
 * to the callback given to SetData.
 */
using System.Collections.Generic;
using System.Linq;
using System;


using TELRELIN.GameData;

using TELRELIN.Network.Protocols.GameClient.GameServer;

using UnityEngine;

public class SwitchUnit : MonoBehaviour
{
    public Transform m_UnitTransform;
    public UILabel m_Number;
    public UISprite m_HotSprite;

    /// <summary>
    /// Set only for equipment and hero rewards, so an item reward leaves the rank from the previous
    /// SetData in place.
    /// </summary>
    private byte m_Rank;
    private DB_SWITCH_COMMODITY_DATA m_SwitchData;
    private Action<SwitchUnit> m_ClickActive;
    private ItemUnit m_ItemUnit;
    private EquipUnit m_EquipUnit;
    private HeroUnit m_HeroUnit;

    private List<_SWITCH_COMMODITY_> m_SwitchXmls = new List<_SWITCH_COMMODITY_>();

    public byte Rank
    {
        get { return m_Rank; }
    }

    public DB_SWITCH_COMMODITY_DATA SwitchData
    {
        get { return m_SwitchData; }
    }

    public List<_SWITCH_COMMODITY_> SwitchXmls
    {
        get { return m_SwitchXmls; }
    }

    public static SwitchUnit Create(Transform parentTransform)
    {
        SwitchUnit switchUnit = GData.dataLoadManager.LoadUI<SwitchUnit>("THSGUIEx/SwitchCommodityWnd/SwitchUnit", true);
        switchUnit.transform.SetParent(parentTransform);
        switchUnit.transform.localPosition = Vector3.zero;
        return switchUnit;
    }

    public void SetData(DB_SWITCH_COMMODITY_DATA data, Action<SwitchUnit> active)
    {
        if (data == null)
        {
            return;
        }

        // m_SwitchXmls is replaced before the checks below, so it holds the new group even when
        // the method returns early.
        m_SwitchXmls = _GAMEDATA_<_SWITCH_COMMODITY_>.GetDataList().ToList().FindAll(x => x.uGroup == data.uGroupID);
        if (m_SwitchXmls.Count == 0)
        {
            return;
        }

        _SWITCH_COMMODITY_ xml = m_SwitchXmls.FirstOrDefault(x => x.uCommodityID != 0 && x.nCommodityNum != 0);
        if (xml == null)
        {
            return;
        }

        // Old child units are destroyed only after a displayable recipe is found; the earlier
        // returns leave the previous tile as it was.
        CloseUnit();

        m_ClickActive = active;
        m_SwitchData = data;
        CreateCommodityUint(xml);
        m_Number.text = string.Format(_STRINGDATA_.GetString(3712), m_SwitchData.nNum);
        // The threshold defaults to 100 when its config entry is missing, so a count of 120 then
        // shows the marker.
        _GAMEVAL_ val = _GAMEDATA_<_GAMEVAL_>.GetData(30102);
        int num = val != null ? val.Val1 : 100;
        m_HotSprite.SetActive(m_SwitchData.nNum >= num);
        UIEventListener.Get(gameObject).onClick = OnClickUnit;
    }

    private void CloseUnit()
    {
        if (m_ItemUnit != null)
        {
            GameObject.Destroy(m_ItemUnit.gameObject);
        }
        if (m_EquipUnit != null)
        {
            GameObject.Destroy(m_EquipUnit.gameObject);
        }
        if (m_HeroUnit != null)
        {
            GameObject.Destroy(m_HeroUnit.gameObject);
        }
    }

    private void CreateCommodityUint(_SWITCH_COMMODITY_ xml)
    {
        // A commodity type other than these three creates no child unit.
        switch (xml.eCommodityType)
        {
            case _SWITCH_COMMODITY_.CommodityType.Item:
                _ITEMDATA_ itemXml = _GAMEDATA_<_ITEMDATA_>.GetData(xml.uCommodityID);
                if (itemXml == null)
                {
                    return;
                }
                int num = xml.nCommodityNum;
                // Currency amounts are multiplied by the first item parameter, so 5 with a
                // parameter of 100 shows 500.
                if (itemXml.IsCurrencyType())
                {
                    num = num * (int)itemXml.uParam1[0];
                }

                m_ItemUnit = ItemUnit.Create(m_UnitTransform);
                m_ItemUnit.SetData(itemXml);
                m_ItemUnit.SetNumber(num);
                // The reward unit's collider is disabled, so the reward display itself does not
                // take clicks.
                m_ItemUnit.GetComponent<BoxCollider>().enabled = false;
                break;

            case _SWITCH_COMMODITY_.CommodityType.Equip:
                _EQUIPDATA_ equipXml = _GAMEDATA_<_EQUIPDATA_>.GetData(xml.uCommodityID);
                if (equipXml == null)
                {
                    return;
                }
                // Clamps the rank between the initial rank and the maximum: with initial 3 and
                // maximum 5, a recipe rank of 2 gives 3 and a rank of 7 gives 5.
                m_Rank = xml.cCommodityRank > equipXml.cInitRank ? xml.cCommodityRank : equipXml.cInitRank;
                m_Rank = m_Rank > equipXml.cMaxRank ? equipXml.cMaxRank : m_Rank;
                DB_EQUIP_DATA db_EquipData = new DB_EQUIP_DATA();
                db_EquipData.uEquipID = equipXml.id;
                db_EquipData.cRank = m_Rank;
                m_EquipUnit = EquipUnit.Create(m_UnitTransform);
                m_EquipUnit.SetData(db_EquipData);
                m_EquipUnit.m_Num.SetActive(true);
                m_EquipUnit.m_Num.transform.localPosition = new Vector3(0, -60, -50);
                m_EquipUnit.m_Num.text = xml.nCommodityNum.ToString();
                m_EquipUnit.GetComponent<BoxCollider>().enabled = false;
                break;

            case _SWITCH_COMMODITY_.CommodityType.Hero:
                _HERODATA_ heroXml = _GAMEDATA_<_HERODATA_>.GetData(xml.uCommodityID);
                if (heroXml == null)
                {
                    return;
                }
                // Uses the same clamp as for equipment, with the hero's initial and maximum rank.
                m_Rank = xml.cCommodityRank > heroXml.cInitRank ? xml.cCommodityRank : heroXml.cInitRank;
                m_Rank = m_Rank > heroXml.cMaxRank ? heroXml.cMaxRank : m_Rank;
                DB_HERO_DATA db_HeroData = new DB_HERO_DATA();
                db_HeroData.heroID = heroXml.id;
                db_HeroData.rank = m_Rank;
                m_HeroUnit = HeroUnit.Create(m_UnitTransform);
                m_HeroUnit.SetData(db_HeroData, false, null, null);
                m_HeroUnit.m_Leader.SetActive(false);
                m_HeroUnit.ShowRank(m_Rank);
                m_HeroUnit.GetComponent<BoxCollider>().enabled = false;
                break;
        }
    }

    public void OnClickUnit(GameObject obj)
    {
        if (m_ClickActive != null)
        {
            m_ClickActive(this);
        }
    }
}
