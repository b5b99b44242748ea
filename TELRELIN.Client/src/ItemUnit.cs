/*
 * Displays one item slot: the icon from an atlas, a rank frame, an element background, a count
 * label, a fragment mark, a multi-select marker and an optional action button. Create loads the
 * prefab, matches the parent's layer and hides it. Init wires click to m_ClickAction and press to
 * m_PressFunc. Either SetData overload fills the slot from a table entry or an owned item, and the
 * slot becomes visible only if the atlas loads. ResetData clears the owned item, click action and
 * markers so the slot can be reused.
 */
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using System;
using UnityEngine;

public class ItemUnit : MonoBehaviour
{
    public UISprite m_ItemPic;
    public UISprite m_FrameBg;
    public UISprite m_ElementBg;
    public UILabel m_Num;
    public UILabel m_SelectLabel;
    public UILabel m_SelectNum;
    public UISprite m_SelectPic;
    public UISprite m_BeSelectFramePic;
    public UISprite m_FragmentMark;

    public GameObject m_BtnFunc;
    /// <summary>
    /// The DB_ITEM_DATA overload of SetData assigns this, replacing any handler added earlier, even
    /// with null.
    /// </summary>
    public Action<ItemUnit> m_ClickAction;
    public UISprite m_NewSprite;
    [HideInInspector]
    public GameObject m_EffectObj;

    [HideInInspector]
    public Press m_PressFunc = null;

    public delegate void Press(ItemUnit NowItem);

    public DB_ITEM_DATA m_DBItem { get; private set; }
    public _ITEMDATA_ m_ItemXml { get; private set; }
    public bool m_bSelect { get; private set; }

    #region 初始化
    public static ItemUnit Create(Transform tParent)
    {
        ItemUnit unit = GData.dataLoadManager.LoadUI<ItemUnit>("THSGUIEx/ItemWnd/ItemUnit");
        GameMainObject.InitTransform(tParent, unit.transform);
        NGUITools.SetLayer(unit.gameObject, tParent.gameObject.layer);
        unit.Init();
        return unit;
    }

    void Init()
    {
        // Kept hidden until a SetData call loads the atlas successfully.
        gameObject.SetActive(false);
        UIEventListener.Get(gameObject).onClick = ItemClick;
        UIEventDispatcher.Get(gameObject).onPressed = TapShowItemDetail;
    }
    #endregion

    public void SetData(_ITEMDATA_ itemData)
    {
        if (itemData == null)
            return;

        // This overload sets only m_ItemXml. m_DBItem keeps its previous value, so the press
        // callback depends on earlier data, and m_ClickAction is untouched.
        m_ItemXml = itemData;

        UIAtlas atlas = GData.dataLoadManager.LoadAtlas(itemData.pAtlas);

        if (atlas != null)
        {
            m_ItemPic.atlas = atlas;
            m_ItemPic.spriteName = itemData.pSprite;
            m_ItemPic.MakePixelPerfect();
            SetMutiCancelSelect();
            m_ItemPic.SetActive(true);
            gameObject.SetActive(true);
        }

        m_FrameBg.spriteName = m_ItemXml.GetRankSmallFrameName();
        // Equipment affixes take their element background from uParam2[0], cast to byte; every
        // other type uses element 0.
        if (itemData.cType == (byte)_ITEMDATA_.ITEMTYPE.EQUIP_AFFIX)
        {
            m_ElementBg.spriteName = GData.PlayerParams.GetEelmentSmallBGName((byte)itemData.uParam2[0]);
        }
        else
        {
            m_ElementBg.spriteName = GData.PlayerParams.GetEelmentSmallBGName(0);
        }
        if (m_EffectObj != null)
        {
            Destroy(m_EffectObj);
        }

        if (itemData.cType == (byte)_ITEMDATA_.ITEMTYPE.HERO_FRAGMENT
           || itemData.cType == (byte)_ITEMDATA_.ITEMTYPE.EQUIP_FRAGMENT
           || itemData.cType == (byte)_ITEMDATA_.ITEMTYPE.ITEM_FRAGMENT)
        {
            m_FragmentMark.SetActive(true);
        }
        else
        {
            m_FragmentMark.SetActive(false);
        }
    }

    public void SetData(DB_ITEM_DATA DBitem, Action<ItemUnit> Click = null, bool showNum = false)
    {
        if (DBitem == null || DBitem.ItemData == null)
            return;

        m_DBItem = DBitem;
        // Assigned even when Click is null, which clears any earlier handler.
        m_ClickAction = Click;
        m_ItemXml = m_DBItem.ItemData;
        UIAtlas atlas = GData.dataLoadManager.LoadAtlas(m_ItemXml.pAtlas);

        if (atlas != null)
        {
            m_ItemPic.atlas = atlas;
            m_ItemPic.spriteName = m_DBItem.ItemData.pSprite;
            m_ItemPic.MakePixelPerfect();
            SetMutiCancelSelect();
            m_ItemPic.SetActive(true);
            gameObject.SetActive(true);
        }

        m_FrameBg.spriteName = m_ItemXml.GetRankSmallFrameName();

        // When requested, the count is shown and the labels are counter-scaled against this slot's
        // scale.
        if (showNum)
        {
            SetNumber(m_DBItem.Num);
            AutoAdjustLabelScale();
        }
        // Unlike the table-entry overload, non-affix items get this fixed sprite name rather than
        // the element-0 lookup.
        m_ElementBg.spriteName = "BGSmall_Null";
        if (m_DBItem.ItemData.cType == (byte)_ITEMDATA_.ITEMTYPE.EQUIP_AFFIX)
        {
            m_ElementBg.spriteName = GData.PlayerParams.GetEelmentSmallBGName((byte)m_ItemXml.uParam2[0]);
        }

        if (m_EffectObj != null)
        {
            Destroy(m_EffectObj);
        }

        if (m_DBItem.ItemData.cType == (byte)_ITEMDATA_.ITEMTYPE.HERO_FRAGMENT
            || m_DBItem.ItemData.cType == (byte)_ITEMDATA_.ITEMTYPE.EQUIP_FRAGMENT
            || m_DBItem.ItemData.cType == (byte)_ITEMDATA_.ITEMTYPE.ITEM_FRAGMENT)
        {
            m_FragmentMark.SetActive(true);
        }
        else
        {
            m_FragmentMark.SetActive(false);
        }
    }

    public void ShowNew()
    {
        m_NewSprite.SetActive(true);
    }

    private void ItemClick(GameObject obj)
    {
        if (m_ClickAction != null)
        {
            m_ClickAction(this);
        }
    }

    #region 多选
    /// <summary>
    /// The index is zero-based and shown one-based: index 0 displays "1".
    /// </summary>
    public void SetMutiSelect(int index)
    {
        m_bSelect = true;
        m_SelectPic.SetActive(true);
        m_SelectNum.SetActive(true);
        m_SelectNum.text = (index + 1).ToString();
    }

    public void SetMutiCancelSelect()
    {
        m_bSelect = false;
        m_SelectLabel.text = string.Empty;
        m_SelectNum.SetActive(false);
        m_SelectPic.SetActive(false);
    }
    #endregion

    #region 物品详情
    private void TapShowItemDetail(GameObject go)
    {
        // A disabled component ignores presses. A press also needs both m_PressFunc and an owned
        // item.
        if (!enabled)
        {
            return;
        }
        if (m_PressFunc != null && m_DBItem != null)
        {
            m_PressFunc(this);
        }
    }
    #endregion

    #region 释放
    /// <summary>
    /// Hides the icon but leaves the slot's GameObject active. m_ItemXml and m_PressFunc keep their
    /// values.
    /// </summary>
    public void ResetData()
    {
        SetMutiCancelSelect();
        m_ItemPic.SetActive(false);
        SetNumberLabel(string.Empty);
        m_BeSelectFramePic.SetActive(false);
        m_DBItem = null;
        m_ClickAction = null;
        m_NewSprite.SetActive(false);
        m_BtnFunc.SetActive(false);

        if (m_EffectObj != null)
        {
            Destroy(m_EffectObj);
        }
    }
    #endregion

    public void SetNumber(int number)
    {
        SetNumberLabel(number.ToString());
    }

    public void SetNumberLabel(string text)
    {
        m_Num.SetActive(true);
        m_Num.text = text;
    }

    /// <summary>
    /// Applies one uniform scale to every particle system under the effect object; it does nothing
    /// when there is none.
    /// </summary>
    public void SetRankFrameEffect(float objScale)
    {
        if (m_EffectObj == null)
        {
            return;
        }
        ParticleSystem[] particle_Systems = m_EffectObj.GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem particle_System in particle_Systems)
        {
            particle_System.transform.localScale = new Vector3(objScale, objScale, objScale);
        }
    }
    public void SetEffect(bool isShow)
    {
        if (m_EffectObj != null)
        {
            m_EffectObj.SetActive(isShow);
        }
    }

    /// <summary>
    /// Inverts the slot's scale on every label, including inactive ones. For example, a slot scaled
    /// 0.5 gives labels scale 2, so the text keeps its size.
    /// </summary>
    public void AutoAdjustLabelScale()
    {
        UILabel[] labels = GetComponentsInChildren<UILabel>(true);

        foreach (UILabel label in labels)
        {
            label.transform.localScale = new Vector3(1 / transform.localScale.x, 1 / transform.localScale.y, 1);
        }
    }

    /// <summary>
    /// Replaces the click listener set in Init, so m_ClickAction is no longer invoked for this
    /// slot.
    /// </summary>
    public void SetOnClickShowDetail()
    {
        UIEventListener.Get(this.gameObject).onClick = x =>
        {
            ShowDetail();
        };
    }

    void ShowDetail()
    {
        if (m_ItemXml != null)
        {
            // The popup gets a fresh DB_ITEM_DATA that carries only the item id.
            DB_ITEM_DATA itemData = new DB_ITEM_DATA();
            itemData.ItemID = m_ItemXml.id;
            PopupWnd.Create(m_ItemXml.pName,
                            PopupWnd.MainType.Alert,
                            PopupWnd.MinorType.UnitsMessage,
                            null,
                            null,
                            null,
                            false).SetUnitsMessageData(new[] { itemData }, m_ItemXml.pComment);
        }
    }

    public void SetBtnAction(Action<ItemUnit> action)
    {
        // A null action leaves the button's visibility and listener unchanged.
        if (action == null)
            return;

        m_BtnFunc.SetActive(true);
        UIEventListener.Get(m_BtnFunc).onClick = x =>
        {
            action(this);
        };
    }
}
