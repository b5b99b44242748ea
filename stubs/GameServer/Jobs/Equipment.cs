// Stand-in for the game's server: the equipment jobs (lock, merge, element, rank up, exceed, sell, disintegration).
using System;
using System.Collections.Generic;
using System.Linq;
using TELRELIN.GameData;
using TELRELIN.Network;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.GameClient.GameServer;

namespace GameServer
{
    /// <summary>
    /// Each answer works on the player's own equipment and items with the rules the client's windows
    /// show (the _GAMEVAL_ rows ALL_DEFINE names, the equip exp curves, DB_EQUIP_DATA's limits).
    /// A request the rules refuse changes nothing and gets an M2C_Note of the client's own message.
    /// </summary>
    public partial class GameServerStandIn
    {
        /// <summary>The top bit of DB_EQUIP_DATA.flag: locked.</summary>
        const uint EquipLockFlag = 0x80000000u;
        // The client's messages for too little money and for missing materials.
        const uint EquipNoMoneyNote = 451;
        const uint EquipNoMaterialNote = 2854;

        static readonly Random s_EquipRandom = new Random();

        [Handles(ProtocolID.C2M_EquipLock)]
        void EquipLock(Connection c, ProtocolBase request)
        {
            DB_EQUIP_DATA equip = c.Player.Equips.FirstOrDefault(e => e.lUniqueID == ((C2M_EquipLock)request).lEquip);
            if (equip == null)
                return;
            equip.flag ^= EquipLockFlag;
            M2C_EquipLock reply = new M2C_EquipLock();
            reply.dbEquip = equip;
            Send(c, reply);
        }

        /// <summary>
        /// Fodder equipment gives the rank's EQUIP_ADDEXP value (twice for the same equipment, 1.5 times
        /// for the same growth formula) and costs the rank's EQUIP_NEEDCOST; an item gives param1 exp and
        /// costs param2 money a piece. Exp stops at the max level's; locked or worn fodder is not fed.
        /// </summary>
        [Handles(ProtocolID.C2M_EquipMerge)]
        void EquipMerge(Connection c, ProtocolBase request)
        {
            C2M_EquipMerge req = (C2M_EquipMerge)request;
            Player player = c.Player;
            DB_EQUIP_DATA eater = player.Equips.FirstOrDefault(e => e.lUniqueID == req.Eater);
            _GAMEVAL_ addExp = _GAMEDATA_<uint, _GAMEVAL_>.GetData(ALL_DEFINE.EQUIP_ADDEXP);
            _GAMEVAL_ needCost = _GAMEDATA_<uint, _GAMEVAL_>.GetData(ALL_DEFINE.EQUIP_NEEDCOST);
            if (eater == null || eater.EquipData == null || addExp == null || needCost == null)
                return;

            long exp = 0;
            long cost = 0;
            List<DB_EQUIP_DATA> foods = new List<DB_EQUIP_DATA>();
            Dictionary<DB_ITEM_DATA, int> items = new Dictionary<DB_ITEM_DATA, int>();
            for (int i = 0; i < req.Foods.Length; i++)
            {
                if (req.MergeType == (byte)C2M_EquipMerge.Type.Equip)
                {
                    DB_EQUIP_DATA food = player.Equips.FirstOrDefault(e => e.lUniqueID == req.Foods[i]);
                    if (food == null || food == eater || foods.Contains(food) || (food.flag & EquipLockFlag) != 0 || EquipHolder(player, food) != null)
                        continue;
                    int add = EquipRankValue(addExp, food.cRank);
                    if (food.uEquipID == eater.uEquipID)
                        add *= 2;
                    else if (food.EquipData != null && food.EquipData.cGrowUpFormula == eater.EquipData.cGrowUpFormula)
                        add = (int)(add * 1.50f);
                    exp += add;
                    cost += EquipRankValue(needCost, food.cRank);
                    foods.Add(food);
                }
                else
                {
                    DB_ITEM_DATA item = player.Items.FirstOrDefault(x => x.lUniqueID == req.Foods[i]);
                    int num = i < req.FoodNums.Length ? req.FoodNums[i] : 0;
                    if (item == null || item.ItemData == null || item.ItemData.cType != (byte)_ITEMDATA_.ITEMTYPE.EQUIP_LEVEL_UP || num <= 0 || item.Num < num || items.ContainsKey(item))
                        continue;
                    exp += item.ItemData.uParam1.FirstOrDefault() * (long)num;
                    cost += item.ItemData.uParam2.FirstOrDefault() * (long)num;
                    items[item] = num;
                }
            }
            if (foods.Count == 0 && items.Count == 0)
                return;
            if (player.Resources.money < cost)
            {
                EquipNote(c, EquipNoMoneyNote);
                return;
            }

            M2C_EquipMerge reply = new M2C_EquipMerge();
            reply.MergeType = req.MergeType;
            reply.pResultMessage = string.Empty;
            reply.lEaterOldExp = eater.lExp;
            _EXPDATA_ curve = EquipExpCurve(eater);
            eater.lExp = Math.Min(eater.lExp + exp, curve.GetExp(eater.GetMaxEquipLevel()));
            eater.cLevel = Math.Min(curve.FindLevel(eater.lExp), eater.GetMaxEquipLevel());
            foreach (DB_EQUIP_DATA food in foods)
                player.Equips.Remove(food);
            foreach (KeyValuePair<DB_ITEM_DATA, int> item in items)
                item.Key.Num -= item.Value;
            player.Resources.money -= cost;
            reply.Money = player.Resources.money;
            reply.Eater = eater;
            reply.Foods = foods.Select(f => f.lUniqueID).ToArray();
            Log("C2M_EquipMerge: " + eater.uEquipID + " +" + exp + " exp -> level " + eater.cLevel + ", " + cost + " money");
            EquipSendItems(c, items.Keys);
            Send(c, player.Resources);
            Send(c, reply);
        }

        /// <summary>
        /// Element nType (1..5) takes the items of row ADD_ELEMENT_ITEM_NULL + nType, as many as row
        /// EQUIP_ADD_ELEMENT_1 + rank - 1 says; only equipment without an element.
        /// </summary>
        [Handles(ProtocolID.C2M_EquipUpdateElement)]
        void EquipUpdateElement(Connection c, ProtocolBase request)
        {
            C2M_EquipUpdateElement req = (C2M_EquipUpdateElement)request;
            DB_EQUIP_DATA equip = c.Player.Equips.FirstOrDefault(e => e.lUniqueID == req.lEquipID);
            if (equip == null || equip.cElement != (byte)DB_EQUIP_DATA.ELEMENT_TYPE.NONE
                || req.nType <= (int)DB_EQUIP_DATA.ELEMENT_TYPE.NONE || req.nType > (int)DB_EQUIP_DATA.ELEMENT_TYPE.DARK)
                return;
            _GAMEVAL_ itemIds = _GAMEDATA_<uint, _GAMEVAL_>.GetData((uint)(ALL_DEFINE.ADD_ELEMENT_ITEM_NULL + req.nType));
            _GAMEVAL_ amounts = _GAMEDATA_<uint, _GAMEVAL_>.GetData((uint)(ALL_DEFINE.EQUIP_ADD_ELEMENT_1 + (equip.cRank - 1)));
            if (itemIds == null || amounts == null)
                return;
            Dictionary<uint, int> need = new Dictionary<uint, int>();
            for (int i = 0; i < 5; i++)
                if (itemIds.nValues[i] > 0 && amounts.nValues[i] > 0)
                    need[(uint)itemIds.nValues[i]] = amounts.nValues[i];
            if (!EquipTakeItems(c, need))
                return;

            M2C_EquipUpdateElement reply = new M2C_EquipUpdateElement();
            reply.oldElementAtk = equip.nElementAtk;
            equip.cElement = (byte)req.nType;
            reply.equipData = equip;
            Send(c, reply);
        }

        /// <summary>
        /// Rank r needs level GetLevelLimit(), the items of row EQUIP_RANKUP_NEED + r - 1 (106, 107, 108
        /// and three id/count pairs; EQUIP_SP_RANKUP_NEED and the hero's fragment for exclusive equipment)
        /// and money Val r of EQUIP_RANK_UP_COST; up to rank 5 and the equipment's max rank.
        /// </summary>
        [Handles(ProtocolID.C2M_RankUpEquip)]
        void RankUpEquip(Connection c, ProtocolBase request)
        {
            Player player = c.Player;
            DB_EQUIP_DATA equip = player.Equips.FirstOrDefault(e => e.lUniqueID == ((C2M_RankUpEquip)request).lEquipUID);
            if (equip == null || equip.EquipData == null || equip.cRank >= ALL_DEFINE.MAX_EQUIP_RANK || equip.cRank >= equip.EquipData.cMaxRank
                || equip.cLevel < equip.GetLevelLimit())
                return;
            bool exclusive = equip.EquipData.uExclusiveHero != 0;
            _GAMEVAL_ row = _GAMEDATA_<uint, _GAMEVAL_>.GetData((uint)((exclusive ? ALL_DEFINE.EQUIP_SP_RANKUP_NEED : ALL_DEFINE.EQUIP_RANKUP_NEED) + (equip.cRank - 1)));
            _GAMEVAL_ costRow = _GAMEDATA_<uint, _GAMEVAL_>.GetData(ALL_DEFINE.EQUIP_RANK_UP_COST);
            if (row == null)
                return;
            uint first = ALL_DEFINE.EQUIP_RANKUP_NEED_VAL1_ITEMID;
            if (exclusive)
            {
                _ITEMDATA_ fragment = _GAMEDATA_<uint, _ITEMDATA_>.GetDataList().FirstOrDefault(x => x.cType == (byte)_ITEMDATA_.ITEMTYPE.HERO_FRAGMENT && x.uParam3.FirstOrDefault() == equip.EquipData.uExclusiveHero);
                first = fragment == null ? 0 : fragment.id;
            }
            Dictionary<uint, int> need = new Dictionary<uint, int>();
            EquipNeed(need, first, row.Val1);
            EquipNeed(need, ALL_DEFINE.EQUIP_RANKUP_NEED_VAL2_ITEMID, row.Val2);
            EquipNeed(need, ALL_DEFINE.EQUIP_RANKUP_NEED_VAL3_ITEMID, row.Val3);
            EquipNeed(need, (uint)row.Val4, row.Val5);
            EquipNeed(need, (uint)row.Val6, row.Val7);
            EquipNeed(need, (uint)row.Val8, row.Val9);
            long cost = costRow == null || equip.cRank > 5 ? 0 : costRow.nValues[equip.cRank - 1];
            if (player.Resources.money < cost)
            {
                EquipNote(c, EquipNoMoneyNote);
                return;
            }
            if (!EquipTakeItems(c, need))
                return;

            equip.cRank++;
            player.Resources.money -= cost;
            Log("C2M_RankUpEquip: " + equip.uEquipID + " -> rank " + equip.cRank + ", " + cost + " money");
            Send(c, player.Resources);
            M2C_RankUpEquip reply = new M2C_RankUpEquip();
            reply.Equip = equip;
            reply.pResultMessage = string.Empty;
            Send(c, reply);
        }

        /// <summary>
        /// Row 10506 gives the number of materials (copies of the same equipment and rank, no exp, not
        /// exceeded, not locked, not worn) and row 10758 the money, each at index rank - 1. The
        /// equipment gets its table's exceed attack, defense and ability once.
        /// </summary>
        [Handles(ProtocolID.C2M_EquipExceed)]
        void EquipExceed(Connection c, ProtocolBase request)
        {
            C2M_EquipExceed req = (C2M_EquipExceed)request;
            Player player = c.Player;
            DB_EQUIP_DATA equip = player.Equips.FirstOrDefault(e => e.lUniqueID == req.lEquipID);
            _GAMEVAL_ numbers = _GAMEDATA_<uint, _GAMEVAL_>.GetData(ALL_DEFINE.EQUIP_EXCEED_NUMBER);
            if (equip == null || equip.EquipData == null || !equip.EquipData.cCanSeal || equip.bExceedFlag || numbers == null)
                return;
            int count = numbers.nValues.ElementAtOrDefault(equip.cRank - 1);
            List<DB_EQUIP_DATA> materials = req.materials.Distinct()
                .Select(uid => player.Equips.FirstOrDefault(e => e.lUniqueID == uid))
                .Where(m => m != null && m != equip && m.uEquipID == equip.uEquipID && m.cRank == equip.cRank && m.lExp == 0
                    && !m.bExceedFlag && (m.flag & EquipLockFlag) == 0 && EquipHolder(player, m) == null)
                .ToList();
            if (count == 0 || materials.Count < count)
            {
                EquipNote(c, EquipNoMaterialNote);
                return;
            }
            _GAMEVAL_ costRow = _GAMEDATA_<uint, _GAMEVAL_>.GetData(10758);
            long cost = costRow == null ? 0 : costRow.nValues.ElementAtOrDefault(equip.cRank - 1);
            if (player.Resources.money < cost)
            {
                EquipNote(c, EquipNoMoneyNote);
                return;
            }

            materials = materials.Take(count).ToList();
            foreach (DB_EQUIP_DATA m in materials)
                player.Equips.Remove(m);
            equip.bExceedFlag = true;
            equip.nExceedATK += equip.EquipData.nExceedATK;
            equip.nExceedDEF += equip.EquipData.nExceedDef;
            equip.fExceedAbility += equip.EquipData.fExceedAdd;
            player.Resources.money -= cost;
            Log("C2M_EquipExceed: " + equip.uEquipID + " exceeded with " + materials.Count + " materials, " + cost + " money");
            Send(c, player.Resources);
            M2C_EquipExceed reply = new M2C_EquipExceed();
            reply.pResultMessage = string.Empty;
            reply.equipData = equip;
            reply.materials = materials.Select(m => m.lUniqueID).ToArray();
            reply.nLuckAbility = new int[3];
            Send(c, reply);
        }

        /// <summary>Each unlocked equipment nobody wears sells for Val rank of row 10505.</summary>
        [Handles(ProtocolID.C2M_SellEquipS)]
        void SellEquipS(Connection c, ProtocolBase request)
        {
            Player player = c.Player;
            _GAMEVAL_ prices = _GAMEDATA_<uint, _GAMEVAL_>.GetData(10505);
            if (prices == null)
                return;
            List<DB_EQUIP_DATA> sold = ((C2M_SellEquipS)request).equips.Distinct()
                .Select(uid => player.Equips.FirstOrDefault(e => e.lUniqueID == uid))
                .Where(e => e != null && (e.flag & EquipLockFlag) == 0 && EquipHolder(player, e) == null)
                .ToList();
            long money = sold.Sum(e => (long)EquipRankValue(prices, e.cRank));
            foreach (DB_EQUIP_DATA e in sold)
                player.Equips.Remove(e);
            player.Resources.money += money;
            Log("C2M_SellEquipS: " + sold.Count + " sold for " + money);
            Send(c, player.Resources);
            M2C_SellEquipS reply = new M2C_SellEquipS();
            reply.pResultMessage = string.Empty;
            reply.equips = sold.Select(e => e.lUniqueID).ToArray();
            reply.Money = money;
            Send(c, reply);
        }

        /// <summary>
        /// Row EQUIP_DISINTEGRATION + rank - 1: up to three items (Val1, Val4, Val7), each between its
        /// two following values, for Val10 money; only unlocked equipment nobody wears.
        /// </summary>
        [Handles(ProtocolID.C2M_EquipDisintegration)]
        void EquipDisintegration(Connection c, ProtocolBase request)
        {
            Player player = c.Player;
            DB_EQUIP_DATA equip = player.Equips.FirstOrDefault(e => e.lUniqueID == ((C2M_EquipDisintegration)request).lEquipID);
            if (equip == null || (equip.flag & EquipLockFlag) != 0 || EquipHolder(player, equip) != null)
                return;
            _GAMEVAL_ row = _GAMEDATA_<uint, _GAMEVAL_>.GetData((uint)(ALL_DEFINE.EQUIP_DISINTEGRATION + equip.cRank - 1));
            if (row == null)
                return;
            if (player.Resources.money < row.Val10)
            {
                EquipNote(c, EquipNoMoneyNote);
                return;
            }

            player.Equips.Remove(equip);
            player.Resources.money -= row.Val10;
            int[] got = new int[3];
            List<DB_ITEM_DATA> changed = new List<DB_ITEM_DATA>();
            for (int i = 0; i < got.Length; i++)
            {
                uint itemId = (uint)row.nValues[i * 3];
                if (_GAMEDATA_<uint, _ITEMDATA_>.GetData(itemId) == null)
                    continue;
                got[i] = s_EquipRandom.Next(row.nValues[i * 3 + 1], Math.Max(row.nValues[i * 3 + 1], row.nValues[i * 3 + 2]) + 1);
                changed.Add(ShopGoods.AddItem(player, itemId, got[i]));
            }
            Log("C2M_EquipDisintegration: " + equip.uEquipID + " -> " + string.Join(",", got));
            EquipSendItems(c, changed);
            Send(c, player.Resources);
            M2C_EquipDisintegration reply = new M2C_EquipDisintegration();
            reply.lEquipID = equip.lUniqueID;
            reply.getItemNum = got;
            Send(c, reply);
        }

        static int EquipRankValue(_GAMEVAL_ row, byte rank)
        {
            return rank >= 1 && rank <= 6 ? row.nValues[rank - 1] : 0;
        }

        static _EXPDATA_ EquipExpCurve(DB_EQUIP_DATA equip)
        {
            return equip.EquipData.uExclusiveHero != 0 ? _EXPDATA_.g_ExclusiveEquipExp : _EXPDATA_.g_GeneralEquipExp;
        }

        static DB_HERO_DATA EquipHolder(Player player, DB_EQUIP_DATA equip)
        {
            return player.Heroes.FirstOrDefault(h => h.lEquipUIDs.Contains(equip.lUniqueID));
        }

        static void EquipNeed(Dictionary<uint, int> need, uint itemId, int num)
        {
            if (itemId != 0 && num > 0)
                need[itemId] = (need.ContainsKey(itemId) ? need[itemId] : 0) + num;
        }

        /// <summary>Takes the items if one stack of each holds enough (as the client checks), else sends the client's note.</summary>
        bool EquipTakeItems(Connection c, Dictionary<uint, int> need)
        {
            List<DB_ITEM_DATA> stacks = new List<DB_ITEM_DATA>();
            foreach (KeyValuePair<uint, int> n in need)
            {
                DB_ITEM_DATA stack = c.Player.Items.FirstOrDefault(x => x.ItemID == n.Key && x.Num >= n.Value);
                if (stack == null)
                {
                    EquipNote(c, EquipNoMaterialNote);
                    return false;
                }
                stacks.Add(stack);
            }
            for (int i = 0; i < stacks.Count; i++)
                stacks[i].Num -= need[stacks[i].ItemID];
            EquipSendItems(c, stacks);
            return true;
        }

        void EquipSendItems(Connection c, IEnumerable<DB_ITEM_DATA> items)
        {
            M2C_Items reply = new M2C_Items();
            reply.items = items.ToArray();
            if (reply.items.Length > 0)
                Send(c, reply);
        }

        void EquipNote(Connection c, uint stringId)
        {
            Log("equipment: refused, note " + stringId);
            M2C_Note note = new M2C_Note();
            note.stringXID = stringId;
            Send(c, note);
        }
    }
}
