/*
 * Defines a message that carries one string, pIntroMessage, in a packed binary form and in a
 * comma-separated text form. The constructor sets the message ID. Load creates an instance and
 * fills it from bytes through Unpack or from text through Parse. The base-class fields are handled
 * before the string in both directions, so the packing and unpacking methods, and the text writer
 * and parser, must keep the same order.
 */
using System;
using System.Xml.Serialization;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class C2M_SetIntroMessage : TELRELIN.Network.ProtocolBase
    {
        /// <summary>
        /// Starts as an empty string, so a message packed before it is assigned carries empty text.
        /// </summary>
        public string pIntroMessage = "";

        public C2M_SetIntroMessage()
        {
               this.ID=ProtocolID.C2M_SetIntroMessage;
        }

        public static C2M_SetIntroMessage Load(byte[] UnpackData)
        {
            C2M_SetIntroMessage protocol = new C2M_SetIntroMessage();
            protocol.Unpack(UnpackData);
            return protocol;
        }

        public static C2M_SetIntroMessage Load(String p)
        {
            C2M_SetIntroMessage protocol = new C2M_SetIntroMessage();
            protocol.Parse(p);
            return protocol;
        }

        #region override methods for class pack
        /// <summary>
        /// When packID is true the ID is written as an unsigned 32-bit value before the members.
        /// The reading side must be called with the same flag. The bytes are kept in Data.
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
            packer.Pack_string(this.pIntroMessage);
        }

        #endregion


        #region override methods for class unpack
        /// <summary>
        /// UnpackedIndex records how far the unpacker read, ending just after the string.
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
            this.pIntroMessage = Unpacker.Get_string();
        }

        #endregion

        public override String DefaultToString()
        {
            String result = base.DefaultToString();
            if (result != "") result = "{" + result + "},";
            // The text is appended as it is, followed by a comma.
            result = result + this.pIntroMessage + ",";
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
                // ParseString takes the next field from p. If it fails, the whole parse reports
                // failure.
                if (!ParseString(ref p, ref this.pIntroMessage)) return false;

                return true;
            }
        }
    }

}
