/*
 * Defines the equipment wire messages: one per-item record, plus messages that list, sell, lock
 * and merge items. Each class has a binary form and a text form. PackMembers writes the fields
 * into a BinaryPacker and UnpackMembers reads them back in the same order. DefaultToString writes
 * a comma-separated text form and DefaultParse reads it back. Each static Load builds a fresh
 * instance and fills it from one of the two forms. The record also derives resource names and
 * combat stats from cRank, cLevel, cElement and the exceed fields, together with a table row
 * looked up by uEquipID and a growth-formula row chosen by that table row.
 */
using System;
using System.Globalization;
using TELRELIN.GameData;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
  /// <summary>
  /// One equipment record. The pack, unpack, text and parse orders must all list the fields in the
  /// same sequence; moving one field in only one of them breaks the format.
  /// </summary>
  public class DB_EQUIP_DATA : ProtocolBase
  {
    // 元素类型
    public enum ELEMENT_TYPE : byte
    {
      /// <summary>
      /// cElement holds one of these values as a raw byte, and the three element getters cast it
      /// back to this enum. Any byte without a matching case, including NONE, makes those getters
      /// return their default name.
      /// </summary>
      NONE = 0,
      FIRE = 1,
      WATER = 2,
      ELECTRICAL = 3,
      LIGHT = 4,
      DARK = 5
    }

    /// <summary>
    /// Both IDs are 64-bit on the wire and in the text form, and they come first in every field
    /// order.
    /// </summary>
    public long lUniqueID;
    public long lPlayerID;
    /// <summary>
    /// EquipData uses this value as the table key. The cached row is kept while it is non-null and
    /// Valid, and the getter does not compare it with this field.
    /// </summary>
    public uint uEquipID;
    /// <summary>
    /// Rank sets the growth exponent in nAttack and nDefense and the step count in the four float
    /// stats. It also selects the level caps and the frame names.
    /// </summary>
    public byte cRank;
    /// <summary>
    /// Level multiplies the per-level rate in nAttack and nDefense, so level 0 leaves only the base
    /// value.
    /// </summary>
    public byte cLevel;
    public long lExp;
    public uint flag;
    // 元素属性的数据
    public byte cElement = 0;
    public int nElementAtk;
    public byte cElementRank;

    // 修炼数据
    public bool bExceedFlag;
    /// <summary>
    /// These flat amounts are added after rounding, so they are never scaled by rank.
    /// </summary>
    public int nExceedATK;
    public int nExceedDEF;
    /// <summary>
    /// Of the four float stats, only the one named by the table row's eExceedType adds this value.
    /// </summary>
    public float fExceedAbility;

    /// <summary>
    /// Cached table row, fetched lazily by EquipData.
    /// </summary>
    private _EQUIPDATA_ equipdata = null;

    /// <summary>
    /// Setting ID here lets DefaultPack write the correct tag when packID is true, and lets a text
    /// or binary round trip start from a tagged object.
    /// </summary>
    public DB_EQUIP_DATA()
    {
      ID = ProtocolID.DB_EQUIP_DATA;
    }
    /// <summary>
    /// Builds a new record and fills it through the base class's Unpack from binary data. The base
    /// class decides whether the data carries an ID prefix.
    /// </summary>
    public static DB_EQUIP_DATA Load(byte[] UnpackData)
    {
      DB_EQUIP_DATA protocol = new DB_EQUIP_DATA();

      protocol.Unpack(UnpackData);

      return protocol;
    }
    /// <summary>
    /// Works like the binary Load but reads from the text form through the base class's Parse. The
    /// result of Parse is not checked here.
    /// </summary>
    public static DB_EQUIP_DATA Load(string p)
    {
      DB_EQUIP_DATA protocol = new DB_EQUIP_DATA();

      protocol.Parse(p);

      return protocol;
    }

    /// <summary>
    /// Writes an optional 32-bit ID prefix and then the members, and replaces Data with the
    /// packer's buffer. The reader must pass the same choice as unpackID, or every later field is
    /// read four bytes off.
    /// </summary>
    public override void DefaultPack(bool packID)
    {
      BinaryPacker packer = new BinaryPacker();

      if (packID) packer.PackU32((uint)ID);

      PackMembers(ref packer);

      Data = packer.GetBuffer();
    }
    /// <summary>
    /// Base fields come first, then the 14 fields in declaration order. UnpackMembers,
    /// DefaultToString and DefaultParse must use this same sequence.
    /// </summary>
    public override void PackMembers(ref BinaryPacker packer)
    {
      base.PackMembers(ref packer);

      packer.Pack_int64(lUniqueID);
      packer.Pack_int64(lPlayerID);
      packer.Pack_uint32(uEquipID);
      packer.Pack_byte(cRank);
      packer.Pack_byte(cLevel);
      packer.Pack_int64(lExp);
      packer.Pack_uint32(flag);
      packer.Pack_byte(cElement);
      packer.Pack_int32(nElementAtk);
      packer.Pack_byte(cElementRank);

      // The exceed group follows the element group, and the bool sits between cElementRank and
      // nExceedATK in all four orders.
      packer.Pack_boolean(bExceedFlag);
      packer.Pack_int32(nExceedATK);
      packer.Pack_int32(nExceedDEF);
      packer.Pack_single(fExceedAbility);
    }

    /// <summary>
    /// Records how far the unpacker advanced in UnpackedIndex, so a caller can tell how many bytes
    /// this message used.
    /// </summary>
    public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
    {
      BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);

      if (unpackID) ID = (ProtocolID)unpacker.GetU32();

      UnpackMembers(ref unpacker);

      UnpackedIndex = unpacker.Index;
    }
    /// <summary>
    /// Reads in exactly the order PackMembers writes, with each Get matching the width of its Pack
    /// call, for example int64 for int64 and single for single.
    /// </summary>
    public override void UnpackMembers(ref BinaryUnpacker Unpacker)
    {
      base.UnpackMembers(ref Unpacker);

      lUniqueID = Unpacker.Get_int64();
      lPlayerID = Unpacker.Get_int64();
      uEquipID = Unpacker.Get_uint32();
      cRank = Unpacker.Get_byte();
      cLevel = Unpacker.Get_byte();
      lExp = Unpacker.Get_int64();
      flag = Unpacker.Get_uint32();
      cElement = Unpacker.Get_byte();
      nElementAtk = Unpacker.Get_int32();
      cElementRank = Unpacker.Get_byte();

      bExceedFlag = Unpacker.Get_boolean();
      nExceedATK = Unpacker.Get_int32();
      nExceedDEF = Unpacker.Get_int32();
      fExceedAbility = Unpacker.Get_single();
    }

    /// <summary>
    /// Starts from the base class's text, then appends every field followed by a comma, including
    /// the last one. For example, cRank 12 becomes "c," and an empty base section adds nothing.
    /// </summary>
    public override string DefaultToString()
    {
      string p = base.DefaultToString();

      // The base part is wrapped as "{...}," so that DefaultParse can spot a leading brace and
      // skip past the first "}," that follows.
      if (p != "") p = "{" + p + "},";

      // Integers are written in hex without a prefix; the float is written in invariant-culture
      // decimal form, as ParseFloat reads it back.
      p = p + lUniqueID.ToString("x") + ",";
      p = p + lPlayerID.ToString("x") + ",";
      p = p + uEquipID.ToString("x") + ",";
      p = p + cRank.ToString("x") + ",";
      p = p + cLevel.ToString("x") + ",";
      p = p + lExp.ToString("x") + ",";
      p = p + flag.ToString("x") + ",";
      p = p + cElement.ToString("x") + ",";
      p = p + nElementAtk.ToString("x") + ",";
      p = p + cElementRank.ToString("x") + ",";
      // The bool is written as "1" or "0" rather than as hex.
      p += (bExceedFlag? "1,": "0,");
      p = p + nExceedATK.ToString("x") + ",";
      p = p + nExceedDEF.ToString("x") + ",";
      p = p + fExceedAbility.ToString(CultureInfo.InvariantCulture) + ",";

      return p;
    }

    /// <summary>
    /// An empty string returns true and leaves every field untouched, so Load on "" gives a default
    /// record.
    /// </summary>
    public override bool DefaultParse(ref string p)
    {
      if (p == "") return true;

      // If the base parse fails, or no "}," is found, p is not advanced and still starts with the
      // brace. ParseLong then sees that brace as the first field.
      if (p[0] == '{')
      {
        string s = p.Substring(1);
        if (base.DefaultParse(ref s))
        {
          // The search runs on s as the base parse left it. It finds the first "}," there and
          // resumes p just after it.
          int pos = s.IndexOf("},");
          if (pos >= 0) p = s.Substring(pos + 2);
        }
      }

      // Each step consumes one comma-separated field; the first failure aborts the parse and
      // leaves later fields unchanged.
      if (!ParseLong(ref p, ref lUniqueID)) return false;
      if (!ParseLong(ref p, ref lPlayerID)) return false;
      if (!ParseUInt(ref p, ref uEquipID)) return false;
      if (!ParseByte(ref p, ref cRank)) return false;
      if (!ParseByte(ref p, ref cLevel)) return false;
      if (!ParseLong(ref p, ref lExp)) return false;
      if (!ParseUInt(ref p, ref flag)) return false;

      if (!ParseByte(ref p, ref cElement)) return false;
      if (!ParseInt(ref p, ref nElementAtk)) return false;
      if (!ParseByte(ref p, ref cElementRank)) return false;

      // The bool is read as its own field between cElementRank and nExceedATK, matching the
      // "1,"/"0," that DefaultToString writes.
      if (!ParseBool(ref p, ref bExceedFlag)) return false;
      if (!ParseInt(ref p, ref nExceedATK)) return false;
      if (!ParseInt(ref p, ref nExceedDEF)) return false;
      if (!ParseFloat(ref p, ref fExceedAbility)) return false;

      return true;
    }

    // 以下是客户端专用的相关函数
    public _EQUIPDATA_ EquipData
    {
      // Fetches the row again whenever the cached one is null or no longer Valid, so the lookup
      // stays in step with uEquipID after an unpack.
      get
      {
        // 装备数据为空,那么就获取一下
        if (equipdata == null || !equipdata.Valid)
          equipdata = _GAMEDATA_<uint, _EQUIPDATA_>.GetData(uEquipID);

        // The returned row is the one cached by the last refetch, and every stat getter below
        // reads through this property.
        return equipdata;
      }
    }

    /// <summary>
    /// 根据稀有度,获取该装备对应的等级上限
    /// </summary>
    /// <returns></returns>
    public int GetLevelLimit()
    {
		// Only ranks 1 to 4 have a cap here; any other rank, including 0 and 5 and above, returns
		// 0.
		switch (cRank)
		{
			// The caps rise by 5 per rank starting from 10, so rank 2 gives 15 and rank 4 gives
			// 25.
			case 1:
				{
					// 一星,等级上限为10
					return 10;
				}
			case 2:
				{
					// 二星,等级上限为15
					return 15;
				}
			case 3:
				{
					// 三星,等级上限为20
					return 20;
				}
			case 4:
				{
					// 四星,等级上限为25
					return 25;
				}
			default:
				{
					// Ranks 0 and 5 and above all land here.
					return 0;
				}
		}
    }

    /// <summary>
    /// 根据装备的稀有度,返回装备的最大等级
    /// </summary>
    /// <returns>装备的最大等级</returns>
    public byte GetMaxEquipLevel()
    {
      // When the exceed flag is set, 20 is added to every cap: rank 3 gives 40, or 60 when
      // exceeded.
      int excX = (this.bExceedFlag == true) ? 20 : 0;
        // For ranks 1 to 6 the cap is 30 plus 5 per rank above 1. For example, rank 4 gives 45, or
        // 65 with the exceed flag. The largest result, 75, fits in a byte.
        switch (cRank)
        {
            case 6: return (byte)(55 + excX);
            case 5: return (byte)(50 + excX);
            case 4: return (byte)(45 + excX);
            case 3: return (byte)(40 + excX);
            case 2: return (byte)(35 + excX);
            case 1: return (byte)(30 + excX);
        }

        // An unknown rank, such as 0, gets the rank-1 cap.
        return (byte)(30 + excX);
    }

    // 获得元素资源名
    public string GetEelmentResName()
    {
      // The default covers ELEMENT_TYPE.NONE and any byte above 5, because no case below matches
      // them.
      string _str = "NONE";
      // Casting a byte to this enum does not throw for unknown values; such values simply match no
      // case.
      switch ((ELEMENT_TYPE)cElement)
      {
        case ELEMENT_TYPE.FIRE:
          {
            _str = "FIRE";
          }
          break;
        case ELEMENT_TYPE.ELECTRICAL:
          {
            _str = "ELECTRICAL";
          }
          break;
        case ELEMENT_TYPE.WATER:
          {
            _str = "WATER";
          }
          break;
        case ELEMENT_TYPE.LIGHT:
          {
            _str = "LIGHT";
          }
          break;
        case ELEMENT_TYPE.DARK:
          {
            _str = "DARK";
          }
          break;
      }

      return _str;
    }

    // 获得元素小背景图片资源名
    public string GetEelmentSmallBGName()
    {
      // This getter has the same mapping as GetEelmentResName, but its fallback name is
      // "BGSmall_Null".
      string _str = "BGSmall_Null";
      switch ((ELEMENT_TYPE)cElement)
      {
        case ELEMENT_TYPE.FIRE:
          {
            _str = "BGSmall_Fire";
          }
          break;
        case ELEMENT_TYPE.ELECTRICAL:
          {
            _str = "BGSmall_Electrical";
          }
          break;
        case ELEMENT_TYPE.WATER:
          {
            _str = "BGSmall_Water";
          }
          break;
        case ELEMENT_TYPE.LIGHT:
          {
            _str = "BGSmall_Light";
          }
          break;
        case ELEMENT_TYPE.DARK:
          {
            _str = "BGSmall_Dark";
          }
          break;
      }

      return _str;
    }

    // 获得元素大背景图片资源名
    public string GetEelmentBigBGName()
    {
      // This getter has the same mapping, using the large-background names and "BGBig_Null" as the
      // fallback.
      string _str = "BGBig_Null";
      switch ((ELEMENT_TYPE)cElement)
      {
        case ELEMENT_TYPE.FIRE:
          {
            _str = "BGBig_Fire";
          }
          break;
        case ELEMENT_TYPE.ELECTRICAL:
          {
            _str = "BGBig_Electrical";
          }
          break;
        case ELEMENT_TYPE.WATER:
          {
            _str = "BGBig_Water";
          }
          break;
        case ELEMENT_TYPE.LIGHT:
          {
            _str = "BGBig_Light";
          }
          break;
        case ELEMENT_TYPE.DARK:
          {
            _str = "BGBig_Dark";
          }
          break;
      }

      return _str;
    }

    /// <summary>
    /// 根据装备的稀有度,返回装备小头像边框图片名称
    /// </summary>
    /// <returns>小头像边框图片名称</returns>
    public string GetRankSmallFrameName()
    {
      // Rank 6 and any unknown rank share the rank-1 frame.
      string name = "Rank1";

      switch (cRank)
      {
        case 1: name = "Rank1"; break;
        case 2: name = "Rank2"; break;
        case 3: name = "Rank3"; break;
        case 4: name = "Rank4"; break;
        case 5: name = "Rank5"; break;
        default: name = "Rank1"; break;
      }

      return name;
    }

    /// <summary>
    /// 根据装备的稀有度,返回装备大头像边框图片名称
    /// </summary>
    /// <returns>大头像边框图片名称</returns>
    public string GetRankBigFrameName()
    {
      // This getter uses the same fallback rule as the small frame: rank 0 and rank 6 and above
      // get the rank-1 name.
      string name = "FrameBig_Rank1";

      switch (cRank)
      {
        case 1: name = "FrameBig_Rank1"; break;
        case 2: name = "FrameBig_Rank2"; break;
        case 3: name = "FrameBig_Rank3"; break;
        case 4: name = "FrameBig_Rank4"; break;
        case 5: name = "FrameBig_Rank5"; break;
        default: name = "FrameBig_Rank1"; break;
      }

      return name;
    }

    /// <summary>
    /// 装备攻击力
    /// </summary>
    public int nAttack //装备攻击力
    {
      // Each read looks up the table row and a fresh formula row again. At rank 1 the exponent is
      // 0, so the multiplier is 1. At rank 0 the exponent is -1, which divides by Val1/100
      // instead. The rounded double is cast to int before nExceedATK is added.
      get
      {
        // Base plus per-level growth, multiplied by (Val1/100) to the power rank-1, then rounded,
        // then the flat exceed bonus is added. Example: fATK 100, fATKRate 5, level 10, Val1 110,
        // rank 3 gives 150 * 1.21 = 181.5, which rounds to 182.
        return (int)Math.Round((this.EquipData.fATK + this.EquipData.fATKRate * this.cLevel) *
            Math.Pow(this.GetFormula().Val1 / 100.0f, this.cRank - 1)) + this.nExceedATK;
      }
    }

    /// <summary>
    /// 装备防御力
    /// </summary>
    public int nDefense //装备防御力
    {
      // Example: fDEF 80, fDEFRate 4, level 5 and Val2 100 give (80 + 20) × 1 = 100 at any rank,
      // plus nExceedDEF.
      get
      {
        // Same shape as attack but uses Val2. Math.Round uses banker's rounding by default, so 0.5
        // cases go to the even number.
        return (int)Math.Round((this.EquipData.fDEF + EquipData.fDEFRate * this.cLevel) *
            Math.Pow(GetFormula().Val2 / 100.0f, this.cRank - 1)) + this.nExceedDEF;
      }
    }
    /// <summary>
    /// //暴击 = 装备初始暴击+(稀有度-初始化稀有度)*每次强化增加率
    /// </summary>
    public float fCrit //暴击 = 装备初始暴击+(稀有度-初始化稀有度)*每次强化增加率
    {
      // Example: fCritInitial 5, fCritAdd 1, cInitRank 2 and cRank 5 give 5 + 3 × 1 = 8. With
      // fCritFinally 7, 8 is not below the cap, so the result is 7 plus any Crit exceed value. A
      // value exactly equal to the cap also takes the cap branch, which gives the same number.
      get
      {
          //计算增加的星级，如果没有增加则保持原来数值不变
          int rankChange = Convert.ToInt32(this.cRank - this.EquipData.cInitRank) < 0 ? 0 : Convert.ToInt32(this.cRank - this.EquipData.cInitRank);
          //修炼类型是暴击，则需要加上修炼值
          float exceedFactor = (EquipData.eExceedType == _EQUIPDATA_.ExceedType.Crit) ? fExceedAbility : 0.0f;
          //计算修炼之后的新值
          float ret = this.EquipData.fCritInitial + rankChange * this.EquipData.fCritAdd;
          //如果没有超过暴击上限，则采用这个值，否则使用上限值
          ret = (ret < this.EquipData.fCritFinally) ? ret + exceedFactor : this.EquipData.fCritFinally + exceedFactor;
          // The result can exceed fCritFinally only through the exceed value added after the cap.
          return ret;
      }
    }
    /// <summary>
    /// 暴击伤害 
    /// </summary>
    public float fCritHurt //暴击伤害 
    {
      get
      {
          // A rank below the initial rank counts as zero steps, so the stat never drops below its
          // initial value.
          int rankChange = Convert.ToInt32(this.cRank - this.EquipData.cInitRank) < 0 ? 0 : Convert.ToInt32(this.cRank - this.EquipData.cInitRank);
          // Each of the four float getters checks a different ExceedType. Because eExceedType
          // holds a single value, at most one of those stats adds fExceedAbility.
          float exceedFactor = (EquipData.eExceedType == _EQUIPDATA_.ExceedType.CritHurt) ? fExceedAbility : 0.0f;
          float ret = this.EquipData.fCritHurtInitial + rankChange * EquipData.fCritHurtAdd;
          // The cap is applied before the exceed bonus, so the exceed value can push the result
          // past the Finally limit.
          ret = (ret < this.EquipData.fCritHurtFinally) ? ret + exceedFactor : this.EquipData.fCritHurtFinally + exceedFactor;
          return ret;        
      }
    }

    /// <summary>
    /// 抗性 
    /// </summary>
    public float fResist //抗性
    {
      // This getter uses the same clamp-then-cap shape as fCrit, with the Resist columns and the
      // Resist exceed type. Example: an initial value of 10, add 2, and 4 ranks above the initial
      // rank give 18, unless fResistFinally is 18 or lower.
      get
      {
        int rankChange = Convert.ToInt32(this.cRank - this.EquipData.cInitRank) < 0 ? 0 : Convert.ToInt32(this.cRank - this.EquipData.cInitRank);
        float exceedFactor = (EquipData.eExceedType == _EQUIPDATA_.ExceedType.Resist) ? fExceedAbility : 0.0f;
        float ret = this.EquipData.fResistInitial + rankChange * this.EquipData.fResistAdd;
        ret = (ret < this.EquipData.fResistFinally) ? ret + exceedFactor : this.EquipData.fResistFinally + exceedFactor;
        return ret;          
      }
    }
    /// <summary>
    /// 伤害
    /// </summary>
    public float fHurt//伤害
    {
      // This getter uses the same shape again, with the Hurt columns. When cRank is at or below
      // cInitRank, the result is fHurtInitial (or the cap, if lower) plus any Hurt exceed value.
      get
      {
        int rankChange = Convert.ToInt32(this.cRank - this.EquipData.cInitRank) < 0 ? 0 : Convert.ToInt32(this.cRank - this.EquipData.cInitRank);
        float exceedFactor = (EquipData.eExceedType == _EQUIPDATA_.ExceedType.Hurt) ? fExceedAbility : 0.0f;
        float ret = this.EquipData.fHurtInitial + rankChange * this.EquipData.fHurtAdd;
        ret = (ret < this.EquipData.fHurtFinally) ? ret + exceedFactor : this.EquipData.fHurtFinally + exceedFactor;
        return ret;
 
      }
    }
    /// <summary>
    /// 获取公式：规则是如果没有单独配置，则使用默认值
    /// </summary>
    /// <returns></returns>
    private _GAMEVAL_ GetFormula()
    {
        //先获取单独配置
        _GAMEVAL_ formula = _GAMEDATA_<uint, _GAMEVAL_>.GetData((uint)(20100+this.EquipData.cGrowUpFormula));

        // With no configured row, a fresh default _GAMEVAL_ is used in its place, so callers never
        // receive null.
        if (null == formula)
        {
            formula = new _GAMEVAL_();
        }

        // Each call repeats the lookup, keyed as 20100 plus the table row's cGrowUpFormula, so
        // formula 3 looks up 20103. nAttack and nDefense each call this once per read.
        return formula;//最后也都没拿到，那么返回初始值
    }
    /// <summary>
    /// 获得魔道书增加首死治疗量
    /// 规则：ceil（装备攻击力 ／ NerfValue）
    /// </summary>
    /// <returns></returns>
    public int GetMagicBookCureAbility()
    {
        // Rounds up, so any positive attack gives at least 1. Example: attack 250 with a nerf
        // value of 100 gives 3.
        return (int)Math.Ceiling((float)this.nAttack / (float)_GAMEVAL_.GetMagicBookCureAbilityNerfValue());
     
    }
  }
  /// <summary>
  /// 服务器告知客户端所有的装备数据
  /// </summary>
  public class M2C_Equips : ProtocolBase
  {
    /// <summary>
    /// Starts as an empty array rather than null, so packing a fresh message writes an empty list.
    /// </summary>
    public DB_EQUIP_DATA[] equips = new DB_EQUIP_DATA[0];

    /// <summary>
    /// Setting ID here lets DefaultPack tag the list message correctly.
    /// </summary>
    public M2C_Equips()
    {
      ID = ProtocolID.M2C_Equips;
    }

    public static M2C_Equips Load(byte[] UnpackData)
    {
      M2C_Equips protocol = new M2C_Equips();

      protocol.Unpack(UnpackData);

      return protocol;
    }

    public static M2C_Equips Load(string p)
    {
      M2C_Equips protocol = new M2C_Equips();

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
    /// The whole record array is written as one member. UnpackMembers reads it back with
    /// GetArray_ProtocolBase&lt;DB_EQUIP_DATA&gt;, so the element type must match on both sides.
    /// </summary>
    public override void PackMembers(ref BinaryPacker packer)
    {
      base.PackMembers(ref packer);

      packer.PackArray(equips);
    }

    /// <summary>
    /// This follows the same optional-ID and UnpackedIndex steps as the record's DefaultUnpack.
    /// </summary>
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

      // The previous array is replaced as a whole, not merged.
      equips = Unpacker.GetArray_ProtocolBase<DB_EQUIP_DATA>();
    }

    public override string DefaultToString()
    {
      string p = base.DefaultToString();

      if (p != "") p = "{" + p + "},";

      // ArrayToString renders the whole array as one text field, followed by a single trailing
      // comma.
      p = p + ArrayToString(equips) + ",";

      return p;
    }

    public override bool DefaultParse(ref string p)
    {
      if (p == "") return true;

      if (p[0] == '{')
      {
        string s = p.Substring(1);
        if (base.DefaultParse(ref s))
        {
          int pos = s.IndexOf("},");
          if (pos >= 0) p = s.Substring(pos + 2);
        }
      }

      // Because equips is passed as an out argument, ParseArray must assign it on every return, so
      // the old array is replaced even when the parse fails.
      if (!ParseArray(ref p, out equips)) return false;

      return true;
    }
  }

  /// <summary>
  /// This request carries a single array of 64-bit equipment IDs, and it has no other fields.
  /// </summary>
  public class C2M_SellEquipS : ProtocolBase
  {
    public long[] equips = new long[0];

    public C2M_SellEquipS()
    {
      ID = ProtocolID.C2M_SellEquipS;
    }

    public static C2M_SellEquipS Load(byte[] UnpackData)
    {
      C2M_SellEquipS protocol = new C2M_SellEquipS();

      protocol.Unpack(UnpackData);

      return protocol;
    }

    public static C2M_SellEquipS Load(string p)
    {
      C2M_SellEquipS protocol = new C2M_SellEquipS();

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
    public override void PackMembers(ref BinaryPacker packer)
    {
      base.PackMembers(ref packer);

      // A fresh message packs the empty array set by the field initializer.
      packer.PackArray(equips);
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

      // Reads the IDs back with GetArray_int64, matching the long[] written by PackArray.
      equips = Unpacker.GetArray_int64();
    }

    public override string DefaultToString()
    {
      string p = base.DefaultToString();

      if (p != "") p = "{" + p + "},";

      p = p + ArrayToString(equips) + ",";

      return p;
    }

    public override bool DefaultParse(ref string p)
    {
      if (p == "") return true;

      if (p[0] == '{')
      {
        string s = p.Substring(1);
        if (base.DefaultParse(ref s))
        {
          int pos = s.IndexOf("},");
          if (pos >= 0) p = s.Substring(pos + 2);
        }
      }

      // As with the list message, the out argument replaces equips even when parsing fails.
      if (!ParseArray(ref p, out equips)) return false;

      return true;
    }
  }
  public class M2C_SellEquipS : ProtocolBase
  {
    /// <summary>
    /// Unique IDs of the equipment that was sold, followed by money and a result message.
    /// </summary>
    public long[] equips = new long[0];
    /// <summary>
    /// Money is written after the ID array and before the message, and all four field orders keep
    /// that sequence.
    /// </summary>
    public long Money;
    public string pResultMessage; 

    public M2C_SellEquipS()
    {
      ID = ProtocolID.M2C_SellEquipS;
    }

    public static M2C_SellEquipS Load(byte[] UnpackData)
    {
      M2C_SellEquipS protocol = new M2C_SellEquipS();

      protocol.Unpack(UnpackData);

      return protocol;
    }

    public static M2C_SellEquipS Load(string p)
    {
      M2C_SellEquipS protocol = new M2C_SellEquipS();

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
    public override void PackMembers(ref BinaryPacker packer)
    {
      base.PackMembers(ref packer);

      packer.PackArray(equips);
      packer.Pack_int64(Money);
	  // The result message is the last binary field, so it is the final member that UnpackMembers
	  // reads.
	  packer.Pack_string(pResultMessage);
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

      equips = Unpacker.GetArray_int64();
      // The read order follows PackMembers: array, then 64-bit money, then string.
      Money = Unpacker.Get_int64();
	  pResultMessage = Unpacker.Get_string();
    }

    public override string DefaultToString()
    {
      string p = base.DefaultToString();

      if (p != "") p = "{" + p + "},";

      p = p + ArrayToString(equips) + ",";
      // Money is written as hex without a prefix, so 255 appears as "ff,".
      p = p + Money.ToString("x") + ",";
	  // The message goes into the text form as-is, so a comma inside it would throw off the parse
	  // of anything that follows.
	  p = p + pResultMessage + ",";
      return p;
    }

    public override bool DefaultParse(ref string p)
    {
      if (p == "") return true;

      if (p[0] == '{')
      {
        string s = p.Substring(1);
        if (base.DefaultParse(ref s))
        {
          int pos = s.IndexOf("},");
          if (pos >= 0) p = s.Substring(pos + 2);
        }
      }

      if (!ParseArray(ref p, out equips)) return false;
      if (!ParseLong(ref p, ref Money)) return false;
	  // The string is parsed last, after the array and Money have already consumed their fields.
	  if (!ParseString(ref p, ref pResultMessage)) return false;
      return true;
    }
  }
  /// <summary>
  /// Identifies the equipment by its unique ID.
  /// </summary>
  public class C2M_EquipLock : ProtocolBase
  {
    /// <summary>
    /// A single 64-bit value and the only member of this request.
    /// </summary>
    public long lEquip;

    public C2M_EquipLock()
    {
      ID = ProtocolID.C2M_EquipLock;
    }

    public static C2M_EquipLock Load(byte[] UnpackData)
    {
      C2M_EquipLock protocol = new C2M_EquipLock();

      protocol.Unpack(UnpackData);

      return protocol;
    }

    public static C2M_EquipLock Load(string p)
    {
      C2M_EquipLock protocol = new C2M_EquipLock();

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
    public override void PackMembers(ref BinaryPacker packer)
    {
      base.PackMembers(ref packer);

      // Only the base members and this one int64 are written.
      packer.Pack_int64(lEquip);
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

      lEquip = Unpacker.Get_int64();
    }

    public override string DefaultToString()
    {
      string p = base.DefaultToString();

      if (p != "") p = "{" + p + "},";

      // Hex text, for example 4096 becomes "1000,".
      p = p + lEquip.ToString("x") + ",";

      return p;
    }

    public override bool DefaultParse(ref string p)
    {
      if (p == "") return true;

      if (p[0] == '{')
      {
        string s = p.Substring(1);
        if (base.DefaultParse(ref s))
        {
          int pos = s.IndexOf("},");
          if (pos >= 0) p = s.Substring(pos + 2);
        }
      }

      // On failure lEquip keeps whatever value it had before parsing began.
      if (!ParseLong(ref p, ref lEquip)) return false;

      return true;
    }
  }
  public class M2C_EquipLock : ProtocolBase
  {
    /// <summary>
    /// This field starts as a default record, so packing or printing a fresh reply always has an
    /// object to work with.
    /// </summary>
    public DB_EQUIP_DATA dbEquip = new DB_EQUIP_DATA();

    public M2C_EquipLock()
    {
      ID = ProtocolID.M2C_EquipLock;
    }

    public static M2C_EquipLock Load(byte[] UnpackData)
    {
      M2C_EquipLock protocol = new M2C_EquipLock();

      protocol.Unpack(UnpackData);

      return protocol;
    }

    public static M2C_EquipLock Load(string p)
    {
      M2C_EquipLock protocol = new M2C_EquipLock();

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
    public override void PackMembers(ref BinaryPacker packer)
    {
      base.PackMembers(ref packer);

      // The same false flag is passed to GetProtocolBase on the read side; the two calls must
      // agree for the nested record to line up.
      packer.PackProtocolBase(dbEquip, false);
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

      // The nested record is replaced by a new instance from the unpacker, not filled in place.
      dbEquip = Unpacker.GetProtocolBase<DB_EQUIP_DATA>(false);
    }

    public override string DefaultToString()
    {
      string p = base.DefaultToString();

      if (p != "") p = "{" + p + "},";

      // The nested record's full ToString output is wrapped in braces so that it forms one text
      // field inside this message.
      p = p + "{" + dbEquip.ToString() + "},";

      return p;
    }

    public override bool DefaultParse(ref string p)
    {
      if (p == "") return true;

      if (p[0] == '{')
      {
        string s = p.Substring(1);
        if (base.DefaultParse(ref s))
        {
          int pos = s.IndexOf("},");
          if (pos >= 0) p = s.Substring(pos + 2);
        }
      }

      // Since dbEquip is an out argument, ParseProtocol replaces it whether or not parsing
      // succeeds.
      if (!ParseProtocol<DB_EQUIP_DATA>(ref p, out dbEquip)) return false;

      return true;
    }
  }
  public class C2M_EquipMerge : ProtocolBase
  {
    /// <summary>
    /// Values for MergeType; the field is sent as a plain byte, so the enum is not checked on the
    /// wire.
    /// </summary>
    public enum Type : byte
    {
      /// <summary>
      /// Equip is 0 and Item is 1, because the values are implicit.
      /// </summary>
      Equip,
      Item,
    }

    /// <summary>
    /// This field holds a Type value stored as a byte and is written first.
    /// </summary>
    public byte MergeType;
    /// <summary>
    /// Eater is a single 64-bit ID, while Foods lists the 64-bit IDs and FoodNums the matching
    /// counts.
    /// </summary>
    public long Eater;
    public long[] Foods = new long[0];
    /// <summary>
    /// Paired by index with Foods; the two arrays are packed separately, so keeping their lengths
    /// equal is left to the caller.
    /// </summary>
    public int[] FoodNums = new int[0];

    public C2M_EquipMerge()
    {
      ID = ProtocolID.C2M_EquipMerge;
    }

    public static C2M_EquipMerge Load(byte[] UnpackData)
    {
      C2M_EquipMerge protocol = new C2M_EquipMerge();

      protocol.Unpack(UnpackData);

      return protocol;
    }

    public static C2M_EquipMerge Load(string p)
    {
      C2M_EquipMerge protocol = new C2M_EquipMerge();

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
    public override void PackMembers(ref BinaryPacker packer)
    {
      base.PackMembers(ref packer);

      // The write order is byte, int64, long array, then int array, and UnpackMembers and
      // DefaultParse follow it exactly.
      packer.Pack_byte(MergeType);
      packer.Pack_int64(Eater);
      packer.PackArray(Foods);
      packer.PackArray(FoodNums);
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

      MergeType = Unpacker.Get_byte();
      Eater = Unpacker.Get_int64();
      Foods = Unpacker.GetArray_int64();
      // The two arrays are read independently, so their lengths come from the data, not from each
      // other.
      FoodNums = Unpacker.GetArray_int32();
    }

    public override string DefaultToString()
    {
      string p = base.DefaultToString();

      if (p != "") p = "{" + p + "},";

      // MergeType is written as hex, so the Item value appears as "1,".
      p = p + MergeType.ToString("x") + ",";
      p = p + Eater.ToString("x") + ",";
      p = p + ArrayToString(Foods) + ",";
      p = p + ArrayToString(FoodNums) + ",";

      return p;
    }

    public override bool DefaultParse(ref string p)
    {
      if (p == "") return true;

      if (p[0] == '{')
      {
        string s = p.Substring(1);
        if (base.DefaultParse(ref s))
        {
          int pos = s.IndexOf("},");
          if (pos >= 0)
            p = s.Substring(pos + 2);
        }
      }

      // Parsing stops at the first field that fails. When it stops at one of the array fields,
      // that array is still replaced through its out argument.
      if (!ParseByte(ref p, ref MergeType)) return false;
      if (!ParseLong(ref p, ref Eater)) return false;
      if (!ParseArray(ref p, out Foods)) return false;
      if (!ParseArray(ref p, out FoodNums)) return false;

      return true;
    }
  }
}
