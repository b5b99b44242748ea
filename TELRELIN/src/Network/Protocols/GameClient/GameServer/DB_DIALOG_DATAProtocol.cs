/*
 * Holds the three IDs, each starting at zero, that DB_DIALOG_DATA packs.
 */
using System.Xml.Serialization;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public partial class DB_DIALOG_DATA : ProtocolBase
    {
        public long lUniqueID;//ID
        public long lAccountID;//账户ID
        public uint unXmlID;//表格ID

    };
}
