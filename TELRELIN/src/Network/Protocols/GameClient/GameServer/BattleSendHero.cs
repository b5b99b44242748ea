/*
 * Describes one combatant in a battle message. It holds the player and hero identity, positions,
 * the current action and target, health, the hero record, an equipment list, a buff list of
 * BattleSendBuff entries, passive data, a slot and a wave number. PackMembers and UnpackMembers
 * move these fields as binary, and DefaultToString and DefaultParse move them as comma-separated
 * text; both pairs follow one order after the ProtocolBase members. The vectors, hero record and
 * passive record are nested without their own ID, while the two lists go through the array
 * helpers.
 */
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class BattleSendHero : ProtocolBase
    {
        /// <summary> 玩家ID </summary>
        public long lPlayerID;
        /// <summary> 英雄ID </summary>
        public long lHeroID;

        /// <summary> 怪物编号 </summary>
        public uint uMonsterXID;
        /// <summary> 是否boss </summary>
        public bool bIsBoss;
        /// <summary> 玩家名称 </summary>
        public string lPlayerName = "";
        /// <summary> 坐标 </summary>
        public fVector2 vPos = new fVector2(0,0);
        /// <summary> 方向 </summary>
        public bool bLeft;
        /// <summary> 英雄行为 0进攻 1移动 2盾防守 3原地待机 4取消防守 5取消待机 </summary>
        public byte cHeroActType;
        /// <summary> 目标英雄，cHeroActType==1 需要此项有值</summary>
        public long lTargetHeroID;
        /// <summary> 目标移动坐标，cHeroActType==1 需要此项有值 </summary>
        public fVector2 vTarPos = new fVector2(0, 0);
        /// <summary> 最大血量 </summary>
        public int iMaxHP;
        /// <summary> 当前血量</summary>
        public int iHP;

        /// <summary> 是否左边朝向 </summary>
        public bool bDirectLeft;
        //<summary> 英雄信息 </summary>
        public DB_HERO_DATA aDBHero = new DB_HERO_DATA();
        //<summary> 装备信息 </summary>
        public DB_EQUIP_DATA[] aDBEquips = new DB_EQUIP_DATA[0];
        /// <summary> 隐藏 </summary>
        public bool bHide;
        //<summary> Buff信息 </summary>
        public BattleSendBuff[] aBattleSendBuffs = new BattleSendBuff[0];
        //<summary> 天赋 </summary>
        public BattleSendPassive cBattleSendPassive = new BattleSendPassive();

        /// <summary> 站位位置 </summary>
        public int nLocation;

        /// <summary>
        /// Written last, both on the wire and in text; it stays 0 until it is set or read.
        /// </summary>
        public int _currentWave = 0;

        /// <summary>
        /// Sets the protocol ID, which DefaultPack writes when packID is true.
        /// </summary>
        public BattleSendHero()
        {
            this.ID = ProtocolID.BattleSendHero;
        }

        /// <summary>
        /// Factory for the binary form: creates a new instance, then runs the inherited Unpack.
        /// </summary>
        static public BattleSendHero Load(byte[] UnpackData)
        {
            BattleSendHero mySelf = new BattleSendHero();

            mySelf.Unpack(UnpackData);

            return mySelf;
        }

        /// <summary>
        /// Factory for the text form: creates a new instance, then runs the inherited Parse.
        /// </summary>
        static public BattleSendHero Load(string p)
        {
            BattleSendHero mySelf = new BattleSendHero();

            mySelf.Parse(p);

            return mySelf;
        }

        /// <summary>
        /// The optional 32-bit ID is written first. The reader must pass the same flag as unpackID,
        /// or every field after it shifts by four bytes.
        /// </summary>
        public override void DefaultPack(bool packID)
        {
            BinaryPacker Packer;

            Packer = new BinaryPacker();

            if (packID) Packer.PackU32((uint)ID);

            this.PackMembers(ref Packer);

            Data = Packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);

            // Wire order differs from declaration order: the player name comes right after
            // lPlayerID and before lHeroID, and UnpackMembers reads it at that same point.
            packer.Pack_int64(lPlayerID);

            packer.Pack_string(lPlayerName);

            packer.Pack_int64(lHeroID);

            packer.Pack_uint32(uMonsterXID);

            packer.Pack_boolean(bIsBoss);

            // Vectors and nested records are packed with false (no ID), and the unpack side also
            // passes false for each of them.
            packer.PackProtocolBase(vPos, false);

            packer.Pack_boolean(bLeft);

            packer.Pack_byte(cHeroActType);

            packer.Pack_int64(lTargetHeroID);

            packer.PackProtocolBase(vTarPos, false);

            packer.Pack_int32(iMaxHP);

            packer.Pack_int32(iHP);

            packer.Pack_boolean(bDirectLeft);

            packer.PackProtocolBase(aDBHero, false);

            // Lists go out through PackArray and come back through GetArray_ProtocolBase, so the
            // element type must agree on both sides: DB_EQUIP_DATA here and BattleSendBuff below.
            packer.PackArray(aDBEquips);

            packer.Pack_boolean(bHide);

            packer.PackArray(aBattleSendBuffs);

            packer.PackProtocolBase(cBattleSendPassive, false);

            // The slot and the wave number close the message. Fields added after _currentWave
            // leave the offsets of all earlier fields unchanged.
            packer.Pack_int32(nLocation);

            packer.Pack_int32(_currentWave);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker;

            Unpacker = new BinaryUnpacker(UnpackData);

            // The ID is consumed only when unpackID is true, to match a buffer written with packID
            // true.
            if (unpackID) ID = (ProtocolID)Unpacker.GetU32();

            this.UnpackMembers(ref Unpacker);

            // UnpackedIndex records how far the reader got.
            this.UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);

            // Reads must mirror PackMembers exactly. For example, reading lHeroID before the name
            // would treat string bytes as an integer and shift every field after it.
            lPlayerID = Unpacker.Get_int64();

            lPlayerName = Unpacker.Get_string();

            lHeroID = Unpacker.Get_int64();

            uMonsterXID = Unpacker.Get_uint32();

            bIsBoss = Unpacker.Get_boolean();

            vPos = Unpacker.GetProtocolBase<fVector2>(false);

            bLeft = Unpacker.Get_boolean();

            cHeroActType = Unpacker.Get_byte();

            lTargetHeroID = Unpacker.Get_int64();

            vTarPos = Unpacker.GetProtocolBase<fVector2>(false);

            iMaxHP = Unpacker.Get_int32();

            iHP = Unpacker.Get_int32();

            bDirectLeft = Unpacker.Get_boolean();

            // Nested records and lists come back as new objects, which replace the ones made by
            // the field initialisers.
            aDBHero = Unpacker.GetProtocolBase<DB_HERO_DATA>(false);

            aDBEquips = Unpacker.GetArray_ProtocolBase<DB_EQUIP_DATA>();

            bHide = Unpacker.Get_boolean();

            aBattleSendBuffs = Unpacker.GetArray_ProtocolBase<BattleSendBuff>();

            cBattleSendPassive = Unpacker.GetProtocolBase<BattleSendPassive>(false);

            nLocation = Unpacker.Get_int32();

            _currentWave = Unpacker.Get_int32();
        }

        public override string DefaultToString()
        {

            string Result = base.DefaultToString();
            // A non-empty base part is wrapped in braces so that DefaultParse can detect it.
            if (Result != "") Result = "{" + Result + "},";

            // Integers are written as lowercase hex, so a lPlayerID of 4096 becomes 1000.
            Result += lPlayerID.ToString("x") + ",";

            // The name is written as it is, between commas.
            Result += lPlayerName + ",";

            Result += lHeroID.ToString("x") + ",";

            Result += uMonsterXID.ToString("x") + ",";

            // Booleans are written as 1 for true and 0 for false.
            Result += (bIsBoss ? "1" : "0") + ",";

            Result += "{" + vPos.ToString() + "}" + ",";

            Result += (bLeft ? "1" : "0") + ",";

            Result += cHeroActType.ToString("x") + ",";

            Result += lTargetHeroID.ToString("x") + ",";

            Result += "{" + vTarPos.ToString() + "}" + ",";

            Result += iMaxHP.ToString("x") + ",";

            Result += iHP.ToString("x") + ",";

            Result += (bDirectLeft ? "1" : "0") + ",";

            // Single nested records are written in braces, and the lists are rendered by
            // ArrayToString.
            Result += "{" + aDBHero.ToString() + "}" + ",";

            Result += ArrayToString(aDBEquips) + ",";


            Result += (bHide ? "1" : "0") + ",";

            Result += ArrayToString(aBattleSendBuffs) + ",";

            Result += "{" + cBattleSendPassive.ToString() + "}" + ",";

            Result += nLocation.ToString("x") + ",";

            Result += _currentWave.ToString("x") + ",";

            return Result;
        }

        public override bool DefaultParse(ref string p)
        {
            // Empty text succeeds and leaves every field as it is.
            if (p == "") return true;

            // Skips a braced base section: the base parser reads it, then p moves past the first
            // }, left in the text.
            if (p[0] == '{')
            {
                string tmp = p.Substring(1);
                if (base.DefaultParse(ref tmp))
                {
                    int offset = tmp.IndexOf("},");
                    if (offset >= 0) p = tmp.Substring(offset + 2);
                }
            }

            // Parsing follows the text order, which, like the binary order, puts lPlayerName
            // second. The first helper that returns false stops the parse.
            if (!ParseLong(ref p, ref lPlayerID)) return false;

            if (!ParseString(ref p, ref lPlayerName)) return false;

            if (!ParseLong(ref p, ref lHeroID)) return false;

            if (!ParseUInt(ref p, ref uMonsterXID)) return false;

            if (!ParseBool(ref p, ref bIsBoss)) return false;

            if (!ParseProtocol<fVector2>(ref p, out vPos)) return false;

            if (!ParseBool(ref p, ref bLeft)) return false;

            if (!ParseByte(ref p, ref cHeroActType)) return false;

            if (!ParseLong(ref p, ref lTargetHeroID)) return false;

            if (!ParseProtocol<fVector2>(ref p, out vTarPos)) return false;

            if (!ParseInt(ref p, ref iMaxHP)) return false;

            if (!ParseInt(ref p, ref iHP)) return false;

            if (!ParseBool(ref p, ref bDirectLeft)) return false;

            // Records and lists are parsed into out parameters, so each one replaces the object
            // the field held before.
            if (!ParseProtocol<DB_HERO_DATA>(ref p, out aDBHero)) return false;

            if (!ParseArray<DB_EQUIP_DATA>(ref p, out aDBEquips)) return false;

            if (!ParseBool(ref p, ref bHide)) return false;

            if (!ParseArray<BattleSendBuff>(ref p, out aBattleSendBuffs)) return false;

            if (!ParseProtocol<BattleSendPassive>(ref p, out cBattleSendPassive)) return false;

            if (!ParseInt(ref p, ref nLocation)) return false;

            if (!ParseInt(ref p, ref _currentWave)) return false;

            return true;
        }
    }
}
