/*
 * One row in the activity purchase list, used either as an introduction row or as an offer row.
 * SetIntroductionUnit fills the title, the comment, the player's point balance and the activity
 * dates, and hides the purchase widgets. SetPurchaseUnit stores the item, count, cost and offer
 * index, builds the item icon and wires the clicks. The purchase button opens CommodityInfoWnd,
 * whose confirm checks points and then asks for a cost confirmation that posts
 * C2M_PurchaseActivityItems. UpdateState shows the buy mask once the player's purchase record
 * matches, and a background click opens AwardInformation under ActivityPurchaseWnd.g_Instance.
 */
using System.Collections.Generic;
using UnityEngine;
using TELRELIN;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;

public class ActivityPurchaseUnit : MonoBehaviour
{
    public UISprite m_Background;
    public GameObject m_TitleObj;
    public UILabel m_TitleName;
    public Transform m_AwardTrans;
    public UIWidget m_CommentObj;
    public UILabel m_Comment;
    public UILabel m_During;
    public GameObject m_PurchaseUnitObj;
    public GameObject m_PurchaseBtn;
    public GameObject m_PointObj;
    public UILabel m_PointValue;
    public GameObject m_BuyMask;
    public UISlider m_CommentSlider;
    public UIDragScrollView m_BuyMaskOnDrag;

    CommodityInfoWnd m_CommodityInfoWnd;
    /// <summary>
    /// Item and its raw count as passed in, before any currency scaling; shared by the info window,
    /// the award popup and HaveBeenBought.
    /// </summary>
    KeyValuePair<_ITEMDATA_, int> m_GetItem;
    int m_Cost;
    /// <summary>
    /// Offer slot handed over by the window (0 or 1); it is the only thing the purchase packet
    /// carries to say which offer was bought.
    /// </summary>
    int m_ItemIndex;
    public static ActivityPurchaseUnit Create(Transform tParent)
    {
        ActivityPurchaseUnit kNewObject = GData.dataLoadManager.LoadUI<ActivityPurchaseUnit>("THSGUIEx/ReleaseActivity/ActivityPurchaseUnit");

        GameMainObject.InitTransform(tParent, kNewObject.transform);
        return kNewObject;
    }

    public void SetIntroductionUnit(uint titleStringID, uint commentstringID, DB_ACTIVITY_DATA releaseActivityChapter)
    {
        m_TitleName.text = _STRINGDATA_.GetString(titleStringID);
        m_TitleObj.transform.localPosition = new Vector3(0, 40, -5);

        m_CommentObj.pivot = UIWidget.Pivot.Top;
        m_CommentObj.transform.localPosition = new Vector3(0, -79, -5);
        m_Comment.text = _STRINGDATA_.GetString(commentstringID);

        m_PointValue.text = GData.PlayerParams.GetPoint().ToString();

        int nHeight = m_Comment.height + 65;
        // The introduction row uses a fixed height, and the collider is then resized so its
        // clickable area follows the widget's new size.
        m_Background.height = 250;
        m_Background.GetComponent<BoxCollider>().size = m_Background.localSize;

        m_During.text = string.Format(_STRINGDATA_.GetString(13005), releaseActivityChapter.date_start, releaseActivityChapter.date_end);
        // Hides the button and price part, so an introduction row never takes part in buying.
        m_PurchaseUnitObj.SetActive(false);
    }


    public void SetPurchaseUnit(_ITEMDATA_ itemXML, int nItemNum, int cost, int itemIndex)
    {
        m_GetItem = new KeyValuePair<_ITEMDATA_, int>(itemXML, nItemNum);
        m_Cost = cost;
        m_ItemIndex = itemIndex;

        ItemUnit kItemUnit = ItemUnit.Create(m_AwardTrans);
        // The icon's own collider is turned off so it does not catch clicks itself; the row's
        // background handler set below shows the details.
        kItemUnit.GetComponent<BoxCollider>().enabled = false;
        kItemUnit.SetData(itemXML);

        // Currency items show the count scaled by uParam1[0]; for example a count of 3 with
        // uParam1[0] of 100 displays 300, while m_GetItem keeps 3.
        if (itemXML.IsCurrencyType())
        {
            nItemNum *= (int)itemXML.uParam1[0];
        }

        kItemUnit.SetNumber(nItemNum);
        if (kItemUnit.m_EffectObj != null)
        {
            // The icon's effect object is removed from list rows.
            Destroy(kItemUnit.m_EffectObj);
        }

        m_TitleName.text = itemXML.pName;
        m_Comment.text = itemXML.pComment;
        m_PointObj.SetActive(false);

        UIEventListener.Get(m_PurchaseBtn).onClick = PurchaseBtnOnClick;
        UIEventListener.Get(m_Background.gameObject).onClick = OnClickAwardObj;
    }

    /// <summary>
    /// Scrolls the comment back to the top; when the slider's background is fully transparent, the
    /// comment's collider is turned off so the comment cannot be dragged.
    /// </summary>
    void Start()
    {
        m_CommentSlider.value = 0;
        if (m_CommentSlider.backgroundWidget.color.a == 0.0f)
        {
            m_Comment.GetComponent<Collider>().enabled = false;
        }
    }

    void PurchaseBtnOnClick(GameObject obj)
    {
        if (obj == null)
        {
            return;
        }

        // Replaces the confirm handler on the new window's button so confirming leads to
        // CommodityInfoOnConfirm here.
        m_CommodityInfoWnd = CommodityInfoWnd.Create();
        m_CommodityInfoWnd.SetData(m_GetItem);
        UIEventListener.Get(m_CommodityInfoWnd.m_ConfirmButton).onClick = CommodityInfoOnConfirm;
    }

    void CommodityInfoOnConfirm(GameObject go)
    {
        // Points are checked before asking; with too few, an alert is shown and the info window
        // stays open.
        if (GData.PlayerParams.GetPoint() < m_Cost)
        {
            PopupWnd.Create(3006, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message).SetMessageData(2801);
            return;
        }

        // Runs only if the player accepts the cost popup; the mask is not updated here but later,
        // when the window's OnRecvPurchaseActivityItems calls UpdateState.
        PopupWnd.Function kCommodityYesFunc = () =>
        {
            GData.PlayAudioClip("015b", null);

            C2M_PurchaseActivityItems kPacket = new C2M_PurchaseActivityItems();
            kPacket.ItemIndex = m_ItemIndex;
            MainScreenControll.g_Instance.PostPacket(kPacket);
            return true;
        };

        _ITEMDATA_ kItem = m_GetItem.Key;
        PopupWnd.Create(3904, PopupWnd.MainType.Confirm, PopupWnd.MinorType.Cost, kCommodityYesFunc).SetCostData(501, m_Cost, 3905, new object[] { kItem.pName });

        // The info window closes as soon as the cost popup is shown, whether or not the player
        // then accepts.
        m_CommodityInfoWnd.Close();
    }

    public void UpdateState(uint activityID)
    {
        m_BuyMask.SetActive(HaveBeenBought(activityID));
    }

    /// <summary>
    /// Records are keyed by item id, so it returns true only when a record exists for this item and
    /// was made under the given activity; the same item bought in another activity does not count.
    /// </summary>
    bool HaveBeenBought(uint activityID)
    {
        Dictionary<uint, DB_ACTIVITY_PURCHASE_DATA> kActivityPurchase = GData.PlayerParams.m_ActivityPurchase;
        uint uItemID = m_GetItem.Key.id;

        return kActivityPurchase.ContainsKey(uItemID) && kActivityPurchase[uItemID].ActivityID == activityID;
    }

    void OnClickAwardObj(GameObject obj)
    {
        if (obj == null)
        {
            return;
        }

        // Needs the purchase window to be alive, since the popup is parented to its g_Instance.
        AwardInformation awardInfo = AwardInformation.Create(ActivityPurchaseWnd.g_Instance.transform);
        awardInfo.transform.localPosition = new Vector3(0, 0, -100);
        // The count is passed along, but AwardInformation's Item case does not use it and blanks
        // its count label.
        awardInfo.SetData(AwardInformation.GetRewardType.Item, m_GetItem.Key.id, m_GetItem.Value);
    }
}
