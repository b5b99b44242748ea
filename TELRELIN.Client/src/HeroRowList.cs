/*
 * Builds a row of HeroUnit slots under a given parent. Create loads the prefab, positions it, and
 * picks five or six slots with a matching grid offset. Init then creates the slots and routes each
 * slot's click to the OnClickObj event. Listeners read the slots through selectObjS.
 */
using System.Collections.Generic;
using System.Linq;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using UnityEngine;

public class HeroRowList : MonoBehaviour
{
    public UIGrid m_Grid;
    public UIDragScrollView m_Drag;

    readonly List<HeroUnit> m_SelectObjS = new List<HeroUnit>();
    /// <summary>
    /// Returns a new array on every read, so callers cannot add or remove slots.
    /// </summary>
    public HeroUnit[] selectObjS { get { return m_SelectObjS.ToArray(); } }
    
    public event System.Action<HeroUnit> OnClickObj;
    public const int Obj_Cnt = 6;
    public const int Pro_Cnt = 5;

    public static HeroRowList Create(Transform tParent, Vector3 vPos,bool isProbability=false)
    {
        var wnd = GData.dataLoadManager.LoadUI<HeroRowList>("THSGUIEx/HeroWnd/HeroRowList", true);

        GameMainObject.InitTransform(tParent, wnd.transform, vPos);
        UnityEngineExtension.SetActive(wnd, true);
        // Probability mode gives Pro_Cnt (5) slots with the grid at x -386; otherwise Obj_Cnt (6)
        // slots with the grid at -488.
        var gridCount = isProbability ? Pro_Cnt : Obj_Cnt;
        var localPos = isProbability ? -386f : -488f;
        wnd.m_Grid.transform.localPosition = new Vector3(localPos, 0f, 0);
        wnd.Init(gridCount);
        return wnd;
    }

    void Init(int count)
    {
        for (int i = 0; i < count; i++)
        {
            var temp = HeroUnit.Create(m_Grid.transform);
            // Each slot gets a 188 by 188 click area, so the HeroUnit prefab must carry a
            // BoxCollider.
            temp.GetComponent<BoxCollider>().size = new Vector3(188f, 188f, 1f);
            temp.m_ClickFunc += ClickOnObj;
            m_SelectObjS.Add(temp);
        }
        // Flags the grid to lay out the children added above.
        m_Grid.repositionNow = true;
    }

    void Start()
    {

    }

    void Update()
    {

    }

    protected void ClickOnObj(HeroUnit itemObj)
    {
        // Clicks are dropped silently when nothing is subscribed.
        if (OnClickObj != null)
        {
            OnClickObj(itemObj);
        }
    }
}
