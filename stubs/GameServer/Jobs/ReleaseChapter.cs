// Stand-in for the game's server: release-chapter rewards and limited packs (issue 13).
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
        /// while the activity runs and the reward is not yet taken; 0 otherwise.
        /// </summary>
        static int ReleaseChapter(Player p)
        {
            _AWARDDATA_ award = _GAMEDATA_<uint, _AWARDDATA_>.GetData(ReleaseChapterAwardId);
            if (award == null || p.Value("ReleaseChapterTaken") != 0)
                return 0;
            return p.Rows<DB_MAP_DATA>("maps").Any(m => m.uMapXID == award.Finterm) ? award.Finval : 0;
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
    }
}
