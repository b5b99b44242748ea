// Stand-in for the game's server: the hero jobs (level, rank, limit break, skills, gifts, equipment, teams).
using System;
using System.Collections.Generic;
using System.Linq;
using TELRELIN.GameData;
using TELRELIN.Network;
using TELRELIN.Network.Protocols.GameClient.GameServer;

namespace GameServer
{
    /// <summary>
    /// Each answer checks the request against the player's state and the tables, the same checks
    /// the client's window makes; a request that fails them gets the hero back unchanged.
    /// </summary>
    public partial class GameServerStandIn
    {
        static DB_HERO_DATA FindHero(Player p, long uid)
        {
            return p.Heroes.FirstOrDefault(h => h.lUniqueID == uid);
        }

        static DB_ITEM_DATA FindItemById(Player p, uint itemId)
        {
            return p.Items.FirstOrDefault(i => i.ItemID == itemId && i.Num > 0);
        }

        /// <summary>Takes num of the item; the changed rows are collected for one M2C_Items.</summary>
        static bool TakeItem(Player p, DB_ITEM_DATA item, int num, List<DB_ITEM_DATA> changed)
        {
            if (item == null || num <= 0 || item.Num < num)
                return false;
            item.Num -= num;
            changed.Add(item);
            return true;
        }

        /// <summary>Items, money and the hero rows that changed, in the order the client applies them.</summary>
        void SendChanges(Connection c, Player p, List<DB_ITEM_DATA> items, bool money)
        {
            if (items != null && items.Count > 0)
            {
                M2C_Items reply = new M2C_Items();
                reply.items = items.Distinct().ToArray();
                Send(c, reply);
                p.Items.RemoveAll(i => i.Num <= 0);
            }
            if (money)
                Send(c, p.Resources);
        }

        [Handles(ProtocolID.C2M_HeroLevelUpgrade)]
        void HeroLevelUpgrade(Connection c, ProtocolBase request)
        {
            C2M_HeroLevelUpgrade req = (C2M_HeroLevelUpgrade)request;
            Player p = c.Player;
            DB_HERO_DATA hero = FindHero(p, req.lUniqueID);
            if (hero == null)
                return;
            M2C_HeroLevelUpgrade reply = new M2C_HeroLevelUpgrade();
            reply.lOldExp = hero.exp;
            // HeroLevelUpWnd's rule: each HERO_LEVEL_UP item gives param1 exp and costs param2 gold.
            long addExp = 0, money = 0;
            List<KeyValuePair<DB_ITEM_DATA, int>> foods = new List<KeyValuePair<DB_ITEM_DATA, int>>();
            foreach (DB_ITEM_DATA food in req.dbItemDataFoods)
            {
                DB_ITEM_DATA own = p.Items.FirstOrDefault(i => i.lUniqueID == food.lUniqueID);
                if (own == null || own.ItemData == null || own.ItemData.cType != (byte)_ITEMDATA_.ITEMTYPE.HERO_LEVEL_UP || food.Num <= 0 || own.Num < food.Num)
                {
                    foods.Clear();
                    break;
                }
                foods.Add(new KeyValuePair<DB_ITEM_DATA, int>(own, food.Num));
                addExp += (long)own.ItemData.uParam1.FirstOrDefault() * food.Num;
                money += (long)own.ItemData.uParam2.FirstOrDefault() * food.Num;
            }
            // The town's exp event raises the whole total by its percent, as the window counts it.
            DB_TOWN_DATA town = TownData(p);
            if (town.CheckEventType(_TOWN_EVENT_DATA_.Type.HeroLeveUpExp))
                addExp = (long)Math.Floor(addExp * (1 + _GAMEDATA_<uint, _TOWN_EVENT_DATA_>.GetData(town.unEventXID).nValue / 100f));
            List<DB_ITEM_DATA> changed = new List<DB_ITEM_DATA>();
            if (foods.Count > 0 && p.Resources.money >= money && !hero.IsReachLevelLimit)
            {
                foreach (KeyValuePair<DB_ITEM_DATA, int> food in foods)
                    TakeItem(p, food.Key, food.Value, changed);
                p.Resources.money -= money;
                hero.AddExp(addExp);
            }
            SendChanges(c, p, changed, changed.Count > 0);
            reply.HeroData = hero;
            Send(c, new M2C_UpdateHeros { dbHeroDatas = new[] { hero } });
            Send(c, reply);
        }

        [Handles(ProtocolID.C2M_RankUpHero)]
        void RankUpHero(Connection c, ProtocolBase request)
        {
            Player p = c.Player;
            DB_HERO_DATA hero = FindHero(p, ((C2M_RankUpHero)request).lHeroUID);
            if (hero == null)
                return;
            // HeroRankUpWnd's rule: the hero's fragments and gold from game value 11001 + rank - 1,
            // at the level that g_HeroLevelLimit sets for the rank, below rank 6 and the hero's max.
            _GAMEVAL_ need = _GAMEVAL_.GetData(11001 + (uint)hero.rank - 1);
            DB_ITEM_DATA seal = FindItemById(p, _ITEMDATA_.GetHeroFragment(hero.heroID));
            List<DB_ITEM_DATA> changed = new List<DB_ITEM_DATA>();
            M2C_RankUpHero reply = new M2C_RankUpHero();
            if (need != null && hero.rank < 6 && hero.rank < hero.HeroData.cMaxRank
                && hero.level >= _EXPDATA_.g_HeroLevelLimit.GetExp(hero.rank)
                && p.Resources.money >= need.Val2 && (need.Val1 == 0 || TakeItem(p, seal, need.Val1, changed)))
            {
                p.Resources.money -= need.Val2;
                hero.rank++;
                SendChanges(c, p, changed, true);
            }
            reply.hero = hero;
            Send(c, reply);
        }

        [Handles(ProtocolID.C2M_HeroLevelLimitUp)]
        void HeroLevelLimitUp(Connection c, ProtocolBase request)
        {
            Player p = c.Player;
            DB_HERO_DATA hero = FindHero(p, ((C2M_HeroLevelLimitUp)request).lHeroUID);
            if (hero == null)
                return;
            // HeroExceedWnd's rule: game value 10901 + exceed gives the counts of items 201-203
            // (Val1-3) and of the items in Val4/6/8 (Val5/7/9); gold is 10803's Val1 * 1.5^(exceed+1).
            _GAMEVAL_ need = _GAMEVAL_.GetData(10901 + (uint)hero.nExceed);
            _GAMEVAL_ gold = _GAMEVAL_.GetData(10803);
            long money = gold == null ? 0 : Convert.ToInt32(gold.Val1 * Math.Pow(1.5, hero.nExceed + 1));
            M2C_HeroLevelLimitUp reply = new M2C_HeroLevelLimitUp();
            if (need != null && hero.nExceed < 18 && p.Resources.money >= money)
            {
                int[,] costs = { { 201, need.Val1 }, { 202, need.Val2 }, { 203, need.Val3 }, { need.Val4, need.Val5 }, { need.Val6, need.Val7 }, { need.Val8, need.Val9 } };
                bool enough = true;
                for (int i = 0; i < costs.GetLength(0); i++)
                {
                    DB_ITEM_DATA item = FindItemById(p, (uint)costs[i, 0]);
                    if (costs[i, 1] > 0 && (item == null || item.Num < costs[i, 1]))
                        enough = false;
                }
                if (enough)
                {
                    List<DB_ITEM_DATA> changed = new List<DB_ITEM_DATA>();
                    for (int i = 0; i < costs.GetLength(0); i++)
                        if (costs[i, 1] > 0)
                            TakeItem(p, FindItemById(p, (uint)costs[i, 0]), costs[i, 1], changed);
                    p.Resources.money -= money;
                    hero.nExceed++;
                    SendChanges(c, p, changed, true);
                }
            }
            reply.hero = hero;
            Send(c, reply);
        }

        [Handles(ProtocolID.C2M_HeroSkillLevelUp)]
        void HeroSkillLevelUp(Connection c, ProtocolBase request)
        {
            C2M_HeroSkillLevelUp req = (C2M_HeroSkillLevelUp)request;
            Player p = c.Player;
            DB_HERO_DATA hero = FindHero(p, req.heroUID);
            if (hero == null || (req.index != 1 && req.index != 2))
                return;
            // HeroDetailWnd's rule: skill rows stand one per level from the hero's skill id, the cost
            // is _SKILLDATA_.GetUpgradeCost and the rank caps the level.
            byte level = req.index == 1 ? hero.bSkill_1_Level : hero.bSkill_2_Level;
            uint skillId = (req.index == 1 ? hero.HeroData.uHeroSkill : hero.HeroData.uHeroSkill2) + level - 1u;
            _SKILLDATA_ skill = _GAMEDATA_<uint, _SKILLDATA_>.GetData(skillId);
            if (skill != null && req.targetLevel > level && req.targetLevel <= _GAMEVAL_.GetHeroSkillLevelUpgradeLimit(hero.rank)
                && _GAMEDATA_<uint, _SKILLDATA_>.GetData(skillId + req.targetLevel - level) != null
                && p.Resources.money >= skill.GetUpgradeCost(req.targetLevel))
            {
                p.Resources.money -= skill.GetUpgradeCost(req.targetLevel);
                if (req.index == 1)
                    hero.bSkill_1_Level = req.targetLevel;
                else
                    hero.bSkill_2_Level = req.targetLevel;
                Send(c, p.Resources);
            }
            M2C_HeroSkillLevelUp reply = new M2C_HeroSkillLevelUp();
            reply.dbHeroData = hero;
            Send(c, reply);
        }

        [Handles(ProtocolID.C2M_SendGiftItem)]
        void SendGiftItem(Connection c, ProtocolBase request)
        {
            C2M_SendGiftItem req = (C2M_SendGiftItem)request;
            Player p = c.Player;
            DB_HERO_DATA hero = FindHero(p, req.lHeroUID);
            DB_ITEM_DATA item = p.Items.FirstOrDefault(i => i.lUniqueID == req.lItemUID);
            if (hero == null || item == null)
                return;
            // HeroDetailWnd's rule: a gift that lists the hero in param2 gives param1 feeling each,
            // any other gives 1; feeling stops at game value HeroFeelLimitId.
            M2C_SendGiftItem reply = new M2C_SendGiftItem();
            _GAMEVAL_ limit = _GAMEVAL_.GetData(_GAMEVAL_.HeroFeelLimitId);
            bool gift = item.ItemData != null && (item.ItemData.cType == (byte)_ITEMDATA_.ITEMTYPE.GIFT || item.ItemData.cType == (byte)_ITEMDATA_.ITEMTYPE.HERO_FRAGMENT);
            if (gift && limit != null && hero.nFeeling < limit.Val1 && TakeItem(p, item, req.nAmount, new List<DB_ITEM_DATA>()))
            {
                int each = item.ItemData.uParam2.Contains(hero.heroID) ? (int)item.ItemData.uParam1.FirstOrDefault() : 1;
                int before = hero.nFeeling;
                hero.nFeeling = Math.Min(limit.Val1, hero.nFeeling + each * req.nAmount);
                reply.nAddFeel = hero.nFeeling - before;
            }
            reply.dbItemData = item;
            reply.dbHeroData = hero;
            p.Items.RemoveAll(i => i.Num <= 0);
            Send(c, reply);
        }

        [Handles(ProtocolID.C2M_HeroAddFeel)]
        void HeroAddFeel(Connection c, ProtocolBase request)
        {
            DB_HERO_DATA hero = FindHero(c.Player, ((C2M_HeroAddFeel)request).lHeroUID);
            if (hero == null)
                return;
            // The hostel's rule: one touch a day while feeling is below game value HeroFeelLimitId;
            // the hostel shows it as +1.
            _GAMEVAL_ limit = _GAMEVAL_.GetData(_GAMEVAL_.HeroFeelLimitId);
            M2C_HeroAddFeel reply = new M2C_HeroAddFeel();
            if (limit != null && hero.feeling_time.Date != DateTime.Now.Date && hero.nFeeling < limit.Val1)
            {
                hero.nFeeling++;
                hero.feeling_time = DateTime.Now;
                reply.nAddFeel = 1;
            }
            reply.dbHeroData = hero;
            Send(c, reply);
        }

        [Handles(ProtocolID.C2M_HeroEquip)]
        void HeroEquip(Connection c, ProtocolBase request)
        {
            C2M_HeroEquip req = (C2M_HeroEquip)request;
            Player p = c.Player;
            DB_HERO_DATA hero = req.lEquipHero == null ? null : FindHero(p, req.lEquipHero.lUniqueID);
            DB_EQUIP_DATA equip = p.Equips.FirstOrDefault(e => e.lUniqueID == req.lEquipID);
            M2C_HeroEquip reply = new M2C_HeroEquip();
            reply.pResultMessage = "";
            List<DB_HERO_DATA> changed = new List<DB_HERO_DATA>();
            if (hero != null && equip != null && req.nIndex >= 0 && req.nIndex < hero.lEquipUIDs.Length)
            {
                // The equipment leaves the hero that wore it; that hero takes the piece it replaces.
                long replaced = hero.lEquipUIDs[req.nIndex];
                changed.Add(hero);
                foreach (DB_HERO_DATA other in p.Heroes)
                    for (int i = 0; i < other.lEquipUIDs.Length; i++)
                        if (other.lEquipUIDs[i] == equip.lUniqueID && !(other == hero && i == req.nIndex))
                        {
                            other.lEquipUIDs[i] = replaced;
                            if (!changed.Contains(other))
                                changed.Add(other);
                        }
                hero.lEquipUIDs[req.nIndex] = equip.lUniqueID;
            }
            reply.lEquipHeroS = changed.ToArray();
            Send(c, reply);
        }

        [Handles(ProtocolID.C2M_HeroSwitchEquip)]
        void HeroSwitchEquip(Connection c, ProtocolBase request)
        {
            DB_HERO_DATA hero = FindHero(c.Player, ((C2M_HeroSwitchEquip)request).HeroID);
            if (hero == null)
                return;
            // The two worn pieces change places.
            long first = hero.lEquipUIDs[0];
            hero.lEquipUIDs[0] = hero.lEquipUIDs[1];
            hero.lEquipUIDs[1] = first;
            M2C_HeroSwitchEquip reply = new M2C_HeroSwitchEquip();
            reply.UpdateHero = hero;
            Send(c, reply);
        }
    }
}
