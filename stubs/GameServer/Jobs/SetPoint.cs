// Stand-in for the game's server: the ranking-point event (set points), its points from battles and its reward tiers.
using System;
using System.Collections.Generic;
using System.Linq;
using TELRELIN.GameData;
using TELRELIN.Network;
using TELRELIN.Network.Protocols.GameClient.GameServer;

namespace GameServer
{
    /// <summary>
    /// The set-point activity (type 34) names its _SETPOINT_ group in its target. The monsters that
    /// fall in a battle give their drop_point (BattleResultAuthData.nSetPoint of each death) to the
    /// player's nActivityPoint; each Main tier whose point is reached gives its reward once per
    /// activity, and the Accumulate tiers follow once every Main tier is got. The player's claim
    /// rows (DB_AWARDSETPOINT_DATA) go to the client in M2C_DBAwardSetPoint.
    /// </summary>
    public partial class GameServerStandIn
    {
        const uint SetPointActivityId = 902;
        const uint SetPointGroupId = 1210;

        static IEnumerable<DB_ACTIVITY_DATA> SetPointActivities()
        {
            return BossEventActivities().Where(a => a.type == DB_ACTIVITY_DATA.SET_POINT && a.IsActive(DateTime.Now));
        }

        static IEnumerable<_SETPOINT_> SetPointTiers(DB_ACTIVITY_DATA activity)
        {
            return _GAMEDATA_<uint, _SETPOINT_>.GetDataList().Where(x => x.uGroupID == activity.target);
        }

        [Handles(ProtocolID.C2M_GetSetPointActivity)]
        void GetSetPointActivity(Connection c, ProtocolBase request)
        {
            M2C_GetSetPointActivity reply = new M2C_GetSetPointActivity();
            List<DB_SETPOINT_DATA> tiers = new List<DB_SETPOINT_DATA>();
            foreach (DB_ACTIVITY_DATA activity in SetPointActivities())
                foreach (_SETPOINT_ xml in SetPointTiers(activity))
                {
                    DB_SETPOINT_DATA tier = DB_SETPOINT_DATA.Create(xml, activity.date_start.Ticks, activity.date_end.Ticks);
                    tier.iPlayerGainNum = m_State.Players.Count(p => p.Rows<DB_AWARDSETPOINT_DATA>("setPointAward")
                        .Any(a => a.iActivityID == activity.id && a.iSetPointXID == xml.id));
                    tiers.Add(tier);
                }
            reply.SetPointActivity = tiers.ToArray();
            reply.DBAwardSetPoints = c.Player.Rows<DB_AWARDSETPOINT_DATA>("setPointAward").ToArray();
            Send(c, reply);
        }

        /// <summary>The battle's set points to the player and the tiers they reach; returns the points got (M2C_BattleEnd.iSetPoint).</summary>
        int GainSetPoints(Connection c, Player player, C2M_BattleEnd req)
        {
            DB_ACTIVITY_DATA[] activities = SetPointActivities().ToArray();
            int gained = req.BattleResultAuthDatas.Where(a => a.cAction == (byte)BattleResultAuthData.Action.DEATH && !a.isLeft).Sum(a => a.nSetPoint);
            if (activities.Length == 0 || gained <= 0)
                return 0;
            player.Resources.nActivityPoint += gained;
            List<DB_AWARDSETPOINT_DATA> claims = player.Rows<DB_AWARDSETPOINT_DATA>("setPointAward");
            List<DB_ITEM_DATA> items = new List<DB_ITEM_DATA>();
            int before = claims.Count;
            foreach (DB_ACTIVITY_DATA activity in activities)
                foreach (_SETPOINT_.RewardMode mode in new[] { _SETPOINT_.RewardMode.Main, _SETPOINT_.RewardMode.Accumulate })
                {
                    List<_SETPOINT_> tiers = SetPointTiers(activity).ToList();
                    if (mode == _SETPOINT_.RewardMode.Accumulate && !tiers.Where(x => x.eRewardMode == _SETPOINT_.RewardMode.Main)
                        .All(x => claims.Any(a => a.iActivityID == activity.id && a.iSetPointXID == x.id)))
                        continue;
                    foreach (_SETPOINT_ xml in tiers.Where(x => x.eRewardMode == mode && x.nPoint <= player.Resources.nActivityPoint))
                    {
                        if (claims.Any(a => a.iActivityID == activity.id && a.iSetPointXID == xml.id))
                            continue;
                        if (xml.AwardType != _SETPOINT_.Type.Item)
                        {
                            Log("set point tier " + xml.id + ": only item rewards are given");
                            continue;
                        }
                        DB_ITEM_DATA item = ShopGoods.AddItem(player, xml.uAwardID, xml.nAwardNum);
                        if (item != null)
                            items.Add(item);
                        DB_AWARDSETPOINT_DATA claim = DB_AWARDSETPOINT_DATA.Create(player.LoginId, (int)activity.id, (int)xml.id);
                        claims.Add(claim);
                    }
                }
            if (claims.Count > before)
            {
                Send(c, new M2C_Items { items = items.Distinct().ToArray() });
                Send(c, new M2C_DBAwardSetPoint { DBAwardSetPoints = claims.ToArray() });
            }
            Log("set points: +" + gained + ", " + player.Resources.nActivityPoint + " in all, " + (claims.Count - before) + " tiers reached");
            return gained;
        }
    }
}
