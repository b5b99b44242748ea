/*
 * Defines a message that carries one unsigned 32-bit value, unDialogXmlID, in a binary form built
 * with BinaryPacker and read with BinaryUnpacker, and in a comma-separated text form. The
 * constructor sets the message ID. Load builds an instance and passes bytes to Unpack or text to
 * Parse. Base-class fields come before unDialogXmlID in both forms, so the packing and unpacking
 * sides, and the text writer and parser, must stay in step.
 */
using System;
using System.Xml.Serialization;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class C2M_SaveDialogData : TELRELIN.Network.ProtocolBase
    {
        public UInt32 unDialogXmlID;

        public C2M_SaveDialogData()
        {
               this.ID=ProtocolID.C2M_SaveDialogData;
        }

        public static C2M_SaveDialogData Load(byte[] UnpackData)
        {
            C2M_SaveDialogData protocol = new C2M_SaveDialogData();
            protocol.Unpack(UnpackData);
            return protocol;
        }

        public static C2M_SaveDialogData Load(String p)
        {
            C2M_SaveDialogData protocol = new C2M_SaveDialogData();
            protocol.Parse(p);
            return protocol;
        }

        #region override methods for class pack
        /// <summary>
        /// The ID is written first only when packID is true, so these bytes must be unpacked with
        /// the same flag.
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
            packer.Pack_uint32(this.unDialogXmlID);
        }

        #endregion


        #region override methods for class unpack
        /// <summary>
        /// With unpackID true, the ID read from the bytes replaces the one set by the constructor.
        /// UnpackedIndex keeps the unpacker's position after the last value it read.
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
            this.unDialogXmlID = Unpacker.Get_uint32();
        }

        #endregion

        public override String DefaultToString()
        {
            String result = base.DefaultToString();
            if (result != "") result = "{" + result + "},";
            // The value is written in hex: 300 becomes "12c,".
            result = result + this.unDialogXmlID.ToString("x") + ",";
            return result;
        }

        public override bool DefaultParse(ref String p)
        {
            if (p == "") return true;
            else
            {
                // The base fields wrapped in braces are skipped only if the base parse succeeds
                // and "}," follows them.
                if (p[0] == '{')
                {
                    String v = p.Substring(1);
                    if (base.DefaultParse(ref v))
                    {
                        int idx = v.IndexOf("},");
                        if (idx >= 0) p = v.Substring(idx + 2);
                    }
                }
                if (!ParseUInt(ref p, ref this.unDialogXmlID)) return false;

                return true;
            }
        }
    }

}
