// Stand-in for the game's server: the mineral war (joining a city, the garrison party, rivals, rankings, the cities' mines).
using System;
using System.Collections.Generic;
using System.Linq;
using TELRELIN.GameData;
using TELRELIN.Network;
using TELRELIN.Network.Protocols.GameClient.GameServer;

namespace GameServer
{
    /// <summary>
    /// A player's DB_MINERAL_WAR_DATA is its one "mineralWar" row (none until it joins a city). The
    /// stand-in's own players join the cities in turn with their first heroes. A city's mineral and
    /// contribution are its players' sums. Changing rivals costs what _GAMEVAL_ 14302 says (val1 money,
    /// val2 points, val3 friend points).
    /// </summary>
    public partial class GameServerStandIn
    {
        /// <summary>Minutes until the rivals change by themselves; the tables give none.</summary>
        public const int MineralRivalMinutes = 60;
        const uint ChangeRivalValId = 14302;
        static readonly DB_MINERAL_WAR_DATA.CityType[] Cities = { DB_MINERAL_WAR_DATA.CityType.Wodu, DB_MINERAL_WAR_DATA.CityType.Hengcheng, DB_MINERAL_WAR_DATA.CityType.Huadu };

        static DB_MINERAL_WAR_DATA MineralRow(Player p) { return p.Rows<DB_MINERAL_WAR_DATA>("mineralWar").FirstOrDefault(); }

        DB_MINERAL_WAR_DATA JoinMineralWar(Player p, byte city, long[] heroUids)
        {
            DB_ACTIVITY_DATA activity = ModeActivity(DB_ACTIVITY_DATA.MINERAL_WAR);
            if (activity == null || !Cities.Contains((DB_MINERAL_WAR_DATA.CityType)city))
                return null;
            DB_MINERAL_WAR_DATA row = new DB_MINERAL_WAR_DATA();
            row.lAccountID = p.LoginId;
            row.unActivityID = activity.id;
            row.nPlayerLV = p.Resources.level;
            row.stPlayerName = p.Name;
            row.stInviteId = p.InviteId;
            row.bCityType = city;
            SetMineralParty(p, row, heroUids);
            p.Rows<DB_MINERAL_WAR_DATA>("mineralWar").Add(row);
            return row;
        }

        /// <summary>The party by slot (0 for an empty one): the player's own heroes with their worn equipment.</summary>
        static void SetMineralParty(Player p, DB_MINERAL_WAR_DATA row, long[] heroUids)
        {
            row.lHeroUniqueIDs = heroUids.Select(uid => p.Heroes.Any(h => h.lUniqueID == uid) ? uid : 0).ToArray();
            row.mineralWarPartyHeroList = row.lHeroUniqueIDs.Select(uid =>
            {
                WineralWarHeroInfo info = new WineralWarHeroInfo();
                DB_HERO_DATA hero = p.Heroes.FirstOrDefault(h => h.lUniqueID == uid);
                if (hero != null)
                {
                    info.mineralWarHero = hero;
                    info.mineralWarPartyEquipList = WornEquips(p, hero);
                }
                return info;
            }).ToArray();
        }

        /// <summary>Every row of the war; the stand-in's own players join on first use.</summary>
        List<DB_MINERAL_WAR_DATA> MineralRows()
        {
            List<Player> others = OtherPlayers();
            for (int i = 0; i < others.Count; i++)
                if (MineralRow(others[i]) == null)
                    JoinMineralWar(others[i], (byte)Cities[i % Cities.Length], others[i].Heroes.Take(3).Select(h => h.lUniqueID).ToArray());
            return m_State.Players.Select(MineralRow).Where(r => r != null).ToList();
        }

        [Handles(ProtocolID.C2M_GetMineralWarData)]
        void GetMineralWarData(Connection c, ProtocolBase request)
        {
            C2M_GetMineralWarData req = (C2M_GetMineralWarData)request;
            Player player = c.Player;
            List<DB_MINERAL_WAR_DATA> all = MineralRows();
            DB_MINERAL_WAR_DATA mine = MineralRow(player);
            M2C_GetMineralWarData reply = new M2C_GetMineralWarData();
            reply.bDataType = req.bDataType;
            reply.bMapType = req.bMapType;
            reply.bCityType = req.bCityType;
            reply.bExist = (byte)(mine != null ? 1 : 0);
            reply.dbPlayerData = mine ?? new DB_MINERAL_WAR_DATA();
            reply.cityMineralDictionary = Cities.Select(city => (long)all.Where(r => r.bCityType == (byte)city).Sum(r => r.nMineral)).ToArray();
            reply.cityMineralContribution = Cities.Select(city => (long)all.Where(r => r.bCityType == (byte)city).Sum(r => r.nContribution)).ToArray();
            reply.dbFirstRankPlayerData = all.OrderByDescending(r => r.nMineral).FirstOrDefault() ?? new DB_MINERAL_WAR_DATA();
            switch (req.bDataType)
            {
                case 1:
                    // The city's players by contribution.
                    reply.dbMineralWarDatas = all.Where(r => r.bCityType == req.bCityType).OrderByDescending(r => r.nContribution).ToArray();
                    reply.iPlayerRank = Array.IndexOf(reply.dbMineralWarDatas, mine) + 1;
                    break;
                case 4:
                    // Everyone by mineral.
                    reply.dbMineralWarDatas = all.OrderByDescending(r => r.nMineral).ToArray();
                    reply.iPlayerRank = Array.IndexOf(reply.dbMineralWarDatas, mine) + 1;
                    break;
                case 3:
                    if (mine == null)
                        return;
                    MineralRivals(player, reply, all);
                    break;
                default:
                    reply.dbMineralWarDatas = mine == null ? new DB_MINERAL_WAR_DATA[0] : all.Where(r => r.bCityType == mine.bCityType).ToArray();
                    break;
            }
            Send(c, reply);
        }

        /// <summary>The rivals of another city: its players with a party, and the time they change by themselves.</summary>
        void MineralRivals(Player player, M2C_GetMineralWarData reply, List<DB_MINERAL_WAR_DATA> all)
        {
            reply.dbMineralWarDatas = all.Where(r => r.bCityType == reply.bCityType && r.lAccountID != player.LoginId && r.lHeroUniqueIDs.Any(uid => uid != 0)).ToArray();
            if (player.Value("mineralWar.rivalTime") < DateTime.Now.Ticks)
            {
                // New rivals: none of them beaten yet.
                foreach (string key in player.Values.Keys.Where(k => k.StartsWith("mineralWar.beaten.")).ToList())
                    player.Values.Remove(key);
                player.Values["mineralWar.rivalTime"] = DateTime.Now.AddMinutes(MineralRivalMinutes).Ticks;
            }
            reply.nBattleWins = reply.dbMineralWarDatas.Select(r => (int)player.Value("mineralWar.beaten." + r.lAccountID)).ToArray();
            reply.upBattleRivalTime = player.Value("mineralWar.rivalTime");
        }

        [Handles(ProtocolID.C2M_AddNewMineralWarData)]
        void AddNewMineralWarData(Connection c, ProtocolBase request)
        {
            C2M_AddNewMineralWarData req = (C2M_AddNewMineralWarData)request;
            if (MineralRow(c.Player) != null || JoinMineralWar(c.Player, req.bChooseCityType, req.lPartyHeroID) == null)
                return;
            Send(c, new M2C_AddNewMineralWarData());
        }

        [Handles(ProtocolID.C2M_UpdateMineralWarParty)]
        void UpdateMineralWarParty(Connection c, ProtocolBase request)
        {
            DB_MINERAL_WAR_DATA row = MineralRow(c.Player);
            if (row == null)
                return;
            SetMineralParty(c.Player, row, ((C2M_UpdateMineralWarParty)request).lHeroUniqueIDs);
            M2C_UpdateMineralWarParty reply = new M2C_UpdateMineralWarParty();
            reply.dbMineralWarData = row;
            Send(c, reply);
        }

        /// <summary>New rivals now, for the price of _GAMEVAL_ 14302 (free points first).</summary>
        [Handles(ProtocolID.C2M_ChangeRival)]
        void ChangeRival(Connection c, ProtocolBase request)
        {
            Player player = c.Player;
            if (MineralRow(player) == null)
                return;
            _GAMEVAL_ price = _GAMEDATA_<uint, _GAMEVAL_>.GetData(ChangeRivalValId);
            bool timeUp = player.Value("mineralWar.rivalTime") < DateTime.Now.Ticks;
            if (price != null && !timeUp)
            {
                if (player.Resources.money < price.Val1 || player.Points + player.FreePoints < price.Val2 || player.Resources.iFriendPoint < price.Val3)
                    return;
                player.Resources.money -= price.Val1;
                player.SpendPoints(price.Val2);
                player.Resources.iFriendPoint -= price.Val3;
                SendResources(c, player);
                Send(c, MakePoints(player));
            }
            player.Values["mineralWar.rivalTime"] = 0;
            M2C_GetMineralWarData reply = new M2C_GetMineralWarData();
            reply.bDataType = 3;
            reply.bCityType = ((C2M_ChangeRival)request).bCityType;
            reply.bExist = 1;
            reply.dbPlayerData = MineralRow(player);
            MineralRivals(player, reply, MineralRows());
            Send(c, reply);
        }

        /// <summary>The mineral and people of the player's city.</summary>
        [Handles(ProtocolID.C2M_GetAllMineralData)]
        void GetAllMineralData(Connection c, ProtocolBase request)
        {
            DB_MINERAL_WAR_DATA mine = MineralRow(c.Player);
            if (mine == null)
                return;
            List<DB_MINERAL_WAR_DATA> city = MineralRows().Where(r => r.bCityType == mine.bCityType).ToList();
            M2C_GetAllMineralData reply = new M2C_GetAllMineralData();
            reply.bCityType = mine.bCityType;
            reply.nMineral = city.Sum(r => r.nMineral);
            reply.nPeople = city.Count;
            Send(c, reply);
        }
    }
}
