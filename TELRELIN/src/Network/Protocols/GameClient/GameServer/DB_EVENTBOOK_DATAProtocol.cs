/*
 * Holds the two 64-bit IDs and the 32-bit uXID that DB_EVENTBOOK_DATA packs.
 */
using System.Xml.Serialization;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public partial class DB_EVENTBOOK_DATA : ProtocolBase
    {
		public long				lEID;			//ID
		public long				lAID;			//A_ID

        public uint uXID;				//评分(金银铜轮数)


    };
}
