// Stand-in for the game's server: the mineral war's mining board (its events by _MININGEVENT_, their ends and the bingo).
using System;
using System.Linq;
using TELRELIN.GameData;
using TELRELIN.Network;
using TELRELIN.Network.Protocols.GameClient.GameServer;

namespace GameServer
{
    /// <summary>
    /// The mining board is 4x4 cells, each an event of _MININGEVENT_ (not the ones that a Destiny
    /// row names as its chance, Val2), dealt anew when the board's time is up. A cell's fill is 0
    /// while open, 1 when won and -1 when lost. Destiny gives its Val1 mineral; a chance (Task)
    /// paid with Val4 of what Val3 names (ProductType) gives its Val1; a question (QAndA) answered
    /// Val4 gives its Val1. Each line of four won cells adds the next of _GAMEVAL_ 14301's values.
    /// </summary>
    public partial class GameServerStandIn
    {
        /// <summary>Hours until the board is dealt anew; the tables give none.</summary>
        public const int MiningEventHours = 4;
        const int MiningCells = 16;
        const uint MiningBingoValId = 14301;

        [Handles(ProtocolID.C2M_UpdateMiningEvent)]
        void UpdateMiningEvent(Connection c, ProtocolBase request)
        {
            DB_MINERAL_WAR_DATA row = MineralRow(c.Player);
            if (row == null)
                return;
            if (row.dtEventUpTime <= DateTime.Now)
            {
                _MININGEVENT_[] all = _GAMEDATA_<uint, _MININGEVENT_>.GetDataList().ToArray();
                _MININGEVENT_[] dealt = all.Where(e => !all.Any(d => d.eEventType == _MININGEVENT_.EventType.Destiny && d.Val2 == e.id)).ToArray();
                if (dealt.Length == 0)
                    return;
                System.Random random = new System.Random();
                row.uMiningEventIDs = Enumerable.Range(0, MiningCells).Select(i => dealt[random.Next(dealt.Length)].id).ToArray();
                row.MiningEventFills = new int[MiningCells];
                row.nMiningBingo = 0;
                row.dtEventUpTime = DateTime.Now.AddHours(MiningEventHours);
            }
            M2C_UpdateMiningEvent reply = new M2C_UpdateMiningEvent();
            reply.dbMineralWarData = row;
            Send(c, reply);
        }

        /// <summary>An open cell's event, the one the request names.</summary>
        static _MININGEVENT_ OpenMiningEvent(DB_MINERAL_WAR_DATA row, int cell, uint eventId)
        {
            if (row == null || cell < 0 || cell >= row.uMiningEventIDs.Length || row.uMiningEventIDs[cell] != eventId || row.MiningEventFills[cell] != 0)
                return null;
            return _GAMEDATA_<uint, _MININGEVENT_>.GetData(eventId);
        }

        /// <summary>Takes the Destiny's chance: the cell's event becomes the one its Val2 names.</summary>
        [Handles(ProtocolID.C2M_MiningEventDestiny)]
        void MiningEventDestiny(Connection c, ProtocolBase request)
        {
            C2M_MiningEventDestiny req = (C2M_MiningEventDestiny)request;
            DB_MINERAL_WAR_DATA row = MineralRow(c.Player);
            uint current = row == null ? 0 : row.uMiningEventIDs.ElementAtOrDefault(req.nBtnIndex);
            _MININGEVENT_ destiny = OpenMiningEvent(row, req.nBtnIndex, current);
            if (destiny == null || destiny.eEventType != _MININGEVENT_.EventType.Destiny || destiny.Val2 != req.uEventID || _GAMEDATA_<uint, _MININGEVENT_>.GetData(req.uEventID) == null)
                return;
            row.uMiningEventIDs[req.nBtnIndex] = req.uEventID;
            M2C_MiningEventDestiny reply = new M2C_MiningEventDestiny();
            reply.dbMineralWarData = row;
            Send(c, reply);
        }

        [Handles(ProtocolID.C2M_MiningEventFinish)]
        void MiningEventFinish(Connection c, ProtocolBase request)
        {
            C2M_MiningEventFinish req = (C2M_MiningEventFinish)request;
            Player player = c.Player;
            DB_MINERAL_WAR_DATA row = MineralRow(player);
            _MININGEVENT_ e = OpenMiningEvent(row, req.nBtnIndex, req.uEventID);
            if (e == null || e.eEventType == _MININGEVENT_.EventType.Battle)
                return;
            bool won;
            switch (e.eEventType)
            {
                case _MININGEVENT_.EventType.Task:
                    won = req.nFlag == 1 && PayMiningTask(c, player, e);
                    break;
                case _MININGEVENT_.EventType.QAndA:
                    won = req.nFlag == e.Val4;
                    break;
                default:
                    won = true;
                    break;
            }
            M2C_MiningEventFinish reply = new M2C_MiningEventFinish();
            if (won)
            {
                row.nMineral = Math.Max(0, row.nMineral + e.Val1);
                reply.uEventID = e.id;
            }
            row.MiningEventFills[req.nBtnIndex] = won ? 1 : -1;
            MiningBingo(row);
            reply.dbMineralWarData = row;
            Send(c, reply);
        }

        /// <summary>The chance's price: Val4 money or points (free points first); false if the player can't pay.</summary>
        bool PayMiningTask(Connection c, Player player, _MININGEVENT_ e)
        {
            if ((_MININGEVENT_.ProductType)e.Val3 == _MININGEVENT_.ProductType.Money)
            {
                if (player.Resources.money < e.Val4)
                    return false;
                player.Resources.money -= e.Val4;
                SendResources(c, player);
                return true;
            }
            if ((_MININGEVENT_.ProductType)e.Val3 == _MININGEVENT_.ProductType.Point && player.SpendPoints(e.Val4))
            {
                Send(c, MakePoints(player));
                return true;
            }
            return false;
        }

        /// <summary>The lines of four won cells (rows, columns, diagonals); each new one adds its bonus mineral.</summary>
        static void MiningBingo(DB_MINERAL_WAR_DATA row)
        {
            int[] f = row.MiningEventFills;
            Func<int, int, bool> line = (start, step) => Enumerable.Range(0, 4).All(i => f[start + i * step] == 1);
            int lines = Enumerable.Range(0, 4).Count(r => line(r * 4, 1)) + Enumerable.Range(0, 4).Count(col => line(col, 4)) + (line(0, 5) ? 1 : 0) + (line(3, 3) ? 1 : 0);
            _GAMEVAL_ bonus = _GAMEDATA_<uint, _GAMEVAL_>.GetData(MiningBingoValId);
            for (int i = row.nMiningBingo; i < lines && bonus != null; i++)
                row.nMineral += bonus.nValues.ElementAtOrDefault(i);
            row.nMiningBingo = lines;
        }
    }
}
