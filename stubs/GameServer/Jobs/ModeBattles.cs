// Stand-in for the game's server: the mineral war's raid battle and the tower's boss battle, their start and their end.
using System;
using System.Collections.Generic;
using System.Linq;
using TELRELIN.GameData;
using TELRELIN.Network;
using TELRELIN.Network.Protocols.GameClient.GameServer;

namespace GameServer
{
    /// <summary>
    /// A raid sets the player's chosen heroes against the rival's mine party; a win takes
    /// 1/MineralPlunderShare of the rival's mineral (the tables give no share) and marks the rival
    /// beaten until the rivals change. A tower battle fights the boss of the tower's current floor
    /// with its health left; the damage that the client's battle records (BattleResultAuthData on the
    /// boss: normal attacks and skills) goes to the player's entry on that floor, all the health
    /// left when the boss fell.
    /// </summary>
    public partial class GameServerStandIn
    {
        public const int MineralPlunderShare = 10;
        const byte AuthOnBoss = 2;

        bool CreateRaidOrTowerBattle(Connection c, C2M_CreateBattle req)
        {
            bool raid = req.cBattleType == (byte)C2M_CreateBattle.BattleType.MINERAL_WAR;
            if (!raid && req.cBattleType != (byte)C2M_CreateBattle.BattleType.TOWER_BOSS)
                return false;
            Player player = c.Player;
            M2C_CreateBattle reply = new M2C_CreateBattle();
            reply.cBattleType = req.cBattleType;
            reply.uMapID = req.uMapID;
            reply.cMapDifficulty = req.cMapDifficulty;
            reply.lOtherPlayerID = req.lOtherPlayerID;
            reply.iNowWave = 1;
            List<BattleSendHero> heroes = PartySendHeroes(player, req.aHeroUIDs);
            DB_MINERAL_WAR_DATA mine = MineralRow(player);
            DB_MINERAL_WAR_DATA rival = raid ? MineralRows().FirstOrDefault(r => r.lAccountID == req.lOtherPlayerID && r != mine) : null;
            DB_TOWER_BOSS_DATA boss = raid ? null : TowerBoss();
            if (_GAMEDATA_<uint, _MAPDATA_>.GetData(req.uMapID) == null || (raid ? mine == null || rival == null : boss == null || boss.unMapXID != req.uMapID))
            {
                reply.cResult = BattleNoMap;
                Send(c, reply);
                return true;
            }
            if (raid)
                heroes.AddRange(RaidParty(rival));
            else
            {
                // The supporter picked from the floor's entries, with the hero it supports.
                DB_TOWER_PLAYER_DATA supporter = m_State.Players.Where(p => p != player && p.InviteId == req.sSupportInviteID)
                    .SelectMany(p => TowerEntries(p)).FirstOrDefault(e => e.unMapXID == boss.unMapXID);
                Player owner = supporter == null ? null : m_State.Players.First(p => p.LoginId == supporter.lAccountID);
                BattleSendHero send = owner == null ? null : SendHero(owner, supporter.dbSupportedHeroData, supporter.dbEquipDatas.Where(e => e.lUniqueID != 0).ToArray(), req.nFriendLocation);
                if (send != null)
                    heroes.Add(send);
                reply.iBossHP = boss.nHealth;
            }
            if (!heroes.Any(h => h.bLeft) || (raid && !heroes.Any(h => !h.bLeft)))
            {
                reply.cResult = 2;
                Send(c, reply);
                return true;
            }
            reply.iRandSeed = new System.Random().Next();
            reply.sBattleUID = Guid.NewGuid().ToString("N");
            reply.aBSHero = heroes.ToArray();
            reply.sOtherPlayerName = raid ? rival.stPlayerName : "";
            reply.cResult = BattleStarted;
            player.Values["mode.type"] = req.cBattleType;
            player.Values["mode.seed"] = reply.iRandSeed;
            player.Values["mode.map"] = req.uMapID;
            player.Values["mode.rival"] = req.lOtherPlayerID;
            Log("C2M_CreateBattle: " + (raid ? "raid on " + rival.stPlayerName : "tower boss, health " + boss.nHealth) + ", " + heroes.Count + " heroes");
            Send(c, reply);
            return true;
        }

        /// <summary>The rival's mine party, on the right side of the first wave.</summary>
        IEnumerable<BattleSendHero> RaidParty(DB_MINERAL_WAR_DATA rival)
        {
            Player owner = m_State.Players.First(p => p.LoginId == rival.lAccountID);
            int location = 1;
            foreach (WineralWarHeroInfo info in rival.mineralWarPartyHeroList.Where(i => i.mineralWarHero.lUniqueID != 0))
            {
                TELRELIN.Battle.BattleHero battleHero = new TELRELIN.Battle.BattleHero(info.mineralWarHero, info.mineralWarPartyEquipList, new List<DB_TECH_DATA>(), owner.Name, false);
                if (!battleHero.SetBattleHero())
                    continue;
                BattleSendHero send = battleHero.CreateSendHero();
                send.lPlayerID = owner.LoginId;
                send.nLocation = location++;
                send._currentWave = 1;
                yield return send;
            }
        }

        bool EndRaidOrTowerBattle(Connection c, C2M_BattleEnd req)
        {
            Player player = c.Player;
            if (player.Value("mode.seed") != req.iRandSeed || player.Value("mode.type") != req.cBattleType
                || (req.cBattleType != (byte)C2M_CreateBattle.BattleType.MINERAL_WAR && req.cBattleType != (byte)C2M_CreateBattle.BattleType.TOWER_BOSS))
                return false;
            uint mapId = (uint)player.Value("mode.map");
            long rivalId = player.Value("mode.rival");
            foreach (string key in player.Values.Keys.Where(k => k.StartsWith("mode.")).ToList())
                player.Values.Remove(key);
            M2C_BattleEnd reply = new M2C_BattleEnd();
            reply.isLeftWin = req.isLeftWin;
            reply.cBattleType = req.cBattleType;
            reply.lOtherPlayerID = rivalId;
            reply.BattleHeroUIDS = req.BattleHeroS;
            reply.playerOldLevel = (ushort)player.Resources.level;
            reply.oldAP = player.Resources.ap;
            if (req.cBattleType == (byte)C2M_CreateBattle.BattleType.MINERAL_WAR)
            {
                DB_MINERAL_WAR_DATA mine = MineralRow(player);
                DB_MINERAL_WAR_DATA rival = MineralRows().FirstOrDefault(r => r.lAccountID == rivalId && r != mine);
                if (mine == null || rival == null)
                    return true;
                reply.nCity = rival.bCityType;
                if (req.isLeftWin)
                {
                    reply.nScore = rival.nMineral / MineralPlunderShare;
                    rival.nMineral -= reply.nScore;
                    mine.nMineral += reply.nScore;
                    mine.nPlunder += reply.nScore;
                    player.Values["mineralWar.beaten." + rivalId] = 1;
                }
                Log("C2M_BattleEnd: raid on " + rival.stPlayerName + (req.isLeftWin ? " won, " + reply.nScore + " mineral" : " lost"));
            }
            else
            {
                _MAPDATA_ floor = _GAMEDATA_<uint, _MAPDATA_>.GetData(mapId);
                _MONSTERDATA_ boss = floor == null ? null : _GAMEDATA_<uint, _MONSTERDATA_>.GetData(floor.uBoss);
                DB_TOWER_PLAYER_DATA entry = TowerEntries(player).FirstOrDefault(e => e.unMapXID == mapId);
                if (boss == null || entry == null)
                    return true;
                int health = TowerFloorHealth(floor.id, boss);
                IEnumerable<BattleResultAuthData> onBoss = req.BattleResultAuthDatas.Where(a => a.cTarget == AuthOnBoss && a.cAttacker == 0);
                int attack = Math.Min(health, onBoss.Where(a => a.cAction == (byte)BattleResultAuthData.Action.NORMAL_ATTACK).Sum(a => a.nDamage));
                int skill = Math.Min(health - attack, onBoss.Where(a => a.cAction == (byte)BattleResultAuthData.Action.USE_SKILL).Sum(a => a.nDamage));
                if (req.isLeftWin)
                    attack = health - skill;
                entry.nAttackDamage += attack;
                entry.nSkillDamage += skill;
                entry.nUseSkillTimes += req.BattleResultAuthDatas.Count(a => a.cAction == (byte)BattleResultAuthData.Action.USE_SKILL && a.cAttacker == 0);
                entry.nChallengeTimes++;
                reply.towerBattleInfo.dbTowerBossData.unActivityUID = entry.unActivityUID;
                reply.towerBattleInfo.dbTowerBossData.unMapXID = floor.id;
                reply.towerBattleInfo.dbTowerBossData.nHealth = TowerFloorHealth(floor.id, boss);
                // The MVP: the player whose entries did the most damage to this floor's boss.
                reply.towerBattleInfo.stMVPName = m_State.Players.OrderByDescending(p => TowerEntries(p).Where(e => e.unMapXID == floor.id).Sum(e => e.nAttackDamage + e.nSkillDamage)).First().Name;
                Log("C2M_BattleEnd: tower boss took " + (attack + skill) + ", health " + reply.towerBattleInfo.dbTowerBossData.nHealth);
            }
            Send(c, reply);
            return true;
        }

        /// <summary>The floor boss's health less every player's damage on that floor.</summary>
        int TowerFloorHealth(uint mapId, _MONSTERDATA_ boss)
        {
            return Math.Max(0, boss.iHP[0] - m_State.Players.Sum(p => TowerEntries(p).Where(e => e.unMapXID == mapId).Sum(e => e.nAttackDamage + e.nSkillDamage)));
        }
    }
}
