// Stand-in for the game's server: the guild (join and create, hall and members, donations, ranking, gym); the stand-in keeps a few guilds of its own.
using System;
using System.Collections.Generic;
using System.Linq;
using TELRELIN.GameData;
using TELRELIN.Network;
using TELRELIN.Network.Protocols.GameClient.GameServer;

namespace GameServer
{
    /// <summary>
    /// A guild is kept by the player who founded it ("guild", "guildLog"; its uniqueID is the
    /// founder's login id). Each player keeps his own membership ("guildMember"), applications
    /// ("guildApply") and gym ("guildGym", "guildGymMachines").
    /// </summary>
    public partial class GameServerStandIn
    {
        /// <summary>The stand-in's own players: the first three found a guild each, the fourth joins the first, the last two ask to join a new guild.</summary>
        static readonly string[] GuildPlayerNames = { "Sora", "Noel", "Lena", "Taro", "Yuki", "Hana" };
        static readonly string[] GuildNames = { "Silver Hawks", "Iron Oaks", "Star Gate" };
        static readonly bool[] GuildNeedApply = { false, true, false };
        static readonly int[] GuildLevelLimits = { 0, 0, 99 };
        static readonly long[] GuildExperience = { 6000, 2500, 500 };
        const string GuildAccountPrefix = "guild-";
        const int GuildApplicants = 2;
        /// <summary>The log's texts; the tables give none.</summary>
        const string LogCreated = "{0} founded the guild.";
        const string LogJoined = "{0} joined the guild.";
        const string LogLeft = "{0} left the guild.";
        const string LogExpelled = "{0} was expelled.";
        const string LogAssigned = "{0} is now {1}.";
        const string LogDonated = "{0} donated.";
        const string LogFuel = "{0} fueled {1}'s hero.";

        static List<DB_GUILD_DATA> FoundedGuild(Player p) { return p.Rows<DB_GUILD_DATA>("guild"); }
        static List<DB_GUILD_LOG_DATA> GuildLog(Player p) { return p.Rows<DB_GUILD_LOG_DATA>("guildLog"); }
        static List<DB_GUILD_MEMBER_DATA> Membership(Player p) { return p.Rows<DB_GUILD_MEMBER_DATA>("guildMember"); }
        static List<DB_GUILD_APPLY_DATA> Applications(Player p) { return p.Rows<DB_GUILD_APPLY_DATA>("guildApply"); }
        static List<DB_GUILD_GYM_MACHINE_DATA> GymMachines(Player p) { return p.Rows<DB_GUILD_GYM_MACHINE_DATA>("guildGymMachines"); }

        /// <summary>The stand-in's own guild players and their guilds (made on first use).</summary>
        List<Player> GuildPlayers()
        {
            for (int i = 0; i < GuildPlayerNames.Length; i++)
            {
                if (m_State.FindByAccount(GuildAccountPrefix + i) != null)
                    continue;
                Player other = Player.Create(GuildAccountPrefix + i, m_State.NextLoginId++, GuildPlayerNames[i], 1);
                other.Resources.level = 10 + i;
                m_State.Players.Add(other);
                if (i < GuildNames.Length)
                {
                    DB_GUILD_DATA guild = NewGuild(other, GuildNames[i], "", GuildNeedApply[i], GuildLevelLimits[i]);
                    guild.experience = GuildExperience[i];
                }
                else if (i == GuildNames.Length)
                    AddMember(m_State.FindByAccount(GuildAccountPrefix + 0), other, DB_GUILD_MEMBER_DATA.PostType.Member);
            }
            return Enumerable.Range(0, GuildPlayerNames.Length).Select(i => m_State.FindByAccount(GuildAccountPrefix + i)).ToList();
        }

        DB_GUILD_DATA NewGuild(Player founder, string name, string introduction, bool needApply, int levelLimit)
        {
            DB_GUILD_DATA guild = new DB_GUILD_DATA();
            guild.uniqueID = founder.LoginId;
            guild.name = name;
            guild.badgeIconName = 1.ToString("0000");
            guild.introduction = introduction;
            guild.presidentAccountID = founder.LoginId;
            guild.createTime = DateTime.Now;
            guild.needApply = needApply;
            guild.levelLimit = levelLimit;
            FoundedGuild(founder).Clear();
            FoundedGuild(founder).Add(guild);
            GuildLog(founder).Clear();
            AddMember(founder, founder, DB_GUILD_MEMBER_DATA.PostType.President);
            return guild;
        }

        DB_GUILD_DATA FindGuild(long guildID)
        {
            Player founder = m_State.FindByLoginId(guildID);
            return founder == null ? null : FoundedGuild(founder).FirstOrDefault();
        }

        DB_GUILD_MEMBER_DATA MemberRow(Player p)
        {
            DB_GUILD_MEMBER_DATA row = Membership(p).FirstOrDefault();
            if (row != null)
                row.dbSamplePlayerData = SamplePlayer(p);
            return row;
        }

        DB_GUILD_DATA GuildOf(Player p)
        {
            DB_GUILD_MEMBER_DATA row = Membership(p).FirstOrDefault();
            return row == null ? null : FindGuild(row.guildID);
        }

        static SamplePlayerData SamplePlayer(Player p)
        {
            SamplePlayerData s = new SamplePlayerData();
            s.login_id = p.LoginId;
            s.pInviteId = p.InviteId;
            s.cLevel = (byte)p.Resources.level;
            s.pName = p.Name;
            DB_HERO_DATA leader = p.Heroes.FirstOrDefault();
            s.unChatPictureXID = leader == null ? 0 : leader.heroID;
            s.lastUseParty = p.LastUseParty;
            s.dtLogin = new DateTime(p.Resources.lastaptime);
            return s;
        }

        List<Player> GuildMembers(long guildID)
        {
            return m_State.Players.Where(p => Membership(p).Any(m => m.guildID == guildID)).ToList();
        }

        DB_GUILD_MEMBER_DATA[] MemberRows(long guildID)
        {
            return GuildMembers(guildID).Select(MemberRow).ToArray();
        }

        DB_GUILD_APPLY_DATA[] ApplyRows(long guildID)
        {
            List<DB_GUILD_APPLY_DATA> rows = new List<DB_GUILD_APPLY_DATA>();
            foreach (Player p in m_State.Players)
                foreach (DB_GUILD_APPLY_DATA row in Applications(p).Where(a => a.guildID == guildID))
                {
                    row.dbSamplePlayerData = SamplePlayer(p);
                    rows.Add(row);
                }
            return rows.ToArray();
        }

        DB_GUILD_LOG_DATA[] LogRows(long guildID)
        {
            Player founder = m_State.FindByLoginId(guildID);
            return founder == null ? new DB_GUILD_LOG_DATA[0] : GuildLog(founder).ToArray();
        }

        void AddLog(long guildID, long accountID, DB_GUILD_LOG_DATA.Type type, string message)
        {
            Player founder = m_State.FindByLoginId(guildID);
            if (founder == null)
                return;
            DB_GUILD_LOG_DATA log = new DB_GUILD_LOG_DATA();
            log.guildID = guildID;
            log.accountID = accountID;
            log.typeValue = (byte)type;
            log.recordTime = DateTime.Now;
            log.message = message;
            GuildLog(founder).Add(log);
        }

        DB_GUILD_MEMBER_DATA AddMember(Player founderOrGuild, Player member, DB_GUILD_MEMBER_DATA.PostType post)
        {
            long guildID = founderOrGuild.LoginId;
            DB_GUILD_MEMBER_DATA row = new DB_GUILD_MEMBER_DATA();
            row.guildID = guildID;
            row.accountID = member.LoginId;
            row.postTypeValue = (byte)post;
            row.joinTime = DateTime.Now;
            Membership(member).Clear();
            Membership(member).Add(row);
            Applications(member).Clear();
            AddLog(guildID, member.LoginId, DB_GUILD_LOG_DATA.Type.General,
                string.Format(post == DB_GUILD_MEMBER_DATA.PostType.President ? LogCreated : LogJoined, member.Name));
            if (member.Account.StartsWith(GuildAccountPrefix))
            {
                // The stand-in's own players train their first hero in the gym.
                DB_GUILD_GYM_DATA gym = GymOf(member);
                gym.refuelingTime = DateTime.Now;
                if (GymMachines(member).Count > 0 && member.Heroes.Count > 0)
                {
                    GymMachines(member)[0].heroID = member.Heroes[0].lUniqueID;
                    member.Heroes[0].SwitchPractice(true);
                }
            }
            return MemberRow(member);
        }

        /// <summary>Guilds by experience, then total contribution: their ranking is their place.</summary>
        List<GUILD_INFO_DATA> GuildRanking()
        {
            GuildPlayers();
            List<DB_GUILD_DATA> guilds = m_State.Players.SelectMany(p => FoundedGuild(p)).Where(g => GuildMembers(g.uniqueID).Count > 0)
                .OrderByDescending(g => g.experience).ThenByDescending(g => g.totalContribution).ThenBy(g => g.createTime).ToList();
            List<GUILD_INFO_DATA> infos = new List<GUILD_INFO_DATA>();
            for (int i = 0; i < guilds.Count; i++)
            {
                GUILD_INFO_DATA info = new GUILD_INFO_DATA();
                info.dbGuildData = guilds[i];
                info.ranking = i + 1;
                info.memberNumber = GuildMembers(guilds[i].uniqueID).Count;
                Player president = m_State.FindByLoginId(guilds[i].presidentAccountID);
                info.presidentName = president == null ? "" : president.Name;
                infos.Add(info);
            }
            return infos;
        }

        /// <summary>The player's gym; a member's gym starts with the machines of the guild's level.</summary>
        DB_GUILD_GYM_DATA GymOf(Player p)
        {
            List<DB_GUILD_GYM_DATA> rows = p.Rows<DB_GUILD_GYM_DATA>("guildGym");
            if (rows.Count == 0)
            {
                DB_GUILD_GYM_DATA row = new DB_GUILD_GYM_DATA();
                row.accountID = p.LoginId;
                rows.Add(row);
            }
            DB_GUILD_GYM_DATA gym = rows[0];
            DB_GUILD_DATA guild = GuildOf(p);
            gym.guildID = guild == null ? 0 : guild.uniqueID;
            _GUILD_DATA_ level = guild == null ? null : _GAMEDATA_<uint, _GUILD_DATA_>.GetData(_EXPDATA_.g_GuildEXP.FindLevel(guild.experience));
            int freeMachines = level == null ? 0 : level.gymMachineNumber;
            while (GymMachines(p).Count(m => !m.purchased) < freeMachines)
                AddMachine(p, false);
            while (GymMachines(p).Count(m => m.purchased) < gym.purchasedMachineNumber)
                AddMachine(p, true);
            foreach (DB_GUILD_GYM_MACHINE_DATA m in GymMachines(p))
                m.guildID = gym.guildID;
            return gym;
        }

        void AddMachine(Player p, bool purchased)
        {
            DB_GUILD_GYM_MACHINE_DATA m = new DB_GUILD_GYM_MACHINE_DATA();
            m.uniqueID = p.LoginId * 100 + GymMachines(p).Count + 1;
            m.accountID = p.LoginId;
            m.purchased = purchased;
            GymMachines(p).Add(m);
        }

        /// <summary>
        /// The exp a machine's hero has earned, as GuildGymMachineUnit shows it: per 30 minutes the
        /// gym technology's value of the refuel's level, from the later of the refuel and the last
        /// settling to the end of the refuel's day or now; plus what members fueled.
        /// </summary>
        static long GymExp(DB_GUILD_GYM_DATA gym, DB_GUILD_GYM_MACHINE_DATA m, DateTime now)
        {
            long exp = m.fuelExp;
            _GUILD_TECHNOLOGY_DATA_ tech = _GUILD_TECHNOLOGY_DATA_.GetData(_GUILD_TECHNOLOGY_DATA_.Type.Gym, gym.originLevel);
            long start = Math.Max(gym.refuelingTime.Ticks, m.useTime.Ticks);
            long end = Math.Min(gym.refuelingTime.AddDays(1).Ticks, now.Ticks);
            if (tech != null && start < end)
                exp += (int)new TimeSpan(end - start).TotalMinutes / 30 * tech.value;
            return exp;
        }

        /// <summary>Gives each trained hero its earned exp; returns the heroes that changed.</summary>
        List<DB_HERO_DATA> SettleGym(Player p)
        {
            DB_GUILD_GYM_DATA gym = GymOf(p);
            DateTime now = DateTime.Now;
            List<DB_HERO_DATA> changed = new List<DB_HERO_DATA>();
            foreach (DB_GUILD_GYM_MACHINE_DATA m in GymMachines(p))
            {
                DB_HERO_DATA hero = p.Heroes.FirstOrDefault(h => h.lUniqueID == m.heroID);
                if (hero != null)
                {
                    hero.AddExp(GymExp(gym, m, now));
                    changed.Add(hero);
                }
                m.fuelExp = 0;
                m.useTime = now;
            }
            return changed;
        }

        /// <summary>A player who leaves his guild leaves its gym: his heroes stop practising.</summary>
        void LeaveGym(Player p)
        {
            foreach (DB_HERO_DATA hero in p.Heroes.Where(h => GymMachines(p).Any(m => m.heroID == h.lUniqueID)))
                hero.SwitchPractice(false);
            GymMachines(p).Clear();
            p.Rows<DB_GUILD_GYM_DATA>("guildGym").Clear();
        }

        M2C_GetGuildData MakeGuildData(Player p)
        {
            M2C_GetGuildData reply = new M2C_GetGuildData();
            DB_GUILD_DATA guild = GuildOf(p);
            if (guild == null)
                return reply;
            GUILD_INFO_DATA info = GuildRanking().FirstOrDefault(g => g.dbGuildData.uniqueID == guild.uniqueID);
            reply.ranking = info == null ? 0 : info.ranking;
            reply.dbGuildData = guild;
            reply.dbGuildMemberDatas = MemberRows(guild.uniqueID);
            reply.dbGuildApplyDatas = ApplyRows(guild.uniqueID);
            reply.dbGuildLogDatas = LogRows(guild.uniqueID);
            reply.dbGuildGymData = GymOf(p);
            reply.dbGuildGymMachineDatas = GymMachines(p).ToArray();
            return reply;
        }

        void SendGuildNote(Connection c, uint stringXID)
        {
            M2C_Note note = new M2C_Note();
            note.stringXID = stringXID;
            Send(c, note);
        }

        /// <summary>Takes the points, free points first; false when there are too few.</summary>
        bool SpendGuildPoints(Connection c, Player p, long cost)
        {
            if (!p.SpendPoints(cost))
                return false;
            Send(c, MakePoints(p));
            return true;
        }

        /// <summary>For the guild store: takes guild currency from the member and tells the client; false when he has too little.</summary>
        bool DeductGuildCurrency(Connection c, Player p, int cost)
        {
            DB_GUILD_MEMBER_DATA member = MemberRow(p);
            if (member == null || member.currency < cost)
                return false;
            member.currency -= cost;
            M2C_DeductGuildCurrency reply = new M2C_DeductGuildCurrency();
            reply.dbGuildMemberData = member;
            Send(c, reply);
            return true;
        }

        [Handles(ProtocolID.C2M_GetGuildData)]
        void GetGuildData(Connection c, ProtocolBase request)
        {
            Send(c, MakeGuildData(c.Player));
        }

        [Handles(ProtocolID.C2M_GetGuildInfoData)]
        void GetGuildInfoData(Connection c, ProtocolBase request)
        {
            C2M_GetGuildInfoData req = (C2M_GetGuildInfoData)request;
            IEnumerable<GUILD_INFO_DATA> infos = GuildRanking();
            if (req.guildID != 0)
                infos = infos.Where(g => g.dbGuildData.uniqueID == req.guildID);
            else if (!string.IsNullOrEmpty(req.keyword))
                infos = infos.Where(g => g.dbGuildData.name.IndexOf(req.keyword, StringComparison.OrdinalIgnoreCase) >= 0);
            M2C_GetGuildInfoData reply = new M2C_GetGuildInfoData();
            reply.guildInfoDatas = infos.ToArray();
            Send(c, reply);
        }

        [Handles(ProtocolID.C2M_CreateGuild)]
        void CreateGuild(Connection c, ProtocolBase request)
        {
            C2M_CreateGuild req = (C2M_CreateGuild)request;
            Player p = c.Player;
            string name = req.guildName ?? "";
            uint refused = 0;
            if (GuildOf(p) != null)
                refused = 39;
            else if (name.Trim().Length < 1 || name.Length > 10)
                refused = 5854;
            else if (_STRINGDATA_.IsFilterWord(name))
                refused = 613;
            else if (_INDECENT_DATA_.CheckContent(name) || _INDECENT_DATA_.CheckContent(req.introduction ?? ""))
                refused = 1099;
            else if (m_State.Players.SelectMany(o => FoundedGuild(o)).Any(g => g.name == name && GuildMembers(g.uniqueID).Count > 0))
                refused = 1084;
            else if (p.Resources.level < _GAMEVAL_.GetCreateGuildLevelLimit())
                refused = 5844;
            else if (!SpendGuildPoints(c, p, _GAMEVAL_.GetCreateGuildCostPoint()))
                refused = 5824;
            if (refused != 0)
            {
                Log("C2M_CreateGuild: '" + name + "' refused (" + refused + ")");
                SendGuildNote(c, refused);
                return;
            }
            GuildPlayers();
            DB_GUILD_DATA guild = NewGuild(p, name, req.introduction ?? "", req.needApply, Math.Max(0, req.levelLimit));
            // The stand-in's own players without a guild ask to join the new one.
            foreach (Player other in GuildPlayers().Skip(GuildPlayerNames.Length - GuildApplicants).Where(o => GuildOf(o) == null))
                AddApplication(other, guild);
            M2C_CreateGuild reply = new M2C_CreateGuild();
            reply.dbGuildData = guild;
            reply.dbGuildMemberData = MemberRow(p);
            Send(c, reply);
            Send(c, MakeGuildData(p));
        }

        void AddApplication(Player p, DB_GUILD_DATA guild)
        {
            Applications(p).RemoveAll(a => a.guildID == guild.uniqueID);
            DB_GUILD_APPLY_DATA row = new DB_GUILD_APPLY_DATA();
            row.accountID = p.LoginId;
            row.guildID = guild.uniqueID;
            row.apply_time = DateTime.Now;
            Applications(p).Add(row);
        }

        /// <summary>The checks of joining: not in a guild, the guild's level limit and member cap; 0 when they pass.</summary>
        uint JoinRefusal(Player p, DB_GUILD_DATA guild)
        {
            if (guild == null || GuildMembers(guild.uniqueID).Count == 0)
                return 39;
            if (GuildOf(p) != null)
                return 39;
            if (p.Resources.level < guild.levelLimit)
                return 5844;
            _GUILD_DATA_ level = _GAMEDATA_<uint, _GUILD_DATA_>.GetData(_EXPDATA_.g_GuildEXP.FindLevel(guild.experience));
            if (level != null && GuildMembers(guild.uniqueID).Count >= level.memberNumber)
                return 39;
            return 0;
        }

        [Handles(ProtocolID.C2M_GuildApply)]
        void GuildApply(Connection c, ProtocolBase request)
        {
            C2M_GuildApply req = (C2M_GuildApply)request;
            DB_GUILD_DATA guild = FindGuild(req.guildID);
            uint refused = JoinRefusal(c.Player, guild);
            if (refused != 0)
            {
                SendGuildNote(c, refused);
                return;
            }
            AddApplication(c.Player, guild);
            Send(c, new M2C_GuildApply());
        }

        [Handles(ProtocolID.C2M_JoinGuild)]
        void JoinGuild(Connection c, ProtocolBase request)
        {
            C2M_JoinGuild req = (C2M_JoinGuild)request;
            DB_GUILD_DATA guild = FindGuild(req.guildID);
            uint refused = JoinRefusal(c.Player, guild);
            if (refused == 0 && guild.needApply)
                refused = 39;
            if (refused != 0)
            {
                SendGuildNote(c, refused);
                return;
            }
            AddMember(m_State.FindByLoginId(guild.uniqueID), c.Player, DB_GUILD_MEMBER_DATA.PostType.Member);
            Send(c, MakeGuildData(c.Player));
            M2C_JoinGuild reply = new M2C_JoinGuild();
            reply.dbGuildData = guild;
            Send(c, reply);
        }

        /// <summary>The asking player's post in his guild, or None.</summary>
        DB_GUILD_MEMBER_DATA.PostType PostOf(Player p)
        {
            DB_GUILD_MEMBER_DATA row = Membership(p).FirstOrDefault();
            return row == null ? DB_GUILD_MEMBER_DATA.PostType.None : (DB_GUILD_MEMBER_DATA.PostType)row.postTypeValue;
        }

        [Handles(ProtocolID.C2M_GuildApplyCheck)]
        void GuildApplyCheck(Connection c, ProtocolBase request)
        {
            C2M_GuildApplyCheck req = (C2M_GuildApplyCheck)request;
            DB_GUILD_DATA guild = GuildOf(c.Player);
            Player applicant = m_State.FindByLoginId(req.applicantAccountID);
            if (guild == null || applicant == null || PostOf(c.Player) == DB_GUILD_MEMBER_DATA.PostType.Member)
            {
                SendGuildNote(c, 39);
                return;
            }
            Applications(applicant).RemoveAll(a => a.guildID == guild.uniqueID);
            if (req.isAgree)
            {
                uint refused = JoinRefusal(applicant, guild);
                if (refused != 0)
                    SendGuildNote(c, refused);
                else
                    AddMember(m_State.FindByLoginId(guild.uniqueID), applicant, DB_GUILD_MEMBER_DATA.PostType.Member);
            }
            M2C_GuildApplyCheck reply = new M2C_GuildApplyCheck();
            reply.dbGuildMemberDatas = MemberRows(guild.uniqueID);
            reply.dbGuildApplyDatas = ApplyRows(guild.uniqueID);
            reply.dbGuildLogDatas = LogRows(guild.uniqueID);
            Send(c, reply);
        }

        [Handles(ProtocolID.C2M_AssignGuildMember)]
        void AssignGuildMember(Connection c, ProtocolBase request)
        {
            C2M_AssignGuildMember req = (C2M_AssignGuildMember)request;
            DB_GUILD_DATA guild = GuildOf(c.Player);
            Player assigned = m_State.FindByLoginId(req.assignedAccountID);
            DB_GUILD_MEMBER_DATA.PostType post = (DB_GUILD_MEMBER_DATA.PostType)req.assignedPostTypeValue;
            if (guild == null || assigned == null || GuildOf(assigned) != guild || PostOf(c.Player) != DB_GUILD_MEMBER_DATA.PostType.President
                || assigned == c.Player || (post != DB_GUILD_MEMBER_DATA.PostType.VicePresident && post != DB_GUILD_MEMBER_DATA.PostType.Member))
            {
                SendGuildNote(c, 39);
                return;
            }
            DB_GUILD_MEMBER_DATA row = MemberRow(assigned);
            row.postTypeValue = (byte)post;
            AddLog(guild.uniqueID, assigned.LoginId, DB_GUILD_LOG_DATA.Type.General, string.Format(LogAssigned, assigned.Name, row.GetPostName()));
            M2C_AssignGuildMember reply = new M2C_AssignGuildMember();
            reply.dbGuildMemberDatas = MemberRows(guild.uniqueID);
            reply.dbGuildLogDatas = LogRows(guild.uniqueID);
            Send(c, reply);
        }

        [Handles(ProtocolID.C2M_ExpelGuildMember)]
        void ExpelGuildMember(Connection c, ProtocolBase request)
        {
            C2M_ExpelGuildMember req = (C2M_ExpelGuildMember)request;
            DB_GUILD_DATA guild = GuildOf(c.Player);
            Player expelled = m_State.FindByLoginId(req.expelledAccountID);
            DB_GUILD_MEMBER_DATA.PostType own = PostOf(c.Player);
            // The president expels anyone but himself, the vice-president only members (GuildMemberUnit.SwitchButton).
            if (guild == null || expelled == null || GuildOf(expelled) != guild || expelled == c.Player
                || !(own == DB_GUILD_MEMBER_DATA.PostType.President || (own == DB_GUILD_MEMBER_DATA.PostType.VicePresident && PostOf(expelled) == DB_GUILD_MEMBER_DATA.PostType.Member)))
            {
                SendGuildNote(c, 39);
                return;
            }
            Membership(expelled).Clear();
            LeaveGym(expelled);
            AddLog(guild.uniqueID, expelled.LoginId, DB_GUILD_LOG_DATA.Type.General, string.Format(LogExpelled, expelled.Name));
            M2C_ExpelGuildMember reply = new M2C_ExpelGuildMember();
            reply.dbGuildMemberDatas = MemberRows(guild.uniqueID);
            reply.dbGuildLogDatas = LogRows(guild.uniqueID);
            Send(c, reply);
        }

        [Handles(ProtocolID.C2M_QuitTheGuild)]
        void QuitTheGuild(Connection c, ProtocolBase request)
        {
            DB_GUILD_DATA guild = GuildOf(c.Player);
            if (guild == null)
            {
                SendGuildNote(c, 39);
                return;
            }
            bool wasPresident = PostOf(c.Player) == DB_GUILD_MEMBER_DATA.PostType.President;
            Membership(c.Player).Clear();
            LeaveGym(c.Player);
            AddLog(guild.uniqueID, c.Player.LoginId, DB_GUILD_LOG_DATA.Type.General, string.Format(LogLeft, c.Player.Name));
            // A leaving president hands the guild to the longest-standing member.
            Player next = GuildMembers(guild.uniqueID).OrderBy(m => Membership(m)[0].postTypeValue).ThenBy(m => Membership(m)[0].joinTime).FirstOrDefault();
            if (wasPresident && next != null)
            {
                Membership(next)[0].postTypeValue = (byte)DB_GUILD_MEMBER_DATA.PostType.President;
                guild.presidentAccountID = next.LoginId;
            }
            Send(c, new M2C_QuitTheGuild());
        }

        [Handles(ProtocolID.C2M_GuildEdit)]
        void GuildEdit(Connection c, ProtocolBase request)
        {
            C2M_GuildEdit req = (C2M_GuildEdit)request;
            DB_GUILD_DATA guild = GuildOf(c.Player);
            if (guild == null || PostOf(c.Player) != DB_GUILD_MEMBER_DATA.PostType.President)
            {
                SendGuildNote(c, 39);
                return;
            }
            if (_INDECENT_DATA_.CheckContent(req.bulletin ?? "") || _INDECENT_DATA_.CheckContent(req.introduction ?? ""))
            {
                SendGuildNote(c, 1099);
                return;
            }
            guild.badgeIconName = req.newBadgeIconName ?? guild.badgeIconName;
            guild.needApply = req.needApply;
            guild.levelLimit = Math.Max(0, req.levelLimit);
            guild.bulletin = req.bulletin ?? "";
            guild.introduction = req.introduction ?? "";
            M2C_GuildEdit reply = new M2C_GuildEdit();
            reply.dbGuildData = guild;
            Send(c, reply);
        }

        [Handles(ProtocolID.C2M_GetGuildMemberInfoData)]
        void GetGuildMemberInfoData(Connection c, ProtocolBase request)
        {
            C2M_GetGuildMemberInfoData req = (C2M_GetGuildMemberInfoData)request;
            Player member = m_State.FindByLoginId(req.memberAccountID);
            DB_GUILD_MEMBER_DATA row = member == null ? null : MemberRow(member);
            if (row == null)
            {
                SendGuildNote(c, 39);
                return;
            }
            // The heroes of the member's last-used party, with what they wear.
            int party = Math.Max(0, member.LastUseParty - 1);
            GUILD_MEMBER_INFO_DATA info = new GUILD_MEMBER_INFO_DATA();
            info.dbGuildMemberData = row;
            info.dbHeroDatas = member.Heroes.Where(h => party < h.acParty.Length && h.acParty[party] != 0).ToArray();
            info.dbEquipDatas = member.Equips.Where(e => info.dbHeroDatas.Any(h => h.lEquipUIDs.Contains(e.lUniqueID))).ToArray();
            M2C_GetGuildMemberInfoData reply = new M2C_GetGuildMemberInfoData();
            reply.guildMemberInfoData = info;
            Send(c, reply);
        }

        [Handles(ProtocolID.C2M_DonateToGuild)]
        void DonateToGuild(Connection c, ProtocolBase request)
        {
            C2M_DonateToGuild req = (C2M_DonateToGuild)request;
            Player p = c.Player;
            DB_GUILD_DATA guild = GuildOf(p);
            DB_GUILD_MEMBER_DATA member = MemberRow(p);
            GUILD_DONATE_DATA.CoinType coin = (GUILD_DONATE_DATA.CoinType)req.guildDonateData.coinTypeValue;
            GUILD_DONATE_DATA.DonateType type = (GUILD_DONATE_DATA.DonateType)req.guildDonateData.donateTypeValue;
            if (guild == null || (type != GUILD_DONATE_DATA.DonateType.Guild && type != GUILD_DONATE_DATA.DonateType.Gym))
            {
                SendGuildNote(c, 39);
                return;
            }
            if (member.lastDonateTime.Date != DateTime.Now.Date)
                member.donateDailyCount = 0;
            if (member.donateDailyCount >= _GAMEVAL_.GetGuildDonateDailyCountLimit())
            {
                SendGuildNote(c, 5822);
                return;
            }
            // Val1 the cost, Val2 the guild currency, Val3 the contribution, Val4 the exp (GuildSelectDonateWnd).
            _GAMEVAL_ rule;
            if (coin == GUILD_DONATE_DATA.CoinType.Money)
            {
                rule = _GAMEVAL_.GetDonateToGuildByMoneyData();
                if (p.Resources.money < rule.Val1)
                {
                    SendGuildNote(c, 5900);
                    return;
                }
                p.Resources.money -= rule.Val1;
                Send(c, p.Resources);
            }
            else
            {
                rule = _GAMEVAL_.GetDonateToGuildByPointData();
                if (coin != GUILD_DONATE_DATA.CoinType.Point || !SpendGuildPoints(c, p, rule.Val1))
                {
                    SendGuildNote(c, 5824);
                    return;
                }
            }
            member.donateDailyCount++;
            member.lastDonateTime = DateTime.Now;
            member.currency += rule.Val2;
            member.contribution += rule.Val3;
            guild.totalContribution += rule.Val3;
            if (type == GUILD_DONATE_DATA.DonateType.Guild)
                guild.experience = Math.Min(guild.experience + rule.Val4, _EXPDATA_.g_GuildEXP.GetExp(_EXPDATA_.g_GuildEXP.GetMaxLevel()));
            else
                guild.gymEXP = Math.Min(guild.gymEXP + rule.Val4, _EXPDATA_.g_GuildGymEXP.GetExp(_EXPDATA_.g_GuildGymEXP.GetMaxLevel()));
            AddLog(guild.uniqueID, p.LoginId, DB_GUILD_LOG_DATA.Type.General, string.Format(LogDonated, p.Name));
            M2C_DonateToGuild reply = new M2C_DonateToGuild();
            reply.dbGuildData = guild;
            reply.dbGuildMemberData = member;
            Send(c, reply);
        }

        [Handles(ProtocolID.C2M_SettleGuildGymMachines)]
        void SettleGuildGymMachines(Connection c, ProtocolBase request)
        {
            M2C_SettleGuildGymMachines reply = new M2C_SettleGuildGymMachines();
            reply.dbHeroDatas = SettleGym(c.Player).ToArray();
            reply.dbGuildGymData = GymOf(c.Player);
            reply.dbGuildGymMachineDatas = GymMachines(c.Player).ToArray();
            Send(c, reply);
        }

        [Handles(ProtocolID.C2M_GuildSetGymMachine)]
        void GuildSetGymMachine(Connection c, ProtocolBase request)
        {
            C2M_GuildSetGymMachine req = (C2M_GuildSetGymMachine)request;
            Player p = c.Player;
            GymOf(p);
            DB_GUILD_GYM_MACHINE_DATA machine = GymMachines(p).FirstOrDefault(m => m.uniqueID == req.machineID);
            DB_HERO_DATA hero = p.Heroes.FirstOrDefault(h => h.lUniqueID == req.heroID);
            if (GuildOf(p) == null || machine == null || (req.heroID != 0 && hero == null))
            {
                SendGuildNote(c, 39);
                return;
            }
            List<DB_HERO_DATA> changed = SettleGym(p);
            // A hero trains on one machine at a time.
            foreach (DB_GUILD_GYM_MACHINE_DATA m in GymMachines(p).Where(m => req.heroID != 0 && m.heroID == req.heroID))
                m.heroID = 0;
            // The hero who leaves the machine stops practising (DB_HERO_DATA.IsPractice), the new one starts.
            DB_HERO_DATA old = p.Heroes.FirstOrDefault(h => h.lUniqueID == machine.heroID);
            if (old != null)
            {
                old.SwitchPractice(false);
                if (!changed.Contains(old))
                    changed.Add(old);
            }
            machine.heroID = req.heroID;
            machine.startTime = DateTime.Now;
            if (hero != null)
            {
                hero.SwitchPractice(true);
                if (!changed.Contains(hero))
                    changed.Add(hero);
            }
            M2C_GuildSetGymMachine reply = new M2C_GuildSetGymMachine();
            reply.dbHeroDatas = changed.ToArray();
            reply.dbGuildGymMachineDatas = GymMachines(p).ToArray();
            Send(c, reply);
        }

        [Handles(ProtocolID.C2M_GuildGymRefueling)]
        void GuildGymRefueling(Connection c, ProtocolBase request)
        {
            Player p = c.Player;
            DB_GUILD_DATA guild = GuildOf(p);
            DB_GUILD_GYM_DATA gym = GymOf(p);
            if (guild == null || gym.refuelingTime.AddDays(1) > DateTime.Now)
            {
                SendGuildNote(c, guild == null ? 39u : 5977u);
                return;
            }
            SettleGym(p);
            gym.refuelingTime = DateTime.Now;
            gym.originLevel = _EXPDATA_.g_GuildGymEXP.FindLevel(guild.gymEXP);
            M2C_GuildGymRefueling reply = new M2C_GuildGymRefueling();
            reply.dbGuildGymData = gym;
            reply.dbGuildGymMachineDatas = GymMachines(p).ToArray();
            Send(c, reply);
        }

        [Handles(ProtocolID.C2M_BuyGuildGymMachine)]
        void BuyGuildGymMachine(Connection c, ProtocolBase request)
        {
            Player p = c.Player;
            DB_GUILD_GYM_DATA gym = GymOf(p);
            if (GuildOf(p) == null || gym.purchasedMachineNumber >= _GAMEVAL_.GetGuildGymMachinePurchaseLimit())
            {
                SendGuildNote(c, 39);
                return;
            }
            if (!SpendGuildPoints(c, p, _GAMEVAL_.GetGuildGymMachinePurchaseCost()))
            {
                SendGuildNote(c, 5824);
                return;
            }
            gym.purchasedMachineNumber++;
            GymOf(p);
            M2C_BuyGuildGymMachine reply = new M2C_BuyGuildGymMachine();
            reply.dbGuildGymData = gym;
            reply.dbGuildGymMachineDatas = GymMachines(p).ToArray();
            Send(c, reply);
        }

        [Handles(ProtocolID.C2M_GetGuildMemberGymData)]
        void GetGuildMemberGymData(Connection c, ProtocolBase request)
        {
            C2M_GetGuildMemberGymData req = (C2M_GetGuildMemberGymData)request;
            Player member = m_State.FindByLoginId(req.memberAccountID);
            if (member == null || GuildOf(member) == null || GuildOf(member) != GuildOf(c.Player))
            {
                SendGuildNote(c, 39);
                return;
            }
            M2C_GetGuildMemberGymData reply = new M2C_GetGuildMemberGymData();
            reply.dbGuildGymData = GymOf(member);
            reply.dbGuildGymMachineDatas = GymMachines(member).ToArray();
            reply.dbHeroDatas = member.Heroes.Where(h => GymMachines(member).Any(m => m.heroID == h.lUniqueID)).ToArray();
            Send(c, reply);
        }

        /// <summary>Fuels a member's training hero: the asker's daily count; false when it is used up or the hero trains nowhere.</summary>
        DB_GUILD_GYM_MACHINE_DATA FuelMemberHero(Connection c, Player member, long heroID)
        {
            Player p = c.Player;
            DB_GUILD_GYM_DATA own = GymOf(p);
            if (p.Value("guildFuelDay") != DateTime.Now.Date.Ticks)
                own.fuelDailyCount = 0;
            p.Values["guildFuelDay"] = DateTime.Now.Date.Ticks;
            if (own.fuelDailyCount >= _GAMEVAL_.GetGuildGymFuelDailyCountLimit())
                return null;
            GymOf(member);
            DB_GUILD_GYM_MACHINE_DATA machine = GymMachines(member).FirstOrDefault(m => m.heroID != 0 && m.heroID == heroID);
            if (machine == null)
                return null;
            machine.fuelExp += _GAMEVAL_.GetGuildMemberGymHeroFuelAddExp();
            own.fuelDailyCount++;
            AddLog(GuildOf(p).uniqueID, member.LoginId, DB_GUILD_LOG_DATA.Type.GymFuel, string.Format(LogFuel, p.Name, member.Name));
            return machine;
        }

        [Handles(ProtocolID.C2M_GuildMemberGymHeroFuel)]
        void GuildMemberGymHeroFuel(Connection c, ProtocolBase request)
        {
            C2M_GuildMemberGymHeroFuel req = (C2M_GuildMemberGymHeroFuel)request;
            Player member = m_State.FindByLoginId(req.memberAccountID);
            DB_GUILD_GYM_MACHINE_DATA machine = member == null || member == c.Player || GuildOf(member) == null || GuildOf(member) != GuildOf(c.Player)
                ? null : FuelMemberHero(c, member, req.heroID);
            if (machine == null)
            {
                SendGuildNote(c, 39);
                return;
            }
            M2C_GuildMemberGymHeroFuel reply = new M2C_GuildMemberGymHeroFuel();
            reply.fueledMachineID = machine.uniqueID;
            reply.ownDbGuildGymData = GymOf(c.Player);
            reply.otherDbGuildGymData = GymOf(member);
            reply.dbGuildGymMachineDatas = GymMachines(member).ToArray();
            reply.dbHeroDatas = member.Heroes.Where(h => GymMachines(member).Any(m => m.heroID == h.lUniqueID)).ToArray();
            Send(c, reply);
        }

        [Handles(ProtocolID.C2M_GuildGymRandomFuel)]
        void GuildGymRandomFuel(Connection c, ProtocolBase request)
        {
            DB_GUILD_DATA guild = GuildOf(c.Player);
            List<Player> training = guild == null ? new List<Player>() : GuildMembers(guild.uniqueID)
                .Where(m => m != c.Player && GymMachines(m).Any(x => x.heroID != 0)).ToList();
            DB_GUILD_GYM_MACHINE_DATA machine = null;
            Player member = null;
            if (training.Count > 0)
            {
                member = training[new Random().Next(training.Count)];
                machine = FuelMemberHero(c, member, GymMachines(member).First(x => x.heroID != 0).heroID);
            }
            if (machine == null)
            {
                SendGuildNote(c, 39);
                return;
            }
            M2C_GuildGymRandomFuel reply = new M2C_GuildGymRandomFuel();
            reply.fueledAccountID = member.LoginId;
            reply.dbGuildGymData = GymOf(c.Player);
            Send(c, reply);
        }
    }
}
