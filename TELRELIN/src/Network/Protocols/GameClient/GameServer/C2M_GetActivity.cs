/*
 * A request message with no fields of its own. Packing writes an optional 32-bit ID and then
 * whatever the base class adds. Unpacking reads the same items back in the same order. The two
 * Load helpers build an instance either from bytes or from the text form, where only the
 * brace-wrapped base part can appear.
 */
#pragma warning disable 1591

using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    //C2M_GetActivity
    public class C2M_GetActivity : ProtocolBase
    {
        public C2M_GetActivity()
        {
            // The constructor sets the ID that DefaultPack writes when packID is true.
            ID = ProtocolID.C2M_GetActivity;
        }

        public static C2M_GetActivity Load(byte[] UnpackData)
        {
            C2M_GetActivity p = new C2M_GetActivity();
            p.Unpack(UnpackData);
            return p;
        }

        public static C2M_GetActivity Load(string p)
        {
            C2M_GetActivity s = new C2M_GetActivity();
            s.Parse(p);

            return s;
        }

        public override void DefaultPack(bool packID)
        {
            BinaryPacker __pkR = new BinaryPacker();

            // The ID prefix is written only when packID is set. The reader must pass a matching
            // unpackID, or every later read is off by four bytes.
            if (packID) __pkR.PackU32((uint)ID);
            PackMembers(ref __pkR);


            Data = __pkR.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker __pkR = new BinaryUnpacker(UnpackData);

            if (unpackID) ID = (ProtocolID)__pkR.GetU32();
            UnpackMembers(ref __pkR);

            // UnpackedIndex keeps the unpacker's Index after the ID and base members are read.
            UnpackedIndex = __pkR.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
        }

        public override string DefaultToString()
        {
            string R = base.DefaultToString();
            if (R != "") R = "{" + R + "},";

            return R;
        }

        public override bool DefaultParse(ref string p)
        {
            // Empty text counts as success and leaves p unchanged.
            if (p == "") return true;
            if (p[0] == '{')
            {
                string _t = p.Substring(1);
                if (base.DefaultParse(ref _t))
                {
                    // Text resumes after the first "}," left once the base has parsed.
                    int _i = _t.IndexOf("},");
                    if (_i >= 0)
                        p = _t.Substring(_i + 2);
                }
            }

            return true;
        }
    }
}
