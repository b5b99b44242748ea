/*
 * Defines a message that carries an array of DB_EVENTBOOK_DATA records in a packed binary form and
 * in a comma-separated text form. The constructor sets the message ID. Load fills a new instance
 * from bytes through Unpack or from text through Parse. Base-class fields are handled before the
 * array. Each writer and its reader must agree on the array's element type and on where the array
 * sits.
 */
using System;
using System.Xml.Serialization;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class M2C_SaveEventBook : TELRELIN.Network.ProtocolBase
    {
        /// <summary>
        /// Starts as an empty array, so packing or printing a new message has an array to work
        /// with.
        /// </summary>
        public DB_EVENTBOOK_DATA[] dbEventBookData = new DB_EVENTBOOK_DATA[0];

        public M2C_SaveEventBook()
        {
               this.ID=ProtocolID.M2C_SaveEventBook;
        }

        public static M2C_SaveEventBook Load(byte[] UnpackData)
        {
            M2C_SaveEventBook protocol = new M2C_SaveEventBook();
            protocol.Unpack(UnpackData);
            return protocol;
        }

        public static M2C_SaveEventBook Load(String p)
        {
            M2C_SaveEventBook protocol = new M2C_SaveEventBook();
            protocol.Parse(p);
            return protocol;
        }

        #region override methods for class pack
        /// <summary>
        /// Writes the ID only when packID is true. The reading side must use the same flag, and the
        /// bytes end up in Data.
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
            packer.PackArray(this.dbEventBookData);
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
            // The element type given here must match the records that PackArray wrote.
            this.dbEventBookData = Unpacker.GetArray_ProtocolBase<DB_EVENTBOOK_DATA>();
        }

        #endregion

        public override String DefaultToString()
        {
            String result = base.DefaultToString();
            if (result != "") result = "{" + result + "},";
            // ArrayToString turns the whole array into one text field, followed by a comma.
            result = result + ProtocolBase.ArrayToString(dbEventBookData) + ",";
            return result;
        }

        public override bool DefaultParse(ref String p)
        {
            if (p == "") return true;
            else
            {
                if (p[0] == '{')
                {
                    String v = p.Substring(1);
                    if (base.DefaultParse(ref v))
                    {
                        int idx = v.IndexOf("},");
                        if (idx >= 0) p = v.Substring(idx + 2);
                    }
                }
                // Because dbEventBookData is an out argument, ParseArray replaces it on return
                // even when it returns false.
                if (!ParseArray(ref p, out this.dbEventBookData)) return false;

                return true;
            }
        }
    }

}
