using UnityEngine;
using System;
using TELRELIN.GameData;

/// <summary>
/// One page tab of the draw shop, standing for one _DRAWACTIVITY_ entry.
/// </summary>
public class ShopPageObj : MonoBehaviour
{
    public UILabel m_Title;
    public GameObject m_Select;

    [HideInInspector]
    public int m_PageIndex;
    [HideInInspector]
    public _DRAWACTIVITY_ m_Xml;

    public Action<ShopPageObj> OnClick;

    void Awake()
    {
        UIEventListener.Get(gameObject).onClick = go => TutorialClickShopPageObj();
    }

    public void SetData(int index, _DRAWACTIVITY_ xml)
    {
        m_PageIndex = index;
        m_Xml = xml;
        m_Title.text = xml.pPageTitle;
        OnCancel();
    }

    public void OnSelect()
    {
        m_Select.SetActive(true);
    }

    public void OnCancel()
    {
        m_Select.SetActive(false);
    }

    /// <summary>
    /// Acts as a tap on this page; the tutorial uses it to open a page for the player.
    /// </summary>
    public void TutorialClickShopPageObj()
    {
        if (OnClick != null)
        {
            OnClick(this);
        }
    }
}
