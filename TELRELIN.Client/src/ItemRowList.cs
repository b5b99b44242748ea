/*
 * Builds a row of ItemUnit slots in a grid. The slot count and the grid's horizontal offset depend
 * on nType. Clicks on any slot are forwarded through the OnClickObj event.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemRowList : MonoBehaviour
{
    public const int Obj_Cnt = 6;
    public const int Obj_Cnt2 = 4;
    public const int Pro_Cnt = 5;
    public UIGrid m_Grid;
    public UIDragScrollView m_Drag;

    private readonly List<ItemUnit> m_SelectObjS = new List<ItemUnit>();
    /// <summary>
    /// Returns a copy, so callers cannot add or remove slots through it.
    /// </summary>
    public ItemUnit[] selectObjS { get { return m_SelectObjS.ToArray(); } }
    public event System.Action<ItemUnit> OnClickObj;

    #region 初始
    public static ItemRowList Create(Transform tParent, Vector3 vPos, int nType)
    {
        ItemRowList obj = GData.dataLoadManager.LoadUI<ItemRowList>("THSGUIEx/ItemWnd/ItemRowList");
        GameMainObject.InitTransform(tParent, obj.transform, vPos);
        obj.SetActive(true);
        obj.Init(nType);
        return obj;
    }

    /// <summary>
    /// nType 1 gives 6 slots at x -488, 2 gives 4 at -488, and 3 gives 5 at -386. Any other value
    /// creates no slots, and the grid is moved to x 0.
    /// </summary>
    void Init(int nType)
    {
        int num = 0;
        float x = 0;
        switch (nType)
        {
            case 1:
                num = Obj_Cnt;
                x = -488f;
                break;
            case 2:
                num = Obj_Cnt2;
                x = -488f;
                break;
            case 3:
                num = Pro_Cnt;
                x = -386f;
                break;
        }
        for (int i = 0; i < num; i++)
        {
            ItemUnit obj = ItemUnit.Create(m_Grid.transform);
            obj.GetComponent<BoxCollider>().size = new Vector3(188, 188, 1);
            // Uses +=, so a later ItemUnit.SetData that assigns m_ClickAction would replace this
            // forwarding.
            obj.m_ClickAction += ClickOnObj;
            m_SelectObjS.Add(obj);
        }
        m_Grid.transform.localPosition = new Vector3(x, 0, 0);
        m_Grid.repositionNow = true;
    }
    #endregion

    protected void ClickOnObj(ItemUnit itemObj)
    {
        if (OnClickObj != null)
        {
            OnClickObj(itemObj);
        }
    }
}
