// Stand-in for the game's server: the item bag, the gacha, shops and purchases (issue 13).
using System;
using System.Collections.Generic;
using System.Linq;
using TELRELIN.CommonFunction;
using TELRELIN.GameData;
using TELRELIN.Network;
using TELRELIN.Network.Protocols.GameClient.GameServer;

namespace GameServer
{
    /// <summary>What the shop jobs give and take: the player's rows made and changed by the library's helpers.</summary>
    public static class ShopGoods
    {
        public static readonly System.Random Dice = new System.Random();

        /// <summary>Adds num of the item to its row (a new row when none); returns the row.</summary>
        public static DB_ITEM_DATA AddItem(Player p, uint itemId, int num)
        {
            DB_ITEM_DATA row = p.Items.FirstOrDefault(i => i.ItemID == itemId);
            if (row == null)
            {
                row = DB_ITEM_DATA.CreateItem(itemId, 0, p.LoginId);
                if (row == null)
                    return null;
                row.lUniqueID = p.NewUid(row.lUniqueID);
                p.Items.Add(row);
            }
            row.Num += num;
            row.UpdataTime = DateTime.Now.Ticks;
            if (row.Num <= 0)
                p.Items.Remove(row);
            return row;
        }

        public static DB_HERO_DATA AddHero(Player p, uint heroId, byte rank)
        {
            DB_HERO_DATA hero = WholeHero.CreateHero(heroId, rank, p.LoginId);
            if (hero == null)
                return null;
            hero.lUniqueID = p.NewUid(hero.lUniqueID);
            p.Heroes.Add(hero);
            return hero;
        }

        public static DB_EQUIP_DATA AddEquip(Player p, uint equipId, byte rank)
        {
            if (_GAMEDATA_<uint, _EQUIPDATA_>.GetData(equipId) == null)
                return null;
            DB_EQUIP_DATA equip = WholeHero.CreateEquip(equipId, rank, p.LoginId);
            equip.lUniqueID = p.NewUid(equip.lUniqueID);
            p.Equips.Add(equip);
            return equip;
        }

        /// <summary>An index picked by the weights; -1 when they add up to nothing.</summary>
        public static int Pick(IList<int> weights)
        {
            int total = weights.Where(w => w > 0).Sum();
            if (total <= 0)
                return -1;
            int roll = Dice.Next(total);
            for (int i = 0; i < weights.Count; i++)
            {
                if (weights[i] <= 0)
                    continue;
                if (roll < weights[i])
                    return i;
                roll -= weights[i];
            }
            return -1;
        }
    }

    public partial class GameServerStandIn
    {
        #region item bag

        /// <summary>Opens Number boxes: ALLGET gives every entry of the _OPENBOX_ row, GET_ONE one entry by prob.</summary>
        [Handles(ProtocolID.C2M_SendOpenBox)]
        void SendOpenBox(Connection c, ProtocolBase request)
        {
            C2M_SendOpenBox req = (C2M_SendOpenBox)request;
            Player p = c.Player;
            DB_ITEM_DATA box = p.Items.FirstOrDefault(i => i.lUniqueID == req.item_uid);
            _OPENBOX_ boxData = box == null ? null : _GAMEDATA_<uint, _OPENBOX_>.GetData(box.ItemData.uParam1.FirstOrDefault());
            int number = box == null ? 0 : Math.Min(Math.Min(req.Number, box.Num), _GAMEVAL_.GetTreasureBoxOpenLimit());
            M2C_SendOpenBox reply = new M2C_SendOpenBox();
            if (boxData == null || number <= 0)
            {
                Log("C2M_SendOpenBox: nothing to open");
                Send(c, reply);
                return;
            }
            List<DB_ITEM_DATA> items = new List<DB_ITEM_DATA>();
            List<DB_ITEM_DATA> gotItems = new List<DB_ITEM_DATA>();
            List<DB_HERO_DATA> heroes = new List<DB_HERO_DATA>();
            List<DB_EQUIP_DATA> equips = new List<DB_EQUIP_DATA>();
            int itemCount = boxData.nItemIds.Length, heroCount = boxData.nHeroIds.Length;
            for (int n = 0; n < number; n++)
            {
                int one = boxData.cType == (byte)_OPENBOX_.BOXTYPE.GET_ONE ? ShopGoods.Pick(boxData.nprobs) : -1;
                for (int i = 0; i < itemCount; i++)
                {
                    if (one >= 0 && one != i) continue;
                    DB_ITEM_DATA row = ShopGoods.AddItem(p, boxData.nItemIds[i], boxData.nItem_nums[i]);
                    if (row == null) continue;
                    if (!items.Contains(row)) items.Add(row);
                    gotItems.Add(new DB_ITEM_DATA { lUniqueID = row.lUniqueID, ItemID = row.ItemID, Num = boxData.nItem_nums[i] });
                }
                for (int i = 0; i < heroCount; i++)
                {
                    if (one >= 0 && one != itemCount + i) continue;
                    DB_HERO_DATA hero = ShopGoods.AddHero(p, boxData.nHeroIds[i], (byte)boxData.nHeroRanks[i]);
                    if (hero != null) heroes.Add(hero);
                }
                for (int i = 0; i < boxData.nEquipIds.Length; i++)
                {
                    if (one >= 0 && one != itemCount + heroCount + i) continue;
                    DB_EQUIP_DATA equip = ShopGoods.AddEquip(p, boxData.nEquipIds[i], (byte)boxData.nEquipRanks[i]);
                    if (equip != null) equips.Add(equip);
                }
            }
            int money = boxData.nMoney * number;
            p.Resources.money += money;
            items.Add(ShopGoods.AddItem(p, box.ItemID, -number));
            reply.items = items.ToArray();
            reply.currentGetItems = gotItems.ToArray();
            reply.heros = heroes.ToArray();
            reply.equips = equips.ToArray();
            reply.currentGetEquips = equips.ToArray();
            reply.money = money;
            Log("C2M_SendOpenBox: " + number + " x box " + boxData.id);
            Send(c, reply);
        }

        /// <summary>A stamina item gives uParam1[0] AP each.</summary>
        [Handles(ProtocolID.C2M_UseAPItem)]
        void UseAPItem(Connection c, ProtocolBase request)
        {
            C2M_UseAPItem req = (C2M_UseAPItem)request;
            Player p = c.Player;
            DB_ITEM_DATA row = p.Items.FirstOrDefault(i => i.lUniqueID == req.item);
            if (row == null || req.nNum <= 0 || req.nNum > row.Num || row.ItemData.cType != (byte)_ITEMDATA_.ITEMTYPE.AP)
            {
                Log("C2M_UseAPItem: refused");
                return;
            }
            int ap = (int)row.ItemData.uParam1.FirstOrDefault() * req.nNum;
            p.Resources.ap += ap;
            M2C_UseAPItem reply = new M2C_UseAPItem();
            reply.item = ShopGoods.AddItem(p, row.ItemID, -req.nNum);
            reply.resources = p.Resources;
            reply.pMessage = "AP +" + ap;
            Send(c, reply);
        }

        /// <summary>uParam4[0] fragments make one of uParam3[0] (an item, an equipment or a hero).</summary>
        [Handles(ProtocolID.C2M_UseFragmentItem)]
        void UseFragmentItem(Connection c, ProtocolBase request)
        {
            C2M_UseFragmentItem req = (C2M_UseFragmentItem)request;
            Player p = c.Player;
            DB_ITEM_DATA row = p.Items.FirstOrDefault(i => i.lUniqueID == req.lItemUID);
            _ITEMDATA_ data = row == null ? null : row.ItemData;
            int need = data == null ? 0 : (int)data.uParam4.FirstOrDefault();
            if (need <= 0 || req.nAmount <= 0 || row.Num < need * req.nAmount)
            {
                Log("C2M_UseFragmentItem: refused");
                return;
            }
            uint target = data.uParam3.FirstOrDefault();
            M2C_UseFragmentItem reply = new M2C_UseFragmentItem();
            reply.unItemXID = data.id;
            reply.nGetAmount = req.nAmount;
            List<DB_ITEM_DATA> items = new List<DB_ITEM_DATA>();
            switch ((_ITEMDATA_.ITEMTYPE)data.cType)
            {
                case _ITEMDATA_.ITEMTYPE.ITEM_FRAGMENT:
                    items.Add(ShopGoods.AddItem(p, target, req.nAmount));
                    break;
                case _ITEMDATA_.ITEMTYPE.EQUIP_FRAGMENT:
                    _EQUIPDATA_ equipData = _GAMEDATA_<uint, _EQUIPDATA_>.GetData(target);
                    reply.dbEquipDatas = Enumerable.Range(0, req.nAmount).Select(i => ShopGoods.AddEquip(p, target, equipData.cInitRank)).ToArray();
                    break;
                case _ITEMDATA_.ITEMTYPE.HERO_FRAGMENT:
                    reply.nGetAmount = 1;
                    reply.dbHeroDatas = new[] { ShopGoods.AddHero(p, target, _GAMEDATA_<uint, _HERODATA_>.GetData(target).cInitRank) };
                    break;
            }
            items.Add(ShopGoods.AddItem(p, row.ItemID, -need * reply.nGetAmount));
            reply.dbItemDatas = items.ToArray();
            Send(c, reply);
        }

        #endregion
    }
}
