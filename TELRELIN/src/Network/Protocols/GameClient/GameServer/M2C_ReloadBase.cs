/*
 * Holds the lists sent to a client on reload: new friends, new friend checks, del_friends as plain
 * strings, new mails, governments and activities. It converts them to and from a binary buffer and
 * comma-separated text. M2C_Reload derives from it and calls its PackMembers, UnpackMembers,
 * DefaultToString and DefaultParse before handling its own fields, so this class's field order
 * also forms the leading part of the derived message. Each method walks the six arrays in the same
 * order after the base class members.
 */
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class M2C_ReloadBase : ProtocolBase
    {
        public M2C_ReloadBase()
            : base()
        {
            // A derived constructor runs after this one and replaces the ID, so this value holds
            // only for a plain M2C_ReloadBase instance.
            ID = ProtocolID.M2C_ReloadBase;
        }

        public static M2C_ReloadBase Load(byte[] UnpackData)
        {
            M2C_ReloadBase result = new M2C_ReloadBase();
            result.Unpack(UnpackData);
            return result;
        }

        public static M2C_ReloadBase Load(string p)
        {
            M2C_ReloadBase result = new M2C_ReloadBase();
            result.Parse(p);
            return result;
        }

        /// <summary>
        /// All six arrays start empty, not null. Unpack or Parse later replaces them with arrays of
        /// whatever length arrives.
        /// </summary>
        public DB_FRIEND_DATA[] new_friends = new DB_FRIEND_DATA[0];

        public M2C_DB_CHECKFRIEND_DATA[] new_check_friends = new M2C_DB_CHECKFRIEND_DATA[0];

        public string[] del_friends = new string[0];

        public M2C_DB_MAIL_DATA[] new_mails = new M2C_DB_MAIL_DATA[0];

        public DB_GOVERNMENT_DATA[] new_governments = new DB_GOVERNMENT_DATA[0];

        public DB_ACTIVITY_DATA[] new_activities = new DB_ACTIVITY_DATA[0];
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            // The 32-bit ID is written only when packID is true, and DefaultUnpack must get the
            // same choice through unpackID.
            if (packID)
                packer.PackU32((uint)ID);
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);

            packer.PackArray(new_friends);
            packer.PackArray(new_check_friends);

            // del_friends is a string array, so it goes through the string overloads
            // (GetArray_string and the non-generic ParseArray) rather than the element-message
            // ones.
            packer.PackArray(del_friends);

            packer.PackArray(new_mails);

            packer.PackArray(new_governments);

            packer.PackArray(new_activities);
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

            // The read order must match PackMembers exactly. Nothing marks which array is which,
            // so a missing or extra array shifts every read after it.
            new_friends = Unpacker.GetArray_ProtocolBase<DB_FRIEND_DATA>();
            new_check_friends = Unpacker.GetArray_ProtocolBase<M2C_DB_CHECKFRIEND_DATA>();

            del_friends = Unpacker.GetArray_string();
            new_mails = Unpacker.GetArray_ProtocolBase<M2C_DB_MAIL_DATA>();
            new_governments = Unpacker.GetArray_ProtocolBase<DB_GOVERNMENT_DATA>();
            new_activities = Unpacker.GetArray_ProtocolBase<DB_ACTIVITY_DATA>();
        }
        public override string DefaultToString()
        {
            string ret = base.DefaultToString();
            if (ret != "")
                ret = "{" + ret + "},";

            // Each array is printed by ArrayToString and followed by a comma, in the same order as
            // the binary form.
            ret += ArrayToString(new_friends) + ",";
            ret += ArrayToString(new_check_friends) + ",";

            ret += ArrayToString(del_friends) + ",";

            ret += ArrayToString(new_mails) + ",";

            ret += ArrayToString(new_governments) + ",";

            ret += ArrayToString(new_activities) + ",";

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
            // Each ParseArray takes the next array from p. Because the fields are out parameters,
            // each call assigns its field even when it returns false, and the first failure stops
            // the parse.
            if (!ParseArray<DB_FRIEND_DATA>(ref p, out new_friends))
                return false;
            if (!ParseArray<M2C_DB_CHECKFRIEND_DATA>(ref p, out new_check_friends))
                return false;
            if (!ParseArray(ref p, out del_friends))
                return false;
            if (!ParseArray<M2C_DB_MAIL_DATA>(ref p, out new_mails))
                return false;
            if (!ParseArray<DB_GOVERNMENT_DATA>(ref p, out new_governments))
                return false;
            if (!ParseArray<DB_ACTIVITY_DATA>(ref p, out new_activities))
                return false;

            return true;

        }
    }
}
