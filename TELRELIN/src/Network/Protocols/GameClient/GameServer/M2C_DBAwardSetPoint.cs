/*
 * A server message that carries a list of award set-point records. The list follows the optional
 * ID and the ProtocolBase members in binary, and in text it follows an optional braced base part,
 * rendered by ArrayToString. Packing and unpacking use the same array helpers in the same
 * position.
 */
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 返回奖励关卡设置
    /// </summary>
    public class M2C_DBAwardSetPoint : ProtocolBase
    {
        /// <summary>
        /// Starts as an empty array rather than null.
        /// </summary>
        public DB_AWARDSETPOINT_DATA[] DBAwardSetPoints = new DB_AWARDSETPOINT_DATA[0];

        public M2C_DBAwardSetPoint()
        {
            this.ID = ProtocolID.M2C_DBAwardSetPoint;
        }

        static public M2C_DBAwardSetPoint Load(byte[] UnpackData)
        {
            M2C_DBAwardSetPoint mySelf = new M2C_DBAwardSetPoint();

            mySelf.Unpack(UnpackData);

            return mySelf;
        }

        static public M2C_DBAwardSetPoint Load(string p)
        {
            M2C_DBAwardSetPoint mySelf = new M2C_DBAwardSetPoint();

            mySelf.Parse(p);

            return mySelf;
        }

        public override void DefaultPack(bool packID)
        {
            BinaryPacker Packer;

            Packer = new BinaryPacker();

            // The optional ID comes first, and the reader's unpackID flag must match.
            if (packID) Packer.PackU32((uint)ID);

            this.PackMembers(ref Packer);

            Data = Packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
        {         

            base.PackMembers(ref packer);

            // The list is the only member after the base fields; PackArray handles how its
            // elements are encoded.
            packer.PackArray(DBAwardSetPoints);

        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker;

            Unpacker = new BinaryUnpacker(UnpackData);

            if (unpackID) ID = (ProtocolID)Unpacker.GetU32();

            this.UnpackMembers(ref Unpacker);

            this.UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);

            // The decoded array replaces the field as a whole; it is never merged with what the
            // field held before.
            DBAwardSetPoints = Unpacker.GetArray_ProtocolBase<DB_AWARDSETPOINT_DATA>();

        }

        public override string DefaultToString()
        {

            string Result = base.DefaultToString();
            if (Result != "") Result = "{" + Result + "},";

            // The list text ends with a comma, like every field in these messages.
            Result += ArrayToString(DBAwardSetPoints) + ",";

            return Result;
        }

        public override bool DefaultParse(ref string p)
        {
            // Empty text succeeds and keeps the current list.
            if (p == "") return true;

            if (p[0] == '{')
            {
                string tmp = p.Substring(1);
                if (base.DefaultParse(ref tmp))
                {
                    int offset = tmp.IndexOf("},");
                    if (offset >= 0) p = tmp.Substring(offset + 2);
                }
            }

            // The list comes back through an out parameter, which replaces the previous array.
            if (!ParseArray<DB_AWARDSETPOINT_DATA>(ref p, out DBAwardSetPoints)) return false;

            return true;
        }
    }
}
