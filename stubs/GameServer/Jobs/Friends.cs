// Stand-in for the game's server: friends, friend requests and gifts; the stand-in keeps a few players of its own.
using System;
using System.Collections.Generic;
using System.Linq;
using TELRELIN.GameData;
using TELRELIN.Network;
using TELRELIN.Network.Protocols.GameClient.GameServer;

namespace GameServer
{
    public partial class GameServerStandIn
    {
        /// <summary>The stand-in's own players, made on first need; the first ones ask each new player to be friends.</summary>
        static readonly string[] OtherPlayerNames = { "Rin", "Kai", "Ana", "Mio" };
        static readonly int[] OtherPlayerLevels = { 5, 3, 6, 4 };
        const string OtherAccountPrefix = "standin-";
        const int OthersAsking = 3;
        /// <summary>Friend points a gift gives the friend; the tables give none.</summary>
        public const int GiftFriendPoints = 10;

        /// <summary>The stand-in's own players (made on first use).</summary>
        public List<Player> OtherPlayers()
        {
            for (int i = 0; i < OtherPlayerNames.Length; i++)
            {
                if (m_State.FindByAccount(OtherAccountPrefix + i) != null)
                    continue;
                Player other = Player.Create(OtherAccountPrefix + i, m_State.NextLoginId++, OtherPlayerNames[i], 1);
                other.Resources.level = OtherPlayerLevels[i];
                m_State.Players.Add(other);
            }
            return Enumerable.Range(0, OtherPlayerNames.Length).Select(i => m_State.FindByAccount(OtherAccountPrefix + i)).ToList();
        }

        Player FindByInviteId(string inviteId)
        {
            return m_State.Players.FirstOrDefault(p => p.InviteId == inviteId);
        }

        static List<DB_FRIEND_DATA> Friends(Player p) { return p.Rows<DB_FRIEND_DATA>("friends"); }
        /// <summary>Requests between players, kept on both sides: InviteID asks InviteeID.</summary>
        static List<M2C_DB_CHECKFRIEND_DATA> Requests(Player p) { return p.Rows<M2C_DB_CHECKFRIEND_DATA>("friendRequests"); }

        static DB_HERO_DATA Leader(Player p)
        {
            return p.Heroes.FirstOrDefault() ?? new DB_HERO_DATA();
        }

        /// <summary>The player's row for that friend, with the friend's name, level and leader as they stand.</summary>
        DB_FRIEND_DATA FriendView(Player p, DB_FRIEND_DATA row)
        {
            Player friend = FindByInviteId(row.pFriendID);
            row.pUserName = p.Name;
            row.pUserID = p.InviteId;
            if (friend != null)
            {
                row.pFriendName = friend.Name;
                row.iLevel = friend.Resources.level;
                row.Leader = Leader(friend);
                row.lLoginTime = new DateTime(friend.Resources.lastaptime);
            }
            return row;
        }

        /// <summary>A request as the viewer sees it: the name, level and leader of the other side.</summary>
        M2C_DB_CHECKFRIEND_DATA RequestView(Player viewer, M2C_DB_CHECKFRIEND_DATA row)
        {
            Player other = FindByInviteId(row.InviteID == viewer.InviteId ? row.InviteeID : row.InviteID);
            if (other != null)
            {
                row.InviteName = other.Name;
                row.InviteLevel = other.Resources.level;
                row.InviteLeader = Leader(other);
                row.InviteLoginTime = new DateTime(other.Resources.lastaptime);
            }
            return row;
        }

        M2C_UpdateFriendData MakeFriendData(Player player)
        {
            if (player.Value("friendsMet") == 0)
            {
                // The stand-in's own players meet a new player: the first ones ask to be friends.
                player.Values["friendsMet"] = 1;
                foreach (Player other in OtherPlayers().Take(OthersAsking))
                    AddRequest(other, player);
                Save();
            }
            M2C_UpdateFriendData reply = new M2C_UpdateFriendData();
            reply.FriendDataS = Friends(player).Select(f => FriendView(player, f)).ToArray();
            reply.CheckDataS = Requests(player).Where(r => r.InviteeID == player.InviteId).Select(r => RequestView(player, r)).ToArray();
            reply.CheckAddDataS = Requests(player).Where(r => r.InviteID == player.InviteId).Select(r => RequestView(player, r)).ToArray();
            return reply;
        }

        M2C_DB_CHECKFRIEND_DATA AddRequest(Player from, Player to)
        {
            M2C_DB_CHECKFRIEND_DATA row = new M2C_DB_CHECKFRIEND_DATA();
            row.lUniqueID = DateTime.Now.Ticks;
            row.InviteID = from.InviteId;
            row.InviteeID = to.InviteId;
            Requests(from).Add(row);
            Requests(to).Add(row);
            return row;
        }

        static void DropRequest(Player a, Player b)
        {
            foreach (Player p in new[] { a, b })
                Requests(p).RemoveAll(r => (r.InviteID == a.InviteId && r.InviteeID == b.InviteId) || (r.InviteID == b.InviteId && r.InviteeID == a.InviteId));
        }

        [Handles(ProtocolID.C2M_FriendIDSearch)]
        void FriendIDSearch(Connection c, ProtocolBase request)
        {
            C2M_FriendIDSearch req = (C2M_FriendIDSearch)request;
            OtherPlayers();
            Player found = FindByInviteId(req.pInviteId);
            // An empty invite_id tells the client that no one has that id.
            M2C_FriendIDSearch reply = new M2C_FriendIDSearch();
            if (found != null)
            {
                reply.name = found.Name;
                reply.level = found.Resources.level;
                reply.invite_id = found.InviteId;
                reply.login_time = new DateTime(found.Resources.lastaptime);
                reply.Leader = Leader(found);
            }
            Log("C2M_FriendIDSearch: '" + req.pInviteId + "' " + (found != null ? found.Name : "not found"));
            Send(c, reply);
        }

        [Handles(ProtocolID.C2M_AddFriendApply)]
        void AddFriendApply(Connection c, ProtocolBase request)
        {
            C2M_AddFriendApply req = (C2M_AddFriendApply)request;
            Player invitee = FindByInviteId(req.invitee_id);
            M2C_AddFriendApply reply = new M2C_AddFriendApply();
            reply.pMsg = "";
            reply.IsSucced = invitee != null && invitee != c.Player
                && !Friends(c.Player).Any(f => f.pFriendID == invitee.InviteId)
                && !Requests(c.Player).Any(r => r.InviteID == invitee.InviteId || r.InviteeID == invitee.InviteId);
            if (reply.IsSucced)
                reply.CheckFriendData = RequestView(c.Player, AddRequest(c.Player, invitee));
            Log("C2M_AddFriendApply: to '" + req.invitee_id + "' " + (reply.IsSucced ? "sent" : "refused"));
            Send(c, reply);
        }

        [Handles(ProtocolID.C2M_CheckAdd)]
        void CheckAdd(Connection c, ProtocolBase request)
        {
            C2M_CheckAdd req = (C2M_CheckAdd)request;
            Player inviter = FindByInviteId(req.FriendID);
            M2C_CheckAdd reply = new M2C_CheckAdd();
            reply.IsAgree = req.IsAgree;
            reply.Friend.pFriendID = req.FriendID;
            bool asked = inviter != null && Requests(c.Player).Any(r => r.InviteID == inviter.InviteId && r.InviteeID == c.Player.InviteId);
            if (asked)
            {
                DropRequest(c.Player, inviter);
                // Both sides must have room in their friend limit.
                reply.IsAdd = req.IsAgree
                    && Friends(c.Player).Count < FriendLimit(c.Player) && Friends(inviter).Count < FriendLimit(inviter);
                if (reply.IsAdd)
                {
                    long uid = DateTime.Now.Ticks;
                    Friends(inviter).Add(new DB_FRIEND_DATA { lUniqueID = uid, pFriendID = c.Player.InviteId });
                    DB_FRIEND_DATA mine = new DB_FRIEND_DATA { lUniqueID = uid + 1, pFriendID = inviter.InviteId };
                    Friends(c.Player).Add(mine);
                    reply.Friend = FriendView(c.Player, mine);
                }
            }
            Log("C2M_CheckAdd: '" + req.FriendID + "' " + (reply.IsAdd ? "added" : "not added"));
            Send(c, reply);
        }

        static long FriendLimit(Player p)
        {
            return _EXPDATA_.g_FriendLimit == null ? 0 : _EXPDATA_.g_FriendLimit.GetExp(p.Resources.level);
        }

        [Handles(ProtocolID.C2M_DelOtherAdd)]
        void DelOtherAdd(Connection c, ProtocolBase request)
        {
            C2M_DelOtherAdd req = (C2M_DelOtherAdd)request;
            Player inviter = FindByInviteId(req.pUserID);
            if (inviter != null)
                DropRequest(c.Player, inviter);
            M2C_DelOtherAdd reply = new M2C_DelOtherAdd();
            reply.pFriendID = req.pUserID;
            Log("C2M_DelOtherAdd: '" + req.pUserID + "' refused");
            Send(c, reply);
        }

        [Handles(ProtocolID.C2M_DelAddFriend)]
        void DelAddFriend(Connection c, ProtocolBase request)
        {
            C2M_DelAddFriend req = (C2M_DelAddFriend)request;
            Player invitee = FindByInviteId(req.pFriendID);
            if (invitee != null)
                DropRequest(c.Player, invitee);
            M2C_DelAddFriend reply = new M2C_DelAddFriend();
            reply.pFriendID = req.pFriendID;
            Log("C2M_DelAddFriend: request to '" + req.pFriendID + "' withdrawn");
            Send(c, reply);
        }

        [Handles(ProtocolID.C2M_DelFriend)]
        void DelFriend(Connection c, ProtocolBase request)
        {
            C2M_DelFriend req = (C2M_DelFriend)request;
            Friends(c.Player).RemoveAll(f => f.pFriendID == req.pFriendID);
            Player friend = FindByInviteId(req.pFriendID);
            if (friend != null)
                Friends(friend).RemoveAll(f => f.pFriendID == c.Player.InviteId);
            M2C_DelFriend reply = new M2C_DelFriend();
            reply.pFriendID = req.pFriendID;
            Log("C2M_DelFriend: '" + req.pFriendID + "'");
            Send(c, reply);
        }

        /// <summary>One gift a day to each friend; it gives the friend friend points. The answer is the whole friend list.</summary>
        [Handles(ProtocolID.C2M_FriendSendGift)]
        void FriendSendGift(Connection c, ProtocolBase request)
        {
            C2M_FriendSendGift req = (C2M_FriendSendGift)request;
            DateTime now = DateTime.Now;
            foreach (DB_FRIEND_DATA sent in req.FriendSSendGift)
            {
                DB_FRIEND_DATA row = Friends(c.Player).FirstOrDefault(f => f.pFriendID == sent.pFriendID);
                Player friend = FindByInviteId(sent.pFriendID);
                if (row == null || friend == null || (row.lUserSendTime.Ticks != 0 && row.lUserSendTime.Date == now.Date))
                    continue;
                row.lUserSendTime = now;
                friend.Resources.iFriendPoint += GiftFriendPoints;
                Log("C2M_FriendSendGift: to " + friend.Name);
            }
            M2C_FriendSendGift reply = new M2C_FriendSendGift();
            reply.FriendSSendGift = Friends(c.Player).Select(f => FriendView(c.Player, f)).ToArray();
            Send(c, reply);
        }
    }
}
