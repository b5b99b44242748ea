/*
 * Carries an array of DB_FRIEND_DATA records under the M2C_FriendSendGift protocol ID. The array
 * converts to and from a binary buffer and a comma-separated text form. The binary path runs
 * DefaultPack into PackMembers, and DefaultUnpack into UnpackMembers. The text path runs
 * DefaultToString and DefaultParse. Both paths handle the base class's members before the array.
 */
using System;


using TELRELIN.Network.Protocols;
using TELRELIN;


namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	//----------------------------------------------------------------------------
	//! M2C_FriendSendGift (M->C,TCP)
	//----------------------------------------------------------------------------
	public class M2C_FriendSendGift : ProtocolBase
	{
        // Members
		public DB_FRIEND_DATA[] FriendSSendGift = new DB_FRIEND_DATA[0];        //好友赠送列表
         

		public M2C_FriendSendGift() : base()
		{
			ID = ProtocolID.M2C_FriendSendGift;
		}

        /// <summary>
        /// Creates a new instance and hands the buffer to the inherited Unpack. The instance is
        /// returned whatever that call does.
        /// </summary>
        public static M2C_FriendSendGift Load(byte[] UnpackData)
        {
            M2C_FriendSendGift package = new M2C_FriendSendGift();
            package.Unpack(UnpackData);
            return package;
        }

        public static M2C_FriendSendGift Load(string p)
        {
            M2C_FriendSendGift package = new M2C_FriendSendGift();
            package.Parse(p);
            return package;
        }


		// Functions
		#region Override.

        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();

            // When packID is set, the ID is written first as a 32-bit value. The reader must pass
            // a matching unpackID flag, or the array is read from the wrong offset.
            if (packID)
                packer.PackU32((uint)ID);

            PackMembers(ref packer);
				
            Data = packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);

			// Must stay in the same position as GetArray_ProtocolBase in UnpackMembers, after the
			// base members.
			packer.PackArray(this.FriendSSendGift);
		 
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

			this.FriendSSendGift = Unpacker.GetArray_ProtocolBase<DB_FRIEND_DATA>();
		    
        }


        public override string DefaultToString()
        {
            string str = base.DefaultToString();

            // A non-empty base part is wrapped as "{...},". DefaultParse uses the leading brace to
            // tell it apart from the array text.
            if (str != "")
                str = "{" + str + "},";
                
			str += ArrayToString(this.FriendSSendGift) + ",";
			 
            return str;
        }


        public override bool DefaultParse(ref string p)
        {
            // An empty string is accepted and leaves the array as it was.
            if (p == "")
                return true;

            if (p[0] == '{')
            {
                string tmp = p.Substring(1);
                if (base.DefaultParse(ref tmp))
                {
                    // Skips past the first "}," that follows the parsed base part. If
                    // base.DefaultParse fails, p is not moved and the array parse starts at the
                    // brace.
                    int tmpIdx = tmp.IndexOf("},");
                    if (tmpIdx >= 0)
                        p = tmp.Substring(tmpIdx + 2);
                }
            }

			if (!ProtocolBase.ParseArray<DB_FRIEND_DATA>(ref p, out this.FriendSSendGift))
				return false;
			    
            return true;
        }




		#endregion
	}

}
