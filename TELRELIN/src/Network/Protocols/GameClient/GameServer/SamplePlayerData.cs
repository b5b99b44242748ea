/*
 * Holds a reduced player record of eight members as a protocol message, with the same binary and
 * text round trips as the fuller record, and builds one from a PlayerDBData through GetData. The
 * four conversion methods list the members in one shared order, ending with the login and logout
 * times.
 */
using System;
using System.Globalization;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	public class SamplePlayerData : ProtocolBase
	{
		public long login_id;   //玩家帐号的login id
	
		public string pInviteId = "";
	
		//玩家等级
		public byte cLevel;
	
		public string pName = "";
	
		public uint unChatPictureXID;
	
		public int lastUseParty;    //最近一次使用编队
	
		public DateTime dtLogin = DateTime.MinValue;
	
		public DateTime dtLogout = DateTime.MinValue;
		
		public SamplePlayerData()
		{
			this.ID = ProtocolID.SamplePlayerData;
		}
		public static SamplePlayerData Load( byte[] UnpackData )
		{
			SamplePlayerData pMsg = new SamplePlayerData();
			pMsg.Unpack( UnpackData );
			return pMsg;
		}
		public static SamplePlayerData Load( string p )
		{
			SamplePlayerData pMsg = new SamplePlayerData();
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
			packer.Pack_int64(login_id);
	
			packer.Pack_string(pInviteId);
	
			// cLevel is a single byte on the wire, unlike the int32 level in PlayerDBData, so
			// readers of this message get at most 255.
			packer.Pack_byte(cLevel);
	
			packer.Pack_string(pName);
	
			packer.Pack_uint32(unChatPictureXID);
	
			packer.Pack_int32(lastUseParty);
	
			packer.Pack_datetime(dtLogin);
	
			packer.Pack_datetime(dtLogout);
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
			login_id = Unpacker.Get_int64();
	
			pInviteId = Unpacker.Get_string();
	
			cLevel = Unpacker.Get_byte();
	
			pName = Unpacker.Get_string();
	
			unChatPictureXID = Unpacker.Get_uint32();
	
			lastUseParty = Unpacker.Get_int32();
	
			dtLogin = Unpacker.Get_datetime();
	
			dtLogout = Unpacker.Get_datetime();
		}
		
		public override string DefaultToString()
		{
			string str = base.DefaultToString();
			if(str != "")
				str = "{" + str + "},";
			str = str + ((long)login_id).ToString("x") + ",";
			str = str + pInviteId + ",";
			// The byte is printed as hex like the wider integers, so a level of 12 appears as c.
			str = str + ((byte)cLevel).ToString("x") + ",";
			str = str + pName + ",";
			str = str + ((uint)unChatPictureXID).ToString("x") + ",";
			str = str + ((int)lastUseParty).ToString("x") + ",";
			// Times print to whole seconds in the invariant yyyy/MM/dd HH:mm:ss pattern, so
			// DateTime.MinValue appears as 0001/01/01 00:00:00.
			str = str + dtLogin.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture) + ",";
			str = str + dtLogout.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture) + ",";
			return str;
		}
		
		public override bool DefaultParse(ref string p)
		{
			if(p == "")
				return true;
			
			if(p[0] == '{')
			{
				string ss = p.Substring(1);
				// Only when base.DefaultParse succeeds on the text after the brace, and a "}," is
				// found, does p move past the base section.
				if(base.DefaultParse(ref ss))
				{
					int head = ss.IndexOf("},");
					if(head >= 0)
						p = ss.Substring(head + 2);
				}
			}
			
			if( !ParseLong(ref p, ref login_id) )
				return false;
	
			if( !ParseString(ref p, ref pInviteId) )
				return false;
	
			if( !ParseByte(ref p, ref cLevel) )
				return false;
	
			if( !ParseString(ref p, ref pName) )
				return false;
	
			if( !ParseUInt(ref p, ref unChatPictureXID) )
				return false;
	
			if( !ParseInt(ref p, ref lastUseParty) )
				return false;
	
			if( !ParseTime(ref p, ref dtLogin) )
				return false;
	
			if( !ParseTime(ref p, ref dtLogout) )
				return false;
	
			return true;
		}
		
		/// <summary>
		/// Copies selected members from the full record into a new message, which is returned
		/// without being packed.
		/// </summary>
		public static SamplePlayerData GetData(PlayerDBData dbPlayerData)
		{
			SamplePlayerData data = new SamplePlayerData();
			data.login_id = dbPlayerData.login_id;
			data.pInviteId = dbPlayerData.pInviteId;
			// The int level is cast down to a byte, which in the default unchecked context keeps
			// only the low eight bits, so level 300 becomes 44.
			data.cLevel = (byte)dbPlayerData.iLevel;
			data.pName = dbPlayerData.pName;
			data.unChatPictureXID = dbPlayerData.nChatPicXid;
			data.dtLogin = dbPlayerData.dtLogin;
			// lastUseParty is not assigned here and stays 0 in the returned message.
			data.dtLogout = dbPlayerData.dtLogout;
			return data;
		}
	}
}
