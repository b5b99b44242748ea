/*
 * Wraps a field-less message and moves the ID and inherited members into a binary buffer or text
 * and back again. Load builds a fresh instance and calls Unpack or Parse on it. Pack and unpack
 * must stay mirror images of each other, and so must ToString and Parse.
 */
using TELRELIN.Network.Protocols.GameClient;
using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class A2M_ReloadServerValue : ProtocolBase
    {

        public A2M_ReloadServerValue()
        {
            this.ID = ProtocolID.A2M_ReloadServerValue;
        }

        static public A2M_ReloadServerValue Load(byte[] UnpackData)
        {

            // Each call yields a new object, so no state carries over from an earlier load.
            A2M_ReloadServerValue Protocal = new A2M_ReloadServerValue();
            Protocal.Unpack(UnpackData);

            return Protocal;
        }

        static public A2M_ReloadServerValue Load(string p)
        {

            A2M_ReloadServerValue Protocal = new A2M_ReloadServerValue();
            Protocal.Parse(p);

            return Protocal;
        }

        public override void DefaultPack(bool packID)
        {

            BinaryPacker packer = new BinaryPacker();

            if (packID)
                packer.PackU32((uint)this.ID);

            this.PackMembers(ref packer);
            Data = packer.GetBuffer();
        }


        public override void PackMembers(ref BinaryPacker packer)
        {

            base.PackMembers(ref packer);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);

            if (unpackID)
                this.ID = (ProtocolID)unpacker.GetU32();

            this.UnpackMembers(ref unpacker);

            UnpackedIndex = unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
        }


        public override string DefaultToString()
        {
            string ret = base.DefaultToString();

            if (ret != "")
            {
                // Base text is bracketed as {text}, so DefaultParse can recognise it and skip it.
                // An empty base adds nothing at all.
                ret = "{" + ret + "},";
            }

            return ret;
        }


        public override bool DefaultParse(ref String p)
        {
            if (p == "")
                return true;

            if (p[0] == '{')
            {
                // The base parser works on a copy without the opening brace. p moves past the
                // first '},' found in str as the base parser left it. p stays as it was if the
                // base parse fails or there is no '},'.
                String str = p.Substring(1);

                if (base.DefaultParse(ref str))
                {
                    int EndIndex = str.IndexOf("},");

                    if (EndIndex >= 0)
                        p = str.Substring(EndIndex + 2);
                }
            }

            return true;
        }
    };
};
