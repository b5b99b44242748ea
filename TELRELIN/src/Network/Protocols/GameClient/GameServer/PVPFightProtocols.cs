/*
 * Defines the binary and text forms of the messages used to fetch, start and settle a PVP fight
 * and to fetch a battle player, one ProtocolBase subclass per message. Each constructor stamps its
 * own ProtocolID. PackMembers and UnpackMembers write and read the fields as binary after the base
 * class's fields. DefaultToString and DefaultParse write and read a comma-separated text form,
 * with the base class's text wrapped in braces first. All four methods of a class share one field
 * order, so adding or moving a field means changing all four in step, and changing whatever builds
 * or reads the message on the other end. The Load overloads create a fresh instance and fill it
 * from bytes through Unpack or from text through Parse.
 */
using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// Carries only the activity type byte. Every other class in this file repeats its layout of
    /// constructor, two Load overloads, pack, unpack, text and parse, so the notes here apply to
    /// the rest.
    /// </summary>
    public class C2M_GetPVPFight : ProtocolBase
    {
        

	    /// <summary>
	    /// Written as one byte in binary and as lowercase hex in text, so 26 becomes "1a,".
	    /// </summary>
	    public byte ActivityType;
	
        public C2M_GetPVPFight()
        {
		 // Setting ID here means a fresh instance packed with packID true starts with this class's
		 // 32-bit identifier, without the caller setting it.
		 ID = (ProtocolID)ProtocolID.C2M_GetPVPFight;
        }

	    /// <summary>
	    /// Returns a new instance filled from a binary buffer by the inherited Unpack. The buffer
	    /// must hold the fields in PackMembers order.
	    /// </summary>
	    public static C2M_GetPVPFight Load(byte[] UnpackData)
	    {
		    C2M_GetPVPFight prot = new C2M_GetPVPFight(); 
		    prot.Unpack(UnpackData);
		    return prot;
	    }
	
	    /// <summary>
	    /// Text counterpart of the byte overload. Nothing Parse reports is checked here, so the
	    /// caller gets an instance either way unless Parse throws, and fields that were never
	    /// reached keep their defaults.
	    /// </summary>
	    public static C2M_GetPVPFight Load(string p)
	    {
		    C2M_GetPVPFight prot = new C2M_GetPVPFight(); 
		    prot.Parse(p); 
		    return prot;
	    }


	    /// <summary>
	    /// Packs into a new packer and stores the bytes in Data. With packID false the 4-byte ID is
	    /// left out, and the reader must then call DefaultUnpack with unpackID false to stay
	    /// aligned.
	    /// </summary>
	    public override void DefaultPack(bool packID)
	    {
		    BinaryPacker packer = new BinaryPacker();
            if (packID) 
            packer.PackU32((uint)ID);

		    PackMembers(ref packer);
		
		    // Data is replaced on every call, so packing again after a field changes picks up the
		    // new value.
		    Data = packer.GetBuffer();
	    }

	    public override void PackMembers(ref BinaryPacker packer)
	    {
		    // Base fields are written first. UnpackMembers also reads the base first, and the two
		    // orders must match byte for byte.
		    base.PackMembers(ref packer);
		
               packer.Pack_byte(ActivityType);
		        
	    }

	    /// <summary>
	    /// Mirrors DefaultPack: reads the optional 32-bit ID, then the members.
	    /// </summary>
	    public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
	    {
		    BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);

		
		    // The cast keeps whatever value the buffer holds, so after unpacking with the ID, ID
		    // reflects the buffer rather than the constructor.
		    if (unpackID)
                ID =  (ProtocolID)unpacker.GetU32();

		    UnpackMembers(ref unpacker);
		
		    // Records the unpacker's position just past the last byte read. For example, with the
		    // ID read, nothing written by the base and this one byte, it ends at 4 + 1 = 5.
		    UnpackedIndex = unpacker.Index;
	    }


	    public override void UnpackMembers(ref BinaryUnpacker Unpacker)
	    {
		    base.UnpackMembers(ref Unpacker); 
		   
            ActivityType = Unpacker.Get_byte();
	    }

	    /// <summary>
	    /// Builds text such as "{base},1a,". The base part is wrapped only when it is non-empty,
	    /// and every field, including the last, is followed by a comma.
	    /// </summary>
	    public override string DefaultToString()
	    {
		    string result = base.DefaultToString();
		    // The braces let DefaultParse find where the base text ends by searching for "},".
		    if (result != "") result = "{" + result + "}" + ",";
		  		
                    
	                result = result +ActivityType.ToString("x") + ",";
		    return result;
	    }

	    /// <summary>
	    /// Reads the text back in DefaultToString order. p is passed by ref through each helper in
	    /// turn, so each field takes its own piece. An empty string returns true and leaves every
	    /// field unchanged.
	    /// </summary>
	    public override bool DefaultParse(ref string p)
	    {
		    if (p == "") return true;
		
		    // For the base part, a copy starting after the brace is parsed, and p is then cut to
		    // just after the first "}," left in that copy. For example, from "{7,},1a," the copy
		    // is "7,},1a,". If the base consumes "7,", "}," is found at index 0 and p becomes
		    // "1a,". If the base parse fails or no "}," remains, p keeps its leading brace.
		    if (p[0] == '{')
		    {
			    string tmp2 = p.Substring(1);
			    if (base.DefaultParse(ref tmp2))
			    {
				    int index = tmp2.IndexOf("}" + ",");
				    if (index >= 0)
					    p = tmp2.Substring(index + 2);
			    }
		    }
		    // A failed field returns false at once. Fields parsed before it keep their new values,
		    // so the object can be left partly filled.
		    if (!ParseByte(ref p, ref ActivityType))
			    return false;
		
		    return true;
	    }
    }



    /// <summary>
    /// Reply carrying the activity type, one DB_PVP_DATA record and an array of DB_PVP_DATA
    /// records, with the single record placed before the array in every form.
    /// </summary>
    public class M2C_GetPVPFight : ProtocolBase
    {
        

	    public byte ActivityType;
	
	    /// <summary>
	    /// Starts non-null so DefaultToString can call its ToString on a fresh instance.
	    /// UnpackMembers and DefaultParse replace the reference instead of filling the existing
	    /// object.
	    /// </summary>
	    public DB_PVP_DATA PlayerPVPData = new DB_PVP_DATA();
	
	    /// <summary>
	    /// Starts as an empty array rather than null. Both UnpackMembers and DefaultParse replace
	    /// it with a new array.
	    /// </summary>
	    public DB_PVP_DATA[] BattlePlayers = new DB_PVP_DATA[]{};
	
        public M2C_GetPVPFight()
        {
		 ID = (ProtocolID)ProtocolID.M2C_GetPVPFight;
        }

	    public static M2C_GetPVPFight Load(byte[] UnpackData)
	    {
		    M2C_GetPVPFight prot = new M2C_GetPVPFight(); 
		    prot.Unpack(UnpackData);
		    return prot;
	    }
	
	    public static M2C_GetPVPFight Load(string p)
	    {
		    M2C_GetPVPFight prot = new M2C_GetPVPFight(); 
		    prot.Parse(p); 
		    return prot;
	    }


	    public override void DefaultPack(bool packID)
	    {
		    BinaryPacker packer = new BinaryPacker();
            if (packID) 
            packer.PackU32((uint)ID);

		    PackMembers(ref packer);
		
		    Data = packer.GetBuffer();
	    }

	    public override void PackMembers(ref BinaryPacker packer)
	    {
		    base.PackMembers(ref packer);
		
               packer.Pack_byte(ActivityType);
		        
               // The same false flag is passed to GetProtocolBase in UnpackMembers, so the nested
               // record is written and read the same way.
               packer.PackProtocolBase(PlayerPVPData, false);
                // PackArray here and GetArray_ProtocolBase in UnpackMembers must agree on how the
                // array is laid out, since nothing follows it to resynchronise.
                packer.PackArray(BattlePlayers);
	    }

	    public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
	    {
		    BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);

		
		    if (unpackID)
                ID =  (ProtocolID)unpacker.GetU32();

		    UnpackMembers(ref unpacker);
		
		    UnpackedIndex = unpacker.Index;
	    }


	    public override void UnpackMembers(ref BinaryUnpacker Unpacker)
	    {
		    base.UnpackMembers(ref Unpacker); 
		   
                ActivityType = Unpacker.Get_byte();
	
                // The nested record is read before the array, matching the order in PackMembers.
                PlayerPVPData = Unpacker.GetProtocolBase<DB_PVP_DATA>(false); 
                BattlePlayers = Unpacker.GetArray_ProtocolBase<TELRELIN.Network.Protocols.GameClient.GameServer.DB_PVP_DATA>();
	    }

	    public override string DefaultToString()
	    {
		    string result = base.DefaultToString();
		    if (result != "") result = "{" + result + "}" + ",";
		  		
                    
	                result = result +ActivityType.ToString("x") + ",";
		    		            
	                // The nested record's own text is wrapped in braces, so its inner commas stay
	                // grouped, and ArrayToString supplies the array's text, which is closed by the
	                // trailing comma.
	                result = result +"{" + PlayerPVPData.ToString() + "}" + ",";
		            result = result + ProtocolBase.ArrayToString(BattlePlayers) + ",";
		    return result;
	    }

	    public override bool DefaultParse(ref string p)
	    {
		    if (p == "") return true;
		
		    if (p[0] == '{')
		    {
			    string tmp2 = p.Substring(1);
			    if (base.DefaultParse(ref tmp2))
			    {
				    int index = tmp2.IndexOf("}" + ",");
				    if (index >= 0)
					    p = tmp2.Substring(index + 2);
			    }
		    }
		    if (!ParseByte(ref p, ref ActivityType))
			    return false;
		    // ParseProtocol and ParseArray assign through out parameters, so even on failure
		    // PlayerPVPData and BattlePlayers end up holding whatever those helpers set, not their
		    // earlier values.
		    if (!ProtocolBase.ParseProtocol<DB_PVP_DATA>(ref p, out PlayerPVPData)) 
                    return false;
                if (!ParseArray<TELRELIN.Network.Protocols.GameClient.GameServer.DB_PVP_DATA>(ref p, out BattlePlayers)) 
                    return false;
		    return true;
	    }
    }



    /// <summary>
    /// Request carrying the activity type and three separate lists of 64-bit hero identifiers,
    /// always handled in the order 1, 2, 3.
    /// </summary>
    public class C2M_StartPVPFight : ProtocolBase
    {
        

	    public byte ActivityType;
	
	    /// <summary>
	    /// All three lists start empty rather than null. Each is handled as its own array, so their
	    /// lengths need not match.
	    /// </summary>
	    public long[] lHeroUID1s = new long[]{};
	
	    public long[] lHeroUID2s = new long[]{};
	
	    public long[] lHeroUID3s = new long[]{};
	
        public C2M_StartPVPFight()
        {
		 ID = (ProtocolID)ProtocolID.C2M_StartPVPFight;
        }

	    public static C2M_StartPVPFight Load(byte[] UnpackData)
	    {
		    C2M_StartPVPFight prot = new C2M_StartPVPFight(); 
		    prot.Unpack(UnpackData);
		    return prot;
	    }
	
	    public static C2M_StartPVPFight Load(string p)
	    {
		    C2M_StartPVPFight prot = new C2M_StartPVPFight(); 
		    prot.Parse(p); 
		    return prot;
	    }


	    public override void DefaultPack(bool packID)
	    {
		    BinaryPacker packer = new BinaryPacker();
            if (packID) 
            packer.PackU32((uint)ID);

		    PackMembers(ref packer);
		
		    Data = packer.GetBuffer();
	    }

	    public override void PackMembers(ref BinaryPacker packer)
	    {
		    base.PackMembers(ref packer);
		
               packer.Pack_byte(ActivityType);
		        
		        // All three arrays have the same type, so swapping two of these lines in only one
		        // of the four methods would move heroes into the wrong list without any error.
		        packer.PackArray(lHeroUID1s);
        
		        packer.PackArray(lHeroUID2s);
        
		        packer.PackArray(lHeroUID3s);
        
	    }

	    public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
	    {
		    BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);

		
		    if (unpackID)
                ID =  (ProtocolID)unpacker.GetU32();

		    UnpackMembers(ref unpacker);
		
		    UnpackedIndex = unpacker.Index;
	    }


	    public override void UnpackMembers(ref BinaryUnpacker Unpacker)
	    {
		    base.UnpackMembers(ref Unpacker); 
		   
                ActivityType = Unpacker.Get_byte();
	
                // GetArray_int64 returns new arrays that replace the initial empty ones.
                lHeroUID1s =Unpacker.GetArray_int64() ; 
                lHeroUID2s =Unpacker.GetArray_int64() ; 
                lHeroUID3s =Unpacker.GetArray_int64() ;
	    }

	    public override string DefaultToString()
	    {
		    string result = base.DefaultToString();
		    if (result != "") result = "{" + result + "}" + ",";
		  		
                    
	                result = result +ActivityType.ToString("x") + ",";
		    		            
		            // Each list is written by ArrayToString and closed by a comma that separates
		            // it from the next list.
		            result = result + ProtocolBase.ArrayToString(lHeroUID1s) + ",";
		    		            
		            result = result + ProtocolBase.ArrayToString(lHeroUID2s) + ",";
		    		            
		            result = result + ProtocolBase.ArrayToString(lHeroUID3s) + ",";
		    return result;
	    }

	    public override bool DefaultParse(ref string p)
	    {
		    if (p == "") return true;
		
		    if (p[0] == '{')
		    {
			    string tmp2 = p.Substring(1);
			    if (base.DefaultParse(ref tmp2))
			    {
				    int index = tmp2.IndexOf("}" + ",");
				    if (index >= 0)
					    p = tmp2.Substring(index + 2);
			    }
		    }
		    if (!ParseByte(ref p, ref ActivityType))
			    return false;
		    // Three parses in list order. The first failure returns false and leaves the later
		    // lists as they were, while earlier ones have already been replaced.
		    if (!ParseArray(ref p, out lHeroUID1s)) return false;   if (!ParseArray(ref p, out lHeroUID2s)) return false;   if (!ParseArray(ref p, out lHeroUID3s)) return false;
		    return true;
	    }
    }



    /// <summary>
    /// Carries a login ID, the activity type, the bUpRank flag and one DB_PVP_DATA record, in that
    /// order in every form.
    /// </summary>
    public class M2A_StartPVPFight : ProtocolBase
    {
        

	    public long LoginID;
	
	    public byte ActivityType;
	
	    /// <summary>
	    /// Defaults to true, so an instance that never sets it, or that is parsed from an empty
	    /// string, packs and prints true.
	    /// </summary>
	    public bool bUpRank = true;
	
	    public DB_PVP_DATA PlayerPVPData = new DB_PVP_DATA();
	
        public M2A_StartPVPFight()
        {
		 ID = (ProtocolID)ProtocolID.M2A_StartPVPFight;
        }

	    public static M2A_StartPVPFight Load(byte[] UnpackData)
	    {
		    M2A_StartPVPFight prot = new M2A_StartPVPFight(); 
		    prot.Unpack(UnpackData);
		    return prot;
	    }
	
	    public static M2A_StartPVPFight Load(string p)
	    {
		    M2A_StartPVPFight prot = new M2A_StartPVPFight(); 
		    prot.Parse(p); 
		    return prot;
	    }


	    public override void DefaultPack(bool packID)
	    {
		    BinaryPacker packer = new BinaryPacker();
            if (packID) 
            packer.PackU32((uint)ID);

		    PackMembers(ref packer);
		
		    Data = packer.GetBuffer();
	    }

	    public override void PackMembers(ref BinaryPacker packer)
	    {
		    base.PackMembers(ref packer);
		
               // Here the 64-bit LoginID comes before ActivityType, unlike the C2M classes, where
               // ActivityType comes first after the base.
               packer.Pack_int64(LoginID);
		        
               packer.Pack_byte(ActivityType);
		        
               packer.Pack_boolean(bUpRank);
		        
               packer.PackProtocolBase(PlayerPVPData, false);
        
	    }

	    public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
	    {
		    BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);

		
		    if (unpackID)
                ID =  (ProtocolID)unpacker.GetU32();

		    UnpackMembers(ref unpacker);
		
		    UnpackedIndex = unpacker.Index;
	    }


	    public override void UnpackMembers(ref BinaryUnpacker Unpacker)
	    {
		    base.UnpackMembers(ref Unpacker); 
		   
                LoginID = Unpacker.Get_int64();
	
                ActivityType = Unpacker.Get_byte();
	
                bUpRank = Unpacker.Get_boolean();
	
                PlayerPVPData = Unpacker.GetProtocolBase<DB_PVP_DATA>(false); 
	    }

	    public override string DefaultToString()
	    {
		    string result = base.DefaultToString();
		    if (result != "") result = "{" + result + "}" + ",";
		  		
                    
	                // Printed in hex, so 255 becomes "ff,", and -1 prints as sixteen f characters
	                // because "x" formats a long's two's-complement bits. The text only
	                // round-trips if ParseLong reads that same form.
	                result = result +LoginID.ToString("x") + ",";
		    		            
	                result = result +ActivityType.ToString("x") + ",";
		    
			// Booleans are written as "1" or "0", which is the form DefaultParse hands to
			// ParseBool.
			if (bUpRank) 
		        result = result + "1" + ","; 
			else
		        result = result + "0" + ","; 
		    		            
		            result = result +"{" + PlayerPVPData.ToString() + "}" + ",";
		    return result;
	    }

	    public override bool DefaultParse(ref string p)
	    {
		    if (p == "") return true;
		
		    if (p[0] == '{')
		    {
			    string tmp2 = p.Substring(1);
			    if (base.DefaultParse(ref tmp2))
			    {
				    int index = tmp2.IndexOf("}" + ",");
				    if (index >= 0)
					    p = tmp2.Substring(index + 2);
			    }
		    }
		    // The parse order LoginID, ActivityType, bUpRank, record mirrors DefaultToString.
		    // Reordering only one of the two would read hex digits into the wrong field.
		    if (!ParseLong(ref p, ref LoginID))
			    return false;
		
		    if (!ParseByte(ref p, ref ActivityType))
			    return false;
		
		    if (!ParseBool(ref p, ref bUpRank))
			    return false;
		    if (!ProtocolBase.ParseProtocol<DB_PVP_DATA>(ref p, out PlayerPVPData)) 
                    return false;
		    return true;
	    }
    }



    /// <summary>
    /// Carries a login ID, the activity type and an ActivityPVPInfo record. M2C_StartPVPFight holds
    /// the same last two fields without the login ID.
    /// </summary>
    public class A2M_StartPVPFight : ProtocolBase
    {
        

	    public long LoginID;
	
	    public byte ActivityType;
	
	    /// <summary>
	    /// Starts non-null so a fresh instance can be printed. Unpacking and parsing replace the
	    /// reference instead of filling the object.
	    /// </summary>
	    public ActivityPVPInfo PVPInfoData = new ActivityPVPInfo();
	
        public A2M_StartPVPFight()
        {
		 ID = (ProtocolID)ProtocolID.A2M_StartPVPFight;
        }

	    public static A2M_StartPVPFight Load(byte[] UnpackData)
	    {
		    A2M_StartPVPFight prot = new A2M_StartPVPFight(); 
		    prot.Unpack(UnpackData);
		    return prot;
	    }
	
	    public static A2M_StartPVPFight Load(string p)
	    {
		    A2M_StartPVPFight prot = new A2M_StartPVPFight(); 
		    prot.Parse(p); 
		    return prot;
	    }


	    public override void DefaultPack(bool packID)
	    {
		    BinaryPacker packer = new BinaryPacker();
            if (packID) 
            packer.PackU32((uint)ID);

		    PackMembers(ref packer);
		
		    Data = packer.GetBuffer();
	    }

	    public override void PackMembers(ref BinaryPacker packer)
	    {
		    base.PackMembers(ref packer);
		
               packer.Pack_int64(LoginID);
		        
               packer.Pack_byte(ActivityType);
		        
               // Packed with the same false flag that UnpackMembers passes to
               // GetProtocolBase<ActivityPVPInfo>.
               packer.PackProtocolBase(PVPInfoData, false);
        
	    }

	    public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
	    {
		    BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);

		
		    if (unpackID)
                ID =  (ProtocolID)unpacker.GetU32();

		    UnpackMembers(ref unpacker);
		
		    UnpackedIndex = unpacker.Index;
	    }


	    public override void UnpackMembers(ref BinaryUnpacker Unpacker)
	    {
		    base.UnpackMembers(ref Unpacker); 
		   
                LoginID = Unpacker.Get_int64();
	
                ActivityType = Unpacker.Get_byte();
	
                PVPInfoData = Unpacker.GetProtocolBase<ActivityPVPInfo>(false); 
	    }

	    public override string DefaultToString()
	    {
		    string result = base.DefaultToString();
		    if (result != "") result = "{" + result + "}" + ",";
		  		
                    
	                result = result +LoginID.ToString("x") + ",";
		    		            
	                result = result +ActivityType.ToString("x") + ",";
		    		            
		            // The nested record's text is wrapped in braces and followed by a comma, like
		            // the DB_PVP_DATA records elsewhere in this file.
		            result = result +"{" + PVPInfoData.ToString() + "}" + ",";
		    return result;
	    }

	    public override bool DefaultParse(ref string p)
	    {
		    if (p == "") return true;
		
		    if (p[0] == '{')
		    {
			    string tmp2 = p.Substring(1);
			    if (base.DefaultParse(ref tmp2))
			    {
				    int index = tmp2.IndexOf("}" + ",");
				    if (index >= 0)
					    p = tmp2.Substring(index + 2);
			    }
		    }
		    if (!ParseLong(ref p, ref LoginID))
			    return false;
		
		    if (!ParseByte(ref p, ref ActivityType))
			    return false;
		    // PVPInfoData is assigned through out, so after a failure it holds whatever
		    // ParseProtocol set, not the value it had before.
		    if (!ProtocolBase.ParseProtocol<ActivityPVPInfo>(ref p, out PVPInfoData)) 
                    return false;
		    return true;
	    }
    }



    /// <summary>
    /// Same members as A2M_StartPVPFight without the leading 8-byte LoginID, so a buffer of one
    /// cannot be read as the other without shifting every field.
    /// </summary>
    public class M2C_StartPVPFight : ProtocolBase
    {
        

	    public byte ActivityType;
	
	    public ActivityPVPInfo PVPInfoData = new ActivityPVPInfo();
	
        public M2C_StartPVPFight()
        {
		 ID = (ProtocolID)ProtocolID.M2C_StartPVPFight;
        }

	    public static M2C_StartPVPFight Load(byte[] UnpackData)
	    {
		    M2C_StartPVPFight prot = new M2C_StartPVPFight(); 
		    prot.Unpack(UnpackData);
		    return prot;
	    }
	
	    public static M2C_StartPVPFight Load(string p)
	    {
		    M2C_StartPVPFight prot = new M2C_StartPVPFight(); 
		    prot.Parse(p); 
		    return prot;
	    }


	    public override void DefaultPack(bool packID)
	    {
		    BinaryPacker packer = new BinaryPacker();
            if (packID) 
            packer.PackU32((uint)ID);

		    PackMembers(ref packer);
		
		    Data = packer.GetBuffer();
	    }

	    public override void PackMembers(ref BinaryPacker packer)
	    {
		    base.PackMembers(ref packer);
		
               packer.Pack_byte(ActivityType);
		        
               // The record is the last member, so its size decides where UnpackedIndex ends after
               // unpacking.
               packer.PackProtocolBase(PVPInfoData, false);
        
	    }

	    public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
	    {
		    BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);

		
		    if (unpackID)
                ID =  (ProtocolID)unpacker.GetU32();

		    UnpackMembers(ref unpacker);
		
		    UnpackedIndex = unpacker.Index;
	    }


	    public override void UnpackMembers(ref BinaryUnpacker Unpacker)
	    {
		    base.UnpackMembers(ref Unpacker); 
		   
                ActivityType = Unpacker.Get_byte();
	
                PVPInfoData = Unpacker.GetProtocolBase<ActivityPVPInfo>(false); 
	    }

	    public override string DefaultToString()
	    {
		    string result = base.DefaultToString();
		    if (result != "") result = "{" + result + "}" + ",";
		  		
                    
	                result = result +ActivityType.ToString("x") + ",";
		    		            
	                result = result +"{" + PVPInfoData.ToString() + "}" + ",";
		    return result;
	    }

	    public override bool DefaultParse(ref string p)
	    {
		    if (p == "") return true;
		
		    if (p[0] == '{')
		    {
			    string tmp2 = p.Substring(1);
			    if (base.DefaultParse(ref tmp2))
			    {
				    int index = tmp2.IndexOf("}" + ",");
				    if (index >= 0)
					    p = tmp2.Substring(index + 2);
			    }
		    }
		    if (!ParseByte(ref p, ref ActivityType))
			    return false;
		    if (!ProtocolBase.ParseProtocol<ActivityPVPInfo>(ref p, out PVPInfoData)) 
                    return false;
		    return true;
	    }
    }



    /// <summary>
    /// Reports a fight outcome: login ID, activity type, bWin, then two DB_PVP_DATA records, with
    /// the left record always before the right.
    /// </summary>
    public class M2A_PVPFightResult : ProtocolBase
    {
        

	    public long LoginID;
	
	    public byte ActivityType;
	
	    /// <summary>
	    /// Defaults to true, so an instance where bWin was never set, or that was parsed from an
	    /// empty string, reads as a win.
	    /// </summary>
	    public bool bWin = true;
	
	    public DB_PVP_DATA PlayerLeft = new DB_PVP_DATA();
	
	    public DB_PVP_DATA PlayerRight = new DB_PVP_DATA();
	
        public M2A_PVPFightResult()
        {
		 ID = (ProtocolID)ProtocolID.M2A_PVPFightResult;
        }

	    public static M2A_PVPFightResult Load(byte[] UnpackData)
	    {
		    M2A_PVPFightResult prot = new M2A_PVPFightResult(); 
		    prot.Unpack(UnpackData);
		    return prot;
	    }
	
	    public static M2A_PVPFightResult Load(string p)
	    {
		    M2A_PVPFightResult prot = new M2A_PVPFightResult(); 
		    prot.Parse(p); 
		    return prot;
	    }


	    public override void DefaultPack(bool packID)
	    {
		    BinaryPacker packer = new BinaryPacker();
            if (packID) 
            packer.PackU32((uint)ID);

		    PackMembers(ref packer);
		
		    Data = packer.GetBuffer();
	    }

	    public override void PackMembers(ref BinaryPacker packer)
	    {
		    base.PackMembers(ref packer);
		
               packer.Pack_int64(LoginID);
		        
               packer.Pack_byte(ActivityType);
		        
               packer.Pack_boolean(bWin);
		        
               // Left and right share a type, so swapping their order in only one of the four
               // methods would exchange the two players silently.
               packer.PackProtocolBase(PlayerLeft, false);
        
               packer.PackProtocolBase(PlayerRight, false);
        
	    }

	    public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
	    {
		    BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);

		
		    if (unpackID)
                ID =  (ProtocolID)unpacker.GetU32();

		    UnpackMembers(ref unpacker);
		
		    UnpackedIndex = unpacker.Index;
	    }


	    public override void UnpackMembers(ref BinaryUnpacker Unpacker)
	    {
		    base.UnpackMembers(ref Unpacker); 
		   
                LoginID = Unpacker.Get_int64();
	
                ActivityType = Unpacker.Get_byte();
	
                bWin = Unpacker.Get_boolean();
	
                // The reads follow PackMembers exactly: 8-byte login ID, byte, boolean, then the
                // two records.
                PlayerLeft = Unpacker.GetProtocolBase<DB_PVP_DATA>(false); 
	
                PlayerRight = Unpacker.GetProtocolBase<DB_PVP_DATA>(false); 
	    }

	    public override string DefaultToString()
	    {
		    string result = base.DefaultToString();
		    if (result != "") result = "{" + result + "}" + ",";
		  		
                    
	                result = result +LoginID.ToString("x") + ",";
		    		            
	                result = result +ActivityType.ToString("x") + ",";
		    
			// The win flag becomes "1" or "0" in the text.
			if (bWin) 
		        result = result + "1" + ","; 
			else
		        result = result + "0" + ","; 
		    		            
		            result = result +"{" + PlayerLeft.ToString() + "}" + ",";
		    		            
		            result = result +"{" + PlayerRight.ToString() + "}" + ",";
		    return result;
	    }

	    public override bool DefaultParse(ref string p)
	    {
		    if (p == "") return true;
		
		    if (p[0] == '{')
		    {
			    string tmp2 = p.Substring(1);
			    if (base.DefaultParse(ref tmp2))
			    {
				    int index = tmp2.IndexOf("}" + ",");
				    if (index >= 0)
					    p = tmp2.Substring(index + 2);
			    }
		    }
		    if (!ParseLong(ref p, ref LoginID))
			    return false;
		
		    if (!ParseByte(ref p, ref ActivityType))
			    return false;
		
		    if (!ParseBool(ref p, ref bWin))
			    return false;
		    // Each record is parsed through out in turn. If the left one fails, PlayerRight keeps
		    // its previous value.
		    if (!ProtocolBase.ParseProtocol<DB_PVP_DATA>(ref p, out PlayerLeft)) 
                    return false;
		    if (!ProtocolBase.ParseProtocol<DB_PVP_DATA>(ref p, out PlayerRight)) 
                    return false;
		    return true;
	    }
    }



    /// <summary>
    /// Carries a login ID, the activity type, both DB_PVP_DATA records and two 32-bit ranks. Unlike
    /// M2A_PVPFightResult, it carries no win flag.
    /// </summary>
    public class A2M_PVPFightResult : ProtocolBase
    {
        

	    public long LoginID;
	
	    public byte ActivityType;
	
	    public DB_PVP_DATA PlayerLeft = new DB_PVP_DATA();
	
	    public DB_PVP_DATA PlayerRight = new DB_PVP_DATA();
	
	    /// <summary>
	    /// Both ranks are written after both records, left rank first. In text they print in hex,
	    /// so rank 12 shows as "c,".
	    /// </summary>
	    public int PlayerLeftRank;
	
	    public int PlayerRightRank;
	
        public A2M_PVPFightResult()
        {
		 ID = (ProtocolID)ProtocolID.A2M_PVPFightResult;
        }

	    public static A2M_PVPFightResult Load(byte[] UnpackData)
	    {
		    A2M_PVPFightResult prot = new A2M_PVPFightResult(); 
		    prot.Unpack(UnpackData);
		    return prot;
	    }
	
	    public static A2M_PVPFightResult Load(string p)
	    {
		    A2M_PVPFightResult prot = new A2M_PVPFightResult(); 
		    prot.Parse(p); 
		    return prot;
	    }


	    public override void DefaultPack(bool packID)
	    {
		    BinaryPacker packer = new BinaryPacker();
            if (packID) 
            packer.PackU32((uint)ID);

		    PackMembers(ref packer);
		
		    Data = packer.GetBuffer();
	    }

	    public override void PackMembers(ref BinaryPacker packer)
	    {
		    base.PackMembers(ref packer);
		
               packer.Pack_int64(LoginID);
		        
               packer.Pack_byte(ActivityType);
		        
               packer.PackProtocolBase(PlayerLeft, false);
        
               packer.PackProtocolBase(PlayerRight, false);
        
               // The ranks come last in binary as well, so the record sizes decide where they sit
               // in the buffer.
               packer.Pack_int32(PlayerLeftRank);
		        
               packer.Pack_int32(PlayerRightRank);
        
	    }

	    public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
	    {
		    BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);

		
		    if (unpackID)
                ID =  (ProtocolID)unpacker.GetU32();

		    UnpackMembers(ref unpacker);
		
		    UnpackedIndex = unpacker.Index;
	    }


	    public override void UnpackMembers(ref BinaryUnpacker Unpacker)
	    {
		    base.UnpackMembers(ref Unpacker); 
		   
                LoginID = Unpacker.Get_int64();
	
                ActivityType = Unpacker.Get_byte();
	
                PlayerLeft = Unpacker.GetProtocolBase<DB_PVP_DATA>(false); 
	
                PlayerRight = Unpacker.GetProtocolBase<DB_PVP_DATA>(false); 
	
                // The reads follow PackMembers: login ID, byte, two records, then the two 32-bit
                // ranks.
                PlayerLeftRank = Unpacker.Get_int32();
	
                PlayerRightRank = Unpacker.Get_int32();
	    }

	    public override string DefaultToString()
	    {
		    string result = base.DefaultToString();
		    if (result != "") result = "{" + result + "}" + ",";
		  		
                    
	                result = result +LoginID.ToString("x") + ",";
		    		            
	                result = result +ActivityType.ToString("x") + ",";
		    		            
		            result = result +"{" + PlayerLeft.ToString() + "}" + ",";
		    		            
		            result = result +"{" + PlayerRight.ToString() + "}" + ",";
		    		            
	                result = result +PlayerLeftRank.ToString("x") + ",";
		    		            
	                result = result +PlayerRightRank.ToString("x") + ",";
		    return result;
	    }

	    public override bool DefaultParse(ref string p)
	    {
		    if (p == "") return true;
		
		    if (p[0] == '{')
		    {
			    string tmp2 = p.Substring(1);
			    if (base.DefaultParse(ref tmp2))
			    {
				    int index = tmp2.IndexOf("}" + ",");
				    if (index >= 0)
					    p = tmp2.Substring(index + 2);
			    }
		    }
		    if (!ParseLong(ref p, ref LoginID))
			    return false;
		
		    if (!ParseByte(ref p, ref ActivityType))
			    return false;
		    if (!ProtocolBase.ParseProtocol<DB_PVP_DATA>(ref p, out PlayerLeft)) 
                    return false;
		    if (!ProtocolBase.ParseProtocol<DB_PVP_DATA>(ref p, out PlayerRight)) 
                    return false;
		    
		    // The ranks are parsed after both records, in the same left-then-right order as
		    // DefaultToString.
		    if (!ParseInt(ref p, ref PlayerLeftRank))
			    return false;
		
		    if (!ParseInt(ref p, ref PlayerRightRank))
			    return false;
		    return true;
	    }
    }



    /// <summary>
    /// Reply carrying the activity type, one DB_PVP_DATA record and a single 32-bit rank, in that
    /// order.
    /// </summary>
    public class M2C_PVPFightResult : ProtocolBase
    {
        

	    public byte ActivityType;
	
	    public DB_PVP_DATA DBPVPData = new DB_PVP_DATA();
	
	    /// <summary>
	    /// Printed in hex, so a negative rank such as -1 appears as "ffffffff,". The text only
	    /// round-trips if ParseInt reads that form back.
	    /// </summary>
	    public int PlayerRank;
	
        public M2C_PVPFightResult()
        {
		 ID = (ProtocolID)ProtocolID.M2C_PVPFightResult;
        }

	    public static M2C_PVPFightResult Load(byte[] UnpackData)
	    {
		    M2C_PVPFightResult prot = new M2C_PVPFightResult(); 
		    prot.Unpack(UnpackData);
		    return prot;
	    }
	
	    public static M2C_PVPFightResult Load(string p)
	    {
		    M2C_PVPFightResult prot = new M2C_PVPFightResult(); 
		    prot.Parse(p); 
		    return prot;
	    }


	    public override void DefaultPack(bool packID)
	    {
		    BinaryPacker packer = new BinaryPacker();
            if (packID) 
            packer.PackU32((uint)ID);

		    PackMembers(ref packer);
		
		    Data = packer.GetBuffer();
	    }

	    public override void PackMembers(ref BinaryPacker packer)
	    {
		    base.PackMembers(ref packer);
		
               packer.Pack_byte(ActivityType);
		        
               // The record goes between the byte and the rank, so the rank's position in the
               // buffer depends on the record's packed size.
               packer.PackProtocolBase(DBPVPData, false);
        
               packer.Pack_int32(PlayerRank);
		        
	    }

	    public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
	    {
		    BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);

		
		    if (unpackID)
                ID =  (ProtocolID)unpacker.GetU32();

		    UnpackMembers(ref unpacker);
		
		    UnpackedIndex = unpacker.Index;
	    }


	    public override void UnpackMembers(ref BinaryUnpacker Unpacker)
	    {
		    base.UnpackMembers(ref Unpacker); 
		   
                ActivityType = Unpacker.Get_byte();
	
                DBPVPData = Unpacker.GetProtocolBase<DB_PVP_DATA>(false); 
	
                PlayerRank = Unpacker.Get_int32();
	    }

	    public override string DefaultToString()
	    {
		    string result = base.DefaultToString();
		    if (result != "") result = "{" + result + "}" + ",";
		  		
                    
	                result = result +ActivityType.ToString("x") + ",";
		    		            
		            result = result +"{" + DBPVPData.ToString() + "}" + ",";
		    		            
	                result = result +PlayerRank.ToString("x") + ",";
		    return result;
	    }

	    public override bool DefaultParse(ref string p)
	    {
		    if (p == "") return true;
		
		    if (p[0] == '{')
		    {
			    string tmp2 = p.Substring(1);
			    if (base.DefaultParse(ref tmp2))
			    {
				    int index = tmp2.IndexOf("}" + ",");
				    if (index >= 0)
					    p = tmp2.Substring(index + 2);
			    }
		    }
		    if (!ParseByte(ref p, ref ActivityType))
			    return false;
		    if (!ProtocolBase.ParseProtocol<DB_PVP_DATA>(ref p, out DBPVPData)) 
                    return false;
		    
		    // The rank is parsed last. A failure here returns false after ActivityType and
		    // DBPVPData have already been replaced.
		    if (!ParseInt(ref p, ref PlayerRank))
			    return false;
		
		    return true;
	    }
    }



    /// <summary>
    /// Request carrying only the activity type and the bChange flag, one byte followed by one
    /// boolean.
    /// </summary>
    public class C2M_GetBattlePlayer : ProtocolBase
    {
        

	    public byte ActivityType;
	
	    /// <summary>
	    /// Defaults to false, unlike bUpRank and bWin, so an unset flag packs and prints as false.
	    /// </summary>
	    public bool bChange = false;
	
        public C2M_GetBattlePlayer()
        {
		 ID = (ProtocolID)ProtocolID.C2M_GetBattlePlayer;
        }

	    public static C2M_GetBattlePlayer Load(byte[] UnpackData)
	    {
		    C2M_GetBattlePlayer prot = new C2M_GetBattlePlayer(); 
		    prot.Unpack(UnpackData);
		    return prot;
	    }
	
	    public static C2M_GetBattlePlayer Load(string p)
	    {
		    C2M_GetBattlePlayer prot = new C2M_GetBattlePlayer(); 
		    prot.Parse(p); 
		    return prot;
	    }


	    public override void DefaultPack(bool packID)
	    {
		    BinaryPacker packer = new BinaryPacker();
            if (packID) 
            packer.PackU32((uint)ID);

		    PackMembers(ref packer);
		
		    Data = packer.GetBuffer();
	    }

	    public override void PackMembers(ref BinaryPacker packer)
	    {
		    base.PackMembers(ref packer);
		
               packer.Pack_byte(ActivityType);
		        
               packer.Pack_boolean(bChange);
		        
	    }

	    public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
	    {
		    BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);

		
		    if (unpackID)
                ID =  (ProtocolID)unpacker.GetU32();

		    UnpackMembers(ref unpacker);
		
		    UnpackedIndex = unpacker.Index;
	    }


	    public override void UnpackMembers(ref BinaryUnpacker Unpacker)
	    {
		    base.UnpackMembers(ref Unpacker); 
		   
                ActivityType = Unpacker.Get_byte();
	
                // Read right after the activity byte, matching the order in PackMembers.
                bChange = Unpacker.Get_boolean();
	    }

	    public override string DefaultToString()
	    {
		    string result = base.DefaultToString();
		    if (result != "") result = "{" + result + "}" + ",";
		  		
                    
	                result = result +ActivityType.ToString("x") + ",";
		    
			// Printed as "1" or "0", so a default instance with ActivityType 0 prints "0,0,".
			if (bChange) 
		        result = result + "1" + ","; 
			else
		        result = result + "0" + ","; 
		    return result;
	    }

	    public override bool DefaultParse(ref string p)
	    {
		    if (p == "") return true;
		
		    if (p[0] == '{')
		    {
			    string tmp2 = p.Substring(1);
			    if (base.DefaultParse(ref tmp2))
			    {
				    int index = tmp2.IndexOf("}" + ",");
				    if (index >= 0)
					    p = tmp2.Substring(index + 2);
			    }
		    }
		    if (!ParseByte(ref p, ref ActivityType))
			    return false;
		
		    // Parsed after ActivityType, matching the order in DefaultToString.
		    if (!ParseBool(ref p, ref bChange))
			    return false;
		
		    return true;
	    }
    }



    /// <summary>
    /// Compared with C2M_GetBattlePlayer, adds a leading LoginID and a trailing DB_PVP_DATA record
    /// around the same two fields.
    /// </summary>
    public class M2A_GetBattlePlayer : ProtocolBase
    {
        

	    public long LoginID;
	
	    public byte ActivityType;
	
	    public bool bChange = false;
	
	    public DB_PVP_DATA PlayerPVPData = new DB_PVP_DATA();
	
        public M2A_GetBattlePlayer()
        {
		 ID = (ProtocolID)ProtocolID.M2A_GetBattlePlayer;
        }

	    public static M2A_GetBattlePlayer Load(byte[] UnpackData)
	    {
		    M2A_GetBattlePlayer prot = new M2A_GetBattlePlayer(); 
		    prot.Unpack(UnpackData);
		    return prot;
	    }
	
	    public static M2A_GetBattlePlayer Load(string p)
	    {
		    M2A_GetBattlePlayer prot = new M2A_GetBattlePlayer(); 
		    prot.Parse(p); 
		    return prot;
	    }


	    public override void DefaultPack(bool packID)
	    {
		    BinaryPacker packer = new BinaryPacker();
            if (packID) 
            packer.PackU32((uint)ID);

		    PackMembers(ref packer);
		
		    Data = packer.GetBuffer();
	    }

	    public override void PackMembers(ref BinaryPacker packer)
	    {
		    base.PackMembers(ref packer);
		
               packer.Pack_int64(LoginID);
		        
               packer.Pack_byte(ActivityType);
		        
               packer.Pack_boolean(bChange);
		        
               // The record is written last with the same false flag that UnpackMembers uses.
               packer.PackProtocolBase(PlayerPVPData, false);
        
	    }

	    public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
	    {
		    BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);

		
		    if (unpackID)
                ID =  (ProtocolID)unpacker.GetU32();

		    UnpackMembers(ref unpacker);
		
		    UnpackedIndex = unpacker.Index;
	    }


	    public override void UnpackMembers(ref BinaryUnpacker Unpacker)
	    {
		    base.UnpackMembers(ref Unpacker); 
		   
                LoginID = Unpacker.Get_int64();
	
                ActivityType = Unpacker.Get_byte();
	
                bChange = Unpacker.Get_boolean();
	
                // Replaces the initial record object with the one read from the buffer.
                PlayerPVPData = Unpacker.GetProtocolBase<DB_PVP_DATA>(false); 
	    }

	    public override string DefaultToString()
	    {
		    string result = base.DefaultToString();
		    if (result != "") result = "{" + result + "}" + ",";
		  		
                    
	                result = result +LoginID.ToString("x") + ",";
		    		            
	                result = result +ActivityType.ToString("x") + ",";
		    
			if (bChange) 
		        result = result + "1" + ","; 
			else
		        result = result + "0" + ","; 
		    		            
		            // The record's own text is wrapped in braces so its inner commas stay grouped
		            // with it.
		            result = result +"{" + PlayerPVPData.ToString() + "}" + ",";
		    return result;
	    }

	    public override bool DefaultParse(ref string p)
	    {
		    if (p == "") return true;
		
		    if (p[0] == '{')
		    {
			    string tmp2 = p.Substring(1);
			    if (base.DefaultParse(ref tmp2))
			    {
				    int index = tmp2.IndexOf("}" + ",");
				    if (index >= 0)
					    p = tmp2.Substring(index + 2);
			    }
		    }
		    if (!ParseLong(ref p, ref LoginID))
			    return false;
		
		    if (!ParseByte(ref p, ref ActivityType))
			    return false;
		
		    // bChange is parsed before the record. A failure here leaves PlayerPVPData holding its
		    // previous object.
		    if (!ParseBool(ref p, ref bChange))
			    return false;
		    if (!ProtocolBase.ParseProtocol<DB_PVP_DATA>(ref p, out PlayerPVPData)) 
                    return false;
		    return true;
	    }
    }
}
