// Stand-in for the game's server: the town's expeditions.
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
        /// <summary>
        /// ExploreCmd's four kinds: 1 start (the map's time in minutes, as ExploreWnd shows it),
        /// 2 speed up (ExploreWnd's price: the minutes left in time units, each unit nSpeedUpNeedCost
        /// points), 3 cancel and 4 settle (each of the map's _EXPLOREDATA_ rows gives its money and
        /// one of its item). A record with EndTime 0 has nothing running.
        /// </summary>
        [Handles(ProtocolID.C2M_ExploreCmd)]
        void ExploreCommand(Connection c, ProtocolBase request)
        {
            Player p = c.Player;
            List<DB_EXPLORE_DATA> all = p.Rows<DB_EXPLORE_DATA>("explores");
            foreach (ExploreCmd cmd in ((C2M_ExploreCmd)request).aExploreCmdS)
            {
                _EXPLOREMAPDATA_ map = _EXPLOREMAPDATA_.GetData(cmd.ExploreID);
                DB_EXPLORE_DATA row = all.FirstOrDefault(e => e.ExploreID == cmd.ExploreID);
                bool running = row != null && row.EndTime != new DateTime(0);
                if (map == null || (cmd.cType == 1) == running)
                {
                    Log("C2M_ExploreCmd: kind " + cmd.cType + " on " + cmd.ExploreID + (running ? " running" : " not running"));
                    continue;
                }
                M2C_UpdateExploreData update = new M2C_UpdateExploreData();
                update.cType = cmd.cType;
                if (cmd.cType == 1)
                {
                    long[] heroes = cmd.lExploreHeros.Where(uid => uid != 0).ToArray();
                    bool busy = heroes.Any(uid => all.Any(e => e.EndTime != new DateTime(0) && (e.lHero1 == uid || e.lHero2 == uid)));
                    if (heroes.Length == 0 || busy || heroes.Any(uid => FindHero(p, uid) == null))
                        continue;
                    if (row == null)
                        all.Add(row = new DB_EXPLORE_DATA());
                    row.login_id = p.LoginId;
                    row.ExploreID = map.id;
                    row.lHero1 = heroes[0];
                    row.lHero2 = heroes.Length > 1 ? heroes[1] : 0;
                    row.EndTime = DateTime.Now.AddMinutes(map.ExploreTime);
                }
                else if (cmd.cType == 2)
                {
                    double minutes = Math.Max(0, (row.EndTime - DateTime.Now).TotalMinutes);
                    long cost = map.fTimeUnitMinute <= 0 ? 0 : (long)Math.Ceiling(minutes / map.fTimeUnitMinute) * map.nSpeedUpNeedCost;
                    if (map.nSpeedUpNeedCost <= 0 || !SpendGuildPoints(c, p, cost))
                        continue;
                    row.EndTime = DateTime.Now;
                }
                else if (cmd.cType == 3)
                    row.EndTime = new DateTime(0);
                else if (cmd.cType == 4)
                {
                    if (row.EndTime > DateTime.Now)
                        continue;
                    row.EndTime = new DateTime(0);
                    M2C_ExploreFinish finish = new M2C_ExploreFinish();
                    finish.ExploreDataS = new[] { row };
                    List<uint> ids = new List<uint>();
                    List<int> nums = new List<int>();
                    foreach (_EXPLOREDATA_ reward in map.GetItemIDs.Select(id => _EXPLOREDATA_.GetData(id)).Where(r => r != null))
                    {
                        p.Resources.money += reward.Money;
                        if (_ITEMDATA_.GetData(reward.GetItemID) == null)
                            continue;
                        GiveItem(c, p, reward.GetItemID, 1);
                        ids.Add(reward.GetItemID);
                        nums.Add(1);
                    }
                    Send(c, p.Resources);
                    finish.GetItemID = ids.ToArray();
                    finish.GetItemNum = nums.ToArray();
                    Log("C2M_ExploreCmd: settled " + map.id);
                    Send(c, finish);
                    continue;
                }
                update.ExploreDataS = new[] { row };
                Log("C2M_ExploreCmd: kind " + cmd.cType + " on " + map.id + " ends " + row.EndTime);
                Send(c, update);
            }
        }
    }
}
