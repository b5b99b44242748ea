// Stand-in for the game's server: the item bag, the gacha, shops and purchases.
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

        /// <summary>
        /// A stamina item gives uParam1[0] AP each: up to the level's cap into the stamina, the rest
        /// into the bonus stamina (PlayerParams.AddAP), which the library's rule tops the stamina up from.
        /// </summary>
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
            int limit = ApSettle(p);
            int toCap = Math.Max(0, Math.Min(ap, limit - p.Resources.ap));
            p.Resources.ap += toCap;
            p.Resources.nBonusap += ap - toCap;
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

        #region gacha

        /// <summary>First id of the activities the shop jobs run.</summary>
        const uint ShopActivityFirstId = 1301;

        /// <summary>
        /// The activities that the shop jobs run, open from yesterday for a month at every hour: one
        /// draw activity per _DRAWACTIVITY_ row, its hero/equipment/item weights by the page's show
        /// type (Show1 heroes, Show2 equipment and items).
        /// </summary>
        static DB_ACTIVITY_DATA[] ShopActivities()
        {
            List<DB_ACTIVITY_DATA> list = new List<DB_ACTIVITY_DATA>();
            foreach (_DRAWACTIVITY_ draw in _GAMEDATA_<uint, _DRAWACTIVITY_>.GetDataList())
            {
                DB_ACTIVITY_DATA a = ShopActivity((uint)list.Count, DB_ACTIVITY_DATA.DRAW, draw.id);
                bool heroes = draw.eShowType == _DRAWACTIVITY_.ShowType.Show1;
                a.param0 = heroes ? 100 : 0;
                a.param1 = heroes ? 0 : 50;
                a.param2 = heroes ? 0 : 50;
                list.Add(a);
            }
            list.Add(ShopActivity((uint)list.Count, DB_ACTIVITY_DATA.RELEASE_CHAPTER, ReleaseChapterAwardId));
            list.Add(PurchaseActivity(ShopActivity((uint)list.Count, DB_ACTIVITY_DATA.ACTIVITY_PURCHASE, 0)));
            return list.ToArray();
        }

        static DB_ACTIVITY_DATA ShopActivity(uint index, int type, uint target)
        {
            DB_ACTIVITY_DATA a = new DB_ACTIVITY_DATA();
            a.id = ShopActivityFirstId + index;
            a.date_start = DateTime.Today.AddDays(-1);
            a.date_end = DateTime.Today.AddDays(30);
            a.time_start = 0;
            a.time_end = 700;
            a.type = (byte)type;
            a.target = target;
            return a;
        }

        /// <summary>The _PRICEDATA_ row of a draw type, as ShopWnd.SetPriceText reads it.</summary>
        static readonly uint[] DrawPriceIds = { 1, 2, 3, 4, 11, 12 };

        /// <summary>
        /// C2M_DrawCard: DrawType is the draw table's column (C2M_DrawCard.Colume); a ten draw is ten
        /// from its column and one from the next (TEN_ADD); an activity's first draw, when a single one, is
        /// from the first-draw column (FIRSTDRAW). Each pick chooses heroes, equipment or
        /// items by the activity's weights, then one row of that table by the column's weights.
        /// Paid by the activity's coin, at its price or the _PRICEDATA_ row's.
        /// </summary>
        [Handles(ProtocolID.C2M_DrawCard)]
        void DrawCard(Connection c, ProtocolBase request)
        {
            C2M_DrawCard req = (C2M_DrawCard)request;
            if (TutorDraw(c, req))
                return;
            Player p = c.Player;
            DB_ACTIVITY_DATA activity = ShopActivities().FirstOrDefault(a => a.type == DB_ACTIVITY_DATA.DRAW && a.target == req.uTarget);
            _DRAWACTIVITY_ xml = _GAMEDATA_<uint, _DRAWACTIVITY_>.GetData(req.uTarget);
            int column = req.DrawType;
            int drawTypeIndex = (column - (int)C2M_DrawCard.Colume.ONE_DRAW_1) / 3;
            bool ten = (column - (int)C2M_DrawCard.Colume.ONE_DRAW_1) % 3 == 1;
            if (activity == null || xml == null || drawTypeIndex < 0 || drawTypeIndex >= DrawPriceIds.Length)
            {
                Log("C2M_DrawCard: no draw " + req.uTarget + "/" + column);
                return;
            }
            _PRICEDATA_ price = _GAMEDATA_<uint, _PRICEDATA_>.GetData(DrawPriceIds[drawTypeIndex]);
            int one = price == null ? 0 : xml.eCoinType == _DRAWACTIVITY_.CoinType.Money ? price.Money
                : xml.eCoinType == _DRAWACTIVITY_.CoinType.Reputation ? price.Reputation : price.Point;
            int cost = ten ? (activity.DrawTenPrice != 0 ? activity.DrawTenPrice : one * 10) : (activity.DrawOnePrice != 0 ? activity.DrawOnePrice : one);
            if (!ShopPay(p, xml.eCoinType, cost))
            {
                Log("C2M_DrawCard: " + cost + " " + xml.eCoinType + " not there");
                Send(c, new M2C_DrawCard());
                return;
            }

            M2C_DrawCard reply = new M2C_DrawCard();
            reply.DrawType = req.DrawType;
            reply.uTarget = req.uTarget;
            List<DB_HERO_DATA> heroes = new List<DB_HERO_DATA>();
            List<DB_EQUIP_DATA> equips = new List<DB_EQUIP_DATA>();
            List<DB_ITEM_DATA> items = new List<DB_ITEM_DATA>();
            List<DB_ITEM_DATA> drawnItems = new List<DB_ITEM_DATA>();
            List<DB_DRAW_ACTIVITY_DATA> usage = p.Rows<DB_DRAW_ACTIVITY_DATA>("drawActivity");
            DB_DRAW_ACTIVITY_DATA used = usage.FirstOrDefault(u => u.unActivityID == activity.id);
            int[] kinds = { activity.DrawHeroProb, activity.DrawEquipProb, activity.DrawItemProb };
            for (int n = 0; n < (ten ? 11 : 1); n++)
            {
                int col = !ten && used == null ? (int)C2M_DrawCard.Colume.FIRSTDRAW : n < 10 ? column : column + 1;
                switch (ShopGoods.Pick(kinds))
                {
                    case 0:
                        int h = ShopGoods.Pick(_GAMEDATA_<uint, _DRAWCARDDATA_>.GetData((uint)col).nProbs);
                        DB_HERO_DATA hero = h < 0 ? null : ShopGoods.AddHero(p, (uint)_DRAWCARDDATA_.g_Hero.nProbs[h], (byte)_DRAWCARDDATA_.g_Rank.nProbs[h]);
                        if (hero != null) heroes.Add(hero);
                        break;
                    case 1:
                        int e = ShopGoods.Pick(_GAMEDATA_<uint, _DRAWEQUIPDATA_>.GetData((uint)col).nProbs);
                        DB_EQUIP_DATA equip = e < 0 ? null : ShopGoods.AddEquip(p, (uint)_DRAWEQUIPDATA_.g_Equip.nProbs[e], (byte)_DRAWEQUIPDATA_.g_Rank.nProbs[e]);
                        if (equip != null) equips.Add(equip);
                        break;
                    case 2:
                        int i = ShopGoods.Pick(_GAMEDATA_<uint, _DRAWITEMDATA_>.GetData((uint)col).nProbs);
                        DB_ITEM_DATA item = i < 0 ? null : ShopGoods.AddItem(p, (uint)_DRAWITEMDATA_.g_Item.nProbs[i], _DRAWITEMDATA_.g_Number.nProbs[i]);
                        if (item == null) break;
                        if (!items.Contains(item)) items.Add(item);
                        drawnItems.Add(new DB_ITEM_DATA { lUniqueID = item.lUniqueID, ItemID = item.ItemID, PlayerID = p.LoginId, Num = _DRAWITEMDATA_.g_Number.nProbs[i] });
                        break;
                }
            }
            reply.heros = heroes.ToArray();
            reply.DBEquips = equips.ToArray();
            reply.DrawEquips = equips.ToArray();
            reply.Items = items.ToArray();
            reply.DrawItems = drawnItems.ToArray();

            if (used == null)
                usage.Add(used = new DB_DRAW_ACTIVITY_DATA { lAccountID = p.LoginId, unActivityID = activity.id });
            used.nUsageCount++;
            Log("C2M_DrawCard: " + (ten ? 11 : 1) + " from " + xml.id + " for " + cost + " " + xml.eCoinType);
            SendShopPurse(c, p);
            Send(c, new M2C_UpdateDrawActivityDatas { dbDrawActivityDatas = usage.ToArray() });
            Send(c, reply);
        }

        /// <summary>Takes cost of the coin; false (and nothing taken) when the player has less.</summary>
        static bool ShopPay(Player p, _DRAWACTIVITY_.CoinType coin, long cost)
        {
            switch (coin)
            {
                case _DRAWACTIVITY_.CoinType.PayPoint:
                    if (p.Points < cost) return false;
                    p.Points -= cost;
                    return true;
                case _DRAWACTIVITY_.CoinType.FreePoint:
                    return p.SpendPoints(cost);
                case _DRAWACTIVITY_.CoinType.Money:
                    if (p.Resources.money < cost) return false;
                    p.Resources.money -= cost;
                    return true;
                case _DRAWACTIVITY_.CoinType.Reputation:
                    if (p.Resources.reputation < cost) return false;
                    p.Resources.reputation -= cost;
                    return true;
            }
            return false;
        }

        /// <summary>The player's points and resources as they now stand.</summary>
        void SendShopPurse(Connection c, Player p)
        {
            Send(c, MakePoints(p));
            Send(c, p.Resources);
        }

        #endregion

        #region draw odds

        /// <summary>
        /// The one-draw column of the activity's draw type, each entry's chance in hundredths of a
        /// percent (its weight's share of the column, times the share of its kind in the activity),
        /// and the sum per rank (index rank - 1).
        /// </summary>
        static bool ShopDrawOdds(uint target, int kind, int[] weights, int[] ranks, out float[] odds, out int[] rankOdds)
        {
            odds = new float[weights.Length];
            rankOdds = new int[0];
            DB_ACTIVITY_DATA activity = ShopActivities().FirstOrDefault(a => a.type == DB_ACTIVITY_DATA.DRAW && a.target == target);
            if (activity == null)
                return false;
            int[] kinds = { activity.DrawHeroProb, activity.DrawEquipProb, activity.DrawItemProb };
            int total = weights.Where(w => w > 0).Sum();
            if (total <= 0)
                return true;
            double share = (double)kinds[kind] / kinds.Where(k => k > 0).Sum();
            rankOdds = new int[ranks.Length == 0 ? 0 : ranks.Max()];
            for (int i = 0; i < weights.Length; i++)
            {
                odds[i] = (float)Math.Round(Math.Max(weights[i], 0) * share * 10000 / total);
                if (ranks[i] > 0)
                    rankOdds[ranks[i] - 1] += (int)odds[i];
            }
            return true;
        }

        static int ShopOddsColumn(uint target)
        {
            _DRAWACTIVITY_ xml = _GAMEDATA_<uint, _DRAWACTIVITY_>.GetData(target);
            return (int)C2M_DrawCard.Colume.ONE_DRAW_1 + 3 * (xml == null ? 0 : (int)xml.eDrawType);
        }

        [Handles(ProtocolID.C2M_GetDrawInfo)]
        void GetDrawInfo(Connection c, ProtocolBase request)
        {
            uint target = ((C2M_GetDrawInfo)request).DrawActivityID;
            M2C_GetDrawInfo reply = new M2C_GetDrawInfo();
            reply.DrawHeroId = _DRAWCARDDATA_.g_Hero.nProbs;
            reply.DrawHeroRank = _DRAWCARDDATA_.g_Rank.nProbs;
            float[] odds;
            int[] rankOdds;
            if (!ShopDrawOdds(target, 0, _GAMEDATA_<uint, _DRAWCARDDATA_>.GetData((uint)ShopOddsColumn(target)).nProbs, reply.DrawHeroRank, out odds, out rankOdds))
                return;
            reply.DrawRankProb = rankOdds;
            reply.DrawHeroProbInfo = odds.Select((o, i) => new HeroProbInfo { uHeroID = (uint)reply.DrawHeroId[i], fProbability = o }).ToArray();
            Send(c, reply);
        }

        [Handles(ProtocolID.C2M_GetDrawEquipInfo)]
        void GetDrawEquipInfo(Connection c, ProtocolBase request)
        {
            uint target = ((C2M_GetDrawEquipInfo)request).DrawActivityID;
            M2C_GetDrawEquipInfo reply = new M2C_GetDrawEquipInfo();
            reply.DrawEquipId = _DRAWEQUIPDATA_.g_Equip.nProbs;
            reply.DrawEquipRank = _DRAWEQUIPDATA_.g_Rank.nProbs;
            float[] odds;
            int[] rankOdds;
            if (!ShopDrawOdds(target, 1, _GAMEDATA_<uint, _DRAWEQUIPDATA_>.GetData((uint)ShopOddsColumn(target)).nProbs, reply.DrawEquipRank, out odds, out rankOdds))
                return;
            reply.DrawRankProb = rankOdds;
            reply.DrawEquipProbInfo = odds.Select((o, i) => new EquipProbInfo { uEquipID = (uint)reply.DrawEquipId[i], fProbability = o }).ToArray();
            Send(c, reply);
        }

        /// <summary>Items have no rank column: each entry's rank is its item's own.</summary>
        [Handles(ProtocolID.C2M_GetDrawItemInfo)]
        void GetDrawItemInfo(Connection c, ProtocolBase request)
        {
            uint target = ((C2M_GetDrawItemInfo)request).DrawActivityID;
            int[] ids = _DRAWITEMDATA_.g_Item.nProbs;
            int[] ranks = ids.Select(id => (int)(_GAMEDATA_<uint, _ITEMDATA_>.GetData((uint)id) == null ? 0 : _GAMEDATA_<uint, _ITEMDATA_>.GetData((uint)id).cRank)).ToArray();
            float[] odds;
            int[] rankOdds;
            if (!ShopDrawOdds(target, 2, _GAMEDATA_<uint, _DRAWITEMDATA_>.GetData((uint)ShopOddsColumn(target)).nProbs, ranks, out odds, out rankOdds))
                return;
            M2C_GetDrawItemInfo reply = new M2C_GetDrawItemInfo();
            reply.DrawItemProbInfo = odds.Select((o, i) => new ItemProbInfo { uItemID = (uint)ids[i], cRank = (byte)ranks[i], nNum = _DRAWITEMDATA_.g_Number.nProbs[i], fProbability = o }).ToArray();
            Send(c, reply);
        }

        #endregion

        #region top-up

        /// <summary>
        /// The monthly spending cap: a new one may be chosen once the last is 30 days old (the
        /// window ChargeWnd checks); cType 0 and 1 are the caps it knows.
        /// </summary>
        [Handles(ProtocolID.C2M_SetIabLimit)]
        void SetIabLimit(Connection c, ProtocolBase request)
        {
            C2M_SetIabLimit req = (C2M_SetIabLimit)request;
            List<DB_IABLIMIT_DATA> limits = c.Player.Rows<DB_IABLIMIT_DATA>("iabLimit");
            M2C_SetIabLimit reply = new M2C_SetIabLimit();
            if (limits.Count > 0 && limits[0].lCreateTime.AddDays(30) > DateTime.Now)
                reply.cResult = (byte)C2M_SetIabLimit.Result.NotEndTime;
            else if (req.cType > 1)
                reply.cResult = (byte)C2M_SetIabLimit.Result.ErrorType;
            else
            {
                limits.Clear();
                limits.Add(new DB_IABLIMIT_DATA { lAID = c.Player.LoginId, cType = req.cType, lCreateTime = DateTime.Now });
                reply.cResult = (byte)C2M_SetIabLimit.Result.Success;
            }
            if (limits.Count > 0)
                reply.cIabLimitData = limits[0];
            Send(c, reply);
        }

        #endregion
    }
}
