/*
 * Requests authentication for a player by login id, account text and 64-bit endpoint id, and
 * converts the request to and from a binary buffer and a comma-separated text form. Load creates
 * an instance and fills it from bytes or text. Packing, unpacking, printing and parsing each
 * handle the base members first and then login_id, account and EndPointID in that order, so a
 * change to one of the four methods must be repeated in the other three.
 */
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class M2A_PlayerAuth : ProtocolBase
    {
        public M2A_PlayerAuth()
            : base()
        {
            ID = ProtocolID.M2A_PlayerAuth;
        }

        public static M2A_PlayerAuth Load(byte[] UnpackData)
        {
            M2A_PlayerAuth result = new M2A_PlayerAuth();
            result.Unpack(UnpackData);
            return result;
        }

        public static M2A_PlayerAuth Load(string p)
        {
            M2A_PlayerAuth result = new M2A_PlayerAuth();
            result.Parse(p);
            return result;
        }

        public long login_id;
        /// <summary>
        /// Starts as an empty string rather than null, so a new request already has an account
        /// value to pack and print.
        /// </summary>
        public string account = "";
        public ulong EndPointID;
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID)
                packer.PackU32((uint)ID);
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);

            packer.Pack_int64(login_id);
            packer.Pack_string(account);
            packer.Pack_uint64(EndPointID);
        }
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID)
                ID = (ProtocolID)(Unpacker.GetU32());
            UnpackMembers(ref Unpacker);

            UnpackedIndex = Unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);

            login_id = Unpacker.Get_int64();
            account = Unpacker.Get_string();
            EndPointID = Unpacker.Get_uint64();
        }
        public override string DefaultToString()
        {
            string ret = base.DefaultToString();
            if (ret != "")
                ret = "{" + ret + "},";

            ret += login_id.ToString("x") + ",";
            // The account text is written as it is between commas, with no hex conversion or
            // quoting.
            ret += account + ",";
            ret += EndPointID.ToString("x") + ",";

            return ret;
        }
        public override bool DefaultParse(ref string p)
        {
            if (p == "")
                return true;
            if (p[0] == '{')
            {
                string x = p.Substring(1);
                if (base.DefaultParse(ref x) == true)
                {
                    int ss = x.IndexOf("},");
                    if (ss >= 0)
                        p = x.Substring(ss + 2);
                }
            }
            // Fields are read back in the order DefaultToString wrote them. The first field that
            // fails makes the parse return false, and the fields before it have already been
            // overwritten.
            if (!ParseLong(ref p, ref login_id))
                return false;
            if (!ParseString(ref p, ref account))
                return false;
            if (!ParseULong(ref p, ref EndPointID))
                return false;

            return true;
        }
    }
}
