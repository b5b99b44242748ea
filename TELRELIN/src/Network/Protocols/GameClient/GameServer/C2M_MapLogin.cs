/*
 * Defines a message with a 64-bit login number, three strings and a change-map flag, in a binary
 * form and a comma-separated text form. The constructor sets the message ID. Load makes a fresh
 * instance and hands bytes to Unpack or text to Parse. Base-class fields come first in both forms.
 * PackMembers and UnpackMembers must list the fields in the same order, and so must
 * DefaultToString and DefaultParse; moving one field on one side shifts every field after it.
 */
using System;
using System.Xml.Serialization;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class C2M_MapLogin : TELRELIN.Network.ProtocolBase
    {
        public long login_id;
        public String account = "";
        public String invite_id = "";
        public String verify = "";
        public bool bIsChangeMap = false;

        public C2M_MapLogin()
        {
               this.ID=ProtocolID.C2M_MapLogin;
        }

        public static C2M_MapLogin Load(byte[] UnpackData)
        {
            C2M_MapLogin protocol = new C2M_MapLogin();
            protocol.Unpack(UnpackData);
            return protocol;
        }

        public static C2M_MapLogin Load(String p)
        {
            C2M_MapLogin protocol = new C2M_MapLogin();
            protocol.Parse(p);
            return protocol;
        }

        #region override methods for class pack
        /// <summary>
        /// When packID is true the ID is written first as an unsigned 32-bit value. The reader must
        /// pass the same flag to DefaultUnpack, or every field is read from the wrong offset. The
        /// finished bytes end up in Data.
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
            packer.Pack_int64(this.login_id);
            packer.Pack_string(this.account);
            packer.Pack_string(this.invite_id);
            packer.Pack_string(this.verify);
            packer.Pack_boolean(this.bIsChangeMap);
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
            this.login_id = Unpacker.Get_int64();
            this.account = Unpacker.Get_string();
            this.invite_id = Unpacker.Get_string();
            this.verify = Unpacker.Get_string();
            this.bIsChangeMap = Unpacker.Get_boolean();
        }

        #endregion

        public override String DefaultToString()
        {
            String result = base.DefaultToString();
            if (result != "") result = "{" + result + "},";
            // The login number is written in hexadecimal: 255 becomes "ff,", and a negative value
            // appears as its 16-digit two's-complement form. A round trip depends on ParseLong
            // reading this form.
            result = result + this.login_id.ToString("x") + ",";
            result = result + this.account + ",";
            result = result + this.invite_id + ",";
            result = result + this.verify + ",";
            result += this.bIsChangeMap ? "1," : "0,";
            return result;
        }

        public override bool DefaultParse(ref String p)
        {
            if (p == "") return true;
            else
            {
                // A leading brace holds the base fields. p moves past the closing "}," only if the
                // base parse succeeds and that marker is found.
                if (p[0] == '{')
                {
                    String v = p.Substring(1);
                    if (base.DefaultParse(ref v))
                    {
                        int idx = v.IndexOf("},");
                        if (idx >= 0) p = v.Substring(idx + 2);
                    }
                }
                // Parsing stops at the first failure, so the fields read before it keep their new
                // values.
                if (!ParseLong(ref p, ref this.login_id)) return false;
                if (!ParseString(ref p, ref this.account)) return false;
                if (!ParseString(ref p, ref this.invite_id)) return false;
                if (!ParseString(ref p, ref this.verify)) return false;
                if (!ParseBool(ref p, ref this.bIsChangeMap)) return false;

                return true;
            }
        }
    }

}
