/*
 * Builds a row of selectable slots from a loaded UI prefab and passes slot clicks on to its own
 * listeners. Create loads and places the row, shifts the grid, and then calls Init, which makes
 * Obj_Cnt SelsectUnit slots under the grid. Each slot is preset with a fresh record of the chosen
 * Type. A click on any slot goes through SelsectUnit.OnClickObj to ClickOnObj and then to this
 * row's OnClickObj event.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using TELRELIN.Network.Protocols.GameClient.GameServer;

public class SelectRowList : MonoBehaviour
{
    /// <summary>
    /// Init makes exactly this many slots, so changing it changes the row length.
    /// </summary>
    public const int Obj_Cnt = 3;
    /// <summary>
    /// Slots are kept in creation order, which is also the order they are added under the grid.
    /// </summary>
    readonly List<SelsectUnit> m_SelectObjS = new List<SelsectUnit>();
    public SelsectUnit[] selectObj
    {
        // ToArray copies the list on every read, so changes to the returned array never reach
        // m_SelectObjS.
        get { return m_SelectObjS.ToArray(); }
    }
    public UIGrid m_Grid;
    public UIDragScrollView m_Drag;

    public enum Type : byte
    {
        Hero = 0,
        Equip,
        Item,
    }

    public event Action<SelsectUnit> OnClickObj;

    public static SelectRowList Create(Transform tParent, Vector3 vPos, Type type)
    {
        SelectRowList parent = GData.dataLoadManager.LoadUI<SelectRowList>("THSGUIEx/Other/SelectRowList");
        GameMainObject.InitTransform(tParent, parent.transform, vPos);
        parent.SetActive(true);
        // The grid gets a fixed local offset before any slot is added, and the reposition flag set
        // in Init lays the slots out from there.
        parent.m_Grid.transform.localPosition = new Vector3(-488, 0, 0);
        parent.Init(type);        
        return parent;
    }

    /// <summary>
    /// Each call appends another Obj_Cnt slots and hooks each new one to ClickOnObj.
    /// </summary>
    void Init(Type type)
    {
        for (int i = 0; i < Obj_Cnt; ++i)
        {
            SelsectUnit _ = SelsectUnit.Create(m_Grid.transform);
            _.GetComponent<BoxCollider>().size = new Vector3(370, 188, 1);
            PresetUnitData(type, _);
            _.OnClickObj += ClickOnObj;
            m_SelectObjS.Add(_);
        }
        m_Grid.repositionNow = true;
    }

    /// <summary>
    /// Only the slot that matches the type gets a new record; the other two arguments are null. A
    /// Type value with no case skips SetData, so that slot never gets its click listener.
    /// </summary>
    void PresetUnitData(Type type, SelsectUnit unit)
    {
        switch (type)
        {
            case SelectRowList.Type.Hero:
                {
                    DB_HERO_DATA data = new DB_HERO_DATA();
                    unit.SetData(data, null, null);
                    break;
                }
            case SelectRowList.Type.Equip:
                {
                    DB_EQUIP_DATA data = new DB_EQUIP_DATA();
                    unit.SetData(null, data, null);
                    break;
                }
            case SelectRowList.Type.Item:
                {
                    DB_ITEM_DATA data = new DB_ITEM_DATA();
                    unit.SetData(null, null, data);
                    break;
                }
        }
    }

    protected void ClickOnObj(SelsectUnit obj)
    {
        // The event is null while nothing is subscribed, so it is checked before it is raised.
        if (OnClickObj != null)
        {
            OnClickObj(obj);
        }
    }
}
