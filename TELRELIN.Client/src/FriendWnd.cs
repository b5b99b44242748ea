/*
 * Runs the friend window, with three tabs: the friend list, the add-friend list and incoming
 * invites. Create builds one shared instance and pushes Close onto the main screen's back-event
 * stack. Start wires the click handlers and opens the stored tab. Each tab handler sets
 * m_MessageType, then ClickTAB restyles the tab buttons and SetData rebuilds the grid rows from
 * player data sorted by m_OrderObject. Search and the send-all button post request packets through
 * MainScreenControll.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.GameClient.GameServer;

public class FriendWnd : BaseWnd
{
    /// <summary>
    /// Shared instance; Create returns it instead of loading a second window while it is non-null.
    /// </summary>
    public static FriendWnd g_Instance = null;

    public UIGrid m_FriendGrid;

    public GameObject m_FriendList;
    public GameObject m_AddFriend;
    public GameObject m_OtherInvite;

    public UISprite m_FriendListBG;
    public UISprite m_AddFriendBG;
    public UISprite m_OtherInviteBG;

    public UILabel m_FriendListLabel;
    public UILabel m_AddFriendLabel;
    public UILabel m_OtherInviteLabel;

    public GameObject m_NoFriendHint;

    public UIInput m_IDInput;
    public UILabel m_MyID;
    public GameObject m_CopyMyID;
    public GameObject m_Search;
    public GameObject m_ClickSendAll;
    public UILabel m_FriendNum;

    /// <summary>
    /// Created in Start and used by SetData to sort rows, so SetData must not run before Start; it
    /// also receives SetData as a callback.
    /// </summary>
    OrderObject m_OrderObject;
    public UIScrollView m_Scroll;

    public enum MessageType : byte
    {
        FRIEND_LIST = 0,
        ADD_FRIEND = 1,
        OTHER_INVITE = 2
    }

    /// <summary>
    /// The selected tab; ClickTAB, SetData and the rows' SetData all branch on it. The FRIEND_LIST
    /// default makes Start open the friend list first.
    /// </summary>
    MessageType m_MessageType = MessageType.FRIEND_LIST;

    /// <summary>
    /// Loads the prefab, parents it under the main panel and registers Close with the back-event
    /// stack. The early return means the push happens once per created instance.
    /// </summary>
    public static FriendWnd Create()
    {
        if (g_Instance != null) return g_Instance;
        g_Instance = GData.dataLoadManager.LoadUI<FriendWnd>("THSGUIEx/FriendWnd/FriendWnd", true);
        g_Instance.transform.parent = GData.m_MainPanel.transform;
        g_Instance.m_MainScreenControll = MainScreenControll.g_Instance;
        g_Instance.m_MainScreenControll.m_BackEvent.Push(g_Instance.Close);
        return g_Instance;
    }
    /// <summary>
    /// Creates the window if it does not exist or re-activates a hidden one, then unlocks the main
    /// screen; Resume does the same.
    /// </summary>
    public override void Open()
    {
        if (g_Instance == null)
            Create();
        else if( g_Instance != null && !g_Instance.gameObject.activeInHierarchy )
            g_Instance.gameObject.SetActive(true);
        MainScreenControll.SetLock(false);
    }
    public override void Resume()
    {
        if (g_Instance == null)
            Create();
        else if (g_Instance != null && !g_Instance.gameObject.activeInHierarchy)
            g_Instance.gameObject.SetActive(true);
        MainScreenControll.SetLock(false);
    }
    /// <summary>
    /// Asks the grid to lay out its rows again each time the window is re-shown.
    /// </summary>
    void OnEnable()
    {
        m_FriendGrid.repositionNow = true;
    }
    protected override void Start()
    {
        // The sorter sits at this local position inside the window and is handed SetData as its
        // callback.
        m_OrderObject = OrderObject.Create(transform, new Vector3(500.0f, 179.0f, -100.0f), OrderObject.OrderType.Friend, SetData);
        UIEventListener.Get(m_FriendList).onClick = ClickTABFriendList;
        UIEventListener.Get(m_AddFriend).onClick = ClickTABAddFriend;
        UIEventListener.Get(m_OtherInvite).onClick = ClickTABOtherInvite;
        UIEventListener.Get(m_Search).onClick = Search;
        UIEventListener.Get(m_CopyMyID).onClick = CopyMyID;
        UIEventListener.Get(m_ClickSendAll).onClick = FriendSSendGift;
        // Applies the stored tab, which restyles the tabs and fills the grid before the first
        // frame is shown.
        if (m_MessageType == MessageType.FRIEND_LIST)
            ClickTABFriendList(null);
        else if (m_MessageType == MessageType.ADD_FRIEND)
            ClickTABAddFriend(null);
        else if (m_MessageType == MessageType.OTHER_INVITE)
            ClickTABOtherInvite(null);

        // Placeholder from string table entry 33; Search treats input equal to this text as empty.
        m_IDInput.defaultText = TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._STRINGDATA_>.GetData(33u).pString;
        m_MyID.text = GData.PlayerParams.m_pInviteId;
    }
    /// <summary>
    /// Rebuilds every row for the current tab from scratch, then updates the friend count label.
    /// </summary>
    public void SetData()
    {
        // Destroy only takes effect at the end of the frame, so the children are also detached, or
        // Reposition would still lay out the dying rows.
        for (int i = 0; i < m_FriendGrid.transform.childCount; i++)
            Destroy(m_FriendGrid.transform.GetChild(i).gameObject);
        m_FriendGrid.transform.DetachChildren();

        if (m_MessageType == MessageType.FRIEND_LIST)
        {
            // Rows come from the values of the m_Friends dictionary, in the order the sorter
            // returns.
            List<DB_FRIEND_DATA> pOrder = m_OrderObject.GetFriendOrderList(GData.PlayerParams.m_Friends.Values.ToList());

            FriendUnit pPrefab = GData.dataLoadManager.LoadUI<FriendUnit>("THSGUIEx/FriendWnd/FriendUnit", true);
            // The no-friend hint appears only on this tab and only when the sorted list is empty;
            // the other tabs hide it even with zero rows.
            m_NoFriendHint.SetActive(pOrder.Count <= 0);

            for (int i = 0; i < pOrder.Count; i++)
            {
                FriendUnit pUnit = Instantiate<FriendUnit>(pPrefab);
                pUnit.transform.parent = m_FriendGrid.transform;
                // Reparenting keeps the row's world position, so z is reset to 0 to keep rows in
                // the grid's plane.
                pUnit.transform.localPosition = new Vector3(pUnit.transform.localPosition.x, pUnit.transform.localPosition.y, 0.0f);
                // Lets a drag that starts on a row scroll m_Scroll.
                pUnit.gameObject.AddComponent<UIDragScrollView>();
                pUnit.SetData(pOrder[i], m_MessageType);
            }
            // The loaded prefab is only a template; it is destroyed once all rows are cloned from
            // it.
            Destroy(pPrefab.gameObject);

            m_FriendGrid.Reposition();
            // Reset after Reposition so the view starts at the top of the new row layout.
            m_Scroll.ResetPosition();
        }
        else if (m_MessageType == MessageType.ADD_FRIEND)
        {
            // Rows come from the player's add-friend check list, in the sorter's order.
            List<M2C_DB_CHECKFRIEND_DATA> pOrder = m_OrderObject.GetCheckFriendOrderList(GData.PlayerParams.GetCheckAddFriendList());

            FriendUnit pPrefab = GData.dataLoadManager.LoadUI<FriendUnit>("THSGUIEx/FriendWnd/FriendUnit", true);
            m_NoFriendHint.SetActive(false);

            for (int i = 0; i < pOrder.Count; i++)
            {
                FriendUnit pUnit = Instantiate<FriendUnit>(pPrefab);
                pUnit.transform.parent = m_FriendGrid.transform;
                pUnit.transform.localPosition = new Vector3(pUnit.transform.localPosition.x, pUnit.transform.localPosition.y, 0.0f);
                pUnit.gameObject.AddComponent<UIDragScrollView>();
                pUnit.SetData(pOrder[i], m_MessageType);
            }
            Destroy(pPrefab.gameObject);

            m_FriendGrid.Reposition();
            m_Scroll.ResetPosition();
        }
        else if (m_MessageType == MessageType.OTHER_INVITE)
        {
            // Same row building as the add-friend tab, but fed from the other check list.
            List<M2C_DB_CHECKFRIEND_DATA> pOrder = m_OrderObject.GetCheckFriendOrderList(GData.PlayerParams.GetCheckFriendList());

            FriendUnit pPrefab = GData.dataLoadManager.LoadUI<FriendUnit>("THSGUIEx/FriendWnd/FriendUnit", true);
            m_NoFriendHint.SetActive(false);

            for (int i = 0; i < pOrder.Count; i++)
            {
                FriendUnit pUnit = Instantiate<FriendUnit>(pPrefab);
                pUnit.transform.parent = m_FriendGrid.transform;
                pUnit.transform.localPosition = new Vector3(pUnit.transform.localPosition.x, pUnit.transform.localPosition.y, 0.0f);
                pUnit.gameObject.AddComponent<UIDragScrollView>();
                pUnit.SetData(pOrder[i], m_MessageType);
            }
            Destroy(pPrefab.gameObject);

            m_FriendGrid.Reposition();
            m_Scroll.ResetPosition();
        }

        // Always shows the friend count against the limit, whatever tab is open; with 3 friends
        // and a limit of 20 the label ends in "3/20".
        m_FriendNum.text = TELRELIN.GameData._STRINGDATA_.GetString(4414u)
            + GData.PlayerParams.m_Friends.Count + "/" + GData.PlayerParams.GetFriendLimit();
    }
    /// <summary>
    /// Restyles the three tab buttons for m_MessageType: the active tab gets the light sprite, the
    /// dark label color and size 24. The others get the plain sprite, the light color and size 22.
    /// </summary>
    private void ClickTAB()
    {
        string TAB_FRIENDLIST   = TELRELIN.GameData._STRINGDATA_.GetString(4403u);
        string TAB_ADDFRIEND    = TELRELIN.GameData._STRINGDATA_.GetString(4404u);
        string TAB_OTHERINVITE  = TELRELIN.GameData._STRINGDATA_.GetString(4405u);

        // Gift sending to all friends is offered only on the friend list tab.
        m_ClickSendAll.SetActive(m_MessageType == MessageType.FRIEND_LIST);
        if (m_MessageType == MessageType.FRIEND_LIST)
        {
            m_FriendListBG.spriteName = "tab_light";
            m_FriendListBG.MakePixelPerfect();
            m_AddFriendBG.spriteName = "tab";
            m_AddFriendBG.MakePixelPerfect();
            m_OtherInviteBG.spriteName = "tab";
            m_OtherInviteBG.MakePixelPerfect();

            // The bracketed hex prefixes are NGUI color tags that tint the label text.
            m_FriendListLabel.text = "[071E39]" + TAB_FRIENDLIST;
            m_AddFriendLabel.text = "[FCE9A3]" + TAB_ADDFRIEND;
            m_OtherInviteLabel.text = "[FCE9A3]" + TAB_OTHERINVITE;
            m_FriendListLabel.fontSize = 24;
            m_AddFriendLabel.fontSize = 22;
            m_OtherInviteLabel.fontSize = 22;
            // The active tab sits at z -50 and the others at -30, so the selected tab draws in
            // front of its neighbors.
            m_FriendList.transform.localPosition = new Vector3(-560.0f, 120.0f, -50.0f);
            m_AddFriend.transform.localPosition = new Vector3(-560.0f, 60.0f, -30.0f);
            m_OtherInvite.transform.localPosition = new Vector3(-560.0f, 0.0f, -30.0f);
        }
        else if (m_MessageType == MessageType.ADD_FRIEND)
        {
            m_FriendListBG.spriteName = "tab";
            m_FriendListBG.MakePixelPerfect();
            m_AddFriendBG.spriteName = "tab_light";
            m_AddFriendBG.MakePixelPerfect();
            m_OtherInviteBG.spriteName = "tab";
            m_OtherInviteBG.MakePixelPerfect();

            m_FriendListLabel.text = "[FCE9A3]" + TAB_FRIENDLIST;
            m_AddFriendLabel.text = "[071E39]" + TAB_ADDFRIEND;
            m_OtherInviteLabel.text = "[FCE9A3]" + TAB_OTHERINVITE;
            m_FriendListLabel.fontSize = 22;
            m_AddFriendLabel.fontSize = 24;
            m_OtherInviteLabel.fontSize = 22;
            m_FriendList.transform.localPosition = new Vector3(-560.0f, 120.0f, -30.0f);
            m_AddFriend.transform.localPosition = new Vector3(-560.0f, 60.0f, -50.0f);
            m_OtherInvite.transform.localPosition = new Vector3(-560.0f, 0.0f, -30.0f);
        }
        else if (m_MessageType == MessageType.OTHER_INVITE)
        {
            m_FriendListBG.spriteName = "tab";
            m_FriendListBG.MakePixelPerfect();
            m_AddFriendBG.spriteName = "tab";
            m_AddFriendBG.MakePixelPerfect();
            m_OtherInviteBG.spriteName = "tab_light";
            m_OtherInviteBG.MakePixelPerfect();

            m_FriendListLabel.text = "[FCE9A3]" + TAB_FRIENDLIST;
            m_AddFriendLabel.text = "[FCE9A3]" + TAB_ADDFRIEND;
            m_OtherInviteLabel.text = "[071E39]" + TAB_OTHERINVITE;
            m_FriendListLabel.fontSize = 22;
            m_AddFriendLabel.fontSize = 22;
            m_OtherInviteLabel.fontSize = 24;
            m_FriendList.transform.localPosition = new Vector3(-560.0f, 120.0f, -30.0f);
            m_AddFriend.transform.localPosition = new Vector3(-560.0f, 60.0f, -30.0f);
            m_OtherInvite.transform.localPosition = new Vector3(-560.0f, 0.0f, -50.0f);
        }
    }
    void ClickTABFriendList(GameObject go)
    {
        m_MessageType = MessageType.FRIEND_LIST;
        ClickTAB();
        SetData();
    }
    void ClickTABAddFriend(GameObject go)
    {
        m_MessageType = MessageType.ADD_FRIEND;
        ClickTAB();
        SetData();
    }
    void ClickTABOtherInvite(GameObject go)
    {
        m_MessageType = MessageType.OTHER_INVITE;
        ClickTAB();
        SetData();
    }
    /// <summary>
    /// Checks run in order: empty input (equal to the placeholder), the player's own ID, an ID
    /// already in m_Friends, then the server search. Each of the first three shows a different
    /// message and sends nothing.
    /// </summary>
    void Search(GameObject go)
    {
        if (m_IDInput.value == m_IDInput.defaultText)
        {
            PopupWnd.Create(3006, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message)
                .SetMessageData(22u);
        }
        else if (m_IDInput.value == GData.PlayerParams.m_pInviteId)
        {
            PopupWnd.Create(3006, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message)
                .SetMessageData(20u);
        }
        else if (GData.PlayerParams.m_Friends.ContainsKey(m_IDInput.value))
        {
            PopupWnd.Create(3006, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message)
                .SetMessageData(19u);
        }
        else
        {
            // The search result arrives later through the packet handlers; this method only sends
            // the request.
            C2M_FriendIDSearch data = new C2M_FriendIDSearch();
            data.pInviteId = m_IDInput.value;
            MainScreenControll.g_Instance.PostPacket(data, true);
        }
    }
    void CopyMyID(GameObject go)
    {
        // Copies the ID as displayed in m_MyID, which Start filled from the player's invite ID,
        // then confirms with message 51.
        TELRELIN.Native.OnCopyString(m_MyID.text);
        PopupWnd.Create(3006, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message)
                .SetMessageData(51u);
    }
    /// <summary>
    /// Sends one packet that holds every friend record; nothing is sent when the friend list is
    /// empty.
    /// </summary>
    void FriendSSendGift(GameObject go)
    {
        if (GData.PlayerParams.m_Friends.Count > 0)
        {
            C2M_FriendSendGift sendData = new C2M_FriendSendGift();
            sendData.FriendSSendGift = GData.PlayerParams.m_Friends.Values.ToArray();
            if (sendData.FriendSSendGift.Length > 0)
                MainScreenControll.g_Instance.PostPacket(sendData, true);
        }
    }

    /// <summary>
    /// Registered on the back-event stack by Create; it shows the menu again if one exists,
    /// destroys this window and returns to the main screen.
    /// </summary>
    void Close(GameObject go)
    {
        if(MenuWnd.g_Instance != null)
            MenuWnd.g_Instance.SetActive(true);
        Destroy(gameObject);
        MainScreenControll.g_Instance.OpenMainScreen();
    }
}
