// Stand-in for the game's server: release-chapter rewards and limited packs.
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
        /// <summary>The _AWARDDATA_ row that the release-chapter activity (type 39) points at.</summary>
        const uint ReleaseChapterAwardId = 301;

        /// <summary>
        /// The chapter (the award's finval) whose reward waits: the award's stage (finterm) is cleared
        /// while the activity runs and the reward is not yet taken; -1 before the stage is cleared (the main screen's
        /// activity button shows the rewards, as for any chapter but 0); 0 once taken.
        /// </summary>
        static int ReleaseChapter(Player p)
        {
            _AWARDDATA_ award = _GAMEDATA_<uint, _AWARDDATA_>.GetData(ReleaseChapterAwardId);
            if (award == null || p.Value("ReleaseChapterTaken") != 0)
                return 0;
            return p.Rows<DB_MAP_DATA>("maps").Any(m => m.uMapXID == award.Finterm) ? award.Finval : -1;
        }

        /// <summary>C2M_GetReleaseActivityChapterReward: gives the award's items once.</summary>
        [Handles(ProtocolID.C2M_GetReleaseActivityChapterReward)]
        void GetReleaseActivityChapterReward(Connection c, ProtocolBase request)
        {
            Player p = c.Player;
            M2C_GetReleaseActivityChapterReward reply = new M2C_GetReleaseActivityChapterReward();
            if (ReleaseChapter(p) > 0)
            {
                _AWARDDATA_ award = _GAMEDATA_<uint, _AWARDDATA_>.GetData(ReleaseChapterAwardId);
                List<DB_ITEM_DATA> updated = new List<DB_ITEM_DATA>();
                List<DB_ITEM_DATA> got = new List<DB_ITEM_DATA>();
                for (int i = 0; i < award.Item.Length && i < award.ItemNum.Length; i++)
                {
                    updated.Add(ShopGoods.AddItem(p, award.Item[i], (int)award.ItemNum[i]));
                    got.Add(DB_ITEM_DATA.CreateItem(award.Item[i], (int)award.ItemNum[i], p.LoginId));
                }
                p.Values["ReleaseChapterTaken"] = 1;
                reply.UpdateItems = updated.ToArray();
                reply.GetItems = got.ToArray();
            }
            Send(c, reply);
        }

        /// <summary>The limited packs: item, count and price in paid points, two slots (params 0-2, 3-5).</summary>
        static DB_ACTIVITY_DATA PurchaseActivity(DB_ACTIVITY_DATA a)
        {
            a.param0 = 12002; a.param1 = 2; a.param2 = 50;
            a.param3 = 13001; a.param4 = 5; a.param5 = 30;
            return a;
        }

        void SendActivityPurchases(Connection c, Player p)
        {
            M2C_UpdateActivityPurchase update = new M2C_UpdateActivityPurchase();
            update.dbActivityPurchaseDatas = p.Rows<DB_ACTIVITY_PURCHASE_DATA>("activityPurchases").ToArray();
            Send(c, update);
        }

        /// <summary>C2M_PurchaseActivityItems: buys the slot's pack once per activity, paid in points.</summary>
        [Handles(ProtocolID.C2M_PurchaseActivityItems)]
        void PurchaseActivityItems(Connection c, ProtocolBase request)
        {
            C2M_PurchaseActivityItems req = (C2M_PurchaseActivityItems)request;
            Player p = c.Player;
            DB_ACTIVITY_DATA a = ShopActivities().First(x => x.type == DB_ACTIVITY_DATA.ACTIVITY_PURCHASE);
            uint itemId = (uint)(req.ItemIndex == 0 ? a.param0 : a.param3);
            int num = req.ItemIndex == 0 ? a.param1 : a.param4;
            int cost = req.ItemIndex == 0 ? a.param2 : a.param5;
            List<DB_ACTIVITY_PURCHASE_DATA> bought = p.Rows<DB_ACTIVITY_PURCHASE_DATA>("activityPurchases");
            if (bought.Any(b => b.ItemID == itemId && b.ActivityID == a.id) || !ShopPay(p, _DRAWACTIVITY_.CoinType.PayPoint, cost))
            {
                Log("C2M_PurchaseActivityItems: slot " + req.ItemIndex + " bought or unpaid");
                return;
            }
            bought.RemoveAll(b => b.ItemID == itemId);
            DB_ACTIVITY_PURCHASE_DATA record = new DB_ACTIVITY_PURCHASE_DATA();
            record.AccountID = p.LoginId;
            record.ActivityID = a.id;
            record.ItemID = itemId;
            bought.Add(record);
            M2C_PurchaseActivityItems reply = new M2C_PurchaseActivityItems();
            reply.UpdatePoint = (int)p.Points;
            reply.UpdateItems = new[] { ShopGoods.AddItem(p, itemId, num) };
            reply.UpdateActivityPurchase = record;
            reply.GetItem = DB_ITEM_DATA.CreateItem(itemId, num, p.LoginId);
            Send(c, reply);
        }
    }
}
