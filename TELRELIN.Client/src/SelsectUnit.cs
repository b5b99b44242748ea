/*
 * Shows one selectable slot for a hero, equipment or item record. It switches panels on and off,
 * creates each child display unit the first time it is needed, and for fragment items draws a
 * progress bar with an exchange or find button. SetData clears everything and then applies each
 * non-null record. The stored records are shared with ShowSelectFrame and the button handlers. A
 * slot click goes to OnClickObj; an item-unit click opens a hero or equipment detail window;
 * exchange sends C2M_UseFragmentItem after a popup confirms; find switches the main screen to a
 * stage-search window.
 */
using System;
using System.Text;
using System.Linq;
using UnityEngine;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;

public class SelsectUnit : MonoBehaviour
{
    public UISprite m_SelesctFrame;

    //共用部分
    public GameObject m_InfoObj;
    public GameObject m_ItemObj;
    public Transform m_UnitTrans;

    //英雄部分
    public GameObject m_HeroInfo;
    public UILabel m_HeroHPLabel;
    public UILabel m_HeroATKLabel;
    public UILabel m_HeroDEFLabel;

    //裝備部分
    public GameObject m_EquipInfo;
    public UILabel m_EquipATKLabel;
    public UILabel m_EquipDEFLabel;

    //道具部分
    public UILabel m_ItemName;
    public Transform m_ItemUnitTrans;
    public UISprite m_BarSprite;
    public UILabel m_GetNum;
    public GameObject m_FindBtn;
    public UISprite m_FindSprite;
    public UILabel m_FindLabel;

    //unit data
    DB_HERO_DATA m_DBHero;
    DB_EQUIP_DATA m_DBEquip;
    DB_ITEM_DATA m_DBItem;

    public HeroUnit m_HeroUnit;
    public EquipUnit m_EquipUnit;
    public ItemUnit m_ItemUnit;

    public DB_HERO_DATA HeroData
    {
        get { return m_DBHero; }

    }

    public DB_EQUIP_DATA EquipData
    {
        get { return m_DBEquip; }
    }

    public DB_ITEM_DATA ItemData
    {
        get { return m_DBItem; }
    }

    /// <summary>
    /// This is a public delegate field, not an event. SelectRowList adds to it with +=, and OnClick
    /// invokes it.
    /// </summary>
    public Action<SelsectUnit> OnClickObj;

    public static SelsectUnit Create(Transform tParent)
    {
        SelsectUnit _ = GData.dataLoadManager.LoadUI<SelsectUnit>("THSGUIEx/Other/SelsectUnit");
        GameMainObject.InitTransform(tParent, _.transform, null);
        return _;
    }

    /// <summary>
    /// ResetData runs first, so nothing from an earlier call is left behind. The records are
    /// applied in the order hero, equipment, item, and more than one may be shown. The click
    /// listener is assigned, not added, so repeated calls don't stack handlers.
    /// </summary>
    public void SetData(DB_HERO_DATA heroData, DB_EQUIP_DATA equipData, DB_ITEM_DATA itemData)
    {
        ResetData();

        if (heroData != null)
        {
            SetHero(heroData);
        }

        if (equipData != null)
        {
            SetEquip(equipData);
        }

        if (itemData != null)
        {
            SetItem(itemData);
        }

        UIEventListener.Get(this.gameObject).onClick = delegate(GameObject x)
        {
            OnClick();
        };
    }

    /// <summary>
    /// The child units are hidden and cleared but kept, so the Set methods reuse them instead of
    /// creating new ones.
    /// </summary>
    public void ResetData()
    {
        if (m_HeroUnit != null)
        {
            m_HeroUnit.SetActive(false);
            m_HeroUnit.ResetData();
        }
        if (m_EquipUnit != null)
        {
            m_EquipUnit.SetActive(false);
            m_EquipUnit.ResetData();
        }
        if (m_ItemUnit != null)
        {
            m_ItemUnit.SetActive(false);
            m_ItemUnit.ResetData();
        }

        m_DBHero = null;
        m_DBEquip = null;
        m_DBItem = null;

        m_InfoObj.SetActive(false);
        m_ItemObj.SetActive(false);
        m_HeroInfo.SetActive(false);
        m_EquipInfo.SetActive(false);
        m_SelesctFrame.spriteName = "select02";
        m_SelesctFrame.MakePixelPerfect();
    }

    public void ShowSelectFrame(bool flag)
    {
        // m_DBItem is set only when SetItem got a non-zero lUniqueID. An item slot with a zero ID
        // therefore gets the non-item sprite pair here, even though SetItem set "select06".
        if (m_DBItem == null)
        {
            m_SelesctFrame.spriteName = flag ? "select03" : "select02";
            m_SelesctFrame.MakePixelPerfect();
            return;
        }

        m_SelesctFrame.spriteName = flag ? "select07" : "select06";
        m_SelesctFrame.MakePixelPerfect();
    }

    void SetHero(DB_HERO_DATA heroData)
    {
        if (heroData == null)
            return;

        // The record is stored before the ID check, so HeroData returns even a placeholder record
        // whose ID is zero.
        m_DBHero = heroData;

        m_InfoObj.SetActive(true);
        m_HeroInfo.SetActive(true);

        // The hero unit is created under m_UnitTrans the first time and reused after that.
        if (m_HeroUnit == null)
        {
            m_HeroUnit = HeroUnit.Create(m_UnitTrans);
        }
        else
        {
            m_HeroUnit.SetActive(true);
        }

        m_HeroUnit.transform.localPosition = Vector3.zero;
        m_HeroUnit.SetOnSelectObjActive(false);

        // With a zero ID the panels show an empty unit, and the stat labels keep whatever text
        // they had before.
        if (m_DBHero.lUniqueID == 0)
        {
            return;
        }

        m_HeroUnit.SetData(m_DBHero, false);
        // A click on the hero unit goes to the same OnClick path as a click on the whole slot.
        m_HeroUnit.m_ClickFunc = OnClickHeroUnit;

        m_HeroHPLabel.text = m_DBHero.nHP.ToString();
        m_HeroATKLabel.text = m_DBHero.nAttack.ToString();
        m_HeroDEFLabel.text = m_DBHero.nDefense.ToString();
    }

    /// <summary>
    /// Works like SetHero but has no select overlay and no click hook; a zero ID stops it before
    /// any data or labels are set.
    /// </summary>
    void SetEquip(DB_EQUIP_DATA equipData)
    {
        if (equipData == null)
            return;

        m_DBEquip = equipData;

        m_InfoObj.SetActive(true);
        m_EquipInfo.SetActive(true);

        if (m_EquipUnit == null)
        {
            m_EquipUnit = EquipUnit.Create(m_UnitTrans);
        }
        else
        {
            m_EquipUnit.SetActive(true);
        }

        m_EquipUnit.transform.localPosition = Vector3.zero;

        if (m_DBEquip.lUniqueID == 0)
        {
            return;
        }

        m_EquipUnit.SetData(m_DBEquip);

        m_EquipATKLabel.text = m_DBEquip.nAttack.ToString();
        m_EquipDEFLabel.text = m_DBEquip.nDefense.ToString();
    }

    void SetItem(DB_ITEM_DATA itemData)
    {
        if (itemData == null)
            return;

        m_ItemObj.SetActive(true);

        if (m_ItemUnit == null)
        {
            m_ItemUnit = ItemUnit.Create(m_ItemUnitTrans);
        }
        else
        {
            m_ItemUnit.SetActive(true);
        }

        m_ItemUnit.transform.localPosition = Vector3.zero;
        m_SelesctFrame.spriteName = "select06";
        m_SelesctFrame.MakePixelPerfect();

        if (itemData.lUniqueID == 0)
        {
            return;
        }

        // Unlike the hero and equipment records, this record is stored only after the ID check, so
        // ItemData stays null for a zero ID.
        m_DBItem = itemData;

        _ITEMDATA_ item = m_DBItem.ItemData;

        m_ItemUnit.SetData(m_DBItem, OnClickItemUnit);        

        // The bar and button are updated only for the three fragment types with a positive count.
        // Any other item shows the unit and leaves the bar, count and button as they were.
        if (item == null || (item.cType != (byte)_ITEMDATA_.ITEMTYPE.HERO_FRAGMENT && item.cType != (byte)_ITEMDATA_.ITEMTYPE.ITEM_FRAGMENT && item.cType != (byte)_ITEMDATA_.ITEMTYPE.EQUIP_FRAGMENT) || m_DBItem.Num <= 0)
        {
            return;
        }

        // uParam4[0] is the count compared against. With Num 7 and 10 needed, the else branch sets
        // the fill to 0.7, shows the count with extra markup and wires find. With Num 12, the fill
        // is 1 and exchange is wired. If uParam4[0] is 0, a positive Num takes this branch, so the
        // division below never divides by zero.
        if (m_DBItem.Num >= item.uParam4[0])
        {
            m_BarSprite.fillAmount = 1f;
            m_GetNum.text = "[0A1E3C](" + m_DBItem.Num + "/" + item.uParam4[0] + ")[-]";
            m_FindSprite.spriteName = "0037";
            m_FindLabel.text = _STRINGDATA_.GetString(2559);
            UIEventListener.Get(m_FindBtn.gameObject).onClick = delegate(GameObject x)
            {
                OnExchangeButtonClick();
            };
        }
        else
        {
            // Both values are cast to float; integer division would give 0 for any partial count.
            m_BarSprite.fillAmount = (float)m_DBItem.Num / (float)item.uParam4[0];
            m_GetNum.text = "[0A1E3C]([FF0000]" + m_DBItem.Num + "[-]/" + item.uParam4[0] + ")[-]";
            m_FindSprite.spriteName = "0077";
            m_FindLabel.text = _STRINGDATA_.GetString(2522);
            UIEventListener.Get(m_FindBtn.gameObject).onClick = delegate(GameObject x)
            {
                OnFindButtonClick();
            };
        }
    }

	/// <summary>
	/// This parameterless overload is the callback handed to ItemUnit.SetData in SetItem.
	/// </summary>
	public void OnClickItemUnit()
	{
		OnClickItemUnit(m_ItemUnit);
	}

	/// <summary>
	/// uParam3[0] is read as an ID in the hero or equipment table. The detail window is taken from
	/// the current window, or from its global instance if the current one lacks it. It receives a
	/// new record holding only the ID and starting rank. Other item types only reset the frame.
	/// </summary>
	private void OnClickItemUnit(ItemUnit unit)
    {
        if(unit == null)
            return;
        _ITEMDATA_ info = unit.m_DBItem.ItemData;
        if (info == null)
            return;
        
        uint dataId = info.uParam3[0];
        m_SelesctFrame.spriteName = "select06";
        m_SelesctFrame.MakePixelPerfect();

        byte rank = 0;
        switch ((_ITEMDATA_.ITEMTYPE)info.cType)
        {
            case _ITEMDATA_.ITEMTYPE.HERO_FRAGMENT:
                _HERODATA_ heroData = _GAMEDATA_<uint, _HERODATA_>.GetData(dataId);
                if (heroData == null)
                    return;
                rank = heroData.cInitRank;
                HeroDetailWnd heroDetailWnd = MainScreenControll.g_Instance.m_NowWnd.GetComponent<HeroDetailWnd>();
                if (heroDetailWnd == null)
                    heroDetailWnd = HeroDetailWnd.g_Instance;
                if (heroDetailWnd != null)
                {
                    DB_HERO_DATA data = new DB_HERO_DATA();
                    data.heroID = heroData.id;
                    data.rank = rank;
                    heroDetailWnd.setHeroData(data);
                    heroDetailWnd.m_SelectHero.SetActive(false);
                }
                break;
            case _ITEMDATA_.ITEMTYPE.EQUIP_FRAGMENT:
                _EQUIPDATA_ equipsData = _GAMEDATA_<uint, _EQUIPDATA_>.GetData(dataId);
                if (equipsData == null)
                    return;
                rank = equipsData.cInitRank;
                EquipDetailWnd equipDetailWnd = MainScreenControll.g_Instance.m_NowWnd.GetComponent<EquipDetailWnd>();
                if (equipDetailWnd == null)
                    equipDetailWnd = EquipDetailWnd.g_Instance;
                if (equipDetailWnd != null)
                {
                    DB_EQUIP_DATA data = new DB_EQUIP_DATA();
                    data.uEquipID = equipsData.id;
                    data.cRank = rank;
                    equipDetailWnd.SetData(data);
                    equipDetailWnd.m_SelectEquip.SetActive(false);
                }
                break;
        }        
    }

    void OnExchangeButtonClick()
    {
        // Every case returns early when its check fails. Item fragments need their target item to
        // exist. Equipment fragments need a target with a positive starting rank and equipment
        // room. Hero fragments also fail when the hero list is full or the player already owns
        // that hero. Only hero fragments set the exchange type to 1, and other types fall through
        // with 0.
        if(m_ItemUnit == null || m_ItemUnit.m_DBItem == null)
            return;
        _ITEMDATA_ itemData = m_ItemUnit.m_DBItem.ItemData;
        if (itemData == null)
            return;
        int i_ExchangeDataType = 0;
        switch ((_ITEMDATA_.ITEMTYPE)itemData.cType)
        {
            case _ITEMDATA_.ITEMTYPE.ITEM_FRAGMENT:
                {
                    if (_GAMEDATA_<uint, _ITEMDATA_>.GetData(itemData.uParam3[0]) == null)
                        return;
                    break;
                }
            case _ITEMDATA_.ITEMTYPE.EQUIP_FRAGMENT:
                {
                    _EQUIPDATA_ data = _GAMEDATA_<uint, _EQUIPDATA_>.GetData(itemData.uParam3[0]);
                    if (data == null || data.cInitRank <= 0 || GData.PlayerParams.IsEquipFull(1))
                        return;
                    break;
                }
            case _ITEMDATA_.ITEMTYPE.HERO_FRAGMENT:
                {
                    _HERODATA_ heroData = _GAMEDATA_<uint, _HERODATA_>.GetData(itemData.uParam3[0]);
                    if (heroData == null || heroData.cInitRank <= 0 || GData.PlayerParams.IsHeroFull(1) || GData.PlayerParams.m_Heros.Values.Any(data => data.heroID == heroData.id))
                        return;
                    i_ExchangeDataType = 1;
                    break;
                }
        }      

        // The amount comes from the popup's text value. Text that doesn't parse as an int sends no
        // packet, but the callback still returns true.
        PopupWnd.Function function = delegate()
        {
            if (PopupWnd.g_Instance != null)
            {
                int amount;
                if (int.TryParse(PopupWnd.g_Instance.m_Value, out amount))
                {
                    C2M_UseFragmentItem packet = new C2M_UseFragmentItem();
                    packet.lItemUID = m_ItemUnit.m_DBItem.lUniqueID;
                    packet.nAmount = amount;
                    MainScreenControll.g_Instance.PostPacket(packet);
                }
            }
            return true;
        };

        // The popup is given the item, the value 1, the exchange type and the count that SetItem
        // compared against.
        PopupWnd.Create(2559, PopupWnd.MainType.Confirm, PopupWnd.MinorType.ItemExchange, function, null, null).
        SetItemExchangeData(m_ItemUnit.m_DBItem, 1, i_ExchangeDataType, itemData.uParam4[0]);
    }

    /// <summary>
    /// Creates the find window for this item under the main screen and keeps it hidden as the next
    /// window. Then it calls Leave on the current window if there is one; with no current window it
    /// calls NextStep directly.
    /// </summary>
    void OnFindButtonClick()
    {
        if(m_ItemUnit == null || m_ItemUnit.m_DBItem == null)
            return;
        MainScreenControll controll = MainScreenControll.g_Instance;
        if (controll == null)
            return;

        controll.m_NextWnd = FindItemStageWnd.CreateFindItemStageWnd(m_ItemUnit.m_DBItem.ItemID);
        controll.m_NextWnd.transform.parent = controll.transform;
        controll.m_NextAction = MainScreenControll.Action.LOAD_NEXT_WND;
        controll.m_NextWnd.SetActive(false);
        if(controll.m_NowWnd != null)
        {
            controll.m_NowWnd.Leave();
        }else
        {
            controll.NextStep();
        }
    }

    void OnClick()
    {
        // A disabled component ignores clicks, so the slot can be made unclickable without
        // removing its listener.
        if (!this.enabled)
            return;

        if (OnClickObj != null)
        {
            OnClickObj(this);
        }
    }

    /// <summary>
    /// The unit argument is ignored; only the slot itself is reported.
    /// </summary>
    public void OnClickHeroUnit(HeroUnit unit)
    {
        OnClick();
    }
}
