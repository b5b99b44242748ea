/*
 * Carries the result of a player authentication check (a success flag, a login id, a 64-bit
 * endpoint id and the player's stored data) and converts it to and from a binary buffer and a
 * comma-separated text form. Load builds an instance and fills it from bytes or text. DefaultPack
 * and DefaultUnpack wrap the member writers with an optional 32-bit ID prefix. PackMembers,
 * UnpackMembers, DefaultToString and DefaultParse all walk the fields in one fixed order after the
 * base class members, and that order is the format.
 */
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class A2M_PlayerAuth : ProtocolBase
    {
        public A2M_PlayerAuth()
            : base()
        {
            // Set after the base constructor runs, so this message's own ProtocolID is the one
            // packed when packID is true.
            ID = ProtocolID.A2M_PlayerAuth;
        }

        public static A2M_PlayerAuth Load(byte[] UnpackData)
        {
            A2M_PlayerAuth result = new A2M_PlayerAuth();
            result.Unpack(UnpackData);
            return result;
        }

        public static A2M_PlayerAuth Load(string p)
        {
            A2M_PlayerAuth result = new A2M_PlayerAuth();
            result.Parse(p);
            return result;
        }

        public bool is_succeeded;
        public long login_id;
        public ulong EndPointID;
        public PlayerDBData playerDBData;
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            // The ID prefix is written only on request. A buffer packed with it must be unpacked
            // with unpackID true, or the four ID bytes would be read as is_succeeded and the start
            // of login_id.
            if (packID)
                packer.PackU32((uint)ID);
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);

            packer.Pack_boolean(is_succeeded);
            packer.Pack_int64(login_id);
            packer.Pack_uint64(EndPointID);
            packer.PackProtocolBase(playerDBData, false);
        }
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID)
                ID = (ProtocolID)(Unpacker.GetU32());
            UnpackMembers(ref Unpacker);

            // Keeps the unpacker's position after the last member, which is the number of bytes
            // this message took from UnpackData.
            UnpackedIndex = Unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);

            is_succeeded = Unpacker.Get_boolean();
            login_id = Unpacker.Get_int64();
            EndPointID = Unpacker.Get_uint64();
            playerDBData = Unpacker.GetProtocolBase<PlayerDBData>(false);
        }
        public override string DefaultToString()
        {
            string ret = base.DefaultToString();
            if (ret != "")
                ret = "{" + ret + "},";

            ret += is_succeeded ? "1," : "0,";
            // Numbers are written as lowercase hex with no prefix. For example, login_id 300
            // becomes "12c" and -1 becomes "ffffffffffffffff".
            ret += login_id.ToString("x") + ",";
            ret += EndPointID.ToString("x") + ",";
            // An empty block is written when playerDBData is null, for example on a reply that was
            // built but not filled in.
            ret += "{" + (playerDBData != null ? playerDBData.ToString() : "") + "},";

            return ret;
        }
        public override bool DefaultParse(ref string p)
        {
            // Empty text counts as success and leaves every field at its current value.
            if (p == "")
                return true;
            // Mirrors DefaultToString: a leading '{' marks a block of base members, so the base
            // parses from just after the brace, and p then resumes after the first "}," left in
            // its remainder. If the base parse fails or no "}," is found, p stays as it was.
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
            if (!ParseBool(ref p, ref is_succeeded))
                return false;
            if (!ParseLong(ref p, ref login_id))
                return false;
            if (!ParseULong(ref p, ref EndPointID))
                return false;
            if (!ParseProtocol<PlayerDBData>(ref p, out playerDBData))
                return false;

            return true;
        }
    }
}
