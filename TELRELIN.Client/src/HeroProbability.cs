/*
 * Shows the heroes a draw can yield, each with its chance, in a recycled scrolling grid of rows of
 * five, and opens a detail window for the hero tapped. Awake builds five reusable rows and hooks
 * the wrap content's item callback, which maps each row's position to a slice of
 * m_HeroProbInfoList. SetHeroProbabilityData fills and sorts that list once from a server message
 * and sizes the wrap range from rowCount. The slider and the wrap content mirror each other's
 * value through their change callbacks. UpdateSelect and HeroUnitClick share m_NewNowSelect to
 * draw the highlight on the chosen hero.
 */
using TELRELIN;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class HeroProbability : MonoBehaviour
{
    public UIWrapContent m_WrapContent;

    /// <summary>
    /// One entry shown in the grid: hero id, the chance as received from the server, and the rank
    /// used for sorting, the rank sprite and the detail window.
    /// </summary>
    private class ProbInfo
    {
        public uint uID;
        public float fProbability;
        public byte bRank;
    }

    /// <summary>
    /// Number of rows needed, rounding up: 12 entries give 2 with remainder 2, so 3 rows; an empty
    /// list gives 0.
    /// </summary>
    protected int rowCount
    {
        get
        {
            int k = 0;
            int result = System.Math.DivRem(m_HeroProbInfoList.Count, ROW_OBJ_CNT, out k);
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

    /// <summary>
    /// Units per row; also the number of row objects Awake creates and the step in list offset
    /// between neighbouring rows.
    /// </summary>
    protected const int ROW_OBJ_CNT = 5;

    /// <summary>
    /// Row objects reused by the wrap content; UpdateSelect walks them to refresh the highlight.
    /// </summary>
    protected List<HeroRowList> m_RowListObjS = new List<HeroRowList>();
    public UIScrollView m_Scroll;
    public UISlider m_Slider;

    /// <summary>
    /// Filtered, sorted entries; once non-empty, later calls to SetHeroProbabilityData keep them
    /// and only reset the view.
    /// </summary>
    private List<ProbInfo> m_HeroProbInfoList = new List<ProbInfo>();

    void Awake()
    {
        // 建立滾動列表清單(5個為單位)
        for (int i = 0; i < ROW_OBJ_CNT; i++)
        {
            // Each row is parented to the wrap content so it can place and recycle it, and its
            // drag is bound to the scroll view so dragging a row scrolls the list.
            HeroRowList roww = HeroRowList.Create(m_WrapContent.transform, new Vector3(-300.0f, 0.0f, -2.0f), true);
            roww.name = "HeroRowList" + i;
            roww.m_Drag.scrollView = m_Scroll;

            roww.OnClickObj += HeroUnitClick;
            m_RowListObjS.Add(roww);
        }

        //------------------------
        // 初始化
        //------------------------
        // 是否要使用UIWrapContent腳本裡自定義的清除機制
        m_WrapContent.cullContent = false;

        // 當UIWrapContent腳本裡自定義的清除機制失效時，是否要讓item隱藏，否則item還是會顯示存在
        m_WrapContent.hideInactive = false;
        // Called for each row as it is placed or recycled: realIndex runs from 0 at the top down
        // to minIndex, and the row shows entries index to index+4.
        m_WrapContent.onInitializeItem = (go, wrapIndex, realIndex, init) =>
        {
            // The init pass only activates the row; data is bound on the later calls.
            if (init)
            {
                go.SetActive(true);
                return;
            }
            // With maxIndex 0 the offset is -realIndex*5: realIndex 0 gives entry 0, -1 gives 5,
            // -2 gives 10.
            int index = -(realIndex - m_WrapContent.maxIndex) * ROW_OBJ_CNT;
            // Rows past the data are hidden: with 12 entries minIndex is -3, and realIndex -3
            // gives offset 15, past the end.
            if (m_HeroProbInfoList.Count == 0 || index >= m_HeroProbInfoList.Count || realIndex > m_WrapContent.maxIndex || realIndex < m_WrapContent.minIndex)
            {
                go.SetActive(false);
                return;
            }
            else
            {
                go.SetActive(true);
            }

            var list = go.GetComponent<HeroRowList>();
            if (list == null)
            {
                return;
            }

            for (var i = 0; i < list.selectObjS.Length; i++)
            {
                var obj = list.selectObjS[i];

                ProbInfo info = null;
                // The last row may be partly filled; slots past the end get null and are hidden
                // below.
                if (i + index < m_HeroProbInfoList.Count)
                    info = m_HeroProbInfoList[i + index];

                // Reset first, because a recycled unit may still hold the hero from the row's
                // earlier position.
                obj.ResetData();
				if(info == null || info.fProbability == 0)
				{
					obj.SetActive(false);
					continue;
				}

                _HERODATA_ heroData = _GAMEDATA_<uint, _HERODATA_>.GetData(info.uID);
                // The chance is divided by 100 and rounded to two places: 250 gives 2.50, shown on
                // a second line as "2.50%"; a value that rounds to 0 shows no percentage.
                double num = System.Math.Round((double)(info.fProbability / 100), 2);
                string frate = num > 0 ? "\n" + num.ToString("F2") + "%" : string.Empty;
                // 抓取所需遊戲資料庫資料
                if (heroData == null)
                {
                    obj.SetActive(false);
                    continue;
                }

                obj.SetActive(true);

                // Highlight off here; UpdateSelect at the end of the callback turns it on for the
                // selected hero.
                obj.m_Select.SetActive(false);
                obj.SetData(heroData, true);
                obj.m_HeroInfo.SetActive(true);
                obj.m_pName.text = heroData.pName + frate;
                obj.m_pName.fontSize = 22;
                obj.m_pName.transform.localPosition = new Vector3(0, -10, 0);
                obj.m_RankpPic.spriteName = GData.PlayerParams.GetHeroRankSprite(info.bRank);
                obj.ShowRank(info.bRank);

                // Every unit gets the same fixed tap area.
                var Col = obj.GetComponent<BoxCollider>();
                Col.center = new Vector3(0f, -26f, -20f);
                Col.size = new Vector3(186f, 215f, 1.0f);
                obj.m_ClickFunc = HeroUnitClick;
            }

            // 強迫定位ngui更新物件位置，不然重定位會延後一幀，導致顯示很難看
            list.m_Grid.repositionNow = true;
            // Recycled rows now hold other heroes, so the highlight is reapplied.
            UpdateSelect();
        };

        // Wrap content and slider update each other: scrolling moves the slider, and moving the
        // slider sets the view position.
        m_WrapContent.onValueChange = () =>
        {
            m_Slider.value = m_WrapContent.value;
        };

        // Range before data arrives is rows 0 and -1; SetHeroProbabilityData widens minIndex to
        // -rowCount.
        m_WrapContent.maxIndex = 0;
        m_WrapContent.minIndex = -1;

        // 初始化slider定義
        m_Slider.alpha = 0.0f;
        // Slider stays hidden and at the top until data with more than two rows arrives.
        m_Slider.value = 0.0f;
        m_Slider.onChange.Add(new EventDelegate(() =>
        {
            m_WrapContent.SetViewValue(m_Slider.value);
        }));
    }

    /// <summary>
    /// Fills the list once from the server's draw info; on later calls the message is ignored, and
    /// the window is activated first so the coroutine that resets the view can start.
    /// </summary>
    public void SetHeroProbabilityData(M2C_GetDrawInfo recvparam)
    {
        if (m_HeroProbInfoList.Count > 0)
        {
            gameObject.SetActive(true);
            StartCoroutine(ResetPositionCon());
            return;
        }
        
        // An empty id list leaves the list empty, so the next call tries again.
        if (recvparam.DrawHeroId.Length == 0)
            return;

        m_HeroProbInfoList.Clear();
        List<ProbInfo> tempList = new List<ProbInfo>();
        List<int> existHeroRank = recvparam.DrawHeroRank.ToList();
        // An entry is kept only if the hero exists in game data, its chance is non-zero and its id
        // appears in DrawHeroId; its rank is read from DrawHeroRank at the same position, or 0
        // when that array is shorter.
        foreach (HeroProbInfo probInfo in recvparam.DrawHeroProbInfo)
        {
            _HERODATA_ data = _GAMEDATA_<uint, _HERODATA_>.GetData(probInfo.uHeroID);
			if(data == null || probInfo.fProbability == 0)
				continue;

            int indexOfId = recvparam.DrawHeroId.ToList().IndexOf((int)probInfo.uHeroID);
            if (indexOfId == -1)
                continue;

            ProbInfo info = new ProbInfo();
            info.uID = data.id;
            info.fProbability = probInfo.fProbability;
            info.bRank = (byte)existHeroRank.ElementAtOrDefault(indexOfId);
            tempList.Add(info);
        }

        // 改為星數排序，星數相同時以武將ID排序
        m_HeroProbInfoList = tempList.OrderByDescending(x => x.bRank).ThenBy(x => x.uID).ToList();

        // 重新設定滾動列表大小
        m_WrapContent.minIndex = -rowCount;
        // Reset comes after the new list and minIndex are in place, so whatever it redraws uses
        // the new data.
        m_WrapContent.Reset();

        // Slider數值為零時，進入Wnd不會有任何動作發生，顯示武將只到第二排
        if (m_HeroProbInfoList.Count > (ROW_OBJ_CNT * 2))
        {
            // More than 10 entries (two full rows) turns on the slider and scrolling; 10 or fewer
            // keep both off.
            m_Slider.alpha = 1.0f;
            m_Scroll.enabled = true;
        }
        else
        {
            m_Slider.alpha = 0.0f;
            m_Scroll.enabled = false;
        }

        m_Slider.value = 0.0f;
        m_Scroll.ResetPosition();
    }
    /// <summary>
    /// Reset run on reopening: the slider is nudged to 0.1 and, after a short wait, set back to 0,
    /// so the final assignment is a change and the slider's onChange moves the view back to the
    /// top.
    /// </summary>
    IEnumerator ResetPositionCon()
    {
        m_Slider.value = 0.1f;
        yield return new WaitForSeconds(0.001f);

        if (m_HeroProbInfoList.Count > (ROW_OBJ_CNT * 2))
        {
            m_Slider.alpha = 1.0f;
            m_Scroll.enabled = true;
        }
        else
        {
            m_Slider.alpha = 0.0f;
            m_Scroll.enabled = false;
        }

        m_Slider.value = 0.0f;
        m_Scroll.ResetPosition();
        yield break;
    }
    /// <summary>
    /// Hero id of the last tapped unit; 0 until one is tapped.
    /// </summary>
    uint m_NewNowSelect;

    /// <summary>
    /// Units without hero data are skipped and keep their highlight state.
    /// </summary>
    protected void UpdateSelect()
    {
        //scroll list
        foreach (HeroRowList item in m_RowListObjS)
        {
            foreach (HeroUnit obj in item.selectObjS)
            {
                if (obj != null && obj.m_DBHeroData != null)
                {
                    obj.m_Select.SetActive(obj.m_DBHeroData.heroID == m_NewNowSelect);
                }
            }
        }
    }
    
    /// <summary>
    /// Opens a detail window for a preview hero built from the list entry rather than from owned
    /// hero data.
    /// </summary>
    void HeroUnitClick(HeroUnit data)
    {
        if (data == null || data.m_DBHeroData == null)
            return;
        ProbInfo info = m_HeroProbInfoList.Find(x => x.uID == data.m_DBHeroData.heroID);
        _HERODATA_ heroData = _GAMEDATA_<uint, _HERODATA_>.GetData(data.m_DBHeroData.heroID);
        // Rank comes from the list entry; a hero not in the list falls back to its initial rank
        // from game data.
        byte bRank = (info == null) ? heroData.cInitRank : info.bRank;
        
        DB_HERO_DATA sendServerData = new DB_HERO_DATA();
        sendServerData.heroID = data.m_DBHeroData.heroID;
        sendServerData.rank = bRank;
        sendServerData.level = (byte)sendServerData.GetLevelLimit(0);
        // Skill level comes from the game value table, but ranks 5, 4 and 3 use fixed levels 25,
        // 20 and 15 instead; other ranks keep the table value.
        byte levelLimit = (byte)_GAMEVAL_.GetHeroSkillLevelUpgradeLimit(bRank);
        if (sendServerData.rank == 5)
        {
            levelLimit = 25;
        }
        else if (sendServerData.rank == 4)
        {
            levelLimit = 20;
        }
        else if (sendServerData.rank == 3)
        {
            levelLimit = 15;
        }
        sendServerData.bSkill_1_Level = levelLimit;
        sendServerData.bSkill_2_Level = levelLimit;

        HeroDetailWnd detailWnd = HeroDetailWnd.CreateHeroDetailWnd(false, true);
        detailWnd.m_WndObj = gameObject;
        detailWnd.transform.SetParent(MainScreenControll.g_Instance.transform);
        detailWnd.setHeroData(sendServerData, true, null, null);
        // Rank-up and exceed buttons are hidden for this preview.
        detailWnd.m_RankUpBtn.SetActive(false);
        detailWnd.m_ExceedBtn.SetActive(false);

        detailWnd.m_MainHeroInfo.transform.localPosition = new Vector3(-391, -26f, -10);
        detailWnd.SetDrawLabel(GetDrawLable(sendServerData.rank));
        // The probability window is hidden while the detail window is open.
        Probability.g_Instance.SetDisAbleObj(true);
        Probability.g_Instance.SetActive(false);

        m_NewNowSelect = data.m_DBHeroData.heroID;
        UpdateSelect();
    }

    /// <summary>
    /// Maps rank 5, 4 and 3 to string-table entries 3040, 3041 and 3042; any other rank shows no
    /// label.
    /// </summary>
    string GetDrawLable(byte rank)
    {
        if (rank == 5)
        {
            return _STRINGDATA_.GetString(3040);
        }
        else if (rank == 4)
        {
            return _STRINGDATA_.GetString(3041);
        }
        else if (rank == 3)
        {
            return _STRINGDATA_.GetString(3042);
        }
        return string.Empty;
    }
}
