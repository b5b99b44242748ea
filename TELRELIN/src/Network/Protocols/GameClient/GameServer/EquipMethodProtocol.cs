/*
 * Message classes, one per ProtocolID, for the equip operations named by the classes; each
 * subclasses ProtocolBase, sets its ID in the constructor and keeps its data in public fields.
 * Bytes are made by DefaultPack, which may write the ID as a 32-bit value and then calls
 * PackMembers. Bytes are read back through Load(byte[]) and the base Unpack into DefaultUnpack and
 * UnpackMembers. A text form is written by DefaultToString and read by DefaultParse. In each class
 * these four methods walk the fields in one shared order, which can differ from declaration order,
 * so adding, removing or moving a field means changing all four together.
 */
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    using System;
    /// <summary>
    /// Result message for a merge: the Eater record plus MergeType, lEaterOldExp, the Foods array
    /// of longs, Money and pResultMessage. On the wire and in text the order is Eater, MergeType,
    /// lEaterOldExp, Foods, Money, pResultMessage, so MergeType is not first even though it is
    /// declared first.
    /// </summary>
    public class M2C_EquipMerge : ProtocolBase
    {
        public byte MergeType;
        public long lEaterOldExp;
        public long Money;
        public string pResultMessage;
        /// <summary>
        /// Starts as a fresh DB_EQUIP_DATA so that DefaultToString can call Eater.ToString() and
        /// PackMembers has an object to write on a message that was never filled; with null here
        /// Eater.ToString() would throw. UnpackMembers and DefaultParse assign a new instance
        /// rather than filling this one.
        /// </summary>
        public DB_EQUIP_DATA Eater = new DB_EQUIP_DATA();
        /// <summary>
        /// Empty rather than null, so a message built without setting Foods still has an array to
        /// pack and print.
        /// </summary>
        public long[] Foods = new long[0];
        public M2C_EquipMerge()
        {
            ID = ProtocolID.M2C_EquipMerge;
        }

        /// <summary>
        /// Creates an instance whose ID comes from the constructor and lets the base Unpack fill it
        /// from UnpackData; the instance is returned without any check of what was read.
        /// </summary>
        public static M2C_EquipMerge Load(byte[] UnpackData)
        {
            M2C_EquipMerge p = new M2C_EquipMerge();
            p.Unpack(UnpackData);
            return p;
        }
        /// <summary>
        /// Text counterpart of Load(byte[]); nothing here checks whether Parse succeeded, so the
        /// instance is returned either way.
        /// </summary>
        public static M2C_EquipMerge Load(string p)
        {
            M2C_EquipMerge instance = new M2C_EquipMerge();
            instance.Parse(p);
            return instance;
        }
        
        /// <summary>
        /// packID decides whether the 32-bit ID leads the buffer. The reader has to pass the same
        /// choice as unpackID to DefaultUnpack, or the ID would be read as member data and every
        /// field after it would shift.
        /// </summary>
        public override void DefaultPack(bool packID)
        {
            BinaryPacker p = new BinaryPacker();
            if (packID)
                p.PackU32((uint)(ID));
            //...Pack Members here...
            PackMembers(ref p);
            Data = p.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
        {
            // Base members are written before this class's fields, and UnpackMembers reads the
            // base first as well, so subclass fields always follow the base data.
            base.PackMembers(ref packer);

            // The false passed for the nested record must match the false given to GetProtocolBase
            // in UnpackMembers, since both sides have to agree on how Eater is framed.
            packer.PackProtocolBase(Eater, false);
            packer.Pack_byte(MergeType);
            packer.Pack_int64(lEaterOldExp);
            packer.PackArray(Foods);
            packer.Pack_int64(Money);
            packer.Pack_string(pResultMessage);
        }
        
        /// <summary>
        /// Mirrors DefaultPack: unpackID must match the packID used when the bytes were made.
        /// </summary>
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID)
                ID = (ProtocolID)(Unpacker.GetU32());
            //...Unpack Members here...
            UnpackMembers(ref Unpacker);
            // UnpackedIndex keeps the unpacker's position after the last member, so a caller can
            // tell how much of UnpackData this message used.
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);

            // Reads in exactly the order PackMembers writes. Each Get_ call advances the unpacker,
            // so swapping two lines here without swapping them in PackMembers would misread that
            // field and every field after it.
            Eater = Unpacker.GetProtocolBase<DB_EQUIP_DATA>(false);
            MergeType = Unpacker.Get_byte();
            lEaterOldExp = Unpacker.Get_int64();
            Foods = Unpacker.GetArray_int64();
            Money = Unpacker.Get_int64();
            pResultMessage = Unpacker.Get_string();
        }

        /// <summary>
        /// Builds a comma-terminated field list: base text in braces if there is any, Eater's own
        /// text in braces, numbers in lower-case hex, Foods through ArrayToString and the message
        /// as raw text. Example: MergeType 10, lEaterOldExp 255 and Money 16 give 'a,ff,' after
        /// Eater, then Foods, then '10,'. A negative long prints as its two's complement, so -1
        /// becomes 'ffffffffffffffff'.
        /// </summary>
        public override string DefaultToString()
        {
            string sResult = base.DefaultToString();
            if (sResult != "") sResult = "{" + sResult + "},";
            //...Append members here...
            
            sResult = sResult + "{" + Eater.ToString() + "},";
            sResult = sResult + MergeType.ToString("x") + ",";
            sResult = sResult + lEaterOldExp.ToString("x") + ",";
            sResult = sResult + ArrayToString(Foods) + ",";
            sResult = sResult + Money.ToString("x") + ",";
            // A null pResultMessage concatenates as an empty string, so the text then ends with an
            // empty field, for example '10,,' after Money 16.
            sResult = sResult + pResultMessage + ",";
            
            return sResult;
        }
        
        /// <summary>
        /// Reads the format DefaultToString writes. An empty string counts as success and leaves
        /// every field as it was. A leading brace is taken as base text: the base parses from just
        /// after it, and if that succeeds p moves past the first '},' in what the base left.
        /// Members are then parsed in write order, and the first field that fails makes the method
        /// return false, with the fields before it already overwritten.
        /// </summary>
        public override bool DefaultParse(ref string p)
        {
            if (p == "") return true;
            if (p[0] == '{')
            {
                string sub = p.Substring(1);
                if (base.DefaultParse(ref sub))
                {
                    int nOpenBrace = sub.IndexOf("},");
                    if(nOpenBrace >= 0)
                        p = sub.Substring(nOpenBrace + 2);
                }
            }
            
           	// ParseProtocol hands back the nested record through out, so Eater is replaced and the
           	// field's initial instance is dropped.
           	if(!ParseProtocol(ref p, out Eater)) return false; 
			if (!ParseByte(ref p, ref MergeType)) return false;
			if (!ParseLong(ref p, ref lEaterOldExp)) return false;
			if (!ParseArray(ref p, out Foods)) return false;
			if (!ParseLong(ref p, ref Money)) return false;
			if (!ParseString(ref p, ref pResultMessage)) return false;
            return true;
        }
    }
}

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    using System;
    /// <summary>
    /// Request message holding lEquipID, uItemID and the materials array of longs. On the wire and
    /// in text materials comes between the two scalars, after lEquipID and before uItemID, even
    /// though it is declared last.
    /// </summary>
    public class C2M_EquipExceed : ProtocolBase
    {
        public long lEquipID;
        public uint uItemID;
        /// <summary>
        /// Empty rather than null, so a request with no materials set still has an array to pack
        /// and print.
        /// </summary>
        public long[] materials = new long[0];
        public C2M_EquipExceed()
        {
            ID = ProtocolID.C2M_EquipExceed;
        }

        public static C2M_EquipExceed Load(byte[] UnpackData)
        {
            C2M_EquipExceed p = new C2M_EquipExceed();
            p.Unpack(UnpackData);
            return p;
        }
        public static C2M_EquipExceed Load(string p)
        {
            C2M_EquipExceed instance = new C2M_EquipExceed();
            instance.Parse(p);
            return instance;
        }
        
        public override void DefaultPack(bool packID)
        {
            BinaryPacker p = new BinaryPacker();
            if (packID)
                p.PackU32((uint)(ID));
            //...Pack Members here...
            PackMembers(ref p);
            Data = p.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);

            packer.Pack_int64(lEquipID);
            // The array sits between the two scalars, so UnpackMembers calls GetArray_int64 before
            // Get_uint32 to keep the same layout.
            packer.PackArray(materials);
            packer.Pack_uint32(uItemID);
        }
        
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID)
                ID = (ProtocolID)(Unpacker.GetU32());
            //...Unpack Members here...
            UnpackMembers(ref Unpacker);
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);

            // Same order as PackMembers: int64, then int64 array, then uint32.
            lEquipID = Unpacker.Get_int64();
            materials = Unpacker.GetArray_int64();
            uItemID = Unpacker.Get_uint32();
        }

        public override string DefaultToString()
        {
            string sResult = base.DefaultToString();
            if (sResult != "") sResult = "{" + sResult + "},";
            //...Append members here...
            
            sResult = sResult + lEquipID.ToString("x") + ",";
            sResult = sResult + ArrayToString(materials) + ",";
            sResult = sResult + uItemID.ToString("x") + ",";
            
            return sResult;
        }
        
        public override bool DefaultParse(ref string p)
        {
            if (p == "") return true;
            if (p[0] == '{')
            {
                string sub = p.Substring(1);
                if (base.DefaultParse(ref sub))
                {
                    int nOpenBrace = sub.IndexOf("},");
                    if(nOpenBrace >= 0)
                        p = sub.Substring(nOpenBrace + 2);
                }
            }
            
           	if (!ParseLong(ref p, ref lEquipID)) return false;
			if (!ParseArray(ref p, out materials)) return false;
			// uItemID is unsigned, so it is read with ParseUInt to match its type.
			if (!ParseUInt(ref p, ref uItemID)) return false;
            return true;
        }
    }
    /// <summary>
    /// Result message holding equipData, materials as longs, pResultMessage, the bLucky byte and
    /// nLuckAbility as 32-bit ints. All four serializers use that order, which is not the
    /// declaration order: the message comes after the record and the array.
    /// </summary>
    public class M2C_EquipExceed : ProtocolBase
    {
        public string pResultMessage;
        public DB_EQUIP_DATA equipData = new DB_EQUIP_DATA();
        public long[] materials = new long[0];
        public byte bLucky = 0;
        /// <summary>
        /// nLuckAbility holds ints while materials holds longs, so UnpackMembers reads it with
        /// GetArray_int32 and materials with GetArray_int64; using the wrong getter would read the
        /// wrong element width.
        /// </summary>
        public int[] nLuckAbility = new int[0];
        public M2C_EquipExceed()
        {
            ID = ProtocolID.M2C_EquipExceed;
        }

        public static M2C_EquipExceed Load(byte[] UnpackData)
        {
            M2C_EquipExceed p = new M2C_EquipExceed();
            p.Unpack(UnpackData);
            return p;
        }
        public static M2C_EquipExceed Load(string p)
        {
            M2C_EquipExceed instance = new M2C_EquipExceed();
            instance.Parse(p);
            return instance;
        }
        
        public override void DefaultPack(bool packID)
        {
            BinaryPacker p = new BinaryPacker();
            if (packID)
                p.PackU32((uint)(ID));
            //...Pack Members here...
            PackMembers(ref p);
            Data = p.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);

            // As in the merge result, the false for the nested record has to match the one given
            // to GetProtocolBase in UnpackMembers.
            packer.PackProtocolBase(equipData, false);
            packer.PackArray(materials);
            packer.Pack_string(pResultMessage);
            packer.Pack_byte(bLucky);
            packer.PackArray(nLuckAbility);
        }
        
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID)
                ID = (ProtocolID)(Unpacker.GetU32());
            //...Unpack Members here...
            UnpackMembers(ref Unpacker);
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);

            // Mirrors PackMembers step by step: record, int64 array, string, byte, int32 array.
            equipData = Unpacker.GetProtocolBase<DB_EQUIP_DATA>(false);
            materials = Unpacker.GetArray_int64();
            pResultMessage = Unpacker.Get_string();
            bLucky = Unpacker.Get_byte();
            nLuckAbility = Unpacker.GetArray_int32();
        }

        public override string DefaultToString()
        {
            string sResult = base.DefaultToString();
            if (sResult != "") sResult = "{" + sResult + "},";
            //...Append members here...
            
            sResult = sResult + "{" + equipData.ToString() + "},";
            sResult = sResult + ArrayToString(materials) + ",";
            sResult = sResult + pResultMessage + ",";
            // bLucky prints in hex like the other numbers, so its default 0 appears as '0,'.
            sResult = sResult + bLucky.ToString("x") + ",";
            sResult = sResult + ArrayToString(nLuckAbility) + ",";
            
            return sResult;
        }
        
        public override bool DefaultParse(ref string p)
        {
            if (p == "") return true;
            if (p[0] == '{')
            {
                string sub = p.Substring(1);
                if (base.DefaultParse(ref sub))
                {
                    int nOpenBrace = sub.IndexOf("},");
                    if(nOpenBrace >= 0)
                        p = sub.Substring(nOpenBrace + 2);
                }
            }
            
           	// Each Parse call consumes its field from the front of p, so these steps must keep the
           	// order of DefaultToString.
           	if(!ParseProtocol(ref p, out equipData)) return false; 
			if (!ParseArray(ref p, out materials)) return false;
			if (!ParseString(ref p, ref pResultMessage)) return false;
			if (!ParseByte(ref p, ref bLucky)) return false;
			if (!ParseArray(ref p, out nLuckAbility)) return false;
            return true;
        }
    }

}

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    using System;
    /// <summary>
    /// Request message holding lEquipID followed by the 32-bit nType; declaration order and
    /// serialization order are the same here.
    /// </summary>
    public class C2M_EquipUpdateElement : ProtocolBase
    {
        public long lEquipID;
        public int nType;
        public C2M_EquipUpdateElement()
        {
            ID = ProtocolID.C2M_EquipUpdateElement;
        }

        public static C2M_EquipUpdateElement Load(byte[] UnpackData)
        {
            C2M_EquipUpdateElement p = new C2M_EquipUpdateElement();
            p.Unpack(UnpackData);
            return p;
        }
        public static C2M_EquipUpdateElement Load(string p)
        {
            C2M_EquipUpdateElement instance = new C2M_EquipUpdateElement();
            instance.Parse(p);
            return instance;
        }
        
        public override void DefaultPack(bool packID)
        {
            BinaryPacker p = new BinaryPacker();
            if (packID)
                p.PackU32((uint)(ID));
            //...Pack Members here...
            PackMembers(ref p);
            Data = p.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);

            packer.Pack_int64(lEquipID);
            // nType is a signed 32-bit value; in text -1 prints as 'ffffffff' and 5 as '5'.
            packer.Pack_int32(nType);
        }
        
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID)
                ID = (ProtocolID)(Unpacker.GetU32());
            //...Unpack Members here...
            UnpackMembers(ref Unpacker);
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);

            // Reads the int64 and then the int32 to match PackMembers.
            lEquipID = Unpacker.Get_int64();
            nType = Unpacker.Get_int32();
        }

        public override string DefaultToString()
        {
            string sResult = base.DefaultToString();
            if (sResult != "") sResult = "{" + sResult + "},";
            //...Append members here...
            
            sResult = sResult + lEquipID.ToString("x") + ",";
            sResult = sResult + nType.ToString("x") + ",";
            
            return sResult;
        }
        
        public override bool DefaultParse(ref string p)
        {
            if (p == "") return true;
            if (p[0] == '{')
            {
                string sub = p.Substring(1);
                if (base.DefaultParse(ref sub))
                {
                    int nOpenBrace = sub.IndexOf("},");
                    if(nOpenBrace >= 0)
                        p = sub.Substring(nOpenBrace + 2);
                }
            }
            
           	if (!ParseLong(ref p, ref lEquipID)) return false;
			// nType is read with ParseInt because it is an int, not the ParseLong used for
			// lEquipID.
			if (!ParseInt(ref p, ref nType)) return false;
            return true;
        }
    }
    /// <summary>
    /// Result message holding equipData and oldElementAtk. It is serialized record first and int
    /// second, the reverse of the declaration order.
    /// </summary>
    public class M2C_EquipUpdateElement : ProtocolBase
    {
        public int oldElementAtk;
        public DB_EQUIP_DATA equipData = new DB_EQUIP_DATA();
        public M2C_EquipUpdateElement()
        {
            ID = ProtocolID.M2C_EquipUpdateElement;
        }

        public static M2C_EquipUpdateElement Load(byte[] UnpackData)
        {
            M2C_EquipUpdateElement p = new M2C_EquipUpdateElement();
            p.Unpack(UnpackData);
            return p;
        }
        public static M2C_EquipUpdateElement Load(string p)
        {
            M2C_EquipUpdateElement instance = new M2C_EquipUpdateElement();
            instance.Parse(p);
            return instance;
        }
        
        public override void DefaultPack(bool packID)
        {
            BinaryPacker p = new BinaryPacker();
            if (packID)
                p.PackU32((uint)(ID));
            //...Pack Members here...
            PackMembers(ref p);
            Data = p.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);

            // The nested record goes first; UnpackMembers reads it with
            // GetProtocolBase<DB_EQUIP_DATA>(false) before Get_int32, keeping this order.
            packer.PackProtocolBase(equipData, false);
            packer.Pack_int32(oldElementAtk);
        }
        
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID)
                ID = (ProtocolID)(Unpacker.GetU32());
            //...Unpack Members here...
            UnpackMembers(ref Unpacker);
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);

            equipData = Unpacker.GetProtocolBase<DB_EQUIP_DATA>(false);
            oldElementAtk = Unpacker.Get_int32();
        }

        public override string DefaultToString()
        {
            string sResult = base.DefaultToString();
            if (sResult != "") sResult = "{" + sResult + "},";
            //...Append members here...
            
            sResult = sResult + "{" + equipData.ToString() + "},";
            // Example: an oldElementAtk of 300 prints as '12c,' after the braced record text.
            sResult = sResult + oldElementAtk.ToString("x") + ",";
            
            return sResult;
        }
        
        public override bool DefaultParse(ref string p)
        {
            if (p == "") return true;
            if (p[0] == '{')
            {
                string sub = p.Substring(1);
                if (base.DefaultParse(ref sub))
                {
                    int nOpenBrace = sub.IndexOf("},");
                    if(nOpenBrace >= 0)
                        p = sub.Substring(nOpenBrace + 2);
                }
            }
            
           	// The record is parsed before the int, matching DefaultToString.
           	if(!ParseProtocol(ref p, out equipData)) return false; 
			if (!ParseInt(ref p, ref oldElementAtk)) return false;
            return true;
        }
    }

}

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    using System;
    /// <summary>
    /// Request message holding only lEquipID, written after the base members as a single int64.
    /// </summary>
    public class C2M_EquipElementAgain : ProtocolBase
    {
        public long lEquipID;
        public C2M_EquipElementAgain()
        {
            ID = ProtocolID.C2M_EquipElementAgain;
        }

        public static C2M_EquipElementAgain Load(byte[] UnpackData)
        {
            C2M_EquipElementAgain p = new C2M_EquipElementAgain();
            p.Unpack(UnpackData);
            return p;
        }
        public static C2M_EquipElementAgain Load(string p)
        {
            C2M_EquipElementAgain instance = new C2M_EquipElementAgain();
            instance.Parse(p);
            return instance;
        }
        
        public override void DefaultPack(bool packID)
        {
            BinaryPacker p = new BinaryPacker();
            if (packID)
                p.PackU32((uint)(ID));
            //...Pack Members here...
            PackMembers(ref p);
            Data = p.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);

            // The only subclass field, so the bytes are the optional ID, the base members and one
            // int64.
            packer.Pack_int64(lEquipID);
        }
        
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID)
                ID = (ProtocolID)(Unpacker.GetU32());
            //...Unpack Members here...
            UnpackMembers(ref Unpacker);
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);

            lEquipID = Unpacker.Get_int64();
        }

        public override string DefaultToString()
        {
            string sResult = base.DefaultToString();
            if (sResult != "") sResult = "{" + sResult + "},";
            //...Append members here...
            
            sResult = sResult + lEquipID.ToString("x") + ",";
            
            return sResult;
        }
        
        public override bool DefaultParse(ref string p)
        {
            if (p == "") return true;
            if (p[0] == '{')
            {
                string sub = p.Substring(1);
                if (base.DefaultParse(ref sub))
                {
                    int nOpenBrace = sub.IndexOf("},");
                    if(nOpenBrace >= 0)
                        p = sub.Substring(nOpenBrace + 2);
                }
            }
            
           	// With no text left for lEquipID after the optional base block, parsing fails at this
           	// step and DefaultParse returns false.
           	if (!ParseLong(ref p, ref lEquipID)) return false;
            return true;
        }
    }

}

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    using System;
    /// <summary>
    /// Request message with one int64, here named lEquipUID; its layout matches
    /// C2M_EquipElementAgain apart from the ID set in the constructor.
    /// </summary>
    public class C2M_RankUpEquip : ProtocolBase
    {
        public long lEquipUID;
        public C2M_RankUpEquip()
        {
            ID = ProtocolID.C2M_RankUpEquip;
        }

        public static C2M_RankUpEquip Load(byte[] UnpackData)
        {
            C2M_RankUpEquip p = new C2M_RankUpEquip();
            p.Unpack(UnpackData);
            return p;
        }
        public static C2M_RankUpEquip Load(string p)
        {
            C2M_RankUpEquip instance = new C2M_RankUpEquip();
            instance.Parse(p);
            return instance;
        }
        
        public override void DefaultPack(bool packID)
        {
            BinaryPacker p = new BinaryPacker();
            if (packID)
                p.PackU32((uint)(ID));
            //...Pack Members here...
            PackMembers(ref p);
            Data = p.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);

            // The single field follows the base members in both byte and text form.
            packer.Pack_int64(lEquipUID);
        }
        
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID)
                ID = (ProtocolID)(Unpacker.GetU32());
            //...Unpack Members here...
            UnpackMembers(ref Unpacker);
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);

            lEquipUID = Unpacker.Get_int64();
        }

        public override string DefaultToString()
        {
            string sResult = base.DefaultToString();
            if (sResult != "") sResult = "{" + sResult + "},";
            //...Append members here...
            
            sResult = sResult + lEquipUID.ToString("x") + ",";
            
            return sResult;
        }
        
        public override bool DefaultParse(ref string p)
        {
            if (p == "") return true;
            if (p[0] == '{')
            {
                string sub = p.Substring(1);
                if (base.DefaultParse(ref sub))
                {
                    int nOpenBrace = sub.IndexOf("},");
                    if(nOpenBrace >= 0)
                        p = sub.Substring(nOpenBrace + 2);
                }
            }
            
           	if (!ParseLong(ref p, ref lEquipUID)) return false;
            return true;
        }
    }
    /// <summary>
    /// Result message holding the Equip record and pResultMessage, in that order in all four
    /// serializers.
    /// </summary>
    public class M2C_RankUpEquip : ProtocolBase
    {
        public DB_EQUIP_DATA Equip = new DB_EQUIP_DATA();
        /// <summary>
        /// Null until set; in text a null message prints as an empty field after the record.
        /// </summary>
        public string pResultMessage = null;
 
        public M2C_RankUpEquip()
        {
            ID = ProtocolID.M2C_RankUpEquip;
        }

        public static M2C_RankUpEquip Load(byte[] UnpackData)
        {
            M2C_RankUpEquip p = new M2C_RankUpEquip();
            p.Unpack(UnpackData);
            return p;
        }
        public static M2C_RankUpEquip Load(string p)
        {
            M2C_RankUpEquip instance = new M2C_RankUpEquip();
            instance.Parse(p);
            return instance;
        }
        
        public override void DefaultPack(bool packID)
        {
            BinaryPacker p = new BinaryPacker();
            if (packID)
                p.PackU32((uint)(ID));
            //...Pack Members here...
            PackMembers(ref p);
            Data = p.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);

            // The false for the nested record must match the false used by GetProtocolBase in
            // UnpackMembers.
            packer.PackProtocolBase(Equip, false);
            packer.Pack_string(pResultMessage);
        }
        
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID)
                ID = (ProtocolID)(Unpacker.GetU32());
            //...Unpack Members here...
            UnpackMembers(ref Unpacker);
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);

            // Record first, then the string, as PackMembers writes them.
            Equip = Unpacker.GetProtocolBase<DB_EQUIP_DATA>(false);
            pResultMessage = Unpacker.Get_string();
        }

        public override string DefaultToString()
        {
            string sResult = base.DefaultToString();
            if (sResult != "") sResult = "{" + sResult + "},";
            //...Append members here...
            
            sResult = sResult + "{" + Equip.ToString() + "},";
            sResult = sResult + pResultMessage + ",";
            
            return sResult;
        }
        
        public override bool DefaultParse(ref string p)
        {
            if (p == "") return true;
            if (p[0] == '{')
            {
                string sub = p.Substring(1);
                if (base.DefaultParse(ref sub))
                {
                    int nOpenBrace = sub.IndexOf("},");
                    if(nOpenBrace >= 0)
                        p = sub.Substring(nOpenBrace + 2);
                }
            }
            
           	if(!ParseProtocol(ref p, out Equip)) return false; 
			// The string is the last field, so it consumes whatever ParseString takes from the
			// rest of p.
			if (!ParseString(ref p, ref pResultMessage)) return false;
            return true;
        }
    }

}

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    using System;
    /// <summary>
    /// Request message with one int64 lEquipID, written after the base members.
    /// </summary>
    public class C2M_EquipDisintegration : ProtocolBase
    {
        public long lEquipID;
        public C2M_EquipDisintegration()
        {
            ID = ProtocolID.C2M_EquipDisintegration;
        }

        public static C2M_EquipDisintegration Load(byte[] UnpackData)
        {
            C2M_EquipDisintegration p = new C2M_EquipDisintegration();
            p.Unpack(UnpackData);
            return p;
        }
        public static C2M_EquipDisintegration Load(string p)
        {
            C2M_EquipDisintegration instance = new C2M_EquipDisintegration();
            instance.Parse(p);
            return instance;
        }
        
        public override void DefaultPack(bool packID)
        {
            BinaryPacker p = new BinaryPacker();
            if (packID)
                p.PackU32((uint)(ID));
            //...Pack Members here...
            PackMembers(ref p);
            Data = p.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);

            // The only subclass field; UnpackMembers reads it back with Get_int64.
            packer.Pack_int64(lEquipID);
        }
        
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID)
                ID = (ProtocolID)(Unpacker.GetU32());
            //...Unpack Members here...
            UnpackMembers(ref Unpacker);
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);

            lEquipID = Unpacker.Get_int64();
        }

        public override string DefaultToString()
        {
            string sResult = base.DefaultToString();
            if (sResult != "") sResult = "{" + sResult + "},";
            //...Append members here...
            
            sResult = sResult + lEquipID.ToString("x") + ",";
            
            return sResult;
        }
        
        public override bool DefaultParse(ref string p)
        {
            if (p == "") return true;
            if (p[0] == '{')
            {
                string sub = p.Substring(1);
                if (base.DefaultParse(ref sub))
                {
                    int nOpenBrace = sub.IndexOf("},");
                    if(nOpenBrace >= 0)
                        p = sub.Substring(nOpenBrace + 2);
                }
            }
            
           	// With no lEquipID after the optional base block, parsing fails here and DefaultParse
           	// returns false.
           	if (!ParseLong(ref p, ref lEquipID)) return false;
            return true;
        }
    }
    /// <summary>
    /// Result message holding lEquipID followed by the getItemNum array of 32-bit ints.
    /// </summary>
    public class M2C_EquipDisintegration : ProtocolBase
    {
        public long lEquipID;
        /// <summary>
        /// Empty rather than null, so a result built without setting getItemNum still has an array
        /// to pack and print.
        /// </summary>
        public int[] getItemNum = new int[0];
        public M2C_EquipDisintegration()
        {
            ID = ProtocolID.M2C_EquipDisintegration;
        }

        public static M2C_EquipDisintegration Load(byte[] UnpackData)
        {
            M2C_EquipDisintegration p = new M2C_EquipDisintegration();
            p.Unpack(UnpackData);
            return p;
        }
        public static M2C_EquipDisintegration Load(string p)
        {
            M2C_EquipDisintegration instance = new M2C_EquipDisintegration();
            instance.Parse(p);
            return instance;
        }
        
        public override void DefaultPack(bool packID)
        {
            BinaryPacker p = new BinaryPacker();
            if (packID)
                p.PackU32((uint)(ID));
            //...Pack Members here...
            PackMembers(ref p);
            Data = p.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);

            packer.Pack_int64(lEquipID);
            // The int32 array follows the int64; UnpackMembers uses GetArray_int32, which matches
            // the element type of getItemNum.
            packer.PackArray(getItemNum);
        }
        
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID)
                ID = (ProtocolID)(Unpacker.GetU32());
            //...Unpack Members here...
            UnpackMembers(ref Unpacker);
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);

            lEquipID = Unpacker.Get_int64();
            getItemNum = Unpacker.GetArray_int32();
        }

        public override string DefaultToString()
        {
            string sResult = base.DefaultToString();
            if (sResult != "") sResult = "{" + sResult + "},";
            //...Append members here...
            
            sResult = sResult + lEquipID.ToString("x") + ",";
            // Example: lEquipID 16 gives '10,', followed by getItemNum printed through
            // ArrayToString.
            sResult = sResult + ArrayToString(getItemNum) + ",";
            
            return sResult;
        }
        
        public override bool DefaultParse(ref string p)
        {
            if (p == "") return true;
            if (p[0] == '{')
            {
                string sub = p.Substring(1);
                if (base.DefaultParse(ref sub))
                {
                    int nOpenBrace = sub.IndexOf("},");
                    if(nOpenBrace >= 0)
                        p = sub.Substring(nOpenBrace + 2);
                }
            }
            
           	if (!ParseLong(ref p, ref lEquipID)) return false;
			// The array is parsed last, after the int64, in write order.
			if (!ParseArray(ref p, out getItemNum)) return false;
            return true;
        }
    }

}
