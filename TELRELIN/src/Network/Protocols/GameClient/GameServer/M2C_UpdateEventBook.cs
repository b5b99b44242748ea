/*
 * Defines a message that carries an array of DB_EVENTBOOK_DATA records in a packed binary form and
 * in a comma-separated text form. The constructor sets the message ID. Load makes a new instance
 * and fills it through Unpack from bytes or Parse from text. The base-class fields come first and
 * the array follows. Each writer and its reader must use the same order and element type.
 */
using System;
using System.Xml.Serialization;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class M2C_UpdateEventBook : TELRELIN.Network.ProtocolBase
    {
        /// <summary>
        /// An empty array by default, so a new message can be packed or printed straight away.
        /// </summary>
        public DB_EVENTBOOK_DATA[] EventBookData = new DB_EVENTBOOK_DATA[0];

        public M2C_UpdateEventBook()
        {
               this.ID=ProtocolID.M2C_UpdateEventBook;
        }

        public static M2C_UpdateEventBook Load(byte[] UnpackData)
        {
            M2C_UpdateEventBook protocol = new M2C_UpdateEventBook();
            protocol.Unpack(UnpackData);
            return protocol;
        }

        public static M2C_UpdateEventBook Load(String p)
        {
            M2C_UpdateEventBook protocol = new M2C_UpdateEventBook();
            protocol.Parse(p);
            return protocol;
        }

        #region override methods for class pack
        /// <summary>
        /// The ID is written first only when packID is true. DefaultUnpack must be given the same
        /// flag, and the bytes are stored in Data.
        /// </summary>
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if(packID) packer.PackU32((UInt32)this.ID);
            PackMembers(ref packer);
            this.Data = packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.PackArray(this.EventBookData);
        }

        #endregion


        #region override methods for class unpack
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID) this.ID = (ProtocolID)unpacker.GetU32();
            UnpackMembers(ref unpacker);
            this.UnpackedIndex = unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            // The element type here must match what PackArray wrote for EventBookData.
            this.EventBookData = Unpacker.GetArray_ProtocolBase<DB_EVENTBOOK_DATA>();
        }

        #endregion

        public override String DefaultToString()
        {
            String result = base.DefaultToString();
            if (result != "") result = "{" + result + "},";
            // The whole array is written as one text field, with a trailing comma.
            result = result + ProtocolBase.ArrayToString(EventBookData) + ",";
            return result;
        }

        public override bool DefaultParse(ref String p)
        {
            if (p == "") return true;
            else
            {
                // A leading brace holds the base fields. p moves past "}," only if the base parse
                // succeeds and the marker is present.
                if (p[0] == '{')
                {
                    String v = p.Substring(1);
                    if (base.DefaultParse(ref v))
                    {
                        int idx = v.IndexOf("},");
                        if (idx >= 0) p = v.Substring(idx + 2);
                    }
                }
                // As an out argument, EventBookData is replaced by ParseArray on return even when
                // parsing fails.
                if (!ParseArray(ref p, out this.EventBookData)) return false;

                return true;
            }
        }
    }

}
