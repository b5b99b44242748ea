/*
 * Shows a popup describing one shop commodity and lets the player confirm buying it. Create loads
 * the window and wires its buttons; after that, one of the SetData overloads fills in an item or
 * equipment preview. Confirm works out the price, applying any town discount event, and checks the
 * player's balance in the commodity's coin type. It then opens a cost confirmation and closes this
 * window. The purchase request itself is sent only when that confirmation calls back. The static
 * instance is set in Start and cleared in OnDestroy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;

public class CommodityInfoWnd : MonoBehaviour
{
    /// <summary>
    /// Set only in Start and cleared in OnDestroy, so it refers to a window only while one is
    /// alive.
    /// </summary>
    public static CommodityInfoWnd g_Instance;
    public Transform m_UnitTransform;
    public UILabel m_CommodityName;
    public GameObject m_ItemInformation;
    public UILabel m_ItemComment;
    public GameObject m_EquipInformation;
    public UILabel m_EquipAttack;
    public UILabel m_EquipDefense;
    public UILabel m_EquipComment;
    public GameObject m_ConfirmButton;
    public GameObject m_CancelButton;

    /// <summary>
    /// Set only by the commodity overload of SetData; confirming does nothing while it is null.
    /// </summary>
    private _COMMODITY_DATA_ m_CommodityData;

    private void Initialize()
    {
        GData.PlayAudioClip("015a");
        UIEventListener.Get(m_ConfirmButton).onClick = delegate (GameObject x) { OnClickConfirmButton(); };
        UIEventListener.Get(m_CancelButton).onClick = delegate (GameObject x) { OnClickCancelButton(); };
    }

    public static CommodityInfoWnd Create()
    {
        // This local shares its name with the static field but does not set it; the static is set
        // in Start.
        CommodityInfoWnd g_Instance = GData.dataLoadManager.LoadUI<CommodityInfoWnd>("THSGUIEx/CocWnd/CommodityInfoWnd");
        g_Instance.transform.SetParent(GData.m_MainPanel.transform);
        g_Instance.transform.localPosition = new Vector3(0, 0, -1600);
        g_Instance.Initialize();
        return g_Instance;
    }

    /// <summary>
    /// A null commodity returns before anything is set, so confirming stays inert.
    /// </summary>
    public void SetData(_COMMODITY_DATA_ commodityData)
    {
        if (commodityData == null)
        {
            return;
        }
        m_CommodityData = commodityData;
        string commodityName = string.Empty;
        // Any article type other than Item or Equip leaves the name empty and both information
        // panels hidden.
        switch ((_COMMODITY_DATA_.ArticleType)m_CommodityData.articleTypeValue)
        {
            case _COMMODITY_DATA_.ArticleType.Item:
                _ITEMDATA_ itemData = _GAMEDATA_<_ITEMDATA_>.GetData(m_CommodityData.articleXID);
                if (itemData != null)
                {
                    // The preview shows the item with the quantity the commodity sells.
                    DB_ITEM_DATA dbItemData = new DB_ITEM_DATA();
                    dbItemData.ItemID = itemData.id;
                    dbItemData.Num = commodityData.number;
                    ItemUnit itemUnit = ItemUnit.Create(m_UnitTransform);
                    itemUnit.transform.localPosition = Vector3.zero;
                    itemUnit.SetData(dbItemData);

                    m_ItemComment.text = itemData.pComment;
                    m_ItemInformation.SetActive(true);

                    commodityName = itemData.pName;
                }
                break;
            case _COMMODITY_DATA_.ArticleType.Equip:
                _EQUIPDATA_ equipData = _GAMEDATA_<_EQUIPDATA_>.GetData(m_CommodityData.articleXID);
                if (equipData != null)
                {
                    // The preview shows the equipment at its initial rank.
                    DB_EQUIP_DATA dbEquipData = new DB_EQUIP_DATA();
                    dbEquipData.uEquipID = equipData.id;
                    dbEquipData.cRank = equipData.cInitRank;
                    EquipUnit itemUnit = EquipUnit.Create(m_UnitTransform);
                    itemUnit.transform.localPosition = Vector3.zero;
                    itemUnit.SetData(dbEquipData);
                    itemUnit.ShowRank(equipData.cInitRank);

                    m_EquipAttack.text = equipData.fATK.ToString();
                    m_EquipDefense.text = equipData.fDEF.ToString();
                    // An exclusive hero of 0 fills the format with the profession text; otherwise
                    // it uses the hero's name. If no hero data is found, the comment label is left
                    // unchanged.
                    if (equipData.uExclusiveHero == 0)
                    {
                        m_EquipComment.text = string.Format(_STRINGDATA_.GetString((uint)_STRING_INDEX.STRING_Town_Shop_EquipmentProExclusive), equipData.GetProfessionTypeString());
                    }
                    else
                    {
                        _HERODATA_ heroData = _GAMEDATA_<_HERODATA_>.GetData(equipData.uExclusiveHero);
                        if (heroData != null)
                        {
                            m_EquipComment.text = string.Format(_STRINGDATA_.GetString((uint)_STRING_INDEX.STRING_Town_Shop_EquipmentProExclusive), heroData.pName);
                        }
                    }
                    m_EquipInformation.SetActive(true);

                    commodityName = equipData.pName;
                }
                break;
        }
        m_CommodityName.text = commodityName;
    }

    /// <summary>
    /// Preview only: m_CommodityData is not set, so Confirm returns at once and only Cancel closes
    /// this window.
    /// </summary>
    public void SetData(KeyValuePair<_ITEMDATA_, int> item)
    {
        _ITEMDATA_ itemData = item.Key;
        string commodityName = string.Empty;
        DB_ITEM_DATA dbItemData = new DB_ITEM_DATA();
        dbItemData.ItemID = itemData.id;
        dbItemData.Num = item.Value;
        ItemUnit itemUnit = ItemUnit.Create(m_UnitTransform);
        itemUnit.transform.localPosition = Vector3.zero;
        itemUnit.SetData(dbItemData);

        m_ItemComment.text = itemData.pComment;
        m_ItemInformation.SetActive(true);
        commodityName = itemData.pName;
        m_CommodityName.text = commodityName;
    }

    private void OnClickConfirmButton()
    {
        if (m_CommodityData == null)
        {
            return;
        }

        int price = m_CommodityData.price;
        DB_TOWN_DATA townData = GData.PlayerParams.m_DBTownData;
        if (townData.CheckEventType(_TOWN_EVENT_DATA_.Type.CocDiscount))
        {
            _TOWN_EVENT_DATA_ townEventData = _GAMEDATA_<_TOWN_EVENT_DATA_>.GetData(townData.unEventXID);
            // The discount is a percentage rounded up: a price of 150 with a value of 15 gives
            // ceil(150 × 0.85) = ceil(127.5) = 128.
            price = (int)Math.Ceiling(price * (1 - (decimal)townEventData.nValue / 100));
        }
        uint confirmItemStringID = 0;
        // A coin type not listed here leaves the confirm ID at 0 and goes straight to the
        // confirmation.
        switch ((_COMMODITY_DATA_.CoinType)m_CommodityData.coinTypeValue)
        {
            case _COMMODITY_DATA_.CoinType.Point:
                // Paid and free points are added together, matching the balance the shop window
                // displays.
                if (GData.PlayerParams.GetPoint() + GData.PlayerParams.GetFreePoint() < price)
                {
                    PopupWnd.Create(((uint)_STRING_INDEX.STRING_POPUP_TITLE), PopupWnd.MainType.Alert, PopupWnd.MinorType.Message).SetMessageData((uint)_STRING_INDEX.STRING_POPUP_LACK_PCASH);
                    return;
                }
                confirmItemStringID = 501;
                break;
            case _COMMODITY_DATA_.CoinType.Money:
                if (GData.PlayerParams.m_lMoney < price)
                {
                    PopupWnd.Create(((uint)_STRING_INDEX.STRING_POPUP_TITLE), PopupWnd.MainType.Alert, PopupWnd.MinorType.Message).SetMessageData((uint)_STRING_INDEX.STRING_POPUP_LACK_MONEY);
                    return;
                }
                confirmItemStringID = 511;
                break;
            case _COMMODITY_DATA_.CoinType.Reputation:
                if (GData.PlayerParams.GetFriendPoint() < price)
                {
                    PopupWnd.Create(((uint)_STRING_INDEX.STRING_POPUP_TITLE), PopupWnd.MainType.Alert, PopupWnd.MinorType.Message).SetMessageData((uint)_STRING_INDEX.STRING_POPUP_LACK_FRIENDPOINT);
                    return;
                }
                confirmItemStringID = 521;
                break;
            case _COMMODITY_DATA_.CoinType.PVPCurrency:
                if (GData.PlayerParams.m_lPVP_Point < price)
                {
                    PopupWnd.Create(((uint)_STRING_INDEX.STRING_POPUP_TITLE), PopupWnd.MainType.Alert, PopupWnd.MinorType.Message).SetMessageData((uint)_STRING_INDEX.STRING_POPUP_LACK_PVPPOINT);
                    return;
                }
                confirmItemStringID = 531;
                break;
            case _COMMODITY_DATA_.CoinType.GuildCurrency:
                confirmItemStringID = 541;
                break;
        }
        PopupWnd.Function functionY = new PopupWnd.Function(DelegateApplyCommodity);
        // The item name is passed along so the confirmation question can name the commodity.
        PopupWnd.Create(((uint)_STRING_INDEX.STRING_Order_CM003), PopupWnd.MainType.Confirm, PopupWnd.MinorType.Cost, functionY).SetCostData(confirmItemStringID, price, (uint)_STRING_INDEX.STRING_UI_COCWND_POPUP_BUY_COMMODITY_QUESTION, m_CommodityName.text);
        
        // This window closes at once, while the popup keeps its delegate bound to this component.
        // The purchase is sent only when the player confirms.
        Close();
    }

    public void OnClickCancelButton()
    {
        Close();
    }

    public void Close()
    {
        Destroy(this.gameObject);
    }

    private void Start()
    {
        g_Instance = this;
    }

    private void OnDestroy()
    {
        g_Instance = null;
    }

    /// <summary>
    /// Sends the purchase for this commodity's table ID; the result comes back from the server.
    /// </summary>
    private bool DelegateApplyCommodity()
    {
        GData.PlayAudioClip("015b");

        C2M_BuyCommodity protocol = new C2M_BuyCommodity();
        protocol.xID = m_CommodityData.id;
        MainScreenControll.g_Instance.PostPacket(protocol);

        return true;
    }
}
