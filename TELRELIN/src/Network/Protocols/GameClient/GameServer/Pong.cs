/*
 * Converts a reply message with one string field, act, between the binary wire form and
 * comma-separated text. act starts as pong, so a newly built reply packs and prints that value
 * without any field being set.
 */
using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class Pong : ProtocolBase
    {
        /// <summary>
        /// Unpacking or parsing replaces this value, while parsing an empty string keeps it.
        /// </summary>
        public string act = "pong";

        public Pong()
        {
            ID = ProtocolID.Pong;
        }
        public static Pong Load(byte[] UnpackData)
        {
            Pong data = new Pong();
            data.Unpack(UnpackData);
            return data;
        }
        public static Pong Load(string p)
        {
            Pong data = new Pong();
            data.Parse(p);
            return data;
        }

        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            // Whether the ID leads the buffer must match unpackID on the reading side.
            if (packID == true) packer.PackU32((uint)ID);
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.Pack_string(act);
        }
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID == true) ID = (ProtocolID)Unpacker.GetU32();
            UnpackMembers(ref Unpacker);
            // Records the reader's position after act.
            UnpackedIndex = Unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            act = Unpacker.Get_string();
        }
        public override string DefaultToString()
        {
            string res = base.DefaultToString();
            if (res != "")
                res = ("{" + res + "},");
            // With no base text, a default reply prints as pong followed by a comma.
            res = (res + "" + act + ",");
            return res;
        }
        public override bool DefaultParse(ref string p)
        {
            if (p == "") return true;
            // A {base}, prefix is skipped once the base has parsed it; otherwise p keeps the brace
            // when act is parsed.
            if (p[0] == '{')
            {
                string p2 = p.Substring(1);
                if (base.DefaultParse(ref p2) == true)
                {
                    int n = p2.IndexOf("},");
                    if (n >= 0)
                        p = p2.Substring(n + 2);
                }

            }
            if (ParseString(ref p, ref act) == false) return false;
            return true;
        }
    }
}//namespace TELRELIN.Network.Protocols.GameClient.GameServer
