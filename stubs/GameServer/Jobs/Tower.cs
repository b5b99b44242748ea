// Stand-in for the game's server: the tower boss, the players' tower entries, the ranking and the supporters.
using System;
using System.Collections.Generic;
using System.Linq;
using TELRELIN.GameData;
using TELRELIN.Network;
using TELRELIN.Network.Protocols.GameClient.GameServer;

namespace GameServer
{
    /// <summary>
    /// The tower's floors are the stages of the Tower map area, in id order; the boss stands on the
    /// first floor whose boss still has health (a beaten boss's floor is kept in "tower.beaten.N").
    /// A player's entry per floor (DB_TOWER_PLAYER_DATA, the supported hero and its fee) is kept in
    /// the player's "tower" rows.
    /// </summary>
    public partial class GameServerStandIn
    {
        static List<DB_TOWER_PLAYER_DATA> TowerEntries(Player p) { return p.Rows<DB_TOWER_PLAYER_DATA>("tower"); }

        /// <summary>The boss of the tower activity: the first floor not beaten, its health less the damage done.</summary>
        DB_TOWER_BOSS_DATA TowerBoss()
        {
            DB_ACTIVITY_DATA activity = ModeActivity(DB_ACTIVITY_DATA.TOWER_BOSS);
            _MAPAREADATA_ area = _GAMEDATA_<uint, _MAPAREADATA_>.GetDataList().FirstOrDefault(a => a.type == _MAPAREADATA_.Type.Tower);
            if (activity == null || area == null)
                return null;
            foreach (_MAPDATA_ floor in _GAMEDATA_<uint, _MAPDATA_>.GetDataList().Where(m => m.uAreaXID == area.id).OrderBy(m => m.id))
            {
                _MONSTERDATA_ boss = _GAMEDATA_<uint, _MONSTERDATA_>.GetData(floor.uBoss);
                if (boss == null)
                    continue;
                int damage = m_State.Players.Sum(p => TowerEntries(p).Where(e => e.unMapXID == floor.id).Sum(e => e.nAttackDamage + e.nSkillDamage));
                if (damage >= boss.iHP[0])
                    continue;
                DB_TOWER_BOSS_DATA data = new DB_TOWER_BOSS_DATA();
                data.unActivityUID = activity.id;
                data.unMapXID = floor.id;
                data.nHealth = boss.iHP[0] - damage;
                data.dtWake = activity.date_start;
                return data;
            }
            return null;
        }

        [Handles(ProtocolID.C2M_GetTowerData)]
        void GetTowerData(Connection c, ProtocolBase request)
        {
            M2C_GetTowerData reply = new M2C_GetTowerData();
            reply.dbTowerBossData = TowerBoss();
            reply.dbTowerPlayerDatas = TowerEntries(c.Player).ToArray();
            Send(c, reply);
        }

        /// <summary>
        /// The player's entry on the boss's floor: the hero it asks to be supported with (one of its
        /// own, with its worn equipment) and the fee, which must be one of _GAMEVAL_'s tower support costs.
        /// </summary>
        [Handles(ProtocolID.C2M_SetTowerPlayer)]
        void SetTowerPlayer(Connection c, ProtocolBase request)
        {
            C2M_SetTowerPlayer req = (C2M_SetTowerPlayer)request;
            Player player = c.Player;
            DB_TOWER_BOSS_DATA boss = TowerBoss();
            DB_HERO_DATA hero = player.Heroes.FirstOrDefault(h => h.lUniqueID == req.lSupportedHeroUID);
            bool costKnown = Enumerable.Range(0, 4).Any(i => _GAMEVAL_.GetTowerSupportCost((byte)i) == req.nSupportCost);
            if (boss == null || hero == null || !costKnown)
                return;
            List<DB_TOWER_PLAYER_DATA> entries = TowerEntries(player);
            DB_TOWER_PLAYER_DATA entry = entries.FirstOrDefault(e => e.unMapXID == boss.unMapXID);
            if (entry == null)
            {
                entry = new DB_TOWER_PLAYER_DATA();
                entry.unActivityUID = boss.unActivityUID;
                entry.unMapXID = boss.unMapXID;
                entry.lAccountID = player.LoginId;
                entries.Add(entry);
            }
            entry.dbSamplePlayerData = SamplePlayer(player);
            entry.dbSupportedHeroData = hero;
            DB_EQUIP_DATA[] worn = WornEquips(player, hero);
            entry.dbEquipDatas = new DB_EQUIP_DATA[] { worn.ElementAtOrDefault(0) ?? new DB_EQUIP_DATA(), worn.ElementAtOrDefault(1) ?? new DB_EQUIP_DATA() };
            entry.nSupportCost = req.nSupportCost;
            M2C_SetTowerPlayer reply = new M2C_SetTowerPlayer();
            reply.dbTowerPlayerDatas = entries.ToArray();
            Send(c, reply);
        }

        /// <summary>Every player's entry on that floor (0: all floors, one entry a player with the floors' sums).</summary>
        [Handles(ProtocolID.C2M_GetTowerRankingData)]
        void GetTowerRankingData(Connection c, ProtocolBase request)
        {
            uint mapId = ((C2M_GetTowerRankingData)request).unMapXID;
            List<DB_TOWER_PLAYER_DATA> rows = new List<DB_TOWER_PLAYER_DATA>();
            foreach (Player p in m_State.Players)
            {
                List<DB_TOWER_PLAYER_DATA> entries = TowerEntries(p).Where(e => mapId == 0 || e.unMapXID == mapId).ToList();
                if (entries.Count == 0)
                    continue;
                if (mapId != 0)
                {
                    rows.AddRange(entries);
                    continue;
                }
                DB_TOWER_PLAYER_DATA sum = new DB_TOWER_PLAYER_DATA();
                sum.unActivityUID = entries[0].unActivityUID;
                sum.lAccountID = p.LoginId;
                sum.dbSamplePlayerData = SamplePlayer(p);
                sum.nAttackDamage = entries.Sum(e => e.nAttackDamage);
                sum.nSkillDamage = entries.Sum(e => e.nSkillDamage);
                sum.nUseSkillTimes = entries.Sum(e => e.nUseSkillTimes);
                sum.nChallengeTimes = entries.Sum(e => e.nChallengeTimes);
                sum.nSupportTimes = entries.Sum(e => e.nSupportTimes);
                sum.nParticipateTimes = entries.Sum(e => e.nParticipateTimes);
                rows.Add(sum);
            }
            M2C_GetTowerRankingData reply = new M2C_GetTowerRankingData();
            reply.dbTowerPlayerDatas = rows.ToArray();
            Send(c, reply);
        }

        /// <summary>The other players' supported heroes on that floor, to fight beside.</summary>
        [Handles(ProtocolID.C2M_GetTowerSupporterDatas)]
        void GetTowerSupporterDatas(Connection c, ProtocolBase request)
        {
            uint mapId = ((C2M_GetTowerSupporterDatas)request).unMapXID;
            M2C_GetTowerSupporterDatas reply = new M2C_GetTowerSupporterDatas();
            reply.dbTowerPlayerDatas = m_State.Players.Where(p => p != c.Player)
                .SelectMany(p => TowerEntries(p).Where(e => e.unMapXID == mapId)).ToArray();
            Send(c, reply);
        }
    }
}
