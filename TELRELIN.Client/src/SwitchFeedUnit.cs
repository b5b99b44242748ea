
/*
 * Shows one exchange recipe as a row of required items, each with owned and needed counts, and
 * records whether the player holds enough of all of them. SetData stores the recipe and callback,
 * then CreateItemUnit rebuilds the row from the player's inventory. Clicking an item opens an item
 * information popup. Clicking the switch button passes this unit to the callback, which can check
 * IsCanSwitch.
 */
using System.Collections.Generic;
using System.Linq;
using System;


using TELRELIN.GameData;

using TELRELIN.Network.Protocols.GameClient.GameServer;

using UnityEngine;

public class SwitchFeedUnit : MonoBehaviour
{
    public UIGrid m_NeedItemGrid;
    public GameObject m_SwitchBtn;

    private Action<SwitchFeedUnit> m_ClickActive;
    private _SWITCH_COMMODITY_ m_SwitchXml;
    private AwardInformation m_AwardInformation;
    private bool m_CanSwitch = true;
    private List<ItemUnit> m_ItemUnitList = new List<ItemUnit>();

    public _SWITCH_COMMODITY_ SwitchXml
    {
        get { return m_SwitchXml; }
    }

    public bool IsCanSwitch
    {
        get { return m_CanSwitch; }
    }

    public static SwitchFeedUnit Create(Transform parentTransform)
    {
        SwitchFeedUnit switchFeedUnit = GData.dataLoadManager.LoadUI<SwitchFeedUnit>("THSGUIEx/SwitchCommodityWnd/SwitchFeedUnit", true);
        switchFeedUnit.transform.SetParent(parentTransform);
        switchFeedUnit.transform.localPosition = Vector3.zero;
        return switchFeedUnit;
    }

    public void SetData(_SWITCH_COMMODITY_ xml, Action<SwitchFeedUnit> action)
    {
        if (xml == null)
        {
            return;
        }

        // Reset before rebuilding, because CreateItemUnit only ever clears the flag.
        m_CanSwitch = true;
        m_SwitchXml = xml;
        m_ClickActive = action;

        CreateItemUnit();
        UIEventListener.Get(m_SwitchBtn).onClick = OnClickUnit;
    }

    public void CreateItemUnit()
    {
        // Earlier item units are destroyed first, so calling this again does not duplicate the
        // row.
        foreach (var itemUnit in m_ItemUnitList)
        {
            GameObject.Destroy(itemUnit.gameObject);
        }
        m_ItemUnitList.Clear();

        for (int i = 0; i < m_SwitchXml.uExchangeIDs.Length; i++)
        {
            _ITEMDATA_ itemXml = _GAMEDATA_<_ITEMDATA_>.GetData(m_SwitchXml.uExchangeIDs[i]);
            // An ID with no item config is skipped outright and does not block the exchange.
            if (itemXml == null)
            {
                continue;
            }

            // A counts array shorter than the ID array yields a need of 0 for the extra items.
            int needNum = m_SwitchXml.nExchangeNums.ElementAtOrDefault(i);
            // Only the first owned record with this item ID is counted.
            DB_ITEM_DATA itemData = GData.PlayerParams.m_Items.Values.ToList().Find(x => x.ItemID == itemXml.id);
            int hasNum = itemData != null ? itemData.Num : 0;

            ItemUnit itemUnit = ItemUnit.Create(m_NeedItemGrid.transform);
            itemUnit.m_Num.effectStyle = UILabel.Effect.None;
            itemUnit.m_Num.transform.localPosition = new Vector3(0, -93, -50);
            UIEventListener.Get(itemUnit.gameObject).onClick = OnClickItemUnit;
            m_ItemUnitList.Add(itemUnit);

            if (itemData != null && hasNum > 0)
            {
                itemUnit.SetData(itemData);

                // For example, owning 3 of a needed 5 fails this test, marks the recipe as not
                // switchable and greys the unit.
                if (hasNum >= needNum)
                {
                    SetUnitColor(itemUnit.gameObject, true);
                    itemUnit.SetNumberLabel("[07F83B]" + hasNum + "[-][000000]/" + needNum + "[-]");
                }
                else
                {
                    m_CanSwitch = false;
                    SetUnitColor(itemUnit.gameObject, false);
                    itemUnit.SetNumberLabel("[FF0024]" + hasNum + "[-][000000]/" + needNum + "[-]");
                }
            }
            else
            {
                m_CanSwitch = false;
                SetUnitColor(itemUnit.gameObject, false);
                // With none owned, the unit is built from the item config instead of an inventory
                // record.
                itemUnit.SetData(itemXml);
                itemUnit.SetNumberLabel("[FF0024]" + hasNum + "[-][000000]/" + needNum + "[-]");
            }
        }

        m_NeedItemGrid.repositionNow = true;

        // Shifts the grid left by 70 for each unit after the first, so three units start at x =
        // -140.
        float firstX = -70f * (m_ItemUnitList.Count - 1);
        m_NeedItemGrid.transform.localPosition = new Vector3(firstX, 35, -10);
    }

    private void SetUnitColor(GameObject obj, bool whiteFlag)
    {
        var uiSprites = obj.GetComponentsInChildren<UISprite>();
        foreach (var uiSprite in uiSprites)
        {
            uiSprite.color = whiteFlag == true ? Color.white : Color.gray;
        }
    }

    private void OnClickItemUnit(GameObject obj)
    {
        // Any open popup is closed first, so this row shows at most one at a time.
        if (m_AwardInformation != null)
        {
            Destroy(m_AwardInformation.gameObject);
        }

        if (obj == null)
        {
            return;
        }

        ItemUnit itemUnit = obj.GetComponent<ItemUnit>();
        if (itemUnit == null)
        {
            return;
        }

        // The popup is parented to the exchange window and placed at z -1000.
        m_AwardInformation = AwardInformation.Create(SwitchCommodityWnd.g_Instance.transform);
        m_AwardInformation.transform.localPosition = new Vector3(0, 0, -1000);
        m_AwardInformation.SetData(AwardInformation.GetRewardType.Item, itemUnit.m_ItemXml.id, 0, 0);
    }

    public void OnClickUnit(GameObject obj)
    {
        if (m_ClickActive != null)
        {
            m_ClickActive(this);
        }
    }
}
