// Stand-in for the game's server: the story dialogs a player has seen.
using System.Collections.Generic;
using System.Linq;
using TELRELIN.Network;
using TELRELIN.Network.Protocols.GameClient.GameServer;

namespace GameServer
{
    public partial class GameServerStandIn
    {
        /// <summary>A dialog list seen: it is kept once per list id, and the new record goes back (the client adds it to its list).</summary>
        [Handles(ProtocolID.C2M_SaveDialogData)]
        void SaveDialogData(Connection c, ProtocolBase request)
        {
            C2M_SaveDialogData req = (C2M_SaveDialogData)request;
            List<DB_DIALOG_DATA> seen = c.Player.Rows<DB_DIALOG_DATA>("dialogs");
            M2C_UpdateDialogDatas reply = new M2C_UpdateDialogDatas();
            if (!seen.Any(d => d.unXmlID == req.unDialogXmlID))
            {
                DB_DIALOG_DATA data = new DB_DIALOG_DATA();
                data.lUniqueID = seen.Count == 0 ? 1 : seen.Max(d => d.lUniqueID) + 1;
                data.lAccountID = c.Player.LoginId;
                data.unXmlID = req.unDialogXmlID;
                seen.Add(data);
                reply.dbDialogDatas = new[] { data };
            }
            Send(c, reply);
        }

        /// <summary>At login: every dialog list the player has seen.</summary>
        M2C_UpdateDialogDatas MakeDialogData(Player player)
        {
            M2C_UpdateDialogDatas dialogs = new M2C_UpdateDialogDatas();
            dialogs.dbDialogDatas = player.Rows<DB_DIALOG_DATA>("dialogs").ToArray();
            return dialogs;
        }
    }
}
