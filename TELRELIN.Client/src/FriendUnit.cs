/*
 * Shows one row of the friend window in one of three modes: friend list, an add request sent by
 * this player, or an invite received from another player. Each SetData overload fills the name,
 * level and leader portrait from its own data type and shows the buttons for the chosen mode.
 * Button handlers post server packets through MainScreenControll or open confirm popups. Handlers
 * for friend-list actions read m_Friend, and handlers for invites and requests read m_CheckFriend,
 * so each works only after the matching overload has run. Gifting is allowed once per server day.
 */
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class FriendUnit : MonoBehaviour
{
    public delegate void Click(DB_FRIEND_DATA Mail, FriendUnit NowMail);

    public UILabel m_FriendName;
    public UILabel m_FriendLevel;
    public GameObject m_DelBtn;
    public GameObject m_GiftBtn;
    public GameObject m_FightBtn;
    public GameObject m_VisitBtn;
    public GameObject m_YesBtn;
    public GameObject m_NoBtn;
    public GameObject m_DelAddFriendBtn;
    public Transform m_HeroTrans;

    public Click m_ClickFunc;

    /// <summary>
    /// Set only by the DB_FRIEND_DATA overload; delete, visit and gift act only when it is
    /// non-null.
    /// </summary>
    private DB_FRIEND_DATA m_Friend;
    /// <summary>
    /// Set only by the M2C_DB_CHECKFRIEND_DATA overload; accepting, refusing and cancelling a
    /// request need it.
    /// </summary>
    private M2C_DB_CHECKFRIEND_DATA m_CheckFriend;
    /// <summary>
    /// Created on the first SetData and reused after that, so calling SetData again on the same row
    /// does not stack portraits.
    /// </summary>
    private HeroUnit m_FriendHeroUnit;
    public UISprite m_NewSprite;
    // Use this for initialization
    void Start()
    {
        // Each button gets its own handler. FRIEND_LIST rows in the DB_FRIEND_DATA overload later
        // replace or clear the gift handler.
        UIEventListener.Get(m_DelBtn).onClick = AskForDelFriend;
        UIEventListener.Get(m_GiftBtn).onClick = FriendSendGift;
        UIEventListener.Get(m_FightBtn).onClick = FightWithFriend;
        UIEventListener.Get(m_VisitBtn).onClick = VisitFriendTown;
        UIEventListener.Get(m_YesBtn).onClick = OtherAddYes;
        UIEventListener.Get(m_NoBtn).onClick = OtherAddNo;
        UIEventListener.Get(m_DelAddFriendBtn).onClick = AskForDelAddFriend;
    }

    /// <summary>
    /// A null Friend skips the name and portrait fill but still applies the button layout for the
    /// mode.
    /// </summary>
    public void SetData(M2C_DB_CHECKFRIEND_DATA Friend,FriendWnd.MessageType m_MessageType)
    {
        if (Friend != null)
        {
            m_CheckFriend = Friend;
            m_FriendName.text = Friend.InviteName;
            m_FriendLevel.text = Friend.InviteLevel.ToString();
            if (m_FriendHeroUnit == null)
            {
                m_FriendHeroUnit = HeroUnit.Create(m_HeroTrans);
            }
            m_FriendHeroUnit.SetData(Friend.InviteLeader, false);
            m_FriendHeroUnit.ShowRank(Friend.InviteLeader.rank);
            UnityEngineExtension.SetActive(m_FriendHeroUnit.m_Leader, false);

            UISprite GiftBtnSprite = m_GiftBtn.GetComponentInChildren<UISprite>();
            UILabel GiftBtnLabel = m_GiftBtn.GetComponentInChildren<UILabel>();
            // The gift check reads m_Friend, which this overload never sets, so on a row filled
            // only through it the gift button is gray.
            bool canSendGift = ChackCanSendGift();
            if (!canSendGift)
            {
                GiftBtnSprite.color = Color.gray;
                GiftBtnLabel.color = Color.gray;
            }
            else
            {
                GiftBtnSprite.color = Color.white;
                GiftBtnLabel.color = Color.white;
            }
        }

        // FRIEND_LIST shows delete, gift and visit. ADD_FRIEND shows only the cancel-request
        // button. OTHER_INVITE shows only the accept and refuse buttons.
        if (m_MessageType == FriendWnd.MessageType.FRIEND_LIST)
        {
            m_DelBtn.SetActive(true);
            m_GiftBtn.SetActive(true);
            m_VisitBtn.SetActive(true);
            m_YesBtn.SetActive(false);
            m_NoBtn.SetActive(false);
            m_DelAddFriendBtn.SetActive(false);
        }
        else if (m_MessageType == FriendWnd.MessageType.ADD_FRIEND)
        {
            m_DelBtn.SetActive(false);
            m_GiftBtn.SetActive(false);
            m_FightBtn.SetActive(false);
            m_VisitBtn.SetActive(false);
            m_YesBtn.SetActive(false);
            m_NoBtn.SetActive(false);
            m_DelAddFriendBtn.SetActive(true);
        }
        else if (m_MessageType == FriendWnd.MessageType.OTHER_INVITE)
        {
            m_DelBtn.SetActive(false);
            m_GiftBtn.SetActive(false);
            m_FightBtn.SetActive(false);
            m_VisitBtn.SetActive(false);
            m_YesBtn.SetActive(true);
            m_NoBtn.SetActive(true);
            m_DelAddFriendBtn.SetActive(false);
        }
    }

    /// <summary>
    /// Fills the row from a confirmed friend's data, marks it new if needed, and sets the gift
    /// button color and handler from the same once-per-day rule.
    /// </summary>
    public void SetData(DB_FRIEND_DATA Friend, FriendWnd.MessageType m_MessageType)
    {
        if (Friend != null)
        {
            m_Friend = Friend;
            m_FriendName.text = Friend.pFriendName;
            m_FriendLevel.text = Friend.iLevel.ToString();
            if (m_FriendHeroUnit == null)
            {
                m_FriendHeroUnit = HeroUnit.Create(m_HeroTrans);
            }
            m_FriendHeroUnit.SetData(Friend.Leader, false);
            m_FriendHeroUnit.ShowRank(Friend.Leader.rank);
            UnityEngineExtension.SetActive(m_FriendHeroUnit.m_Leader, false);

            // A new friend shows the marker and has its unique id stored under the "Friend" key
            // through SetTempData.
            if(GData.PlayerParams.IsNewFriend(Friend))
            {
                UnityEngineExtension.SetActive(m_NewSprite,true);
                GData.PlayerParams.SetTempData("Friend", Friend.lUniqueID.ToString());
            }

            UISprite GiftBtnSprite = m_GiftBtn.GetComponentInChildren<UISprite>();
            UILabel GiftBtnLabel = m_GiftBtn.GetComponentInChildren<UILabel>();
            bool canSendGift = ChackCanSendGift();
            if(!canSendGift)
            {
                GiftBtnSprite.color = Color.gray;
                GiftBtnLabel.color = Color.gray;
            }
            else
            {
                GiftBtnSprite.color = Color.white;
                GiftBtnLabel.color = Color.white;
            }
        }

        if (m_MessageType == FriendWnd.MessageType.FRIEND_LIST)
        {
            m_DelBtn.SetActive(true);
			m_GiftBtn.SetActive(true);
            m_VisitBtn.SetActive(true);
			// If a gift was already sent on today's server date, the gift handler is removed, so
			// the tap does nothing. Otherwise the handler is reattached.
			if (Friend != null && Friend.lUserSendTime.Ticks != 0 && Friend.lUserSendTime.Date == GData.ServerTime.Date)
			{
				UIEventListener.Get(m_GiftBtn).onClick = null;
			}
			else
			{
				UIEventListener.Get(m_GiftBtn).onClick = FriendSendGift;
			}
            m_YesBtn.SetActive(false);
            m_NoBtn.SetActive(false);
            m_DelAddFriendBtn.SetActive(false);
        }
        else if (m_MessageType == FriendWnd.MessageType.ADD_FRIEND)
        {
            m_DelBtn.SetActive(false);
            m_GiftBtn.SetActive(false);
            m_VisitBtn.SetActive(false);
            m_YesBtn.SetActive(false);
            m_NoBtn.SetActive(false);
            m_DelAddFriendBtn.SetActive(true);
        }
        else if (m_MessageType == FriendWnd.MessageType.OTHER_INVITE)
        {
            m_DelBtn.SetActive(false);
            m_GiftBtn.SetActive(false);
            m_VisitBtn.SetActive(false);
            m_YesBtn.SetActive(true);
            m_NoBtn.SetActive(true);
            m_DelAddFriendBtn.SetActive(false);
        }
    }

    void FightWithFriend(GameObject go)
    {
        // Only opens a message popup with fixed ids; no packet is sent.
        PopupWnd.Create((uint)1017,PopupWnd.MainType.Confirm,PopupWnd.MinorType.Message, null,null).SetMessageData((uint)50);
    }

    void AskForDelFriend(GameObject go)
    {
        // The confirm popup shows string 4423 formatted with the friend's name; DelFriend runs as
        // the popup's callback.
        PopupWnd.Create((uint)1011,  PopupWnd.MainType.Confirm, PopupWnd.MinorType.Message,DelFriend).SetMessageData(string.Format(_STRINGDATA_.GetString(4423), m_FriendName.text));
    }

    /// <summary>
    /// Returns true whenever m_Friend is set, even when no packet is posted because the friend id
    /// equals the player's own id; it returns false only without friend data.
    /// </summary>
    private bool DelFriend()
    {
        if (m_Friend != null)
        {
            C2M_DelFriend data = new C2M_DelFriend();
            data.pUserID = GData.PlayerParams.m_pInviteId;
            data.pFriendID = m_Friend.pFriendID;

            if(data.pUserID != data.pFriendID)
            {
                MainScreenControll.g_Instance.PostPacket(data, true);
            }
            return true;
        }

        return false;
    }

    void AskForDelAddFriend(GameObject go)
    {
        PopupWnd.Create((uint)1011, PopupWnd.MainType.Confirm, PopupWnd.MinorType.Message, DelAddFriend).SetMessageData(string.Format(_STRINGDATA_.GetString(4424), m_FriendName.text));
    }

    /// <summary>
    /// Cancels a request this player sent. The packet's friend id is the key of the matching entry
    /// in m_CheckAddFriendList, not a field of m_CheckFriend.
    /// </summary>
    private bool DelAddFriend()
    {
        if (m_CheckFriend != null)
        {
            // Matches by lUniqueID. When nothing matches, FirstOrDefault returns a default pair
            // whose Value is null, which the check below catches.
            KeyValuePair<string, M2C_DB_CHECKFRIEND_DATA> o = GData.PlayerParams.m_CheckAddFriendList.FirstOrDefault(x => x.Value.lUniqueID == m_CheckFriend.lUniqueID);
            if (o.Value == null)
            {
                Debug.LogWarning("Friend Data is null , In m_CheckAddFriendList");
                return false;
            }

            C2M_DelAddFriend data = new C2M_DelAddFriend();
            data.pUserID = GData.PlayerParams.m_pInviteId;
            data.pFriendID = o.Key;
            if (data.pUserID != data.pFriendID)
            {
                MainScreenControll.g_Instance.PostPacket(data, true);
            }
            return true;
        }
        return false;
    }

    void OtherAddYes(GameObject go)
    {
        if (m_CheckFriend != null)
        {
            // Accepting sends the invitee, the local player, as UserID and the inviter as
            // FriendID, with IsAgree set.
            C2M_CheckAdd data = new C2M_CheckAdd();
            data.UserID = m_CheckFriend.InviteeID;
            data.UserName = GData.PlayerParams.m_pName;
            data.FriendID = m_CheckFriend.InviteID;
            data.FriendName = m_CheckFriend.InviteName;
            data.IsAgree = true;
            MainScreenControll.g_Instance.PostPacket(data, true);
        }
    }

    void OtherAddNo(GameObject go)
    {
        if (m_CheckFriend != null)
        {
            // Refusing uses the opposite orientation to accepting: the inviter is pUserID and the
            // invitee is pFriendID. Nothing is sent when both ids are the same.
            C2M_DelOtherAdd data = new C2M_DelOtherAdd();
            data.pUserID = m_CheckFriend.InviteID;
            data.pFriendID = m_CheckFriend.InviteeID;
            if (data.pUserID != data.pFriendID)
            {
                MainScreenControll.g_Instance.PostPacket(data, true);
            }
        }
    }

    void VisitFriendTown(GameObject go)
    {
        if (m_Friend != null)
        {
            // The friend's leader hero id is stored before the request goes out. Visiting one's
            // own id sends nothing.
            GData.PlayerParams.m_FriendHeroXID = m_Friend.Leader.heroID;
            C2M_VisitFriendTown data = new C2M_VisitFriendTown();
            data.pFriendID = m_Friend.pFriendID;
            if (GData.PlayerParams.m_pInviteId != data.pFriendID)
            {
                MainScreenControll.g_Instance.PostPacket(data, true);
            }
        }
    }

    /// <summary>
    /// Without friend data the answer is false. A zero-tick send time means no gift has been
    /// recorded, so sending is allowed.
    /// </summary>
    private bool ChackCanSendGift()
    {
        if(m_Friend == null)
        {
            return false;
        }
        // Only the date part of the time is compared. For example, a gift sent at 23:00 on one
        // server day becomes available again at 00:00 on the next server day.
        if (m_Friend.lUserSendTime.Ticks == 0 || (m_Friend.lUserSendTime.Date != GData.ServerTime.Date))
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// 向好友赠送礼品
    /// </summary>
    /// <param name="go"></param>
    void FriendSendGift(GameObject go)
    {
        // Checks the daily rule again at tap time; if a gift was already sent today, a message
        // popup is shown instead of a packet. The packet carries a one-element array holding only
        // this row's friend.
        List<DB_FRIEND_DATA> friends = new List<DB_FRIEND_DATA>();
        friends.Add(m_Friend);
        if (!ChackCanSendGift())
        {
            PopupWnd.Create((uint)3006, PopupWnd.MainType.Confirm, PopupWnd.MinorType.Message,null, null).SetMessageData((uint)4415);
            return;
        }

        C2M_FriendSendGift data = new C2M_FriendSendGift();
        data.FriendSSendGift = friends.ToArray();
        if (data.FriendSSendGift.Length != 0)
        {
            MainScreenControll.g_Instance.PostPacket(data, true);
        }
    }
}
