/*
 * A second request with no body of its own. Its bytes are just the optional ID plus the base
 * members. Its text is just the wrapped base string, so both Load helpers rebuild an instance
 * carrying nothing beyond its ID and base state.
 */
#pragma warning disable 1591

using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    //C2M_GetSetPointActivity
    public class C2M_GetSetPointActivity : ProtocolBase
    {
        public C2M_GetSetPointActivity()
        {
            // The fixed ID set here is the only thing that tells this request apart from the other
            // empty requests.
            ID = ProtocolID.C2M_GetSetPointActivity;
        }

        public static C2M_GetSetPointActivity Load(byte[] UnpackData)
        {
            C2M_GetSetPointActivity p = new C2M_GetSetPointActivity();
            p.Unpack(UnpackData);
            return p;
        }

        public static C2M_GetSetPointActivity Load(string p)
        {
            C2M_GetSetPointActivity s = new C2M_GetSetPointActivity();
            s.Parse(p);

            return s;
        }

        public override void DefaultPack(bool packID)
        {
            BinaryPacker __pkR = new BinaryPacker();

            // packID and the unpackID used on the reading side must agree. Otherwise the four ID
            // bytes are misread as member data.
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

            // UnpackedIndex records the unpacker's position once reading is finished.
            UnpackedIndex = __pkR.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
        }

        public override string DefaultToString()
        {
            string R = base.DefaultToString();
            // The base text is wrapped as {...}, only when it is not empty.
            if (R != "") R = "{" + R + "},";

            return R;
        }

        public override bool DefaultParse(ref string p)
        {
            if (p == "") return true;
            // A leading brace marks the base text. It is stripped, handed to the base, and p then
            // continues after the next "},".
            if (p[0] == '{')
            {
                string _t = p.Substring(1);
                if (base.DefaultParse(ref _t))
                {
                    int _i = _t.IndexOf("},");
                    if (_i >= 0)
                        p = _t.Substring(_i + 2);
                }
            }

            return true;
        }
    }
}
