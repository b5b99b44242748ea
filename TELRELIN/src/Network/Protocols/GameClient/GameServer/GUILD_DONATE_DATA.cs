/*
 * Describes a donation by two one-byte codes, a coin type and a donation target, and moves them to
 * and from a binary buffer and comma-separated text. The nested enums give names to the codes, but
 * the fields store plain bytes, so this class's code does not reject values outside the enums.
 * Both conversions handle coin type before donate type, after the base members.
 */
using System;
using TELRELIN.Network;
using TELRELIN.Network.Protocols;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class GUILD_DONATE_DATA : ProtocolBase
    {
        #region Variables

        /// <summary>
        /// Codes for how the donation is paid; None (0) is the value a new instance starts with.
        /// </summary>
        public enum CoinType : byte
        {
            None = 0,

            Money = 1,
            Point = 2,
        }
        /// <summary>
        /// Codes for what the donation goes to; as with CoinType, zero is None and is the starting
        /// value.
        /// </summary>
        public enum DonateType : byte
        {
            None = 0,

            Guild = 1,
            Gym = 2,
            SlotMachine = 3,
            LittleGame = 4,
        }

        /// <summary>
        /// Stored as a byte rather than the enum type, so reading and writing use Pack_byte and
        /// Get_byte directly; to compare, cast it, as in (CoinType)coinTypeValue == CoinType.Point
        /// for a stored value of 2.
        /// </summary>
        public byte coinTypeValue = (byte)CoinType.None;
        public byte donateTypeValue = (byte)DonateType.None;

        #endregion Variables

        public GUILD_DONATE_DATA()
        {
            ID = ProtocolID.GUILD_DONATE_DATA;
        }
        public static GUILD_DONATE_DATA Load(byte[] UnpackData)
        {
            GUILD_DONATE_DATA theProtocol = new GUILD_DONATE_DATA();
            theProtocol.Unpack(UnpackData);
            return theProtocol;
        }
        public static GUILD_DONATE_DATA Load(string p)
        {
            GUILD_DONATE_DATA theProtocol = new GUILD_DONATE_DATA();
            theProtocol.Parse(p);
            return theProtocol;
        }
        #region Override Functions

        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID)
                packer.PackU32((UInt32)ID);
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            // Coin type is packed before donate type, and UnpackMembers reads them in the same
            // order; swapping either side would swap their meanings.
            packer.Pack_byte(coinTypeValue);
            packer.Pack_byte(donateTypeValue);
        }
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID)
                ID = (ProtocolID)unpacker.GetU32();
            UnpackMembers(ref unpacker);
            UnpackedIndex = unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
            coinTypeValue = (byte)Unpacker.Get_byte();
            donateTypeValue = (byte)Unpacker.Get_byte();
        }
        public override string DefaultToString()
        {
            string p = base.DefaultToString();
            if (p != "")
                p = "{" + p + "},";
            // Both bytes are printed in hexadecimal, so Money with SlotMachine gives "1,3,".
            p = p + coinTypeValue.ToString("x") + ",";
            p = p + donateTypeValue.ToString("x") + ",";
            return p;
        }
        public override bool DefaultParse(ref string p)
        {
            if (p == "")
                return true;

            if (p[0] == '{')
            {
                string theRemain = p.Substring(1);
                if (base.DefaultParse(ref theRemain))
                {
                    int idx = theRemain.IndexOf("},");
                    if (idx >= 0)
                        p = theRemain.Substring(idx + 2);
                }
            }
            // coinTypeValue is parsed first, to match DefaultToString; a failure returns false
            // before donateTypeValue is touched.
            if (!ParseByte(ref p, ref coinTypeValue))
                return false;
            if (!ParseByte(ref p, ref donateTypeValue))
                return false;

            return true;
        }
        #endregion
    }
}
