/*
 * Carries a single 64-bit count, lFriendNumber, under the M2C_UPdateFriendNumber protocol ID. It
 * has a binary form, built by DefaultPack and PackMembers and read back by DefaultUnpack and
 * UnpackMembers. It also has a text form, handled by DefaultToString and DefaultParse. On both
 * paths the base class's members come before the count.
 */
using TELRELIN.Network.Protocols;


//----------------------------------------------------------------------------
//! M2C_UPdateFriendNumber (M->C,TCP)
//----------------------------------------------------------------------------
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class M2C_UPdateFriendNumber : ProtocolBase
    {
        // Members
		public long lFriendNumber;

        public M2C_UPdateFriendNumber() : base()
		{
			ID = ProtocolID.M2C_UPdateFriendNumber;
		}

        public static M2C_UPdateFriendNumber Load(byte[] UnpackData)
        {
            M2C_UPdateFriendNumber package = new M2C_UPdateFriendNumber();
            package.Unpack(UnpackData);
            return package;
        }

        /// <summary>
        /// Creates a new instance and hands the text to the inherited Parse. The instance is
        /// returned whatever that call does.
        /// </summary>
        public static M2C_UPdateFriendNumber Load(string p)
        {
            M2C_UPdateFriendNumber package = new M2C_UPdateFriendNumber();
            package.Parse(p);
            return package;
        }


		// Functions
		#region Override.

        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();

            // When packID is set, the ID goes first as a 32-bit value. DefaultUnpack must get the
            // same flag, or the count is read from the wrong offset.
            if (packID)
                packer.PackU32((uint)ID);

            PackMembers(ref packer);

            Data = packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);

            // Written as a full 64-bit value, and UnpackMembers reads it back with Get_int64.
            packer.Pack_int64(lFriendNumber);

        }

        public override void DefaultUnpack(byte[] UnpackData,bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);

            if (unpackID)
                this.ID = (ProtocolID)unpacker.GetU32();

            UnpackMembers(ref unpacker);

            // Keeps the unpacker's read position, so a caller can see how far into UnpackData this
            // message reached.
            UnpackedIndex = unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);

            lFriendNumber = Unpacker.Get_int64();
            
        }

        public override string DefaultToString()
        {
            string str = base.DefaultToString();

            if (str != "")
                str = "{" + str + "},";

            
            // Printed as lowercase hex. For example, 12 friends gives "c,", and a negative value
            // prints its 64-bit two's-complement form.
            str += this.lFriendNumber.ToString("x") + ",";
            
            return str;
        }

        public override bool DefaultParse(ref string p)
        {
            if (p == "")
                return true;

            // A leading brace marks the wrapped base part. After base.DefaultParse succeeds, p
            // moves past the first "}," so ParseLong starts at the count.
            if (p[0] == '{')
            {
                string tmp = p.Substring(1);
                if (base.DefaultParse(ref tmp))
                {
                    int tmpIdx = tmp.IndexOf("},");
                    if (tmpIdx >= 0)
                        p = tmp.Substring(tmpIdx + 2);
                }
            }

            
            // A failure here makes the parse return false.
            if (!ParseLong(ref p, ref lFriendNumber))
                return false;
            return true;
        }

		#endregion
    }
}
