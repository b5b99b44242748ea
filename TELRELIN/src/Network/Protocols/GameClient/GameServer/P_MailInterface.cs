/*
 * Message classes that carry 64-bit mail unique IDs, either one at a time or as an array, plus two
 * reply classes that also carry three int32 counters, hero, item and equipment arrays, and nested
 * resource and point messages. Every class follows the same pattern on top of ProtocolBase. The
 * constructor stamps the class's ProtocolID, and PackMembers and UnpackMembers write and read the
 * fields in one fixed order after the base fields. DefaultPack and DefaultUnpack wrap that with an
 * optional 32-bit ID header. DefaultToString and DefaultParse produce and read a comma-separated
 * text form, with the base part in braces, walking the fields in the same order, so a field change
 * must be made in all four member methods together.
 */
using System;



//阅读邮件
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
	/// <summary>
	/// Request whose body after the base fields is a single int64 mail ID.
	/// </summary>
	public class C2M_ReadMail : ProtocolBase
	{
		public long lUniqueID;
		/// <summary>
		/// Setting ID here lets DefaultPack write the correct header without the caller assigning
		/// it.
		/// </summary>
		public C2M_ReadMail():base()
		{
			ID = ProtocolID.C2M_ReadMail;
		}
		
		/// <summary>
		/// Factory that creates an instance and passes the bytes to the inherited Unpack, returning
		/// the filled object.
		/// </summary>
		public static C2M_ReadMail Load(byte[] UnpackData)
		{
			C2M_ReadMail _o_ = new C2M_ReadMail();
			_o_.Unpack(UnpackData);
			return _o_;
		}
		
		/// <summary>
		/// Text counterpart of the byte factory: the string goes to the inherited Parse.
		/// </summary>
		public static C2M_ReadMail Load( string p)
		{
			C2M_ReadMail _o_ = new C2M_ReadMail();
			_o_.Parse(p);
			return _o_;
		}
		
		/// <summary>
		/// The ID is written as an unsigned 32-bit header only when packID is true, then the
		/// members follow, and the finished buffer is kept in Data. The reader must pass the same
		/// flag to DefaultUnpack, or it will read the header as field data or take field data as
		/// the header.
		/// </summary>
		public override void DefaultPack(bool packID)
		{
			BinaryPacker packer = new BinaryPacker();
			if (packID) packer.PackU32((UInt32)ID);
			PackMembers(ref packer);
			Data = packer.GetBuffer();
		}
		
		/// <summary>
		/// Base fields go first so that the base reader consumes them before lUniqueID, and
		/// UnpackMembers has to mirror this order exactly.
		/// </summary>
		public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.Pack_int64(lUniqueID);
        }
		
		/// <summary>
		/// After the members are read, UnpackedIndex records the unpacker's position, which gives
		/// how far into UnpackData this message reached.
		/// </summary>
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
			lUniqueID = Unpacker.Get_int64();
		}
		
		/// <summary>
		/// The ID is written as lowercase hex followed by a comma. For example, lUniqueID 255 with
		/// empty base text gives "ff,", and with base text "b," it gives "{b,},ff,"; a negative
		/// value such as -1 becomes "ffffffffffffffff".
		/// </summary>
		public override string DefaultToString()
		{
			string str = base.DefaultToString();
			if (str != "")	str = "{" + str + "},";
			str = str + lUniqueID.ToString("x") + ",";
			return str;
		}
		
		/// <summary>
		/// An empty string returns true and leaves the fields as they were. When the text opens
		/// with '{', the base parser works on the text after the brace and may advance it, and
		/// whatever follows the first "}," in what it leaves becomes the text for this class's own
		/// fields. A false result from any field parse is returned at once.
		/// </summary>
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
			// ParseLong takes p by ref and consumes from it, which is how each successive field
			// reads the next comma-separated value.
			if	(! ParseLong(ref p, ref lUniqueID))	return false;
			return true;
		}
	}
	// 邮件传输返回 //
	public class M2C_ReadMail : ProtocolBase
	{
		/// <summary>
		/// Reply with the same layout as the read request, one int64 after the base fields, so the
		/// two differ only in the ID set by the constructor.
		/// </summary>
		public long lUniqueID;
		public M2C_ReadMail():base()
		{
			ID = ProtocolID.M2C_ReadMail;
		}
		
		public static M2C_ReadMail Load(byte[] UnpackData)
		{
			M2C_ReadMail _o_ = new M2C_ReadMail();
			_o_.Unpack(UnpackData);
			return _o_;
		}
		
		public static M2C_ReadMail Load( string p)
		{
			M2C_ReadMail _o_ = new M2C_ReadMail();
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
            // Same single int64 as the request, kept in step with UnpackMembers below.
            packer.Pack_int64(lUniqueID);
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
			lUniqueID = Unpacker.Get_int64();
		}
		
		public override string DefaultToString()
		{
			string str = base.DefaultToString();
			if (str != "")	str = "{" + str + "},";
			str = str + lUniqueID.ToString("x") + ",";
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
			if	(! ParseLong(ref p, ref lUniqueID))	return false;
			return true;
		}
	}
	
	// 删除邮件传输 //
	public class C2M_DelMail : ProtocolBase
	{
		/// <summary>
		/// This request carries two int64 values, UniqID first and lUniqueID second, and the binary
		/// and text forms all keep that order. Swapping them in only one method would exchange the
		/// two values on the receiving side.
		/// </summary>
		public long UniqID;
		public long lUniqueID;
		public C2M_DelMail():base()
		{
			ID = ProtocolID.C2M_DelMail;
		}
		
		public static C2M_DelMail Load(byte[] UnpackData)
		{
			C2M_DelMail _o_ = new C2M_DelMail();
			_o_.Unpack(UnpackData);
			return _o_;
		}
		
		public static C2M_DelMail Load( string p)
		{
			C2M_DelMail _o_ = new C2M_DelMail();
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
            // UniqID is written before lUniqueID, matching UnpackMembers, DefaultToString and
            // DefaultParse.
            packer.Pack_int64(UniqID);
            packer.Pack_int64(lUniqueID);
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
			UniqID = Unpacker.Get_int64();
			lUniqueID = Unpacker.Get_int64();
		}
		
		public override string DefaultToString()
		{
			string str = base.DefaultToString();
			if (str != "")	str = "{" + str + "},";
			str = str + UniqID.ToString("x") + ",";
			str = str + lUniqueID.ToString("x") + ",";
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
			// Text is read in the same order DefaultToString writes it, UniqID first.
			if	(! ParseLong(ref p, ref UniqID))	return false;
			if	(! ParseLong(ref p, ref lUniqueID))	return false;
			return true;
		}
	}
	
	// 删除邮件返回 //
	public class M2C_DelMail : ProtocolBase
	{
		/// <summary>
		/// Reply with a single int64 after the base fields, like the read reply.
		/// </summary>
		public long lUniqueID;
		public M2C_DelMail():base()
		{
			ID = ProtocolID.M2C_DelMail;
		}
		
		public static M2C_DelMail Load(byte[] UnpackData)
		{
			M2C_DelMail _o_ = new M2C_DelMail();
			_o_.Unpack(UnpackData);
			return _o_;
		}
		
		public static M2C_DelMail Load( string p)
		{
			M2C_DelMail _o_ = new M2C_DelMail();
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
            packer.Pack_int64(lUniqueID);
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
			lUniqueID = Unpacker.Get_int64();
		}
		
		public override string DefaultToString()
		{
			string str = base.DefaultToString();
			if (str != "")	str = "{" + str + "},";
			str = str + lUniqueID.ToString("x") + ",";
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
			if	(! ParseLong(ref p, ref lUniqueID))	return false;
			return true;
		}
	}
	
	// 领取附件传输 //
	public class C2M_GetMailAward : ProtocolBase
	{
		/// <summary>
		/// Request with one int64 mail ID, laid out like the read and delete replies.
		/// </summary>
		public long lUniqueID;
		public C2M_GetMailAward():base()
		{
			ID = ProtocolID.C2M_GetMailAward;
		}
		
		public static C2M_GetMailAward Load(byte[] UnpackData)
		{
			C2M_GetMailAward _o_ = new C2M_GetMailAward();
			_o_.Unpack(UnpackData);
			return _o_;
		}
		
		public static C2M_GetMailAward Load( string p)
		{
			C2M_GetMailAward _o_ = new C2M_GetMailAward();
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
            packer.Pack_int64(lUniqueID);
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
			lUniqueID = Unpacker.Get_int64();
		}
		
		public override string DefaultToString()
		{
			string str = base.DefaultToString();
			if (str != "")	str = "{" + str + "},";
			str = str + lUniqueID.ToString("x") + ",";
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
			if	(! ParseLong(ref p, ref lUniqueID))	return false;
			return true;
		}
	}
	
	// 领取附件传输 //
	public class C2M_GetListMailAward : ProtocolBase
	{
		/// <summary>
		/// The array starts empty rather than null, so packing or converting a fresh instance has
		/// an array to work on.
		/// </summary>
		public long[] lUniqueIDs = new long[0];
		public C2M_GetListMailAward():base()
		{
			ID = ProtocolID.C2M_GetListMailAward;
		}
		
		public static C2M_GetListMailAward Load(byte[] UnpackData)
		{
			C2M_GetListMailAward _o_ = new C2M_GetListMailAward();
			_o_.Unpack(UnpackData);
			return _o_;
		}
		
		public static C2M_GetListMailAward Load( string p)
		{
			C2M_GetListMailAward _o_ = new C2M_GetListMailAward();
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
            // The array is written as one field, and UnpackMembers reads it back with
            // GetArray_int64, which replaces the field's array.
            packer.PackArray(lUniqueIDs);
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
			lUniqueIDs = Unpacker.GetArray_int64();
		}
		
		public override string DefaultToString()
		{
			string str = base.DefaultToString();
			if (str != "")	str = "{" + str + "},";
			// ArrayToString produces the array's text, and the comma after it separates it from
			// any later field.
			str = str + ArrayToString(lUniqueIDs) + ",";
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
			// ParseArray assigns lUniqueIDs through an out parameter, so parsing always replaces
			// the array that was there before.
			if	(!ParseArray(ref p, out lUniqueIDs))	return false;
			return true;
		}
	}
	
	// 领取附件返回 //
	public class M2C_GetMailAward : ProtocolBase
	{
		/// <summary>
		/// Reply fields: one mail ID, three int32 counters, four record arrays and two nested
		/// messages.
		/// </summary>
		public long lUniqueID;
		public int nPoint;
		public int nMoney;
		public int nReputation;
		/// <summary>
		/// All arrays start empty and the nested messages start as new instances, so a reply built
		/// without setting them still packs and converts to text.
		/// </summary>
		public DB_HERO_DATA[] heros = new DB_HERO_DATA[0];
		public DB_ITEM_DATA[] items = new DB_ITEM_DATA[0];
		public DB_ITEM_DATA[] getDbItemDatas = new DB_ITEM_DATA[0];
		public DB_EQUIP_DATA[] equips = new DB_EQUIP_DATA[0];
		public M2C_Resources Resources = new M2C_Resources();
		public M2C_UpdatePoint Points = new M2C_UpdatePoint();

		public M2C_GetMailAward():base()
		{
			ID = ProtocolID.M2C_GetMailAward;
		}
		
		public static M2C_GetMailAward Load(byte[] UnpackData)
		{
			M2C_GetMailAward _o_ = new M2C_GetMailAward();
			_o_.Unpack(UnpackData);
			return _o_;
		}
		
		public static M2C_GetMailAward Load( string p)
		{
			M2C_GetMailAward _o_ = new M2C_GetMailAward();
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
		/// Wire order is the ID, the three int32 counters, the heros, items, getDbItemDatas and
		/// equips arrays, then Resources and Points as nested messages. items and getDbItemDatas
		/// share the DB_ITEM_DATA type, so only their position tells them apart.
		/// </summary>
		public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
            packer.Pack_int64(lUniqueID);
            packer.Pack_int32(nPoint);
            packer.Pack_int32(nMoney);
            packer.Pack_int32(nReputation);
            packer.PackArray(heros);
            packer.PackArray(items);
            packer.PackArray(getDbItemDatas);
            packer.PackArray(equips);
            packer.PackProtocolBase(Resources);
            packer.PackProtocolBase(Points);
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
			lUniqueID = Unpacker.Get_int64();
			nPoint = Unpacker.Get_int32();
			nMoney = Unpacker.Get_int32();
			nReputation = Unpacker.Get_int32();
			// Each array and nested message read here replaces the field's default value.
			heros = Unpacker.GetArray_ProtocolBase<DB_HERO_DATA>();
			items = Unpacker.GetArray_ProtocolBase<DB_ITEM_DATA>();
			getDbItemDatas = Unpacker.GetArray_ProtocolBase<DB_ITEM_DATA>();
			equips = Unpacker.GetArray_ProtocolBase<DB_EQUIP_DATA>();
			Resources = Unpacker.GetProtocolBase<M2C_Resources>();
			Points = Unpacker.GetProtocolBase<M2C_UpdatePoint>();
		}
		
		/// <summary>
		/// Counters use hex like the ID, so nMoney 1000 is written "3e8,". The nested messages are
		/// written through their own ToString inside braces.
		/// </summary>
		public override string DefaultToString()
		{
			string str = base.DefaultToString();
			if (str != "") str = "{" + str + "},";
			str = str + lUniqueID.ToString("x") + ",";
			str = str + nPoint.ToString("x") + ",";
			str = str + nMoney.ToString("x") + ",";
			str = str + nReputation.ToString("x") + ",";
			str = str + ArrayToString(heros) + ",";
			str = str + ArrayToString(items) + ",";
			str = str + ArrayToString(getDbItemDatas) + ",";
			str = str + ArrayToString(equips) + ",";
			str = str + "{" + Resources.ToString() + "},";
			str = str + "{" + Points.ToString() + "},";
			return str;
		}
		
		public override bool DefaultParse(ref string p)
		{
			if (p == "")	return true;
			
			// 分离出基本部分
			if (p[0] == '{')
			{
				string sBase = p.Substring(1);
				if (base.DefaultParse(ref sBase))
				{
					int len = sBase.IndexOf("},");
					if (len >= 0)
						p = sBase.Substring(len+2);
				}
			}
			if	(! ParseLong(ref p, ref lUniqueID))	return false;
			if	(! ParseInt(ref p, ref nPoint))	return false;
			if	(! ParseInt(ref p, ref nMoney))	return false;
			if	(! ParseInt(ref p, ref nReputation))	return false;
			// ParseArray and ParseProtocol assign through out parameters, so each field reached is
			// replaced. Once a step returns false, the fields after it keep their earlier values.
			if	(! ParseArray<DB_HERO_DATA>(ref p, out heros))	return false;
			if	(! ParseArray<DB_ITEM_DATA>(ref p, out items))	return false;
			if	(! ParseArray<DB_ITEM_DATA>(ref p, out getDbItemDatas))	return false;
			if	(! ParseArray<DB_EQUIP_DATA>(ref p, out equips))	return false;
			if	(! ParseProtocol<M2C_Resources>(ref p, out Resources))	return false;
			if	(! ParseProtocol<M2C_UpdatePoint>(ref p, out Points))	return false;
			return true;
		}
	}
	
	// 领取附件返回 //
	public class M2C_GetListMailAward : ProtocolBase
	{
		/// <summary>
		/// Unlike the single-mail reply, this one starts with an array of IDs and puts equips
		/// before items, so the two reply layouts cannot be read as each other.
		/// </summary>
		public int nPoint;
		public int nMoney;
		public int nReputation;
		public long[] lUniqueIDs = new long[0];
		public DB_HERO_DATA[] heros = new DB_HERO_DATA[0];
		public DB_EQUIP_DATA[] equips = new DB_EQUIP_DATA[0];
		public DB_ITEM_DATA[] items = new DB_ITEM_DATA[0];
		public DB_ITEM_DATA[] getDbItemDatas = new DB_ITEM_DATA[0];
		public M2C_Resources Resources = new M2C_Resources();
		public M2C_UpdatePoint Points = new M2C_UpdatePoint();
	    /// <summary>
	    /// pNote defaults to "" and comes last in every form.
	    /// </summary>
	    public string pNote = "";

		public M2C_GetListMailAward():base()
		{
			ID = ProtocolID.M2C_GetListMailAward;
		}
		
		public static M2C_GetListMailAward Load(byte[] UnpackData)
		{
			M2C_GetListMailAward _o_ = new M2C_GetListMailAward();
			_o_.Unpack(UnpackData);
			return _o_;
		}
		
		public static M2C_GetListMailAward Load( string p)
		{
			M2C_GetListMailAward _o_ = new M2C_GetListMailAward();
			_o_.Parse(p);
			return _o_;
		}
		
		/// <summary>
		/// Same optional-header packing as the other classes.
		/// </summary>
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
            // Order is the IDs array, the three counters, then heros, equips, items and
            // getDbItemDatas, then the two nested messages and pNote. UnpackMembers reads them in
            // exactly this sequence.
            packer.PackArray(lUniqueIDs);
            packer.Pack_int32(nPoint);
            packer.Pack_int32(nMoney);
            packer.Pack_int32(nReputation);
            packer.PackArray(heros);
            packer.PackArray(equips);
            packer.PackArray(items);
            packer.PackArray(getDbItemDatas);
            packer.PackProtocolBase(Resources);
            packer.PackProtocolBase(Points);
            packer.Pack_string(pNote);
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
			// Reads mirror PackMembers one for one, and pNote is read last with Get_string.
			lUniqueIDs = Unpacker.GetArray_int64();
			nPoint = Unpacker.Get_int32();
			nMoney = Unpacker.Get_int32();
			nReputation = Unpacker.Get_int32();
			heros = Unpacker.GetArray_ProtocolBase<DB_HERO_DATA>();
			equips = Unpacker.GetArray_ProtocolBase<DB_EQUIP_DATA>();
			items = Unpacker.GetArray_ProtocolBase<DB_ITEM_DATA>();
			getDbItemDatas = Unpacker.GetArray_ProtocolBase<DB_ITEM_DATA>();
			Resources = Unpacker.GetProtocolBase<M2C_Resources>();
			Points = Unpacker.GetProtocolBase<M2C_UpdatePoint>();
			pNote = Unpacker.Get_string();
		}
		
		public override string DefaultToString()
		{
			string str = base.DefaultToString();
			if (str != "") str = "{" + str + "},";
			str = str + ArrayToString(lUniqueIDs) + ",";
			str = str + nPoint.ToString("x") + ",";
			str = str + nMoney.ToString("x") + ",";
			str = str + nReputation.ToString("x") + ",";
			str = str + ArrayToString(heros) + ",";
			str = str + ArrayToString(equips) + ",";
			str = str + ArrayToString(items) + ",";
			str = str + ArrayToString(getDbItemDatas) + ",";
			str = str + "{" + Resources.ToString() + "},";
			str = str + "{" + Points.ToString() + "},";
			// pNote goes into the text as it is, followed by a comma.
			str = str + pNote + ",";
			return str;
		}
		
		public override bool DefaultParse(ref string p)
		{
			if (p == "")	return true;
			
			// 分离出基本部分
			if (p[0] == '{')
			{
				string sBase = p.Substring(1);
				if (base.DefaultParse(ref sBase))
				{
					int len = sBase.IndexOf("},");
					if (len >= 0)
						p = sBase.Substring(len+2);
				}
			}
			if	(! ParseArray(ref p, out lUniqueIDs))	return false;
			if	(! ParseInt(ref p, ref nPoint))	return false;
			if	(! ParseInt(ref p, ref nMoney))	return false;
			if	(! ParseInt(ref p, ref nReputation))	return false;
			if	(! ParseArray<DB_HERO_DATA>(ref p, out heros))	return false;
			if	(! ParseArray<DB_EQUIP_DATA>(ref p, out equips))	return false;
			if	(! ParseArray<DB_ITEM_DATA>(ref p, out items))	return false;
			if	(! ParseArray<DB_ITEM_DATA>(ref p, out getDbItemDatas))	return false;
			if	(! ParseProtocol<M2C_Resources>(ref p, out Resources))	return false;
			if	(! ParseProtocol<M2C_UpdatePoint>(ref p, out Points))	return false;
		    // The note is parsed last, matching its position in DefaultToString.
		    if	(! ParseString(ref p, ref pNote))	return false;
			return true;
		}
	}
}
