// Stand-in for the game's server: the fight-boss activity, its bosses, boss keys, boss battles and their awards.
using System;
using System.Collections.Generic;
using System.Linq;
using TELRELIN.GameData;
using TELRELIN.Network;
using TELRELIN.Network.Protocols.GameClient.GameServer;

namespace GameServer
{
    /// <summary>
    /// The fight-boss activity (type 35) names its boss stage in its target. A player who asks for
    /// the bosses while he has none alive finds one (the library's DB_FIGHTBOSS_DATA.Create); the
    /// list shows every player's living boss. A fight takes the stage's cost_ap in boss keys; the
    /// damage that the client's battle records on the boss (BattleResultAuthData) goes to the
    /// fighter's entry in the boss's award data and off its health. When the boss falls, each award
    /// rule of the stage's special_award group (_FIGHTBOSS_) goes to its winner.
    /// </summary>
    public partial class GameServerStandIn
    {
        const uint FightBossActivityId = 901;
        const uint FightBossMapId = 5001;
        const byte BossKeyType = (byte)_ITEMDATA_.ITEMTYPE.BOSS_KEY;

        static DB_ACTIVITY_DATA[] BossEventActivities()
        {
            DB_ACTIVITY_DATA boss = ShopActivity(0, DB_ACTIVITY_DATA.FIGHT_BOSS, FightBossMapId);
            boss.id = FightBossActivityId;
            DB_ACTIVITY_DATA setPoint = ShopActivity(0, DB_ACTIVITY_DATA.SET_POINT, SetPointGroupId);
            setPoint.id = SetPointActivityId;
            return new[] { boss, setPoint };
        }

        /// <summary>Every player's boss that is alive, with its owner.</summary>
        IEnumerable<Tuple<Player, DB_FIGHTBOSS_DATA>> LivingBosses()
        {
            return m_State.Players.SelectMany(p => p.Rows<DB_FIGHTBOSS_DATA>("fightBoss")
                .Where(b => b.iHp > 0 && b.DeathTime > DateTime.Now).Select(b => Tuple.Create(p, b)));
        }

        DB_AWARDFIGHTBOSS_DATA BossAward(Player owner, DB_FIGHTBOSS_DATA boss)
        {
            List<DB_AWARDFIGHTBOSS_DATA> awards = owner.Rows<DB_AWARDFIGHTBOSS_DATA>("fightBossAward");
            DB_AWARDFIGHTBOSS_DATA award = awards.FirstOrDefault(a => a.lFightBossId == boss.id);
            if (award == null)
            {
                award = new DB_AWARDFIGHTBOSS_DATA();
                award.lFightBossId = boss.id;
                awards.Add(award);
            }
            return award;
        }

        DB_FIGHTBOSSINFO_DATA BossInfo(Player owner, DB_FIGHTBOSS_DATA boss)
        {
            DB_FIGHTBOSSINFO_DATA info = new DB_FIGHTBOSSINFO_DATA();
            info.bossData = boss;
            info.awardData = BossAward(owner, boss);
            info.InviteNames = info.awardData.InviteIds.Select(id => m_State.Players.Where(p => p.InviteId == id).Select(p => p.Name).FirstOrDefault() ?? "").ToArray();
            return info;
        }

        [Handles(ProtocolID.C2M_GetFightBossInfo)]
        void GetFightBossInfo(Connection c, ProtocolBase request)
        {
            Player player = c.Player;
            DB_ACTIVITY_DATA activity = BossEventActivities().FirstOrDefault(a => a.type == DB_ACTIVITY_DATA.FIGHT_BOSS && a.IsActive(DateTime.Now));
            if (activity != null && !LivingBosses().Any(b => b.Item1 == player))
            {
                DB_FIGHTBOSS_DATA found = DB_FIGHTBOSS_DATA.Create(player.InviteId, activity.id, activity.target);
                if (found != null)
                {
                    player.Rows<DB_FIGHTBOSS_DATA>("fightBoss").Add(found);
                    Log("C2M_GetFightBossInfo: " + player.Name + " finds the boss of map " + found.uMapXID);
                }
            }
            M2C_GetFightBossInfo reply = new M2C_GetFightBossInfo();
            if (activity != null)
                reply.FightBossInfos = LivingBosses().Select(b => BossInfo(b.Item1, b.Item2)).ToArray();
            Send(c, reply);
        }

        /// <summary>Boss keys for points (Coins.Point, the only kind TeamWnd sends) at the key's param1 each.</summary>
        [Handles(ProtocolID.C2M_BuyItemBossKey)]
        void BuyItemBossKey(Connection c, ProtocolBase request)
        {
            C2M_BuyItemBossKey req = (C2M_BuyItemBossKey)request;
            Player player = c.Player;
            _ITEMDATA_ key = _GAMEDATA_<uint, _ITEMDATA_>.GetData(req.uItemID);
            if (key == null || key.cType != BossKeyType || req.nItemNum <= 0 || req.eCoins != (int)C2M_BuyItemBossKey.Coins.Point)
            {
                Log("C2M_BuyItemBossKey: item " + req.uItemID + " is not sold for coins " + req.eCoins);
                return;
            }
            long cost = (long)req.nItemNum * key.uParam1[0];
            if (!player.SpendPoints(cost))
            {
                Send(c, new M2C_Note() { stringXID = NotEnoughPointsNote });
                return;
            }
            Send(c, MakePoints(player));
            M2C_BuyItemBossKey reply = new M2C_BuyItemBossKey();
            reply.DBItems = new[] { ShopGoods.AddItem(player, key.id, req.nItemNum) };
            Send(c, reply);
        }

        bool CreateFightBossBattle(Connection c, C2M_CreateBattle req)
        {
            if (req.cBattleType != (byte)C2M_CreateBattle.BattleType.ACTIVITY_FIGHT_BOSS)
                return false;
            Player player = c.Player;
            M2C_CreateBattle reply = new M2C_CreateBattle();
            reply.cBattleType = req.cBattleType;
            reply.uMapID = req.uMapID;
            reply.cMapDifficulty = req.cMapDifficulty;
            reply.lActivityBossID = req.lActivityBossID;
            reply.iNowWave = 1;
            DB_FIGHTBOSS_DATA boss = LivingBosses().Select(b => b.Item2).FirstOrDefault(b => b.id == req.lActivityBossID && b.uMapXID == req.uMapID);
            _MAPDATA_ map = _GAMEDATA_<uint, _MAPDATA_>.GetData(req.uMapID);
            if (boss == null || map == null)
            {
                reply.cResult = BattleNoMap;
                Send(c, reply);
                return true;
            }
            List<DB_ITEM_DATA> keys = player.Items.Where(i => i.ItemData != null && i.ItemData.cType == BossKeyType && i.Num > 0).ToList();
            int cost = map.nCostAP[0];
            if (keys.Sum(i => i.Num) < cost)
            {
                reply.cResult = BattleNoAP;
                Send(c, reply);
                return true;
            }
            List<BattleSendHero> heroes = PartySendHeroes(player, req.aHeroUIDs);
            BattleSendHero helper = HelperSendHero(player, req.sSupportInviteID, req.nFriendLocation);
            if (helper != null)
                heroes.Add(helper);
            if (heroes.Count == 0)
            {
                reply.cResult = 2;
                Send(c, reply);
                return true;
            }
            foreach (DB_ITEM_DATA key in keys)
            {
                int take = Math.Min(cost, key.Num);
                key.Num -= take;
                cost -= take;
            }
            Send(c, new M2C_Items { items = keys.ToArray() });
            player.Items.RemoveAll(i => i.Num <= 0);
            reply.iBossHP = boss.iHp;
            reply.iRandSeed = new System.Random().Next();
            reply.sBattleUID = Guid.NewGuid().ToString("N");
            reply.aBSHero = heroes.ToArray();
            reply.cResult = BattleStarted;
            player.Values["fightBoss.seed"] = reply.iRandSeed;
            player.Values["fightBoss.id"] = boss.id;
            Log("C2M_CreateBattle: fight boss " + boss.id + ", health " + boss.iHp + ", " + heroes.Count + " heroes");
            Send(c, reply);
            return true;
        }

        bool EndFightBossBattle(Connection c, C2M_BattleEnd req)
        {
            Player player = c.Player;
            if (req.cBattleType != (byte)C2M_CreateBattle.BattleType.ACTIVITY_FIGHT_BOSS || player.Value("fightBoss.seed") != req.iRandSeed)
                return false;
            long bossId = player.Value("fightBoss.id");
            foreach (string key in player.Values.Keys.Where(k => k.StartsWith("fightBoss.")).ToList())
                player.Values.Remove(key);
            Tuple<Player, DB_FIGHTBOSS_DATA> found = LivingBosses().FirstOrDefault(b => b.Item2.id == bossId);
            M2C_BattleEnd reply = new M2C_BattleEnd();
            reply.isLeftWin = req.isLeftWin;
            reply.cBattleType = req.cBattleType;
            reply.BattleHeroUIDS = req.BattleHeroS;
            reply.playerOldLevel = (ushort)player.Resources.level;
            reply.oldAP = player.Resources.ap;
            if (found != null)
            {
                DB_FIGHTBOSS_DATA boss = found.Item2;
                DB_AWARDFIGHTBOSS_DATA award = BossAward(found.Item1, boss);
                int index = Array.IndexOf(award.InviteIds, player.InviteId);
                if (index < 0)
                {
                    index = award.InviteIds.Length;
                    award.InviteIds = award.InviteIds.Concat(new[] { player.InviteId }).ToArray();
                    award.SingleHits = award.SingleHits.Concat(new[] { 0 }).ToArray();
                    award.HeapHits = award.HeapHits.Concat(new[] { 0 }).ToArray();
                    award.SkillHits = award.SkillHits.Concat(new[] { 0 }).ToArray();
                    award.NormalHits = award.NormalHits.Concat(new[] { 0 }).ToArray();
                    award.ChallengeNums = award.ChallengeNums.Concat(new[] { 0 }).ToArray();
                    award.SkillNums = award.SkillNums.Concat(new[] { 0 }).ToArray();
                }
                List<BattleResultAuthData> onBoss = req.BattleResultAuthDatas.Where(a => a.cTarget == AuthOnBoss && a.cAttacker == 0
                    && (a.cAction == (byte)BattleResultAuthData.Action.NORMAL_ATTACK || a.cAction == (byte)BattleResultAuthData.Action.USE_SKILL)).ToList();
                int normal = onBoss.Where(a => a.cAction == (byte)BattleResultAuthData.Action.NORMAL_ATTACK).Sum(a => a.nDamage);
                int skill = onBoss.Where(a => a.cAction == (byte)BattleResultAuthData.Action.USE_SKILL).Sum(a => a.nDamage);
                int damage = req.isLeftWin ? boss.iHp : Math.Min(boss.iHp, normal + skill);
                award.SingleHits[index] = Math.Max(award.SingleHits[index], onBoss.Select(a => a.nDamage).DefaultIfEmpty(0).Max());
                award.HeapHits[index] += damage;
                award.SkillHits[index] += skill;
                award.NormalHits[index] += normal;
                award.ChallengeNums[index]++;
                award.SkillNums[index] += req.BattleResultAuthDatas.Count(a => a.cAttacker == 0 && a.cAction == (byte)BattleResultAuthData.Action.USE_SKILL);
                boss.iHp -= damage;
                reply.targetFightBossInfo = BossInfo(found.Item1, boss);
                if (boss.iHp == 0)
                {
                    award.KillInviteid = player.InviteId;
                    boss.SettlementTime = DateTime.Now;
                    List<DB_ITEM_DATA> given = new List<DB_ITEM_DATA>();
                    reply.saveItems = GiveBossAwards(player, boss, award, given).ToArray();
                    reply.GetAward.ItemDatas = given.GroupBy(i => i.ItemID).Select(g => DB_ITEM_DATA.CreateItem(g.Key, g.Sum(i => i.Num), player.LoginId)).ToArray();
                }
                Log("C2M_BattleEnd: fight boss " + boss.id + ", damage " + damage + ", health left " + boss.iHp);
            }
            reply.iSetPoint = GainSetPoints(c, player, req);
            Send(c, player.Resources);
            Send(c, reply);
            return true;
        }

        /// <summary>Each award rule of the boss stage's group to its winner; the fighter's own item rows are returned, and what they got is added to given.</summary>
        List<DB_ITEM_DATA> GiveBossAwards(Player fighter, DB_FIGHTBOSS_DATA boss, DB_AWARDFIGHTBOSS_DATA award, List<DB_ITEM_DATA> given)
        {
            List<DB_ITEM_DATA> mine = new List<DB_ITEM_DATA>();
            _MAPDATA_ map = _GAMEDATA_<uint, _MAPDATA_>.GetData(boss.uMapXID);
            foreach (_FIGHTBOSS_ rule in _GAMEDATA_<uint, _FIGHTBOSS_>.GetDataList().Where(r => map != null && r.uGroupID == map.uSpecialAwardID))
            {
                string winner = BossAwardWinner(rule.eType, boss, award);
                Player p = m_State.Players.FirstOrDefault(x => x.InviteId == winner);
                if (p == null)
                    continue;
                if (rule.eAwardType != _FIGHTBOSS_.AwardType.Item)
                {
                    Log("fight boss award " + rule.id + ": only item awards are given");
                    continue;
                }
                DB_ITEM_DATA item = ShopGoods.AddItem(p, rule.uAwardID, rule.nAwardNum);
                if (p == fighter && item != null)
                {
                    mine.Add(item);
                    given.Add(DB_ITEM_DATA.CreateItem(rule.uAwardID, rule.nAwardNum, p.LoginId));
                }
            }
            return mine.Distinct().ToList();
        }

        static string BossAwardWinner(_FIGHTBOSS_.Type type, DB_FIGHTBOSS_DATA boss, DB_AWARDFIGHTBOSS_DATA award)
        {
            int[] scores;
            switch (type)
            {
                case _FIGHTBOSS_.Type.Discoverer: return boss.sPlayerInviteId;
                case _FIGHTBOSS_.Type.Killer: return award.KillInviteid;
                case _FIGHTBOSS_.Type.SingleHit: scores = award.SingleHits; break;
                case _FIGHTBOSS_.Type.HeapHit: scores = award.HeapHits; break;
                case _FIGHTBOSS_.Type.SkillHit: scores = award.SkillHits; break;
                case _FIGHTBOSS_.Type.NormalHit: scores = award.NormalHits; break;
                case _FIGHTBOSS_.Type.ChallengeNum: scores = award.ChallengeNums; break;
                case _FIGHTBOSS_.Type.SkillNum: scores = award.SkillNums; break;
                default: return null;
            }
            // The first with the highest score, as the client's award window names the leader.
            int best = scores.DefaultIfEmpty(0).Max();
            return best == 0 ? null : award.InviteIds[Array.IndexOf(scores, best)];
        }
    }
}
