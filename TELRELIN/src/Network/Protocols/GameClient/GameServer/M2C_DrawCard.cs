/*
 * Converts three message classes between their field values and two encodings: a binary form built
 * with BinaryPacker and BinaryUnpacker, and a comma-separated text form. In each class,
 * DefaultPack may first write the protocol ID as an unsigned 32-bit value, then calls PackMembers,
 * which writes the base members before the class's own fields in a fixed order. DefaultUnpack and
 * UnpackMembers read the values back in that same order. DefaultToString and DefaultParse use the
 * same order for text and wrap the base part in braces. Any field added to one of these four
 * methods must be added at the same position in the other three. The class with no fields of its
 * own carries only its ID and base members.
 */
using System;
using TELRELIN.Network;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    ///<summary>
    ///抽卡
    ///</summary>
    public class M2C_DrawCard : ProtocolBase
    {
		public Byte			DrawType			= 0;//抽类型0表示免费1表示免费招骑士2表示招骑士
		public UInt32		uTarget				= 0;//英雄目标	
		public Boolean		IsSkipEndTutorial	= false;//是否跳过新手教学

		//0:免费100：神将抽出2101:2104 骑士抽出
		public DB_HERO_DATA[]		heros		= new DB_HERO_DATA[0];//抽出的英雄数组
		public DB_HEROBOOK_DATA[] HeroBookList= new DB_HEROBOOK_DATA[0];//图鉴
		public DB_HERO_DATA[]		Repeatheros	= new DB_HERO_DATA[0];//英雄重复时，转换的英雄
		/// <summary>
		/// Packed as one nested record even when no extra hero applies, so a new message sends this
		/// default instance; unpacking replaces the reference with whatever GetProtocolBase
		/// returns.
		/// </summary>
		public DB_HERO_DATA			additionalDBHeroData = new DB_HERO_DATA();//额外一个英雄数据(保送类抽取需要额外一个英雄)
		public Boolean				isAdditionalHeroReapeat=false;//额外的英雄是否重复


		public DB_ITEM_DATA[]		ChangeItems	= new DB_ITEM_DATA[0];//换物品后的物品数组
		public DB_ITEM_DATA[]		Items		= new DB_ITEM_DATA[0];//抽出的物品数组 抽英雄的返回英雄 抽卷轴的返回卷轴
		public DB_ITEM_DATA[]		DrawItems	= new DB_ITEM_DATA[0];//抽到的卷轴或碎片

		public DB_EQUIP_DATA[]		DBEquips	= new DB_EQUIP_DATA[0];//抽到装备的详细数据 11.12
		public DB_EQUIP_DATA[]		DrawEquips	= new DB_EQUIP_DATA[0];//抽到装备 11.12
		
		public DB_ITEM_DATA[]		RedemptionItems= new DB_ITEM_DATA[0];//兑换的物品数组
       
        /// <summary>
        /// The ID is fixed per class, and it is the value DefaultPack writes first when packID is
        /// true.
        /// </summary>
        public M2C_DrawCard()
        {
            ID = ProtocolID.M2C_DrawCard;
        }

        /// <summary>
        /// Builds a new message and fills it from binary data through Unpack, then returns that
        /// instance.
        /// </summary>
        public static M2C_DrawCard Load( byte[] UnpackData )
		{
			M2C_DrawCard pd = new M2C_DrawCard();
            pd.Unpack(UnpackData);
			return pd;
		}

		/// <summary>
		/// Text counterpart of the binary Load, meant for strings in the form DefaultToString
		/// produces.
		/// </summary>
		public static M2C_DrawCard Load( string p )
		{
			M2C_DrawCard pd = new M2C_DrawCard();
		    pd.Parse(p);
			return pd;
        }

        /// <summary>
        /// Writing the ID is optional, so the reader must pass the same choice as unpackID to
        /// DefaultUnpack. Otherwise the ID is read as field data, or a field is read as the ID, and
        /// every later value is shifted.
        /// </summary>
        public override void DefaultPack(Boolean packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID)
                packer.PackU32((UInt32)ID);
            PackMembers(ref packer);
            Data = packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
        {
            // Base members come first, and UnpackMembers reads them first as well.
            base.PackMembers(ref packer);
			packer.Pack_byte(DrawType);
			packer.Pack_uint32(uTarget);
			packer.Pack_boolean(IsSkipEndTutorial);

			// Arrays and the nested record follow the three scalars in exactly the order
			// UnpackMembers reads them, so adding or moving a field means changing both methods at
			// the same position.
			packer.PackArray(heros);
			packer.PackArray(HeroBookList);
			packer.PackArray(Repeatheros);
			packer.PackProtocolBase(additionalDBHeroData);
			packer.Pack_boolean(isAdditionalHeroReapeat);

			packer.PackArray(ChangeItems);
			packer.PackArray(Items);
			packer.PackArray(DrawItems);


			packer.PackArray(DBEquips);
			packer.PackArray(DrawEquips);
			packer.PackArray(RedemptionItems);
        }

        public override void DefaultUnpack(Byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID)
                ID = (ProtocolID)unpacker.GetU32();
            UnpackMembers(ref unpacker);
            // UnpackedIndex keeps the reader position after the last member, so a caller can tell
            // where this message's data ended within UnpackData.
            UnpackedIndex = unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
			DrawType = Unpacker.Get_byte();
			uTarget	= Unpacker.Get_uint32();
			IsSkipEndTutorial = Unpacker.Get_boolean();
			heros = Unpacker.GetArray_ProtocolBase<DB_HERO_DATA>();
			HeroBookList = Unpacker.GetArray_ProtocolBase<DB_HEROBOOK_DATA>();
			Repeatheros = Unpacker.GetArray_ProtocolBase<DB_HERO_DATA>();
			additionalDBHeroData = Unpacker.GetProtocolBase<DB_HERO_DATA>();
			isAdditionalHeroReapeat = Unpacker.Get_boolean();

			ChangeItems = Unpacker.GetArray_ProtocolBase<DB_ITEM_DATA>();
			Items = Unpacker.GetArray_ProtocolBase<DB_ITEM_DATA>();
			DrawItems = Unpacker.GetArray_ProtocolBase<DB_ITEM_DATA>();


			DBEquips = Unpacker.GetArray_ProtocolBase<DB_EQUIP_DATA>();
			DrawEquips = Unpacker.GetArray_ProtocolBase<DB_EQUIP_DATA>();
			RedemptionItems = Unpacker.GetArray_ProtocolBase<DB_ITEM_DATA>();
		}
        /// <summary>
        /// The text form is the base part as {…}, when it is non-empty, then each field followed by
        /// a comma, with numbers in lowercase hex. For example, DrawType 2 and uTarget 255 give
        /// 2,ff,
        /// </summary>
        public override string DefaultToString()
        {
            string str = base.DefaultToString();
            if (str != "") str = "{" + str + "},";
			
			str += DrawType.ToString("x") + ",";
			str += uTarget.ToString("x") + ",";
			// Booleans are written as 1 or 0.
			str += IsSkipEndTutorial ? "1," : "0,";
			str += ProtocolBase.ArrayToString( heros ) + ",";
			str += ProtocolBase.ArrayToString( HeroBookList ) + ",";
			str += ProtocolBase.ArrayToString( Repeatheros ) + ",";
			// The nested record is wrapped in braces, the same way as the base part.
			str += "{" + additionalDBHeroData.ToString() + "},";
			str += isAdditionalHeroReapeat ? "1," : "0,";

			str += ProtocolBase.ArrayToString( ChangeItems ) + ",";
			str += ProtocolBase.ArrayToString( Items ) + ",";
			str += ProtocolBase.ArrayToString( DrawItems ) + ",";

			str += ProtocolBase.ArrayToString( DBEquips ) + ",";
			str += ProtocolBase.ArrayToString( DrawEquips ) + ",";
			str += ProtocolBase.ArrayToString( RedemptionItems ) + ",";
            return str;
        }
        /// <summary>
        /// Reads fields back in DefaultToString order and returns false at the first one that
        /// fails, leaving later fields unchanged. An empty string returns true without touching any
        /// field.
        /// </summary>
        public override Boolean DefaultParse(ref String p)
        {
            if (p == "") return true;
            // A leading brace marks the base part. Base parsing runs on the text after the brace,
            // and on success p moves past the first "},". If base parsing fails, p still starts
            // with the brace when field parsing begins.
            if (p[0] == '{')
            {
                string str = p.Substring(1);
                if (base.DefaultParse(ref str))
                {
                    int i = str.IndexOf("},");
                    if (i >= 0)
                        p = str.Substring(i + 2);
                }
            }

			// Each helper takes p by reference, and the calls run in the same order
			// DefaultToString writes the fields.
			if( !ProtocolBase.ParseByte( ref p, ref DrawType ) ) return false;
			if( !ProtocolBase.ParseUInt( ref p, ref uTarget ) ) return false;
			if( !ProtocolBase.ParseBool( ref p, ref IsSkipEndTutorial ) ) return false;
			if( !ProtocolBase.ParseArray<DB_HERO_DATA>( ref p, out heros ) ) return false;
			if( !ProtocolBase.ParseArray<DB_HEROBOOK_DATA>( ref p, out HeroBookList ) ) return false;
			if( !ProtocolBase.ParseArray<DB_HERO_DATA>( ref p, out Repeatheros ) ) return false;
			if( !ProtocolBase.ParseProtocol<DB_HERO_DATA>( ref p, out additionalDBHeroData ) ) return false;
			if( !ProtocolBase.ParseBool( ref p, ref isAdditionalHeroReapeat ) ) return false;
			if( !ProtocolBase.ParseArray<DB_ITEM_DATA>( ref p, out ChangeItems ) ) return false;
			if( !ProtocolBase.ParseArray<DB_ITEM_DATA>( ref p, out Items ) ) return false;
			if( !ProtocolBase.ParseArray<DB_ITEM_DATA>( ref p, out DrawItems ) ) return false;

			if( !ProtocolBase.ParseArray<DB_EQUIP_DATA>( ref p, out DBEquips ) ) return false;
			if( !ProtocolBase.ParseArray<DB_EQUIP_DATA>( ref p, out DrawEquips ) ) return false;
			if( !ProtocolBase.ParseArray<DB_ITEM_DATA>( ref p, out RedemptionItems ) ) return false;
			return true;
        }
    }
	///<summary>
	///服务器更新UP抽卡数据
	///</summary>
	public class A2M_UpdataDrawUp : ProtocolBase
	{
		/// <summary>
		/// This message has no fields of its own: its binary form is the optional ID plus the base
		/// members, and its text form is only the braced base part.
		/// </summary>
		public A2M_UpdataDrawUp()
        {
            ID = ProtocolID.A2M_UpdataDrawUp;
        }

        public static A2M_UpdataDrawUp Load( byte[] UnpackData )
		{
			A2M_UpdataDrawUp pd = new A2M_UpdataDrawUp();
            pd.Unpack(UnpackData);
			return pd;
		}

		public static A2M_UpdataDrawUp Load( string p )
		{
			A2M_UpdataDrawUp pd = new A2M_UpdataDrawUp();
		    pd.Parse(p);
			return pd;
        }

        public override void DefaultPack(Boolean packID)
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
		}

        public override void DefaultUnpack(Byte[] UnpackData, bool unpackID)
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
		}
        public override string DefaultToString()
        {
            string str = base.DefaultToString();
            if (str != "") str = "{" + str + "},";
			return str;
        }
        public override Boolean DefaultParse(ref String p)
        {
            if (p == "") return true;
            if (p[0] == '{')
            {
                string str = p.Substring(1);
                if (base.DefaultParse(ref str))
                {
                    int i = str.IndexOf("},");
                    if (i >= 0)
                        p = str.Substring(i + 2);
                }
            }

            // No fields follow the base part, so any remaining text is not examined and true is
            // returned.
            return true;
		}
    }
	///<summary>
	///M2C_UpdateDrawActivityDatas
	///</summary>
	public class M2C_UpdateDrawActivityDatas : ProtocolBase
	{
		/// <summary>
		/// Starts as an empty array, so a new message has no entries rather than a null array.
		/// </summary>
		public DB_DRAW_ACTIVITY_DATA[]		dbDrawActivityDatas= new DB_DRAW_ACTIVITY_DATA[0];
		public M2C_UpdateDrawActivityDatas()
        {
            ID = ProtocolID.M2C_UpdateDrawActivityDatas;
        }

        public static M2C_UpdateDrawActivityDatas Load( byte[] UnpackData )
		{
			M2C_UpdateDrawActivityDatas pd = new M2C_UpdateDrawActivityDatas();
            pd.Unpack(UnpackData);
			return pd;
		}

		public static M2C_UpdateDrawActivityDatas Load( string p )
		{
			M2C_UpdateDrawActivityDatas pd = new M2C_UpdateDrawActivityDatas();
		    pd.Parse(p);
			return pd;
        }

        public override void DefaultPack(Boolean packID)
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
			// This array is the only payload after the base members, and UnpackMembers and the
			// text methods handle the same single field.
			packer.PackArray(dbDrawActivityDatas);
		}

        public override void DefaultUnpack(Byte[] UnpackData, bool unpackID)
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
			dbDrawActivityDatas = Unpacker.GetArray_ProtocolBase<DB_DRAW_ACTIVITY_DATA>();
		}
        public override string DefaultToString()
        {
            string str = base.DefaultToString();
            if (str != "") str = "{" + str + "},";
			str += ProtocolBase.ArrayToString( dbDrawActivityDatas ) + ",";
			return str;
        }
        public override Boolean DefaultParse(ref String p)
        {
            if (p == "") return true;
            if (p[0] == '{')
            {
                string str = p.Substring(1);
                if (base.DefaultParse(ref str))
                {
                    int i = str.IndexOf("},");
                    if (i >= 0)
                        p = str.Substring(i + 2);
                }
            }

			if( !ProtocolBase.ParseArray<DB_DRAW_ACTIVITY_DATA>( ref p, out dbDrawActivityDatas ) ) return false;
			return true;
        }
    }
    
}
