/*
 * Defines the wire messages for tower player setup, tower supporter lookup and tower battle
 * creation, each a ProtocolBase subclass that can be written to bytes, read back from bytes, and
 * turned into text and parsed back from it. Each class does the same four jobs with the same
 * steps: DefaultPack and DefaultUnpack handle the optional leading message ID and then defer to
 * PackMembers or UnpackMembers, which must read fields in exactly the order they were written.
 * DefaultToString and DefaultParse handle a comma-separated text form that wraps any base-class
 * text in braces. In several groups the M2A_ message carries lAccountID beside request fields, and
 * the A2M_ message returns that lAccountID with the result fields.
 */
using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// Carries a supported hero UID and a support cost, with no account ID. The M2A_SetTowerPlayer
    /// message carries lAccountID, hero and equipment data and the same nSupportCost field.
    /// </summary>
    public class C2M_SetTowerPlayer : ProtocolBase
    {
		/// <summary>
		/// Written as a 64-bit value straight after any base-class members, and shown in
		/// hexadecimal in the text form.
		/// </summary>
		public long		lSupportedHeroUID;			//지원받는 용사
		public int		nSupportCost;				//지원료
 
        /// <summary>
        /// The ID set here is what DefaultPack writes first when packID is true, and what
        /// DefaultUnpack overwrites when unpackID is true.
        /// </summary>
        public C2M_SetTowerPlayer()
        {
            base.ID = ProtocolID.C2M_SetTowerPlayer;
        }

        /// <summary>
        /// Builds a fresh instance and fills it through Unpack; nothing here inspects how much of
        /// the buffer was consumed.
        /// </summary>
        public static C2M_SetTowerPlayer Load(byte[] UnpackData)
        {
            C2M_SetTowerPlayer p = new C2M_SetTowerPlayer();
            p.Unpack(UnpackData);
            return p;
        }
        /// <summary>
        /// The instance is returned whatever Parse makes of the text; no success check is made
        /// here.
        /// </summary>
        public static C2M_SetTowerPlayer Load(string p)
        {
            C2M_SetTowerPlayer protocol = new C2M_SetTowerPlayer();
            protocol.Parse(p);
            return protocol;
        }

        /// <summary>
        /// With packID true the buffer starts with the ID as an unsigned 32-bit value, followed by
        /// base members, lSupportedHeroUID and nSupportCost; with false the ID is left out, so the
        /// reader must use the same setting.
        /// </summary>
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();

            if (packID) packer.PackU32((uint)ID);
            // Packing goes through the overridable PackMembers so this class's fields follow
            // whatever the base class writes.
            PackMembers(ref packer);

            Data = packer.GetBuffer();
        }
        /// <summary>
        /// The write order here is the wire format: base members, then the 64-bit hero UID, then
        /// the 32-bit cost. UnpackMembers must read in the same order, or every later field is
        /// misread.
        /// </summary>
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
			packer.Pack_int64(lSupportedHeroUID);
			packer.Pack_int32(nSupportCost);
		}

        /// <summary>
        /// unpackID must match the packID used by the sender; if it does not, the first four bytes
        /// are taken as the wrong thing and every field shifts.
        /// </summary>
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);

            if (unpackID) ID = (ProtocolID)unpacker.GetU32();
            UnpackMembers(ref unpacker);

            // UnpackedIndex keeps the reader position after the last member, which tells a caller
            // how many bytes this message used.
            UnpackedIndex = unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
			lSupportedHeroUID = Unpacker.Get_int64();
			nSupportCost = Unpacker.Get_int32();
		}

        /// <summary>
        /// Each number is written in hexadecimal with a trailing comma. For example, with empty
        /// base text, lSupportedHeroUID 255 and nSupportCost 16, the result is "ff,10,".
        /// </summary>
        public override string DefaultToString()
        {
            string str = base.DefaultToString();
            // Non-empty base text is wrapped as "{...}," so DefaultParse can tell it apart from
            // this class's own fields by the leading brace.
            if (str != "") str = "{" + str + "},";

			str += lSupportedHeroUID.ToString("x") + ",";
			str += nSupportCost.ToString("x") + ",";
            return str;
        }
        /// <summary>
        /// Reads fields from p in the same order DefaultToString writes them, consuming text
        /// through the ref parameter. It returns false at the first field that fails, leaving that
        /// field and all later ones as they were.
        /// </summary>
        public override bool DefaultParse(ref string p)
        {
            // An empty string counts as success and leaves every field unchanged.
            if (p == "") return true;
            // A leading '{' marks a base-class section. The brace is dropped, the base parses the
            // rest, and p then resumes after the first "}," left in p2. If the base parse returns
            // false or no "}," is found, p is left unchanged and still starts with '{'.
            if (p[0] == '{')
            {
                string p2 = p.Substring(1);
                if (base.DefaultParse(ref p2)) {
                    int p2Index = p2.IndexOf("},");
                    if (p2Index >= 0) p = p2.Substring(p2Index + 2);
                }
            }
			// Parse order must match DefaultToString: hero UID first, then cost.
			if (!ParseLong( ref p, ref lSupportedHeroUID )) return false;
			if (!ParseInt( ref p, ref nSupportCost )) return false;
            return true;
        }
    }

    /// <summary>
    /// Adds lAccountID to the request and carries the hero record, equipment records and support
    /// cost as nested protocol objects.
    /// </summary>
    public class M2A_SetTowerPlayer : ProtocolBase
    {
		public long			lAccountID;					//매치에서 패드에 보내는 요청의 ID
		/// <summary>
		/// Written without its own message ID (the false flag in PackProtocolBase), and read back
		/// with GetProtocolBase(false). Both sides must keep that flag the same.
		/// </summary>
		public DB_HERO_DATA		dbHeroData = new DB_HERO_DATA();		//MP버젼:용사		SP버젼=null.
		/// <summary>
		/// Starts as two default records. Unpacking and parsing replace the whole array, so the
		/// decoded length need not be two.
		/// </summary>
		public DB_EQUIP_DATA[]		dbEquipDatas = new DB_EQUIP_DATA[] { new DB_EQUIP_DATA(),new DB_EQUIP_DATA()};	//MP버젼:지원받은 장비		SP버젼=null.
		public int			nSupportCost;		//MP버젼:지원료		SP버젼=null.
 
        public M2A_SetTowerPlayer()
        {
            base.ID = ProtocolID.M2A_SetTowerPlayer;
        }

        public static M2A_SetTowerPlayer Load(byte[] UnpackData)
        {
            M2A_SetTowerPlayer p = new M2A_SetTowerPlayer();
            p.Unpack(UnpackData);
            return p;
        }
        public static M2A_SetTowerPlayer Load(string p)
        {
            M2A_SetTowerPlayer protocol = new M2A_SetTowerPlayer();
            protocol.Parse(p);
            return protocol;
        }

        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();

            if (packID) packer.PackU32((uint)ID);
            PackMembers(ref packer);

            Data = packer.GetBuffer();
        }
        /// <summary>
        /// Wire order: base members, account ID, hero record, equipment array, cost. UnpackMembers
        /// follows the same sequence.
        /// </summary>
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
			packer.Pack_int64(lAccountID);
			// The nested hero record is packed without an ID prefix because its type is fixed by
			// its position in this message.
			packer.PackProtocolBase(dbHeroData,false);
			// The array is written by PackArray and read back by GetArray_ProtocolBase. Both ends
			// must use this pair so that element boundaries line up.
			packer.PackArray(dbEquipDatas);
			packer.Pack_int32(nSupportCost);
		}

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);

            if (unpackID) ID = (ProtocolID)unpacker.GetU32();
            UnpackMembers(ref unpacker);

            UnpackedIndex = unpacker.Index;
        }
        /// <summary>
        /// Each assignment replaces the field with a newly decoded value, so the initial hero
        /// record and two-element array are discarded.
        /// </summary>
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
			lAccountID = Unpacker.Get_int64();
			dbHeroData = Unpacker.GetProtocolBase<DB_HERO_DATA>(false);
			dbEquipDatas = Unpacker.GetArray_ProtocolBase<DB_EQUIP_DATA>();
			nSupportCost = Unpacker.Get_int32();
		}

        public override string DefaultToString()
        {
            string str = base.DefaultToString();
            if (str != "") str = "{" + str + "},";

			str += lAccountID.ToString("x") + ",";
			// Nested protocols are shown as "{...}," so their own commas do not mix with this
			// message's fields.
			str += "{" + dbHeroData.ToString() + "},";
			// ArrayToString supplies the array's text form; DefaultParse reads it back with
			// ParseArray at the same position.
			str += ArrayToString(dbEquipDatas) + ",";
			str += nSupportCost.ToString("x") + ",";
            return str;
        }
        /// <summary>
        /// Same brace handling as the other messages. After that come the account ID, the nested
        /// hero record, the equipment array and the cost, in DefaultToString order.
        /// </summary>
        public override bool DefaultParse(ref string p)
        {
            if (p == "") return true;
            if (p[0] == '{')
            {
                string p2 = p.Substring(1);
                if (base.DefaultParse(ref p2)) {
                    int p2Index = p2.IndexOf("},");
                    if (p2Index >= 0) p = p2.Substring(p2Index + 2);
                }
            }
			if (!ParseLong( ref p, ref lAccountID )) return false;
			// ParseProtocol assigns through out, so dbHeroData is replaced by what it produces.
			if (!ParseProtocol<DB_HERO_DATA>( ref p, out dbHeroData )) return false;
			if (!ParseArray<DB_EQUIP_DATA>( ref p, out dbEquipDatas )) return false;
			if (!ParseInt( ref p, ref nSupportCost )) return false;
            return true;
        }
    }

    /// <summary>
    /// Returns the request's lAccountID together with a list of tower player records.
    /// </summary>
    public class A2M_SetTowerPlayer : ProtocolBase
    {
		public long			lAccountID;					//매치에서 패드에 보내는 요청의 ID
		/// <summary>
		/// Starts as an empty array rather than null, so packing or printing an untouched instance
		/// has an array to work with.
		/// </summary>
		public DB_TOWER_PLAYER_DATA[]		dbTowerPlayerDatas = new DB_TOWER_PLAYER_DATA[] {};		//플레이어블들
 
        public A2M_SetTowerPlayer()
        {
            base.ID = ProtocolID.A2M_SetTowerPlayer;
        }

        public static A2M_SetTowerPlayer Load(byte[] UnpackData)
        {
            A2M_SetTowerPlayer p = new A2M_SetTowerPlayer();
            p.Unpack(UnpackData);
            return p;
        }
        public static A2M_SetTowerPlayer Load(string p)
        {
            A2M_SetTowerPlayer protocol = new A2M_SetTowerPlayer();
            protocol.Parse(p);
            return protocol;
        }

        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();

            if (packID) packer.PackU32((uint)ID);
            PackMembers(ref packer);

            Data = packer.GetBuffer();
        }
        /// <summary>
        /// Wire order: base members, the 64-bit account ID, then the record array. UnpackMembers
        /// and DefaultParse use the same order.
        /// </summary>
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
			packer.Pack_int64(lAccountID);
			packer.PackArray(dbTowerPlayerDatas);
		}

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);

            if (unpackID) ID = (ProtocolID)unpacker.GetU32();
            UnpackMembers(ref unpacker);

            UnpackedIndex = unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
			lAccountID = Unpacker.Get_int64();
			dbTowerPlayerDatas = Unpacker.GetArray_ProtocolBase<DB_TOWER_PLAYER_DATA>();
		}

        /// <summary>
        /// Produces the account ID in hexadecimal, followed by the array text, each with a trailing
        /// comma.
        /// </summary>
        public override string DefaultToString()
        {
            string str = base.DefaultToString();
            if (str != "") str = "{" + str + "},";

			str += lAccountID.ToString("x") + ",";
			str += ArrayToString(dbTowerPlayerDatas) + ",";
            return str;
        }
        /// <summary>
        /// Parses the account ID and then the array. A failure on the account ID leaves the array
        /// untouched.
        /// </summary>
        public override bool DefaultParse(ref string p)
        {
            if (p == "") return true;
            if (p[0] == '{')
            {
                string p2 = p.Substring(1);
                if (base.DefaultParse(ref p2)) {
                    int p2Index = p2.IndexOf("},");
                    if (p2Index >= 0) p = p2.Substring(p2Index + 2);
                }
            }
			if (!ParseLong( ref p, ref lAccountID )) return false;
			if (!ParseArray<DB_TOWER_PLAYER_DATA>( ref p, out dbTowerPlayerDatas )) return false;
            return true;
        }
    }

    /// <summary>
    /// Carries only the tower player record array, with no account ID.
    /// </summary>
    public class M2C_SetTowerPlayer : ProtocolBase
    {
		/// <summary>
		/// Empty by default; UnpackMembers and DefaultParse replace it with the decoded array.
		/// </summary>
		public DB_TOWER_PLAYER_DATA[]		dbTowerPlayerDatas = new DB_TOWER_PLAYER_DATA[] {};		//플레이어블들
 
        public M2C_SetTowerPlayer()
        {
            base.ID = ProtocolID.M2C_SetTowerPlayer;
        }

        public static M2C_SetTowerPlayer Load(byte[] UnpackData)
        {
            M2C_SetTowerPlayer p = new M2C_SetTowerPlayer();
            p.Unpack(UnpackData);
            return p;
        }
        public static M2C_SetTowerPlayer Load(string p)
        {
            M2C_SetTowerPlayer protocol = new M2C_SetTowerPlayer();
            protocol.Parse(p);
            return protocol;
        }

        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();

            if (packID) packer.PackU32((uint)ID);
            PackMembers(ref packer);

            Data = packer.GetBuffer();
        }
        /// <summary>
        /// The array is the only member after the base class, so its position right after the base
        /// data is the whole layout.
        /// </summary>
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
			packer.PackArray(dbTowerPlayerDatas);
		}

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);

            if (unpackID) ID = (ProtocolID)unpacker.GetU32();
            UnpackMembers(ref unpacker);

            UnpackedIndex = unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
			dbTowerPlayerDatas = Unpacker.GetArray_ProtocolBase<DB_TOWER_PLAYER_DATA>();
		}

        public override string DefaultToString()
        {
            string str = base.DefaultToString();
            if (str != "") str = "{" + str + "},";

			str += ArrayToString(dbTowerPlayerDatas) + ",";
            return str;
        }
        /// <summary>
        /// After the optional braced base section, the rest of p must parse as one array.
        /// </summary>
        public override bool DefaultParse(ref string p)
        {
            if (p == "") return true;
            if (p[0] == '{')
            {
                string p2 = p.Substring(1);
                if (base.DefaultParse(ref p2)) {
                    int p2Index = p2.IndexOf("},");
                    if (p2Index >= 0) p = p2.Substring(p2Index + 2);
                }
            }
			if (!ParseArray<DB_TOWER_PLAYER_DATA>( ref p, out dbTowerPlayerDatas )) return false;
            return true;
        }
    }

    /// <summary>
    /// Asks for data on a single map, identified by an unsigned 32-bit value.
    /// </summary>
    public class C2M_GetTowerSupporterDatas : ProtocolBase
    {
		/// <summary>
		/// Written with Pack_uint32 and read with Get_uint32, so values above the signed 32-bit
		/// range survive the round trip.
		/// </summary>
		public uint		unMapXID;				//보고 싶은 맵
 
        public C2M_GetTowerSupporterDatas()
        {
            base.ID = ProtocolID.C2M_GetTowerSupporterDatas;
        }

        public static C2M_GetTowerSupporterDatas Load(byte[] UnpackData)
        {
            C2M_GetTowerSupporterDatas p = new C2M_GetTowerSupporterDatas();
            p.Unpack(UnpackData);
            return p;
        }
        public static C2M_GetTowerSupporterDatas Load(string p)
        {
            C2M_GetTowerSupporterDatas protocol = new C2M_GetTowerSupporterDatas();
            protocol.Parse(p);
            return protocol;
        }

        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();

            if (packID) packer.PackU32((uint)ID);
            PackMembers(ref packer);

            Data = packer.GetBuffer();
        }
        /// <summary>
        /// The map ID is the only member after the base class.
        /// </summary>
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
			packer.Pack_uint32(unMapXID);
		}

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);

            if (unpackID) ID = (ProtocolID)unpacker.GetU32();
            UnpackMembers(ref unpacker);

            UnpackedIndex = unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
			unMapXID = Unpacker.Get_uint32();
		}

        /// <summary>
        /// For example, with empty base text, unMapXID 4096 is written as "1000,".
        /// </summary>
        public override string DefaultToString()
        {
            string str = base.DefaultToString();
            if (str != "") str = "{" + str + "},";

			str += unMapXID.ToString("x") + ",";
            return str;
        }
        /// <summary>
        /// Reads the map ID with ParseUInt, matching the unsigned type.
        /// </summary>
        public override bool DefaultParse(ref string p)
        {
            if (p == "") return true;
            if (p[0] == '{')
            {
                string p2 = p.Substring(1);
                if (base.DefaultParse(ref p2)) {
                    int p2Index = p2.IndexOf("},");
                    if (p2Index >= 0) p = p2.Substring(p2Index + 2);
                }
            }
			if (!ParseUInt( ref p, ref unMapXID )) return false;
            return true;
        }
    }

    /// <summary>
    /// Carries the same map field as C2M_GetTowerSupporterDatas, with lAccountID placed before it.
    /// </summary>
    public class M2A_GetTowerSupporterDatas : ProtocolBase
    {
		public long		lAccountID;					//매치에서 패드에 보내는 요청의 ID
		public uint		unMapXID;				//보고 싶은 맵
 
        public M2A_GetTowerSupporterDatas()
        {
            base.ID = ProtocolID.M2A_GetTowerSupporterDatas;
        }

        public static M2A_GetTowerSupporterDatas Load(byte[] UnpackData)
        {
            M2A_GetTowerSupporterDatas p = new M2A_GetTowerSupporterDatas();
            p.Unpack(UnpackData);
            return p;
        }
        public static M2A_GetTowerSupporterDatas Load(string p)
        {
            M2A_GetTowerSupporterDatas protocol = new M2A_GetTowerSupporterDatas();
            protocol.Parse(p);
            return protocol;
        }

        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();

            if (packID) packer.PackU32((uint)ID);
            PackMembers(ref packer);

            Data = packer.GetBuffer();
        }
        /// <summary>
        /// Account ID goes first, then map ID. Swapping them would misread both fields on the other
        /// side.
        /// </summary>
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
			packer.Pack_int64(lAccountID);
			packer.Pack_uint32(unMapXID);
		}

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);

            if (unpackID) ID = (ProtocolID)unpacker.GetU32();
            UnpackMembers(ref unpacker);

            UnpackedIndex = unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
			lAccountID = Unpacker.Get_int64();
			unMapXID = Unpacker.Get_uint32();
		}

        /// <summary>
        /// For example, with empty base text, lAccountID 1 and unMapXID 10 give "1,a,".
        /// </summary>
        public override string DefaultToString()
        {
            string str = base.DefaultToString();
            if (str != "") str = "{" + str + "},";

			str += lAccountID.ToString("x") + ",";
			str += unMapXID.ToString("x") + ",";
            return str;
        }
        public override bool DefaultParse(ref string p)
        {
            if (p == "") return true;
            if (p[0] == '{')
            {
                string p2 = p.Substring(1);
                if (base.DefaultParse(ref p2)) {
                    int p2Index = p2.IndexOf("},");
                    if (p2Index >= 0) p = p2.Substring(p2Index + 2);
                }
            }
			if (!ParseLong( ref p, ref lAccountID )) return false;
			if (!ParseUInt( ref p, ref unMapXID )) return false;
            return true;
        }
    }

    /// <summary>
    /// Returns lAccountID with the tower player records; the layout matches A2M_SetTowerPlayer.
    /// </summary>
    public class A2M_GetTowerSupporterDatas : ProtocolBase
    {
		public long		lAccountID;					//매치에서 패드에 보내는 요청의 ID
		/// <summary>
		/// Empty by default so an untouched instance still packs an array.
		/// </summary>
		public DB_TOWER_PLAYER_DATA[]		dbTowerPlayerDatas = new DB_TOWER_PLAYER_DATA[] {};		//플레이어블들
 
        public A2M_GetTowerSupporterDatas()
        {
            base.ID = ProtocolID.A2M_GetTowerSupporterDatas;
        }

        public static A2M_GetTowerSupporterDatas Load(byte[] UnpackData)
        {
            A2M_GetTowerSupporterDatas p = new A2M_GetTowerSupporterDatas();
            p.Unpack(UnpackData);
            return p;
        }
        public static A2M_GetTowerSupporterDatas Load(string p)
        {
            A2M_GetTowerSupporterDatas protocol = new A2M_GetTowerSupporterDatas();
            protocol.Parse(p);
            return protocol;
        }

        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();

            if (packID) packer.PackU32((uint)ID);
            PackMembers(ref packer);

            Data = packer.GetBuffer();
        }
        /// <summary>
        /// Base members, then the 64-bit account ID, then the record array.
        /// </summary>
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
			packer.Pack_int64(lAccountID);
			packer.PackArray(dbTowerPlayerDatas);
		}

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);

            if (unpackID) ID = (ProtocolID)unpacker.GetU32();
            UnpackMembers(ref unpacker);

            UnpackedIndex = unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
			lAccountID = Unpacker.Get_int64();
			dbTowerPlayerDatas = Unpacker.GetArray_ProtocolBase<DB_TOWER_PLAYER_DATA>();
		}

        public override string DefaultToString()
        {
            string str = base.DefaultToString();
            if (str != "") str = "{" + str + "},";

			str += lAccountID.ToString("x") + ",";
			str += ArrayToString(dbTowerPlayerDatas) + ",";
            return str;
        }
        /// <summary>
        /// Parses the account ID before the array, in the order DefaultToString writes them.
        /// </summary>
        public override bool DefaultParse(ref string p)
        {
            if (p == "") return true;
            if (p[0] == '{')
            {
                string p2 = p.Substring(1);
                if (base.DefaultParse(ref p2)) {
                    int p2Index = p2.IndexOf("},");
                    if (p2Index >= 0) p = p2.Substring(p2Index + 2);
                }
            }
			if (!ParseLong( ref p, ref lAccountID )) return false;
			if (!ParseArray<DB_TOWER_PLAYER_DATA>( ref p, out dbTowerPlayerDatas )) return false;
            return true;
        }
    }

    /// <summary>
    /// Carries the tower player records alone; the layout matches M2C_SetTowerPlayer.
    /// </summary>
    public class M2C_GetTowerSupporterDatas : ProtocolBase
    {
		public DB_TOWER_PLAYER_DATA[]		dbTowerPlayerDatas = new DB_TOWER_PLAYER_DATA[] {};		//플레이어블들
 
        public M2C_GetTowerSupporterDatas()
        {
            base.ID = ProtocolID.M2C_GetTowerSupporterDatas;
        }

        public static M2C_GetTowerSupporterDatas Load(byte[] UnpackData)
        {
            M2C_GetTowerSupporterDatas p = new M2C_GetTowerSupporterDatas();
            p.Unpack(UnpackData);
            return p;
        }
        public static M2C_GetTowerSupporterDatas Load(string p)
        {
            M2C_GetTowerSupporterDatas protocol = new M2C_GetTowerSupporterDatas();
            protocol.Parse(p);
            return protocol;
        }

        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();

            if (packID) packer.PackU32((uint)ID);
            PackMembers(ref packer);

            Data = packer.GetBuffer();
        }
        /// <summary>
        /// The record array directly follows any base members.
        /// </summary>
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
			packer.PackArray(dbTowerPlayerDatas);
		}

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);

            if (unpackID) ID = (ProtocolID)unpacker.GetU32();
            UnpackMembers(ref unpacker);

            UnpackedIndex = unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
			dbTowerPlayerDatas = Unpacker.GetArray_ProtocolBase<DB_TOWER_PLAYER_DATA>();
		}

        public override string DefaultToString()
        {
            string str = base.DefaultToString();
            if (str != "") str = "{" + str + "},";

			str += ArrayToString(dbTowerPlayerDatas) + ",";
            return str;
        }
        /// <summary>
        /// The whole remaining text after the optional base section is read as one array.
        /// </summary>
        public override bool DefaultParse(ref string p)
        {
            if (p == "") return true;
            if (p[0] == '{')
            {
                string p2 = p.Substring(1);
                if (base.DefaultParse(ref p2)) {
                    int p2Index = p2.IndexOf("},");
                    if (p2Index >= 0) p = p2.Substring(p2Index + 2);
                }
            }
			if (!ParseArray<DB_TOWER_PLAYER_DATA>( ref p, out dbTowerPlayerDatas )) return false;
            return true;
        }
    }

    /// <summary>
    /// Carries account and party numbers, an invite ID string, two fields of its own and a nested
    /// M2C_CreateBattle message. The wire and text order differ from the field declaration order.
    /// </summary>
    public class M2A_CreateTowerBattle : ProtocolBase
    {
		public long			lAccountID;					//매치에서 패드에 보내는 요청의 ID
		public int				nParty;						//파티 번호
		/// <summary>
		/// Defaults to an empty string rather than null before it is packed or printed.
		/// </summary>
		public string			stSupportedInviteID="";			//왜냐? 나머지 요청은 하지 않게 하기 위해.
		/// <summary>
		/// Nested message packed without its own ID and placed last in every format, after
		/// nFriendLocation.
		/// </summary>
		public M2C_CreateBattle		m2c_CreateBattle = new M2C_CreateBattle();		//체력들등<=OM2M_CreateBattle.OUT_MEMBER_INFO 하면된다.
		public bool			isFriend;			//차단된 유저와의 대결인가?
		public int			nFriendLocation;		//누가 차단중인가?
 
        public M2A_CreateTowerBattle()
        {
            base.ID = ProtocolID.M2A_CreateTowerBattle;
        }

        public static M2A_CreateTowerBattle Load(byte[] UnpackData)
        {
            M2A_CreateTowerBattle p = new M2A_CreateTowerBattle();
            p.Unpack(UnpackData);
            return p;
        }
        public static M2A_CreateTowerBattle Load(string p)
        {
            M2A_CreateTowerBattle protocol = new M2A_CreateTowerBattle();
            protocol.Parse(p);
            return protocol;
        }

        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();

            if (packID) packer.PackU32((uint)ID);
            PackMembers(ref packer);

            Data = packer.GetBuffer();
        }
        /// <summary>
        /// Wire order: account ID, party, invite ID, isFriend, nFriendLocation, then the nested
        /// battle message. UnpackMembers, DefaultToString and DefaultParse all follow this order,
        /// not the declaration order.
        /// </summary>
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
			packer.Pack_int64(lAccountID);
			packer.Pack_int32(nParty);
			packer.Pack_string(stSupportedInviteID);
			// The boolean is written with Pack_boolean and read with Get_boolean at the same
			// position.
			packer.Pack_boolean(isFriend);
			packer.Pack_int32(nFriendLocation);
			// Packed last and without an ID prefix, matching GetProtocolBase(false) in
			// UnpackMembers.
			packer.PackProtocolBase(m2c_CreateBattle,false);
		}

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);

            if (unpackID) ID = (ProtocolID)unpacker.GetU32();
            UnpackMembers(ref unpacker);

            UnpackedIndex = unpacker.Index;
        }
        /// <summary>
        /// Reads in the wire order set by PackMembers; the nested battle message is decoded last
        /// and replaces the default instance.
        /// </summary>
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
			lAccountID = Unpacker.Get_int64();
			nParty = Unpacker.Get_int32();
			stSupportedInviteID = Unpacker.Get_string();
			isFriend = Unpacker.Get_boolean();
			nFriendLocation = Unpacker.Get_int32();
			m2c_CreateBattle = Unpacker.GetProtocolBase<M2C_CreateBattle>(false);
		}

        /// <summary>
        /// Numbers are in hexadecimal and the invite ID is copied as is. isFriend becomes "1," or
        /// "0,", and the nested battle message is wrapped in braces.
        /// </summary>
        public override string DefaultToString()
        {
            string str = base.DefaultToString();
            if (str != "") str = "{" + str + "},";

			str += lAccountID.ToString("x") + ",";
			str += nParty.ToString("x") + ",";
            // The string goes in without hexadecimal conversion or added quoting, followed by a
            // comma.
            str += stSupportedInviteID + ",";
            // For example, isFriend true with nFriendLocation 2 adds "1,2,".
            str += (isFriend) ? "1," : "0,";
			str += nFriendLocation.ToString("x") + ",";
			str += "{"+m2c_CreateBattle.ToString()+"},";
            return str;
        }
        /// <summary>
        /// Follows the DefaultToString order, reading the string with ParseString and the flag with
        /// ParseBool before the nested message.
        /// </summary>
        public override bool DefaultParse(ref string p)
        {
            if (p == "") return true;
            if (p[0] == '{')
            {
                string p2 = p.Substring(1);
                if (base.DefaultParse(ref p2)) {
                    int p2Index = p2.IndexOf("},");
                    if (p2Index >= 0) p = p2.Substring(p2Index + 2);
                }
            }
			if (!ParseLong( ref p, ref lAccountID )) return false;
			if (!ParseInt( ref p, ref nParty )) return false;
			if (!ParseString( ref p, ref stSupportedInviteID )) return false;
			if (!ParseBool( ref p, ref isFriend )) return false;
			if (!ParseInt( ref p, ref nFriendLocation )) return false;
			// The nested battle message comes last; if it fails to parse, the method returns false
			// after every earlier field has already been set.
			if (!ParseProtocol<M2C_CreateBattle>( ref p, out m2c_CreateBattle )) return false;
            return true;
        }
    }

    /// <summary>
    /// Carries the tower battle request fields together with support cost, the supporting hero and
    /// equipment, the supporter name and a nested M2C_CreateBattle. Here the wire order follows the
    /// declaration order.
    /// </summary>
    public class A2M_CreateTowerBattle : ProtocolBase
    {
		public long			lAccountID;					//매치에서 패드에 보내는 요청의 ID
		public int				nParty;						//파티 번호
		public string			stSupportedInviteID="";			//왜냐? 나머지 요청은 하지 않게 하기 위해.
		public int				nSupportCost;				//지원료
		public int				nFriendLocation;			//차단된 유저 확인용
		public DB_HERO_DATA		dbHeroData = new DB_HERO_DATA();		//MP버젼:용사		SP버젼=null.
		/// <summary>
		/// Starts as an empty array, unlike the two-element default in M2A_SetTowerPlayer. Decoding
		/// replaces it either way.
		/// </summary>
		public DB_EQUIP_DATA[]		dbEquipDatas = new DB_EQUIP_DATA[] { };	//MP버젼:지원받은 장비		SP버젼=null.
		/// <summary>
		/// Empty string by default; written as raw text in DefaultToString and read back with
		/// ParseString.
		/// </summary>
		public string			stSupporterName="";			//MP버젼:지원자이름		SP버젼=null.
		public M2C_CreateBattle		m2c_CreateBattle = new M2C_CreateBattle();		//체력들등<=OM2M_CreateBattle.OUT_MEMBER_INFO 하면된다.
 
        public A2M_CreateTowerBattle()
        {
            base.ID = ProtocolID.A2M_CreateTowerBattle;
        }

        public static A2M_CreateTowerBattle Load(byte[] UnpackData)
        {
            A2M_CreateTowerBattle p = new A2M_CreateTowerBattle();
            p.Unpack(UnpackData);
            return p;
        }
        public static A2M_CreateTowerBattle Load(string p)
        {
            A2M_CreateTowerBattle protocol = new A2M_CreateTowerBattle();
            protocol.Parse(p);
            return protocol;
        }

        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();

            if (packID) packer.PackU32((uint)ID);
            PackMembers(ref packer);

            Data = packer.GetBuffer();
        }
        /// <summary>
        /// Wire order: account ID, party, invite ID, cost, friend location, hero record, equipment
        /// array, supporter name, nested battle message. All later methods rely on this sequence.
        /// </summary>
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
			packer.Pack_int64(lAccountID);
			packer.Pack_int32(nParty);
			packer.Pack_string(stSupportedInviteID);
			packer.Pack_int32(nSupportCost);
			packer.Pack_int32(nFriendLocation);
			// Both nested protocol objects are packed with the ID flag off. Their types come from
			// position alone.
			packer.PackProtocolBase(dbHeroData,false);
			packer.PackArray(dbEquipDatas);
			packer.Pack_string(stSupporterName);
			packer.PackProtocolBase(m2c_CreateBattle,false);
		}

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);

            if (unpackID) ID = (ProtocolID)unpacker.GetU32();
            UnpackMembers(ref unpacker);

            UnpackedIndex = unpacker.Index;
        }
        /// <summary>
        /// Each read matches a write in PackMembers. Inserting a field in one place without the
        /// other shifts every field after it.
        /// </summary>
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
			lAccountID = Unpacker.Get_int64();
			nParty = Unpacker.Get_int32();
			stSupportedInviteID = Unpacker.Get_string();
			nSupportCost = Unpacker.Get_int32();
			nFriendLocation = Unpacker.Get_int32();
			dbHeroData = Unpacker.GetProtocolBase<DB_HERO_DATA>(false);
			dbEquipDatas = Unpacker.GetArray_ProtocolBase<DB_EQUIP_DATA>();
			stSupporterName = Unpacker.Get_string();
			m2c_CreateBattle = Unpacker.GetProtocolBase<M2C_CreateBattle>(false);
		}

        /// <summary>
        /// The two strings are copied as is, numbers are in hexadecimal, and both nested protocols
        /// are wrapped as "{...},".
        /// </summary>
        public override string DefaultToString()
        {
            string str = base.DefaultToString();
            if (str != "") str = "{" + str + "},";

			str += lAccountID.ToString("x") + ",";
			str += nParty.ToString("x") + ",";
            str += stSupportedInviteID + ",";
			str += nSupportCost.ToString("x") + ",";
			str += nFriendLocation.ToString("x") + ",";
			str += "{" + dbHeroData.ToString() + "},";
			str += ArrayToString(dbEquipDatas) + ",";
            str += stSupporterName + ",";
			str += "{"+m2c_CreateBattle.ToString()+"},";
            return str;
        }
        /// <summary>
        /// Parsing stops at the first field that fails, so the supporter name and battle message
        /// keep their prior values if an earlier field is rejected.
        /// </summary>
        public override bool DefaultParse(ref string p)
        {
            if (p == "") return true;
            if (p[0] == '{')
            {
                string p2 = p.Substring(1);
                if (base.DefaultParse(ref p2)) {
                    int p2Index = p2.IndexOf("},");
                    if (p2Index >= 0) p = p2.Substring(p2Index + 2);
                }
            }
			if (!ParseLong( ref p, ref lAccountID )) return false;
			if (!ParseInt( ref p, ref nParty )) return false;
			if (!ParseString( ref p, ref stSupportedInviteID )) return false;
			if (!ParseInt( ref p, ref nSupportCost )) return false;
			if (!ParseInt( ref p, ref nFriendLocation )) return false;
			if (!ParseProtocol<DB_HERO_DATA>( ref p, out dbHeroData )) return false;
			if (!ParseArray<DB_EQUIP_DATA>( ref p, out dbEquipDatas )) return false;
			if (!ParseString( ref p, ref stSupporterName )) return false;
			// The nested battle message is the last item in the text, just as it is the last
			// member written on the wire.
			if (!ParseProtocol<M2C_CreateBattle>( ref p, out m2c_CreateBattle )) return false;
            return true;
        }
    }

}
