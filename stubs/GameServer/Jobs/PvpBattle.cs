// Stand-in for the game's server: the battles of the arena (PVP 1v1 and 3v3), their start and their result.
using System;
using System.Collections.Generic;
using System.Linq;
using TELRELIN.Battle;
using TELRELIN.GameData;
using TELRELIN.Network;
using TELRELIN.Network.Protocols.GameClient.GameServer;

namespace GameServer
{
    /// <summary>
    /// An arena fight sets the player's defence teams against the rival's (team N fights in wave N);
    /// it uses one of the day's challenges. A win adds DB_PVP_DATA.PVP_WIN points (plus the INTEGRAL
    /// buffs of _PVPBUFF_ that the win streak reaches), a treasure and a win to the streak; a loss
    /// takes DB_PVP_DATA.PVP_LOSE points (not below 0) and ends the streak.
    /// </summary>
    public partial class GameServerStandIn
    {
        static bool IsPvpBattle(byte battleType)
        {
            return battleType == (byte)C2M_CreateBattle.BattleType.PVP_1V1 || battleType == (byte)C2M_CreateBattle.BattleType.PVP_3V3;
        }

        static byte PvpActivityType(byte battleType)
        {
            return (byte)(battleType == (byte)C2M_CreateBattle.BattleType.PVP_1V1 ? DB_ACTIVITY_DATA.PVP_1V1 : DB_ACTIVITY_DATA.PVP_3V3);
        }

        /// <summary>The battles of these modes; false leaves the request to the stage battle.</summary>
        bool CreateModeBattle(Connection c, C2M_CreateBattle req)
        {
            if (CreateRaidOrTowerBattle(c, req))
                return true;
            if (CreateFightBossBattle(c, req))
                return true;
            if (!IsPvpBattle(req.cBattleType))
                return false;
            Player player = c.Player;
            M2C_CreateBattle reply = new M2C_CreateBattle();
            reply.cBattleType = req.cBattleType;
            reply.uMapID = req.uMapID;
            reply.cMapDifficulty = req.cMapDifficulty;
            reply.lOtherPlayerID = req.lOtherPlayerID;
            reply.iNowWave = 1;
            byte type = PvpActivityType(req.cBattleType);
            DB_PVP_DATA row = PvpRow(player, type);
            Player rival = m_State.Players.FirstOrDefault(p => p != player && p.LoginId == req.lOtherPlayerID);
            DB_PVP_DATA rivalRow = rival == null ? null : PvpRow(rival, type);
            if (_GAMEDATA_<uint, _MAPDATA_>.GetData(req.uMapID) == null || row == null || rivalRow == null)
            {
                reply.cResult = BattleNoMap;
                Send(c, reply);
                return true;
            }
            List<BattleSendHero> heroes = PvpTeams(player, row, true).Concat(PvpTeams(rival, rivalRow, false)).ToList();
            if (!heroes.Any(h => h.bLeft) || !heroes.Any(h => !h.bLeft))
            {
                reply.cResult = 2;
                Send(c, reply);
                return true;
            }
            row.nChallengeNum++;
            reply.iRandSeed = new System.Random().Next();
            reply.sBattleUID = Guid.NewGuid().ToString("N");
            reply.aBSHero = heroes.ToArray();
            reply.sOtherPlayerName = rival.Name;
            reply.cResult = BattleStarted;
            player.Values["pvp.rival"] = rival.LoginId;
            player.Values["pvp.type"] = req.cBattleType;
            player.Values["pvp.seed"] = reply.iRandSeed;
            Log("C2M_CreateBattle: arena fight against " + rival.Name + ", " + heroes.Count + " heroes");
            Send(c, reply);
            return true;
        }

        /// <summary>Each defence team fights in its own wave (1v1: the first team only).</summary>
        static IEnumerable<BattleSendHero> PvpTeams(Player owner, DB_PVP_DATA row, bool left)
        {
            long[][] teams = row.uActivityID / 100 == DB_ACTIVITY_DATA.PVP_1V1 ? new[] { row.lHeroUID1s } : new[] { row.lHeroUID1s, row.lHeroUID2s, row.lHeroUID3s };
            for (int wave = 0; wave < teams.Length; wave++)
            {
                int location = 1;
                foreach (long uid in teams[wave])
                {
                    DB_HERO_DATA hero = owner.Heroes.FirstOrDefault(h => h.lUniqueID == uid);
                    BattleHero battleHero = hero == null ? null : new BattleHero(hero, WornEquips(owner, hero), new List<DB_TECH_DATA>(), owner.Name, left);
                    if (battleHero == null || !battleHero.SetBattleHero())
                        continue;
                    BattleSendHero send = battleHero.CreateSendHero();
                    send.lPlayerID = owner.LoginId;
                    send.nLocation = location++;
                    send._currentWave = wave + 1;
                    yield return send;
                }
            }
        }

        /// <summary>The end of these modes' battles; false leaves it to the stage battle.</summary>
        bool EndModeBattle(Connection c, C2M_BattleEnd req)
        {
            if (EndRaidOrTowerBattle(c, req))
                return true;
            if (EndFightBossBattle(c, req))
                return true;
            Player player = c.Player;
            if (!IsPvpBattle(req.cBattleType) || player.Value("pvp.seed") != req.iRandSeed)
                return false;
            byte type = PvpActivityType(req.cBattleType);
            DB_PVP_DATA row = PvpRow(player, type);
            foreach (string key in player.Values.Keys.Where(k => k.StartsWith("pvp.")).ToList())
                player.Values.Remove(key);
            if (req.isLeftWin)
            {
                int bonus = _GAMEDATA_<uint, _PVPBUFF_>.GetDataList()
                    .Where(b => b.eBuffType == _PVPBUFF_.BuffType.INTEGRAL && b.nWinNum <= row.nContinuousWinNum).Sum(b => (int)b.fVlue1);
                row.nScore += DB_PVP_DATA.PVP_WIN + bonus;
                row.nWin++;
                row.nContinuousWinNum++;
                row.nTreasure++;
            }
            else
            {
                row.nScore = Math.Max(0, row.nScore + DB_PVP_DATA.PVP_LOSE);
                row.nLose++;
                row.nContinuousWinNum = 0;
            }
            row.nMaxScore = Math.Max(row.nMaxScore, row.nScore);
            M2C_BattleEnd reply = new M2C_BattleEnd();
            reply.isLeftWin = req.isLeftWin;
            reply.cBattleType = req.cBattleType;
            reply.lOtherPlayerID = req.lOtherPlayerID;
            reply.BattleHeroUIDS = req.BattleHeroS;
            reply.playerOldLevel = (ushort)player.Resources.level;
            reply.oldAP = player.Resources.ap;
            reply.nScore = row.nScore;
            Log("C2M_BattleEnd: arena fight " + (req.isLeftWin ? "won" : "lost") + ", score " + row.nScore);
            Send(c, reply);

            M2C_PVPFightResult result = new M2C_PVPFightResult();
            result.ActivityType = type;
            result.DBPVPData = row;
            result.PlayerRank = PvpRank(row, PvpRows(type));
            Send(c, result);
            return true;
        }
    }
}
