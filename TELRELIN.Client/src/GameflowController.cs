/*
 * Runs the client's side of a map-server session and turns each server message into changes to
 * player data and open windows. Unity calls Awake, which adds a NetworkController, and then Start,
 * which loads the main screen hidden and runs a coroutine that connects, attaches the receive and
 * disconnect callbacks, and sends the login request. Every incoming message goes through
 * HandleProtocol, which closes the shared loading overlay for most message IDs and then switches
 * on the ID to one handler. Handlers store server data in GData.PlayerParams and then refresh any
 * window whose static g_Instance is set. Outgoing requests from the main screen pass through
 * PostPacket, which opens the overlay that the next reply closes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TELRELIN;
using TELRELIN.GameData;
using TELRELIN.Network;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using UnityEngine;

/// <summary>
/// Holds no player data of its own. Handlers keep state in GData.PlayerParams and reach windows
/// through their static g_Instance fields, so a window that is closed when its message arrives does
/// not get the update.
/// </summary>
public class GameflowController : MonoBehaviour
{
    /// <summary>
    /// Assigned in Start. Nothing in this class reads it, so it exists for other scripts, and its
    /// value is null until Start has run.
    /// </summary>
    public static GameflowController g_Instance;
    /// <summary>
    /// Set by ShowMainScreen. Handlers are attached only after the login coroutine has checked that
    /// this field is not null, so handlers that use it directly rely on that load having worked.
    /// </summary>
    public MainScreenControll m_MainScreenControll;
    /// <summary>
    /// Created in Awake on the same GameObject. It is used for the connect, for every send and for
    /// closing the socket after a refused login.
    /// </summary>
    private NetworkController m_networkControll;
    /// <summary>
    /// Read once, when the connect coroutine starts. A change made after Start has no effect on the
    /// current session.
    /// </summary>
    public string m_MapServerIP;
    /// <summary>
    /// Paired with m_MapServerIP and passed together with it to the connect call, with a timeout
    /// argument of 10.
    /// </summary>
    public ushort m_MapServerPort;

    /// <summary>
    /// Awake runs before any Start in the scene, so the NetworkController exists before Start
    /// begins the connect coroutine. The component is destroyed together with this GameObject.
    /// </summary>
    void Awake()
    {
        // The network component is added in Awake so it exists before Start begins the connect
        // coroutine.
        m_networkControll = gameObject.AddComponent<NetworkController>();
    }

    // Use this for initialization
    void Start()
    {
        // The static instance is set in Start, not Awake, so other scripts' Awake methods see null
        // here.
        g_Instance = this;

        // Has to run before the coroutine below, because that coroutine tests m_MainScreenControll
        // to decide whether to go on to the login step.
        ShowMainScreen();
        // The main screen is created now so it can receive data, but it stays hidden until loading
        // finishes.
        m_MainScreenControll.SetActive(false);

        // The coroutine runs on this MonoBehaviour. Unity stops it if this object is disabled or
        // destroyed partway through the connect.
        StartCoroutine(ConnectToMapServerAndC2MMapLogin());
    }

    /// <summary>
    /// The network component is on this GameObject and is destroyed with it. The main screen has a
    /// different parent, so it needs the manual cleanup below.
    /// </summary>
    void OnDestroy()
    {
        // The main screen is parented under a panel outside this object, so it is closed and
        // destroyed by hand rather than with this object.
        if (m_MainScreenControll != null)
        {
            m_MainScreenControll.CloseAllWnd();
            // Handle child objects that are not destroyed along with MainScreenControll
            Destroy(m_MainScreenControll.gameObject);
        }
    }

    /// <summary>
    /// Called from Start. The loaded screen keeps a delegate to PostPacket, so every request the
    /// screen sends goes through this controller's overlay and network component.
    /// </summary>
    public void ShowMainScreen()
    {
        // LoadUI loads the prefab at this resource path. A null result leaves the field unset, and
        // the login coroutine then stops before any handler is attached.
        m_MainScreenControll = GData.dataLoadManager.LoadUI<MainScreenControll>("THSGUIEx/MainScreen/MainScreen", true);
        // The parent and the send callback are set only when both the panel and the loaded screen
        // exist; otherwise the screen can load but cannot post packets through this controller.
        if (GData.m_MainPanel != null && m_MainScreenControll != null)
        {
            // Assigning transform.parent keeps the screen's world position, rotation and scale,
            // the same as SetParent with worldPositionStays set to true.
            m_MainScreenControll.transform.parent = GData.m_MainPanel.transform;
            // The delegate's bool is PostPacket's isShowLoading argument, so the main screen
            // decides for each request whether the loading overlay appears.
            m_MainScreenControll.OnPostPacketDelegate = new Action<ProtocolBase, bool>(this.PostPacket);
        }
    }

    /// <summary>
    /// Runs once, from Start, in this order: open the overlay, connect, start the main screen's
    /// WaitLoading, check the connect status, attach the handlers, send C2M_MapLogin. Each stop
    /// point uses yield break, so a failure at any step leaves the steps after it undone.
    /// </summary>
    public IEnumerator ConnectToMapServerAndC2MMapLogin()
    {
        // The overlay gets a 10-second lifetime and this controller as its target. The login reply
        // is one of the IDs HandleProtocol does not close on, so the overlay stays up until a
        // later reply arrives.
        NowLoading.CreateNowLoading(10f, this);
        // Yielding on the nested coroutine pauses this one until the connect attempt finishes. The
        // result is read from connectStatus afterwards, not from a return value.
        yield return StartCoroutine(m_networkControll.connectByIPandPortWithTimeout(m_MapServerIP, m_MapServerPort, 10));
        // WaitLoading starts before the connect status is checked, so it runs even when the
        // connection failed; the coroutine stops at once if the main screen failed to load.
        if (m_MainScreenControll != null)
        {
            // Started without a yield, so WaitLoading runs alongside the rest of this coroutine
            // and does not delay the login send.
            StartCoroutine(m_MainScreenControll.WaitLoading());
        }
        else
        {
            // Stops before the status check and before the handlers are attached, so a missing
            // main screen means no message is ever handled in this session.
            yield break;
        }

        // Only these two status values end the coroutine here. Every other value of connectStatus
        // goes on to the login step.
        if (m_networkControll.connectStatus == NetworkController.ConnectStatus.FailedConnect
            || m_networkControll.connectStatus == NetworkController.ConnectStatus.DisConnected)
        {
            yield break;
        }

        // Handlers are attached only once the connection did not fail; on a failed connect the
        // coroutine ends above with no receive or disconnect callback set.
        m_networkControll.OnReceiveProtocol = HandleProtocol;
        // Set only on a connection that did not fail. A later drop shows an alert built from IDs
        // 3006 and 201.
        m_networkControll.OnHandleDisconnect = () =>
        {
            // GData.OnDisconnect fills both the first and the third callback slot, so the popup
            // leads to the same disconnect handling through either of those paths.
            PopupWnd.AloneCreate(
                        3006u,
                        PopupWnd.MainType.Alert,
                        PopupWnd.MinorType.Message,
                        GData.OnDisconnect,
                        null,
                        GData.OnDisconnect
                    ).SetMessageData(201u);
        };

        // Sent once per session. The reply is M2C_MapLogin, which HandleProtocol sends to
        // M2C_ResponseMapLogin.
        C2M_MapLogin send = new C2M_MapLogin();
        // The login request carries the identity fields stored in GData.PlayerParams; it is sent
        // only after the handlers are attached, so the login reply cannot arrive before
        // HandleProtocol is installed.
        send.login_id = GData.PlayerParams.m_lLoginID;
        // The account comes from GData.g_pAccount. After a successful login, M2C_ResponseMapLogin
        // saves a different field, GData.gameMainObject.m_Account, to PlayerPrefs.
        send.account = GData.g_pAccount;
        send.invite_id = GData.PlayerParams.m_pInviteId;
        send.verify = GData.PlayerParams.m_pVerify;

        // Sent directly, not through PostPacket, so no second overlay is opened. The overlay
        // opened at the start of the coroutine is still the active one.
        m_networkControll.SendProtocol(send);
    }

    /// <summary>
    /// Post Message to MapServer
    /// </summary>
    public void PostPacket(ProtocolBase prtcl, bool isShowLoading = true)
    {
        // Every posted request shows a ten-second loading overlay unless the caller opts out; the
        // reply handler above closes it.
        if (isShowLoading == true)
        {
            // The overlay lasts 10 seconds and targets this controller. That target is the object
            // that gets the OnTimeout message when an M2C_Note reply arrives.
            NowLoading.CreateNowLoading(10f, this);
        }
        // The send happens whether or not the overlay was shown. Replies are not matched to
        // requests, so any later reply outside the three excluded IDs closes the overlay.
        m_networkControll.SendProtocol(prtcl);
    }

    /// <summary>
    /// Handle Packet from MapServer
    /// </summary>
    private void HandleProtocol(ProtocolBase ptl)
    {
        // 排除特定大宗訊息
        // 關閉讀取畫面
        if (ptl.ID != ProtocolID.M2C_SelfData
            && ptl.ID != ProtocolID.M2C_MapLogin
            && ptl.ID != ProtocolID.M2C_Reload)
        {
            // A note closes the loading overlay as well, but it first tells the object that opened
            // the overlay that its wait timed out, so any per-screen spinner it owns is reset too.
            if (ptl.ID == ProtocolID.M2C_Note)
            {
                // 嘗試解決工作清單的轉圈圈即可。
                if (NowLoading.g_Instance != null && NowLoading.g_Instance.m_Target != null)
                {
                    // DontRequireReceiver keeps the call silent when the target has no OnTimeout
                    // method.
                    NowLoading.g_Instance.m_Target.SendMessage("OnTimeout", SendMessageOptions.DontRequireReceiver);
                }
            }
            // Runs for every other ID, so a reply with nothing to do with the pending request
            // still closes the overlay that request opened.
            NowLoading.DestroyNowLoading();
        }


        // The overlay is handled before this switch, so it is closed even when the ID has no case
        // here. An ID with no case gets no handler call. An "as" cast gives null when the object
        // has the wrong type, and the handler then gets null.
        switch (ptl.ID)
        {
            case ProtocolID.M2C_PlayerMail:
                M2C_PlayerMail(ptl as M2C_PlayerMail);
                break;
            case ProtocolID.M2C_SelfData:
                M2C_SelfData(ptl as M2C_SelfData);
                break;
            case ProtocolID.M2C_ReadMail:
                M2C_ReadMail(ptl as M2C_ReadMail);
                break;
            case ProtocolID.M2C_ReadMailList:
                M2C_ReadMailList(ptl as M2C_ReadMailList);
                break;
            case ProtocolID.M2C_MapLogin:
                M2C_ResponseMapLogin(ptl as M2C_MapLogin);
                break;
            case ProtocolID.M2C_Resources:
                M2C_Resources(ptl as M2C_Resources);
                break;
            case ProtocolID.M2C_Note:
                M2C_Note(ptl as M2C_Note);
                break;
            case ProtocolID.M2C_UpdateLastUseParty:
                M2C_UpdateLastUseParty(ptl as M2C_UpdateLastUseParty);
                break;
            case ProtocolID.M2C_UpdateHeros:
                M2C_UpdateHeros(ptl as M2C_UpdateHeros);
                break;
            case ProtocolID.M2C_Items:
                M2C_Items(ptl as M2C_Items);
                break;
            case ProtocolID.M2C_Maps:
                M2C_Maps(ptl as M2C_Maps);
                break;
            case ProtocolID.M2C_UpdateMap:
                M2C_UpdateMap(ptl as M2C_UpdateMap);
                break;
            case ProtocolID.M2C_CreateBattle:
                M2C_CreateBattle(ptl as M2C_CreateBattle);
                break;
            case ProtocolID.M2C_BattleEnd:
                M2C_BattleEnd(ptl as M2C_BattleEnd);
                break;
            case ProtocolID.M2C_GetTowerRankingData:
                M2C_GetTowerRankingData(ptl as M2C_GetTowerRankingData);
                break;
            case ProtocolID.M2C_TakeSecretLabResult:
                M2C_TakeSecretLabResult(ptl as M2C_TakeSecretLabResult);
                break;
            case ProtocolID.M2C_UpdatePoint:
                M2C_UpdatePoint(ptl as M2C_UpdatePoint);
                break;
            case ProtocolID.M2C_Government:
                M2C_Government(ptl as M2C_Government);
                break;
            case ProtocolID.M2C_FriendIDSearch:
                M2C_FriendIDSearch(ptl as M2C_FriendIDSearch);
                break;
            case ProtocolID.M2C_FriendSendGift:
                M2C_FriendSendGift(ptl as M2C_FriendSendGift);
                break;
            // M2C_Reload goes through a private wrapper to the public M2C_ReloadBase, which does
            // the work.
            case ProtocolID.M2C_Reload:
                M2C_ReloadReceived(ptl as M2C_Reload);
                break;
            case ProtocolID.M2C_AddFriendApply:
                M2C_AddFriendApply(ptl as M2C_AddFriendApply);
                break;
            // The M2C_GetCheckFriend handler does nothing.
            case ProtocolID.M2C_GetCheckFriend:
                M2C_GetCheckFriend(ptl as M2C_GetCheckFriend);
                break;
            case ProtocolID.M2C_CheckAdd:
                M2C_CheckAdd(ptl as M2C_CheckAdd);
                break;
            case ProtocolID.M2C_GetFriend:
                M2C_GetFriend(ptl as M2C_GetFriend);
                break;
            case ProtocolID.M2C_DelFriend:
                M2C_DelFriend(ptl as M2C_DelFriend);
                break;
            case ProtocolID.M2C_DelOtherAdd:
                M2C_DelOtherAdd(ptl as M2C_DelOtherAdd);
                break;
            case ProtocolID.M2C_DelAddFriend:
                M2C_DelAddFriend(ptl as M2C_DelAddFriend);
                break;
            case ProtocolID.M2C_UpdateFriendData:
                M2C_UpdateFriendData(ptl as M2C_UpdateFriendData);
                break;
            case ProtocolID.M2C_DrawCard:
                M2C_DrawCard(ptl as M2C_DrawCard);
                break;
            case ProtocolID.M2C_DeveloperHeroDraw:
                M2C_DeveloperHeroDraw(ptl as M2C_DeveloperHeroDraw);
                break;
            case ProtocolID.M2C_DeveloperEquipDraw:
                M2C_DeveloperEquipDraw(ptl as M2C_DeveloperEquipDraw);
                break;
            case ProtocolID.M2C_DeveloperMakeItem:
                M2C_DeveloperMakeItem(ptl as M2C_DeveloperMakeItem);
                break;
            case ProtocolID.M2C_EnergyResume:
                M2C_EnergyResume(ptl as M2C_EnergyResume);
                break;
            case ProtocolID.M2C_CheckBattleRebirth:
                M2C_CheckBattleRebirth(ptl as M2C_CheckBattleRebirth);
                break;
            case ProtocolID.M2C_UPdateFriendNumber:
                M2C_UPdateFriendNumber(ptl as M2C_UPdateFriendNumber);
                break;
            case ProtocolID.M2C_GetAward:
                M2C_GetAward(ptl as M2C_GetAward);
                break;
            case ProtocolID.M2C_SaveAward:
                M2C_SaveAward(ptl as M2C_SaveAward);
                break;
            case ProtocolID.M2C_SaveEventBook:
                M2C_SaveEventBook(ptl as M2C_SaveEventBook);
                break;
            case ProtocolID.M2C_ChangeChatPic:
                M2C_ChangeChatPic(ptl as M2C_ChangeChatPic);
                break;
            case ProtocolID.M2C_VisitFriendTown:
                M2C_VisitFriendTown(ptl as M2C_VisitFriendTown);
                break;
            case ProtocolID.M2C_GetActivity:
                M2C_GetActivity(ptl as M2C_GetActivity);
                break;
            case ProtocolID.M2C_AccountLock:
                M2C_AccountLock(ptl as M2C_AccountLock);
                break;
            case ProtocolID.M2C_GetVItemForCardNo:
                M2C_GetVItemForCardNo(ptl as M2C_GetVItemForCardNo);
                break;
            case ProtocolID.M2C_SetIabLimit:
                M2C_SetIabLimit(ptl as M2C_SetIabLimit);
                break;
            case ProtocolID.M2C_ExploreCmd:
                M2C_ExploreCmd(ptl as M2C_ExploreCmd);
                break;
            case ProtocolID.M2C_UpdateExploreData:
                M2C_UpdateExploreData(ptl as M2C_UpdateExploreData);
                break;
            case ProtocolID.M2C_ExploreFinish:
                M2C_ExploreFinish(ptl as M2C_ExploreFinish);
                break;
            case ProtocolID.M2C_UpdateTech:
                M2C_UpdateTech(ptl as M2C_UpdateTech);
                break;
            case ProtocolID.M2C_UpdateEventBook:
                M2C_UpdateEventBook(ptl as M2C_UpdateEventBook);
                break;
            case ProtocolID.M2C_UpdateCollectEquip:
                // Unlike the "as" casts around it, this direct cast throws InvalidCastException if
                // the message object is not of the expected type.
                M2C_UpdateCollectEquip((M2C_UpdateCollectEquip)ptl);
                break;
            case ProtocolID.M2C_UpdateIabLimit:
                M2C_UpdateIabLimit((M2C_UpdateIabLimit)ptl);
                break;
            case ProtocolID.M2C_TechReset:
                M2C_TechReset((M2C_TechReset)ptl);
                break;
            case ProtocolID.M2C_LoadHeroData:
                M2C_LoadHeroData(ptl as M2C_LoadHeroData);
                break;
            case ProtocolID.M2C_UpdateTownData:
                M2C_UpdateTownData(ptl as M2C_UpdateTownData);
                break;
            case ProtocolID.M2C_SetTownMonster:
                M2C_SetTownMonster(ptl as M2C_SetTownMonster);
                break;
            case ProtocolID.M2C_AttackTownMonster:
                M2C_AttackTownMonster(ptl as M2C_AttackTownMonster);
                break;
            case ProtocolID.M2C_HeroLevelUpgrade:
                M2C_HeroLevelUpgrade(ptl as M2C_HeroLevelUpgrade);
                break;
            case ProtocolID.M2C_GetAchievementAward:
                M2C_GetAchievementAward(ptl as M2C_GetAchievementAward);
                break;
            case ProtocolID.M2C_SetCocData:
                M2C_SetCocData(ptl as M2C_SetCocData);
                break;
            case ProtocolID.M2C_HeroAddFeel:
                M2C_HeroAddFeel(ptl as M2C_HeroAddFeel);
                break;
            case ProtocolID.M2C_SetIntroMessage:
                M2C_SetIntroMessage(ptl as M2C_SetIntroMessage);
                break;
            case ProtocolID.M2C_UpdateDialogDatas:
                M2C_UpdateDialogDatas(ptl as M2C_UpdateDialogDatas);
                break;
            case ProtocolID.M2C_UpdateDrawActivityDatas:
                M2C_UpdateDrawActivityDatas(ptl as M2C_UpdateDrawActivityDatas);
                break;
            case ProtocolID.M2C_DelMail:
                M2C_DelMail(ptl as M2C_DelMail);
                break;
            case ProtocolID.M2C_SendMail:
                M2C_SendMail(ptl as M2C_SendMail);
                break;
            case ProtocolID.M2C_RankUpHero:
                M2C_RankUpHero(ptl as M2C_RankUpHero);
                break;
            case ProtocolID.M2C_HeroSkillLevelUp:
                M2C_HeroSkillLevelUp(ptl as M2C_HeroSkillLevelUp);
                break;
            case ProtocolID.M2C_AtouTeamHero:
                M2C_AtouTeamHero(ptl as M2C_AtouTeamHero);
                break;
            case ProtocolID.M2C_UpdateAwardRecord:
                M2C_UpdateAwardRecord(ptl as M2C_UpdateAwardRecord);
                break;
            case ProtocolID.M2C_GetExploreResult:
                M2C_GetExploreResult(ptl as M2C_GetExploreResult);
                break;
            case ProtocolID.M2C_FastGet:
                M2C_FastGet(ptl as M2C_FastGet);
                break;
            case ProtocolID.M2C_GetExploreTreasure:
                M2C_GetExploreTreasure(ptl as M2C_GetExploreTreasure);
                break;
            case ProtocolID.M2C_ProduceContinueCode:
                M2C_ProduceContinueCode(ptl as M2C_ProduceContinueCode);
                break;
            case ProtocolID.M2C_MonthLogin:
                M2C_MonthLogin(ptl as M2C_MonthLogin);
                break;
            case ProtocolID.M2C_GetMailAward:
                M2C_GetMailAward(ptl as M2C_GetMailAward);
                break;
            case ProtocolID.M2C_GetListMailAward:
                M2C_GetListMailAward(ptl as M2C_GetListMailAward);
                break;
            case ProtocolID.M2C_GetDrawInfo:
                M2C_GetDrawInfo(ptl as M2C_GetDrawInfo);
                break;
            case ProtocolID.M2C_GetMineralWarData:
                M2C_GetMineralWarData(ptl as M2C_GetMineralWarData);
                break;
            case ProtocolID.M2C_AddNewMineralWarData:
                M2C_AddNewMineralWarData(ptl as M2C_AddNewMineralWarData);
                break;
            case ProtocolID.M2C_UpdateMiningEvent:
                M2C_UpdateMiningEvent(ptl as M2C_UpdateMiningEvent);
                break;
            case ProtocolID.M2C_MiningEventFinish:
                M2C_MiningEventFinish(ptl as M2C_MiningEventFinish);
                break;
            case ProtocolID.M2C_MiningEventDestiny:
                M2C_MiningEventDestiny(ptl as M2C_MiningEventDestiny);
                break;
            case ProtocolID.M2C_UpdateMineralWarParty:
                M2C_UpdateMineralWarParty(ptl as M2C_UpdateMineralWarParty);
                break;
            case ProtocolID.M2C_UpdateMineralWar:
                M2C_UpdateMineralWar(ptl as M2C_UpdateMineralWar);
                break;
            case ProtocolID.M2C_GetAllMineralData:
                M2C_GetAllMineralData(ptl as M2C_GetAllMineralData);
                break;
            case ProtocolID.M2C_GetTowerData:
                M2C_GetTowerData(ptl as M2C_GetTowerData);
                break;
            case ProtocolID.M2C_SetTowerPlayer:
                M2C_SetTowerPlayer(ptl as M2C_SetTowerPlayer);
                break;
            case ProtocolID.M2C_GetTowerSupporterDatas:
                M2C_GetTowerSupporterDatas(ptl as M2C_GetTowerSupporterDatas);
                break;
            case ProtocolID.M2C_GetDrawEquipInfo:
                M2C_GetDrawEquipInfo(ptl as M2C_GetDrawEquipInfo);
                break;
            case ProtocolID.M2C_GetDrawItemInfo:
                M2C_GetDrawItemInfo(ptl as M2C_GetDrawItemInfo);
                break;
            case ProtocolID.M2C_SendOpenBox:
                M2C_SendOpenBox(ptl as M2C_SendOpenBox);
                break;
            case ProtocolID.M2C_UseFragmentItem:
                M2C_UseFragmentItem(ptl as M2C_UseFragmentItem);
                break;
            case ProtocolID.M2C_Equips:
                M2C_Equips(ptl as M2C_Equips);
                break;
            case ProtocolID.M2C_EquipLock:
                M2C_EquipLock(ptl as M2C_EquipLock);
                break;
            case ProtocolID.M2C_EquipMerge:
                M2C_EquipMerge(ptl as M2C_EquipMerge);
                break;
            case ProtocolID.M2C_HeroSwitchEquip:
                M2C_HeroSwitchEquip(ptl as M2C_HeroSwitchEquip);
                break;
            case ProtocolID.M2C_RankUpEquip:
                M2C_RankUpEquip(ptl as M2C_RankUpEquip);
                break;
            case ProtocolID.M2C_SellEquipS:
                M2C_SellEquipS(ptl as M2C_SellEquipS);
                break;
            case ProtocolID.M2C_EquipUpdateElement:
                M2C_EquipUpdateElement(ptl as M2C_EquipUpdateElement);
                break;
            case ProtocolID.M2C_EquipExceed:
                M2C_EquipExceed(ptl as M2C_EquipExceed);
                break;
            case ProtocolID.M2C_EquipDisintegration:
                M2C_EquipDisintegration(ptl as M2C_EquipDisintegration);
                break;
            case ProtocolID.M2C_HeroEquip:
                M2C_HeroEquip(ptl as M2C_HeroEquip);
                break;
            case ProtocolID.M2C_HeroLevelLimitUp:
                M2C_HeroLevelLimitUp(ptl as M2C_HeroLevelLimitUp);
                break;
            case ProtocolID.M2C_SendGiftItem:
                M2C_SendGiftItem(ptl as M2C_SendGiftItem);
                break;
            case ProtocolID.M2C_SendTutorFlag:
                M2C_SendTutorFlag(ptl as M2C_SendTutorFlag);
                break;
            case ProtocolID.M2C_GetWorldBossRank:
                M2C_GetWorldBossRank(ptl as M2C_GetWorldBossRank);
                break;
            case ProtocolID.M2C_GetActivityWorldBossRank:
                M2C_GetActivityWorldBossRank(ptl as M2C_GetActivityWorldBossRank);
                break;
            case ProtocolID.M2C_UpdateWorldBoss:
                M2C_UpdateWorldBoss(ptl as M2C_UpdateWorldBoss);
                break;
            case ProtocolID.M2C_UpdateActivityWorldBoss:
                M2C_UpdateActivityWorldBoss(ptl as M2C_UpdateActivityWorldBoss);
                break;
            case ProtocolID.M2C_TriggerEncounterBattle:
                M2C_TriggerEncounterBattle(ptl as M2C_TriggerEncounterBattle);
                break;
            case ProtocolID.M2C_UpdateEncounterBoss:
                M2C_UpdateEncounterBoss(ptl as M2C_UpdateEncounterBoss);
                break;
            case ProtocolID.M2C_CheckOpenEncounterBattleItem:
                M2C_CheckOpenEncounterBattleItem(ptl as M2C_CheckOpenEncounterBattleItem);
                break;
            case ProtocolID.M2C_GetPVPRank:
                M2C_GetPVPRank(ptl as M2C_GetPVPRank);
                break;
            case ProtocolID.M2C_GetBattlePlayer:
                M2C_GetBattlePlayer(ptl as M2C_GetBattlePlayer);
                break;
            case ProtocolID.M2C_GetPVPAllRank:
                M2C_GetPVPAllRank(ptl as M2C_GetPVPAllRank);
                break;
            case ProtocolID.M2C_StartPVPFight:
                M2C_StartPVPFight(ptl as M2C_StartPVPFight);
                break;
            case ProtocolID.M2C_GetTreasureChest:
                M2C_GetTreasureChest(ptl as M2C_GetTreasureChest);
                break;
            case ProtocolID.M2C_PVPFightResult:
                M2C_PVPFightResult(ptl as M2C_PVPFightResult);
                break;
            case ProtocolID.M2C_PayAddChallengeNum:
                M2C_PayAddChallengeNum((M2C_PayAddChallengeNum)ptl);
                break;
            // The case is M2C_RequestMate but the handler is named M2C_RequsetMate. The handler's
            // name is spelled differently from the message type it receives.
            case ProtocolID.M2C_RequestMate:
                M2C_RequsetMate(ptl as M2C_RequestMate);
                break;
            case ProtocolID.M2C_GetSetPointActivity:
                M2C_GetSetPointActivity(ptl as M2C_GetSetPointActivity);
                break;
            case ProtocolID.M2C_DBAwardSetPoint:
                M2C_DBAwardSetPoint(ptl as M2C_DBAwardSetPoint);
                break;
            case ProtocolID.M2C_BuyItemBossKey:
                M2C_BuyItemBossKey(ptl as M2C_BuyItemBossKey);
                break;
            case ProtocolID.M2C_GetFightBossInfo:
                M2C_GetFightBossInfo(ptl as M2C_GetFightBossInfo);
                break;
            case ProtocolID.M2C_FightBossProbUpData:
                M2C_FightBossProbUpData(ptl as M2C_FightBossProbUpData);
                break;
            case ProtocolID.M2C_UseAPItem:
                M2C_UseAPItem(ptl as M2C_UseAPItem);
                break;
            case ProtocolID.M2C_GetGuildData:
                M2C_GetGuildData((M2C_GetGuildData)ptl);
                break;
            case ProtocolID.M2C_GetGuildInfoData:
                M2C_GetGuildInfoData((M2C_GetGuildInfoData)ptl);
                break;
            case ProtocolID.M2C_CreateGuild:
                M2C_CreateGuild((M2C_CreateGuild)ptl);
                break;
            case ProtocolID.M2C_JoinGuild:
                M2C_JoinGuild((M2C_JoinGuild)ptl);
                break;
            case ProtocolID.M2C_GuildApply:
                M2C_GuildApply((M2C_GuildApply)ptl);
                break;
            case ProtocolID.M2C_GuildApplyCheck:
                M2C_GuildApplyCheck((M2C_GuildApplyCheck)ptl);
                break;
            case ProtocolID.M2C_AssignGuildMember:
                M2C_AssignGuildMember((M2C_AssignGuildMember)ptl);
                break;
            case ProtocolID.M2C_ExpelGuildMember:
                M2C_ExpelGuildMember((M2C_ExpelGuildMember)ptl);
                break;
            case ProtocolID.M2C_QuitTheGuild:
                M2C_QuitTheGuild((M2C_QuitTheGuild)ptl);
                break;
            case ProtocolID.M2C_GuildEdit:
                M2C_GuildEdit((M2C_GuildEdit)ptl);
                break;
            case ProtocolID.M2C_GetGuildMemberInfoData:
                M2C_GetGuildMemberInfoData((M2C_GetGuildMemberInfoData)ptl);
                break;
            case ProtocolID.M2C_DonateToGuild:
                M2C_DonateToGuild((M2C_DonateToGuild)ptl);
                break;
            case ProtocolID.M2C_GuildSetGymMachine:
                M2C_GuildSetGymMachine((M2C_GuildSetGymMachine)ptl);
                break;
            case ProtocolID.M2C_GuildGymRefueling:
                M2C_GuildGymRefueling((M2C_GuildGymRefueling)ptl);
                break;
            case ProtocolID.M2C_GetGuildMemberGymData:
                M2C_GetGuildMemberGymData((M2C_GetGuildMemberGymData)ptl);
                break;
            case ProtocolID.M2C_GuildMemberGymHeroFuel:
                M2C_GuildMemberGymHeroFuel((M2C_GuildMemberGymHeroFuel)ptl);
                break;
            case ProtocolID.M2C_GuildGymRandomFuel:
                M2C_GuildGymRandomFuel((M2C_GuildGymRandomFuel)ptl);
                break;
            case ProtocolID.M2C_BuyGuildGymMachine:
                M2C_BuyGuildGymMachine((M2C_BuyGuildGymMachine)ptl);
                break;
            case ProtocolID.M2C_SettleGuildGymMachines:
                M2C_SettleGuildGymMachines((M2C_SettleGuildGymMachines)ptl);
                break;
            case ProtocolID.M2C_AddGuildCurrencyByItem:
                M2C_AddGuildCurrencyByItem((M2C_AddGuildCurrencyByItem)ptl);
                break;
            case ProtocolID.M2C_DeductGuildCurrency:
                M2C_DeductGuildCurrency((M2C_DeductGuildCurrency)ptl);
                break;
            case ProtocolID.M2C_GetSwitchCommodityDatas:
                M2C_GetSwitchCommodityDatas((M2C_GetSwitchCommodityDatas)ptl);
                break;
            case ProtocolID.M2C_SwitchCommodity:
                M2C_SwitchCommodity((M2C_SwitchCommodity)ptl);
                break;
            case ProtocolID.M2C_GetReleaseActivityChapterReward:
                M2C_GetReleaseActivityChapterReward((M2C_GetReleaseActivityChapterReward)ptl);
                break;
            case ProtocolID.M2C_SwitchFragment:
                M2C_SwitchFragment((M2C_SwitchFragment)ptl);
                break;
            case ProtocolID.M2C_IAPResult:
                M2C_IAPResult((M2C_IAPResult)ptl);
                break;
            case ProtocolID.M2C_UpdateActivityPurchase:
                M2C_UpdateActivityPurchase((M2C_UpdateActivityPurchase)ptl);
                break;
            case ProtocolID.M2C_PurchaseActivityItems:
                M2C_PurchaseActivityItems((M2C_PurchaseActivityItems)ptl);
                break;
        }
    }

    /// <summary>
    /// HandleProtocol does not close the overlay for this ID, because this message is one of the
    /// startup messages the main screen waits for. The handler loads the data, may play the
    /// greeting, refreshes the main screen and marks its Self slot.
    /// </summary>
    public void M2C_SelfData(M2C_SelfData recvparam)
    {
        // Must come first, because both the voice lookup below and the main screen's LoadSelfData
        // read what it stores, including m_ChatPicXid.
        GData.PlayerParams.LoadSelfData(recvparam);

        // 進入遊戲第一次的問候語（需等到解除教學狀態）
        _HEROVOICE_ hero_voice = _GAMEDATA_<uint, _HEROVOICE_>.GetData(GData.PlayerParams.m_ChatPicXid);
        // The login greeting is skipped only while the player is still in the tutorial and the
        // town-tutorial flag is set; both must hold to stay silent.
        bool tutorialflag = (GData.PlayerParams.CheckTutorFlag(global::TELRELIN.Network.Protocols.GameClient.GameServer.C2M_SendTutorFlag.TUTOR_FLAG.TownWnd) != 0) && GData.IsTutorial;
        // The voice is looked up by the player's chat picture ID, so the greeting follows that
        // picture's hero. An ID missing from the voice table gives null and no sound plays.
        if ((hero_voice != null) && (tutorialflag == false))
        {
            GData.PlayVoice(GData.dataLoadManager.LoadAudioClip(hero_voice.pLoginVTalk));
        }

        // Reads the values LoadSelfData just stored, so the main screen shows the new numbers
        // before the Self slot is marked.
        m_MainScreenControll.LoadSelfData();
        // Marks the Self wait slot so the main screen can tell when all startup messages have
        // arrived.
        m_MainScreenControll.SetWaitProtocolHasArrived(MainScreenControll.WaitProtocol.Self);
    }

    /// <summary>
    /// Passes the mail records to PlayerParams.LoadMail. No mail window or icon is refreshed here.
    /// </summary>
    public void M2C_PlayerMail(M2C_PlayerMail recvparam)
    {
        GData.PlayerParams.LoadMail(recvparam.playerMailDBData);
    }

    /// <summary>
    /// Marks one mail as read by unique ID, then redraws the mail window if it is open.
    /// </summary>
    public void M2C_ReadMail(M2C_ReadMail recvparam)
    {
        // update DB
        M2C_DB_MAIL_DATA mail;
        // A mail the client does not hold is ignored; the open mail window is refreshed either
        // way.
        if (GData.PlayerParams.m_Mails.TryGetValue(recvparam.lUniqueID, out mail) == true)
        {
            // Changes the record held in the m_Mails dictionary, so the read state lasts beyond
            // this message.
            mail.SetRead(true);
        }

        // Refreshed even when the ID was not found, so the window redraws from whatever
        // PlayerParams now holds.
        if (MailWnd.g_Instance != null)
        {
            MailWnd.g_Instance.SetData();
        }
    }

    // begin mineral data
    public void M2C_GetMineralWarData(M2C_GetMineralWarData protocol)
    {
        // The window is built on first use from this message, then set active; the data type picks
        // which subview gets the data.
        if (MineralWarWnd.g_Instance == null)
        {
            // The line after this one dereferences MineralWarWnd.g_Instance, so it relies on
            // Create setting that instance from this first message.
            MineralWarWnd.Create(MainScreenControll.g_Instance.transform, protocol);
        }
        // Runs for every data type, so a hidden window is shown again whenever this message
        // arrives.
        MineralWarWnd.g_Instance.SetActive(true);
        // Types 1 and 4 open the reward view and type 3 the rival picker; any other value
        // refreshes the main view.
        if (protocol.bDataType == 1 || protocol.bDataType == 4)
        {
            // Example: a bDataType of 4 opens the reward view, just as 1 does. A value of 2 falls
            // through to SetData on the main view.
            MineralWarWnd.g_Instance.OpenMineralWarReward(protocol);
        }
        else if (protocol.bDataType == 3)
        {
            MineralWarWnd.g_Instance.OpenSelectRival(protocol);
        }
        else
        {
            MineralWarWnd.g_Instance.SetData(protocol);
        }
    }

    /// <summary>
    /// Does nothing when the mineral-war window is closed: no request is sent and the back stack is
    /// left as it is.
    /// </summary>
    public void M2C_AddNewMineralWarData(M2C_AddNewMineralWarData protocol)
    {
        // Only acts when the mineral-war window is open; a fresh data request is sent so the
        // window shows the new entry.
        if (MineralWarWnd.g_Instance != null)
        {
            MineralWarWnd.g_Instance.SetActive(true);
            // The refresh goes through MainScreenControll.g_Instance.PostPacket, so it opens the
            // loading overlay unless the main screen's delegate turns it off. The
            // M2C_GetMineralWarData reply then closes the overlay.
            C2M_GetMineralWarData send = new C2M_GetMineralWarData();
            MainScreenControll.g_Instance.PostPacket(send);

            if (TeamWnd.g_Instance != null)
            {
                // Destroying the team window by its GameObject removes it without a back-stack pop
                // of its own. The two explicit Pops below do that.
                Destroy(TeamWnd.g_Instance.gameObject);
            }
            // 參考單膽單專屬教學的回上頁
            m_MainScreenControll.m_BackEvent.Pop(); // 把 戰力情報
            m_MainScreenControll.m_BackEvent.Pop(); // 把 編輯戰力

        }
    }

    /// <summary>
    /// Returns early when the window is closed, so in that case the new mining data is not stored
    /// anywhere and no popup appears.
    /// </summary>
    public void M2C_UpdateMiningEvent(M2C_UpdateMiningEvent protocol)
    {
        if (MineralWarWnd.g_Instance == null)
        {
            return;
        }

        // Stored on the window, not in PlayerParams. SetPlayerData on the next line reads this
        // field.
        MineralWarWnd.g_Instance.m_DBMineralWar = protocol.dbMineralWarData;
        MineralWarWnd.g_Instance.SetPlayerData();

        // The mining view is reopened on its first tab only when it is already visible.
        if (MineralWarWnd.g_Instance.m_Mining.gameObject.activeSelf == true)
        {
            // Tab index 0 is passed, so the view resets to its first tab. The finish and destiny
            // handlers keep the current tab instead.
            MineralWarWnd.g_Instance.OpenMiningWnd(0);
        }

        // 尋寶成功的訊息
        PopupWnd.Create(
            212u,
             PopupWnd.MainType.Alert, PopupWnd.MinorType.Message,
            null, null, null).SetMessageData(10537u);
    }

    /// <summary>
    /// Shows a popup built from the event table, then refreshes the mining view on the same tab.
    /// The popup comes before the window check, so it appears even when the window is closed.
    /// </summary>
    public void M2C_MiningEventFinish(M2C_MiningEventFinish protocol)
    {
        // The event ID chooses a table row. A missing row skips the popup, but the window is still
        // refreshed below.
        _MININGEVENT_ data = _GAMEDATA_<uint, _MININGEVENT_>.GetData(protocol.uEventID);
        string message = string.Empty;
        if (data != null)
        {
            // Positive and negative values choose different strings; a zero value leaves the
            // message empty and no popup is shown.
            if (data.Val1 > 0)
            {
                // Example: Val1 of 5 formats string 10539 with 5. A Val1 of -3 formats string
                // 10540 with -3, minus sign included.
                message = string.Format(_STRINGDATA_.GetString(10539), data.Val1 );
            }
            if (data.Val1 < 0)
            {
                message = string.Format(_STRINGDATA_.GetString(10540), data.Val1 );
            }

            if (string.IsNullOrEmpty(message) == false)
            {
                PopupWnd messageWnd = PopupWnd.Create(
                        212u,
                        PopupWnd.MainType.Alert, PopupWnd.MinorType.Message,
                        null, null, null);
                messageWnd.SetMessageData(message );
            }
        }

        // From here on the handler only needs the window. With the window closed, the new data in
        // this message is dropped after the popup.
        if (MineralWarWnd.g_Instance == null)
        {
            return;
        }

        MineralWarWnd window = MineralWarWnd.g_Instance;
        window.m_DBMineralWar = protocol.dbMineralWarData;
        MineralWarWnd.g_Instance.SetPlayerData();

        // Reopens the mining view on the tab the player last chose, so the view stays where it
        // was.
        MineralWarWnd.g_Instance.OpenMiningWnd(window.m_Mining.m_BtnIndex);
    }

    /// <summary>
    /// Same refresh as the finish handler but with no popup, and nothing at all happens when the
    /// window is closed.
    /// </summary>
    public void M2C_MiningEventDestiny(M2C_MiningEventDestiny protocol)
    {
        if (MineralWarWnd.g_Instance == null)
        {
            return;
        }

        MineralWarWnd window = MineralWarWnd.g_Instance;
        window.m_DBMineralWar = protocol.dbMineralWarData;
        MineralWarWnd.g_Instance.SetPlayerData();

        MineralWarWnd.g_Instance.OpenMiningWnd(window.m_Mining.m_BtnIndex);
    }

    /// <summary>
    /// Stores the party data and refreshes the player summary only. No mining view is reopened, so
    /// the current view stays as it is.
    /// </summary>
    public void M2C_UpdateMineralWarParty(M2C_UpdateMineralWarParty protocol)
    {
        if (MineralWarWnd.g_Instance == null)
        {
            return;
        }

        MineralWarWnd window = MineralWarWnd.g_Instance;
        window.m_DBMineralWar = protocol.dbMineralWarData;
        MineralWarWnd.g_Instance.SetPlayerData();
    }

    /// <summary>
    /// Unlike the nearby handlers, this replaces the war list and the city tables through
    /// UpMineralWarInfo, not the single m_DBMineralWar field.
    /// </summary>
    public void M2C_UpdateMineralWar(M2C_UpdateMineralWar protocol)
    {
        if (MineralWarWnd.g_Instance == null)
        {
            return;
        }

        MineralWarWnd window = MineralWarWnd.g_Instance;
        // ToList copies the array into a new list, so the window holds its own list and not the
        // message's array.
        window.UpMineralWarInfo(protocol.dbMineralWarDatas.ToList(),
            protocol.cityMineralDictionary, protocol.cityMineralContribution);

        window.SetPlayerData();
    }
    /// <summary>
    /// Only the camp-reward subview receives this data. The rest of the window and PlayerParams are
    /// left unchanged.
    /// </summary>
    public void M2C_GetAllMineralData(M2C_GetAllMineralData protocol)
    {
        if (MineralWarWnd.g_Instance == null)
        {
            return;
        }

        MineralWarWnd.g_Instance.m_CampReward.SetData(protocol);
    }
    // end mineral data

    public void M2C_GetTowerData(M2C_GetTowerData protocol)
    {
        // Tower data is kept only in the tower window. With that window closed, the message
        // changes nothing on the client.
        if (TowerWnd.g_Instance != null)
        {
            TowerWnd.g_Instance.SetData(protocol);
        }
    }

    /// <summary>
    /// Passes only the player list, so ReSetData changes the players and keeps whatever else
    /// SetData last set.
    /// </summary>
    public void M2C_SetTowerPlayer(M2C_SetTowerPlayer protocol)
    {
        if (TowerWnd.g_Instance != null)
        {
            TowerWnd.g_Instance.ReSetData(protocol.dbTowerPlayerDatas);
        }
    }

    /// <summary>
    /// Supporter lists go to the team window, not the tower window, because supporters are picked
    /// while building a team.
    /// </summary>
    public void M2C_GetTowerSupporterDatas(M2C_GetTowerSupporterDatas protocol)
    {
        if (TeamWnd.g_Instance != null)
        {
            TeamWnd.g_Instance.SetTowerSupporters(protocol.dbTowerPlayerDatas);
        }
    }

    /// <summary>
    /// Batch form of M2C_ReadMail. It marks each listed mail read by unique ID, skips IDs not held,
    /// and refreshes no window.
    /// </summary>
    public void M2C_ReadMailList(M2C_ReadMailList recvparam)
    {
        // update DB
        if (recvparam.mMailS.Length == 0)
        {
            return;
        }

        foreach (M2C_DB_MAIL_DATA mail_data in recvparam.mMailS)
        {
            M2C_DB_MAIL_DATA target = null;
            // Lookup is by unique ID, so a mail that was deleted locally is skipped without error.
            if (GData.PlayerParams.m_Mails.TryGetValue(mail_data.lUniqueID, out target) == true)
            {
                target.SetRead(true);
            }
        }
    }

    /// <summary>
    /// This message is excluded from closing the overlay in HandleProtocol. On success the two
    /// requests sent here open their own overlays through PostPacket.
    /// </summary>
    public void M2C_ResponseMapLogin(M2C_MapLogin protocol)
    {
        // On success the account is saved, then government data and self data are requested in
        // that order.
        if (protocol.is_succeeded == true)
        {
            // The name saved to PlayerPrefs comes from gameMainObject.m_Account, not from the
            // account string that was sent in the login request.
            PlayerPrefs.SetString("Account", GData.gameMainObject.m_Account);

            // Government data is asked for before self data. Each reply marks its own wait slot on
            // the main screen.
            C2M_Government send = new C2M_Government();
            PostPacket(send);

            C2M_RequestSelfData send0 = new C2M_RequestSelfData();
            PostPacket(send0);
        }
        else
        {
            // Fail
            // MapServer已經決定拒絕，將會對client發出斷線，故client端這邊確認登入失敗後，也關閉socket通道
            m_networkControll.CloseConnect();
            // Called after CloseConnect, so the socket is already closed when GData's disconnect
            // handling runs.
            GData.OnDisconnect();
        }
    }

    /// <summary>
    /// Stores the new resource totals and then pushes them to every window that shows money. Each
    /// window is checked separately, so several can update from one message.
    /// </summary>
    public void M2C_Resources(M2C_Resources recvparam)
    {
        GData.PlayerParams.LoadResources(recvparam);
        // Dereferenced without a guard, so this handler relies on the main screen loaded at
        // startup.
        m_MainScreenControll.LoadSelfData();
        // Only a hero-detail screen on top gets its money display refreshed; the other money
        // windows update when they are open.
        if (m_MainScreenControll.m_NowWnd != null)
        {
            // m_NowWnd is the window on top. GetComponent returns null when that window is not a
            // hero-detail window, and then only the other checks below apply.
            HeroDetailWnd wnd = m_MainScreenControll.m_NowWnd.GetComponent<HeroDetailWnd>();
            if (wnd != null) wnd.UpdateOwnedMoney();
        }

        if (EquipDisintegrationWnd.g_Instance != null)
        {
            EquipDisintegrationWnd.g_Instance.UpdateNowMoney();
        }

        if (EquipSellWnd.g_Instance != null)
        {
            EquipSellWnd.g_Instance.UpdateNowMoney();
        }

        if (GoldChainWnd.g_Instance != null)
        {
            GoldChainWnd.g_Instance.UpdateNowMoney();
        }

        if (MineralWarWnd.g_Instance != null)
        {
            MineralWarWnd.g_Instance.UpdateNowMoney();
        }
    }

    /// <summary>
    /// The message's own fields are not read here. Both views redraw the team figures from data
    /// they already hold.
    /// </summary>
    public void M2C_UpdateLastUseParty(M2C_UpdateLastUseParty recvparam)
    {
        if (m_MainScreenControll != null)
        {
            m_MainScreenControll.SetTeamHeroSD();
        }

        if (MainMapWnd.g_Instance != null)
        {
            MainMapWnd.g_Instance.SetTeamHeroSD();
        }
    }

    /// <summary>
    /// HandleProtocol has already closed the overlay and sent OnTimeout to its target before this
    /// runs, so this handler only has to build the popup.
    /// </summary>
    public void M2C_Note(M2C_Note protocol)
    {
        // An empty title falls back to a default string.
        string title = string.IsNullOrEmpty(protocol.title) ? _STRINGDATA_.GetString(3006) : protocol.title;
        PopupWnd wnd;
        // This string ID shows a YES popup whose confirm opens the charge window; every other note
        // gets a plain OK popup.
        if (protocol.stringXID == 4213)
        {
            // The last argument, false, is passed the same way in both branches. Only the confirm
            // callback differs between the two popups.
            wnd = PopupWnd.Create(title, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message, ShowChargeWnd,
                null, null, false);
        }
        else
        {
            wnd = PopupWnd.Create(title, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message, null, null, null, false);
        }
        // A nonzero string ID wins over the free-text note.
        if (protocol.stringXID != 0)
        {
            // Example: a stringXID of 4213 with some note text shows string 4213's text and a
            // confirm that opens the charge window. A stringXID of 0 shows the note text with a
            // plain popup.
            wnd.SetMessageData(protocol.stringXID);
        }
        else
        {
            wnd.SetMessageData(protocol.note);
        }
    }

    /// <summary>
    /// Returns true so the popup closes after the charge window opens.
    /// </summary>
    bool ShowChargeWnd()
    {
        // Creates the charge window each time the confirm is pressed. Nothing here checks whether
        // one is already open.
        ChargeWnd.CreateChargeWnd();
        return true;
    }

    /// <summary>
    /// Stores the heroes, makes sure each has a hero-book entry, then refreshes the main screen and
    /// marks its Hero wait slot.
    /// </summary>
    public void M2C_UpdateHeros(M2C_UpdateHeros recvparam)
    {
        // Runs before the book loop, so hero data is stored even if adding a book entry fails.
        GData.PlayerParams.UpdateHero(recvparam.dbHeroDatas);

        // Every hero received gets a hero-book entry if it has none, so the collection view sees
        // heroes gained by any path.
        foreach (DB_HERO_DATA data in recvparam.dbHeroDatas)
        {
            if (GData.PlayerParams.m_HeroBookList.ContainsKey(data.heroID) == false)
            {
                // Keyed by hero type ID, not unique ID, so two copies of one hero share one book
                // entry.
                GData.PlayerParams.m_HeroBookList.Add(data.heroID, DB_HEROBOOK_DATA.CreateHeroBook(data.heroID));
            }
        }

        // Guarded here, unlike some other handlers, so a hero update that arrives without a main
        // screen still stores data and book entries.
        if (m_MainScreenControll != null)
        {
            m_MainScreenControll.LoadSelfData();
            m_MainScreenControll.SetWaitProtocolHasArrived(MainScreenControll.WaitProtocol.Hero);
        }
    }

    /// <summary>
    /// Stores the equipment list and marks the Equip wait slot, which is one of the startup
    /// messages the main screen waits for.
    /// </summary>
    public void M2C_Equips(M2C_Equips recvparam)
    {
        GData.PlayerParams.UpdateEquip(recvparam.equips);
        if (m_MainScreenControll != null)
        {
            m_MainScreenControll.LoadSelfData();
            m_MainScreenControll.SetWaitProtocolHasArrived(MainScreenControll.WaitProtocol.Equip);
        }
    }

    /// <summary>
    /// Stores the item list and marks the Item wait slot, the same way as the equipment handler.
    /// </summary>
    public void M2C_Items(M2C_Items recvparam)
    {
        GData.PlayerParams.UpdateItemData(recvparam.items);
        if (m_MainScreenControll != null)
        {
            m_MainScreenControll.LoadSelfData();
            m_MainScreenControll.SetWaitProtocolHasArrived(MainScreenControll.WaitProtocol.Item);
        }
    }

    /// <summary>
    /// Stores map data only. No window refresh and no wait slot are tied to this message.
    /// </summary>
    public void M2C_Maps(M2C_Maps recvparam)
    {
        GData.PlayerParams.UpdateMapData(recvparam.maps);
    }

    /// <summary>
    /// The battle scene gets the map before PlayerParams is updated, so SetPlayerPrefs sees the
    /// message's map record, not a merged copy.
    /// </summary>
    public void M2C_UpdateMap(M2C_UpdateMap recvparam)
    {
        if (BattleMain._instance != null)
        {
            BattleMain._instance.SetPlayerPrefs(recvparam.map);
        }

        // Wrapped in a one-element array so the same UpdateMapData method serves both single
        // updates and full lists.
        GData.PlayerParams.UpdateMapData(new DB_MAP_DATA[] { recvparam.map });
    }


    /// <summary>
    /// Receiving this ID still closes the loading overlay in HandleProtocol before this empty body
    /// runs.
    /// </summary>
    public void M2C_ExploreCmd(M2C_ExploreCmd protocol)
    {
    }

    /// <summary>
    /// Public helper shared by the explore update and explore finish handlers. It merges the given
    /// records into m_ExploreDataS by ExploreID.
    /// </summary>
    public void UpdateExploreData(DB_EXPLORE_DATA[] ExploreDataS)
    {
        foreach (DB_EXPLORE_DATA Explore in ExploreDataS)
        {
            // Same-ID entries are replaced by remove and add, so the newest server copy wins and
            // Add never hits a duplicate key.
            if (GData.PlayerParams.m_ExploreDataS.ContainsKey(Explore.ExploreID) == true)
            {
                // Remove followed by Add leaves the same final state as assigning through the
                // indexer: one entry per ID, holding the newest record.
                GData.PlayerParams.m_ExploreDataS.Remove(Explore.ExploreID);
                GData.PlayerParams.m_ExploreDataS.Add(Explore.ExploreID, Explore);
            }
            else
            {
                GData.PlayerParams.m_ExploreDataS.Add(Explore.ExploreID, Explore);
            }
        }
    }

    /// <summary>
    /// Same merge as UpdateExploreData, for the bonus records, keyed by uExploreID.
    /// </summary>
    public void UpdateExploreBonusData(DB_EXPLOREBONUS_DATA[] ExploreBonusDataS)
    {
        foreach (DB_EXPLOREBONUS_DATA ExploreBonus in ExploreBonusDataS)
        {
            if (GData.PlayerParams.m_ExploreBonusDataS.ContainsKey(ExploreBonus.uExploreID) == true)
            {
                GData.PlayerParams.m_ExploreBonusDataS.Remove(ExploreBonus.uExploreID);
                GData.PlayerParams.m_ExploreBonusDataS.Add(ExploreBonus.uExploreID, ExploreBonus);
            }
            else
            {
                GData.PlayerParams.m_ExploreBonusDataS.Add(ExploreBonus.uExploreID, ExploreBonus);
            }
        }
    }

    /// <summary>
    /// Stores both record sets before the window reads them, then marks the Explore wait slot
    /// whether or not the window is open.
    /// </summary>
    public void M2C_UpdateExploreData(M2C_UpdateExploreData protocol)
    {
        UpdateExploreData(protocol.ExploreDataS);
        UpdateExploreBonusData(protocol.ExploreBonusDataS);

        if (ExploreWnd.g_Instance != null)
        {
            // SetData runs before the type checks, so the finish or choice view opens on data that
            // is already current.
            ExploreWnd.g_Instance.SetData();

            // Type 2 jumps the open window to the finish view for these entries, and type 3
            // returns it to the choice view.
            if (protocol.cType == 2)
            {
                ExploreWnd.g_Instance.SpeedGoToExploreFinish(protocol.ExploreDataS);
            }
            if (protocol.cType == 3)
            {
                ExploreWnd.g_Instance.ReturnChoice(null);
            }
        }

        if (m_MainScreenControll != null)
        {
            m_MainScreenControll.SetWaitProtocolHasArrived(MainScreenControll.WaitProtocol.Explore);
        }
    }

    /// <summary>
    /// Stores the records, then lets an open explore window show the whole result message. A closed
    /// window still gets the stored data.
    /// </summary>
    public void M2C_ExploreFinish(M2C_ExploreFinish protocol)
    {
        UpdateExploreData(protocol.ExploreDataS);
        UpdateExploreBonusData(protocol.ExploreBonusDataS);

        if (ExploreWnd.g_Instance != null)
        {
            ExploreWnd.g_Instance.Result(protocol);
        }
    }

    /// <summary>
    /// Merges each tech record by lTID, then redraws the tech window if it is open.
    /// </summary>
    public void M2C_UpdateTech(M2C_UpdateTech protocol)
    {
        foreach (DB_TECH_DATA _Tech in protocol.TechData)
        {
            // Existing tech entries are removed first so Add does not throw on a duplicate key.
            if (GData.PlayerParams.m_TechDataS.ContainsKey(_Tech.lTID) == true)
            {
                GData.PlayerParams.m_TechDataS.Remove(_Tech.lTID);
            }
            GData.PlayerParams.m_TechDataS.Add(_Tech.lTID, _Tech);
        }
        if (GoldChainWnd.g_Instance != null)
        {
            GoldChainWnd.g_Instance.SetData();
        }
    }

    /// <summary>
    /// Merges event-book records by lEID and redraws the library window, which also shows collected
    /// equipment.
    /// </summary>
    public void M2C_UpdateEventBook(M2C_UpdateEventBook protocol)
    {
        foreach (DB_EVENTBOOK_DATA _Event in protocol.EventBookData)
        {
            if (GData.PlayerParams.m_EventBookDataS.ContainsKey(_Event.lEID) == true)
            {
                GData.PlayerParams.m_EventBookDataS.Remove(_Event.lEID);
            }
            GData.PlayerParams.m_EventBookDataS.Add(_Event.lEID, _Event);
        }
        if (LibraryWnd.g_Instance != null)
        {
            LibraryWnd.g_Instance.SetData();
        }
    }

    /// <summary>
    /// Merges collected-equipment records by uEquipID. Each record's rank string is converted
    /// before it is stored, and the library window is redrawn.
    /// </summary>
    public void M2C_UpdateCollectEquip(M2C_UpdateCollectEquip protocol)
    {
        foreach (DB_COLLECT_EQUIP_DATA _Equip in protocol.CollectEquipData)
        {
            // The rank string is parsed into its stored form before the entry is kept.
            _Equip.StrTransHaveRank(_Equip.sHaveRank);
            if (GData.PlayerParams.m_CollectEquipDataS.ContainsKey(_Equip.uEquipID) == true)
            {
                GData.PlayerParams.m_CollectEquipDataS.Remove(_Equip.uEquipID);
            }
            GData.PlayerParams.m_CollectEquipDataS.Add(_Equip.uEquipID, _Equip);
        }
        if (LibraryWnd.g_Instance != null)
        {
            LibraryWnd.g_Instance.SetData();
        }
    }

    /// <summary>
    /// Replaces the stored limit data outright. No window reacts to this message.
    /// </summary>
    public void M2C_UpdateIabLimit(M2C_UpdateIabLimit protocol)
    {
        GData.PlayerParams.m_DBIabLimitData = protocol.cIabLimitData;
    }

    /// <summary>
    /// After the clear, every tech entry is gone until a later M2C_UpdateTech adds them back.
    /// </summary>
    public void M2C_TechReset(M2C_TechReset protocol)
    {
        // A reset clears every tech entry locally; the server sends no list for it.
        GData.PlayerParams.m_TechDataS.Clear();
        if (GoldChainWnd.g_Instance != null)
        {
            GoldChainWnd.g_Instance.SetData();
        }
    }

    /// <summary>
    /// Hero data is not stored here. The whole message goes to the level-up window, so with that
    /// window closed this handler does nothing.
    /// </summary>
    public void M2C_HeroLevelUpgrade(M2C_HeroLevelUpgrade protocol)
    {
        if (HeroLevelUpWnd.g_Instance != null)
        {
            HeroLevelUpWnd.g_Instance.ResetData(protocol);
        }
    }

    /// <summary>
    /// Receiving this ID still closes the loading overlay in HandleProtocol before this empty body
    /// runs.
    /// </summary>
    public void M2C_LoadHeroData(M2C_LoadHeroData protocol)
    {
    }

    /// <summary>
    /// ToList gives UpdateDialogDataList a new list built from the message's array.
    /// </summary>
    public void M2C_UpdateDialogDatas(M2C_UpdateDialogDatas protocol)
    {
        GData.PlayerParams.UpdateDialogDataList(protocol.dbDialogDatas.ToList());
    }

    /// <summary>
    /// Passes the array as it is to PlayerParams. No window is refreshed.
    /// </summary>
    public void M2C_UpdateDrawActivityDatas(M2C_UpdateDrawActivityDatas protocol)
    {
        GData.PlayerParams.UpdateDrawActivityDataList(protocol.dbDrawActivityDatas);
    }

    /// <summary>
    /// Stores the intro text and then confirms with a fixed popup, titled 3006 with message 4613.
    /// </summary>
    public void M2C_SetIntroMessage(M2C_SetIntroMessage protocol)
    {
        GData.PlayerParams.m_pIntro = protocol.pIntroMessage;
        PopupWnd.Create(3006u, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message, null, null, null).SetMessageData(4613u);
    }

    /// <summary>
    /// Chooses a popup or starts the battle based on cResult. When no battle starts, the loading
    /// board is closed at the end.
    /// </summary>
    public void M2C_CreateBattle(global::TELRELIN.Network.Protocols.GameClient.GameServer.M2C_CreateBattle protocol)
    {

        // Becomes true only in the success cases. It keeps the loading board open for the battle
        // scene.
        bool result = false;
        // Only 18, 19 and 20 count as success and close all windows; 20 also starts the battle.
        // Every other value, known or not, shows nothing or an error and closes the loading board.
        switch (protocol.cResult)
        {
            case 0: //主角死掉
                PopupWnd.Create(
                    2010u,
                    PopupWnd.MainType.Alert, PopupWnd.MinorType.Message,
                    null, null, null).SetMessageData(2011u);
                break;
            case 1: //缺地圖
                PopupWnd.Create(
                    2010u,
                    PopupWnd.MainType.Alert, PopupWnd.MinorType.Message,
                    null, null, null).SetMessageData(2012u);
                break;
            case 2:	// 玩家隊伍已死亡
                PopupWnd.Create(
                    2010u,
                    PopupWnd.MainType.Alert, PopupWnd.MinorType.Message,
                    null, null, null).SetMessageData(2013u);
                break;
            case 3:
                PopupWnd.Create(
                    2010u,
                    PopupWnd.MainType.Alert, PopupWnd.MinorType.Message,
                    null, null, null).SetMessageData(2014u);
                break;
            case 4:
                PopupWnd.Create(
                    2010u,
                    PopupWnd.MainType.Alert, PopupWnd.MinorType.Message,
                    null, null, null).SetMessageData(2015u);
                break;
            case 5:
                PopupWnd.Create(
                    2010u,
                    PopupWnd.MainType.Alert, PopupWnd.MinorType.Message,
                    null, null, null).SetMessageData(2016u);
                break;
            // This case shows a literal debug string instead of a string-table entry.
            case 7:
                PopupWnd.Create(
                    2010u,
                    PopupWnd.MainType.Alert, PopupWnd.MinorType.Message,
                    null, null, null).SetMessageData("opp null");
                break;
            case 6:
                PopupWnd.Create(
                    2010u,
                    PopupWnd.MainType.Alert, PopupWnd.MinorType.Message,
                    null, null, null).SetMessageData(2017u);
                break;
            // Uses the same message as case 0.
            case 8:
                PopupWnd.Create(
                    2010u,
                    PopupWnd.MainType.Alert, PopupWnd.MinorType.Message,
                    null, null, null).SetMessageData(2011u);
                break;
            case 9:     //明雷戰鬥需落後若干等級才能進戰鬥
                PopupWnd.Create(
                    2010u,
                    PopupWnd.MainType.Alert, PopupWnd.MinorType.Message,
                    null, null, null).SetMessageData(2018u);
                break;
            case 10:     //礦物戰戰鬥發生錯誤，必定有個錯字表
                PopupWnd.Create(
                    2010u,
                    PopupWnd.MainType.Alert, PopupWnd.MinorType.Message,
                    null, null, null).SetMessageData(2021u);
                break;
            case 11:     //對方目前其他人正在攻打，請稍後再攻打
                PopupWnd.Create(
                    2010u,
                    PopupWnd.MainType.Alert, PopupWnd.MinorType.Message,
                    null, null, null).SetMessageData(2022u);
                break;
            case 12:     //這副本非任何人擁有請從搜尋礦物戰開始攻打
                PopupWnd.Create(
                    2010u,
                    PopupWnd.MainType.Alert, PopupWnd.MinorType.Message,
                    null, null, null).SetMessageData(2023u);
                break;
            case 13:     //只有自己陣營的礦物戰才需要付出體力
                PopupWnd.Create(
                    2010u,
                    PopupWnd.MainType.Alert, PopupWnd.MinorType.Message,
                    null, null, null).SetMessageData(2024u);
                break;
            case 14:     // 砦消失時為重新搜尋的診斷訊息
                PopupWnd.Create(
                    2010u,
                    PopupWnd.MainType.Alert, PopupWnd.MinorType.Message,
                    null, null, null).SetMessageData(2025u);
                break;
            case 15:     // 來侵略的戰爭，需要目標存在。
                PopupWnd.Create(
                    2010u,
                    PopupWnd.MainType.Alert, PopupWnd.MinorType.Message,
                    null, null, null).SetMessageData(2026u);
                break;
            case 16:     // 你就是房東，這是去你家睡覺的訊息。
                PopupWnd.Create(
                    2010u,
                    PopupWnd.MainType.Alert, PopupWnd.MinorType.Message,
                    null, null, null).SetMessageData(2029u);
                break;
            case 21:
                PopupWnd.Create(
                    2010u,
                    PopupWnd.MainType.Alert, PopupWnd.MinorType.Message,
                    null, null, null).SetMessageData(1737u);
                break;
            case 22:
                PopupWnd.Create(
                    2010u,
                    PopupWnd.MainType.Alert, PopupWnd.MinorType.Message,
                    null, null, null).SetMessageData(2059u);
                break;
            // Cases 18 and 19 close all windows and keep the loading board open but start no
            // battle here. Only case 20 starts the coroutine.
            case 19:
                m_MainScreenControll.CloseAllWnd();
                result = true;
                break;
            case 18:
                m_MainScreenControll.CloseAllWnd();
                result = true;
                break;
            case 20:
                m_MainScreenControll.CloseAllWnd();
                // Runs on this controller, so the battle setup coroutine stops if this object is
                // destroyed before it finishes.
                StartCoroutine(BattleMain.CreateBattle(protocol));
                result = true;
                break;
            case 17: //地圖cd時間
                PopupWnd.Create(
                    2010u,
                    PopupWnd.MainType.Alert, PopupWnd.MinorType.Message,
                    null, null, null).SetMessageData(2034u);
                break;
        }
        // The loading board stays open on success so the battle scene can close it.
        if (result == false)
            LoadingBoard.Close();
    }


    /// <summary>
    /// Applies hero, item and equipment changes and the chapter value, and only then passes the
    /// message to the battle scene, so the result screen reads current data.
    /// </summary>
    public void M2C_BattleEnd(M2C_BattleEnd recvparam)
    {
        // Each part of the battle result is applied only when present; the battle scene is told
        // last, after player data is current.
        if (recvparam.saveHeros.Length > 0)
        {
            // saveHeros and updateHeros both go through AddHero, each only when non-empty.
            GData.PlayerParams.AddHero(recvparam.saveHeros);
        }
        if (recvparam.updateHeros.Length > 0)
        {
            GData.PlayerParams.AddHero(recvparam.updateHeros);
        }

        if (recvparam.saveItems.Length > 0)
        {
            GData.PlayerParams.UpdateItemData(recvparam.saveItems);
        }

        if (recvparam.saveEquips.Length > 0)
        {
            GData.PlayerParams.UpdateEquip(recvparam.saveEquips);
        }

        // A zero chapter leaves the stored value unchanged.
        if (recvparam.iReleaseActivityChapter > 0)
        {
            GData.PlayerParams.m_ReleaseActivityChapter = recvparam.iReleaseActivityChapter;
        }

        if (BattleMain._instance != null)
        {
            BattleMain._instance.BattleEnd(recvparam);
        }
    }

    /// <summary>
    /// ToList copies the ranking array into a list for the tower window. Nothing is stored in
    /// PlayerParams.
    /// </summary>
    public void M2C_GetTowerRankingData(M2C_GetTowerRankingData protocol)
    {
        if (TowerWnd.g_Instance != null)
        {
            TowerWnd.g_Instance.ShowRanking(protocol.dbTowerPlayerDatas.ToList());
        }
    }

    /// <summary>
    /// Passes the whole result to the laboratory window. With that window closed, the result is not
    /// kept.
    /// </summary>
    private void M2C_TakeSecretLabResult(M2C_TakeSecretLabResult recvparam)
    {
        if (LaboratoryWnd.g_Instance != null)
        {
            LaboratoryWnd.g_Instance.OnProcessHeroResult(recvparam);
        }
    }

    /// <summary>
    /// Loads the point totals, then refreshes the main screen's player display and any open charge
    /// window.
    /// </summary>
    public void M2C_UpdatePoint(M2C_UpdatePoint recvparam)
    {
        GData.PlayerParams.LoadPoints(recvparam);
        // Dereferenced without a guard, so this handler relies on the main screen loaded at
        // startup.
        m_MainScreenControll.UpdatePlayer();

        if (ChargeWnd.g_Instance != null)
        {
            ChargeWnd.g_Instance.UpdatePoint();
        }
    }

    /// <summary>
    /// Requested first after a successful login. The Government slot is one of the startup
    /// conditions the main screen waits for.
    /// </summary>
    public void M2C_Government(M2C_Government recvparam)
    {
        GData.PlayerParams.LoadGovernment(recvparam.governmentlist);
        m_MainScreenControll.SetWaitProtocolHasArrived(MainScreenControll.WaitProtocol.Government);
    }

    /// <summary>
    /// Handles M2C_Reload through M2C_ReloadReceived and is public, so other code can apply the
    /// same merge. It adds friends, pending requests and mails, and loads government and activity
    /// lists only when they are not empty.
    /// </summary>
    public void M2C_ReloadBase(M2C_ReloadBase protocol)
    {
        // A new friend is removed from the pending-request list before being added, so it is not
        // listed twice.
        foreach (DB_FRIEND_DATA friend in protocol.new_friends)
        {
            // m_CheckFriendList holds requests sent to the player, keyed by the other side's ID,
            // so removing by pFriendID drops the request that led to this friendship.
            GData.PlayerParams.m_CheckFriendList.Remove(friend.pFriendID);
            GData.PlayerParams.AddFriend(friend);
        }
        GData.PlayerParams.AddCheckFriendList(protocol.new_check_friends);

        // Mails are added to the existing set, not replacing it, and then the mail-award icon is
        // recomputed from the merged set.
        GData.PlayerParams.AddMail(protocol.new_mails);
        this.m_MainScreenControll.SetMailAwardIcon();

        // Empty government or activity lists keep the current data rather than clearing it.
        if (protocol.new_governments.Length > 0)
        {
            GData.PlayerParams.LoadGovernment(protocol.new_governments);
        }

        if (protocol.new_activities.Length > 0)
        {
            GData.PlayerParams.LoadActivity(protocol.new_activities);
        }

        if (FriendWnd.g_Instance != null)
        {
            FriendWnd.g_Instance.SetData();
        }

        if (m_MainScreenControll != null)
        {
            m_MainScreenControll.SetFriendRequestIcon();
        }
    }

    /// <summary>
    /// Copies the five search fields into a new friend record that is not stored in the friend
    /// list. GData.SearchResponse decides what to do with it.
    /// </summary>
    public void M2C_FriendIDSearch(M2C_FriendIDSearch recvparam)
    {
        DB_FRIEND_DATA friendData = new DB_FRIEND_DATA();
        friendData.pFriendName = recvparam.name;
        friendData.pFriendID = recvparam.invite_id;
        friendData.Leader = recvparam.Leader;
        friendData.lLoginTime = recvparam.login_time;
        friendData.iLevel = recvparam.level;

        GData.SearchResponse(friendData);
    }
    /// <summary>
    /// After the clear, the friend list holds exactly the entries in this reply, so a friend
    /// missing from it is dropped on the client.
    /// </summary>
    public void M2C_FriendSendGift(M2C_FriendSendGift recvparam)
    {
        // The friend list is fully replaced by the gift reply's list.
        GData.PlayerParams.m_Friends.Clear();
        foreach (DB_FRIEND_DATA friend in recvparam.FriendSSendGift)
        {
            GData.PlayerParams.AddFriend(friend);
        }

        if (FriendWnd.g_Instance != null)
        {
            FriendWnd.g_Instance.SetData();
        }

        if (m_MainScreenControll != null)
        {
            m_MainScreenControll.SetFriendRequestIcon();
        }
    }

    /// <summary>
    /// Passes the M2C_Reload message to M2C_ReloadBase as an M2C_ReloadBase.
    /// </summary>
    private void M2C_ReloadReceived(M2C_Reload protocol)
    {
        M2C_ReloadBase(protocol);
    }
    /// <summary>
    /// Sorts a successful request into the outgoing or incoming pending list, then refreshes the
    /// friend window, the guild member add-friend button and the request icon. The refreshes run
    /// even for an unsuccessful request.
    /// </summary>
    public void M2C_AddFriendApply(M2C_AddFriendApply recvparam)
    {
        if (recvparam.IsSucced == true)
        {
            // The direction of the request depends on which side holds the local invite ID; a
            // record with both or neither ID equal to it is ignored. Add throws if that ID is
            // already listed.
            if (recvparam.CheckFriendData.InviteID == GData.PlayerParams.m_pInviteId
                && recvparam.CheckFriendData.InviteeID != GData.PlayerParams.m_pInviteId)
            {
                // 自己送出好友申請
                GData.PlayerParams.m_CheckAddFriendList.Add(recvparam.CheckFriendData.InviteeID, recvparam.CheckFriendData);
            }
            else if (recvparam.CheckFriendData.InviteID != GData.PlayerParams.m_pInviteId
                && recvparam.CheckFriendData.InviteeID == GData.PlayerParams.m_pInviteId)
            {
                // 自己接受前送好友申請
                GData.PlayerParams.m_CheckFriendList.Add(recvparam.CheckFriendData.InviteID, recvparam.CheckFriendData);
            }
        }
        if (FriendWnd.g_Instance != null)
        {
            FriendWnd.g_Instance.SetData();
        }
        if (GuildMemberInfoWnd.g_Instance != null)
        {
            GuildMemberInfoWnd.g_Instance.SetAddFriendButtonActive();
        }
        if (m_MainScreenControll != null)
        {
            m_MainScreenControll.SetFriendRequestIcon();
        }
    }

    public void M2C_GetCheckFriend(M2C_GetCheckFriend recvparam)
    {

    }
    /// <summary>
    /// Settles one pending request: it leaves both pending lists and becomes a friend only when
    /// IsAdd is set.
    /// </summary>
    public void M2C_CheckAdd(M2C_CheckAdd recvparam)
    {
        // Both pending lists drop the entry whether the request was accepted or refused; only an
        // accepted one is added as a friend.
        GData.PlayerParams.m_CheckAddFriendList.Remove(recvparam.Friend.pFriendID);
        GData.PlayerParams.m_CheckFriendList.Remove(recvparam.Friend.pFriendID);
        if (recvparam.IsAdd)
        {
            // Keyed by pFriendID, the same key the two pending lists use, so the accepted friend
            // replaces the pending entries under one ID.
            GData.PlayerParams.m_Friends.Add(recvparam.Friend.pFriendID, recvparam.Friend);
        }
        if (FriendWnd.g_Instance != null)
        {
            FriendWnd.g_Instance.SetData();
        }
        if (m_MainScreenControll != null)
        {
            m_MainScreenControll.SetFriendRequestIcon();
        }
    }

    /// <summary>
    /// Loads the list through LoadFriend with no window refresh, unlike the other friend handlers.
    /// </summary>
    public void M2C_GetFriend(M2C_GetFriend recvparam)
    {
        GData.PlayerParams.LoadFriend(recvparam.FriendList);
    }
    /// <summary>
    /// Removes one friend by ID, then refreshes the friend window and the request icon.
    /// </summary>
    public void M2C_DelFriend(M2C_DelFriend recvparam)
    {
        GData.PlayerParams.m_Friends.Remove(recvparam.pFriendID);

        if (FriendWnd.g_Instance != null)
        {
            FriendWnd.g_Instance.SetData();
        }
        if (m_MainScreenControll != null)
        {
            m_MainScreenControll.SetFriendRequestIcon();
        }
    }
    /// <summary>
    /// Drops an incoming request, one the other player sent to this player, from m_CheckFriendList.
    /// </summary>
    public void M2C_DelOtherAdd(M2C_DelOtherAdd recvparam)
    {
        GData.PlayerParams.m_CheckFriendList.Remove(recvparam.pFriendID);
        if (FriendWnd.g_Instance != null)
        {
            FriendWnd.g_Instance.SetData();
        }
        if (m_MainScreenControll != null)
        {
            m_MainScreenControll.SetFriendRequestIcon();
        }
    }
    /// <summary>
    /// Drops an outgoing request, one this player sent, from m_CheckAddFriendList.
    /// </summary>
    public void M2C_DelAddFriend(M2C_DelAddFriend recvparam)
    {
        GData.PlayerParams.m_CheckAddFriendList.Remove(recvparam.pFriendID);
        if (FriendWnd.g_Instance != null)
        {
            FriendWnd.g_Instance.SetData();
        }
        if (m_MainScreenControll != null)
        {
            m_MainScreenControll.SetFriendRequestIcon();
        }
    }
    /// <summary>
    /// Full friend reload. It rebuilds friends, incoming and outgoing requests from scratch and
    /// marks the Friend wait slot.
    /// </summary>
    public void M2C_UpdateFriendData(M2C_UpdateFriendData recvparam)
    {
        // A full friend update clears all three lists before loading, so stale entries cannot
        // remain.
        GData.PlayerParams.m_Friends.Clear();
        GData.PlayerParams.m_CheckAddFriendList.Clear();
        GData.PlayerParams.m_CheckFriendList.Clear();

        foreach (DB_FRIEND_DATA friend in recvparam.FriendDataS)
        {
            GData.PlayerParams.AddFriend(friend);
        }

        GData.PlayerParams.AddCheckFriendList(recvparam.CheckDataS);

        GData.PlayerParams.AddCheckAddFriendList(recvparam.CheckAddDataS);

        if (FriendWnd.g_Instance != null)
        {
            FriendWnd.g_Instance.SetData();
        }

        if (m_MainScreenControll != null)
        {
            m_MainScreenControll.SetFriendRequestIcon();
            m_MainScreenControll.SetWaitProtocolHasArrived(MainScreenControll.WaitProtocol.Friend);
        }
    }

    /// <summary>
    /// Probability data only reaches an existing probability window, which this handler then shows.
    /// With no window, the data is dropped.
    /// </summary>
    public void M2C_GetDrawInfo(M2C_GetDrawInfo recvparam)
    {
        if (Probability.g_Instance != null)
        {
            Probability.g_Instance.M2C_GetDrawInfo(recvparam);
            Probability.g_Instance.SetActive(true);
        }
    }

    /// <summary>
    /// Same pattern as the hero draw info, for equipment draws.
    /// </summary>
    public void M2C_GetDrawEquipInfo(M2C_GetDrawEquipInfo recvparam)
    {
        if (Probability.g_Instance != null)
        {
            Probability.g_Instance.M2C_GetDrawEquipInfo(recvparam);
            Probability.g_Instance.SetActive(true);
        }
    }

    /// <summary>
    /// Same pattern as the hero draw info, for item draws.
    /// </summary>
    public void M2C_GetDrawItemInfo(M2C_GetDrawItemInfo recvparam)
    {
        if (Probability.g_Instance != null)
        {
            Probability.g_Instance.M2C_GetDrawItemInfo(recvparam);
            Probability.g_Instance.SetActive(true);
        }
    }

    /// <summary>
    /// Stores the drawn heroes, items and equipment, adds the bonus hero when it qualifies, and
    /// then opens the shop to play the result unless the tutorial skip flag is set.
    /// </summary>
    public void M2C_DrawCard(M2C_DrawCard recvparam)
    {
        if (recvparam.heros.Length > 0)
        {
            GData.PlayerParams.AddHero(recvparam.heros);
        }

        if (recvparam.Items.Length > 0)
        {
            GData.PlayerParams.UpdateItemData(recvparam.Items);
        }

        if (recvparam.DBEquips.Length > 0)
        {
            GData.PlayerParams.UpdateEquip(recvparam.DBEquips);
        }

        // The bonus hero is added only when it exists in the hero table and is not a repeat.
        if ((_GAMEDATA_<uint, _HERODATA_>.GetData(recvparam.additionalDBHeroData.heroID) != null) && (recvparam.isAdditionalHeroReapeat == false))
            GData.PlayerParams.AddHero(new DB_HERO_DATA[] { recvparam.additionalDBHeroData });


        // A draw sent with IsSkipEndTutorial set updates data but opens no shop screen.
        if (!recvparam.IsSkipEndTutorial)
        {
            // OpenShopWnd has to leave ShopWnd.g_Instance set, because the next line calls it with
            // no check.
            MainScreenControll.g_Instance.OpenShopWnd();
            ShopWnd.g_Instance.M2C_DrawCard(recvparam);
        }
    }

    /// <summary>
    /// Stores the granted heroes and equipment and lists the hero names after header string 2513.
    /// </summary>
    public void M2C_DeveloperHeroDraw(M2C_DeveloperHeroDraw recvparam)
    {
        if (recvparam.heros.Length > 0)
        {
            GData.PlayerParams.AddHero(recvparam.heros);
        }
        if (recvparam.DBEquips.Length > 0)
        {
            GData.PlayerParams.UpdateEquip(recvparam.DBEquips);
        }

        string msg = _STRINGDATA_.GetString(2513);

        foreach (DB_HERO_DATA hd in recvparam.heros)
        {
            // Example: heroes named P and Q give the header followed by "P   Q   ", each name
            // followed by three spaces.
            msg += hd.HeroData.pName + "   ";
        }

        PopupWnd.Create(2532u
                , PopupWnd.MainType.Alert
                , PopupWnd.MinorType.Message
                , null, null, null
                ).SetMessageData(msg);
    }

    /// <summary>
    /// Same as the hero version, for equipment only, with header string 2521.
    /// </summary>
    public void M2C_DeveloperEquipDraw(M2C_DeveloperEquipDraw recvparam)
    {
        if (recvparam.DBEquips.Length > 0)
        {
            GData.PlayerParams.UpdateEquip(recvparam.DBEquips);
        }

        string msg = _STRINGDATA_.GetString(2521);

        foreach (DB_EQUIP_DATA ed in recvparam.DBEquips)
        {
            msg += ed.EquipData.pName + "   ";
        }

        PopupWnd.Create(2532u
                , PopupWnd.MainType.Alert
                , PopupWnd.MinorType.Message
                , null, null, null
                ).SetMessageData(msg);
    }

    /// <summary>
    /// Stores the items and lists one line for each distinct item ID, after header string 2521 and
    /// a newline.
    /// </summary>
    public void M2C_DeveloperMakeItem(M2C_DeveloperMakeItem recvparam)
    {
        if (recvparam.DBItems.Length > 0)
        {
            GData.PlayerParams.UpdateItemData(recvparam.DBItems);
        }
        string msg = _STRINGDATA_.GetString(2521) + "\n";

        // Items are grouped by ID and the first record of each group is listed; Num is that
        // record's count, not a group total.
        IEnumerable<DB_ITEM_DATA> temp = recvparam.DBItems.GroupBy(x => x.ItemID).Select(Enumerable.First);
        // Example: records (ID 5, Num 2), (ID 5, Num 7) and (ID 9, Num 1) give two lines, "ID 5
        // ... Total :  2" and "ID 9 ... Total :  1", showing the first record's count for each ID.
        foreach (DB_ITEM_DATA item in temp)
        {
            msg += item.ItemData.pName + " , " + "Total :  " + item.Num + "\n";
        }

        PopupWnd.Create(2532u
                , PopupWnd.MainType.Alert
                , PopupWnd.MinorType.Message
                , null, null, null
                ).SetMessageData(msg);
    }

    /// <summary>
    /// Loads resources and points from the recovery message, then refreshes both views that show
    /// them, each only when it exists.
    /// </summary>
    public void M2C_EnergyResume(M2C_EnergyResume recvparam)
    {
        GData.PlayerParams.LoadResources(recvparam.resources);
        GData.PlayerParams.LoadPoints(recvparam.points);

        if (MainMapWnd.g_Instance != null)
        {
            MainMapWnd.g_Instance.LoadSelfData();
        }
        if (MainScreenControll.g_Instance != null)
        {
            MainScreenControll.g_Instance.LoadSelfData();
        }
    }

    /// <summary>
    /// Ignored outside battle, so points from a revive outside a battle are not loaded.
    /// </summary>
    public void M2C_CheckBattleRebirth(M2C_CheckBattleRebirth recvparam)
    {
        if (BattleMain._instance == null)
            return;

        // On success revive data is fetched and points are reloaded; on failure the battle runs
        // its end check.
        if (recvparam.bSuccess)
        {
            // Revive data is requested before points are reloaded, so the battle may read the old
            // point total.
            BattleMain._instance.GetReviveData();
            GData.PlayerParams.LoadPoints(recvparam.points);
        }
        else
        {
            BattleMain._instance.CheckEnd();
        }
    }


    /// <summary>
    /// Sets the gift item's count, stores the hero's new state, and lets the hostel and an on-top
    /// hero-detail screen react.
    /// </summary>
    public void M2C_SendGiftItem(M2C_SendGiftItem recvparam)
    {
        // The gift item's count is set from the reply before the hero update.
        GData.PlayerParams.UpdateItemData(recvparam.dbItemData.lUniqueID, recvparam.dbItemData.Num);
        GData.PlayerParams.UpdateHero(new DB_HERO_DATA[] { recvparam.dbHeroData });

        if (Hostel.g_Instance != null)
        {
            // nAddFeel is passed separately from the hero record so the hostel can show the amount
            // gained.
            Hostel.g_Instance.GiftResponse(recvparam.dbHeroData, recvparam.nAddFeel);
        }

        // Only a hero-detail screen on top plays the gift animation.
        if (m_MainScreenControll.m_NowWnd != null)
        {
            HeroDetailWnd wnd = m_MainScreenControll.m_NowWnd.GetComponent<HeroDetailWnd>();
            if (wnd != null)
                StartCoroutine(wnd.ShowHeroGetGiftAnim(recvparam));
        }
    }

    /// <summary>
    /// Replaces the stored town record and marks the Town wait slot. The town scene is not redrawn
    /// here.
    /// </summary>
    public void M2C_UpdateTownData(M2C_UpdateTownData protocol)
    {
        GData.PlayerParams.m_DBTownData = protocol.dbTownData;
        if (m_MainScreenControll != null)
        {
            m_MainScreenControll.SetWaitProtocolHasArrived(MainScreenControll.WaitProtocol.Town);
        }
    }

    /// <summary>
    /// Stores the treasure records, then lets an open town rebuild its riot state from them.
    /// </summary>
    public void M2C_SetTownMonster(M2C_SetTownMonster protocol)
    {
        GData.PlayerParams.UpdateTownTreasureData(protocol.dbTownTreasureDatas);
        if (TownMain.g_Instance != null)
        {
            TownMain.g_Instance.InitializeRiot();
        }
    }

    /// <summary>
    /// Town data and the one changed treasure are stored before the town scene reacts, so
    /// AttackMonster and SetEvent read current values.
    /// </summary>
    public void M2C_AttackTownMonster(M2C_AttackTownMonster protocol)
    {
        GData.PlayerParams.m_DBTownData = protocol.dbTownData;
        GData.PlayerParams.UpdateTownTreasureData(new DB_TOWN_TREASURE_DATA[] { protocol.dbTownTreasureData });
        if (TownMain.g_Instance != null)
        {
            TownMain.g_Instance.AttackMonster(protocol);
            TownMain.g_Instance.SetEvent();
        }
    }

    /// <summary>
    /// One map record and one item record change. Each of the three windows that show achievements
    /// is refreshed only when it is open.
    /// </summary>
    public void M2C_GetAchievementAward(M2C_GetAchievementAward protocol)
    {
        GData.PlayerParams.UpdateMapData(new DB_MAP_DATA[] { protocol.dbMapData });
        GData.PlayerParams.UpdateItemData(protocol.dbItemData);

        if (MainMapWnd.g_Instance != null)
            MainMapWnd.g_Instance.RefreshAchievementData(protocol.dbMapData);
        if (Hostel.g_Instance != null)
            Hostel.g_Instance.RefreshAchievementData(protocol.dbMapData);
        if (FindItemStageWnd.g_Instance != null)
            FindItemStageWnd.g_Instance.RefreshAchievementData(protocol.dbMapData);
    }

    /// <summary>
    /// Passes the message to an open CocWnd. Nothing is stored when that window is closed.
    /// </summary>
    public void M2C_SetCocData(M2C_SetCocData protocol)
    {
        if (CocWnd.g_Instance != null)
        {
            CocWnd.g_Instance.SetData(protocol);
        }
    }

    /// <summary>
    /// Stores the hero's new state, then lets the hostel respond with the updated record.
    /// </summary>
    public void M2C_HeroAddFeel(M2C_HeroAddFeel recvparam)
    {
        GData.PlayerParams.UpdateHero(new DB_HERO_DATA[] { recvparam.dbHeroData });
        if (Hostel.g_Instance != null)
        {
            Hostel.g_Instance.PrickHeroResponse(recvparam.dbHeroData);
        }
    }

    /// <summary>
    /// Stores the box's contents, adds positive money to the total, and shows a reward popup only
    /// when the item window is open.
    /// </summary>
    public void M2C_SendOpenBox(M2C_SendOpenBox protocol)
    {
        if (protocol.heros.Length > 0)
        {
            GData.PlayerParams.AddHero(protocol.heros);
        }

        if (protocol.items.Length > 0)
        {
            GData.PlayerParams.UpdateItemData(protocol.items);
        }

        if (protocol.equips.Length > 0)
        {
            GData.PlayerParams.UpdateEquip(protocol.equips);
        }

        if (protocol.money > 0)
        {
            // Money is added to the local total, not replaced, so a zero or negative amount leaves
            // the total unchanged.
            GData.PlayerParams.m_lMoney += protocol.money;
        }

        if (ItemWnd.g_Instance != null)
        {
            // The popup below is created only inside this block, so opening a box from anywhere
            // other than the item window updates data silently.
            ItemWnd.g_Instance.SendOpenBoxCallback(protocol);

            PopupWnd wnd = PopupWnd.Create(
                2555u,
                PopupWnd.MainType.Alert, PopupWnd.MinorType.Rewards);

            List<PopupWnd.ResourceReward> resource = new List<PopupWnd.ResourceReward>();

            if (protocol.money > 0)
            {
                PopupWnd.ResourceReward tmp = new PopupWnd.ResourceReward();
                tmp.m_Type = PopupWnd.ResourceReward.Type.Money;
                tmp.m_Number = protocol.money;
                resource.Add(tmp);
            }

            // The popup lists currentGetEquips and currentGetItems, while PlayerParams was updated
            // from the full equips and items arrays.
            wnd.SetRewardsData(
                protocol.heros, protocol.currentGetEquips, protocol.currentGetItems, resource);

            if (protocol.heros.Length > 0)
            {
                // Only a box with heroes gets this confirm. Pressing it shows the draw dialog
                // starting at index 0, and the true return closes the popup.
                wnd.SetConfirmFunction(() =>
                {
                    if (ItemWnd.g_Instance != null)
                    {
                        ItemWnd.g_Instance.ShowDrawDialog(protocol.heros.ToList(), 0);
                    }
                    return true;
                });
            }
        }
    }

    /// <summary>
    /// Stores what the fragment produced, then builds a reward popup from the fragment's table
    /// entry and refreshes any open item or detail window.
    /// </summary>
    public void M2C_UseFragmentItem(M2C_UseFragmentItem protocol)
    {
        if (protocol.dbItemDatas.Any() == true)
        {
            GData.PlayerParams.UpdateItemData(protocol.dbItemDatas);
        }
        if (protocol.dbHeroDatas.Any() == true)
        {
            GData.PlayerParams.AddHero(protocol.dbHeroDatas);
        }
        if (protocol.dbEquipDatas.Any() == true)
        {
            GData.PlayerParams.UpdateEquip(protocol.dbEquipDatas);
        }

        // An unknown item ID returns here after the data update, so no popup is made and no window
        // is refreshed.
        _ITEMDATA_ data = _GAMEDATA_<uint, _ITEMDATA_>.GetData(protocol.unItemXID);
        if (data == null)
        {
            return;
        }

        // The first parameter of the fragment item is the ID of what it turns into, read per item
        // type below.
        uint param = data.uParam3[0];

        // get
        List<DB_ITEM_DATA> getItemData = new List<DB_ITEM_DATA>();
        List<DB_EQUIP_DATA> getEquipData = new List<DB_EQUIP_DATA>();
        List<DB_HERO_DATA> getHeroData = new List<DB_HERO_DATA>();

        // Created before the switch so the hero case can attach a confirm to it. The rewards are
        // filled in after the switch.
        PopupWnd wnd = PopupWnd.Create(
            2532u,
            PopupWnd.MainType.Alert,
            PopupWnd.MinorType.Rewards);

        // get stuff
        switch ((_ITEMDATA_.ITEMTYPE)data.cType)
        {
            case _ITEMDATA_.ITEMTYPE.ITEM_FRAGMENT:
                _ITEMDATA_ item = _GAMEDATA_<uint, _ITEMDATA_>.GetData(param);
                // No null check on the looked-up item; an ID missing from the item table throws
                // here.
                DB_ITEM_DATA itemData = new DB_ITEM_DATA() { ItemID = item.id, Num = protocol.nGetAmount };
                // Example: an nGetAmount of 4 gives one item record with Num 4, while an equipment
                // fragment of 4 gives four separate records.
                getItemData.Add(itemData);
                break;
            case _ITEMDATA_.ITEMTYPE.EQUIP_FRAGMENT:
                _EQUIPDATA_ eq = _GAMEDATA_<uint, _EQUIPDATA_>.GetData(param);
                if (eq != null)
                {
                    // One equipment entry per unit gained, at the equipment's initial rank; for
                    // example an amount of 3 adds three entries.
                    for (int i = 1; i <= protocol.nGetAmount; i++)
                    {
                        getEquipData.Add(new DB_EQUIP_DATA() { uEquipID = eq.id, cRank = eq.cInitRank });
                    }
                }
                break;
            case _ITEMDATA_.ITEMTYPE.HERO_FRAGMENT:
                _HERODATA_ hero = _GAMEDATA_<uint, _HERODATA_>.GetData(param);
                if (hero != null)
                {
                    DB_HERO_DATA heroData = new DB_HERO_DATA() { heroID = hero.id, rank = hero.cInitRank };
                    getHeroData.Add(heroData);
                    // After confirming, the hero's draw dialog plays, then two main-screen objects
                    // are shown again.
                    wnd.SetConfirmFunction(() =>
                    {
                        DialogWnd.Create(hero.unDrawDialogXID, () =>
                        {
                            if (MainScreenControll.g_Instance != null)
                            {
                                // Elements 6 and 7 of m_DisAbleObj are turned back on after the
                                // dialog closes. The array has to hold at least eight entries.
                                MainScreenControll.g_Instance.m_DisAbleObj[6].SetActive(true);
                                MainScreenControll.g_Instance.m_DisAbleObj[7].SetActive(true);
                            }
                            return;
                        });
                        return true;
                    });
                }
                break;
        }

        // An item type that matches no case leaves all three lists empty, so the popup shows no
        // rewards.
        wnd.SetRewardsData(getHeroData, getEquipData, getItemData);

        if (ItemWnd.g_Instance != null)
        {
            ItemWnd.g_Instance.Refresh();
        }

        // if in detail wnd, update detail wnd
        if (m_MainScreenControll.m_NowWnd != null)
        {
            // Two detail-window types are checked on the top window, and each refreshes only its
            // own selected hero or equipment.
            HeroDetailWnd wnd_heroDetail = m_MainScreenControll.m_NowWnd.GetComponent<HeroDetailWnd>();
            if (wnd_heroDetail != null && wnd_heroDetail.m_SelectHero != null)
            {
                wnd_heroDetail.m_SelectHero.Refresh();
            }

            EquipDetailWnd wnd_equipDetail = m_MainScreenControll.m_NowWnd.GetComponent<EquipDetailWnd>();
            if (wnd_equipDetail != null && wnd_equipDetail.m_SelectEquip != null)
            {
                wnd_equipDetail.m_SelectEquip.Refresh();
            }
        }
    }

    /// <summary>
    /// The sound plays before the data update, then the rank-up window is reset with the new hero.
    /// </summary>
    public void M2C_RankUpHero(M2C_RankUpHero recvparam)
    {
        GData.PlayAudioClip("044", null);
        GData.PlayerParams.UpdateHero(new DB_HERO_DATA[] { recvparam.hero });
        if (HeroRankUpWnd.g_Instance != null)
        {
            HeroRankUpWnd.g_Instance.ResetData(recvparam.hero);
        }
    }

    /// <summary>
    /// The top window's HeroDetailWnd and the static HeroDetailWnd instance are both updated and
    /// may be the same object. The false argument is passed to both.
    /// </summary>
    public void M2C_HeroSkillLevelUp(M2C_HeroSkillLevelUp protocol)
    {
        GData.PlayerParams.UpdateHero(new DB_HERO_DATA[] { protocol.dbHeroData });

        // Update Hero detail wnd
        if (m_MainScreenControll.m_NowWnd != null)
        {
            HeroDetailWnd wnd = m_MainScreenControll.m_NowWnd.GetComponent<HeroDetailWnd>();
            if (wnd != null)
            {
                wnd.setHeroData(protocol.dbHeroData, false);
            }
        }

        if (HeroDetailWnd.g_Instance != null)
        {
            HeroDetailWnd.g_Instance.setHeroData(protocol.dbHeroData, false);
        }
    }

    /// <summary>
    /// Stores the auto-picked team, plays a sound, and pushes the team to every window that shows
    /// it.
    /// </summary>
    public void M2C_AtouTeamHero(M2C_AtouTeamHero recvparam)
    {
        GData.PlayerParams.UpdateHero(recvparam.TeamHeros);
        GData.PlayAudioClip("012a", null);

        if (TeamWnd.g_Instance != null)
        {
            TeamWnd.g_Instance.AutoInTeamHero(recvparam.TeamHeros);
        }

        if (MainMapWnd.g_Instance != null)
        {
            MainMapWnd.g_Instance.SetTeamHeroSD();
        }

        if (TutorialWnd.g_Instance != null)
        {
            if (TutorialWnd.g_Instance.TutorialXML.pSendMessage == "Send_ClickAutoTeam")
            {
                // The team-choice tutorial step is set locally so the tutorial can continue
                // without waiting for a flag message.
                GData.PlayerParams.m_lTutorFlag |= (long)C2M_SendTutorFlag.TUTOR_FLAG.TEACH_SET_PARTY;
                // Called after the flag bit is set, so the tutorial sees the step as done when it
                // moves on.
                TutorialWnd.g_Instance.ServerResponse();
            }
        }

        if (MainScreenControll.g_Instance != null)
        {
            MainScreenControll.g_Instance.UpDateNewTeamHeroIDs();
        }
    }

    public void M2C_UPdateFriendNumber(M2C_UPdateFriendNumber recvparam)
    {
    }

    /// <summary>
    /// Stores both award lists and the invite count, then refreshes the quest icon and the newcomer
    /// quest display.
    /// </summary>
    public void M2C_GetAward(M2C_GetAward recvparam)
    {
        GData.PlayerParams.GetAward(recvparam.Award);
        GData.PlayerParams.GetActivityAward(recvparam.ActivityAward);
        GData.PlayerParams.m_InviteNumber = recvparam.uInviteNumber;
        m_MainScreenControll.SetQuestRequestIcon();
        m_MainScreenControll.UpdateNewComerQuest();
    }

    /// <summary>
    /// Stores a new picture ID, then refreshes the leader icon on an on-top hero-detail screen and
    /// the assister picture in MyDataDetail.
    /// </summary>
    public void M2C_ChangeChatPic(M2C_ChangeChatPic recvparam)
    {
        // A zero or unchanged picture ID leaves the stored value as it is.
        if (recvparam.nChatPicXID != 0 && GData.PlayerParams.m_ChatPicXid != recvparam.nChatPicXID)
        {
            GData.PlayerParams.m_ChatPicXid = recvparam.nChatPicXID;
        }

        if (m_MainScreenControll.m_NowWnd != null)
        {
            HeroDetailWnd wnd = m_MainScreenControll.m_NowWnd.GetComponent<HeroDetailWnd>();
            if (wnd != null)
                wnd.m_MainHeroInfo.ShowLeaderIcon();
        }
        if (MyDataDetail.g_Instance != null)
        {
            MyDataDetail.g_Instance.ShowAssisterPic();
        }
    }

    /// <summary>
    /// Creates a town of the friend type from the visit data, plays its voice, hides element 4 of
    /// m_DisAbleObj and hides the friend window.
    /// </summary>
    public void M2C_VisitFriendTown(M2C_VisitFriendTown recvparam)
    {
        TownMain town = TownMain.Create(TownMain.Type.Friend);
        town.SetVisitData(recvparam);
        town.PlayVoice();
        m_MainScreenControll.m_DisAbleObj[4].SetActive(false);

        if (FriendWnd.g_Instance != null)
        {
            FriendWnd.g_Instance.SetActive(false);
        }
    }

    public void M2C_SaveEventBook(M2C_SaveEventBook recvparam)
    {
        // 要求收到後不用做任何事情
    }

    /// <summary>
    /// Adds rewards to the current totals, settles the award, shows a reward popup where one
    /// applies, and starts the login-streak coroutine for consecutive-login awards.
    /// </summary>
    public void M2C_SaveAward(M2C_SaveAward recvparam)
    {
        // Rewards are added to current totals rather than replaced; items, heroes and equipment
        // are added only when their unique IDs are not yet held.
        GData.PlayerParams.m_lMoney += recvparam.Money;
        GData.PlayerParams.AddReputation(recvparam.Reputation);
        GData.PlayerParams.AddFreePoints(recvparam.FreePoint);
        GData.PlayerParams.AddExp(recvparam.Exp);
        // Convert.ToInt32 throws OverflowException for a value outside the int range rather than
        // wrapping. The false argument is the AddAP flag.
        GData.PlayerParams.AddAP(Convert.ToInt32(recvparam.AP), false);

        GData.PlayerParams.UpdateItemData(recvparam.Item);

        // Adds items whose unique IDs are still missing after UpdateItemData, so a new item is
        // stored once under its own ID.
        foreach (DB_ITEM_DATA item in recvparam.Item)
        {
            if (GData.PlayerParams.m_Items.ContainsKey(item.lUniqueID) == false)
            {
                GData.PlayerParams.m_Items.Add(item.lUniqueID, item);
            }
        }

        foreach (DB_HERO_DATA hero in recvparam.Hero)
        {
            if (GData.PlayerParams.m_Heros.ContainsKey(hero.lUniqueID) == false)
            {
                GData.PlayerParams.m_Heros.Add(hero.lUniqueID, hero);
            }
        }

        foreach (DB_EQUIP_DATA equip in recvparam.Equip)
        {
            if (GData.PlayerParams.m_Equips.ContainsKey(equip.lUniqueID) == false)
            {
                GData.PlayerParams.m_Equips.Add(equip.lUniqueID, equip);
            }
        }



        // Type 0 is a regular award: it leaves the claimable list and its finish time is set to
        // server time. Any other type removes a matching activity award by unique ID.
        if (recvparam.cType == 0)
        {
            // FirstOrDefault removes only the first claimable entry with this ID, so a duplicate
            // entry would stay in the list.
            _AWARDDATA_ getAward = GData.PlayerParams.m_GetAwards.FirstOrDefault(x => x.id == recvparam.uAwardID);
            if (getAward != null)
            {
                GData.PlayerParams.m_GetAwards.Remove(getAward);
            }
            if (GData.PlayerParams.m_Awards.ContainsKey(recvparam.uAwardID))
            {
                GData.PlayerParams.m_Awards[recvparam.uAwardID].lFinishTime = GData.ServerTime;
            }
            else
            {
                DB_AWARD_DATA db_award = new DB_AWARD_DATA();
                db_award.uAwardID = recvparam.uAwardID;
                db_award.lFinishTime = GData.ServerTime;
                GData.PlayerParams.m_Awards.Add(recvparam.uAwardID, db_award);
            }

            m_MainScreenControll.SetQuestRequestIcon();
            m_MainScreenControll.UpdateNewComerQuest();

            // 處理成就領取訊息
            List<PopupWnd.ResourceReward> resource = new List<PopupWnd.ResourceReward>();

            if (recvparam.FreePoint > 0)
            {
                PopupWnd.ResourceReward tmp = new PopupWnd.ResourceReward();
                tmp.m_Type = PopupWnd.ResourceReward.Type.Point;
                // The popup's counts are cast to int for display. The stored totals were updated
                // above from the uncast values.
                tmp.m_Number = (int)recvparam.FreePoint;
                resource.Add(tmp);
            }
            if (recvparam.Money > 0)
            {
                PopupWnd.ResourceReward tmp = new PopupWnd.ResourceReward();
                tmp.m_Type = PopupWnd.ResourceReward.Type.Money;
                tmp.m_Number = (int)recvparam.Money;
                resource.Add(tmp);
            }
            if (recvparam.Reputation > 0)
            {
                PopupWnd.ResourceReward tmp = new PopupWnd.ResourceReward();
                tmp.m_Type = PopupWnd.ResourceReward.Type.Reputation;
                tmp.m_Number = (int)recvparam.Reputation;
                resource.Add(tmp);
            }
            if (recvparam.AP > 0)
            {
                PopupWnd.ResourceReward tmp = new PopupWnd.ResourceReward();
                tmp.m_Type = PopupWnd.ResourceReward.Type.AP;
                tmp.m_Number = (int)recvparam.AP;
                resource.Add(tmp);
            }


            // The reward popup is shown only from the quest window or the newcomer panel; claims
            // made elsewhere show nothing.
            if (QuestWnd.g_Instance != null)
            {
                GData.PlayAudioClip("002", null);
                PopupWnd.Create(
                1009u,
                PopupWnd.MainType.Alert, PopupWnd.MinorType.Rewards).SetRewardsData(
                    recvparam.Hero, recvparam.Equip, recvparam.getItems, resource);

                QuestWnd.g_Instance.LoadAward();
            }
            else if (m_MainScreenControll.m_NewComerOpen == true)
            {
                GData.PlayAudioClip("002", null);
                PopupWnd.Create(
                    1009u,
                    PopupWnd.MainType.Alert, PopupWnd.MinorType.Rewards,
                    m_MainScreenControll.PlayerEndComerQuestAnimation,
                    m_MainScreenControll.PlayerEndComerQuestAnimation).SetRewardsData(
                        recvparam.Hero, recvparam.Equip, recvparam.getItems, resource);
            }
        }
        else
        {
            // Activity awards are matched by their unique ID and removed from the claimable list.
            // A reward popup is shown only for type 0.
            DB_ACTIVITYAWARD_DATA tmp = GData.PlayerParams.m_ActivityAwardList.FirstOrDefault(x => x.lUniqueID == recvparam.uAwardID);
            if (tmp != null)
            {
                GData.PlayerParams.m_ActivityAwardList.Remove(tmp);
            }
        }

        // This lookup has no null check; an award ID missing from the table throws here. Consecutive-login
        // awards run the login-streak coroutine.
        if (_GAMEDATA_<uint, _AWARDDATA_>.GetData(recvparam.uAwardID).FinType == _AWARDDATA_.AwardFinType.KEEP_LOGIN)
        {
            // KeepLogin runs as a coroutine on this controller, so it stops if this object is
            // destroyed.
            StartCoroutine(m_MainScreenControll.KeepLogin(recvparam));
        }
    }

    /// <summary>
    /// Loads the activity list and marks the Activity wait slot, one of the startup messages the
    /// main screen waits for.
    /// </summary>
    public void M2C_GetActivity(M2C_GetActivity recvparam)
    {
        GData.PlayerParams.LoadActivity(recvparam.activityData);
        if (m_MainScreenControll != null)
        {
            m_MainScreenControll.SetWaitProtocolHasArrived(MainScreenControll.WaitProtocol.Activity);
        }
    }

    /// <summary>
    /// Stores the returned account string and shows confirmation 754 whatever the lock type.
    /// </summary>
    public void M2C_AccountLock(M2C_AccountLock recvparam)
    {
        // Only a name-change lock rewrites the saved account name; the in-memory account always
        // takes the result.
        if (recvparam.cLockType == (byte)C2M_AccountReq.LOCKTYPE.LOCKTYPE_CHANGENAME)
        {
            PlayerPrefs.SetString("Account", recvparam.pResult);
        }
        GData.g_pAccount = recvparam.pResult;

        PopupWnd.Create(string.Empty, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message, null, null, null, false).SetMessageData(754u);
    }

    /// <summary>
    /// Applies a redeemed card: it loads self data and items, then lists each nonzero reward type
    /// in one message.
    /// </summary>
    public void M2C_GetVItemForCardNo(M2C_GetVItemForCardNo recvparam)
    {
        // Only result 0 applies data and shows the popup; other results do nothing.
        if (recvparam.cResult == 0)
        {
            GData.PlayerParams.LoadSelfData(recvparam.selfData);
            if (recvparam.Item.Length > 0)
            {
                GData.PlayerParams.UpdateItemData(recvparam.Item);
            }
            m_MainScreenControll.LoadSelfData();

            string msg = string.Empty;

            if (recvparam.uMoney != 0)
            {
                // Example: with uMoney of 100 and uFreePoint of 20, the message is string 192
                // formatted with 100 and ". ", followed by string 193 formatted with 20 and ". ".
                msg += string.Format(_STRINGDATA_.GetString(192) + ". ", recvparam.uMoney);
            }
            if (recvparam.uFreindPoint != 0)
            {
                msg += string.Format(_STRINGDATA_.GetString(191) + ". ", recvparam.uFreindPoint);
            }
            if (recvparam.uFreePoint != 0)
            {
                msg += string.Format(_STRINGDATA_.GetString(193) + ". ", recvparam.uFreePoint);
            }
            if (recvparam.uItem != 0)
            {
                // No null check on this item lookup; an item ID missing from the table throws.
                msg += string.Format(_STRINGDATA_.GetString(196) + ". ", _GAMEDATA_<uint, _ITEMDATA_>.GetData(recvparam.uItem).pName);
            }
            // Only the first item in the list is named in the message.
            if(recvparam.Item.Length > 0)
            {
                msg += string.Format(_STRINGDATA_.GetString(196) + ". ", 
                    _GAMEDATA_<uint, _ITEMDATA_>.GetData(
                        recvparam.Item[0].ItemID).pName);
            }

            PopupWnd.Create(172u, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message, null, null, null).SetMessageData(msg);
        }
    }

    /// <summary>
    /// Stores the limit and continues billing on success. The two error results show their own
    /// messages, and any other result does nothing.
    /// </summary>
    public void M2C_SetIabLimit(M2C_SetIabLimit recvparam)
    {
        switch (recvparam.cResult)
        {
            case (byte)C2M_SetIabLimit.Result.Success:
                GData.PlayerParams.m_DBIabLimitData = recvparam.cIabLimitData;
                if (ChargeWnd.g_Instance != null)
                {
                    // Billing goes on only when the charge window is open. The new limit is stored
                    // either way.
                    ChargeWnd.g_Instance.GoIabBilling();
                }
                break;
            case (byte)C2M_SetIabLimit.Result.NotEndTime:
                PopupWnd.Create(3509u
                    , PopupWnd.MainType.Alert
                    , PopupWnd.MinorType.Message
                    , null, null, null
                    ).SetMessageData(3530u);
                break;
            case (byte)C2M_SetIabLimit.Result.ErrorType:
                PopupWnd.Create(3509u
                    , PopupWnd.MainType.Alert
                    , PopupWnd.MinorType.Message
                    , null, null, null
                    ).SetMessageData(3529u);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Removes one mail by unique ID and redraws an open mail window.
    /// </summary>
    public void M2C_DelMail(M2C_DelMail recvparam)
    {
        // Mail IDs the client does not hold are ignored, and then the window is not refreshed.
        if (GData.PlayerParams.m_Mails.ContainsKey(recvparam.lUniqueID))
        {
            GData.PlayerParams.m_Mails.Remove(recvparam.lUniqueID);
            if (MailWnd.g_Instance != null)
            {
                MailWnd.g_Instance.SetData();
            }
        }
    }
    public void M2C_SendMail(M2C_SendMail recvparam)
    {

    }
    /// <summary>
    /// Removes the mail, applies every reward kind, shows a reward popup, and refreshes the mail
    /// window and the award count on the main map.
    /// </summary>
    public void M2C_GetMailAward(M2C_GetMailAward recvparam)
    {
        if (GData.PlayerParams.m_Mails.ContainsKey(recvparam.lUniqueID))
        {
            GData.PlayerParams.m_Mails.Remove(recvparam.lUniqueID);
        }
        m_MainScreenControll.SetMailAwardIcon();

        // Resources and points are loaded as totals. The nMoney, nPoint and nReputation fields are
        // used only for the popup.
        GData.PlayerParams.LoadResources(recvparam.Resources);
        GData.PlayerParams.UpdateHero(recvparam.heros);
        GData.PlayerParams.UpdateEquip(recvparam.equips);
        GData.PlayerParams.UpdateItemData(recvparam.items);
        GData.PlayerParams.LoadPoints(recvparam.Points);

        List<PopupWnd.ResourceReward> resource = new List<PopupWnd.ResourceReward>();

        if (recvparam.nPoint > 0)
        {
            PopupWnd.ResourceReward tmp = new PopupWnd.ResourceReward();
            tmp.m_Type = PopupWnd.ResourceReward.Type.Point;
            tmp.m_Number = recvparam.nPoint;
            resource.Add(tmp);
        }
        if (recvparam.nMoney > 0)
        {
            PopupWnd.ResourceReward tmp = new PopupWnd.ResourceReward();
            tmp.m_Type = PopupWnd.ResourceReward.Type.Money;
            tmp.m_Number = recvparam.nMoney;
            resource.Add(tmp);
        }
        if (recvparam.nReputation > 0)
        {
            PopupWnd.ResourceReward tmp = new PopupWnd.ResourceReward();
            tmp.m_Type = PopupWnd.ResourceReward.Type.Reputation;
            tmp.m_Number = recvparam.nReputation;
            resource.Add(tmp);
        }

        PopupWnd.Create(
                1009u, 
                PopupWnd.MainType.Alert, PopupWnd.MinorType.Rewards).SetRewardsData(
                    recvparam.heros, recvparam.equips, recvparam.getDbItemDatas, resource);

        if (MailWnd.g_Instance != null)
        {
            MailWnd.g_Instance.SetData();
        }

        if (MainMapWnd.g_Instance != null)
        {
            MainMapWnd.g_Instance.ResetAwardAmount();
        }
    }

    /// <summary>
    /// Claims several mails at once: it removes each listed mail, stores rewards, and shows one
    /// combined popup.
    /// </summary>
    public void M2C_GetListMailAward(M2C_GetListMailAward recvparam)
    {
        if (recvparam.lUniqueIDs.Length > 0)
        {
            foreach (long id in recvparam.lUniqueIDs)
            {
                if (GData.PlayerParams.m_Mails.ContainsKey(id))
                {
                    GData.PlayerParams.m_Mails.Remove(id);
                }
            }
        }
        m_MainScreenControll.SetMailAwardIcon();

        // Resources and points are loaded from totals in the message, the same as for a single
        // mail.
        GData.PlayerParams.LoadResources(recvparam.Resources);
        // Heroes already held by unique ID are not replaced.
        foreach (DB_HERO_DATA db_hero in recvparam.heros)
        {
            if (GData.PlayerParams.m_Heros.ContainsKey(db_hero.lUniqueID) == false)
            {
                GData.PlayerParams.m_Heros.Add(db_hero.lUniqueID, db_hero);
            }
        }
        if (recvparam.items.Length > 0)
        {
            GData.PlayerParams.UpdateItemData(recvparam.items);
        }

        GData.PlayerParams.LoadPoints(recvparam.Points);
        if (MailWnd.g_Instance != null)
        {
            MailWnd.g_Instance.SetData();
        }

        List<PopupWnd.ResourceReward> resource = new List<PopupWnd.ResourceReward>();

        if (recvparam.nPoint > 0)
        {
            PopupWnd.ResourceReward tmp = new PopupWnd.ResourceReward();
            tmp.m_Type = PopupWnd.ResourceReward.Type.Point;
            tmp.m_Number = recvparam.nPoint;
            resource.Add(tmp);
        }
        if (recvparam.nMoney > 0)
        {
            PopupWnd.ResourceReward tmp = new PopupWnd.ResourceReward();
            tmp.m_Type = PopupWnd.ResourceReward.Type.Money;
            tmp.m_Number = recvparam.nMoney;
            resource.Add(tmp);
        }
        if (recvparam.nReputation > 0)
        {
            PopupWnd.ResourceReward tmp = new PopupWnd.ResourceReward();
            tmp.m_Type = PopupWnd.ResourceReward.Type.Reputation;
            tmp.m_Number = recvparam.nReputation;
            resource.Add(tmp);
        }

        PopupWnd.Create(
            1009u,
            PopupWnd.MainType.Alert, PopupWnd.MinorType.Rewards).SetRewardsData(
                recvparam.heros, recvparam.equips, recvparam.getDbItemDatas, resource);

        if (MainMapWnd.g_Instance != null)
        {
            MainMapWnd.g_Instance.ResetAwardAmount();
        }
    }

    /// <summary>
    /// Replaces award records through UpdateAwardRecordData, then refreshes quest indicators and an
    /// open quest window.
    /// </summary>
    public void M2C_UpdateAwardRecord(M2C_UpdateAwardRecord recvparam)
    {
        GData.PlayerParams.UpdateAwardRecordData(recvparam.AwardRecordDatas);
        m_MainScreenControll.SetQuestRequestIcon();
        m_MainScreenControll.UpdateNewComerQuest();

        if (QuestWnd.g_Instance != null)
        {
            GData.PlayAudioClip("002", null);
            QuestWnd.g_Instance.LoadAward();
        }
    }

    /// <summary>
    /// Receiving this ID still closes the loading overlay in HandleProtocol before this empty body
    /// runs.
    /// </summary>
    public void M2C_GetExploreResult(M2C_GetExploreResult recvparam)
    {
    }

    public void M2C_GetExploreTreasure(M2C_GetExploreTreasure recvparam)
    {
    }

    /// <summary>
    /// Claims many rewards at once. It adds totals the same way as M2C_SaveAward, then marks each
    /// listed normal award finished at server time.
    /// </summary>
    public void M2C_FastGet(M2C_FastGet recvparam)
    {
        GData.PlayerParams.m_lMoney += recvparam.Money;
        GData.PlayerParams.AddReputation(recvparam.Reputation);
        GData.PlayerParams.AddFreePoints(recvparam.FreePoint);
        GData.PlayerParams.AddExp(recvparam.Exp);
        // Convert.ToInt32 throws OverflowException when AP is outside the int range.
        GData.PlayerParams.AddAP(Convert.ToInt32(recvparam.AP), false);

        GData.PlayerParams.UpdateItemData(recvparam.Item);

        foreach (DB_ITEM_DATA item in recvparam.Item)
        {
            if (GData.PlayerParams.m_Items.ContainsKey(item.lUniqueID) == false)
            {
                GData.PlayerParams.m_Items.Add(item.lUniqueID, item);
            }
        }

        foreach (DB_HERO_DATA hero in recvparam.Hero)
        {
            if (GData.PlayerParams.m_Heros.ContainsKey(hero.lUniqueID) == false)
            {
                GData.PlayerParams.m_Heros.Add(hero.lUniqueID, hero);
            }
        }

        foreach (DB_EQUIP_DATA equip in recvparam.Equip)
        {
            if (GData.PlayerParams.m_Equips.ContainsKey(equip.lUniqueID) == false)
            {
                GData.PlayerParams.m_Equips.Add(equip.lUniqueID, equip);
            }
        }

        foreach (uint tmp in recvparam.uNormalAward)
        {
            // Each normal award is marked finished at server time, the same way single claims are
            // handled.
            int index = GData.PlayerParams.m_GetAwards.FindIndex(x => x.id == tmp);
            if (index >= 0)
            {
                GData.PlayerParams.m_GetAwards.RemoveAt(index);
            }
            if (GData.PlayerParams.m_Awards.ContainsKey(tmp))
            {
                GData.PlayerParams.m_Awards[tmp].lFinishTime = GData.ServerTime;
            }
            else
            {
                DB_AWARD_DATA db_award = new DB_AWARD_DATA();
                db_award.uAwardID = tmp;
                db_award.lFinishTime = GData.ServerTime;
                GData.PlayerParams.m_Awards.Add(tmp, db_award);
            }
        }


        // The category popup appears only when the message carries category rewards.
        if (recvparam.categoryAwards.Any() == true)
        {
            PopupWnd.Create(
                165u,
                PopupWnd.MainType.Alert,
                PopupWnd.MinorType.CategoryRewards).SetCategoryRewardsData(
                    recvparam.categoryAwards);
        }

        // Quest indicators and sound update only when the quest window is open, unlike
        // M2C_UpdateAwardRecord, which always refreshes the indicators.
        if (QuestWnd.g_Instance != null)
        {
            m_MainScreenControll.SetQuestRequestIcon();
            m_MainScreenControll.UpdateNewComerQuest();
            GData.PlayAudioClip("002", null);
            QuestWnd.g_Instance.LoadAward();
        }
    }

    /// <summary>
    /// Shows a fixed popup, titled 4702 with message 4715. The message's fields are not read here.
    /// </summary>
    public void M2C_ProduceContinueCode(M2C_ProduceContinueCode recvparam)
    {
        PopupWnd.Create(
            4702u,
            PopupWnd.MainType.Alert,
            PopupWnd.MinorType.Message).SetMessageData(4715u);
    }

    /// <summary>
    /// Replaces the record that GetNewAward returns for 101 with the new one, loads totals, and
    /// plays the month-login sequence.
    /// </summary>
    public void M2C_MonthLogin(M2C_MonthLogin recvparam)
    {
        // The month-login record is replaced, not added beside an older one.
        DB_AWARD_RECORD tmp = GData.PlayerParams.GetNewAward(101);
        if (tmp != null)
        {
            GData.PlayerParams.m_AwardRecords.Remove(tmp);
        }
        GData.PlayerParams.m_AwardRecords.Add(recvparam.AwardRecord);

        GData.PlayerParams.LoadResources(recvparam.Resources);
        GData.PlayerParams.LoadPoints(recvparam.points);

        m_MainScreenControll.UpdatePlayer();
        // MonthLogin runs as a coroutine on this controller and gets the new record.
        StartCoroutine(m_MainScreenControll.MonthLogin(recvparam.AwardRecord));
    }

    /// <summary>
    /// Stores the hero, updates one hero-detail view, then refreshes the team window.
    /// </summary>
    public void M2C_HeroSwitchEquip(M2C_HeroSwitchEquip recvparam)
    {
        GData.PlayerParams.UpdateHero(new DB_HERO_DATA[] { recvparam.UpdateHero });

        // When a screen is on top only its own hero-detail component is updated; the static
        // instance is used only when no screen is on top.
        if (m_MainScreenControll.m_NowWnd != null)
        {
            HeroDetailWnd wnd = m_MainScreenControll.m_NowWnd.GetComponent<HeroDetailWnd>();
            if (wnd != null)
            {
                wnd.HeroSwitchEquipRecv(recvparam.UpdateHero);
            }
        }
        else
        {
            if (HeroDetailWnd.g_Instance != null)
            {
                HeroDetailWnd.g_Instance.HeroSwitchEquipRecv(recvparam.UpdateHero);
            }
        }

        if (TeamWnd.g_Instance != null)
        {
            TeamWnd.g_Instance.UpdateTeamHero();
        }
    }

    /// <summary>
    /// Stores the strengthened equipment, removes the consumed pieces for type 0, and resets the
    /// merge window with the result.
    /// </summary>
    public void M2C_EquipMerge(M2C_EquipMerge recvparam)
    {
        GData.PlayerParams.UpdateEquip(new DB_EQUIP_DATA[] { recvparam.Eater });
        // Only merge type 0 removes the consumed equipment.
        if (recvparam.MergeType == 0)
        {
            GData.PlayerParams.DeleteEquip(recvparam.Foods);
        }

        if (m_MainScreenControll != null)
        {
            m_MainScreenControll.LoadSelfData();
        }

        if (EquipMergeWnd.g_Instance != null)
        {
            EquipMergeWnd.g_Instance.ResetData(recvparam);
        }
    }

    /// <summary>
    /// Stores the new lock state and pushes the record to every open window that shows it,
    /// including the detail view of the hero wearing it.
    /// </summary>
    public void M2C_EquipLock(M2C_EquipLock recvparam)
    {
        DB_EQUIP_DATA dbEquipData = recvparam.dbEquip;
        GData.PlayerParams.UpdateEquip(new DB_EQUIP_DATA[] { dbEquipData });

        if (m_MainScreenControll.m_NowWnd != null)
        {
            EquipDetailWnd wnd = m_MainScreenControll.m_NowWnd.GetComponent<EquipDetailWnd>();
            if (wnd != null)
            {
                wnd.UpdateEquipDBList(recvparam.dbEquip);
            }
        }

        if (TeamWnd.g_Instance != null)
        {
            TeamWnd.g_Instance.UpdateTeamHero();
        }

        if (HeroDetailWnd.g_Instance != null)
        {
            // Finds the hero wearing the locked equipment, if any, so its detail view shows the
            // new lock state.
            DB_HERO_DATA hero = GData.PlayerParams.m_Heros.Values.FirstOrDefault(data => data.lEquipUIDs.Contains(dbEquipData.lUniqueID));
            if (hero != null)
            {
                HeroDetailWnd.g_Instance.setHeroData(hero, true);
            }
        }

        // 設備詳情會直接送updatedata

        if (EquipMergeWnd.g_Instance != null)
        {
            // SetData and UpdateDBEquip both run on each equipment window, so the window and its
            // selected item both show the new lock state.
            EquipMergeWnd.g_Instance.SetData(recvparam.dbEquip);
            EquipMergeWnd.g_Instance.m_SelectEquip.UpdateDBEquip(recvparam.dbEquip);
        }

        if (EquipRankUpWnd.g_Instance != null)
        {
            EquipRankUpWnd.g_Instance.SetData(recvparam.dbEquip);
            EquipRankUpWnd.g_Instance.m_SelectEquip.UpdateDBEquip(recvparam.dbEquip);
        }

        if (EquipUpdateElementWnd.g_Instance != null)
        {
            EquipUpdateElementWnd.g_Instance.SetData(recvparam.dbEquip);
            EquipUpdateElementWnd.g_Instance.m_SelectEquip.UpdateDBEquip(recvparam.dbEquip);
        }

        if (EquipExceedWnd.g_Instance != null)
        {
            EquipExceedWnd.g_Instance.SetData(recvparam.dbEquip);
            EquipExceedWnd.g_Instance.m_SelectEquip.UpdateDBEquip(recvparam.dbEquip);
        }
    }

    /// <summary>
    /// Stores the ranked-up equipment, refreshes the main screen and the rank-up window, then plays
    /// a sound.
    /// </summary>
    public void M2C_RankUpEquip(M2C_RankUpEquip recvparam)
    {
        GData.PlayerParams.UpdateEquip(new DB_EQUIP_DATA[] { recvparam.Equip });

        if (m_MainScreenControll != null)
        {
            m_MainScreenControll.LoadSelfData();
        }

        if (EquipRankUpWnd.g_Instance != null)
        {
            EquipRankUpWnd.g_Instance.ResetData(recvparam.Equip);
        }
        GData.PlayAudioClip("006b", null);
    }

    /// <summary>
    /// Removes the sold pieces. With the sell window open it plays a sound and shows the money
    /// gained; otherwise it shows the server's result text.
    /// </summary>
    public void M2C_SellEquipS(M2C_SellEquipS recvparam)
    {
        GData.PlayerParams.DeleteEquip(recvparam.equips);

        if (m_MainScreenControll != null)
        {
            m_MainScreenControll.LoadSelfData();
        }

        if (EquipSellWnd.g_Instance != null)
        {
            GData.PlayAudioClip("015c", null);
            EquipSellWnd.g_Instance.M2C_GetMoney();
        }
        else
        {
            PopupWnd.Create(string.Empty, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message, null, null, null, false).SetMessageData(recvparam.pResultMessage);
        }
    }

    /// <summary>
    /// Stores the updated element and resets the element window with the new record.
    /// </summary>
    public void M2C_EquipUpdateElement(M2C_EquipUpdateElement recvparam)
    {
        GData.PlayerParams.UpdateEquip(new DB_EQUIP_DATA[] { recvparam.equipData });

        if (m_MainScreenControll != null)
        {
            m_MainScreenControll.LoadSelfData();
        }

        if (EquipUpdateElementWnd.g_Instance != null)
        {
            EquipUpdateElementWnd.g_Instance.ResetData(recvparam.equipData);
        }
    }

    /// <summary>
    /// Stores the exceeded equipment and removes its materials. It shows success in the exceed
    /// window or the server text when that window is closed.
    /// </summary>
    public void M2C_EquipExceed(M2C_EquipExceed recvparam)
    {
        GData.PlayerParams.UpdateEquip(new DB_EQUIP_DATA[] { recvparam.equipData });
        GData.PlayerParams.DeleteEquip(recvparam.materials);

        if (m_MainScreenControll != null)
        {
            m_MainScreenControll.LoadSelfData();
        }

        if (EquipExceedWnd.g_Instance != null)
        {
            EquipExceedWnd.g_Instance.ShowExceedSuccess(recvparam);
        }
        else
        {
            PopupWnd.Create(string.Empty, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message, null, null, null, false).SetMessageData(recvparam.pResultMessage);
        }
    }

    /// <summary>
    /// Removes the one broken-down piece and shows the item count gained in the disintegration
    /// window.
    /// </summary>
    public void M2C_EquipDisintegration(M2C_EquipDisintegration recvparam)
    {
        GData.PlayerParams.DeleteEquip(new long[] { recvparam.lEquipID });

        if (m_MainScreenControll != null)
        {
            m_MainScreenControll.LoadSelfData();
        }

        if (EquipDisintegrationWnd.g_Instance != null)
        {
            EquipDisintegrationWnd.g_Instance.ShowGetItemData(recvparam.getItemNum);
        }
    }

    /// <summary>
    /// Stores the heroes' new equipment sets and refreshes every hero, team and equipment view that
    /// may show them.
    /// </summary>
    public void M2C_HeroEquip(M2C_HeroEquip recvparam)
    {
        GData.PlayerParams.UpdateHero(recvparam.lEquipHeroS);

        if (HeroEquipWnd.g_Instance != null)
        {
            HeroEquipWnd.g_Instance.ResetData(recvparam.lEquipHeroS);
        }

        if (TeamWnd.g_Instance != null)
        {
            TeamWnd wnd = TeamWnd.g_Instance;
            // In mineral-war and PvP garrison editing the team screen takes the full equip reply;
            // other modes just refresh the team.
            if (wnd.m_OpenType == TeamWnd.OpenType.MineralWarGarrisonEdit
                || wnd.m_OpenType == TeamWnd.OpenType.MineralWarEdit
                || wnd.m_OpenType == TeamWnd.OpenType.PVPGarrisonEdit)
            {
                // The three garrison modes get the whole message through ActivityHeroChangeEquip.
                // Other modes only redraw through UpdateTeamHero.
                wnd.ActivityHeroChangeEquip(recvparam);
            }
            else
            {
                wnd.UpdateTeamHero();
            }
        }

        if (m_MainScreenControll.m_NowWnd != null)
        {
            EquipDetailWnd equipDetailWnd = m_MainScreenControll.m_NowWnd.GetComponent<EquipDetailWnd>();
            if (equipDetailWnd != null)
            {
                // Redraws with the window's own m_Equip, so the detail view re-reads that piece
                // from the new data.
                equipDetailWnd.SetData(equipDetailWnd.m_Equip);
            }
        }

        if (EquipDetailWnd.g_Instance != null)
        {
            EquipDetailWnd.g_Instance.SetData(EquipDetailWnd.g_Instance.m_Equip);
        }

        if (m_MainScreenControll.m_NowWnd != null)
        {
            // Runs only when some window is on top, whether or not it is a hero-detail window.
            m_MainScreenControll.SetTeamHeroSD();

            HeroDetailWnd wnd = m_MainScreenControll.m_NowWnd.GetComponent<HeroDetailWnd>();
            // Only the first hero in the reply is shown in the detail view.
            if (wnd != null && recvparam.lEquipHeroS.Length > 0)
            {
                wnd.setHeroData(recvparam.lEquipHeroS[0], true);
            }
        }

        if (HeroDetailWnd.g_Instance != null && recvparam.lEquipHeroS.Length > 0)
        {
            HeroDetailWnd.g_Instance.setHeroData(recvparam.lEquipHeroS[0], true);
        }

        if (TutorialWnd.g_Instance != null)
        {
            if (TutorialWnd.g_Instance.TutorialXML.pSendMessage == "Send_CheckHeroEquip")
            {
                TutorialWnd.g_Instance.ServerResponse();
            }
        }

        if (MainMapWnd.g_Instance != null)
        {
            MainMapWnd.g_Instance.SetTeamHeroSD();
        }

        if (PVPWnd.g_Instance != null)
        {
            PVPWnd.g_Instance.SetTeamHeroSD();
        }
    }

    /// <summary>
    /// Stores the hero and resets an open exceed window, then plays a sound whether or not that
    /// window is open.
    /// </summary>
    public void M2C_HeroLevelLimitUp(M2C_HeroLevelLimitUp recvparam)
    {
        GData.PlayerParams.UpdateHero(new DB_HERO_DATA[] { recvparam.hero });

        if(HeroExceedWnd.g_Instance != null)
        {
            HeroExceedWnd.g_Instance.ResetData( recvparam.hero );
        }
        GData.PlayAudioClip("009", null );
    }
    /// <summary>
    /// Replaces the whole flag value, unlike the auto-team handler, which sets a single bit.
    /// </summary>
    public void M2C_SendTutorFlag(M2C_SendTutorFlag recvparam)
    {
        GData.PlayerParams.m_lTutorFlag = recvparam.uTutorFlag;

        if (TutorialWnd.g_Instance != null)
        {
            // A locked tutorial gets only the new flag value; no screen reacts to it.
            if (TutorialWnd.g_Instance.locked == true)
            {
                return;
            }
        }

        if (TutorialWnd.g_Instance != null)
        {
            TutorialWnd.g_Instance.ServerResponse();
        }

        if (MainScreenControll.g_Instance != null)
        {
            MainScreenControll.g_Instance.CheckTutorial();
        }

        if (TownMain.g_Instance != null)
        {
            TownMain.g_Instance.CheckOpenTutorial();
        }
    }


    public void M2C_GetWorldBossRank(M2C_GetWorldBossRank recvparam)
    {
    }

    public void M2C_GetActivityWorldBossRank(M2C_GetActivityWorldBossRank recvparam)
    {

    }

    /// <summary>
    /// On success it replaces both boss records. On error it shows a popup whose confirm returns
    /// true and stores nothing.
    /// </summary>
    public void M2C_UpdateWorldBoss(M2C_UpdateWorldBoss recvparam)
    {
        // A nonzero string ID is an error: it shows a popup and keeps the stored boss data.
        if (recvparam.StringID != 0)
        {
            PopupWnd.Function delegateFunction = () =>
            {
                return true;
            };

            PopupWnd.Create(
                    144u,
                    PopupWnd.MainType.Alert,
                    PopupWnd.MinorType.Message,
                    delegateFunction,
                    null,
                    null
                    ).SetMessageData(recvparam.StringID);
            return;
        }
        GData.PlayerParams.m_WorldBoss = recvparam.WorldBoss;
        GData.PlayerParams.m_MonsterBoss = recvparam.MonsterBoss;
    }

    /// <summary>
    /// Example: a stored Times of 3 with an incoming 3 is ignored. An incoming 4 replaces the whole
    /// record.
    /// </summary>
    public void M2C_UpdateActivityWorldBoss(M2C_UpdateActivityWorldBoss recvparam)
    {
        // Only a higher count replaces the stored activity boss, so an older or repeated message
        // cannot roll it back.
        if (recvparam.WorldBoss.Times > GData.PlayerParams.m_ActivityWorldBoss.Times)
        {
            // 用次數比較確認訊息有更新
            GData.PlayerParams.m_ActivityWorldBoss = recvparam.WorldBoss;
        }
    }

    /// <summary>
    /// Stores the encounter record and shows the encounter button on the main screen.
    /// </summary>
    public void M2C_TriggerEncounterBattle(M2C_TriggerEncounterBattle recvparam)
    {
        GData.PlayerParams.m_DBEncounterBattleData = recvparam.DBEncounter;
        if (MainScreenControll.g_Instance != null)
        {
            MainScreenControll.g_Instance.OpenEncounterBtn();
        }
    }

    public void M2C_UpdateEncounterBoss(M2C_UpdateEncounterBoss recvparam)
    {
        // Only the local player's own boss is stored; the button is refreshed for any player's
        // update.
        if (recvparam.DBEncounter.lPlayerID == GData.PlayerParams.m_lLoginID)
        {// 更新自己的引誘怪
            GData.PlayerParams.m_DBEncounterBattleData = recvparam.DBEncounter;
        }

        if (MainScreenControll.g_Instance != null)
        {
            MainScreenControll.g_Instance.OpenEncounterBtn();
        }
    }

    /// <summary>
    /// Wraps the single item in an array so UpdateItemData stores it the same way as a full list.
    /// </summary>
    public void M2C_CheckOpenEncounterBattleItem(M2C_CheckOpenEncounterBattleItem recvparam)
    {
        GData.PlayerParams.UpdateItemData(new DB_ITEM_DATA[] { recvparam.DBItem });
    }

    /// <summary>
    /// Creates a new PvP window for every rank reply, then closes the town scene if one exists.
    /// </summary>
    public void M2C_GetPVPRank(M2C_GetPVPRank recvparam)
    {
        PVPWnd wnd = PVPWnd.Create(recvparam);
        // Activity types 36 and 37 open the 1v1 and 3v3 views; other types leave the default view.
        if (recvparam.ActivityType == 36)
        {
            wnd.OpenPVPInfoWnd(wnd.m_Go1V1Btn);
        }
        else if (recvparam.ActivityType == 37)
        {
            wnd.OpenPVPInfoWnd(wnd.m_Go3V3Btn);
        }

        if (TownMain.g_Instance != null)
            TownMain.g_Instance.DestroyObject();
    }

    /// <summary>
    /// Keeps the current rank from MainPVPInfo, takes player and opponent data from the message,
    /// then reopens the main PvP view.
    /// </summary>
    public void M2C_GetBattlePlayer(M2C_GetBattlePlayer recvparam)
    {        
        if (PVPWnd.g_Instance == null)
        {
            return;
        }

        ActivityPVPInfo info = new ActivityPVPInfo();
        info.bActivityType = recvparam.ActivityType;
        info.PlayerPVP = recvparam.PlayerPVP;
        info.BattlePlayers = recvparam.BattlePlayers;
        info.nRank = PVPWnd.g_Instance.MainPVPInfo.nRank;
        PVPWnd.g_Instance.UpActivityPVPInfoData(info);

        // 開啟主要ＰＶＰ資訊
        PVPWnd.g_Instance.OpenPVPInfoWnd(null);
        if (recvparam.isNewChange == true)
        {
            PopupWnd wnd = PopupWnd.Create(
                3006u,
                PopupWnd.MainType.Alert,
                PopupWnd.MinorType.Message,
                null, null, null
                );
            wnd.SetMessageData(1769u);
        }
    }

    /// <summary>
    /// Only the player's own data changes here. The opponents and rank are copied from what the
    /// window already holds.
    /// </summary>
    public void M2C_PayAddChallengeNum(M2C_PayAddChallengeNum recvparam)
    {
        if (PVPWnd.g_Instance == null)
        {
            return;
        }

        ActivityPVPInfo info = new ActivityPVPInfo();
        info.bActivityType = recvparam.ActivityType;
        info.PlayerPVP = recvparam.PlayerData;
        info.BattlePlayers = PVPWnd.g_Instance.MainPVPInfo.BattlePlayers;
        info.nRank = PVPWnd.g_Instance.MainPVPInfo.nRank;
        PVPWnd.g_Instance.UpActivityPVPInfoData(info);

        PVPWnd.g_Instance.OpenPVPInfoWnd(null);
    }

    /// <summary>
    /// Shows an empty-rank notice, or otherwise refreshes the window's info and opens a rank-reward
    /// window on the cleaned list.
    /// </summary>
    public void M2C_GetPVPAllRank(M2C_GetPVPAllRank recvparam)
    {
        // An empty ranking only shows a notice, even when no PvP window is open.
        if (recvparam.PVPDatas.Length == 0)
        {
            PopupWnd wnd = PopupWnd.Create(
                 3006u
                 , PopupWnd.MainType.Alert
                 , PopupWnd.MinorType.Message
                 , null, null, null
                 );
            wnd.SetMessageData(1771u);
            return;
        }
        if (PVPWnd.g_Instance == null)
        {
            return;
        }

        ActivityPVPInfo info = new ActivityPVPInfo();
        info.bActivityType = PVPWnd.g_Instance.MainPVPInfo.bActivityType;
        info.PlayerPVP = recvparam.PlayerData;
        info.BattlePlayers = PVPWnd.g_Instance.MainPVPInfo.BattlePlayers;
        info.nRank = recvparam.nRank;
        PVPWnd.g_Instance.UpActivityPVPInfoData(info);

        // Sorted by score, highest first, and each player ID is kept once, at its best score.
        var data = recvparam.PVPDatas.OrderByDescending(x => x.nScore).ToList();
        List<DB_PVP_DATA> result = new List<DB_PVP_DATA>();
        foreach (DB_PVP_DATA tar in data)
        {
            if (result.Any(x => x.lAID == tar.lAID) == false)
            {
                result.Add(tar);
            }
        }
        // Replaces the message's array with the cleaned list before the window reads it.
        recvparam.PVPDatas = result.ToArray();
        PVPRankReward window = PVPRankReward.Create(PVPWnd.g_Instance.transform);
        window.SetDate(recvparam);
    }

    /// <summary>
    /// Replaces all three parts of the PvP info from the message, then reopens the main view.
    /// </summary>
    public void M2C_StartPVPFight(M2C_StartPVPFight recvparam)
    {
        if (PVPWnd.g_Instance == null)
        {
            return;
        }

        ActivityPVPInfo info = new ActivityPVPInfo();
        info.bActivityType = recvparam.ActivityType;
        info.PlayerPVP = recvparam.PVPInfoData.PlayerPVP;
        info.BattlePlayers = recvparam.PVPInfoData.BattlePlayers;
        info.nRank = recvparam.PVPInfoData.nRank;
        PVPWnd.g_Instance.UpActivityPVPInfoData(info);
        PVPWnd.g_Instance.OpenPVPInfoWnd(null);
    }

    /// <summary>
    /// Updates the info and view, then shows popup 1768 only when the reward ID is in the reward
    /// table.
    /// </summary>
    public void M2C_GetTreasureChest(M2C_GetTreasureChest recvparam)
    {
        if (PVPWnd.g_Instance == null)
        {
            return;
        }

        ActivityPVPInfo info = new ActivityPVPInfo();
        info.bActivityType = recvparam.ActivityType;
        info.PlayerPVP = recvparam.PlayerData;
        info.BattlePlayers = PVPWnd.g_Instance.MainPVPInfo.BattlePlayers;
        info.nRank = PVPWnd.g_Instance.MainPVPInfo.nRank;
        PVPWnd.g_Instance.UpActivityPVPInfoData(info);
        PVPWnd.g_Instance.OpenPVPInfoWnd(null);

        _PVP_REWARD_ tmp = _GAMEDATA_<uint, _PVP_REWARD_>.GetData(recvparam.RewardXmlID);
        if (tmp != null)
        {
            PopupWnd wnd = PopupWnd.Create(
                3006u,
                PopupWnd.MainType.Alert,
                PopupWnd.MinorType.Message,
                null, null, null
                );
            wnd.SetMessageData(1768u);
        }
    }

    /// <summary>
    /// Updates the stored info but does not reopen any view.
    /// </summary>
    public void M2C_PVPFightResult(M2C_PVPFightResult recvparam)
    {
        if (PVPWnd.g_Instance == null)
        {
            return;
        }

        // A result for a different activity than the one on screen is dropped.
        if (PVPWnd.g_Instance.MainPVPInfo.bActivityType != recvparam.ActivityType)
          return;

        ActivityPVPInfo info = new ActivityPVPInfo();
        info.bActivityType = recvparam.ActivityType;
        info.PlayerPVP = recvparam.DBPVPData;
        info.BattlePlayers = PVPWnd.g_Instance.MainPVPInfo.BattlePlayers;
        info.nRank = recvparam.PlayerRank;
        PVPWnd.g_Instance.UpActivityPVPInfoData(info);
    }

    /// <summary>
    /// Passes helper data to the team window unless it is in plain edit mode.
    /// </summary>
    public void M2C_RequsetMate(M2C_RequestMate recvparam)
    {
        // No null check on the team window; it must be open when this reply arrives.
        if (TeamWnd.g_Instance.m_OpenType != TeamWnd.OpenType.Edit)
        {
            TeamWnd.g_Instance.SetHelperData(recvparam);
        }
    }

    /// <summary>
    /// Hides both set-point buttons and the main map, loads the records, and opens a new set-point
    /// window with the message.
    /// </summary>
    public void M2C_GetSetPointActivity(M2C_GetSetPointActivity recvparam)
    {
        if (MainMapWnd.g_Instance != null)
        {
            MainMapWnd.g_Instance.SetActive(false);
            MainMapWnd.g_Instance.m_SetPointBtn.SetActive(false);
        }
        if (MainScreenControll.g_Instance != null)
        {
            MainScreenControll.g_Instance.m_SetPointBtn.SetActive(false);
        }
        GData.PlayerParams.LoadAwardSetPoints(recvparam.DBAwardSetPoints);
        SetPointWnd wnd = SetPointWnd.Create();
        wnd.SetData(recvparam);
    }

    /// <summary>
    /// Loads set-point records and shows the accumulate bonus notice when this message completes
    /// every main gate of the active groups.
    /// </summary>
    public void M2C_DBAwardSetPoint(M2C_DBAwardSetPoint recvparam)
    {
        var dBActivityDataList =
            GData.PlayerParams.m_Activities.FindAll(data => data.IsActive(GData.ServerTime) && data.type == (byte)DB_ACTIVITY_DATA.SET_POINT);

        var setPointList = _GAMEDATA_<uint, _SETPOINT_>.GetDataList().ToList().FindAll(
                    x => dBActivityDataList.Any(
                        activity => x.uGroupID == activity.target));

        var groupMainXmls = setPointList.FindAll(
            x =>x.eRewardMode == _SETPOINT_.RewardMode.Main);
        var groupAccumulateXmls = setPointList.FindAll(
            x => x.eRewardMode == _SETPOINT_.RewardMode.Accumulate);

        // The count of finished main gates is taken before and after loading, so the bonus notice
        // shows only on the message that completes the group.
        int lastGroupCount =
            GData.PlayerParams.m_AwardSetPoints.FindAll(
                    x =>
                    groupMainXmls.Any(y => x.iSetPointXID == (long)y.id)).Count;

        GData.PlayerParams.LoadAwardSetPoints(recvparam.DBAwardSetPoints);
        int groupCount =
            GData.PlayerParams.m_AwardSetPoints.FindAll(
                    x =>
                    groupMainXmls.Any(y => x.iSetPointXID == (long)y.id)).Count;

        // This count is read after loading, so it covers newly finished accumulate gates as well.
        int accumulateCountBefore =
            GData.PlayerParams.m_AwardSetPoints.FindAll(
                    x =>
                    groupAccumulateXmls.Any(y => x.iSetPointXID == (long)y.id)).Count;

        
        // Example: 3 main gates and 2 accumulate gates, 2 main done before and 3 after, and no
        // accumulate gates done. Then 2 < 3, 3 == 3, 2 > 0 and 0 == 0, so the bonus is shown.
        if (lastGroupCount < groupCount 
            && groupCount == groupMainXmls.Count
            && groupAccumulateXmls.Count > 0
            && accumulateCountBefore == 0)
        {
            if (BattleMain._instance != null)
                StartCoroutine(BattleMain._instance.ShowAddSetPointAccumulate());
            else
            {
                PopupWnd.Create(3006u,
                                    PopupWnd.MainType.Alert,
                                    PopupWnd.MinorType.Message,
                                    null, null, null
                                    ).SetMessageData(9012u);
            }
        }
    }

    /// <summary>
    /// Decides from which window the boss query came. The item window takes priority, then the main
    /// map. With neither open, nothing happens.
    /// </summary>
    public void M2C_GetFightBossInfo(M2C_GetFightBossInfo recvparam)
    {
        // From the item window an empty reply shows a notice; otherwise the menu and item windows
        // close and the boss activity opens.
        if (ItemWnd.g_Instance != null)
        {
            if (recvparam == null || recvparam.FightBossInfos.Length == 0)
            {
                PopupWnd.Create(3006u,
                                    PopupWnd.MainType.Alert,
                                    PopupWnd.MinorType.Message,
                                    null, null, null
                                    ).SetMessageData(10006u);
                return;
            }
            if (MenuWnd.g_Instance != null)
            {
                Destroy(MenuWnd.g_Instance.gameObject);
            }
            if (ItemWnd.g_Instance != null)
            {
                Destroy(ItemWnd.g_Instance.gameObject);
            }
            // Called with null, so the fight-boss activity opens without a sender object.
            MainScreenControll.g_Instance.ActivityFightBossOnClick(null);
            return;
        }

        if (MainMapWnd.g_Instance != null)
        {
            MainMapWnd.g_Instance.M2C_GetFightBossInfo(recvparam);
            return;
        }
    }

    /// <summary>
    /// Stores the bought keys and continues the team window's battle start if that window is open.
    /// </summary>
    public void M2C_BuyItemBossKey(M2C_BuyItemBossKey recvparam)
    {
        if (recvparam.DBItems.Length > 0)
        {
            GData.PlayerParams.UpdateItemData(recvparam.DBItems);
        }

        if (TeamWnd.g_Instance != null)
        {
            TeamWnd.g_Instance.OnClick_GoBattle();
        }
    }

    /// <summary>
    /// Stores the boss chance and the next fight time for other code to read. No window is
    /// refreshed.
    /// </summary>
    public void M2C_FightBossProbUpData(M2C_FightBossProbUpData recvparam)
    {
        GData.PlayerParams.m_FightBossProb = recvparam.iProbability;
        // The server value is treated as DateTime ticks.
        GData.PlayerParams.m_NextFightBossTime = new System.DateTime(recvparam.lNextFightBossTime);
    }

    /// <summary>
    /// Stores the used item and new resources, refreshes an open item window, and shows the
    /// server's message.
    /// </summary>
    public void M2C_UseAPItem(M2C_UseAPItem recvparam)
    {
        GData.PlayerParams.UpdateItemData(new DB_ITEM_DATA[] { recvparam.item });
        GData.PlayerParams.LoadResources(recvparam.resources);

        if (ItemWnd.g_Instance != null)
        {
            ItemWnd.g_Instance.Refresh();
        }

        PopupWnd.Create(
                    3006u,
                    PopupWnd.MainType.Alert,
                    PopupWnd.MinorType.Message,
                    null, null, null
                    ).SetMessageData(recvparam.pMessage);
    }

    /// <summary>
    /// Replaces every guild field in PlayerParams from the message. It then opens the join window
    /// or refreshes guild views, and marks the Guild wait slot.
    /// </summary>
    private void M2C_GetGuildData(M2C_GetGuildData protocol)
    {
        GData.PlayerParams.m_GuildRanking = protocol.ranking;
        GData.PlayerParams.m_DbGuildData = protocol.dbGuildData;
        GData.PlayerParams.m_DbGuildMemberDataList = protocol.dbGuildMemberDatas.ToList();
        GData.PlayerParams.m_DbGuildApplyDataList = protocol.dbGuildApplyDatas.ToList();
        GData.PlayerParams.m_DbGuildLogDataList = protocol.dbGuildLogDatas.ToList();
        GData.PlayerParams.m_DbGuildGymData = protocol.dbGuildGymData;
        GData.PlayerParams.m_DbGuildGymMachineDataList = protocol.dbGuildGymMachineDatas.ToList();

        if (GuildMain.g_Instance != null)
        {
            GuildMain.g_Instance.SetData();

            // A unique ID of 0 means no guild, so the join window opens.
            if (GData.PlayerParams.m_DbGuildData.uniqueID == 0)
            {
                if (GuildJoinWnd.g_Instance == null)
                {
                    GuildJoinWnd.Create();
                }
            }
            else
            {
                if (GuildHallWnd.g_Instance != null)
                {
                    GuildHallWnd.g_Instance.ShowBasicInformation(true);
                }
                if (GuildDonateWnd.g_Instance != null)
                {
                    GuildDonateWnd.g_Instance.SetData();
                }
                if (GuildGymWnd.g_Instance != null)
                {
                    GuildGymWnd.g_Instance.ShowOwn();
                }
            }
        }

        // Marked even when the guild screen is closed, so the main screen's startup wait completes
        // either way.
        m_MainScreenControll.SetWaitProtocolHasArrived(MainScreenControll.WaitProtocol.Guild);
    }

    /// <summary>
    /// Sends the same guild list to each open guild window: ranking and search in the join window,
    /// the general list and the leaderboard.
    /// </summary>
    private void M2C_GetGuildInfoData(M2C_GetGuildInfoData protocol)
    {
        GUILD_INFO_DATA[] guildInfoDatas = protocol.guildInfoDatas;

        if (GuildJoinWnd.g_Instance != null)
        {
            GuildJoinWnd.g_Instance.ShowRanking(guildInfoDatas);
            GuildJoinWnd.g_Instance.ShowSearch(guildInfoDatas);
        }

        if (GuildRankingWnd.g_Instance != null)
        {
            GuildRankingWnd.g_Instance.ShowGeneral(guildInfoDatas);
        }

        if (GuildHallWnd.g_Instance != null)
        {
            GuildHallWnd.g_Instance.ShowLeaderboard(guildInfoDatas);
        }
    }

    /// <summary>
    /// Stores the new guild and appends the creator's member record. It closes the join window once
    /// uniqueID is nonzero.
    /// </summary>
    private void M2C_CreateGuild(M2C_CreateGuild protocol)
    {
        GData.PlayerParams.m_DbGuildData = protocol.dbGuildData;
        // The creator's member record is added to the existing list, not replacing it.
        GData.PlayerParams.m_DbGuildMemberDataList.Add(protocol.dbGuildMemberData);

        if (GData.PlayerParams.m_DbGuildData.uniqueID != 0)
        {
            if (GuildJoinWnd.g_Instance != null)
            {
                Destroy(GuildJoinWnd.g_Instance.gameObject);
            }
        }
    }

    /// <summary>
    /// Stores the joined guild. The join window closes only when the guild screen is open and
    /// uniqueID is nonzero.
    /// </summary>
    private void M2C_JoinGuild(M2C_JoinGuild protocol)
    {
        GData.PlayerParams.m_DbGuildData = protocol.dbGuildData;

        if (GuildMain.g_Instance != null)
        {
            GuildMain.g_Instance.SetData();

            if (GData.PlayerParams.m_DbGuildData.uniqueID != 0)
            {
                if (GuildJoinWnd.g_Instance != null)
                {
                    Destroy(GuildJoinWnd.g_Instance.gameObject);
                }
            }
        }
    }

    /// <summary>
    /// Shows a fixed popup, titled 3006 with message 5908, for a sent application. Nothing is
    /// stored.
    /// </summary>
    private void M2C_GuildApply(M2C_GuildApply protocol)
    {
        PopupWnd.Create(
            3006u,
            PopupWnd.MainType.Alert,
            PopupWnd.MinorType.Message,
            null, null, null
            ).SetMessageData(5908u);
    }

    /// <summary>
    /// Replaces members, applications and logs after an application is handled, then redraws the
    /// hall without its basic-information flag.
    /// </summary>
    private void M2C_GuildApplyCheck(M2C_GuildApplyCheck protocol)
    {
        GData.PlayerParams.m_DbGuildMemberDataList = protocol.dbGuildMemberDatas.ToList();
        GData.PlayerParams.m_DbGuildApplyDataList = protocol.dbGuildApplyDatas.ToList();
        GData.PlayerParams.m_DbGuildLogDataList = protocol.dbGuildLogDatas.ToList();

        if (GuildHallWnd.g_Instance != null)
        {
            GuildHallWnd.g_Instance.ShowBasicInformation(false);
        }
    }

    /// <summary>
    /// Replaces members and logs after a role change, then redraws the hall.
    /// </summary>
    private void M2C_AssignGuildMember(M2C_AssignGuildMember protocol)
    {
        GData.PlayerParams.m_DbGuildMemberDataList = protocol.dbGuildMemberDatas.ToList();
        GData.PlayerParams.m_DbGuildLogDataList = protocol.dbGuildLogDatas.ToList();

        if (GuildHallWnd.g_Instance != null)
        {
            GuildHallWnd.g_Instance.ShowBasicInformation(false);
        }
    }

    /// <summary>
    /// Replaces members and logs after an expulsion, then redraws the hall.
    /// </summary>
    private void M2C_ExpelGuildMember(M2C_ExpelGuildMember protocol)
    {
        GData.PlayerParams.m_DbGuildMemberDataList = protocol.dbGuildMemberDatas.ToList();
        GData.PlayerParams.m_DbGuildLogDataList = protocol.dbGuildLogDatas.ToList();

        if (GuildHallWnd.g_Instance != null)
        {
            GuildHallWnd.g_Instance.ShowBasicInformation(false);
        }
    }

    private void M2C_QuitTheGuild(M2C_QuitTheGuild protocol)
    {
        // Leaving resets the guild to an empty record and empty lists rather than null, so readers
        // need no null checks.
        GData.PlayerParams.m_DbGuildData = new DB_GUILD_DATA();
        GData.PlayerParams.m_DbGuildMemberDataList = new List<DB_GUILD_MEMBER_DATA>();
        GData.PlayerParams.m_DbGuildApplyDataList = new List<DB_GUILD_APPLY_DATA>();
        GData.PlayerParams.m_DbGuildLogDataList = new List<DB_GUILD_LOG_DATA>();

        if (GuildHallWnd.g_Instance != null)
        {
            Destroy(GuildHallWnd.g_Instance.gameObject);
        }

        if (GuildMain.g_Instance != null)
        {
            GuildMain.g_Instance.Close();
        }
    }

    /// <summary>
    /// Stores the edited guild record and redraws an open hall.
    /// </summary>
    private void M2C_GuildEdit(M2C_GuildEdit protocol)
    {
        GData.PlayerParams.m_DbGuildData = protocol.dbGuildData;

        if (GuildHallWnd.g_Instance != null)
        {
            GuildHallWnd.g_Instance.ShowBasicInformation(false);
        }
    }

    /// <summary>
    /// Opens a new member-info window each time and fills it from the message.
    /// </summary>
    private void M2C_GetGuildMemberInfoData(M2C_GetGuildMemberInfoData protocol)
    {
        GuildMemberInfoWnd.Create().SetData(protocol.guildMemberInfoData);
    }

    /// <summary>
    /// Stores the guild record and the player's member record, then refreshes both donation
    /// windows.
    /// </summary>
    private void M2C_DonateToGuild(M2C_DonateToGuild protocol)
    {
        GData.PlayerParams.m_DbGuildData = protocol.dbGuildData;
        GData.PlayerParams.UpdateDbGuildMemberData(protocol.dbGuildMemberData);

        if (GuildDonateWnd.g_Instance != null)
        {
            GuildDonateWnd.g_Instance.SetData();
        }

        if (GuildSelectDonateWnd.g_Instance != null)
        {
            GuildSelectDonateWnd.g_Instance.SetData();
        }
    }

    /// <summary>
    /// Stores the heroes and gym machines together, so a hero placed in a machine and the machine's
    /// list match.
    /// </summary>
    private void M2C_GuildSetGymMachine(M2C_GuildSetGymMachine protocol)
    {
        GData.PlayerParams.UpdateHero(protocol.dbHeroDatas);
        GData.PlayerParams.m_DbGuildGymMachineDataList = protocol.dbGuildGymMachineDatas.ToList();

        if (GuildGymWnd.g_Instance != null)
        {
            GuildGymWnd.g_Instance.ShowOwn();
        }
    }

    private void M2C_GuildGymRefueling(M2C_GuildGymRefueling protocol)
    {
        GData.PlayerParams.m_DbGuildGymData = protocol.dbGuildGymData;
        GData.PlayerParams.m_DbGuildGymMachineDataList = protocol.dbGuildGymMachineDatas.ToList();

        if (GuildGymWnd.g_Instance != null)
        {
            GuildGymWnd.g_Instance.ShowOwn();
        }
    }

    /// <summary>
    /// Shows another member's gym without storing it. The player's own gym data is left unchanged.
    /// </summary>
    private void M2C_GetGuildMemberGymData(M2C_GetGuildMemberGymData protocol)
    {
        if (GuildGymWnd.g_Instance != null)
        {
            GuildGymWnd.g_Instance.ShowOtherGym(protocol.dbGuildGymData, protocol.dbGuildGymMachineDatas, protocol.dbHeroDatas);
        }
    }

    /// <summary>
    /// Stores the player's own gym after fueling, shows the other gym, and opens the dialog for the
    /// machine that was fueled.
    /// </summary>
    private void M2C_GuildMemberGymHeroFuel(M2C_GuildMemberGymHeroFuel protocol)
    {
        GData.PlayerParams.m_DbGuildGymData = protocol.ownDbGuildGymData;

        if (GuildGymWnd.g_Instance != null)
        {
            GuildGymWnd.g_Instance.ShowOtherGym(protocol.otherDbGuildGymData, protocol.dbGuildGymMachineDatas, protocol.dbHeroDatas);
            GuildGymWnd.g_Instance.SetDialogByMachineID(protocol.fueledMachineID);
        }
    }

    /// <summary>
    /// Stores the gym and shows the guild view with the dialog for the fueled account.
    /// </summary>
    private void M2C_GuildGymRandomFuel(M2C_GuildGymRandomFuel protocol)
    {
        GData.PlayerParams.m_DbGuildGymData = protocol.dbGuildGymData;

        if (GuildGymWnd.g_Instance != null)
        {
            GuildGymWnd.g_Instance.ShowGuild();
            GuildGymWnd.g_Instance.SetDialogByAccountID(protocol.fueledAccountID);
        }
    }

    /// <summary>
    /// Stores the gym and the machine list together after a purchase.
    /// </summary>
    private void M2C_BuyGuildGymMachine(M2C_BuyGuildGymMachine protocol)
    {
        GData.PlayerParams.m_DbGuildGymData = protocol.dbGuildGymData;
        GData.PlayerParams.m_DbGuildGymMachineDataList = protocol.dbGuildGymMachineDatas.ToList();

        if (GuildGymWnd.g_Instance != null)
        {
            GuildGymWnd.g_Instance.ShowOwn();
        }
    }

    /// <summary>
    /// Stores heroes, gym and machines together, redraws the gym, then calls
    /// HeroRefreshController.DoAction.
    /// </summary>
    private void M2C_SettleGuildGymMachines(M2C_SettleGuildGymMachines protocol)
    {
        GData.PlayerParams.UpdateHero(protocol.dbHeroDatas);
        GData.PlayerParams.m_DbGuildGymData = protocol.dbGuildGymData;
        GData.PlayerParams.m_DbGuildGymMachineDataList = protocol.dbGuildGymMachineDatas.ToList();

        if (GuildGymWnd.g_Instance != null)
        {
            GuildGymWnd.g_Instance.ShowOwn();
        }
        HeroRefreshController.DoAction();
    }

    /// <summary>
    /// Stores the used item and the player's member record, which holds the guild currency.
    /// </summary>
    private void M2C_AddGuildCurrencyByItem(M2C_AddGuildCurrencyByItem protocol)
    {
        GData.PlayerParams.UpdateItemData(new DB_ITEM_DATA[] { protocol.dbItemData });
        GData.PlayerParams.UpdateDbGuildMemberData(protocol.dbGuildMemberData);
    }

    /// <summary>
    /// Stores the member record after a deduction. No window is refreshed.
    /// </summary>
    private void M2C_DeductGuildCurrency(M2C_DeductGuildCurrency protocol)
    {
        GData.PlayerParams.UpdateDbGuildMemberData(protocol.dbGuildMemberData);
    }

    /// <summary>
    /// Opens the exchange view in an open SelectCocWnd. With that window closed, nothing happens.
    /// </summary>
    private void M2C_GetSwitchCommodityDatas(M2C_GetSwitchCommodityDatas protocol)
    {
        if (SelectCocWnd.g_Instance != null)
        {
            SelectCocWnd.g_Instance.OpenSwitchCommodity(protocol);
        }
    }

    /// <summary>
    /// Stores exchanged items, heroes and equipment, each only when non-empty, then runs the result
    /// coroutine in an open exchange window.
    /// </summary>
    private void M2C_SwitchCommodity(M2C_SwitchCommodity protocol)
    {
        if (protocol.ItemData.Any() == true)
        {
            GData.PlayerParams.UpdateItemData(protocol.ItemData);
        }

        if (protocol.HeroData.Any() == true)
        {
            GData.PlayerParams.AddHero(protocol.HeroData);
        }

        if (protocol.EquipData.Any() == true)
        {
            GData.PlayerParams.UpdateEquip(protocol.EquipData);
        }

        if (SwitchCommodityWnd.g_Instance != null)
        {
            StartCoroutine(SwitchCommodityWnd.g_Instance.ShowGetSwitchCommodity(protocol));
        }
    }

    /// <summary>
    /// Stores the claimed items and shows them in a popup. The main screen's activity button is
    /// refreshed after the chapter resets.
    /// </summary>
    private void M2C_GetReleaseActivityChapterReward(M2C_GetReleaseActivityChapterReward protocol)
    {
        GData.PlayerParams.UpdateItemData(protocol.UpdateItems);
        // Claiming the chapter reward resets the stored chapter to 0.
        GData.PlayerParams.m_ReleaseActivityChapter = 0;

        PopupWnd.Create(
            13008u,
            PopupWnd.MainType.Alert,
            PopupWnd.MinorType.Rewards)
            .SetRewardsData(null, null, protocol.GetItems);

        m_MainScreenControll.OpenActivityBtn();
    }

    /// <summary>
    /// Stores the exchanged items and shows the result in an open fragment window.
    /// </summary>
    private void M2C_SwitchFragment(M2C_SwitchFragment protocol)
    {
        if (protocol.ItemDatas.Any() == true)
        {
            GData.PlayerParams.UpdateItemData(protocol.ItemDatas);
        }

        if (FragmentWnd.g_Instance != null)
        {
            FragmentWnd.g_Instance.ShowGetSwitchCommodity(protocol);
        }
    }

    // 儲值回傳
    private void M2C_IAPResult(M2C_IAPResult protocol)
    {
        // Only confirms the store transaction by ID; balances are updated by other messages.
        PurchaserExt.ConfirmPurchase(protocol.transID);
    }

    // 回傳全部道具
    private void M2C_UpdateActivityPurchase(M2C_UpdateActivityPurchase protocol)
    {
        // Replaces the whole purchase map; a repeated item ID makes ToDictionary throw.
        GData.PlayerParams.m_ActivityPurchase =
            protocol.dbActivityPurchaseDatas.ToDictionary(x => x.ItemID);
    }

    // 回傳單一道具
    private void M2C_PurchaseActivityItems(M2C_PurchaseActivityItems protocol)
    {
        // SetPoints replaces the point totals rather than adding to them, and then the items are
        // stored.
        GData.PlayerParams.SetPoints(protocol.UpdatePoint);
        GData.PlayerParams.UpdateItemData(protocol.UpdateItems);

        // The updated purchase record is stored under its item ID before the popup appears.
        DB_ACTIVITY_PURCHASE_DATA upActivityPurchaseData = protocol.UpdateActivityPurchase;
        // The indexer adds or replaces, so an item not seen before is added.
        GData.PlayerParams.m_ActivityPurchase[upActivityPurchaseData.ItemID] = upActivityPurchaseData;

        // The same function fills the first and the third callback slot, so the purchase window
        // updates through either path.
        PopupWnd.Function updateData = () =>
            {
                // No null check on the purchase window; confirming with it closed throws.
                ActivityPurchaseWnd.g_Instance.OnRecvPurchaseActivityItems();
                return true;
            };

        // Only the single item gained is shown. Hero and equipment lists are passed as null.
        PopupWnd.Create(13008u
                , PopupWnd.MainType.Alert
                , PopupWnd.MinorType.Rewards, updateData, null, updateData
            ).SetRewardsData(
                null, null, new DB_ITEM_DATA[] { protocol.GetItem }
            );
    }
}
