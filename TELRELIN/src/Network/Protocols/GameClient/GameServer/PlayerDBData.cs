/*
 * Holds one player record as a protocol message, made up of integer, long, string and time members
 * plus two nested DB_WORLDBOSS_DATA records. PackMembers, UnpackMembers, DefaultToString and
 * DefaultParse each visit the members in the same order, from login_id through
 * iReleaseActivityChapter. A new or moved field must therefore sit at the same position in all
 * four, or every later value shifts. The text form writes integers as lowercase hex, times to
 * whole seconds, and nested records inside braces.
 */
using System;
using System.Globalization;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	public class PlayerDBData : ProtocolBase
	{
		#region members
	
		public long login_id;   //玩家帐号产生 id
	
		/// <summary>
		/// Like the other string members except usedAssisters, this starts as an empty string
		/// rather than null.
		/// </summary>
		public string sAccount = "";
	
		public int iPoints; //玩家点数
	
		public int iFreePoints; //玩家赠送点数
	
		public int iTotalPoints;    //玩家充值获得的点数
	
		public int iTotalFreePoints;    //玩家赠送的点数
	
		public int iFriendPoint;    //玩家友情点数
	
		public int iMoney;  //爱心点数
	
		//玩家等级
		public int iLevel;
	
		//玩家经验
		public long lExp;
	
		public string pName = "";
	
		//行动力
		public int nAP;
	
		public long lLastAPTime;
	
		//拥有的额外的点
		public int nBonusAP;
	
		/// <summary>
		/// Time members default to DateTime.MinValue, which DefaultToString prints as 0001/01/01
		/// 00:00:00.
		/// </summary>
		public DateTime dtCreate = DateTime.MinValue;
	
		public DateTime dtLogin = DateTime.MinValue;
	
		public DateTime dtLogout = DateTime.MinValue;
	
		public DateTime dtInitiativeQuitGuild = DateTime.MinValue;
	
		public string pIPAddress = "";
	
		public long lLeader;
	
		public string pInviteId = "";
	
		public uint nChatPicXid;
	
		public uint nPlayerSkillID; //玩家技能珠id
	
		public string pIntro = "";
	
		public int nLastUseParty;   //最后一次使用的编队
	
		public long lTutorFlag; //教学标志
	
		public long lDrawFlag;  //领取标志
	
		/// <summary>
		/// Has no initializer, so it is null until unpacked, parsed or assigned; string
		/// concatenation in DefaultToString turns a null into empty text.
		/// </summary>
		public string usedAssisters;
	
		public int iActivityPoint;  //玩家活动点
	
		public DateTime dtActivityPointEndTime = DateTime.MinValue;
	
		public int iFightBossProb;
	
		public DateTime dtNextFightBossTime = DateTime.MinValue;
	
		public int iHeroExpand; //英雄扩展（租用）数
	
		public int iEquipExpand;    //装备扩展数
	
		/// <summary>
		/// Both nested records are created here so DefaultToString can call ToString on them before
		/// anything has been unpacked.
		/// </summary>
		public DB_WORLDBOSS_DATA WorldBoss = new DB_WORLDBOSS_DATA();
		
		public DB_WORLDBOSS_DATA ActivityWorldBoss = new DB_WORLDBOSS_DATA();
		
		public int iPVPCoin;
		
		public int iReleaseActivityChapter;
	
		#endregion
	
		public PlayerDBData()
		{
			this.ID = ProtocolID.PlayerDBData;
		}
		public static PlayerDBData Load( byte[] UnpackData )
		{
			PlayerDBData pMsg = new PlayerDBData();
			pMsg.Unpack( UnpackData );
			return pMsg;
		}
		public static PlayerDBData Load( string p )
		{
			PlayerDBData pMsg = new PlayerDBData();
			pMsg.Parse( p );
			return pMsg;
		}
		
		/// <summary>
		/// Builds the buffer in a fresh BinaryPacker and stores it in Data, replacing any earlier
		/// packed bytes; the optional leading ID must be matched by the unpackID flag on the
		/// reading side.
		/// </summary>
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
			// From here on the order of writes is the wire layout. UnpackMembers reads the same
			// types in the same sequence, and an int32 read where an int64 was written would
			// misalign every field after it.
			packer.Pack_int64(login_id);
	
			packer.Pack_string(sAccount);
	
			packer.Pack_int32(iPoints);
	
			packer.Pack_int32(iFreePoints);
	
			packer.Pack_int32(iTotalPoints);
	
			packer.Pack_int32(iTotalFreePoints);
	
			packer.Pack_int32(iFriendPoint);
	
			packer.Pack_int32(iMoney);
	
			packer.Pack_int32(iLevel);
	
			packer.Pack_int64(lExp);
	
			packer.Pack_string(pName);
	
			packer.Pack_int32(nAP);
	
			packer.Pack_int64(lLastAPTime);
	
			packer.Pack_int32(nBonusAP);
	
			packer.Pack_datetime(dtCreate);
	
			packer.Pack_datetime(dtLogin);
	
			packer.Pack_datetime(dtLogout);
	
			packer.Pack_datetime(dtInitiativeQuitGuild);
	
			packer.Pack_string(pIPAddress);
	
			packer.Pack_int64(lLeader);
	
			packer.Pack_string(pInviteId);
	
			packer.Pack_uint32(nChatPicXid);
	
			packer.Pack_uint32(nPlayerSkillID);
	
			packer.Pack_string(pIntro);
	
			packer.Pack_int32(nLastUseParty);
	
			packer.Pack_int64(lTutorFlag);
	
			packer.Pack_int64(lDrawFlag);
	
			packer.Pack_string(usedAssisters);
	
			packer.Pack_int32(iActivityPoint);
	
			packer.Pack_datetime(dtActivityPointEndTime);
	
			packer.Pack_int32(iFightBossProb);
	
			packer.Pack_datetime(dtNextFightBossTime);
	
			packer.Pack_int32(iHeroExpand);
	
			packer.Pack_int32(iEquipExpand);
	
			// The nested records are written inline with the false flag, and UnpackMembers passes
			// the same flag to GetProtocolBase for each of them.
			packer.PackProtocolBase(WorldBoss, false);
			packer.PackProtocolBase(ActivityWorldBoss, false);
			// Members after the nested records follow their bytes directly, so their position
			// depends on how much each record writes.
			packer.Pack_int32(iPVPCoin);
			packer.Pack_int32(iReleaseActivityChapter);
		}
		
		public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
			if(unpackID)
				this.ID = (ProtocolID)unpacker.GetU32();
			
			UnpackMembers(ref unpacker);
			// UnpackedIndex keeps the reader's position after iReleaseActivityChapter, the last
			// member.
			UnpackedIndex = unpacker.Index;
		}
		
		public override void UnpackMembers ( ref BinaryUnpacker Unpacker )
		{
			base.UnpackMembers ( ref Unpacker );
			login_id = Unpacker.Get_int64();
	
			sAccount = Unpacker.Get_string();
	
			iPoints = Unpacker.Get_int32();
	
			iFreePoints = Unpacker.Get_int32();
	
			iTotalPoints = Unpacker.Get_int32();
	
			iTotalFreePoints = Unpacker.Get_int32();
	
			iFriendPoint = Unpacker.Get_int32();
	
			iMoney = Unpacker.Get_int32();
	
			iLevel = Unpacker.Get_int32();
	
			lExp = Unpacker.Get_int64();
	
			pName = Unpacker.Get_string();
	
			nAP = Unpacker.Get_int32();
	
			lLastAPTime = Unpacker.Get_int64();
	
			nBonusAP = Unpacker.Get_int32();
	
			dtCreate = Unpacker.Get_datetime();
	
			dtLogin = Unpacker.Get_datetime();
	
			dtLogout = Unpacker.Get_datetime();
	
			dtInitiativeQuitGuild = Unpacker.Get_datetime();
	
			pIPAddress = Unpacker.Get_string();
	
			lLeader = Unpacker.Get_int64();
	
			pInviteId = Unpacker.Get_string();
	
			nChatPicXid = Unpacker.Get_uint32();
	
			nPlayerSkillID = Unpacker.Get_uint32();
	
			pIntro = Unpacker.Get_string();
	
			nLastUseParty = Unpacker.Get_int32();
	
			lTutorFlag = Unpacker.Get_int64();
	
			lDrawFlag = Unpacker.Get_int64();
	
			usedAssisters = Unpacker.Get_string();
	
			iActivityPoint = Unpacker.Get_int32();
	
			dtActivityPointEndTime = Unpacker.Get_datetime();
	
			iFightBossProb = Unpacker.Get_int32();
	
			dtNextFightBossTime = Unpacker.Get_datetime();
	
			iHeroExpand = Unpacker.Get_int32();
	
			iEquipExpand = Unpacker.Get_int32();
	
			// The records returned by GetProtocolBase replace the instances created at
			// declaration.
			WorldBoss = Unpacker.GetProtocolBase<DB_WORLDBOSS_DATA>( false );
			ActivityWorldBoss = Unpacker.GetProtocolBase<DB_WORLDBOSS_DATA>(false);
			iPVPCoin = Unpacker.Get_int32();
			
			iReleaseActivityChapter = Unpacker.Get_int32();
		}
		
		public override string DefaultToString()
		{
			string str = base.DefaultToString();
			// The base members' text, when there is any, is wrapped in braces so DefaultParse can
			// recognise it by the leading brace.
			if(str != "")
				str = "{" + str + "},";
			// Integer members are written as lowercase hex without a prefix; for example, a
			// login_id of 4096 becomes 1000.
			str = str + ((long)login_id).ToString("x") + ",";
			// String members are appended as they stand, with only the trailing comma as a
			// separator.
			str = str + sAccount + ",";
			str = str + ((int)iPoints).ToString("x") + ",";
			str = str + ((int)iFreePoints).ToString("x") + ",";
			str = str + ((int)iTotalPoints).ToString("x") + ",";
			str = str + ((int)iTotalFreePoints).ToString("x") + ",";
			str = str + ((int)iFriendPoint).ToString("x") + ",";
			str = str + ((int)iMoney).ToString("x") + ",";
			str = str + ((int)iLevel).ToString("x") + ",";
			str = str + ((long)lExp).ToString("x") + ",";
			str = str + pName + ",";
			str = str + ((int)nAP).ToString("x") + ",";
			str = str + ((long)lLastAPTime).ToString("x") + ",";
			str = str + ((int)nBonusAP).ToString("x") + ",";
			// Times use a fixed invariant-culture pattern with seconds as the finest unit, so a
			// time of 14:05:09.750 prints as 14:05:09 and the fraction is lost.
			str = str + dtCreate.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture) + ",";
			str = str + dtLogin.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture) + ",";
			str = str + dtLogout.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture) + ",";
			str = str + dtInitiativeQuitGuild.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture) + ",";
			str = str + pIPAddress + ",";
			str = str + ((long)lLeader).ToString("x") + ",";
			str = str + pInviteId + ",";
			str = str + ((uint)nChatPicXid).ToString("x") + ",";
			str = str + ((uint)nPlayerSkillID).ToString("x") + ",";
			str = str + pIntro + ",";
			str = str + ((int)nLastUseParty).ToString("x") + ",";
			str = str + ((long)lTutorFlag).ToString("x") + ",";
			str = str + ((long)lDrawFlag).ToString("x") + ",";
			str = str + usedAssisters + ",";
			str = str + ((int)iActivityPoint).ToString("x") + ",";
			str = str + dtActivityPointEndTime.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture) + ",";
			str = str + ((int)iFightBossProb).ToString("x") + ",";
			str = str + dtNextFightBossTime.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture) + ",";
			str = str + ((int)iHeroExpand).ToString("x") + ",";
			str = str + ((int)iEquipExpand).ToString("x") + ",";
			// Each nested record's own text is enclosed in braces so its commas stay grouped as
			// one member.
			str = str + "{" + WorldBoss.ToString() + "},";
			str = str + "{" + ActivityWorldBoss.ToString() + "},";
			str = str + ((int)iPVPCoin).ToString("x") + ",";
			str = str + ((int)iReleaseActivityChapter).ToString("x") + ",";
			return str;
		}
		
		public override bool DefaultParse(ref string p)
		{
			// An empty string is accepted as success and leaves every member at its current value.
			if(p == "")
				return true;
			
			// A leading brace means the text begins with the base members. base.DefaultParse reads
			// them from the text after the brace, and p is advanced past the "}," marker only if
			// that succeeds and the marker is found.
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
			
			// Parsing stops at the first helper that returns false; members before it have already
			// been assigned and those after it keep their values.
			if( !ParseLong(ref p, ref login_id) )
				return false;
	
			if( !ParseString(ref p, ref sAccount) )
				return false;
	
			if( !ParseInt(ref p, ref iPoints) )
				return false;
	
			if( !ParseInt(ref p, ref iFreePoints) )
				return false;
	
			if( !ParseInt(ref p, ref iTotalPoints) )
				return false;
	
			if( !ParseInt(ref p, ref iTotalFreePoints) )
				return false;
	
			if( !ParseInt(ref p, ref iFriendPoint) )
				return false;
	
			if( !ParseInt(ref p, ref iMoney) )
				return false;
	
			if( !ParseInt(ref p, ref iLevel) )
				return false;
	
			if( !ParseLong(ref p, ref lExp) )
				return false;
	
			if( !ParseString(ref p, ref pName) )
				return false;
	
			if( !ParseInt(ref p, ref nAP) )
				return false;
	
			if( !ParseLong(ref p, ref lLastAPTime) )
				return false;
	
			if( !ParseInt(ref p, ref nBonusAP) )
				return false;
	
			if( !ParseTime(ref p, ref dtCreate) )
				return false;
	
			if( !ParseTime(ref p, ref dtLogin) )
				return false;
	
			if( !ParseTime(ref p, ref dtLogout) )
				return false;
	
			if( !ParseTime(ref p, ref dtInitiativeQuitGuild) )
				return false;
	
			if( !ParseString(ref p, ref pIPAddress) )
				return false;
	
			if( !ParseLong(ref p, ref lLeader) )
				return false;
	
			if( !ParseString(ref p, ref pInviteId) )
				return false;
	
			if( !ParseUInt(ref p, ref nChatPicXid) )
				return false;
	
			if( !ParseUInt(ref p, ref nPlayerSkillID) )
				return false;
	
			if( !ParseString(ref p, ref pIntro) )
				return false;
	
			if( !ParseInt(ref p, ref nLastUseParty) )
				return false;
	
			if( !ParseLong(ref p, ref lTutorFlag) )
				return false;
	
			if( !ParseLong(ref p, ref lDrawFlag) )
				return false;
	
			if( !ParseString(ref p, ref usedAssisters) )
				return false;
	
			if( !ParseInt(ref p, ref iActivityPoint) )
				return false;
	
			if( !ParseTime(ref p, ref dtActivityPointEndTime) )
				return false;
	
			if( !ParseInt(ref p, ref iFightBossProb) )
				return false;
	
			if( !ParseTime(ref p, ref dtNextFightBossTime) )
				return false;
	
			if( !ParseInt(ref p, ref iHeroExpand) )
				return false;
	
			if( !ParseInt(ref p, ref iEquipExpand) )
				return false;
	
			// ParseProtocol assigns the nested records through out, replacing the instances
			// created at declaration.
			if(!ParseProtocol<DB_WORLDBOSS_DATA>(ref p, out WorldBoss))
				return false;
			if(!ParseProtocol<DB_WORLDBOSS_DATA>(ref p, out ActivityWorldBoss))
				return false;
			
			if( !ParseInt(ref p, ref iPVPCoin) )
				return false;
			
			// iReleaseActivityChapter is the last member in all four conversion methods, so
			// anything added after it in one method must be added last in the others too.
			if( !ParseInt(ref p, ref iReleaseActivityChapter) )
				return false;
			
			return true;
		}
	}
}
