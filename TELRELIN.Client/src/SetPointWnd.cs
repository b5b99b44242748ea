/*
 * Lists the rewards of the point-collection activities that are active now, as a single window.
 * Create returns the existing instance or loads a new one at z 1000, registers the back handler,
 * and after a short delay moves the window to z -1000 and closes the main screen. SetData gathers
 * the reward rows of every active type-34 activity by group and drops duplicates. It then sorts
 * them and fills one pooled AwardObj per row. The back button, the challenge button and the
 * expired-activity check all end in OnBackBtn, which restores the map or the main screen and
 * destroys the window.
 */
using UnityEngine;
using System.Collections;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using System.Collections.Generic;
using System.Linq;
using System;

public class SetPointWnd : BaseWnd
{
    /// <summary>
    /// Create returns this instead of building a second window; after the window is destroyed,
    /// Unity's overloaded equality makes it compare equal to null.
    /// </summary>
    public static SetPointWnd g_Instance;

    [HideInInspector]
    public List<_SETPOINT_> m_SetPointXmls = new List<_SETPOINT_>();

    [HideInInspector]
    public List<DB_SETPOINT_DATA> m_SetPointActivitys = new List<DB_SETPOINT_DATA>();

    /// <summary>
    /// Ids of the active activities, filled by SetData and passed to every tile so it can match
    /// award records. The list is only appended to, so a second SetData call keeps the earlier ids.
    /// </summary>
    List<uint> m_ActivityIDs = new List<uint>();
    /// <summary>
    /// Tiles are reused across calls, and tiles beyond the current row count stay hidden.
    /// </summary>
    List<AwardObj> m_AwardObjList = new List<AwardObj>();

    public UILabel m_ActivityName;
    public UISprite m_ActivityGetPointIcon;
    public UILabel m_ActivityGetPointTitle;
    public UILabel m_ActivityGetPoint;
    public UILabel m_ActivityCommon;
    public UILabel m_EndTimeLable;

    public GameObject m_ChallengeBtn;
    public UISlider m_Slider;
    public UIGrid m_AwardGrid;

    AwardInformation m_AwardInformation;

    public static SetPointWnd Create()
    {
        if (g_Instance != null)
        {
            return g_Instance;
        }

        g_Instance = GData.dataLoadManager.LoadUI<SetPointWnd>("THSGUIEx/SetPointWnd/SetPointWnd");
        g_Instance.transform.parent = GData.m_MainPanel.transform;
        g_Instance.transform.localPosition = new Vector3(g_Instance.transform.localPosition.x, g_Instance.transform.localPosition.y, 1000);
        g_Instance.m_MainScreenControll = MainScreenControll.g_Instance;
        // The back handler pushed here must be popped by any path that closes the window other
        // than the back button itself, as OnClickGoChallenge and CheckSetPointActivity do.
        g_Instance.m_MainScreenControll.m_BackEvent.Push(g_Instance.OnBackBtn);

        g_Instance.StartCoroutine(g_Instance.SetPosition());

        return g_Instance;
    }

    IEnumerator SetPosition()
    {
        // The main screen stays open for 0.05 s before the window comes forward to z -1000 and the
        // main screen is closed.
        yield return new WaitForSeconds(0.05f);
        g_Instance.transform.localPosition = new Vector3(g_Instance.transform.localPosition.x, g_Instance.transform.localPosition.y, -1000);
        g_Instance.m_MainScreenControll.CloseMainScreen();

    }

    //-- BtonEvent --//
    public void OnBackBtn(GameObject obj)
    {
        if (MainMapWnd.g_Instance != null)
        {
            MainMapWnd.g_Instance.SetActive(true);
            MainMapWnd.g_Instance.CheckSetPointActivity();
            MainMapWnd.g_Instance.SetCountDownAPTime();
        }
        else
        {
            m_MainScreenControll.OpenMainScreen();
        }

        Destroy(gameObject);

    }

    //-- Unity Method --//
    protected override void Start()
    {
        UIEventListener.Get(m_ChallengeBtn).onClick = OnClickGoChallenge;
    }

    public void SetData(M2C_GetSetPointActivity getSetPointActivity)
    {
        // When nothing is active, CheckSetPointActivity has already popped the back handler and
        // destroyed the window, so a null result ends here.
        var tempActivity = CheckSetPointActivity();
        if (tempActivity == null) return;

        List<_SETPOINT_> xmlList = new List<_SETPOINT_>();

        foreach (var data in tempActivity)
        {
            // Each activity's target is matched against the reward group id, and the loop below
            // merges rows by id, so two activities sharing a group list each reward once.
            var tempXmlList = _SETPOINT_.GetDataList().ToList().FindAll(x => x.uGroupID == data.target);

            //取得不重複的集點活動
            foreach (var xml in tempXmlList)
            {
                if (!xmlList.Any(x => x.id == xml.id))
                {
                    xmlList.Add(xml);
                }
            }

            m_ActivityIDs.Add(data.id);
        }

        //排序
        //先排模式 再排集點數
        m_SetPointXmls = (from x in xmlList orderby x.eRewardMode descending, x.nPoint descending select x).ToList();

        //領取完畢
        m_SetPointActivitys = getSetPointActivity.SetPointActivity.ToList();

        // This must run after both lists above are assigned, since each tile reads its row and
        // record from them.
        CreateAwardObjList();

        // The first row with a name supplies the header. When no row has a name, the header labels
        // keep their earlier text.
        var temp = m_SetPointXmls.FirstOrDefault(x => !string.IsNullOrEmpty(x.pName));
        if (temp != null)
        {
            // With a sprite, the icon serves as the title and the point count gets a colon prefix.
            // Without one, the icon is hidden and string 9002 is the title.
            if (!string.IsNullOrEmpty(temp.pSprite))
            {
                m_ActivityGetPointIcon.atlas = GData.dataLoadManager.LoadAtlas(temp.pAtlas);
                m_ActivityGetPointIcon.spriteName = temp.pSprite;
                m_ActivityGetPointIcon.MakePixelPerfect();

                m_ActivityGetPointIcon.SetActive(true);

                m_ActivityGetPointTitle.text = _STRINGDATA_.GetString(9011);
                m_ActivityGetPoint.text = ":" + GData.PlayerParams.m_ActivityPoint.ToString();
            }
            else
            {
                m_ActivityGetPointIcon.SetActive(false);

                m_ActivityGetPointTitle.text = _STRINGDATA_.GetString(9002);
                m_ActivityGetPoint.text = GData.PlayerParams.m_ActivityPoint.ToString();
            }

            // The end date comes from the first active activity only.
            m_EndTimeLable.text = string.Format(_STRINGDATA_.GetString(9003), tempActivity[0].date_end.ToString("yyyy/MM/dd HH:mm:ss"));

            m_ActivityName.text = temp.pName;
            m_ActivityCommon.text = temp.pComment;
            m_Slider.value = 0;
        }
    }

    private void CreateAwardObjList()
    {
        //先把原有的都隱藏
        m_AwardObjList.ForEach(x => x.SetActive(false));

        for (var index = 0; index < m_SetPointXmls.Count; index++)
        {
            //如果有list裡的元素就找出來，如果沒有元素就Create
            if (m_AwardObjList.ElementAtOrDefault(index) == null)
            {
                var awardObj = AwardObj.Create(m_AwardGrid.transform);
                m_AwardObjList.Add(awardObj);
            }

            //如果領取的陣列裡有下標的id就塞入資料，如果沒有就不塞入資料
            DB_SETPOINT_DATA dbSetPointData = m_SetPointActivitys.FirstOrDefault(x => x.uSetPointXID == m_SetPointXmls[index].id);
            m_AwardObjList[index].SetData(m_SetPointXmls[index], dbSetPointData, m_ActivityIDs, OnClickAwardObj);

            //主獎勵就秀出來
            if (m_SetPointXmls[index].eRewardMode == _SETPOINT_.RewardMode.Main)
            {
                m_AwardObjList[index].SetActive(true);
            }
        }

        //持續獎勵如果主獎勵都領完才秀出來
        var isMainAllFinished = m_AwardObjList.FindAll(x => x.m_SetPointXml.eRewardMode == _SETPOINT_.RewardMode.Main).All(x => x.m_IsFinished);
        m_AwardObjList.FindAll(x => x.m_SetPointXml.eRewardMode == _SETPOINT_.RewardMode.Accumulate).ForEach(x => x.SetActive(isMainAllFinished));

        // The NGUI grid lays out the active tiles again on its next update.
        m_AwardGrid.repositionNow = true;
    }

    //AwardObj的事件
    void OnClickAwardObj(AwardObj obj)
    {
        if (obj == null || obj.m_SetPointXml == null) return;

        // Only one information popup is kept; any earlier one is destroyed before the new one is
        // made.
        if (m_AwardInformation != null)
        {
            Destroy(m_AwardInformation.gameObject);
        }

        m_AwardInformation = AwardInformation.Create(transform);
        m_AwardInformation.transform.localPosition = new Vector3(0, 0, -1820);

        // Award types other than hero, equip and item are passed as None.
        AwardInformation.GetRewardType GetType = AwardInformation.GetRewardType.None;

        if (obj.m_SetPointXml.AwardType == _SETPOINT_.Type.Hero)
        {
            GetType = AwardInformation.GetRewardType.Hero;
        }
        if (obj.m_SetPointXml.AwardType == _SETPOINT_.Type.Equip)
        {
            GetType = AwardInformation.GetRewardType.Equip;
        }
        if (obj.m_SetPointXml.AwardType == _SETPOINT_.Type.Item)
        {
            GetType = AwardInformation.GetRewardType.Item;
        }

        m_AwardInformation.SetData(GetType, obj.m_SetPointXml.uAwardID, obj.m_SetPointXml.nAwardNum, 0);
    }

    void OnClickGoChallenge(GameObject obj)
    {
        // A null result means the check already popped the handler and closed the window.
        if (CheckSetPointActivity() == null) return;

        // OnBackBtn is called directly here, not through the back stack, so its handler must be
        // popped first.
        m_MainScreenControll.m_BackEvent.Pop();

        OnBackBtn(null);

        if (MainMapWnd.g_Instance != null)
        {
            // When the map exists, the move to the last activity area and the opening of its
            // activity button are handed to HeroRefreshController.Set. Otherwise the main stage
            // window is opened.
            Action action = () =>
            {
                MainMapWnd.ToLastActivityArea();

                MainMapWnd.g_Instance.OnActivityButtonClick();
            };

            HeroRefreshController.Set(action, true);
        }
        else
        {
            MainScreenControll.g_Instance.OpenMainStageWindow(false, true);
        }
    }

    public List<DB_ACTIVITY_DATA> CheckSetPointActivity()
    {
        // An activity counts when it is of type 34 and IsActive at the current server time.
        List<DB_ACTIVITY_DATA> activitys =
            GData.PlayerParams.m_Activities.FindAll(data => data.IsActive(GData.ServerTime) && data.type == 34);

        // With none active, the window shows the expiry alert, pops its handler and closes itself.
        // Callers must stop using it when the result is null.
        if (activitys.Count <= 0)
        {
            //活動時間已截止於XXX
            PopupWnd.Create(3006, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message).SetMessageData(9010);
            m_MainScreenControll.m_BackEvent.Pop();
            OnBackBtn(null);
            return null;
        }
        return activitys;
    }
}
