/*
 * Wraps a single DB_MINERAL_WAR_DATA record as a protocol message, nesting the record's packed
 * bytes and its text inside this message's own binary and text forms.
 */
using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	public class M2C_MiningEventDestiny : ProtocolBase
	{
		/// <summary>
		/// Created up front so DefaultToString can call ToString on it before anything is unpacked
		/// or parsed.
		/// </summary>
		public DB_MINERAL_WAR_DATA dbMineralWarData = new DB_MINERAL_WAR_DATA();
		
		public M2C_MiningEventDestiny()
		{
			this.ID = ProtocolID.M2C_MiningEventDestiny;
		}
		public static M2C_MiningEventDestiny Load( byte[] UnpackData )
		{
			M2C_MiningEventDestiny pMsg = new M2C_MiningEventDestiny();
			pMsg.Unpack( UnpackData );
			return pMsg;
		}
		public static M2C_MiningEventDestiny Load( string p )
		{
			M2C_MiningEventDestiny pMsg = new M2C_MiningEventDestiny();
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
			// The false flag must match the one passed to GetProtocolBase in UnpackMembers, since
			// both sides have to agree on the nested record's layout.
			packer.PackProtocolBase( dbMineralWarData, false );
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
			dbMineralWarData = Unpacker.GetProtocolBase<DB_MINERAL_WAR_DATA>( false );
		}
		
		public override string DefaultToString()
		{
			string str = base.DefaultToString();
			if(str != "")
				str = "{" + str + "},";
			// The nested record's text is wrapped in braces so that its own commas stay grouped
			// apart from this message's field separators.
			str = str + "{" + this.dbMineralWarData.ToString() + "},";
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
			
			// ParseProtocol assigns the record through out, so the instance created at declaration
			// is replaced here.
			if( !ParseProtocol<DB_MINERAL_WAR_DATA>(ref p, out dbMineralWarData) )
				return false;
			
			return true;
		}
	}
}
