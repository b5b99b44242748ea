/*
 * Builds a row of equipment slots under a given parent. Create loads the row prefab and Init fills
 * its grid with five or six EquipUnit slots, whose clicks are passed on through the OnClickObj
 * event.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class EquipRowList : MonoBehaviour
{
    public const int Obj_Cnt = 6;
    public const int Pro_Cnt = 5;


    public UIGrid m_Grid;
    public UIDragScrollView m_Drag;

    private readonly List<EquipUnit> m_SelectObjS = new List<EquipUnit>();
    /// <summary>
    /// Returns a new array copy on every read, so callers cannot add or remove slots in the
    /// internal list.
    /// </summary>
    public EquipUnit[] selectObjS { get { return m_SelectObjS.ToArray(); } }

    public event System.Action<EquipUnit> OnClickObj;

    public static EquipRowList Create(Transform tParent, Vector3 vPos, bool isProbability = false)
    {
        EquipRowList ret = GData.dataLoadManager.LoadUI<EquipRowList>("THSGUIEx/EquipWnd/EquipRowList", true);
        GameMainObject.InitTransform(tParent, ret.transform, vPos);
        ret.SetActive(true);

        // Probability rows use five slots and start the grid at x -386; other rows use six slots
        // starting at -488.
        int count = isProbability ? Pro_Cnt : Obj_Cnt;
        float MovePos = isProbability ? -386f : -488f;
        ret.m_Grid.transform.localPosition = new Vector3(MovePos, 0f, 0f);
        ret.Init(count);

        return ret;
    }

    private void Init(int count)
    {
        for (int i = 0; i < count; ++i)
        {
            EquipUnit itemObj = EquipUnit.Create(m_Grid.transform);
            // Gives every slot a fixed 188 by 188 click area.
            itemObj.GetComponent<BoxCollider>().size = new Vector3(188f + 0f, 188f + 0f, 1f + 0f);
            itemObj.m_ClickFunc = ClickOnObj;
            m_SelectObjS.Add(itemObj);
        }

        // Asks the grid to lay out the new children again.
        m_Grid.repositionNow = true;
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// The click is passed on only when something has subscribed to OnClickObj; otherwise it is
    /// ignored.
    /// </summary>
    protected void ClickOnObj(EquipUnit itemObj)
    {
        if (OnClickObj != null)
            OnClickObj(itemObj);
    }
}
