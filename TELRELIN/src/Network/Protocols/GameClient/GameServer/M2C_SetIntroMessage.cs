/*
 * Defines a message that carries one string, pIntroMessage, in a packed binary form and in a
 * comma-separated text form. The constructor sets the message ID. Each Load overload creates an
 * instance and fills it through Unpack for bytes or Parse for text. Base-class fields always
 * precede the string, so the packing and unpacking methods, and the text writer and parser, must
 * list the fields in the same order.
 */
using System;
using System.Xml.Serialization;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class M2C_SetIntroMessage : TELRELIN.Network.ProtocolBase
    {
        /// <summary>
        /// Starts as an empty string, so a message sent before it is set carries no text.
        /// </summary>
        public string pIntroMessage = "";

        public M2C_SetIntroMessage()
        {
               this.ID=ProtocolID.M2C_SetIntroMessage;
        }

        public static M2C_SetIntroMessage Load(byte[] UnpackData)
        {
            M2C_SetIntroMessage protocol = new M2C_SetIntroMessage();
            protocol.Unpack(UnpackData);
            return protocol;
        }

        public static M2C_SetIntroMessage Load(String p)
        {
            M2C_SetIntroMessage protocol = new M2C_SetIntroMessage();
            protocol.Parse(p);
            return protocol;
        }

        #region override methods for class pack
        /// <summary>
        /// The ID goes first only when packID is true. DefaultUnpack must receive the same flag, or
        /// the ID bytes are taken as the start of the string.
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
        /// With unpackID true, the ID read from the bytes overwrites the constructor's value.
        /// UnpackedIndex stores the final read position.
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
            // The string is written unchanged, with a comma after it.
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
                // The string is taken from the text left after any brace-wrapped base fields.
                if (!ParseString(ref p, ref this.pIntroMessage)) return false;

                return true;
            }
        }
    }

}
