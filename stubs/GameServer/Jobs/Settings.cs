// Stand-in for the game's server: profile, announcements, gift codes and account transfer.
using System;
using System.Linq;
using TELRELIN.GameData;
using TELRELIN.Network;
using TELRELIN.Network.Protocols.GameClient.GameServer;

namespace GameServer
{
    public partial class GameServerStandIn
    {
        /// <summary>Days a continue code stays good after it was issued.</summary>
        public const int ContinueCodeDays = 7;

        /// <summary>The gift codes this server knows: one use each, for any one player.</summary>
        public static readonly DB_VItem_DATA[] GiftCodes =
        {
            new DB_VItem_DATA { uID = 1, pCardno = "WELCOME1000", uMoney = 1000, uFreePoint = 10, lExpireTime = DateTime.MaxValue },
            new DB_VItem_DATA { uID = 2, pCardno = "FRIENDS50", uFreindPoint = 50, lExpireTime = DateTime.MaxValue },
        };

        /// <summary>The announcements M2C_Government brings: notices (bType 3, pUrl a window or an address) and a marquee line.</summary>
        static DB_GOVERNMENT_DATA[] Announcements()
        {
            DateTime today = DateTime.Today;
            return new[]
            {
                new DB_GOVERNMENT_DATA { id = 1, bType = (byte)DB_GOVERNMENT_DATA.Type.Activity, uPic = 1, date = today, title = "New heroes", content = "New heroes have joined. See them in the hero list.", lStartTime = today, lEndTime = today.AddDays(30), pUrl = "Hero", sort = 1 },
                new DB_GOVERNMENT_DATA { id = 2, bType = (byte)DB_GOVERNMENT_DATA.Type.Activity, uPic = 2, date = today, title = "Notes", content = "The notes for this version are on the web page.", lStartTime = today, lEndTime = today.AddDays(30), pUrl = "http://127.0.0.1/notes", sort = 2 },
                new DB_GOVERNMENT_DATA { id = 3, bType = (byte)DB_GOVERNMENT_DATA.Type.Marquee, date = today, title = "Welcome", content = "Welcome to the game.", lStartTime = today, lEndTime = today.AddDays(30), sort = 3 },
            };
        }

        /// <summary>The player's stored record: the assistant picture and the introduction.</summary>
        static PlayerDBData Profile(Player player)
        {
            var rows = player.Rows<PlayerDBData>("profile");
            if (rows.Count == 0)
            {
                DB_HERO_DATA servant = player.Heroes.FirstOrDefault();
                rows.Add(new PlayerDBData { login_id = player.LoginId, sAccount = player.Account, pName = player.Name, pInviteId = player.InviteId, usedAssisters = "", nChatPicXid = servant == null ? 0 : servant.heroID });
            }
            return rows[0];
        }

        [Handles(ProtocolID.C2M_ChangeChatPic)]
        void ChangeChatPic(Connection c, ProtocolBase request)
        {
            C2M_ChangeChatPic req = (C2M_ChangeChatPic)request;
            PlayerDBData profile = Profile(c.Player);
            // Only a hero the player owns can be the assistant; otherwise the picture stays.
            if (c.Player.Heroes.Any(h => h.heroID == req.nChatPicXID))
                profile.nChatPicXid = req.nChatPicXID;
            Log("C2M_ChangeChatPic: " + req.nChatPicXID + " -> " + profile.nChatPicXid);
            Send(c, new M2C_ChangeChatPic { nChatPicXID = profile.nChatPicXid });
        }

        [Handles(ProtocolID.C2M_SetIntroMessage)]
        void SetIntroMessage(Connection c, ProtocolBase request)
        {
            string text = ((C2M_SetIntroMessage)request).pIntroMessage ?? "";
            // The same word check as the client's MyDataDetail.ClickEditOK, and its message.
            if (_INDECENT_DATA_.CheckContent(text))
            {
                Log("C2M_SetIntroMessage: refused");
                Send(c, new M2C_Note { stringXID = 1099 });
                return;
            }
            Profile(c.Player).pIntro = text;
            Send(c, new M2C_SetIntroMessage { pIntroMessage = text });
        }

        [Handles(ProtocolID.C2M_GetVItemForCardNo)]
        void GetVItemForCardNo(Connection c, ProtocolBase request)
        {
            string cardNo = ((C2M_GetVItemForCardNo)request).pCardno ?? "";
            M2C_GetVItemForCardNo reply = new M2C_GetVItemForCardNo();
            reply.selfData = MakeSelfData(c.Player);
            DB_VItem_DATA card = GiftCodes.FirstOrDefault(v => v.pCardno == cardNo && v.lExpireTime > DateTime.Now);
            if (card == null)
                reply.cResult = 1;
            else if (!card.bReuse && m_State.Players.Any(p => p.Rows<DB_VItem_DATA>("giftcodes").Any(v => v.pCardno == cardNo)))
                reply.cResult = 2;
            if (reply.cResult != 0)
            {
                Log("C2M_GetVItemForCardNo: '" + cardNo + "' refused (" + reply.cResult + ")");
                Send(c, reply);
                return;
            }
            Player player = c.Player;
            player.Resources.money += card.uMoney;
            player.Resources.iFriendPoint += (int)card.uFreindPoint;
            player.FreePoints += card.uFreePoint;
            player.TotalFreePoints += card.uFreePoint;
            player.Rows<DB_VItem_DATA>("giftcodes").Add(new DB_VItem_DATA { uID = card.uID, pCardno = card.pCardno, uMoney = card.uMoney, uFreindPoint = card.uFreindPoint, uFreePoint = card.uFreePoint, lExpireTime = card.lExpireTime, lAID = player.LoginId, lRecTime = DateTime.Now });
            reply.cType = card.cType;
            reply.uMoney = card.uMoney;
            reply.uFreindPoint = card.uFreindPoint;
            reply.uFreePoint = card.uFreePoint;
            reply.selfData = MakeSelfData(player);
            Log("C2M_GetVItemForCardNo: '" + cardNo + "' used by " + player.Name);
            Send(c, reply);
        }

        [Handles(ProtocolID.C2M_ProduceContinueCode)]
        void ProduceContinueCode(Connection c, ProtocolBase request)
        {
            // The code is the player's invite id (SettingWnd shows it); the password comes as its MD5.
            var codes = c.Player.Rows<C2M_ProduceContinueCode>("continuecode");
            codes.Clear();
            codes.Add(new C2M_ProduceContinueCode { Password = ((C2M_ProduceContinueCode)request).Password ?? "" });
            long deadLine = DateTime.Now.AddDays(ContinueCodeDays).Ticks;
            c.Player.Values["continuecode.deadline"] = deadLine;
            Log("C2M_ProduceContinueCode: " + c.Player.InviteId);
            Send(c, new M2C_ProduceContinueCode { DeadLine = deadLine });
        }

        /// <summary>The player whose continue code this is and whose password matches, while the code is good.</summary>
        Player FindByContinueCode(string continueId, string password)
        {
            return m_State.Players.FirstOrDefault(p => p.InviteId == continueId
                && p.Value("continuecode.deadline") > DateTime.Now.Ticks
                && p.Rows<C2M_ProduceContinueCode>("continuecode").Any(r => r.Password == password));
        }

        [Handles(ProtocolID.C2A_InputContinueCode)]
        void InputContinueCode(Connection c, ProtocolBase request)
        {
            C2A_InputContinueCode req = (C2A_InputContinueCode)request;
            Player player = FindByContinueCode(req.ContinueID, req.Password);
            // An empty Account tells the client the code was refused.
            Log("C2A_InputContinueCode: " + req.ContinueID + (player != null ? " ok" : " refused"));
            Send(c, new A2C_InputContinueCode { Account = player == null ? "" : player.Account, ContinueID = req.ContinueID });
        }

        [Handles(ProtocolID.C2A_CheckContinueCode)]
        void CheckContinueCode(Connection c, ProtocolBase request)
        {
            C2A_CheckContinueCode req = (C2A_CheckContinueCode)request;
            Player player = m_State.FindByAccount(req.Account);
            if (player == null || player.InviteId != req.ContinueID || player.Value("continuecode.deadline") <= DateTime.Now.Ticks)
            {
                Log("C2A_CheckContinueCode: " + req.ContinueID + " refused");
                return;
            }
            // The code is used up once the account has moved.
            player.Rows<C2M_ProduceContinueCode>("continuecode").Clear();
            player.Values.Remove("continuecode.deadline");
            Log("C2A_CheckContinueCode: " + player.Account + " (" + player.Name + ")");
            Send(c, new A2C_CheckContinueCode());
        }
    }
}
