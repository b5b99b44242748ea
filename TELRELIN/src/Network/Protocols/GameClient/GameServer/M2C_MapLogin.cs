/*
 * Defines a reply message with two flags, is_succeeded and bFirstLogin, in a packed binary form
 * and in a comma-separated text form. The constructor sets the message ID. Load builds an instance
 * from bytes through Unpack or from text through Parse. Base-class fields come first in both
 * forms, then the two flags in a fixed order that each writer and its reader must share.
 */
using System;
using System.Xml.Serialization;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class M2C_MapLogin : TELRELIN.Network.ProtocolBase
    {
        public bool is_succeeded;
        public bool bFirstLogin;

        public M2C_MapLogin()
        {
               this.ID=ProtocolID.M2C_MapLogin;
        }

        public static M2C_MapLogin Load(byte[] UnpackData)
        {
            M2C_MapLogin protocol = new M2C_MapLogin();
            protocol.Unpack(UnpackData);
            return protocol;
        }

        public static M2C_MapLogin Load(String p)
        {
            M2C_MapLogin protocol = new M2C_MapLogin();
            protocol.Parse(p);
            return protocol;
        }

        #region override methods for class pack
        /// <summary>
        /// The ID is written first only when packID is true. DefaultUnpack must be called with the
        /// same flag on these bytes, or the flags are read from the ID's bytes.
        /// </summary>
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if(packID) packer.PackU32((UInt32)this.ID);
            PackMembers(ref packer);
            this.Data = packer.GetBuffer();
        }

        /// <summary>
        /// Both flags have the same type, so swapping their order here or in UnpackMembers would
        /// raise no error. It would silently exchange their values.
        /// </summary>
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.Pack_boolean(this.is_succeeded);
            packer.Pack_boolean(this.bFirstLogin);
        }

        #endregion


        #region override methods for class unpack
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID) this.ID = (ProtocolID)unpacker.GetU32();
            UnpackMembers(ref unpacker);
            // Keeps the unpacker's position after the second flag.
            this.UnpackedIndex = unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            this.is_succeeded = Unpacker.Get_boolean();
            this.bFirstLogin = Unpacker.Get_boolean();
        }

        #endregion

        public override String DefaultToString()
        {
            String result = base.DefaultToString();
            if (result != "") result = "{" + result + "},";
            // Each flag becomes "1," or "0,", so true then false gives "1,0,".
            result += this.is_succeeded ? "1," : "0,";
            result += this.bFirstLogin ? "1," : "0,";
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
                // If the first flag fails to parse, the second is not read.
                if (!ParseBool(ref p, ref this.is_succeeded)) return false;
                if (!ParseBool(ref p, ref this.bFirstLogin)) return false;

                return true;
            }
        }
    }

}
