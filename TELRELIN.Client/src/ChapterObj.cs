/*
 * A map-list entry that works in one of two modes. SetMapPointObj shows a single map area and
 * reports that area back when clicked. SetMapAttributeObj shows one combined attribute entry for a
 * list of areas and runs a plain callback when clicked. Each setup fills the label and sprites,
 * hides the exclamation mark and then binds this object's click to the matching handler.
 */
using System;
using System.Collections.Generic;
using TELRELIN.GameData;
using UnityEngine;

public class ChapterObj : MonoBehaviour
{
    public UILabel m_nameLabel;
    public UISprite m_BG;

    public MapPointObjDelegate m_MapPointObjDelegate;
    private Action m_Action;
    public _MAPAREADATA_ m_MapAreaXml;
    public List<_MAPAREADATA_> m_MapAreaAttributeXmls;
    public UISprite m_Item;
    public UISprite m_ExclamationMark; // 感叹号


    public void SetMapPointObj(_MAPAREADATA_ aMapData, MapPointObjDelegate cFunc)
    {
        // 设置属性
        m_MapAreaXml = aMapData;
        m_MapPointObjDelegate = cFunc;

        // 设置项目显示内容
        m_nameLabel.text = m_MapAreaXml.pName;
        // The atlas is swapped only when the area names one; otherwise m_BG keeps whatever atlas
        // and sprite it already had.
        if (m_MapAreaXml.pAtlas != string.Empty)
        {
            m_BG.atlas = GData.dataLoadManager.LoadAtlas(m_MapAreaXml.pAtlas);
            m_BG.spriteName = "Small";
        }
        SetExclamationMark();
        if (!string.IsNullOrEmpty(m_MapAreaXml.stItemSprite))
        {
            // Item icons always come from this one fixed atlas; if it fails to load, m_Item keeps
            // its previous look.
            UIAtlas tempAtlas = GData.dataLoadManager.LoadAtlas("Data/ICON/Item1/Item1");
            if (tempAtlas != null)
            {
                m_Item.atlas = tempAtlas;
                m_Item.spriteName = m_MapAreaXml.stItemSprite;
                m_Item.MakePixelPerfect();
            }
        }
        // Assigning onClick replaces any earlier handler, so whichever setup ran last decides what
        // a click does.
        UIEventListener.Get(gameObject).onClick = ClickMapPointObj;
    }
    public void SetMapAttributeObj(List<_MAPAREADATA_> aMapDatas, Action cFunc)
    {
        // 设置属性
        m_MapAreaAttributeXmls = aMapDatas;
        m_Action = cFunc;

        // 设置项目显示内容
        m_nameLabel.text = _STRINGDATA_.GetString(2068u);
        // The background and the item sprite share this one atlas.
        UIAtlas atlas = GData.dataLoadManager.LoadAtlas("Atlas/MapWndUI4/MapWndUI4");
        m_BG.atlas = atlas;
        m_BG.spriteName = "090729";
        m_BG.MakePixelPerfect();

        m_Item.atlas = atlas;
        m_Item.spriteName = "090730";
        m_Item.MakePixelPerfect();
        SetAttributeExclamationMark();
        UIEventListener.Get(gameObject).onClick = ClickMapAttributeObj;
    }

    public void SetExclamationMark()
    {
        m_ExclamationMark.SetActive(false);
    }

    public void SetAttributeExclamationMark()
    {
        m_ExclamationMark.SetActive(false);
    }

    public delegate void MapPointObjDelegate(_MAPAREADATA_ mapAreaXml);

    public void ClickMapPointObj(GameObject obj)
    {
        // The null check makes clicks before setup, or with a null callback, do nothing.
        if (m_MapPointObjDelegate != null)
        {
            m_MapPointObjDelegate(m_MapAreaXml);
        }
    }

    public void ClickMapAttributeObj(GameObject obj)
    {
        if (m_Action != null)
        {
            m_Action();
        }
    }

}
