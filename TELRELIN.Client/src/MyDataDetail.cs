/*
 * A profile window that shows a player's name, level and experience progress, account and guild
 * IDs, hero and equipment counts, introduction text and a leader hero icon. Create keeps a single
 * shared window in g_Instance, and OnDestroy clears it. SetData fills the labels and then picks
 * one of two layouts: bType 0 is the local player's profile, with detail, edit and assist buttons,
 * and 1 is another player's profile, with add-friend and talk buttons. The intro edit flow goes
 * from ClickEdit to Update (which greys the OK button) to ClickEditOK, which posts the new text.
 * Choosing an assist hero runs from ClickSetAssister through the SelectHero window and a confirm
 * popup to OnSelectHeroOK, which posts the change and pops the back-button handler.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

public class MyDataDetail : BaseWnd
{
	/// <summary>
	/// 冒頭に表示するパラメータ
	/// </summary>
	public UILabel m_Title;
	/// <summary>
	/// プレイヤー名
	/// </summary>
	public UILabel m_PlayerName;
	/// <summary>
	/// プレイヤーのレベル
	/// </summary>
	public UILabel m_PlayerLevel;
	/// <summary>
	/// プレイヤーの経験値
	/// </summary>
	public UILabel m_PlayerEXP;
	/// <summary>
	/// プレイヤーの経験値バー
	/// </summary>
	public UISprite m_EXPBar;
	/// <summary>
	/// プレイヤーの紹介文
	/// </summary>
	public UILabel m_Intro;
	/// <summary>
	/// プレイヤーのアイコン
	/// </summary>
	public Transform m_HeroTrans;
	/// <summary>
	/// Created under m_HeroTrans only when a hero first needs to be shown, then reused by both
	/// SetData and ShowAssisterPic.
	/// </summary>
	private HeroUnit m_LeaderHeroUnit = null;
	/// <summary>
	/// データのボタン
	/// </summary>
	public GameObject m_Detail;
	/// <summary>
	/// 編集のボタン
	/// </summary>
	public GameObject m_Edit;
	/// <summary>
	/// 閉じるボタン
	/// </summary>
	public GameObject m_Close;
	/// <summary>
	/// 遮蔽物
	/// </summary>
	public GameObject m_BlackMark;
	/// <summary>
	/// アシストキャラ変更のボタン
	/// </summary>
	public GameObject m_SetAssisterBtn;
	/// <summary>
	/// プレイヤー情報
	/// </summary>
	public GameObject m_PlayersInfo;
    /// <summary>
    /// 相手の紹介文
    /// </summary>
    public UILabel m_OtherIntro;
    /// <summary>
    /// アカウントID
    /// </summary>
    public UILabel m_AccountID;
    /// <summary>
    /// ギルド名
    /// </summary>
    public UILabel m_GuildName;
    /// <summary>
    /// ギルドID
    /// </summary>
    public UILabel m_GuildID;
    /// <summary>
    /// 英雄の数
    /// </summary>
    public UILabel m_HeroAmount;
    /// <summary>
    /// 装備の数
    /// </summary>
    public UILabel m_EquipAmount;
    /// <summary>
    /// サーバのタイム
    /// </summary>
	public UILabel m_ServerTime;
    /// <summary>
    /// フレンド追加ボタン
    /// </summary>
    public GameObject m_AddBtn;
    /// <summary>
    /// 相手の情報ボタン
    /// </summary>
    public GameObject m_OtherDetail;
    /// <summary>
    /// 会話するボタン
    /// </summary>
    public GameObject m_TalkBtn;
    /// <summary>
    /// 紹介文の編集用ボックス
    /// </summary>
    public UIInput m_EditIntro;
    /// <summary>
    /// 編集の決定ボタン
    /// </summary>
    public GameObject m_EditOK;
    /// <summary>
    /// 編集のキャンセルボタン
    /// </summary>
    public GameObject m_EditCancel;
    /// <summary>
    /// 紹介文の背景
    /// </summary>
    public UISprite m_ContextBG;
    /// <summary>
    /// 自分の情報
    /// </summary>
    public GameObject m_MyDataObj;
    /// <summary>
    /// 相手の情報
    /// </summary>
    public GameObject m_OtherDataObj;
    /// <summary>
    /// 紹介文の編集
    /// </summary>
    public GameObject m_EditIntroObj;
    /// <summary>
    /// 相手の情報物件
    /// </summary>
    public GameObject m_OtherObjs;
    /// <summary>
    /// Created on the first assist-button click and only hidden and refreshed after that; while it
    /// is active, Close refuses to destroy the window.
    /// </summary>
    private SelectHero _SelectedHeroWnd;
    /// <summary>
    /// Holds the hero picked in the selector from OnClickSelectHero until the confirm popup calls
    /// OnSelectHeroOK.
    /// </summary>
    private HeroUnit _SelectedHeroUnit;
    
    /// <summary>
    /// 自分のデータをセットする
    /// </summary>
    public void SetData()
    {
        // Fills the general overload from the local player's params with bType 0, using the chat
        // picture XID as the icon hero; inviteID stays empty because only the other-player layout
        // uses it.
        SetData(0, GData.PlayerParams.m_pName, GData.PlayerParams.m_lExp, GData.PlayerParams.m_lLoginID, GData.PlayerParams.m_DbGuildData.name, GData.PlayerParams.m_DbGuildData.uniqueID,
            GData.PlayerParams.m_Heros.Count, GData.PlayerParams.m_Equips.Count, GData.PlayerParams.m_pIntro, GData.PlayerParams.m_ChatPicXid);
    }

    /// <summary>
    /// データをセットする
    /// </summary>
    /// <param name="bType">自分0他人1</param>
    /// <param name="name">プレイヤー名</param>
    /// <param name="exp">経験値</param>
    /// <param name="accountID">アカウントID</param>
    /// <param name="guildName">ギルド名</param>
    /// <param name="guildID">ギルドID</param>
    /// <param name="heroAmount">英雄数</param>
    /// <param name="equipAmount">装備数</param>
    /// <param name="introduction">紹介文</param>
    /// <param name="leaderHeroXID">アイコンに表示する英雄のXID</param>
    /// <param name="inviteID">招待ID</param>
    public void SetData(byte bType, string name, long exp, long accountID, string guildName, long guildID, int heroAmount, int equipAmount, string introduction, uint leaderHeroXID, string inviteID="")
    {
        m_PlayerName.text = name;
        
        // The level comes from total experience; endExp is that level's threshold, and subtracting
        // it turns exp into progress within the current level.
        int level = TELRELIN.GameData._EXPDATA_.g_PlayerExp.FindLevel(exp);
        m_PlayerLevel.text = level.ToString();
        long endExp = TELRELIN.GameData._EXPDATA_.g_PlayerExp.GetExp(level);
        exp -= endExp;
        int maxLevel = TELRELIN.GameData._EXPDATA_.g_PlayerExp.GetMaxLevel();
        // Exp is shown relative to the current level's threshold; at max level the span collapses
        // to zero, so the bar is shown full with no denominator. For example, thresholds of 1000 at
        // the current level and 1500 at the next with exp 1200 give "200/500" and a bar fill of 0.4.
        long buttomExp = TELRELIN.GameData._EXPDATA_.g_PlayerExp.GetExp(level < maxLevel ? level + 1 : maxLevel) - endExp;
        m_PlayerEXP.text = buttomExp > 0 ? exp + "/" + buttomExp : exp.ToString();
        m_EXPBar.fillAmount = buttomExp > 0 ? (float)exp / (float)buttomExp : 1f;

        // Each label is a prefix from the string table followed by the raw value.
        m_AccountID.text = TELRELIN.GameData._STRINGDATA_.GetString(4938) + accountID;
        m_GuildName.text = TELRELIN.GameData._STRINGDATA_.GetString(4939) + guildName;
        m_GuildID.text = TELRELIN.GameData._STRINGDATA_.GetString(4940) + guildID;
        m_HeroAmount.text = TELRELIN.GameData._STRINGDATA_.GetString(4941) + heroAmount;
        m_EquipAmount.text = TELRELIN.GameData._STRINGDATA_.GetString(4942) + equipAmount;
        // Starts the once-per-second server clock refresh for this window.
        StartCoroutine(CountTime());

        // An XID of 0, or one not found in the hero table, leaves the icon as it was.
        if (leaderHeroXID != 0)
        {
            var heroData = TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._HERODATA_>.GetData(leaderHeroXID);
            if (heroData != null)
            {
                // The hero record comes from the local player's own hero list only for the own
                // profile; another player's leader is shown from the hero table.
                var serverHero = bType == 0 ? new System.Collections.Generic.List<TELRELIN.Network.Protocols.GameClient.GameServer.DB_HERO_DATA>(GData.PlayerParams.m_Heros.Values).Find(r => r.heroID == heroData.id) : null;
                // For the local player, the icon is built from the owned hero record, with its
                // rank and a 0.75 rank frame effect; if that hero is not in the owned list,
                // nothing is drawn.
                if (serverHero != null)
                {
                    if (m_LeaderHeroUnit == null)
                    {
                        m_LeaderHeroUnit = HeroUnit.Create(m_HeroTrans);
                    }
                    m_LeaderHeroUnit.SetData(serverHero, false);
                    m_LeaderHeroUnit.ShowRank(serverHero.rank);
                    m_LeaderHeroUnit.SetRankFrameEffect( 0.75f );
                }
                else if (bType != 0)
                {
                    if (m_LeaderHeroUnit == null)
                    {
                        m_LeaderHeroUnit = HeroUnit.Create(m_HeroTrans);
                    }
                    // For another player, the icon is built from the static hero table record
                    // instead, with the flag set to true rather than false.
                    m_LeaderHeroUnit.SetData(heroData, true);
                }
            }
        }
        // Any bType other than 0 or 1 updates only the labels and the icon. The handlers are
        // assigned with =, so calling SetData again replaces them rather than adding more.
        if (bType == 0)
        {
            m_MyDataObj.SetActive(true);
            m_OtherDataObj.SetActive(false);
            // 136 is the background height outside edit mode; ClickEdit raises it to 216 and
            // ClickEditCancel sets it back.
            m_ContextBG.height = 136;
            m_EditIntroObj.SetActive(false);
            m_PlayersInfo.SetActive(true);
            m_Intro.SetActive(true);
            m_Intro.text = introduction;
            m_Intro.color = Color.black;
            m_Title.text = TELRELIN.GameData._STRINGDATA_.GetString(4607);
            UIEventListener.Get(m_Detail).onClick = ClickDetail;
            UIEventListener.Get(m_Edit).onClick = ClickEdit;
            UIEventListener.Get(m_SetAssisterBtn).onClick = ClickSetAssister;
        }
        else if (bType == 1)
        {
            m_MyDataObj.SetActive(false);
            m_OtherDataObj.SetActive(true);
            m_ContextBG.height = 136;
            m_EditIntroObj.SetActive(false);
            m_PlayersInfo.SetActive(true);
            m_OtherIntro.text = introduction;
            // Stored for ClickAdd, which does nothing while this is empty.
            m_InviteID = inviteID;
            UIEventListener.Get(m_AddBtn).onClick = ClickAdd;
            UIEventListener.Get(m_OtherDetail).onClick = ClickOtherDetail;
            UIEventListener.Get(m_TalkBtn).onClick = ClickTalk;
        }
        // The edit box is preloaded with the intro in both layouts.
        m_EditIntro.value = introduction;
    }

    /// <summary>
    /// サーバの時間更新
    /// </summary>
    /// <returns></returns>
	private IEnumerator CountTime()
	{
	    // The loop runs while the window's GameObject exists, rewriting the label with the server
	    // time and then waiting one second.
	    while (gameObject != null)
	    {
	        m_ServerTime.text = TELRELIN.GameData._STRINGDATA_.GetString(4943) + GData.ServerTime.ToString("hh:mm:ss");
            yield return new WaitForSeconds(1);
	    }
	}

    /// <summary>
    /// アシスト用英雄の仲介画像表示
    /// </summary>
    public void ShowAssisterPic()
    {
        // Looks up the owned hero whose heroID matches the current chat picture XID; if none is
        // found, the icon is left unchanged.
        var serverHero = GData.PlayerParams.m_Heros.Values.FirstOrDefault(data => data.heroID == GData.PlayerParams.m_ChatPicXid);
        if (serverHero != null)
        {
            if (m_LeaderHeroUnit == null)
            {
                m_LeaderHeroUnit = HeroUnit.Create(m_HeroTrans);
            }
            m_LeaderHeroUnit.SetData(serverHero, false);
            m_LeaderHeroUnit.ShowRank(serverHero.rank);
            m_LeaderHeroUnit.SetRankFrameEffect( 0.75f );
        }
    }

    /// <summary>
    /// アシストキャラ選択
    /// </summary>
    /// <param name="go"></param>
    public void ClickSetAssister(GameObject go)
    {
        // The selector setup is wrapped in an action and handed to HeroRefreshController.Set
        // instead of running here directly.
        System.Action action = () =>
        {
            if (MainScreenControll.g_Instance != null)
            {
                // Element 7 of m_DisAbleObj is moved to z -1800 and shown; the selector opens at z
                // -300 under this window, and when the map window exists this window moves to z
                // -600.
                Vector3 pos = MainScreenControll.g_Instance.m_DisAbleObj[7].transform.localPosition;
                MainScreenControll.g_Instance.m_DisAbleObj[7].transform.localPosition = new Vector3(pos.x, pos.y, -1800);
                MainScreenControll.g_Instance.m_DisAbleObj[7].SetActive(true);
            }
            if (_SelectedHeroWnd == null)
            {
                _SelectedHeroWnd = SelectHero.Create(SelectHero.CreateType.MyDataDetail, transform, new Vector3(0, 0, -300), 0, (OrderObject.HeroOrderType)PlayerPrefs.GetInt("HeroOrder"));
            }
            else
            {
                _SelectedHeroWnd.SetActive(true);
                _SelectedHeroWnd.Refresh();
            }
            if (MainMapWnd.g_Instance != null)
            {
                transform.localPosition = new Vector3(0, 0, -600);
            }
            _SelectedHeroWnd.m_LastWnd = gameObject;
            // The handler is added every time the action runs, and OnBackButtonClick removes one
            // subscription.
            _SelectedHeroWnd.OnClickItem += OnClickSelectHero;
            // Lets the back button close the selector; OnSelectHeroOK pops this entry after a
            // confirmed change.
            g_Instance.m_MainScreenControll.m_BackEvent.Push(g_Instance.OnBackButtonClick);
        };
        HeroRefreshController.Set(action);
    }

    protected override void OnDestroy()
    {
        // Clearing the shared reference makes the next Create load a new window.
        g_Instance = null;
    }

    /// <summary>
    /// 英雄選択で戻るボタン
    /// </summary>
    /// <param name="button"></param>
    public void OnBackButtonClick(GameObject button)
    {
        // Both blocks run when the selector is open. With the map window present, the first block
        // sets element 7 to z -300, and the second then moves it to -1800, so it ends at -1800
        // with this window at -1820.
        if (_SelectedHeroWnd != null && _SelectedHeroWnd.gameObject.activeSelf)
        {
            _SelectedHeroWnd.SetActive(false);
            _SelectedHeroWnd.OnClickItem -= OnClickSelectHero;
            if (MainScreenControll.g_Instance != null)
            {
                if (MainMapWnd.g_Instance != null)
                {
                    transform.localPosition = new Vector3(0, 0, -1820);
                    Vector3 pos = MainScreenControll.g_Instance.m_DisAbleObj[7].transform.localPosition;
                    MainScreenControll.g_Instance.m_DisAbleObj[7].transform.localPosition = new Vector3(pos.x, pos.y, -300);
                    MainScreenControll.g_Instance.m_DisAbleObj[7].SetActive(true); 
                }
                else
                {
                    MainScreenControll.g_Instance.m_DisAbleObj[7].SetActive(false);
                }
            }
        }
        if (MainScreenControll.g_Instance != null)
        {
            if (MainMapWnd.g_Instance != null)
            {
                transform.localPosition = new Vector3(0, 0, -1820);
                Vector3 pos = MainScreenControll.g_Instance.m_DisAbleObj[7].transform.localPosition;
                MainScreenControll.g_Instance.m_DisAbleObj[7].transform.localPosition = new Vector3(pos.x, pos.y, -1800);
            }
            else
            {
                MainScreenControll.g_Instance.m_DisAbleObj[7].SetActive(false);
            }
        }
    }

    private void OnClickSelectHero(SelectHero heroWnd, HeroUnit heroUnit)
    {
        // Picking the hero that is already the chat picture does nothing.
        if (GData.PlayerParams.m_ChatPicXid == heroUnit.m_DBHeroData.heroID)
        {
            return;
        }
        var heroData = heroUnit.m_DBHeroData;
        if (heroData != null)
        {
            _SelectedHeroUnit = heroUnit;
            // Opens confirm popup 212, showing the hero and message 4911 formatted with the hero's
            // displayed name; OnSelectHeroOK runs on confirm.
            PopupWnd.Create(212, PopupWnd.MainType.Confirm, PopupWnd.MinorType.UnitsMessage, OnSelectHeroOK).
                SetUnitsMessageData(new[] { heroData }, string.Format(TELRELIN.GameData._STRINGDATA_.GetString(4911), heroUnit.m_pName.text));
        }
    }
    private bool OnSelectHeroOK()
    {
        // If the hero already matches, nothing is sent and true is still returned.
        var heroXid = _SelectedHeroUnit.m_DBHeroData.heroID;
        if (GData.PlayerParams.m_ChatPicXid != heroXid)
        {
            // Posts the change request without updating m_ChatPicXid locally.
            var packet = new TELRELIN.Network.Protocols.GameClient.GameServer.C2M_ChangeChatPic();
            packet.nChatPicXID = heroXid;
            MainScreenControll.g_Instance.PostPacket(packet);
            _SelectedHeroUnit = null;
            if (MainScreenControll.g_Instance != null)
            {
                if (MainMapWnd.g_Instance != null)
                {
                    transform.localPosition = new Vector3(0, 0, -1820);
                    Vector3 pos = MainScreenControll.g_Instance.m_DisAbleObj[7].transform.localPosition;
                    MainScreenControll.g_Instance.m_DisAbleObj[7].transform.localPosition = new Vector3(pos.x, pos.y, -300);
                    MainScreenControll.g_Instance.m_DisAbleObj[7].SetActive(true); 
                }
                else
                {
                    MainScreenControll.g_Instance.m_DisAbleObj[7].SetActive(false);
                }
            }
            if (_SelectedHeroWnd != null && _SelectedHeroWnd.gameObject.activeSelf)
            {
                _SelectedHeroWnd.SetActive(false);
            }
            // Removes the back handler that ClickSetAssister pushed.
            g_Instance.m_MainScreenControll.m_BackEvent.Pop();
        }
        return true;
    }

    /// <summary>
    /// フレンド申請ボタン
    /// </summary>
    /// <param name="go"></param>
    private void ClickAdd(GameObject go)
    {
        // The own profile and callers that pass no invite ID have an empty ID, so the button does
        // nothing for them.
        if (m_InviteID == string.Empty)
        {
            return;
        }
        // Sends a friend search for the stored invite ID and then closes the window.
        var packet = new TELRELIN.Network.Protocols.GameClient.GameServer.C2M_FriendIDSearch();
        packet.pInviteId = m_InviteID;
        MainScreenControll.g_Instance.PostPacket(packet);
        Close(null);
    }

    /// <summary>
    /// 相手の情報ボタン
    /// </summary>
    /// <param name="go"></param>
    private void ClickOtherDetail(GameObject go)
    {
        // Only hides the other player's data panel.
        m_OtherDataObj.SetActive(false);
    }

    /// <summary>
    /// 会話するボタン
    /// </summary>
    /// <param name="go"></param>
    private void ClickTalk(GameObject go)
    {
        // Talking only closes the window here.
        Close(null);
    }

    /// <summary>
    /// 編集ボタン
    /// </summary>
    private void ClickEdit(GameObject go)
    {
        // Switches to edit mode: hides the intro label and edit button, copies the label text into
        // the input, enlarges the background, sets title 4616 and attaches the OK and Cancel
        // handlers.
        m_Edit.SetActive(false);
        m_Intro.SetActive(false);
        m_EditIntro.value = m_Intro.text;
        m_MyDataObj.SetActive(false);
        m_ContextBG.height = 216;
        m_EditIntroObj.SetActive(true);
        m_PlayersInfo.SetActive(true);
        m_Title.text = TELRELIN.GameData._STRINGDATA_.GetString(4616);
        UIEventListener.Get(m_EditCancel).onClick = ClickEditCancel;
        UIEventListener.Get(m_EditOK).onClick = ClickEditOK;
    }
    void Update()
    {
        if (m_EditIntroObj.activeSelf)
        {
            // Newlines are turned into spaces, the same way ClickEditOK does it, so a grey OK
            // button means pressing it would do nothing.
            m_EditOK.GetComponent<UISprite>().color = m_EditIntro.value.Replace("\n", " ") == GData.PlayerParams.m_pIntro
                ? Color.gray : Color.white;
        }
    }

    /// <summary>
    /// 編集の決定ボタン
    /// </summary>
    /// <param name="go"></param>
    private void ClickEditOK(GameObject go)
    {
        var str = m_EditIntro.value.Replace("\n", " ");
        // Empty or unchanged text is ignored and the window stays in edit mode.
        if (str == string.Empty || str == GData.PlayerParams.m_pIntro)
        {
            return;
        }
        
        // If the content check flags the text, an alert (popup 1011, message 1099) is shown and
        // edit mode is kept.
        if (TELRELIN.GameData._INDECENT_DATA_.CheckContent(str))
        {
            var wnd = PopupWnd.Create(1011, PopupWnd.MainType.Alert, PopupWnd.MinorType.Message, null, null, null);
            wnd.SetMessageData(1099);
            return;
        }
        var packet = new TELRELIN.Network.Protocols.GameClient.GameServer.C2M_SetIntroMessage();
        packet.pIntroMessage = str;
        MainScreenControll.g_Instance.PostPacket(packet);
        // The label is updated as soon as the packet is posted; m_pIntro is not changed here, so
        // Update keeps comparing against the previous stored intro.
        m_Intro.text = str;
        m_Intro.color = Color.black;
        // Reuses the cancel path to return to the view layout.
        ClickEditCancel(null);
    }

    /// <summary>
    /// 編集のキャンセルボタン
    /// </summary>
    /// <param name="go"></param>
    private void ClickEditCancel(GameObject go)
    {
        // Restores the view layout; the input keeps its text until ClickEdit overwrites it.
        m_MyDataObj.SetActive(true);
        m_ContextBG.height = 136;
        m_EditIntroObj.SetActive(false);
        m_PlayersInfo.SetActive(true);
        m_Title.text = TELRELIN.GameData._STRINGDATA_.GetString(4607);
        m_Edit.SetActive(true);
        m_Intro.SetActive(true);
    }

    /// <summary>
    /// 情報把握ボタン
    /// </summary>
    /// <param name="go"></param>
    private void ClickDetail(GameObject go)
    {
        // Hides the own-data and player-info panels and sets title 4617.
        m_MyDataObj.SetActive(false);
        m_PlayersInfo.SetActive(false);
        m_Title.text = TELRELIN.GameData._STRINGDATA_.GetString(4617);
    }

    /// <summary>
    /// 閉じるボタン
    /// </summary>
    public void Close(GameObject go)
    {
        // While the selector is visible, neither the blocker nor the close button destroys the
        // window.
        if (_SelectedHeroWnd != null && _SelectedHeroWnd.gameObject.activeSelf)
        {
            return;
        }
        Destroy(gameObject);
    }
    public static MyDataDetail Create()
    {
        // Returns the existing window unchanged, so the caller still has to call SetData.
        if (g_Instance != null)
        {
            return g_Instance;
        }
        // Loads the prefab, parents it under the main screen and keeps that controller for the
        // back-event stack used by the assist flow.
        g_Instance = GData.dataLoadManager.LoadUI<MyDataDetail>("THSGUIEx/ChatWnd/MyDataDetail");
        g_Instance.transform.SetParent(MainScreenControll.g_Instance.transform);
        g_Instance.m_MainScreenControll = MainScreenControll.g_Instance;

        return g_Instance;
    }

    /// <summary>
    /// Empty by default; only SetData with bType 1 sets it.
    /// </summary>
    private string m_InviteID = string.Empty;
    protected override void Start()
    {
        // The background blocker and the close button both route to Close, and the dialog effect
        // is started on m_OtherObjs.
        UIEventListener.Get(m_BlackMark).onClick = Close;
        UIEventListener.Get(m_Close).onClick = Close;
        StartCoroutine(GData.ShowDialogEffect(m_OtherObjs));
    }

    /// <summary>
    /// The single open window, set by Create and cleared in OnDestroy.
    /// </summary>
    public static MyDataDetail g_Instance = null;
}
