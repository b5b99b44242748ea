// Stand-in for the game's server: the shops (town, PVP and guild store) and the exchanges.
using System;
using System.Collections.Generic;
using System.Linq;
using TELRELIN.GameData;
using TELRELIN.Network;
using TELRELIN.Network.Protocols.GameClient.GameServer;

namespace GameServer
{
    public partial class GameServerStandIn
    {
        #region shops

        static readonly _COMMODITY_DATA_.CocType[] CocTypes = { _COMMODITY_DATA_.CocType.Town, _COMMODITY_DATA_.CocType.PVP, _COMMODITY_DATA_.CocType.Guild };

        /// <summary>
        /// The player's shops, one per type: made on first use, restocked when their time has come,
        /// their paid restocks counted again each day.
        /// </summary>
        List<DB_COC_DATA> Cocs(Player p)
        {
            List<DB_COC_DATA> cocs = p.Rows<DB_COC_DATA>("coc");
            foreach (_COMMODITY_DATA_.CocType type in CocTypes)
            {
                DB_COC_DATA coc = cocs.FirstOrDefault(x => x.typeValue == (byte)type);
                if (coc == null)
                {
                    coc = new DB_COC_DATA { uniqueID = p.LoginId * 10 + (long)type, accountID = p.LoginId, typeValue = (byte)type };
                    cocs.Add(coc);
                }
                if (coc.updateRefreshCountTime <= DateTime.Now)
                {
                    coc.refreshCount = 0;
                    coc.updateRefreshCountTime = DateTime.Today.AddDays(1);
                }
                if (coc.autoRefreshTime <= DateTime.Now)
                    Restock(p, coc);
            }
            return cocs;
        }

        /// <summary>
        /// New goods: GetCocCommodityNumber rows of the shop's type (those CheckCocCoin allows),
        /// picked by their rate without repeats; the next restock is at midnight.
        /// </summary>
        static void Restock(Player p, DB_COC_DATA coc)
        {
            List<DB_COMMODITY_DATA> goods = p.Rows<DB_COMMODITY_DATA>("commodities");
            goods.RemoveAll(g => g.cocID == coc.uniqueID);
            List<_COMMODITY_DATA_> pool = _GAMEDATA_<_COMMODITY_DATA_>.GetDataList().Where(d => d.cocTypeValue == coc.typeValue && d.CheckCocCoin()).ToList();
            for (int n = _GAMEVAL_.GetCocCommodityNumber(coc.typeValue); n > 0 && pool.Count > 0; n--)
            {
                int i = ShopGoods.Pick(pool.Select(d => Math.Max(d.rate, 1)).ToList());
                goods.Add(new DB_COMMODITY_DATA { cocID = coc.uniqueID, accountID = p.LoginId, xID = pool[i].id });
                pool.RemoveAt(i);
            }
            coc.autoRefreshTime = DateTime.Today.AddDays(1);
        }

        void SendCocData(Connection c, Player p)
        {
            M2C_SetCocData reply = new M2C_SetCocData();
            reply.dbCocDatas = Cocs(p).ToArray();
            reply.dbCommodityDatas = p.Rows<DB_COMMODITY_DATA>("commodities").ToArray();
            Send(c, reply);
        }

        [Handles(ProtocolID.C2M_GetCocData)]
        void GetCocData(Connection c, ProtocolBase request)
        {
            SendCocData(c, c.Player);
        }

        /// <summary>
        /// A shop whose restock time has come restocks free; otherwise a paid restock, at
        /// GetCocRefreshCost of the restocks used today, up to GetCocRefreshCountLimit a day.
        /// </summary>
        [Handles(ProtocolID.C2M_RefreshCommodities)]
        void RefreshCommodities(Connection c, ProtocolBase request)
        {
            C2M_RefreshCommodities req = (C2M_RefreshCommodities)request;
            Player p = c.Player;
            DB_COC_DATA coc = Cocs(p).FirstOrDefault(x => x.typeValue == req.cocTypeValue);
            if (coc == null)
                return;
            if (coc.autoRefreshTime > DateTime.Now)
            {
                int cost = _GAMEVAL_.GetCocRefreshCost(coc.refreshCount);
                if (coc.refreshCount >= _GAMEVAL_.GetCocRefreshCountLimit(coc.typeValue) || !ShopPay(p, _DRAWACTIVITY_.CoinType.FreePoint, cost))
                {
                    Log("C2M_RefreshCommodities: refused");
                    return;
                }
                coc.refreshCount++;
                SendShopPurse(c, p);
            }
            Restock(p, coc);
            SendCocData(c, p);
        }

        /// <summary>
        /// Buys one unbought good of the player's shops at its price (less the town's shop
        /// discount), paid in its coin; the article lands in the bag and the good is marked bought.
        /// </summary>
        [Handles(ProtocolID.C2M_BuyCommodity)]
        void BuyCommodity(Connection c, ProtocolBase request)
        {
            C2M_BuyCommodity req = (C2M_BuyCommodity)request;
            Player p = c.Player;
            List<DB_COC_DATA> cocs = Cocs(p);
            DB_COMMODITY_DATA good = p.Rows<DB_COMMODITY_DATA>("commodities").FirstOrDefault(g => g.xID == req.xID && !g.purchased && cocs.Any(x => x.uniqueID == g.cocID));
            _COMMODITY_DATA_ data = _GAMEDATA_<_COMMODITY_DATA_>.GetData(req.xID);
            if (good == null || data == null || !data.CheckCocCoin())
            {
                Log("C2M_BuyCommodity: no good " + req.xID);
                return;
            }
            int price = data.price;
            DB_TOWN_DATA town = TownData(p);
            if (town.CheckEventType(_TOWN_EVENT_DATA_.Type.CocDiscount))
                price = (int)Math.Ceiling(price * (1 - (decimal)_GAMEDATA_<_TOWN_EVENT_DATA_>.GetData(town.unEventXID).nValue / 100));
            bool paid = false;
            switch ((_COMMODITY_DATA_.CoinType)data.coinTypeValue)
            {
                case _COMMODITY_DATA_.CoinType.Point:
                    paid = ShopPay(p, _DRAWACTIVITY_.CoinType.FreePoint, price);
                    break;
                case _COMMODITY_DATA_.CoinType.Money:
                    paid = ShopPay(p, _DRAWACTIVITY_.CoinType.Money, price);
                    break;
                case _COMMODITY_DATA_.CoinType.Reputation:
                    paid = p.Resources.iFriendPoint >= price;
                    if (paid) p.Resources.iFriendPoint -= price;
                    break;
                case _COMMODITY_DATA_.CoinType.PVPCurrency:
                    paid = p.Resources.lPVPCoin >= price;
                    if (paid) p.Resources.lPVPCoin -= price;
                    break;
                case _COMMODITY_DATA_.CoinType.GuildCurrency:
                    paid = DeductGuildCurrency(c, p, price);
                    break;
            }
            if (!paid)
            {
                Log("C2M_BuyCommodity: " + price + " not there");
                return;
            }
            if (data.coinTypeValue != (byte)_COMMODITY_DATA_.CoinType.GuildCurrency)
                SendShopPurse(c, p);
            if (data.articleTypeValue == (byte)_COMMODITY_DATA_.ArticleType.Equip)
            {
                DB_EQUIP_DATA equip = ShopGoods.AddEquip(p, data.articleXID, _GAMEDATA_<uint, _EQUIPDATA_>.GetData(data.articleXID).cInitRank);
                Send(c, new M2C_Equips { equips = new[] { equip } });
            }
            else
                Send(c, new M2C_Items { items = new[] { ShopGoods.AddItem(p, data.articleXID, data.number) } });
            good.purchased = true;
            Log("C2M_BuyCommodity: " + data.id + " for " + price);
            SendCocData(c, p);
        }

        #endregion

        #region exchange

        /// <summary>Trades a day per exchange group: game value 30101 (val1).</summary>
        static int SwitchTradesPerDay()
        {
            _GAMEVAL_ val = _GAMEDATA_<_GAMEVAL_>.GetData(30101);
            return val == null ? 0 : val.Val1;
        }

        /// <summary>One record per _SWITCH_COMMODITY_ group with its trades left today, counted anew each day.</summary>
        List<DB_SWITCH_COMMODITY_DATA> SwitchCommodities(Player p)
        {
            List<DB_SWITCH_COMMODITY_DATA> rows = p.Rows<DB_SWITCH_COMMODITY_DATA>("switchCommodity");
            foreach (uint group in _GAMEDATA_<_SWITCH_COMMODITY_>.GetDataList().Select(x => x.uGroup).Distinct())
            {
                DB_SWITCH_COMMODITY_DATA row = rows.FirstOrDefault(r => r.uGroupID == group);
                if (row == null)
                    rows.Add(row = new DB_SWITCH_COMMODITY_DATA { uniqueID = p.LoginId * 1000 + group, uGroupID = group });
                if (row.StartDayTime != DateTime.Today)
                {
                    row.StartDayTime = DateTime.Today;
                    row.nNum = SwitchTradesPerDay();
                }
            }
            return rows;
        }

        [Handles(ProtocolID.C2M_GetSwitchCommodityDatas)]
        void GetSwitchCommodityDatas(Connection c, ProtocolBase request)
        {
            M2C_GetSwitchCommodityDatas reply = new M2C_GetSwitchCommodityDatas();
            reply.SwitchCommoditys = SwitchCommodities(c.Player).ToArray();
            Send(c, reply);
        }

        /// <summary>
        /// One trade by a _SWITCH_COMMODITY_ row: its exchange items are taken, its commodity (an
        /// item, equipment at the row's rank within the equipment's, or a hero) is given, and the
        /// group has one trade less today.
        /// </summary>
        [Handles(ProtocolID.C2M_SwitchCommodity)]
        void SwitchCommodity(Connection c, ProtocolBase request)
        {
            C2M_SwitchCommodity req = (C2M_SwitchCommodity)request;
            Player p = c.Player;
            _SWITCH_COMMODITY_ xml = _GAMEDATA_<uint, _SWITCH_COMMODITY_>.GetData(req.XmlID);
            DB_SWITCH_COMMODITY_DATA group = xml == null ? null : SwitchCommodities(p).FirstOrDefault(r => r.uGroupID == xml.uGroup);
            List<int> feeds = xml == null ? new List<int>() : Enumerable.Range(0, xml.uExchangeIDs.Length).Where(i => _GAMEDATA_<uint, _ITEMDATA_>.GetData(xml.uExchangeIDs[i]) != null).ToList();
            if (group == null || group.nNum <= 0 || feeds.Any(i => p.Items.Where(it => it.ItemID == xml.uExchangeIDs[i]).Sum(it => it.Num) < xml.nExchangeNums[i]))
            {
                Log("C2M_SwitchCommodity: refused " + req.XmlID);
                return;
            }
            M2C_SwitchCommodity reply = new M2C_SwitchCommodity();
            reply.XmlID = xml.id;
            reply.FeedItemData = feeds.Select(i => ShopGoods.AddItem(p, xml.uExchangeIDs[i], -xml.nExchangeNums[i])).ToArray();
            List<DB_ITEM_DATA> items = reply.FeedItemData.ToList();
            switch (xml.eCommodityType)
            {
                case _SWITCH_COMMODITY_.CommodityType.Item:
                    items.Add(ShopGoods.AddItem(p, xml.uCommodityID, xml.nCommodityNum));
                    break;
                case _SWITCH_COMMODITY_.CommodityType.Equip:
                    _EQUIPDATA_ equip = _GAMEDATA_<uint, _EQUIPDATA_>.GetData(xml.uCommodityID);
                    byte rank = Math.Min(Math.Max(xml.cCommodityRank, equip.cInitRank), equip.cMaxRank);
                    reply.EquipData = Enumerable.Range(0, Math.Max(xml.nCommodityNum, 1)).Select(i => ShopGoods.AddEquip(p, xml.uCommodityID, rank)).ToArray();
                    break;
                case _SWITCH_COMMODITY_.CommodityType.Hero:
                    _HERODATA_ hero = _GAMEDATA_<uint, _HERODATA_>.GetData(xml.uCommodityID);
                    reply.HeroData = new[] { ShopGoods.AddHero(p, xml.uCommodityID, Math.Min(Math.Max(xml.cCommodityRank, hero.cInitRank), hero.cMaxRank)) };
                    break;
            }
            reply.ItemData = items.ToArray();
            group.nNum--;
            reply.SwitchCommoditys = SwitchCommodities(p).ToArray();
            Log("C2M_SwitchCommodity: " + xml.id + ", " + group.nNum + " left");
            Send(c, reply);
        }

        #endregion

        #region fragment exchange

        /// <summary>SwitchNum universal hero fragments become as many of the hero fragment XmlID.</summary>
        [Handles(ProtocolID.C2M_SwitchFragment)]
        void SwitchFragment(Connection c, ProtocolBase request)
        {
            C2M_SwitchFragment req = (C2M_SwitchFragment)request;
            Player p = c.Player;
            _ITEMDATA_ target = _GAMEDATA_<uint, _ITEMDATA_>.GetData(req.XmlID);
            _ITEMDATA_ universal = _GAMEDATA_<uint, _ITEMDATA_>.GetDataList().FirstOrDefault(i => i.cType == (byte)_ITEMDATA_.ITEMTYPE.UNIVERSAL_HERO_FRAGMENT);
            if (target == null || target.cType != (byte)_ITEMDATA_.ITEMTYPE.HERO_FRAGMENT || universal == null || req.SwitchNum <= 0
                || p.Items.Where(i => i.ItemID == universal.id).Sum(i => i.Num) < req.SwitchNum)
            {
                Log("C2M_SwitchFragment: refused " + req.XmlID + " x" + req.SwitchNum);
                return;
            }
            M2C_SwitchFragment reply = new M2C_SwitchFragment();
            reply.XmlID = target.id;
            reply.SwitchNum = req.SwitchNum;
            reply.ItemDatas = new[] { ShopGoods.AddItem(p, universal.id, -req.SwitchNum), ShopGoods.AddItem(p, target.id, req.SwitchNum) };
            Send(c, reply);
        }

        #endregion
    }
}
