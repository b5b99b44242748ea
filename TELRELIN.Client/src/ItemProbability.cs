/*
 * Shows the items a draw can yield, each with its count and chance, in a recycled scrolling grid
 * of rows of five, and opens an award information popup for the item tapped. Awake builds five
 * reusable rows, and the wrap content's callback binds each row to a slice of m_ItemProbInfoList.
 * SetItemProbabilityData fills that list once and sizes the range, while the slider and wrap
 * content mirror each other's value. m_NewNowSelect, set on tap, drives the selection frame drawn
 * by UpdateSelect.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TELRELIN;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using UnityEngine;

public class ItemProbability : MonoBehaviour
{
    public UIWrapContent m_WrapContent;

    /// <summary>
    /// Rows needed, rounded up: 7 entries give 1 with remainder 2, so 2 rows; an empty list gives
    /// 0.
    /// </summary>
    protected int rowCount
    {
        get
        {
            int k = 0;
            int result = System.Math.DivRem(m_ItemProbInfoList.Count, ROW_OBJ_CNT, out k);
            if (k > 0)
            {
                result += 1;
            }

            if (result < 0)
            {
                result = 1;
            }

            return result;
        }
    }

    protected const int ROW_OBJ_CNT = 5;

    protected List<ItemRowList> m_RowListObjS = new List<ItemRowList>();
    public UIScrollView m_Scroll;
    public UISlider m_Slider;

    /// <summary>
    /// Server entries kept after filtering and sorting; once non-empty, later calls to
    /// SetItemProbabilityData only reset the view.
    /// </summary>
    private List<ItemProbInfo> m_ItemProbInfoList = new List<ItemProbInfo>();

    void Awake()
    {
        // 建立滾動列表清單(5個為單位)
        for (int i = 0; i < ROW_OBJ_CNT; i++)
        {
            // Rows are parented to the wrap content for recycling, with their drag bound to the
            // scroll view.
            ItemRowList roww = ItemRowList.Create(m_WrapContent.transform, new Vector3(-300.0f, 0.0f, -2.0f), 3);
            roww.name = "ItemRowList" + i;
            roww.m_Drag.scrollView = m_Scroll;

            roww.OnClickObj += ItemUnitClick;
            m_RowListObjS.Add(roww);
        }

        //------------------------
        // 初始化
        //------------------------
        // 是否要使用UIWrapContent腳本裡自定義的清除機制
        m_WrapContent.cullContent = false;

        // 當UIWrapContent腳本裡自定義的清除機制失效時，是否要讓item隱藏，否則item還是會顯示存在
        m_WrapContent.hideInactive = false;
        m_WrapContent.onInitializeItem = (go, wrapIndex, realIndex, init) =>
         {
             if (init)
             {
                 go.SetActive(true);
                 return;
             }
             // With maxIndex 0 the row's offset into the list is -realIndex*5, so realIndex -1
             // starts at entry 5; rows past the data or outside the range are hidden.
             int index = -(realIndex - m_WrapContent.maxIndex) * ROW_OBJ_CNT;
             if (m_ItemProbInfoList.Count == 0 || index >= m_ItemProbInfoList.Count || realIndex > m_WrapContent.maxIndex || realIndex < m_WrapContent.minIndex)
             {
                 go.SetActive(false);
                 return;
             }
             else
             {
                 go.SetActive(true);
             }

            var list = go.GetComponent<ItemRowList>();
             if (list == null)
             {
                 return;
             }

             for (var i = 0; i < list.selectObjS.Length; i++)
             {
                 var obj = list.selectObjS[i];

                 ItemProbInfo itemInfo = null;
                 if (i + index < m_ItemProbInfoList.Count)
                     itemInfo = m_ItemProbInfoList[i + index];

                 obj.ResetData();
				// Slots past the end or with zero chance are hidden.
				if(itemInfo == null || itemInfo.fProbability == 0)
				{
					obj.SetActive(false);
					continue;
				}

                 // An item missing from game data is hidden here but keeps its place in the list,
                 // so its slot in the row stays empty.
                 _ITEMDATA_ itemData = _GAMEDATA_<uint, _ITEMDATA_>.GetData(itemInfo.uItemID);
                 // The chance is divided by 100 and rounded to two places: 1234 gives "12.34%" on
                 // a second line; a result of 0 shows none.
                 double num = System.Math.Round((double)(itemInfo.fProbability / 100), 2);
                 string frate = num > 0 ? "\n" + num.ToString("F2") + "%" : string.Empty;
                    // 抓取所需遊戲資料庫資料
                 if (itemData == null)
                 {
                     obj.SetActive(false);
                     continue;
                 }

                 obj.SetActive(true);

                 obj.SetData(itemData);
                 obj.SetNumber(itemInfo.nNum);
                 // Name and chance are wrapped in an NGUI colour tag, closed by [-].
                 obj.m_SelectLabel.text = "[FFF3DF]" + itemData.pName + frate + "[-]";
                 obj.m_SelectLabel.fontSize = 22;

                 obj.m_SelectLabel.transform.localPosition = new Vector3(0, -110, 0);

                 var Col = obj.GetComponent<BoxCollider>();
                 Col.center = new Vector3(0f, -26f, -20f);
                 Col.size = new Vector3(186f, 215f, 1.0f);
                 // Adds a drag forwarder so dragging a unit also scrolls the list.
                 obj.gameObject.GetOrAddComponent<UIDragScrollView>();

                 obj.m_ClickAction = ItemUnitClick;
             }

            // 強迫定位ngui更新物件位置，不然重定位會延後一幀，導致顯示很難看
            list.m_Grid.repositionNow = true;
             UpdateSelect();
         };

        // Slider and wrap content keep each other in step.
        m_WrapContent.onValueChange = () =>
         {
             m_Slider.value = m_WrapContent.value;
         };

        m_WrapContent.maxIndex = 0;
        m_WrapContent.minIndex = -1;

        // 初始化slider定義
        m_Slider.alpha = 0.0f;
        m_Slider.value = 0.0f;
        m_Slider.onChange.Add(new EventDelegate(() =>
         {
             m_WrapContent.SetViewValue(m_Slider.value);
         }));
    }

    /// <summary>
    /// One-shot fill: once entries exist, the message is ignored, and the window is activated so
    /// the coroutine that resets its view can start.
    /// </summary>
    public void SetItemProbabilityData(M2C_GetDrawItemInfo recvparam)
    {
        if (m_ItemProbInfoList.Count > 0)
        {
            gameObject.SetActive(true);
            StartCoroutine(ResetPositionCon());
            return;
        }
        
        if (recvparam.DrawItemProbInfo.Length == 0)
            return;

        m_ItemProbInfoList.Clear();
        // Zero-chance entries are dropped, and the rest are sorted by rank descending, then item
        // id ascending; item data is checked later, when each row is bound.
        m_ItemProbInfoList = recvparam.DrawItemProbInfo.ToList().FindAll(x => x.fProbability != 0).OrderByDescending(x => x.cRank).ThenBy(x => x.uItemID).ToList();

        // 重新設定滾動列表大小
        m_WrapContent.minIndex = -rowCount;
        m_WrapContent.Reset();

        // Slider goes to 0.1 first so the later return to 0 is a change, and its onChange sets the
        // view back to the top.
        m_Slider.value = 0.1f;
        // Slider數值為零時，進入Wnd不會有任何動作發生，顯示武將只到第二排
        if (m_ItemProbInfoList.Count > (ROW_OBJ_CNT * 2))
        {
            m_Slider.alpha = 1.0f;
            m_Scroll.enabled = true;
        }
        else
        {
            m_Slider.alpha = 0.0f;
            m_Scroll.enabled = false;
        }

        m_Slider.value = 0f;
        m_Scroll.ResetPosition();
    }
    /// <summary>
    /// Waits for the end of the frame, nudges the slider to 0.1 and back to 0, and enables the
    /// slider and scrolling only for more than 10 entries.
    /// </summary>
    IEnumerator ResetPositionCon()
    {
        yield return new WaitForEndOfFrame();
        m_Slider.value = 0.1f;
        yield return new WaitForSeconds(0.001f);

        if (m_ItemProbInfoList.Count > (ROW_OBJ_CNT * 2))
        {
            m_Slider.alpha = 1.0f;
            m_Scroll.enabled = true;
        }
        else
        {
            m_Slider.alpha = 0.0f;
            m_Scroll.enabled = false;
        }

        m_Slider.value = 0f;
        m_Scroll.ResetPosition();
        yield break;
    }
    uint m_NewNowSelect;

    /// <summary>
    /// Shows the selection frame only on the unit whose item id matches the last tapped one; units
    /// without item data are skipped.
    /// </summary>
    protected void UpdateSelect()
    {
        //scroll list
        foreach (ItemRowList item in m_RowListObjS)
        {
            foreach (ItemUnit obj in item.selectObjS)
            {
                if (obj != null && obj.m_ItemXml != null)
                {
                    obj.m_BeSelectFramePic.SetActive(obj.m_ItemXml.id == m_NewNowSelect);
                }
            }
        }
    }

    /// <summary>
    /// Popup for the last tapped item; the previous one is destroyed before a new one is made.
    /// </summary>
    AwardInformation m_AwardInformation;

    void ItemUnitClick(ItemUnit unit)
    {
        if (unit == null)
            return;
        if (m_AwardInformation != null)
        {
            Destroy(m_AwardInformation.gameObject);
        }
        // The new popup is a child of this object, placed at z -500.
        m_AwardInformation = AwardInformation.Create(transform);
        m_AwardInformation.transform.localPosition = new Vector3(0, 0, -500);
        AwardInformation.GetRewardType type = AwardInformation.GetRewardType.Item;
        m_AwardInformation.SetData(type, unit.m_ItemXml.id, unit.m_ItemXml.cRank, 0);
        m_NewNowSelect = unit.m_ItemXml.id;
        UpdateSelect();
    }
}
