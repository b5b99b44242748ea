/*
 * Shows a scrolling grid of equipment that a draw can yield, each with its draw rate and rank, and
 * opens a detail window when one is clicked. Awake builds a fixed pool of row objects inside a
 * wrap content and sets the callback that fills a recycled row from the sorted probability list.
 * SetEquipProbabilityData builds that list once from the server reply, sorted by rank and id, and
 * sizes the wrap range. The scroll slider and the wrap content push values to each other. A click
 * records the selected id, hands a detail window to the main screen controller and hides the
 * probability window, which the detail window reopens through its back action.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;

public class EquipProbability : MonoBehaviour
{
    public UIWrapContent                 m_WrapContent;
    /// <summary>
    /// Number of pooled row objects; row offsets and the row count step by this value plus one, so
    /// each row covers six entries.
    /// </summary>
    protected const int                  ROW_OBJ_CNT  = 5;
    public UIScrollView                  m_Scroll;
    public UISlider                      m_Slider;

    /// <summary>
    /// Equipment id of the last clicked unit; 0 until a click, and UpdateSelect highlights units
    /// matching it.
    /// </summary>
    private uint                         m_NewNowSelect = 0;

    protected List<EquipRowList>             m_RowListObjS   = new List<EquipRowList>();
    /// <summary>
    /// Built once and kept; later calls to SetEquipProbabilityData reuse it and ignore new data.
    /// </summary>
    private List<ProbInfo>                   m_EquipProbInfoList = new List<ProbInfo>();

    /// <summary>
    /// One entry of the display list: equipment id, raw probability (shown divided by 100) and the
    /// rank taken from the server rank array.
    /// </summary>
    private class ProbInfo
    {
        public uint  uID;
        public float fProbability;
        public byte  bRank;
    }

    /// <summary>
    /// Rows needed at six entries per row, rounded up: 12 entries give 2 rows, 13 give 2 with
    /// remainder 1 and so 3 rows.
    /// </summary>
    protected int rowCount
    {
        get
        {
            int rowCount = 0;
            int remainder;
            rowCount = Math.DivRem(m_EquipProbInfoList.Count, ROW_OBJ_CNT + 1, out remainder);
            if (remainder > 0)
            {
                rowCount++;
            }

            if (rowCount < 0)
            {
                rowCount = 1;
            }
            return rowCount;
        }
    }

    /// <summary>
    /// Creates the pooled rows once. Rows are reused as the view scrolls, so all content is written
    /// in onInitializeItem, not here.
    /// </summary>
    protected void Awake()
    {
        for (int i = 0; i < ROW_OBJ_CNT; ++i)
        {
            EquipRowList rowList = EquipRowList.Create(m_WrapContent.transform, new Vector3(-300, 0, -2), true);
            rowList.name = "EquipRowList" + i;
            rowList.m_Drag.scrollView = m_Scroll;
            rowList.OnClickObj += EquipUnitClick;
            m_RowListObjS.Add(rowList);
        }
        m_WrapContent.cullContent = false;
        m_WrapContent.hideInactive = false;
        // Called when the wrap content places a row; the init call only activates the object, and
        // later calls fill it for its realIndex.
        m_WrapContent.onInitializeItem = (GameObject go, int wrapIndex, int realIndex, bool init) =>
        {
            if (init)
            {
                go.SetActive(true);
                return;
            }
            // realIndex counts down from maxIndex 0, so row 0 starts at entry 0, row -1 at entry 6
            // and row -2 at entry 12.
            int index = -(realIndex - m_WrapContent.maxIndex) * (ROW_OBJ_CNT + 1);
            // Rows past the end of the list or outside the wrap range are hidden; with 13 entries,
            // minIndex is -3 and row -3 starts at 18, so it is hidden.
            if (m_EquipProbInfoList.Count == 0 || index >= m_EquipProbInfoList.Count || realIndex > m_WrapContent.maxIndex || realIndex < m_WrapContent.minIndex)
            {
                go.SetActive(false);
            }
            else
            {
                go.SetActive(true);
                EquipRowList rowList = go.GetComponent<EquipRowList>();
                if (rowList == null)
                {
                    return;
                }
                for (int i = 0; i < rowList.selectObjS.Length; ++i)
                {
                    EquipUnit equip = rowList.selectObjS[i];

                    ProbInfo info = null;
                    if (i + index < m_EquipProbInfoList.Count)
                    {
                        info = m_EquipProbInfoList[i + index];
                    }

                    equip.ResetData();
                    // Slots beyond the list end and zero-probability entries are hidden, as are
                    // ids missing from the equipment table.
                    if (info == null || info.fProbability == 0)
                    {
                        equip.SetActive(false);
                    }
                    else
                    {
                        _EQUIPDATA_ data = _GAMEDATA_<uint, _EQUIPDATA_>.GetData(info.uID);
                        // The stored value is divided by 100 and rounded to two places: 250 shows
                        // as "2.50%". A value that rounds to 0, such as 0.4, shows no rate line.
                        double displayRate = Math.Round((info.fProbability / 100), 2);
                        string strRate = displayRate > 0 ? "\n" + displayRate.ToString("F2") + "%" : string.Empty;
                        if (data == null)
                        {
                            equip.SetActive(false);
                        }
                        else
                        {
                            equip.SetActive(true);
                            equip.SetData(data);
                            equip.m_Text.text = "[FFF3DF]" + data.pName + strRate + "[-]";
                            equip.m_Text.fontSize = 22;
                            equip.m_Text.applyGradient = false;
                            equip.m_Text.transform.localPosition = new Vector3(0, -110, 0);
                            equip.ShowRank(info.bRank);
                            equip.m_ClickFunc = EquipUnitClick;
                            equip.GetComponent<BoxCollider>().center = new Vector3(0, -26, -20);
                            equip.GetComponent<BoxCollider>().size = new Vector3(186, 215, 1);
                        }
                    }
                }
                // The grid is repositioned after slots are shown or hidden, and UpdateSelect
                // restores the highlight on units this row now holds.
                rowList.m_Grid.repositionNow = true;
                UpdateSelect();
            }
        };

        // Wrap scrolling updates the slider, and the slider's onChange below moves the wrap view;
        // together they keep both in step.
        m_WrapContent.onValueChange = () =>
        {
            m_Slider.value = m_WrapContent.value;
        };
        // Starting range before any data is loaded; SetEquipProbabilityData widens minIndex to the
        // real row count.
        m_WrapContent.maxIndex = 0;
        m_WrapContent.minIndex = -1;

        m_Slider.alpha = 0;
        m_Slider.value = 0;
        m_Slider.onChange.Add(new EventDelegate(() =>
        {
            m_WrapContent.SetViewValue(m_Slider.value);
        }));
    }

    /// <summary>
    /// On a repeat call with entries already built, it only shows the object and restarts the
    /// position reset coroutine, then returns.
    /// </summary>
    public void SetEquipProbabilityData(M2C_GetDrawEquipInfo recvparam)
    {
        if (m_EquipProbInfoList.Count > 0)
        {
            gameObject.SetActive(true);
            StartCoroutine(ResetPositionCon());
            return;
        }

        // An empty id array returns without touching the list or the view.
        if (recvparam.DrawEquipId.Length == 0)
        {
            return;
        }
        else
        {
            m_EquipProbInfoList.Clear();
            var probInfoList = new List<ProbInfo>();

            // DrawEquipId and DrawEquipRank are read as parallel arrays: an id's position in the
            // first picks its rank in the second.
            var lstRank = recvparam.DrawEquipRank.ToList();

            foreach (var drawEquipProb in recvparam.DrawEquipProbInfo)
            {
                _EQUIPDATA_ eqData = _GAMEDATA_<uint, _EQUIPDATA_>.GetData(drawEquipProb.uEquipID);

                if (eqData == null || drawEquipProb.fProbability == 0)
                {
                    continue;
                }

                var lstEquipId = recvparam.DrawEquipId.ToList();

                // Entries whose id is not in DrawEquipId are skipped.
                int index = lstEquipId.IndexOf((int)drawEquipProb.uEquipID);

                if (index == -1)
                {
                    continue;
                }

                var probInfo = new ProbInfo();
                probInfo.uID = eqData.id;
                probInfo.fProbability = drawEquipProb.fProbability;
                // ElementAtOrDefault gives rank 0 when the rank array is shorter than the id
                // array.
                probInfo.bRank = (byte)lstRank.ElementAtOrDefault(index);

                probInfoList.Add(probInfo);
            }

            // Highest rank first, then by ascending id; this order sets which row and slot each
            // entry lands in.
            m_EquipProbInfoList = probInfoList.OrderByDescending(x => x.bRank).ThenBy(x => x.uID).ToList();
        }

        // The wrap range runs from -rowCount to 0; Reset re-places the rows so onInitializeItem
        // refills them from the new list.
        m_WrapContent.minIndex = -rowCount;
        m_WrapContent.Reset();
        // The slider is shown and scrolling enabled only above ten entries; ten or fewer are shown
        // without scrolling.
        if (m_EquipProbInfoList.Count > 10)
        {
            m_Slider.alpha = 1;
            m_Scroll.enabled = true;
        }
        else
        {
            m_Slider.alpha = 0;
            m_Scroll.enabled = false;
        }
        m_Slider.value = 0;
        m_Scroll.ResetPosition();
    }

    /// <summary>
    /// Used when the window is reopened with data already built: it sets the slider to 0.1, waits
    /// briefly, then applies the same slider and scroll settings and returns to the top.
    /// </summary>
    private IEnumerator ResetPositionCon()
    {
        m_Slider.value = 0.1f;

        yield return new WaitForSeconds(0.001f);

        if (m_EquipProbInfoList.Count > 10)
        {
            m_Slider.alpha = 1;
            m_Scroll.enabled = true;
        }
        else
        {
            m_Slider.alpha = 0;
            m_Scroll.enabled = false;
        }

        m_Slider.value = 0;
        m_Scroll.ResetPosition();
        yield break;
    }

    /// <summary>
    /// Walks every pooled unit and turns on the select marker only where the equipment id equals
    /// m_NewNowSelect.
    /// </summary>
    protected void UpdateSelect()
    {
        foreach (EquipRowList rowList in m_RowListObjS)
        {
            foreach (EquipUnit data in rowList.selectObjS)
            {
                if (data != null && data.m_DBEquipData != null)
                {
                    data.m_SelectObj.SetActive(data.m_DBEquipData.uEquipID == m_NewNowSelect);
                }
            }
        }
    }

    /// <summary>
    /// Opens the detail window for the clicked equipment and records it as the selected id.
    /// </summary>
    private void EquipUnitClick(EquipUnit data)
    {
        if (data == null || data.m_DBEquipData == null)
        {
            return;
        }

        ProbInfo findInfo = m_EquipProbInfoList.Find(x => x.uID == data.m_DBEquipData.uEquipID);
        _EQUIPDATA_ eqData = _GAMEDATA_<uint, _EQUIPDATA_>.GetData(data.m_DBEquipData.uEquipID);
        // The rank comes from the list entry; if the id is not in the list, it comes from the
        // equipment table's initial rank.
        byte rank = findInfo == null ? eqData.cInitRank : findInfo.bRank;
        DB_EQUIP_DATA equip = new DB_EQUIP_DATA();
        equip.uEquipID = data.m_DBEquipData.uEquipID;
        equip.cRank = rank;
        // Level is set to the maximum for the rank set just above, so the detail window shows
        // top-level stats.
        equip.cLevel = equip.GetMaxEquipLevel();
        //將裝備資訊打開來
        EquipDetailWnd equipDetailWnd = EquipDetailWnd.Create(true);
        equipDetailWnd.transform.parent = MainScreenControll.g_Instance.transform;
        equipDetailWnd.SetData(equip);
        // When the detail window goes back, OpenProbability shows this window again.
        equipDetailWnd.m_BackAction = OpenProbability;

        MainScreenControll.g_Instance.m_NextWnd = equipDetailWnd;
        MainScreenControll.g_Instance.m_NextAction = MainScreenControll.Action.LOAD_NEXT_WND;
        equipDetailWnd.SetActive(false);
        // With a current window, its Leave drives the move to m_NextWnd; with none, NextStep is
        // called directly.
        if (MainScreenControll.g_Instance.m_NowWnd != null)
        {
            MainScreenControll.g_Instance.m_NowWnd.Leave();
        }
        else
        {
            MainScreenControll.g_Instance.NextStep();
        }

        // The probability window is hidden while the detail window is open.
        Probability.g_Instance.SetDisAbleObj(true);
        Probability.g_Instance.SetActive(false);

        m_NewNowSelect = data.m_DBEquipData.uEquipID;
        UpdateSelect();
    }

    /// <summary>
    /// Deactivating before activating makes the window go through a full hide and show even when it
    /// is already active.
    /// </summary>
    private void OpenProbability()
    {
        Probability.g_Instance.SetActive(false);
        Probability.g_Instance.SetActive(true);
    }
}
