/*
 * Defines a message that carries one unsigned 32-bit value, uEventBookID, in a packed binary form
 * and in a comma-separated text form. The constructor sets the message ID, and the two Load
 * overloads rebuild an instance from bytes through Unpack or from text through Parse. In each
 * form, base-class fields are handled before uEventBookID. The writer and reader of a form must
 * keep this order, or the value is read from the wrong place.
 */
using System;
using System.Xml.Serialization;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class C2M_SaveEventBook : TELRELIN.Network.ProtocolBase
    {
        public UInt32 uEventBookID;

        public C2M_SaveEventBook()
        {
               this.ID=ProtocolID.C2M_SaveEventBook;
        }

        public static C2M_SaveEventBook Load(byte[] UnpackData)
        {
            C2M_SaveEventBook protocol = new C2M_SaveEventBook();
            protocol.Unpack(UnpackData);
            return protocol;
        }

        public static C2M_SaveEventBook Load(String p)
        {
            C2M_SaveEventBook protocol = new C2M_SaveEventBook();
            protocol.Parse(p);
            return protocol;
        }

        #region override methods for class pack
        /// <summary>
        /// The leading ID is optional and depends on packID. DefaultUnpack has to be given the same
        /// choice, or it reads the ID bytes as uEventBookID.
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
            packer.Pack_uint32(this.uEventBookID);
        }

        #endregion


        #region override methods for class unpack
        /// <summary>
        /// UnpackedIndex stores the unpacker's final position, just past uEventBookID.
        /// </summary>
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
            this.uEventBookID = Unpacker.Get_uint32();
        }

        #endregion

        public override String DefaultToString()
        {
            String result = base.DefaultToString();
            if (result != "") result = "{" + result + "},";
            // The value is written in hexadecimal: 4096 becomes "1000,".
            result = result + this.uEventBookID.ToString("x") + ",";
            return result;
        }

        public override bool DefaultParse(ref String p)
        {
            // Empty text is treated as success and leaves uEventBookID unchanged.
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
                // A false result from ParseUInt makes the whole parse report failure.
                if (!ParseUInt(ref p, ref this.uEventBookID)) return false;

                return true;
            }
        }
    }

}
