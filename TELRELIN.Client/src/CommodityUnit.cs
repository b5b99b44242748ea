/*
 * Displays one shop entry. SetData looks up the commodity's table row by the server record's xID,
 * rebuilds an item or equip preview under m_UnitTransform, and fills in the currency icon, the
 * price and any town discount. Create loads the prefab and parents it, and SetData must run before
 * OnClick can do anything. OnClick opens CommodityInfoWnd for the entry unless it is missing or
 * already purchased.
 */
using UnityEngine;

public class CommodityUnit : MonoBehaviour
{
    public Transform m_UnitTransform;
    public UISprite m_Coin;
    public UILabel m_Price;
    public UILabel m_Discount;
    public UISprite m_Line;
    /// <summary>
    /// Server record for this entry; its purchased flag blocks OnClick.
    /// </summary>
    private TELRELIN.Network.Protocols.GameClient.GameServer.DB_COMMODITY_DATA m_dbCommodityData;
    /// <summary>
    /// Static table row matching the record's xID, supplying the article type, currency, price and
    /// article.
    /// </summary>
    private TELRELIN.GameData._COMMODITY_DATA_ m_CommodityData;
	

    public static CommodityUnit Create(Transform parentTransform)
    {
        // Loads the prefab from its resource path and attaches it at the parent's origin; the
        // caller still has to call SetData.
        CommodityUnit unit = GData.dataLoadManager.LoadUI<CommodityUnit>("THSGUIEx/CocWnd/CommodityUnit");
        unit.transform.SetParent(parentTransform);
        unit.transform.localPosition = Vector3.zero;

        return unit;
    }
    

    public void SetData(TELRELIN.Network.Protocols.GameClient.GameServer.DB_COMMODITY_DATA dbCommodityData)
    {
        m_dbCommodityData = dbCommodityData;
        // A null record is stored as null, which makes OnClick ignore the cell, and the display is
        // left as it was.
        if (m_dbCommodityData == null)
        {
            return;
        }

        m_CommodityData = TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._COMMODITY_DATA_>.GetData(dbCommodityData.xID);
        // With no matching table row the method stops before any display change, and
        // m_CommodityData is now null, so clicks are ignored too.
        if (m_CommodityData == null)
        {
            return;
        }
        
        // Only Item and Equip articles build a preview; other types leave m_UnitTransform
        // untouched.
        switch ((TELRELIN.GameData._COMMODITY_DATA_.ArticleType)m_CommodityData.articleTypeValue)
        {
            case TELRELIN.GameData._COMMODITY_DATA_.ArticleType.Item:
                {
                    TELRELIN.GameData._ITEMDATA_ pItemData = TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._ITEMDATA_>.GetData(m_CommodityData.articleXID);
                    if (pItemData != null)
                    {
                        // A fresh record is filled from the table id and the commodity count, so
                        // ItemUnit can draw the article from table data alone.
                        TELRELIN.Network.Protocols.GameClient.GameServer.DB_ITEM_DATA dbItemData = new TELRELIN.Network.Protocols.GameClient.GameServer.DB_ITEM_DATA();
                        dbItemData.ItemID = pItemData.id;
                        dbItemData.Num = m_CommodityData.number;
                        // Earlier children are removed first so that repeated SetData calls do not
                        // stack previews.
                        UnityEngineExtension.DestroyChildrenObjects(m_UnitTransform);
                        ItemUnit itemUnit = ItemUnit.Create(m_UnitTransform);
                        itemUnit.transform.localPosition = Vector3.zero;
                        itemUnit.SetData(dbItemData);
                        // Purchased entries show the unit's selection marker with string entry
                        // 3907.
                        if (dbCommodityData.purchased)
                        {
                            UnityEngineExtension.SetActive(itemUnit.m_SelectPic, true);
                            itemUnit.m_SelectLabel.text = TELRELIN.GameData._STRINGDATA_.GetString(3907);
                        }
                    }

                }
                break;
            case TELRELIN.GameData._COMMODITY_DATA_.ArticleType.Equip:
                {
                    TELRELIN.GameData._EQUIPDATA_ pEquipData = TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._EQUIPDATA_>.GetData(m_CommodityData.articleXID);
                    if (pEquipData != null)
                    {
                        TELRELIN.Network.Protocols.GameClient.GameServer.DB_EQUIP_DATA dbEquipData = new TELRELIN.Network.Protocols.GameClient.GameServer.DB_EQUIP_DATA();
                        dbEquipData.uEquipID = pEquipData.id;
                        // The equipment's initial rank from its table row feeds both the record
                        // and the rank display.
                        dbEquipData.cRank = pEquipData.cInitRank;
                        UnityEngineExtension.DestroyChildrenObjects(m_UnitTransform);
                        EquipUnit itemUnit = EquipUnit.Create(m_UnitTransform);
                        itemUnit.transform.localPosition = Vector3.zero;
                        itemUnit.SetData(dbEquipData);
                        itemUnit.ShowRank(pEquipData.cInitRank);
                        if (dbCommodityData.purchased)
                        {
                            itemUnit.m_Mark.SetActive(true);
                            itemUnit.m_Text.text = TELRELIN.GameData._STRINGDATA_.GetString(3907);
                        }
                    }
                }
                break;
        }
        
        // The currency type picks the icon sprite; an unlisted type keeps the previous sprite.
        switch ((TELRELIN.GameData._COMMODITY_DATA_.CoinType)m_CommodityData.coinTypeValue)
        {
            case TELRELIN.GameData._COMMODITY_DATA_.CoinType.Point:
                m_Coin.spriteName = "0033";
                break;
            case TELRELIN.GameData._COMMODITY_DATA_.CoinType.Reputation:
                m_Coin.spriteName = "0066";
                break;
            case TELRELIN.GameData._COMMODITY_DATA_.CoinType.Money:
                m_Coin.spriteName = "0055";
                break;
            case TELRELIN.GameData._COMMODITY_DATA_.CoinType.PVPCurrency:
                m_Coin.spriteName = "0077";
                break;
            case TELRELIN.GameData._COMMODITY_DATA_.CoinType.GuildCurrency:
                m_Coin.spriteName = "0045";
                break;
        }
        // Resizes the sprite to the new image's native size.
        m_Coin.MakePixelPerfect();
        m_Price.text = m_CommodityData.price.ToString();
        TELRELIN.Network.Protocols.GameClient.GameServer.DB_TOWN_DATA pTown = GData.PlayerParams.m_DBTownData;
        // The discount label and line appear only during a CocDiscount town event: an nValue of 20
        // reads as "20%" with "off" on a second line. The price label itself is unchanged.
        if (pTown.CheckEventType(TELRELIN.GameData._TOWN_EVENT_DATA_.Type.CocDiscount))
        {
            TELRELIN.GameData._TOWN_EVENT_DATA_ pEventData = TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._TOWN_EVENT_DATA_>.GetData(pTown.unEventXID);
            m_Discount.text = pEventData.nValue + "%\noff";
            UnityEngineExtension.SetActive(m_Line, true);
        }
    }
    

    void OnClick()
    {
        // No record, an already purchased entry or no table row all make the click do nothing.
        if (m_dbCommodityData == null)
        {
            return;
        }
        if (m_dbCommodityData.purchased)
        {
            return;
        }
        if (m_CommodityData == null)
        {
            return;
        }

        CommodityInfoWnd.Create().SetData(m_CommodityData);
    }
    
}
