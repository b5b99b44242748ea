/*
 * Shows one fragment row: the fragment icon, its name, a progress bar toward the count needed, and
 * one button whose role depends on that count. SetData accepts only hero, equipment or item
 * fragments with a positive count. It stores the data in m_DBItemData, builds a child ItemUnit and
 * binds the button. With enough fragments the button runs OnExchangeButtonClick, which opens a
 * confirm popup whose callback posts C2M_UseFragmentItem. Otherwise it runs OnFindButtonClick,
 * which queues a FindItemStageWnd as the next main-screen window. Both handlers read m_DBItemData,
 * so they rely on SetData having accepted data first.
 */
using UnityEngine;
using System.Linq;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;

public class FragmentExchangeUnit : MonoBehaviour {

    /// <summary>
    /// Starts as an empty instance and is replaced only when SetData accepts its input; the button
    /// handlers read whatever it holds.
    /// </summary>
    private DB_ITEM_DATA m_DBItemData = new DB_ITEM_DATA();

    public Transform m_ItemUnitTransform;
    public UISprite[] m_RankStars;
    public UILabel m_NameLabel;
    public UISprite m_Button;
    public UILabel m_ButtonLabel;
    public UISprite m_BarValue;
    public UILabel m_BarAmount;

    /// <summary>
    /// UI元素构建的方法
    /// </summary>

    public static FragmentExchangeUnit Create(Transform tParent)
    {
        // Loads the prefab by path and parents it under tParent; the row shows nothing until
        // SetData is called.
        FragmentExchangeUnit unit = GData.dataLoadManager.LoadUI<FragmentExchangeUnit>("THSGUIEx/ItemWnd/FragmentExchangeUnit");
        GameMainObject.InitTransform(tParent, unit.transform);
        return unit;
    }

    /// <summary>
    /// 设置物品详情数据
    /// </summary>
    /// <param name="dbItemData"></param>
    public void SetData(DB_ITEM_DATA dbItemData, UIEventListener.VectorDelegate drag, UIEventListener.BoolDelegate press)
    {
        if (dbItemData == null)
            return;

        _ITEMDATA_ itemData = dbItemData.ItemData;
        // A null item, a non-fragment type or a count of zero or less leaves the row unchanged and
        // creates no icon.
        if (itemData == null || (itemData.cType != (byte)_ITEMDATA_.ITEMTYPE.HERO_FRAGMENT &&
            itemData.cType != (byte)_ITEMDATA_.ITEMTYPE.EQUIP_FRAGMENT &&
            itemData.cType != (byte)_ITEMDATA_.ITEMTYPE.ITEM_FRAGMENT) || dbItemData.Num <= 0)
            return;

        m_DBItemData = dbItemData;
        // Each accepted call creates another ItemUnit under m_ItemUnitTransform. ItemUnit starts
        // hidden and becomes visible only when its own SetData loads an atlas.
        ItemUnit item = ItemUnit.Create(m_ItemUnitTransform.transform);
        item.transform.localPosition = Vector3.zero;
        // uParam3[0] is used as the id looked up in the hero or equipment table, depending on the
        // fragment type.
        uint uID = itemData.uParam3[0];
        // Captured by the click lambdas below; it stays 0 only when no table entry was found, and
        // in that case no lambda is created.
        byte bRank = 0;
        switch (itemData.cType)
        {
            case (int)_ITEMDATA_.ITEMTYPE.HERO_FRAGMENT:
                _HERODATA_ heroData = _GAMEDATA_<uint, _HERODATA_>.GetData(uID);
                if (heroData != null)
                {
                    bRank = heroData.cInitRank;
                    // Clicking the icon prefers a HeroDetailWnd on the current window and falls
                    // back to the static instance. It shows the hero at its table initial rank and
                    // hides the selection object. If heroData is null, item.SetData is never
                    // called and the icon stays hidden.
                    item.SetData(m_DBItemData, x =>
                    {
                        HeroDetailWnd heroDetailWnd = MainScreenControll.g_Instance.m_NowWnd.GetComponent<HeroDetailWnd>();
                        if (heroDetailWnd == null)
                        {
                            heroDetailWnd = HeroDetailWnd.g_Instance;
                        }
                        if (heroDetailWnd != null)
                        {
                            DB_HERO_DATA hero = new DB_HERO_DATA();
                            hero.heroID = heroData.id;
                            hero.rank = bRank;
                            heroDetailWnd.setHeroData(hero);
                            heroDetailWnd.m_SelectHero.SetActive(false);
                        }
                    });
                }
                break;
            case (int)_ITEMDATA_.ITEMTYPE.ITEM_FRAGMENT:
                // Item fragments get an empty click handler, so clicking the icon does nothing.
                // The count is not shown on the icon.
                item.SetData(m_DBItemData, x => { }, false);
                break;
            case (int)_ITEMDATA_.ITEMTYPE.EQUIP_FRAGMENT:
                _EQUIPDATA_ equipData = _GAMEDATA_<uint, _EQUIPDATA_>.GetData(uID);
                if (equipData != null)
                {
                    bRank = equipData.cInitRank;
                    item.SetData(m_DBItemData, x =>
                    {
                        EquipDetailWnd equipDetailWnd = MainScreenControll.g_Instance.m_NowWnd.GetComponent<EquipDetailWnd>();
                        if (equipDetailWnd == null)
                        {
                            equipDetailWnd = EquipDetailWnd.g_Instance;
                        }
                        if (equipDetailWnd != null)
                        {
                            DB_EQUIP_DATA equip = new DB_EQUIP_DATA();
                            equip.uEquipID = equipData.id;
                            equip.cRank = bRank;
                            equipDetailWnd.SetData(equip);
                            equipDetailWnd.m_SelectEquip.SetActive(false);
                        }
                    });
                }
                break;
        }

        m_NameLabel.text = itemData.pName;

        // uParam4[0] is the count needed. Example: Num 50, need 50 gives a full bar and the
        // exchange button. Num 30, need 50 gives fill 0.6 and the find button.
        if (m_DBItemData.Num >= m_DBItemData.ItemData.uParam4[0])
        {
            m_BarValue.fillAmount = 1;
            m_BarAmount.text = "[0A1E3C](" + m_DBItemData.Num + "/" + m_DBItemData.ItemData.uParam4[0] + ")[-]";
            m_Button.spriteName = "0037";
            m_ButtonLabel.text = _STRINGDATA_.GetString(2559);
            // onClick is assigned, not added, so calling SetData again leaves only the latest
            // handler on the button.
            UIEventListener.Get(m_Button.gameObject).onClick = (x) =>
            {
                OnExchangeButtonClick();
            };
        }
        else
        {
            // The float cast keeps the division from truncating. With integer division, 30/50
            // would be 0. In the label the owned count gets its own color tag.
            m_BarValue.fillAmount = (float)m_DBItemData.Num / m_DBItemData.ItemData.uParam4[0];
            m_BarAmount.text = "[0A1E3C]([FF0000]" + m_DBItemData.Num + "[-]/" + m_DBItemData.ItemData.uParam4[0] + ")[-]";
            m_Button.spriteName = "0077";
            m_ButtonLabel.text = _STRINGDATA_.GetString(2522);
            UIEventListener.Get(m_Button.gameObject).onClick = (x) =>
            {
                OnFindButtonClick();
            };
        }

        // The same drag and press handlers go on the button, the row and the icon, so an outer
        // scroll view gets the gesture whichever part is touched.
        if (drag != null)
        {
            UIEventListener.Get(m_Button.gameObject).onDrag = drag;
            UIEventListener.Get(gameObject).onDrag = drag;
            UIEventListener.Get(item.gameObject).onDrag = drag;
        }
        if (press != null)
        {
            UIEventListener.Get(m_Button.gameObject).onPress = press;
            UIEventListener.Get(gameObject).onPress = press;
            UIEventListener.Get(item.gameObject).onPress = press;
        }
    }

    void OnExchangeButtonClick()
    {
        // Runs when the popup is confirmed. Hero fragments always exchange 1; other types parse
        // the popup's m_Value. A failed parse gives 0, and then no packet is sent.
        PopupWnd.Function func = () =>
        {
            if (PopupWnd.g_Instance != null)
            {
                int amount = 0;
                if (m_DBItemData.ItemData.cType == (int)_ITEMDATA_.ITEMTYPE.HERO_FRAGMENT)
                {
                    amount = 1;
                }
                else
                {
                    int.TryParse(PopupWnd.g_Instance.m_Value, out amount);
                }
                if (amount != 0)
                {
                    C2M_UseFragmentItem packet = new C2M_UseFragmentItem();
                    packet.lItemUID = m_DBItemData.lUniqueID;
                    packet.nAmount = amount;
                    MainScreenControll.g_Instance.PostPacket(packet);
                }
            }
            return true;
        };

        // Stays 0 for the item and equipment popups, where it is passed to SetItemExchangeData.
        int itemNum = 0;

        switch (m_DBItemData.ItemData.cType)
        {
            case (byte)_ITEMDATA_.ITEMTYPE.ITEM_FRAGMENT:
                // An item fragment opens the popup only if its target item exists in the item
                // table.
                _ITEMDATA_ itemData = _GAMEDATA_<uint, _ITEMDATA_>.GetData(m_DBItemData.ItemData.uParam3[0]);
                if (itemData == null)
                    return;
                PopupWnd.Create(_STRINGDATA_.GetString(2559), PopupWnd.MainType.Confirm, PopupWnd.MinorType.ItemExchange, func).SetItemExchangeData(m_DBItemData, 1, itemNum, m_DBItemData.ItemData.uParam4[0]);
                break;
            case (int)_ITEMDATA_.ITEMTYPE.EQUIP_FRAGMENT:
                _EQUIPDATA_ equipData = _GAMEDATA_<uint, _EQUIPDATA_>.GetData(m_DBItemData.ItemData.uParam3[0]);
                // An equipment fragment needs a table entry, an initial rank above 0 and
                // IsEquipFull returning false; otherwise no popup appears.
                if (equipData == null || equipData.cInitRank <= 0 || GData.PlayerParams.IsEquipFull())
                    return;
                PopupWnd.Create(_STRINGDATA_.GetString(2559), PopupWnd.MainType.Confirm, PopupWnd.MinorType.ItemExchange, func).SetItemExchangeData(m_DBItemData, 1, itemNum, m_DBItemData.ItemData.uParam4[0]);
                break;
            case (int)_ITEMDATA_.ITEMTYPE.HERO_FRAGMENT:
                _HERODATA_ heroData = _GAMEDATA_<uint, _HERODATA_>.GetData(m_DBItemData.ItemData.uParam3[0]);
                // A hero fragment also aborts when the player already has a hero with that id, so
                // the same hero cannot be exchanged for twice.
                if (heroData == null || heroData.cInitRank <= 0 || GData.PlayerParams.IsHeroFull() || GData.PlayerParams.m_Heros.Values.Any(data => data.heroID == heroData.id))
                    return;
                itemNum = 1;
                // ElementAtOrDefault returns 0 instead of throwing when uParam4 is empty. The
                // format string is filled with the needed count, the fragment name and the hero
                // name, in that order.
                uint needNum = m_DBItemData.ItemData.uParam4.ElementAtOrDefault(0);
                string strTitle = string.Format(_STRINGDATA_.GetString(3719), needNum, m_DBItemData.ItemData.pName, heroData.pName);
                DB_HERO_DATA hero = new DB_HERO_DATA();
                hero.heroID = heroData.id;
                hero.rank = heroData.cInitRank;
                // The popup previews the single hero that would be received, at its initial rank.
                PopupWnd.Create(_STRINGDATA_.GetString(2559), PopupWnd.MainType.Confirm, PopupWnd.MinorType.UnitsMessage, func).SetUnitsMessageData((new System.Collections.Generic.List<DB_HERO_DATA>() { hero }), null, null, strTitle);
                break;
        }
    }

    /// <summary>
    /// Builds the stage-finding window for this item id and stores it inactive as
    /// MainScreenControll's next window, together with LOAD_NEXT_WND. The switch then starts
    /// through the current window's Leave, or through NextStep directly when there is no current
    /// window.
    /// </summary>
    void OnFindButtonClick()
    {
        if (m_DBItemData == null)
        {
            return;
        }
        MainScreenControll mainControl = MainScreenControll.g_Instance;
        if (null == mainControl)
        {
            return;
        }
        mainControl.m_NextWnd = FindItemStageWnd.CreateFindItemStageWnd(m_DBItemData.ItemID);
        mainControl.m_NextWnd.transform.SetParent(mainControl.transform);
        mainControl.m_NextAction = MainScreenControll.Action.LOAD_NEXT_WND;
        mainControl.m_NextWnd.SetActive(false);
        if (mainControl.m_NowWnd != null)
        {
            mainControl.m_NowWnd.Leave();
        }
        else
        {
            mainControl.NextStep();
        }
    }
}
