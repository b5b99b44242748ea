/*
 * A client request with no fields of its own. Its binary form holds only the optional 32-bit ID
 * and the ProtocolBase members. Its text form is the braced base part, or an empty string when
 * that part is empty.
 */
using System;


namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 充值活动拿奖励
    /// </summary>
    public class C2M_GetReleaseActivityChapterReward : ProtocolBase
    {
        public C2M_GetReleaseActivityChapterReward()
        {
            // The ID is all that sets this message apart once it is packed with packID true.
            this.ID = ProtocolID.C2M_GetReleaseActivityChapterReward;
        }
        static public C2M_GetReleaseActivityChapterReward Load(byte[] UnpackData)
        {
            C2M_GetReleaseActivityChapterReward mySelf = new C2M_GetReleaseActivityChapterReward();

            mySelf.Unpack(UnpackData);

            return mySelf;
        }

        static public C2M_GetReleaseActivityChapterReward Load(string p)
        {
            C2M_GetReleaseActivityChapterReward mySelf = new C2M_GetReleaseActivityChapterReward();

            mySelf.Parse(p);

            return mySelf;
        }

        /// <summary>
        /// The packed buffer holds at most the ID and what the base class writes, since PackMembers
        /// adds nothing.
        /// </summary>
        public override void DefaultPack(bool packID)
        {
            BinaryPacker Packer;

            Packer = new BinaryPacker();

            if (packID) Packer.PackU32((uint)ID);

            this.PackMembers(ref Packer);

            Data = Packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker;

            Unpacker = new BinaryUnpacker(UnpackData);

            // The ID is read only when unpackID matches the packID used by the writer.
            if (unpackID) ID = (ProtocolID)Unpacker.GetU32();

            this.UnpackMembers(ref Unpacker);

            this.UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
        }

        /// <summary>
        /// The result is empty or {base}, with no further fields.
        /// </summary>
        public override string DefaultToString()
        {

            string Result = base.DefaultToString();
            if (Result != "") Result = "{" + Result + "},";

            return Result;
        }
        /// <summary>
        /// Returns true whether or not a base section is present, because there are no fields to
        /// check.
        /// </summary>
        public override bool DefaultParse(ref string p)
        {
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
            return true;
        }
    }
}
