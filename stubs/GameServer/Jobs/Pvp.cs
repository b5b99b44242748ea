// Stand-in for the game's server: the running activities of the arena, the mineral war and the tower, and the arena (PVP).
using System;
using System.Collections.Generic;
using System.Linq;
using TELRELIN.GameData;
using TELRELIN.Network;
using TELRELIN.Network.Protocols.GameClient.GameServer;

namespace GameServer
{
    /// <summary>
    /// The arena: each player's DB_PVP_DATA per PVP activity is kept in its "pvp" rows (the stand-in's
    /// own players get theirs, with their first heroes as defence team, on first use). Rivals are the
    /// other players of the activity nearest in score; the rank is the place by score (ties share it).
    /// Challenges a day, their price and the number bought come from _GAMEVAL_ PvpChallengeValId;
    /// treasure chests from _PVP_REWARD_ (TreasureChest rows: param1 is the treasure they take).
    /// </summary>
    public partial class GameServerStandIn
    {
        /// <summary>Rivals offered at once; the tables give no number.</summary>
        public const int PvpRivalCount = 3;
        /// <summary>The client's PVPWnd.PVPChallengeValID.</summary>
        public const uint PvpChallengeValId = 14210;
        /// <summary>The activities that these modes run on: the arena (1v1, 3v3), the mineral war and the tower.</summary>
        static readonly int[] ModeActivityTypes = { DB_ACTIVITY_DATA.PVP_1V1, DB_ACTIVITY_DATA.PVP_3V3, DB_ACTIVITY_DATA.MINERAL_WAR, DB_ACTIVITY_DATA.TOWER_BOSS };

        /// <summary>The arena activities' param0: the _PVPDESIGNATION_ group whose titles PVPAutomaticSkill gives in their fights.</summary>
        public const int PvpDesignationGroup = 1;
        /// <summary>The tower activity's param1: the _TOWER_BOSS_AWARD_DATA group that the tower window's overall board lists.</summary>
        public const int TowerAwardGroup = 1;

        /// <summary>The mode activities: each runs all of this week (id = type * 100 + 1).</summary>
        static DB_ACTIVITY_DATA[] ModeActivities()
        {
            DateTime week = DateTime.Today.AddDays(-(int)DateTime.Today.DayOfWeek);
            return ModeActivityTypes.Select(type =>
            {
                DB_ACTIVITY_DATA a = new DB_ACTIVITY_DATA();
                a.id = (uint)(type * 100 + 1);
                a.type = (byte)type;
                a.date_start = week;
                a.date_end = week.AddDays(7);
                a.time_start = 0;
                a.time_end = 700;
                if (type == DB_ACTIVITY_DATA.PVP_1V1 || type == DB_ACTIVITY_DATA.PVP_3V3)
                    a.param0 = PvpDesignationGroup;
                else if (type == DB_ACTIVITY_DATA.TOWER_BOSS)
                    a.param1 = TowerAwardGroup;
                return a;
            }).ToArray();
        }

        static DB_ACTIVITY_DATA ModeActivity(int type)
        {
            return ModeActivities().FirstOrDefault(a => a.type == type && a.IsActive(DateTime.Now));
        }

        /// <summary>The player's arena row of that activity type (36, 37), its day's counts reset on a new day.</summary>
        DB_PVP_DATA PvpRow(Player player, byte activityType)
        {
            DB_ACTIVITY_DATA activity = ModeActivity(activityType);
            if (activity == null || (activityType != DB_ACTIVITY_DATA.PVP_1V1 && activityType != DB_ACTIVITY_DATA.PVP_3V3))
                return null;
            List<DB_PVP_DATA> rows = player.Rows<DB_PVP_DATA>("pvp");
            DB_PVP_DATA row = rows.FirstOrDefault(r => r.uActivityID == activity.id);
            if (row == null)
            {
                // The stand-in's own players defend with their first heroes; a player sets its own team.
                bool other = player.Account.StartsWith(OtherAccountPrefix);
                long[] first = other ? player.Heroes.Take(activityType == DB_ACTIVITY_DATA.PVP_3V3 ? 1 : 3).Select(h => h.lUniqueID).ToArray() : new long[0];
                long[] second = other && activityType == DB_ACTIVITY_DATA.PVP_3V3 ? player.Heroes.Skip(1).Take(1).Select(h => h.lUniqueID).ToArray() : new long[0];
                long[] third = other && activityType == DB_ACTIVITY_DATA.PVP_3V3 ? player.Heroes.Skip(2).Take(1).Select(h => h.lUniqueID).ToArray() : new long[0];
                row = DB_PVP_DATA.Create(activity.id, player.LoginId, player.Name, player.InviteId, first, second, third);
                rows.Add(row);
            }
            if (new DateTime(row.lUpDataTime).Date != DateTime.Today)
            {
                row.nChallengeNum = 0;
                row.nAddChallenge = 0;
                row.nChangeRival = 0;
                row.nMaxScore = row.nScore;
                row.lUpDataTime = DateTime.Now.Ticks;
            }
            row.PVPHeroList1s = PvpHeroes(player, row.lHeroUID1s);
            row.PVPHeroList2s = PvpHeroes(player, row.lHeroUID2s);
            row.PVPHeroList3s = PvpHeroes(player, row.lHeroUID3s);
            return row;
        }

        static PVPHeroInfo[] PvpHeroes(Player player, long[] uids)
        {
            return uids.Select(uid => player.Heroes.FirstOrDefault(h => h.lUniqueID == uid)).Where(h => h != null).Select(h =>
            {
                PVPHeroInfo info = new PVPHeroInfo();
                info.PVPHero = h;
                info.PVPEquips = WornEquips(player, h);
                return info;
            }).ToArray();
        }

        /// <summary>Every player's row of the activity (the stand-in's own players take part).</summary>
        List<DB_PVP_DATA> PvpRows(byte activityType)
        {
            OtherPlayers();
            return m_State.Players.Select(p => PvpRow(p, activityType)).Where(r => r != null).ToList();
        }

        /// <summary>1 + the players with a higher score.</summary>
        int PvpRank(DB_PVP_DATA row, List<DB_PVP_DATA> all)
        {
            return 1 + all.Select(r => r.nScore).Distinct().Count(s => s > row.nScore);
        }

        ActivityPVPInfo PvpInfo(Player player, byte activityType)
        {
            DB_PVP_DATA row = PvpRow(player, activityType);
            List<DB_PVP_DATA> all = PvpRows(activityType);
            ActivityPVPInfo info = new ActivityPVPInfo();
            info.bActivityType = activityType;
            info.PlayerPVP = row;
            info.BattlePlayers = row.lBattlePlayerIDs.Select(id => all.FirstOrDefault(r => r.lAID == id)).Where(r => r != null).ToArray();
            info.nRank = PvpRank(row, all);
            return info;
        }

        [Handles(ProtocolID.C2M_GetPVPRank)]
        void GetPVPRank(Connection c, ProtocolBase request)
        {
            M2C_GetPVPRank reply = new M2C_GetPVPRank();
            reply.ActivityType = ((C2M_GetPVPRank)request).ActivityType;
            reply.ActivityPVPInfos = new[] { (byte)DB_ACTIVITY_DATA.PVP_1V1, (byte)DB_ACTIVITY_DATA.PVP_3V3 }
                .Where(t => ModeActivity(t) != null).Select(t => PvpInfo(c.Player, t)).ToArray();
            Send(c, reply);
        }

        /// <summary>The rivals: those nearest in score that have a defence team; bChange skips the ones shown now.</summary>
        [Handles(ProtocolID.C2M_GetBattlePlayer)]
        void GetBattlePlayer(Connection c, ProtocolBase request)
        {
            C2M_GetBattlePlayer req = (C2M_GetBattlePlayer)request;
            DB_PVP_DATA row = PvpRow(c.Player, req.ActivityType);
            if (row == null)
                return;
            List<DB_PVP_DATA> others = PvpRows(req.ActivityType).Where(r => r.lAID != row.lAID && r.lHeroUID1s.Length > 0)
                .OrderBy(r => Math.Abs(r.nScore - row.nScore)).ThenBy(r => r.lAID).ToList();
            if (req.bChange)
            {
                row.nChangeRival++;
                others = others.Where(r => !row.lBattlePlayerIDs.Contains(r.lAID)).Concat(others.Where(r => row.lBattlePlayerIDs.Contains(r.lAID))).ToList();
            }
            row.lBattlePlayerIDs = others.Take(PvpRivalCount).Select(r => r.lAID).ToArray();
            ActivityPVPInfo info = PvpInfo(c.Player, req.ActivityType);
            M2C_GetBattlePlayer reply = new M2C_GetBattlePlayer();
            reply.ActivityType = req.ActivityType;
            reply.PlayerPVP = info.PlayerPVP;
            reply.BattlePlayers = info.BattlePlayers;
            Send(c, reply);
        }

        [Handles(ProtocolID.C2M_GetPVPAllRank)]
        void GetPVPAllRank(Connection c, ProtocolBase request)
        {
            byte type = ((C2M_GetPVPAllRank)request).ActivityType;
            DB_PVP_DATA row = PvpRow(c.Player, type);
            if (row == null)
                return;
            List<DB_PVP_DATA> all = PvpRows(type);
            M2C_GetPVPAllRank reply = new M2C_GetPVPAllRank();
            reply.PlayerData = row;
            reply.nRank = PvpRank(row, all);
            reply.PVPDatas = all.Where(r => r.PVPHeroList1s.Length > 0).OrderByDescending(r => r.nScore).ToArray();
            Send(c, reply);
        }

        /// <summary>Sets the defence teams: the player's own heroes, each in one team only.</summary>
        [Handles(ProtocolID.C2M_StartPVPFight)]
        void StartPVPFight(Connection c, ProtocolBase request)
        {
            C2M_StartPVPFight req = (C2M_StartPVPFight)request;
            Player player = c.Player;
            DB_PVP_DATA row = PvpRow(player, req.ActivityType);
            if (row == null)
                return;
            HashSet<long> used = new HashSet<long>();
            Func<long[], long[]> own = uids => uids.Where(uid => player.Heroes.Any(h => h.lUniqueID == uid) && used.Add(uid)).ToArray();
            row.lHeroUID1s = own(req.lHeroUID1s);
            row.lHeroUID2s = own(req.lHeroUID2s);
            row.lHeroUID3s = own(req.lHeroUID3s);
            M2C_StartPVPFight reply = new M2C_StartPVPFight();
            reply.ActivityType = req.ActivityType;
            reply.PVPInfoData = PvpInfo(player, req.ActivityType);
            Send(c, reply);
        }

        /// <summary>Opens the dearest chest the treasure pays for and gives its article (items; heroes and equipment are not given here).</summary>
        [Handles(ProtocolID.C2M_GetTreasureChest)]
        void GetTreasureChest(Connection c, ProtocolBase request)
        {
            byte type = ((C2M_GetTreasureChest)request).ActivityType;
            Player player = c.Player;
            DB_PVP_DATA row = PvpRow(player, type);
            if (row == null)
                return;
            _PVP_REWARD_ chest = _GAMEDATA_<uint, _PVP_REWARD_>.GetDataList()
                .Where(x => x.eType == _PVP_REWARD_.Type.TreasureChest && x.nParam1 <= row.nTreasure).OrderByDescending(x => x.nParam1).FirstOrDefault();
            M2C_GetTreasureChest reply = new M2C_GetTreasureChest();
            reply.ActivityType = type;
            if (chest != null)
            {
                row.nTreasure -= chest.nParam1;
                row.lUpTreasureDataTime = DateTime.Now.Ticks;
                reply.RewardXmlID = chest.id;
                if (chest.eGetType == _PVP_REWARD_.GetRewardType.Item && _GAMEDATA_<uint, _ITEMDATA_>.GetData(chest.unArticleID) != null)
                    GiveItem(c, player, chest.unArticleID, chest.nGetAmount);
            }
            reply.PlayerData = row;
            Send(c, reply);
        }

        /// <summary>More challenges for the day, for points (free points first).</summary>
        [Handles(ProtocolID.C2M_PayAddChallengeNum)]
        void PayAddChallengeNum(Connection c, ProtocolBase request)
        {
            byte type = ((C2M_PayAddChallengeNum)request).ActivityType;
            Player player = c.Player;
            DB_PVP_DATA row = PvpRow(player, type);
            _GAMEVAL_ val = _GAMEDATA_<uint, _GAMEVAL_>.GetData(PvpChallengeValId);
            if (row == null || val == null || !player.SpendPoints(val.Val2))
                return;
            row.nAddChallenge += val.Val3;
            Send(c, MakePoints(player));
            M2C_PayAddChallengeNum reply = new M2C_PayAddChallengeNum();
            reply.ActivityType = type;
            reply.PlayerData = row;
            Send(c, reply);
        }
    }
}
