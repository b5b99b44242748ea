/*
 * Carries an account ID, a set of DB_MINERAL_WAR_DATA records and a list of reward IDs as one
 * protocol message that converts to and from a binary buffer and a comma-separated text form.
 * Packing, unpacking, printing and parsing each handle the base members first and then these three
 * in the same order, so all four methods must change together.
 */
using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	public class A2M_GetMiningAreaReward : ProtocolBase
	{
		public long lAccountID;
		/// <summary>
		/// Starts as a zero-length array rather than null, so a message packed or printed before
		/// assignment still has an array to write; unpacking and parsing replace it with a new
		/// array.
		/// </summary>
		public DB_MINERAL_WAR_DATA[] dbMineralWarDatas = new DB_MINERAL_WAR_DATA[0];
		public uint[] unMiningAreaRewardIDs = new uint[0];		//领过奖励的矿特ID
		
		public A2M_GetMiningAreaReward()
		{
			this.ID = ProtocolID.A2M_GetMiningAreaReward;
		}
		public static A2M_GetMiningAreaReward Load( byte[] UnpackData )
		{
			A2M_GetMiningAreaReward pMsg = new A2M_GetMiningAreaReward();
			pMsg.Unpack( UnpackData );
			return pMsg;
		}
		public static A2M_GetMiningAreaReward Load( string p )
		{
			A2M_GetMiningAreaReward pMsg = new A2M_GetMiningAreaReward();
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
			// The order of these writes is the wire order that UnpackMembers reads back, and
			// reordering either side shifts every later value.
			packer.Pack_int64( lAccountID );
			packer.PackArray(dbMineralWarDatas);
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
			lAccountID = Unpacker.Get_int64();
			dbMineralWarDatas = Unpacker.GetArray_ProtocolBase<DB_MINERAL_WAR_DATA>();
			unMiningAreaRewardIDs = Unpacker.GetArray_uint32();
		}
		
		public override string DefaultToString()
		{
			string str = base.DefaultToString();
			if(str != "")
				str = "{" + str + "},";
			// The account ID is written as lowercase hex with no prefix, so 255 appears as ff and
			// -1 as sixteen f digits.
			str = str + ((long)lAccountID).ToString("x") + ",";
			str = str + ProtocolBase.ArrayToString( dbMineralWarDatas ) + ",";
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
			
			if( !ParseLong(ref p, ref lAccountID) )
				return false;
			
			if( !ParseArray(ref p, out dbMineralWarDatas) )
				return false;
			
			if( !ParseArray(ref p, out unMiningAreaRewardIDs) )
				return false;
			
			return true;
		}
	}
}
