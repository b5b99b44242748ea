/*
 * Wraps a single SamplePlayerData record in a protocol message. The message can be packed to a
 * binary buffer, optionally prefixed by its message ID, and rebuilt from one. It can also be
 * printed to and parsed from a comma-separated text form. Each direction handles the base class's
 * members first and then the record, so both layouts are the base part followed by one nested
 * record.
 */
using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    //刷新公会成员简略人物数据(MapServer->AccountServer)
    public class M2A_UpdateGuildMemberPlayer : ProtocolBase
    {
        /// <summary>
        /// Initialised to an empty record so that DefaultToString does not throw on a message whose
        /// data was never filled in.
        /// </summary>
        public SamplePlayerData dbSamplePlayerData = new SamplePlayerData();
        public M2A_UpdateGuildMemberPlayer()
            : base()
        {
            ID = ProtocolID.M2A_UpdateGuildMemberPlayer;
        }

        static public M2A_UpdateGuildMemberPlayer Load(byte[] UnpackData)
        {
            M2A_UpdateGuildMemberPlayer retval = new M2A_UpdateGuildMemberPlayer();
            retval.Unpack(UnpackData);
            return retval;
        }

        static public M2A_UpdateGuildMemberPlayer Load(string p)
        {
            M2A_UpdateGuildMemberPlayer retval = new M2A_UpdateGuildMemberPlayer();
            retval.Parse(p);
            return retval;
        }

        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID)
                packer.PackU32((UInt32)(ID));
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.PackProtocolBase(dbSamplePlayerData, false);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);

            if (unpackID)
                this.ID = (ProtocolID)Unpacker.GetU32();

            UnpackMembers(ref Unpacker);
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            // Uses the same false flag as PackMembers, so reading mirrors writing.
            dbSamplePlayerData = Unpacker.GetProtocolBase<SamplePlayerData>(false);
        }

        public override string DefaultToString()
        {
            string ret = base.DefaultToString();
            if (ret != "") ret = "{" + ret + "},";
            // The record is wrapped in its own braces, so with an empty base part the whole text
            // is "{" plus the record text plus "},".
            ret = ret + "{" + dbSamplePlayerData.ToString() + "},";

            return ret;
        }

        public override bool DefaultParse(ref string p)
        {
            if (p == "") return true;
            if (p[0] == '{')
            {
                string s = p.Substring(1);
                if (base.DefaultParse(ref s))
                {
                    int idx = s.IndexOf("},");
                    if (idx >= 0)
                        p = s.Substring(idx + 2);
                }
            }
            // This message has no fields after the record, so whatever the record parser leaves in
            // p stays there.
            if (false == ParseProtocol<SamplePlayerData>(ref p, out dbSamplePlayerData)) return false;

            return true;
        }

    }
}
