/*
 * Extends the reload message with two 64-bit checksum values, one for each client platform named
 * by the fields. Every serializer first delegates to M2C_ReloadBase. The binary payload is
 * therefore the base's six arrays followed by android_crc and iphone_crc, and the text form is the
 * base's text inside braces followed by the two values in hex.
 */
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class M2C_Reload : M2C_ReloadBase
    {
        public M2C_Reload()
            : base()
        {
            // The base constructor has already set ID to M2C_ReloadBase. This overwrite makes the
            // derived ID the one that is packed and printed.
            ID = ProtocolID.M2C_Reload;
        }

        public static M2C_Reload Load(byte[] UnpackData)
        {
            M2C_Reload result = new M2C_Reload();
            result.Unpack(UnpackData);
            return result;
        }

        public static M2C_Reload Load(string p)
        {
            M2C_Reload result = new M2C_Reload();
            result.Parse(p);
            return result;
        }

        public ulong android_crc;

        public ulong iphone_crc;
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
            // The base arrays are written before the checksums, and UnpackMembers reads them in
            // the same order. Swapping the order on either side misaligns every read that follows.
            base.PackMembers(ref packer);

            packer.Pack_uint64(android_crc);

            packer.Pack_uint64(iphone_crc);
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

            android_crc = Unpacker.Get_uint64();

            iphone_crc = Unpacker.Get_uint64();
        }
        public override string DefaultToString()
        {
            string ret = base.DefaultToString();
            // The base text, which holds the six arrays, is wrapped as "{...}," so DefaultParse
            // can spot it by its leading brace.
            if (ret != "")
                ret = "{" + ret + "},";

            ret += android_crc.ToString("x") + ",";
            ret += iphone_crc.ToString("x") + ",";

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
            // Reached with p just past the base block, so the checksums come from the next two
            // comma-separated fields.
            if (!ParseULong(ref p, ref android_crc))
                return false;
            if (!ParseULong(ref p, ref iphone_crc))
                return false;

            return true;

        }
    }
}
