/*
 * Window and row type for the reward list of player activity 39. The window reads the activity's
 * target as an award id, needs its Item and ItemNum arrays to match in length, and adds an
 * introduction row with the award name, condition and activity dates. It then adds one
 * ReleaseChapterAwardUnit for each listed item that has data. A row only shows the item; clicking
 * its background opens AwardInformation under ReleaseChapterAwardWnd.g_Instance, which must exist
 * at that moment.
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;
using TELRELIN;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;

public class ReleaseChapterAwardUnit : MonoBehaviour
{
    public UISprite m_Background;
    public GameObject m_TitleObj;
    public UILabel m_TitleName;
    public Transform m_AwardTrans;
    public UIWidget m_CommentObj;
    public UILabel m_Comment;
    public UILabel m_During;

    /// <summary>
    /// Item id and raw count, before currency scaling, kept for the detail popup.
    /// </summary>
    KeyValuePair<uint, int> m_GetItem;
    public static ReleaseChapterAwardUnit Create(Transform tParent)
    {
        ReleaseChapterAwardUnit kNewObject = GData.dataLoadManager.LoadUI<ReleaseChapterAwardUnit>("THSGUIEx/ReleaseActivity/ReleaseChapterAwardUnit");

        GameMainObject.InitTransform(tParent, kNewObject.transform);
        return kNewObject;
    }

    public void SetIntroductionUnit(_AWARDDATA_ awardXML, DB_ACTIVITY_DATA releaseActivityChapter)
    {
        m_TitleName.text = awardXML.Name;
        m_TitleObj.transform.localPosition = new Vector3(0, 40, -5);

        m_CommentObj.pivot = UIWidget.Pivot.Top;
        m_CommentObj.transform.localPosition = new Vector3(0, -48, -5);
        m_Comment.text = awardXML.Condition;

        // The background grows with the comment, with a minimum of 230: a comment 200 high gives
        // 265, and one 100 high gives 165, raised to 230.
        int nHeight = m_Comment.height + 65;
        m_Background.height = nHeight > 230 ? nHeight : 230;
        m_During.text = string.Format(_STRINGDATA_.GetString(13005), releaseActivityChapter.date_start, releaseActivityChapter.date_end);
    }

    public void SetAwardUnit(_ITEMDATA_ itemXML, int nItemNum)
    {
        m_GetItem = new KeyValuePair<uint, int>(itemXML.id, nItemNum);

        ItemUnit kItemUnit = ItemUnit.Create(m_AwardTrans);
        kItemUnit.GetComponent<BoxCollider>().enabled = false;
        kItemUnit.SetData(itemXML);

        // Currency items display their count times uParam1[0], as in the purchase rows; m_GetItem
        // keeps the unscaled count.
        if (itemXML.IsCurrencyType())
        {
            nItemNum *= (int)itemXML.uParam1[0];
        }

        kItemUnit.SetNumber(nItemNum);
        if (kItemUnit.m_EffectObj != null)
        {
            Destroy(kItemUnit.m_EffectObj);
        }

        m_TitleName.text = itemXML.pName;
        m_Comment.text = itemXML.pComment;

        // Only the background reacts to clicks, since the icon's collider is off above.
        UIEventListener.Get(m_Background.gameObject).onClick = OnClickAwardObj;
    }

    void OnClickAwardObj(GameObject obj)
    {
        if (obj == null)
        {
            return;
        }

        AwardInformation awardInfo = AwardInformation.Create(ReleaseChapterAwardWnd.g_Instance.transform);
        awardInfo.transform.localPosition = new Vector3(0, 0, -100);
        // The count is passed, but the Item case of SetData ignores it.
        awardInfo.SetData(AwardInformation.GetRewardType.Item, m_GetItem.Key, m_GetItem.Value);
    }
}

public class ReleaseChapterAwardWnd : BaseWnd
{
    public static ReleaseChapterAwardWnd g_Instance;
    public UITable m_Table;
    public UISlider m_Slider;
    public GameObject m_ExitBtn;
    public UISprite m_Mark;

    /// <summary>
    /// Returns the existing window or loads a new one under the main panel at z -1820.
    /// </summary>
    public static ReleaseChapterAwardWnd Create()
    {
        if (g_Instance != null)
        {
            return g_Instance;
        }

        g_Instance = GData.dataLoadManager.LoadUI<ReleaseChapterAwardWnd>("THSGUIEx/ReleaseActivity/ReleaseChapterAwardWnd");
        g_Instance.transform.parent = GData.m_MainPanel.transform;
        g_Instance.transform.localPosition = new Vector3(g_Instance.transform.localPosition.x, g_Instance.transform.localPosition.y, -1820);
        g_Instance.m_MainScreenControll = MainScreenControll.g_Instance;
        return g_Instance;
    }
    protected override void Start()
    {
        UIEventListener.Get(m_ExitBtn).onClick = OnClickExit;
        UIEventListener.Get(m_Mark.gameObject).onClick = OnClickExit;

        DB_ACTIVITY_DATA releaseActivityChapter = GData.PlayerParams.GetActivity(39);
        if(releaseActivityChapter == null)
        {
            return;
        }

        // The activity's target field is used as the award id.
        _AWARDDATA_ awardXML = _GAMEDATA_<uint, _AWARDDATA_>.GetData(releaseActivityChapter.target);
        // Counts are matched to items by index, so arrays of different lengths make the window
        // show no rows at all.
        if(awardXML == null || awardXML.Item.Length != awardXML.ItemNum.Length)
        {
            return;
        }

        ReleaseChapterAwardUnit introduction = ReleaseChapterAwardUnit.Create(m_Table.transform);
        introduction.SetIntroductionUnit(awardXML, releaseActivityChapter);

        uint[] itemID = awardXML.Item;
        uint[] itemNum = awardXML.ItemNum;

        for (int i = 0; i < itemID.Length; ++i)
        {
            _ITEMDATA_ itemXML = _GAMEDATA_<uint, _ITEMDATA_>.GetData(itemID[i]);

            // A missing item skips its row; the other rows are still built.
            if (itemXML == null)
            {
                continue;
            }

            ReleaseChapterAwardUnit award = ReleaseChapterAwardUnit.Create(m_Table.transform);
            // The uint count is cast to int; in C#'s default unchecked context, values above
            // int.MaxValue would turn negative.
            award.SetAwardUnit(itemXML, (int)itemNum[i]);
        }

        // Rows were added this frame, so the table is told to lay them out again.
        m_Table.repositionNow = true;
        m_Slider.value = 0;
    }

    void OnDestroy()
    {
        g_Instance = null;
    }

    void OnClickExit(GameObject obj)
    {
        Destroy(this.gameObject);
    }
}
