// Stand-in for the game's server: the stage map's progress, the party, stage battles and their results.
using System;
using System.Collections.Generic;
using System.Linq;
using TELRELIN;
using TELRELIN.Battle;
using TELRELIN.CommonFunction;
using TELRELIN.GameData;
using TELRELIN.Network;
using TELRELIN.Network.Protocols.GameClient.GameServer;

namespace GameServer
{
    public partial class GameServerStandIn
    {
        // M2C_CreateBattle.cResult values that GameflowController.M2C_CreateBattle reads.
        const byte BattleNoMap = 1;
        const byte BattleNoAP = 10;
        const byte BattleStarted = 20;

        /// <summary>The player's stage records (M2C_Maps), sent with the login data.</summary>
        void SendMaps(Connection c, Player player)
        {
            M2C_Maps maps = new M2C_Maps();
            maps.maps = player.Rows<DB_MAP_DATA>("maps").ToArray();
            Send(c, maps);
        }

        void SendResources(Connection c, Player player)
        {
            Send(c, player.Resources);
        }

        static M2C_UpdatePoint MakePoints(Player player)
        {
            M2C_UpdatePoint points = new M2C_UpdatePoint();
            points.iPoint = (int)player.Points;
            points.iTotalPoint = (int)player.TotalPoints;
            points.iFreePoint = (int)player.FreePoints;
            points.iTotalFreePoint = (int)player.TotalFreePoints;
            return points;
        }

        /// <summary>The hero's worn equipment, in slot order, from the player's rows.</summary>
        static DB_EQUIP_DATA[] WornEquips(Player player, DB_HERO_DATA hero)
        {
            return hero.lEquipUIDs.Select(uid => player.Equips.FirstOrDefault(e => e.lUniqueID == uid)).Where(e => e != null).ToArray();
        }

        /// <summary>A hero's battle snapshot, built by the library's BattleHero.</summary>
        static BattleSendHero SendHero(Player owner, DB_HERO_DATA hero, DB_EQUIP_DATA[] equips, int location)
        {
            BattleHero battleHero = new BattleHero(hero, equips, new List<DB_TECH_DATA>(), owner.Name, true);
            if (!battleHero.SetBattleHero())
                return null;
            BattleSendHero send = battleHero.CreateSendHero();
            send.lPlayerID = owner.LoginId;
            send.nLocation = location;
            send._currentWave = 1;
            return send;
        }

        [Handles(ProtocolID.C2M_CreateBattle)]
        void CreateBattle(Connection c, ProtocolBase request)
        {
            C2M_CreateBattle req = (C2M_CreateBattle)request;
            if (CreateModeBattle(c, req))
                return;
            Player player = c.Player;
            M2C_CreateBattle reply = new M2C_CreateBattle();
            reply.cBattleType = req.cBattleType;
            reply.uMapID = req.uMapID;
            reply.cMapDifficulty = req.cMapDifficulty;
            reply.lActivityBossID = req.lActivityBossID;
            reply.iNowWave = 1;

            _MAPDATA_ map = _GAMEDATA_<uint, _MAPDATA_>.GetData(req.uMapID);
            if (map == null || req.cMapDifficulty >= map.aMapWaveData.Length || map.aMapWaveData[req.cMapDifficulty] == null)
            {
                reply.cResult = BattleNoMap;
                Send(c, reply);
                return;
            }
            int cost = map.aMapWaveData[req.cMapDifficulty].m_CostAP;
            int limit = ApSettle(player);
            if (player.Resources.ap + player.Resources.nBonusap < cost)
            {
                Log("C2M_CreateBattle: map " + req.uMapID + " costs " + cost + " AP, the player has " + player.Resources.ap);
                reply.cResult = BattleNoAP;
                Send(c, reply);
                return;
            }

            List<BattleSendHero> heroes = PartySendHeroes(player, req.aHeroUIDs);
            BattleSendHero helper = HelperSendHero(player, req.sSupportInviteID, req.nFriendLocation);
            if (helper != null)
                heroes.Add(helper);
            if (heroes.Count == 0)
            {
                reply.cResult = 2;
                Send(c, reply);
                return;
            }

            // Stamina spent from the cap starts its recovery clock now.
            if (player.Resources.ap >= limit)
                player.Resources.lastaptime = DateTime.Now.Ticks;
            player.Resources.ap -= cost;
            reply.iRandSeed = new System.Random().Next();
            reply.sBattleUID = Guid.NewGuid().ToString("N");
            reply.aBSHero = heroes.ToArray();
            reply.cResult = BattleStarted;
            player.Values["battle.map"] = req.uMapID;
            player.Values["battle.difficulty"] = req.cMapDifficulty;
            player.Values["battle.type"] = req.cBattleType;
            player.Values["battle.seed"] = reply.iRandSeed;
            player.Values["battle.oldap"] = player.Resources.ap + cost;
            player.Values["battle.friendpoints"] = helper == null ? 0 : HelperFriendPoints(player, req.sSupportInviteID);
            Log("C2M_CreateBattle: map " + req.uMapID + ", " + heroes.Count + " heroes, seed " + reply.iRandSeed);
            SendResources(c, player);
            Send(c, reply);
        }

        /// <summary>The player's heroes that the request names, as the battle sends them, numbered from 1.</summary>
        List<BattleSendHero> PartySendHeroes(Player player, long[] uids)
        {
            List<BattleSendHero> heroes = new List<BattleSendHero>();
            foreach (long uid in uids)
            {
                DB_HERO_DATA hero = player.Heroes.FirstOrDefault(h => h.lUniqueID == uid);
                BattleSendHero send = hero == null ? null : SendHero(player, hero, WornEquips(player, hero), heroes.Count + 1);
                if (send != null)
                    heroes.Add(send);
            }
            return heroes;
        }

        /// <summary>The helper from the friend list (M2C_RequestMate) that the player picked, if any.</summary>
        BattleSendHero HelperSendHero(Player player, string inviteId, int location)
        {
            if (string.IsNullOrEmpty(inviteId))
                return null;
            Player mate = m_State.Players.FirstOrDefault(p => p != player && p.InviteId == inviteId);
            DB_HERO_DATA hero = mate == null ? null : mate.Heroes.FirstOrDefault();
            if (hero == null)
                return null;
            return SendHero(mate, hero, WornEquips(mate, hero), location);
        }

        /// <summary>The friend points that the helper list promises for a helper (CUIHeroHelper): game value 14001's
        /// Val1 for a friend's, its Val2 for another's; 25 and 5 without the row.</summary>
        static int HelperFriendPoints(Player player, string inviteId)
        {
            _GAMEVAL_ val = _GAMEDATA_<uint, _GAMEVAL_>.GetData(14001);
            if (Friends(player).Any(f => f.pFriendID == inviteId))
                return val == null ? 25 : val.Val1;
            return val == null ? 5 : val.Val2;
        }

        [Handles(ProtocolID.C2M_BattleEnd)]
        void BattleEnd(Connection c, ProtocolBase request)
        {
            C2M_BattleEnd req = (C2M_BattleEnd)request;
            if (EndModeBattle(c, req))
                return;
            Player player = c.Player;
            _MAPDATA_ map = _GAMEDATA_<uint, _MAPDATA_>.GetData((uint)player.Value("battle.map"));
            if (map == null || player.Value("battle.seed") != req.iRandSeed)
            {
                Log("C2M_BattleEnd: no battle with seed " + req.iRandSeed);
                return;
            }
            byte difficulty = (byte)player.Value("battle.difficulty");
            MapWaveData wave = map.aMapWaveData[difficulty];
            M2C_BattleEnd reply = new M2C_BattleEnd();
            reply.isLeftWin = req.isLeftWin;
            reply.cBattleType = (byte)player.Value("battle.type");
            reply.BattleHeroUIDS = req.BattleHeroS;
            reply.playerOldLevel = (ushort)player.Resources.level;
            reply.oldAP = (int)player.Value("battle.oldap");
            reply.iTotalRevivePrice = (int)player.Value("battle.revives") * _GAMEVAL_.GetReviveCost();
            int friendPoints = (int)player.Value("battle.friendpoints");
            foreach (string key in player.Values.Keys.Where(k => k.StartsWith("battle.")).ToList())
                player.Values.Remove(key);

            if (req.isLeftWin)
            {
                // Exp and money of the stage's difficulty; the heroes that fought get the same exp.
                reply.iExp = wave.m_Exp;
                reply.iMoney = wave.m_Money;
                reply.GetAward.nAddExp = wave.m_Exp;
                reply.GetAward.nAddMoney = wave.m_Money;
                player.Resources.exp += wave.m_Exp;
                player.Resources.money += wave.m_Money;
                reply.friendPoints = (byte)friendPoints;
                player.Resources.iFriendPoint += friendPoints;
                int level = _EXPDATA_.g_PlayerExp.FindLevel(player.Resources.exp);
                if (level > player.Resources.level)
                {
                    // A new level fills the stamina up to the new limit.
                    player.Resources.level = level;
                    player.Resources.ap = Math.Max(player.Resources.ap, (int)_EXPDATA_.g_EnergyLimit.GetExp(level));
                }
                List<DB_HERO_DATA> fought = player.Heroes.Where(h => req.BattleHeroS.Contains(h.lUniqueID)).ToList();
                foreach (DB_HERO_DATA hero in fought)
                    hero.AddExp(wave.m_Exp);
                reply.updateHeros = fought.ToArray();

                // Drops: each monster of each wave rolls the library's drop table from the battle's seed.
                CommonFunction.battleRandom = new TELRELIN.Random(req.iRandSeed);
                List<uint> drops = new List<uint>();
                foreach (KeyValuePair<int, List<int>> round in wave.m_MonsterCreate)
                {
                    int count = round.Value.Sum();
                    for (int i = 0; i < count; i++)
                    {
                        bool boss = i == 0 && round.Key == wave.m_MonsterCreate.Count - 1 && wave.m_Boss != 0;
                        uint monsterId = boss ? wave.m_Boss : wave.m_Monsters.Length == 0 ? 0 : wave.m_Monsters[i % wave.m_Monsters.Length];
                        _MONSTERDATA_ monster = _GAMEDATA_<uint, _MONSTERDATA_>.GetData(monsterId);
                        if (monster != null)
                            drops.AddRange(CommonFunction.GetDroptItems(monster));
                    }
                }

                List<DB_ITEM_DATA> saved = new List<DB_ITEM_DATA>();
                List<DB_MAP_DATA> maps = player.Rows<DB_MAP_DATA>("maps");
                DB_MAP_DATA record = maps.FirstOrDefault(m => m.uMapXID == map.id && m.cMapDifficulty == difficulty);
                if (record == null)
                {
                    // The first clear records the stage (which opens the next one) and gives its reward,
                    // which the report shows in its own box, not among the drops.
                    record = new DB_MAP_DATA();
                    record.lUID = maps.Count == 0 ? 1 : maps.Max(m => m.lUID) + 1;
                    record.lPlayerID = player.LoginId;
                    record.uMapXID = map.id;
                    record.cMapDifficulty = difficulty;
                    maps.Add(record);
                    if (_GAMEDATA_<uint, _ITEMDATA_>.GetData(map.uFirstRewardItemID) != null)
                        saved.Add(ShopGoods.AddItem(player, map.uFirstRewardItemID, map.uFirstRewardItemNum));
                }
                record.lClearTime = DateTime.Now;
                // A cleared award stage releases its chapter: the main screen offers the award on the way back.
                reply.iReleaseActivityChapter = ReleaseChapter(player);
                reply.bGetStars = new byte[3];
                reply.bOldStars = (byte[])record.bAchievements.Clone();

                List<DB_ITEM_DATA> got = new List<DB_ITEM_DATA>();
                foreach (IGrouping<uint, uint> drop in drops.GroupBy(d => d))
                {
                    DB_ITEM_DATA item = ShopGoods.AddItem(player, drop.Key, drop.Count());
                    saved.Add(item);
                    got.Add(DB_ITEM_DATA.CreateItem(drop.Key, drop.Count(), player.LoginId));
                }
                reply.saveItems = saved.ToArray();
                reply.GetAward.ItemDatas = got.ToArray();

                M2C_UpdateMap update = new M2C_UpdateMap();
                update.map = record;
                Send(c, update);
            }
            reply.iSetPoint = GainSetPoints(c, player, req);
            Log("C2M_BattleEnd: map " + map.id + (req.isLeftWin ? " won, exp " + reply.iExp + ", " + reply.GetAward.ItemDatas.Length + " drops" : " lost"));
            SendResources(c, player);
            Send(c, reply);
        }

        [Handles(ProtocolID.C2M_CheckBattleRebirth)]
        void CheckBattleRebirth(Connection c, ProtocolBase request)
        {
            Player player = c.Player;
            int price = _GAMEVAL_.GetReviveCost();
            M2C_CheckBattleRebirth reply = new M2C_CheckBattleRebirth();
            reply.bSuccess = player.Value("battle.seed") != 0 && player.SpendPoints(price);
            if (reply.bSuccess)
            {
                player.Values["battle.revives"] = player.Value("battle.revives") + 1;
            }
            reply.points = MakePoints(player);
            Send(c, reply);
        }

        [Handles(ProtocolID.C2M_AtouTeamHero)]
        void AutoTeamHero(Connection c, ProtocolBase request)
        {
            C2M_AtouTeamHero req = (C2M_AtouTeamHero)request;
            Player player = c.Player;
            // Teamtype 0 (auto) names the team 1-based and takes the strongest heroes, one of a kind;
            // Teamtype 1 names it 0-based with the heroes chosen, slot by slot (0 for an empty slot).
            // As TeamWnd reads it, acParty[team] is the hero's 1-based slot in that team, 0 for none.
            int team = req.Teamtype == 0 ? req.TeamIndex - 1 : req.TeamIndex;
            List<long> chosen;
            if (req.Teamtype == 0)
                chosen = player.Heroes.OrderByDescending(h => h.nAttack + h.nDefense + h.nHP).GroupBy(h => h.heroID)
                    .Select(g => g.First().lUniqueID).Take(4).ToList();
            else
                chosen = req.lHeroUniqueIDs.ToList();
            List<DB_HERO_DATA> changed = new List<DB_HERO_DATA>();
            foreach (DB_HERO_DATA hero in player.Heroes)
            {
                int slot = chosen.IndexOf(hero.lUniqueID) + 1;
                if (team < 0 || team >= hero.acParty.Length || hero.acParty[team] == slot)
                    continue;
                hero.acParty[team] = slot;
                changed.Add(hero);
            }
            M2C_AtouTeamHero reply = new M2C_AtouTeamHero();
            reply.TeamIndex = req.TeamIndex;
            reply.Teamtype = req.Teamtype;
            reply.TeamHeros = req.Teamtype == 0 ? player.Heroes.ToArray() : changed.ToArray();
            Send(c, reply);
            if (changed.Count > 0)
                AwardCount(c, player, _AWARDDATA_.AwardFinType.NEWCOMER_EDITPARTY);
        }

        [Handles(ProtocolID.C2M_UpdateLastUseParty)]
        void UpdateLastUseParty(Connection c, ProtocolBase request)
        {
            c.Player.LastUseParty = ((C2M_UpdateLastUseParty)request).party;
            Send(c, new M2C_UpdateLastUseParty());
        }

        /// <summary>The helpers on offer (the stand-in's own players among them): every other player's first hero, with its worn equipment.</summary>
        [Handles(ProtocolID.C2M_RequestMate)]
        void RequestMate(Connection c, ProtocolBase request)
        {
            OtherPlayers();
            List<Player> mates = m_State.Players.Where(p => p != c.Player && p.Heroes.Count > 0).ToList();
            M2C_RequestMate reply = new M2C_RequestMate();
            reply.pName = mates.Select(p => p.Name).ToArray();
            reply.pInviteID = mates.Select(p => p.InviteId).ToArray();
            reply.cLevel = mates.Select(p => (byte)p.Resources.level).ToArray();
            reply.cType = mates.Select(p => (byte)0).ToArray();
            reply.lLoginTime = mates.Select(p => DateTime.Now.ToFileTime()).ToArray();
            reply.HeroData = mates.Select(p => p.Heroes[0]).ToArray();
            reply.EquipData = mates.SelectMany(p => Enumerable.Range(0, 2).Select(i => MateEquip(p, i))).ToArray();
            Send(c, reply);
        }

        static DB_EQUIP_DATA MateEquip(Player p, int slot)
        {
            return p.Equips.FirstOrDefault(e => e.lUniqueID == p.Heroes[0].lEquipUIDs[slot]) ?? new DB_EQUIP_DATA();
        }
    }
}
