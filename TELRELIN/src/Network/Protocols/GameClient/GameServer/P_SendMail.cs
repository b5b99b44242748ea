/*
 * Message classes for a mail-sending exchange. The first carries a 64-bit login_id and a nested
 * M2C_DB_MAIL_DATA record, the second adds a success flag and message text to the same pair, and
 * the third carries only the flag and the text. They share the pattern of the other protocol
 * classes: the constructor sets the ID, DefaultPack can write an optional 32-bit ID header, and
 * members are packed after the base fields in one order that UnpackMembers, DefaultToString and
 * DefaultParse repeat.
 */
using System;



//管理员发送邮件
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	/// <summary>
	/// Carries a login_id and one mail record, which PackMembers writes in that order.
	/// </summary>
	public class M2A_SendMail : ProtocolBase
	{
	    public long login_id;
		/// <summary>
		/// Mail has no initializer, and DefaultToString calls Mail.ToString(), so Mail must be
		/// assigned before this object is converted to text.
		/// </summary>
		public M2C_DB_MAIL_DATA Mail;
		public M2A_SendMail():base()
		{
			ID = ProtocolID.M2A_SendMail;
		}
		
		public static M2A_SendMail Load(byte[] UnpackData)
		{
			M2A_SendMail _o_ = new M2A_SendMail();
			_o_.Unpack(UnpackData);
			return _o_;
		}
		
		public static M2A_SendMail Load( string p)
		{
			M2A_SendMail _o_ = new M2A_SendMail();
			_o_.Parse(p);
			return _o_;
		}
		
		public override void DefaultPack(bool packID)
		{
			BinaryPacker packer = new BinaryPacker();
			if (packID) packer.PackU32((UInt32)ID);
			PackMembers(ref packer);
			Data = packer.GetBuffer();
		}
		
		/// <summary>
		/// login_id goes before the nested mail, and UnpackMembers reads them in that order.
		/// </summary>
		public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.Pack_int64(login_id);
            packer.PackProtocolBase(Mail);
        }
		
		public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
			if (unpackID)	ID = (ProtocolID)Unpacker.GetU32();
			UnpackMembers(ref Unpacker);
			UnpackedIndex = Unpacker.Index;
		}
		
		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
            login_id = Unpacker.Get_int64();
			Mail = Unpacker.GetProtocolBase<M2C_DB_MAIL_DATA>();
		}
		
		public override string DefaultToString()
		{
			string str = base.DefaultToString();
			if (str != "")	str = "{" + str + "},";
            // login_id is written in hex, so 16 becomes "10,".
            str = str + login_id.ToString("x") + ",";
			str = str + "{" + Mail.ToString() + "},";
			return str;
		}
		
		public override bool DefaultParse(ref string p)
		{
			if	(p == "")	return true;
			
			// 分离出基本部分
			if	(p[0] == '{')
			{
				string sBase = p.Substring(1);
				if	(base.DefaultParse(ref sBase))
				{
					int len = sBase.IndexOf("},");
					if	(len >= 0)
						p = sBase.Substring(len+2);
				}
			}
			if	(! ParseLong(ref p, ref login_id))	return false;
			// ParseProtocol fills Mail through an out parameter, so parsing text replaces any mail
			// set before.
			if	(! ParseProtocol<M2C_DB_MAIL_DATA>(ref p, out Mail)) return false;
			return true;
		}
	}
	// 管理服务器通知账号服务器发送邮件
	public class A2M_SendMail : ProtocolBase
	{
	    /// <summary>
	    /// Holds the same login_id and mail as the class above plus IsSuccess and Msg, but the wire
	    /// order differs: login_id, IsSuccess, Msg, and the mail last.
	    /// </summary>
	    public long login_id;
		/// <summary>
		/// Like Mail above, mail starts null and is dereferenced by DefaultToString.
		/// </summary>
		public M2C_DB_MAIL_DATA mail;
		public bool IsSuccess = false;
		public string Msg = "";
		public A2M_SendMail():base()
		{
			ID = ProtocolID.A2M_SendMail;
		}
		
		public static A2M_SendMail Load(byte[] UnpackData)
		{
			A2M_SendMail _o_ = new A2M_SendMail();
			_o_.Unpack(UnpackData);
			return _o_;
		}
		
		public static A2M_SendMail Load( string p)
		{
			A2M_SendMail _o_ = new A2M_SendMail();
			_o_.Parse(p);
			return _o_;
		}
		
		public override void DefaultPack(bool packID)
		{
			BinaryPacker packer = new BinaryPacker();
			if (packID) packer.PackU32((UInt32)ID);
			PackMembers(ref packer);
			Data = packer.GetBuffer();
		}
		
		/// <summary>
		/// Changing this order requires the same change in UnpackMembers, DefaultToString and
		/// DefaultParse.
		/// </summary>
		public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.Pack_int64(login_id);
            packer.Pack_boolean(IsSuccess);
            packer.Pack_string(Msg);
            packer.PackProtocolBase(mail);
        }
		
		public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
			if (unpackID)	ID = (ProtocolID)Unpacker.GetU32();
			UnpackMembers(ref Unpacker);
			UnpackedIndex = Unpacker.Index;
		}
		
		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			login_id = Unpacker.Get_int64();
			IsSuccess = Unpacker.Get_boolean();
			Msg = Unpacker.Get_string();
			mail = Unpacker.GetProtocolBase<M2C_DB_MAIL_DATA>();
		}
		
		public override string DefaultToString()
		{
			string str = base.DefaultToString();
			if (str != "")	str = "{" + str + "},";
			str = str + login_id.ToString("x") + ",";
			// The flag is written as "1," or "0,". With empty base text, login_id 16, success and
			// Msg "ok", the text begins "10,1,ok," followed by the mail in braces.
			str = str + (IsSuccess ? "1," : "0,");
			str = str + Msg + ",";
			str = str + "{" + mail.ToString() + "},";
			return str;
		}
		
		public override bool DefaultParse(ref string p)
		{
			if	(p == "")	return true;
			
			// 分离出基本部分
			if	(p[0] == '{')
			{
				string sBase = p.Substring(1);
				if	(base.DefaultParse(ref sBase))
				{
					int len = sBase.IndexOf("},");
					if	(len >= 0)
						p = sBase.Substring(len+2);
				}
			}
			if	(! ParseLong(ref p, ref login_id))	return false;
		    // ParseBool reads the flag in the position where DefaultToString writes "1" or "0".
		    if	(! ParseBool(ref p, ref IsSuccess))	return false;
		    if	(! ParseString(ref p, ref Msg))	return false;
			if	(! ParseProtocol<M2C_DB_MAIL_DATA>(ref p, out mail)) return false;
			return true;
		}
	}
	// 账号服务器通知游戏服务器
	public class M2C_SendMail : ProtocolBase
	{
		/// <summary>
		/// IsSuccess defaults to false and Msg to "", so a reply that is never filled packs as a
		/// failure with empty text.
		/// </summary>
		public bool IsSuccess = false;
		public string Msg = "";
		public M2C_SendMail():base()
		{
			ID = ProtocolID.M2C_SendMail;
		}
		
		public static M2C_SendMail Load(byte[] UnpackData)
		{
			M2C_SendMail _o_ = new M2C_SendMail();
			_o_.Unpack(UnpackData);
			return _o_;
		}
		
		public static M2C_SendMail Load( string p)
		{
			M2C_SendMail _o_ = new M2C_SendMail();
			_o_.Parse(p);
			return _o_;
		}
		
		public override void DefaultPack(bool packID)
		{
			BinaryPacker packer = new BinaryPacker();
			if (packID) packer.PackU32((UInt32)ID);
			PackMembers(ref packer);
			Data = packer.GetBuffer();
		}
		
		public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.Pack_boolean(IsSuccess);
            packer.Pack_string(Msg);
        }
		
		public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
		{
			BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
			if (unpackID)	ID = (ProtocolID)Unpacker.GetU32();
			UnpackMembers(ref Unpacker);
			UnpackedIndex = Unpacker.Index;
		}
		
		public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			IsSuccess = Unpacker.Get_boolean();
			Msg = Unpacker.Get_string();
		}
		
		public override string DefaultToString()
		{
			string str = base.DefaultToString();
			if (str != "")	str = "{" + str + "},";
			// With IsSuccess true, Msg "done" and empty base text, the result is "1,done,".
			str = str + (IsSuccess ? "1," : "0,");
			str = str + Msg + ",";
			return str;
		}
		
		public override bool DefaultParse(ref string p)
		{
			if	(p == "")	return true;
			
			// 分离出基本部分
			if	(p[0] == '{')
			{
				string sBase = p.Substring(1);
				if	(base.DefaultParse(ref sBase))
				{
					int len = sBase.IndexOf("},");
					if	(len >= 0)
						p = sBase.Substring(len+2);
				}
			}
		    if	(! ParseBool(ref p, ref IsSuccess))	return false;
		    if	(! ParseString(ref p, ref Msg))	return false;
			return true;
		}
	}
}
