/*
 * Holds one array of unsigned reward IDs as a protocol message with binary and text forms, and
 * that array is the only member handled after the base members.
 */
using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	public class M2C_GetMiningAreaReward : ProtocolBase
	{
		/// <summary>
		/// Initialised to an empty array so a new message never holds null here; unpacking assigns
		/// a fresh array from GetArray_uint32.
		/// </summary>
		public uint[] unMiningAreaRewardIDs = new uint[0];		//领过奖励的矿特ID
		
		public M2C_GetMiningAreaReward()
		{
			this.ID = ProtocolID.M2C_GetMiningAreaReward;
		}
		public static M2C_GetMiningAreaReward Load( byte[] UnpackData )
		{
			M2C_GetMiningAreaReward pMsg = new M2C_GetMiningAreaReward();
			pMsg.Unpack( UnpackData );
			return pMsg;
		}
		public static M2C_GetMiningAreaReward Load( string p )
		{
			M2C_GetMiningAreaReward pMsg = new M2C_GetMiningAreaReward();
			pMsg.Parse( p );
			return pMsg;
		}
		
		public override void DefaultPack(bool packID)
		{
			BinaryPacker packer = new BinaryPacker();
			if(packID)
				packer.PackU32((uint)ID);
			PackMembers( ref packer );
			this.Data = packer.GetBuffer();
		}
		
		public override void PackMembers ( ref BinaryPacker packer )
		{
			base.PackMembers ( ref packer );
			// PackArray writes the whole array in one call, and GetArray_uint32 in UnpackMembers
			// must read it back with the same element type or the layout breaks.
			packer.PackArray(unMiningAreaRewardIDs);
		}
		
		public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
			if(unpackID)
				this.ID = (ProtocolID)unpacker.GetU32();
			
			UnpackMembers(ref unpacker);
			UnpackedIndex = unpacker.Index;
		}
		
		public override void UnpackMembers ( ref BinaryUnpacker Unpacker )
		{
			base.UnpackMembers ( ref Unpacker );
			unMiningAreaRewardIDs = Unpacker.GetArray_uint32();
		}
		
		public override string DefaultToString()
		{
			string str = base.DefaultToString();
			if(str != "")
				str = "{" + str + "},";
			// The array text comes from ProtocolBase.ArrayToString and is followed by the same
			// trailing comma that scalar fields use.
			str = str + ProtocolBase.ArrayToString( unMiningAreaRewardIDs ) + ",";
			return str;
		}
		
		public override bool DefaultParse(ref string p)
		{
			if(p == "")
				return true;
			
			if(p[0] == '{')
			{
				string ss = p.Substring(1);
				if(base.DefaultParse(ref ss))
				{
					int head = ss.IndexOf("},");
					if(head >= 0)
						p = ss.Substring(head + 2);
				}
			}
			
			if( !ParseArray(ref p, out unMiningAreaRewardIDs) )
				return false;
			
			return true;
		}
	}
}
