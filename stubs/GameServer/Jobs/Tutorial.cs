// Stand-in for the game's server: the tutorial's finished lessons.
using TELRELIN.Network;
using TELRELIN.Network.Protocols.GameClient.GameServer;

namespace GameServer
{
    public partial class GameServerStandIn
    {
        /// <summary>A finished lesson: its bit joins the player's tutorial mask, which goes back whole.</summary>
        [Handles(ProtocolID.C2M_SendTutorFlag)]
        void SendTutorFlag(Connection c, ProtocolBase request)
        {
            C2M_SendTutorFlag req = (C2M_SendTutorFlag)request;
            c.Player.TutorFlag |= req.uAddTutorFlag;
            Send(c, new M2C_SendTutorFlag { uTutorFlag = c.Player.TutorFlag });
        }
    }
}
