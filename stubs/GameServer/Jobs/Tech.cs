// Stand-in for the game's server: the tech tree of the town's tech workshop.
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
        static List<DB_TECH_DATA> Techs(Player p) { return p.Rows<DB_TECH_DATA>("tech"); }

        /// <summary>The workshop's row: its build level comes from the player's level by the town table.</summary>
        static _GOLDCHAIN_ GoldChain(Player p)
        {
            return _GOLDCHAIN_.GetData(_TOWN_DATA_.GetBuildLevel((byte)p.Resources.level, _TOWN_DATA_.ObjectType.Pier));
        }

        M2C_UpdateTech MakeTechData(Player player)
        {
            M2C_UpdateTech reply = new M2C_UpdateTech();
            reply.TechData = Techs(player).ToArray();
            return reply;
        }

        /// <summary>
        /// Each command sets a tech to a higher level whose _Tech_ row (type * 100 + level) is open;
        /// all levels together may not pass the workshop's points.
        /// </summary>
        [Handles(ProtocolID.C2M_TechLevelUp)]
        void TechLevelUp(Connection c, ProtocolBase request)
        {
            C2M_TechLevelUp req = (C2M_TechLevelUp)request;
            _GOLDCHAIN_ chain = GoldChain(c.Player);
            List<DB_TECH_DATA> techs = Techs(c.Player);
            Dictionary<uint, uint> levels = techs.ToDictionary(t => t.uTechID, t => (uint)t.cLevel);
            foreach (TechCmd cmd in req.aTechCmdS)
            {
                _Tech_ row = _Tech_.GetData(cmd.cType * 100u + cmd.uLevel);
                uint now;
                levels.TryGetValue(cmd.cType, out now);
                if (row == null || !row.bOpen || row.cType != cmd.cType || cmd.uLevel <= now)
                {
                    Log("C2M_TechLevelUp: type " + cmd.cType + " level " + cmd.uLevel + " refused");
                    return;
                }
                levels[cmd.cType] = cmd.uLevel;
            }
            if (chain == null || levels.Values.Sum(l => (long)l) > chain.uTotalPoint)
            {
                Log("C2M_TechLevelUp: more levels than the workshop's points");
                return;
            }
            M2C_UpdateTech reply = new M2C_UpdateTech();
            List<DB_TECH_DATA> changed = new List<DB_TECH_DATA>();
            foreach (TechCmd cmd in req.aTechCmdS)
            {
                DB_TECH_DATA tech = techs.FirstOrDefault(t => t.uTechID == cmd.cType);
                if (tech == null)
                {
                    tech = new DB_TECH_DATA();
                    tech.lTID = c.Player.NewUid(DateTime.Now.Ticks) + cmd.cType;
                    tech.lAID = c.Player.LoginId;
                    tech.uTechID = cmd.cType;
                    techs.Add(tech);
                }
                tech.cLevel = (byte)cmd.uLevel;
                changed.Add(tech);
                Log("C2M_TechLevelUp: type " + cmd.cType + " to level " + cmd.uLevel);
            }
            reply.TechData = changed.ToArray();
            Send(c, reply);
        }

        /// <summary>A reset clears every tech for the workshop's reset cost in gold.</summary>
        [Handles(ProtocolID.C2M_TechReset)]
        void TechReset(Connection c, ProtocolBase request)
        {
            _GOLDCHAIN_ chain = GoldChain(c.Player);
            if (chain == null || Techs(c.Player).Count == 0 || c.Player.Resources.money < chain.nResetCost)
            {
                Log("C2M_TechReset: refused");
                return;
            }
            c.Player.Resources.money -= chain.nResetCost;
            Techs(c.Player).Clear();
            Log("C2M_TechReset: for " + chain.nResetCost + " gold");
            Send(c, c.Player.Resources);
            Send(c, new M2C_TechReset());
        }
    }
}
