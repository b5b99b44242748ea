/*
 * Drives a mail window built from two kinds of NGUI row: MailWnd fills a grid with MailUnit rows
 * from GetMailNoAward followed by GetMailHaveAward, and each row shows sender, content and a date
 * 30 days after the send time. On the award tab, a row also shows the first reward slot as a hero,
 * item, equipment or icon-plus-amount. A row's button calls back into MailWnd.MailClick, which
 * either requests the award or opens a detail panel and posts a read packet. The tab handlers set
 * m_MessageType, restyle both tabs and rebuild the list with SetData, which also posts one batch
 * read packet for every unread mail listed. g_Instance holds the open window: Create does nothing
 * while it is set, and OnDestroy clears it.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using TELRELIN;
using TELRELIN.GameData;
using GameData = TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;

/// <summary>
/// One list row for a single mail; MailWnd clones it from a prefab, fills it through SetData and
/// sets m_ClickFunc.
/// </summary>
public class MailUnit : MonoBehaviour
{
    public UILabel              m_MailTitle;
    public UILabel              m_SenderName;
    public UILabel              m_Context;
    public UILabel              m_SendTime_Year;
    public UILabel              m_SendTime_Month;
    public UILabel              m_SendTime_Day;
    public UISprite              m_New;
    public GameObject           m_ReadBtn;
    public GameObject           m_HeroZone;
    public GameObject           m_ItemZone;
    public GameObject           m_EquipZone;
    public UILabel              m_ReadBtnLabel;
    /// <summary>
    /// Set by MailWnd.SetData to MailClick; ReadMail forwards a click only when both this and
    /// m_Mail are set.
    /// </summary>
    public Click                m_ClickFunc;
    private ItemUnit m_ItemUnit;
    private HeroUnit m_HeroUnit;
    private EquipUnit m_EquipUnit;

    /// <summary>
    /// Holds the mail from the last SetData call; it stays null until then, so the read button does
    /// nothing.
    /// </summary>
    public M2C_DB_MAIL_DATA     m_Mail;
    private void Start()
    {
        UIEventListener.Get(m_ReadBtn).onClick = ReadMail;
    }
    /// <summary>
    /// A null mail leaves the row untouched, including any earlier content. m_MessageType chooses
    /// the button label and whether the reward slot is rendered.
    /// </summary>
    public void SetData(M2C_DB_MAIL_DATA Mail, MailWnd.MessageType m_MessageType)
    {
        if (Mail == null)
            return;
        m_Mail = Mail;
        m_Context.text = Mail.Content;
        // The three child units are created once and reused on later SetData calls; only the zone
        // visibility changes per award type.
        if (m_ItemUnit == null)
        {
            m_ItemUnit = ItemUnit.Create(m_ItemZone.transform);
            m_ItemUnit.transform.localPosition = Vector3.zero;
            m_ItemUnit.transform.localScale = Vector3.one;
            m_ItemUnit.SetActive(true);
        }
        if (m_HeroUnit == null)
        {
            m_HeroUnit = HeroUnit.Create(m_HeroZone.transform);
            m_HeroUnit.transform.localPosition = Vector3.zero;
            m_HeroUnit.transform.localScale = Vector3.one;
            m_HeroUnit.SetActive(true);
        }
        if (m_EquipUnit == null)
        {
            m_EquipUnit = EquipUnit.Create(m_EquipZone.transform);
            m_EquipUnit.transform.localPosition = Vector3.zero;
            m_EquipUnit.transform.localScale = Vector3.one;
            m_EquipUnit.SetActive(true);
        }
        // A default DateTime (zero ticks) shows 0000/00/00 instead of a date 30 days after year 1.
        if (Mail.SendTime.Ticks != 0)
        {
            // Uses the same 30-day offset as MailWnd.MailClick. For example, day 5 of a 31-day
            // month displays as day 4 of the next month.
            DateTime time = Mail.SendTime.AddDays(30);
            m_SendTime_Year.text = time.ToString("yyyy");
            m_SendTime_Month.text = time.ToString("MM");
            m_SendTime_Day.text = time.ToString("dd");
        }
        else
        {
            m_SendTime_Year.text = "0000";
            m_SendTime_Month.text = "00";
            m_SendTime_Day.text = "00";
        }
        // Only the exact sender string "System" is replaced by string table entry 1601; any other
        // sender is shown as stored.
        m_SenderName.text = Mail.Sender == "System" ? _STRINGDATA_.GetString(1601):Mail.Sender;
        if (m_MessageType == MailWnd.MessageType.MAIL)
        {
            m_ReadBtnLabel.text = _STRINGDATA_.GetString(1611);
            if (m_New != null)
            {
                m_New.SetActive(!Mail.IsRead());
            }
        }
        else if (m_MessageType == MailWnd.MessageType.AWARD)
        {
            m_ReadBtnLabel.text = _STRINGDATA_.GetString(1301);
            if (m_New != null)
            {
                m_New.SetActive(!Mail.IsRead());
            }
            // Each row is one reward slot: column 0 is the type, column 1 is an id or an amount,
            // and column 2 is a count or a rank. Only row 0 is read below.
            int[,] award = { { Mail.get1[0], Mail.get1[1], Mail.get1[2] }, { Mail.get2[0], Mail.get2[1], Mail.get2[2] } };

            // For types outside 1 to 7, the method returns before touching the zones, so their
            // visibility stays as the prefab or an earlier call left it.
            if (award[0, 0] > 7 || award[0, 0] < 1)
                return;
            if (award[0, 0] == 1)//武将
            {
                _HERODATA_ data = GameData._GAMEDATA_<uint, _HERODATA_>.GetData((uint)award[0, 1]);
                if (data == null)
                {
                    return;
                }
                // Rank 0, or a rank below cInitRank, becomes cInitRank, and a rank above cMaxRank
                // is capped. For example, with limits 1 and 6, rank 0 shows 1 and rank 9 shows 6.
                byte rank = (byte)award[0, 2];
                if (rank == 0 || rank < data.cInitRank)
                {
                    rank = data.cInitRank;
                }
                if (rank > data.cMaxRank)
                {
                    rank = data.cMaxRank;
                }

                // Each award branch that passes its checks shows exactly one of the three zones.
                m_HeroZone.SetActive(true);
                m_ItemZone.SetActive(false);
                m_EquipZone.SetActive(false);

                m_HeroUnit.SetData(data, true);
                m_HeroUnit.m_RankpPic.spriteName = GData.PlayerParams.GetHeroRankSprite(rank);
                m_HeroUnit.ShowRank(rank);
            }
            else if (award[0, 0] == 2)
            {
                _ITEMDATA_ data = GameData._GAMEDATA_<uint, _ITEMDATA_>.GetData((uint)award[0, 1]);
                if (data == null)
                {
                    return;
                }
                // A missing item definition or a count of zero or less returns with the zones
                // unchanged.
                if (award[0, 2] <= 0)
                {
                    return;
                }
                m_HeroZone.SetActive(false);
                m_ItemZone.SetActive(true);
                m_EquipZone.SetActive(false);

                m_ItemUnit.SetData(data);
                int num = award[0, 2];
                // For currency items the count is multiplied by uParam1[0]; for example, count 3
                // with uParam1[0] = 100 shows 300.
                if (data.IsCurrencyType())
                    num = num * (int)data.uParam1[0];
                m_ItemUnit.SetNumber(num);
                // Destroys the unit's effect object if it has one, so that object is not shown on
                // this row.
                if (m_ItemUnit.m_EffectObj != null)
                {
                    Destroy(m_ItemUnit.m_EffectObj);
                }
            }
            else if (award[0, 0] == 3)//声望
            {
                // Types 3 to 6 use column 1 as the amount itself and ignore column 2. Each draws a
                // fixed sprite from the icon3 atlas on the item unit.
                if (award[0, 1] <= 0)
                {
                    return;
                }
                m_HeroZone.SetActive(false);
                m_ItemZone.SetActive(true);
                m_EquipZone.SetActive(false);

                m_ItemUnit.m_ItemPic.atlas = GData.dataLoadManager.LoadAtlas("Data/icon3/icon3", false);
                m_ItemUnit.m_ItemPic.spriteName = "reputation";
                m_ItemUnit.SetNumber(award[0, 1]);
            }
            else if (award[0, 0] == 4)//金钱
            {
                if (award[0, 1] <= 0)
                {
                    return;
                }
                m_HeroZone.SetActive(false);
                m_ItemZone.SetActive(true);
                m_EquipZone.SetActive(false);

                m_ItemUnit.m_ItemPic.atlas = GData.dataLoadManager.LoadAtlas("Data/icon3/icon3", false);
                m_ItemUnit.m_ItemPic.spriteName = "money";
                m_ItemUnit.SetNumber(award[0, 1]);
            }
            else if (award[0, 0] == 5)//涂鸦点
            {
                if (award[0, 1] <= 0)
                {
                    return;
                }
                m_HeroZone.SetActive(false);
                m_ItemZone.SetActive(true);
                m_EquipZone.SetActive(false);

                m_ItemUnit.m_ItemPic.atlas = GData.dataLoadManager.LoadAtlas("Data/icon3/icon3", false);
                m_ItemUnit.m_ItemPic.spriteName = "point";
                m_ItemUnit.SetNumber(award[0, 1]);
            }
            else if (award[0, 0] == 6)//体力
            {
                if (award[0, 1] <= 0)
                {
                    return;
                }
                m_HeroZone.SetActive(false);
                m_ItemZone.SetActive(true);
                m_EquipZone.SetActive(false);

                m_ItemUnit.m_ItemPic.atlas = GData.dataLoadManager.LoadAtlas("Data/icon3/icon3", false);
                m_ItemUnit.m_ItemPic.spriteName = "ap";
                m_ItemUnit.SetNumber(award[0, 1]);
            }
            else if (award[0, 0] == 7)//装备
            {
                _EQUIPDATA_ data = GameData._GAMEDATA_<uint, _EQUIPDATA_>.GetData((uint)award[0, 1]);
                if (data == null)
                {
                    return;
                }
                // The equipment count from column 2 is written as text on the mark label rather
                // than through SetNumber.
                if (award[0, 2] <= 0)
                {
                    return;
                }
                m_HeroZone.SetActive(false);
                m_ItemZone.SetActive(false);
                m_EquipZone.SetActive(true);
                m_EquipUnit.SetData(data);
                m_EquipUnit.m_MarkLabel.SetActive(true);
                m_EquipUnit.m_MarkLabel.text = award[0, 2].ToString();
            }
        }
    }
    /// <summary>
    /// Picks the largest unit that time strictly exceeds and truncates the quotient. For example,
    /// 7200 gives 2 with entry 4, but exactly 3600 gives 60 with entry 3.
    /// </summary>
    private string TimeCal(double time)
    {
        if (time > 3600 * 24)
        {
            return String.Format(_GAMEDATA_<uint, _STRINGDATA_>.GetData(5).pString, ((int)(time / (3600 * 24))).ToString());
        }
        if (time > 3600)
        {
            return String.Format(_GAMEDATA_<uint, _STRINGDATA_>.GetData(4).pString, ((int)(time / 3600)).ToString());
        }
        if (time > 60)
        {
            return String.Format(_GAMEDATA_<uint, _STRINGDATA_>.GetData(3).pString, ((int)(time / 60)).ToString());
        }
        return String.Format(_GAMEDATA_<uint, _STRINGDATA_>.GetData(2).pString, ((int)(time)).ToString());
    }
    public delegate void Click(M2C_DB_MAIL_DATA Mail, MailUnit NowMail);
    /// <summary>
    /// Bound to the read button in Start and hands this row's mail and the row itself to the
    /// callback.
    /// </summary>
    private void ReadMail(GameObject go)
    {
        if (m_ClickFunc != null && m_Mail != null)
        {
            m_ClickFunc(m_Mail, this);
        }
    }
}
/// <summary>
/// Singleton mail window that switches between the mail and award tabs and sends read, award and
/// delete requests to the server.
/// </summary>
public class MailWnd : BaseWnd
{   
    public UIGrid m_MailGrid;
    public UISprite m_MailBG;
    public UISprite m_AwardBG;
    public GameObject m_ClickAllAward;
    public UILabel m_MailLabel;
    public UILabel m_AwardLabel;
    public GameObject m_Mail;
    public GameObject m_Award;
    public GameObject m_Close;
    public GameObject m_Black;
    public GameObject m_ReadMail;
    public GameObject m_Context;
    public UILabel m_MailName;
    public UILabel m_MailContext;
    public UILabel m_MailTimeYear;
    public UILabel m_MailTimeMonth;
    public UILabel m_MailTimeDay;
    public GameObject m_MailOKbBtn;
    public GameObject m_MailReWriteBtn;
    public GameObject m_MailDeleteBtn;
    public UIScrollView m_Scroll;
    public GameObject m_OtherObjs;
    /// <summary>
    /// The row last clicked, set by MailClick; MailDel dereferences it, so a row must have been
    /// clicked before delete is pressed.
    /// </summary>
    private MailUnit m_NowMail;
    public MessageType m_MessageType;
    /// <summary>
    /// Rows currently in the grid; cleared and refilled on every SetData call.
    /// </summary>
    private List<MailUnit> m_NowPageMails = new List<MailUnit>();
    public static MailWnd g_Instance = null;
    public enum MessageType : byte
    {
        AWARD,
        MAIL,
    }
    public const int ShowMailPerPage = 5;
    private int m_TotalPage;

    /// <summary>
    /// Returns early if a window is already open. Otherwise it runs the tutorial check, loads the
    /// prefab, parents it to the main panel and sets z to -1820 while keeping x and y.
    /// </summary>
    public static void Create()
    {
        if (g_Instance != null)
            return;
        TutorialWnd.RunTutorial(GData.PlayerParams.CheckTutorFlag(C2M_SendTutorFlag.TUTOR_FLAG.MailWnd));
        g_Instance = GData.dataLoadManager.LoadUI<MailWnd>("THSGUIEx/MailWnd/MailWnd", true);
        g_Instance.transform.parent = GData.m_MainPanel.transform;
        g_Instance.transform.localPosition = new Vector3(g_Instance.transform.localPosition.x, g_Instance.transform.localPosition.y, -1820);
        g_Instance.m_MainScreenControll = MainScreenControll.g_Instance;
    }
    /// <summary>
    /// m_MessageType must already be set before Start, because it picks the initial tab, and that
    /// tab handler builds the list.
    /// </summary>
    protected override void Start()
    {
        UIEventListener.Get(m_Close).onClick = Close;
        UIEventListener.Get(m_Black).onClick = Close;
        UIEventListener.Get(m_MailOKbBtn).onClick = MailOK;
        UIEventListener.Get(m_MailReWriteBtn).onClick = Close;
        UIEventListener.Get(m_MailDeleteBtn).onClick = MailDel;
        UIEventListener.Get(m_MailBG.gameObject).onClick = ClickTABMail;
        UIEventListener.Get(m_AwardBG.gameObject).onClick = ClickTABAward;
        if (m_MessageType == MessageType.MAIL)
        {
            ClickTABMail(null);
        }
        else if (m_MessageType == MessageType.AWARD)
        {
            ClickTABAward(null);
        }
        UIEventListener.Get(m_ClickAllAward.gameObject).onClick = (go)=>{ ClickAllAward(); };
        StartCoroutine(GData.ShowDialogEffect(m_OtherObjs));
    }
    protected override void OnDestroy()
    {
        g_Instance = null;
    }

    /// <summary>
    /// Rebuilds the whole list for the current tab and reports every unread mail shown as read.
    /// </summary>
    public void SetData()
    {
        m_NowPageMails.Clear();
        for (int i = 0; i < m_MailGrid.transform.childCount; i++)
        {
            Destroy(m_MailGrid.transform.GetChild(i).gameObject);
        }
        // Destroy only takes effect at the end of the frame, so the children are detached now to
        // keep Reposition from laying out rows that are about to be destroyed.
        m_MailGrid.transform.DetachChildren();

        List<M2C_DB_MAIL_DATA> mails = new List<M2C_DB_MAIL_DATA>();
        mails = GData.PlayerParams.GetMailNoAward();
        mails.AddRange(GData.PlayerParams.GetMailHaveAward());
        // The loaded prefab serves only as a template: it is cloned once per mail and then
        // destroyed.
        MailUnit mailUnit = GData.dataLoadManager.LoadUI<MailUnit>("THSGUIEx/MailWnd/MailUnit", true);
        for (int i = 0; i < mails.Count; i++)
        {
            MailUnit Mail = Instantiate(mailUnit) as MailUnit;
            Mail.transform.parent = m_MailGrid.transform;
            Mail.transform.localPosition = Vector3.zero;
            Mail.SetData(mails[i], m_MessageType);
            Mail.m_ClickFunc = MailClick;
            // Lets a drag that starts on a row scroll the list.
            Mail.gameObject.AddComponent<UIDragScrollView>();
            m_NowPageMails.Add(Mail);
        }
        Destroy(mailUnit.gameObject);
        List<long> sendData = new List<long>();
        // Collects the ids of unread rows; a single C2M_ReadMailList is posted only when at least
        // one is found. This runs on both tabs.
        m_NowPageMails.FindAll((MailUnit r) =>
        {
            return !r.m_Mail.IsRead();
        }).ForEach((MailUnit r) =>
        {
            sendData.Add(r.m_Mail.lUniqueID);
        });
        if (sendData.Count != 0)
        {
            C2M_ReadMailList _packet = new C2M_ReadMailList();
            _packet.lUniqueIDS = sendData.ToArray();
            MainScreenControll.g_Instance.PostPacket(_packet, true);
        }
        m_MailGrid.Reposition();
        m_Scroll.ResetPosition();
    }
    /// <summary>
    /// A mail with a non-zero type in either reward slot never opens the detail panel. Clicking it
    /// posts C2M_GetMailAward if the award is not yet taken, and otherwise does nothing.
    /// </summary>
    public void MailClick(M2C_DB_MAIL_DATA Mail, MailUnit NowMail)
    {
        m_NowMail = NowMail;
        if (Mail.get1[0] != 0 || Mail.get2[0] != 0)
        {
            if (!Mail.IsGetAward())
            {
                C2M_GetMailAward _packet = new C2M_GetMailAward();
                _packet.lUniqueID = m_NowMail.m_Mail.lUniqueID;
                MainScreenControll.g_Instance.PostPacket(_packet, true);
            }
        }
        else
        {
            m_Context.SetActive(false);
            m_ReadMail.SetActive(true);
            // The detail panel shows the raw Sender value, without the "System" substitution the
            // row applies.
            m_MailName.text = m_NowMail.m_Mail.Sender;
            m_MailContext.text = m_NowMail.m_Mail.Content;
            m_MailTimeYear.text = m_NowMail.m_Mail.SendTime.AddDays(30).ToString("yyyy");   // 客户端显示时间加30天
            m_MailTimeMonth.text = m_NowMail.m_Mail.SendTime.AddDays(30).ToString("MM");    // 客户端显示时间加30天
            m_MailTimeDay.text = m_NowMail.m_Mail.SendTime.AddDays(30).ToString("dd");      // 客户端显示时间加30天
            // Only the packet is sent; this method does not change the mail's local read state.
            if (!m_NowMail.m_Mail.IsRead())//假如邮件状态为未读 发送读取邮件的消息
            {
                C2M_ReadMail _packet = new C2M_ReadMail();
                _packet.lUniqueID = m_NowMail.m_Mail.lUniqueID;
                MainScreenControll.g_Instance.PostPacket(_packet, true);
            }
        }
    }
    /// <summary>
    /// Deletion is requested only for a mail whose award has been taken or that has no reward in
    /// either slot; otherwise the click does nothing. The list is not updated locally here.
    /// </summary>
    void MailDel(GameObject go)
    {
        if (m_NowMail.m_Mail.IsGetAward() || (m_NowMail.m_Mail.get1[0] == 0 && m_NowMail.m_Mail.get2[0] == 0))
        {
            C2M_DelMail _packet = new C2M_DelMail();
            _packet.lUniqueID = m_NowMail.m_Mail.lUniqueID;
            MainScreenControll.g_Instance.PostPacket(_packet, true);
        }
    }
    /// <summary>
    /// Returns from the detail panel to the list; ClickTAB also calls this so a tab switch always
    /// closes the detail panel.
    /// </summary>
    void MailOK(GameObject go)
    {
        m_Context.SetActive(true);
        m_ReadMail.SetActive(false);
    }
    /// <summary>
    /// The selected tab gets the light sprite, black label text and z of -10, while the other tab
    /// gets z of 0.
    /// </summary>
    void ClickTAB()
    {
        if (m_MessageType == MessageType.MAIL)
        {
            m_MailBG.spriteName = "mail_label_light";
            m_AwardBG.spriteName = "mail_label";
            m_MailLabel.color = Color.black;
            m_AwardLabel.color = Color.white;
            m_Mail.transform.localPosition = new Vector3(-513, 81, -10);
            m_Award.transform.localPosition = new Vector3(-12.44f, 0, 0);
        }
        else if (m_MessageType == MessageType.AWARD)
        {
            m_MailBG.spriteName = "mail_label";
            m_AwardBG.spriteName = "mail_label_light";
            m_MailLabel.color = Color.white;
            m_AwardLabel.color = Color.black;
            m_Mail.transform.localPosition = new Vector3(-513, 81, 0);
            m_Award.transform.localPosition = new Vector3(-12.44f, 0, -10);
        }
        MailOK(null);
    }
    /// <summary>
    /// The claim-all button is hidden on the mail tab and shown on the award tab; both handlers
    /// restyle the tabs and then rebuild the list.
    /// </summary>
    void ClickTABMail(GameObject go)
    {
        m_MessageType = MessageType.MAIL;
        m_ClickAllAward.SetActive(false);
        ClickTAB();
        SetData();
    }
    void ClickTABAward(GameObject go)
    {
        m_MessageType = MessageType.AWARD;
        m_ClickAllAward.SetActive(true);
        ClickTAB();
        SetData();
    }

    /// <summary>
    /// Destroys the window; OnDestroy then clears g_Instance so Create can open a new one.
    /// </summary>
    public void Close(GameObject go)
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// Sends one C2M_GetListMailAward with every non-zero id from GetMailHaveAward, and sends
    /// nothing when none remain.
    /// </summary>
    void ClickAllAward()
    {
        List<long> mailIds = new List<long>();
        List<M2C_DB_MAIL_DATA> mails = GData.PlayerParams.GetMailHaveAward();
        foreach (var item in mails)
        {
            if (item.lUniqueID != 0)
            {
                mailIds.Add(item.lUniqueID);
            }
        }
        if (mailIds.Count > 0)
        {
            C2M_GetListMailAward _packet = new C2M_GetListMailAward();
            _packet.lUniqueIDs = mailIds.ToArray();
            MainScreenControll.g_Instance.PostPacket(_packet, true);
        }
    }
}
