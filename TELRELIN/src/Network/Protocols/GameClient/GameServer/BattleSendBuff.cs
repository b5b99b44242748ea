/*
 * Carries one buff entry in two encodings: a binary form written by PackMembers and read by
 * UnpackMembers, and a comma-separated text form written by DefaultToString and read by
 * DefaultParse. Each pair handles the inherited ProtocolBase members first and then this class's
 * fields in one fixed order, so a reader must mirror its writer field for field. The two Load
 * factories create a fresh instance and fill it from bytes or from text through the inherited
 * Unpack and Parse. BattleSendHero holds arrays of these entries.
 */
using System.Globalization;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class BattleSendBuff : ProtocolBase
    {
        /// <summary> key </summary>
        public byte cKey;
        /// <summary> 生效对象 </summary>
        public byte eEffect;
        /// <summary> 增Buff或Debuff </summary>
        public byte eBuffType;
        /// <summary> 持续的秒数 </summary>
        public float fContinueTime;
        /// <summary> 固定值加成 </summary>
        public int iEffectAdd;
        /// <summary> iEffectAdd=0 且 fEffectScale !=0 则加成计算方式是 </summary>
        public float fEffectScale;
        /// <summary> 生效概率 </summary>
        public float fEffectProbability;
        /// <summary> 清除Buff类型 </summary>
        public byte eClearBuffType;
        /// <summary> 发生量 </summary>
        public int iEffectTotal;
        /// <summary> 触发时间 </summary>
        public float fTriggerTime;
        /// <summary> 已经过的时间 </summary>
        public float fTimeLeft;
        // <summary> 第一次碰撞位置 </summary>
        public fVector2 vFirstPos = new fVector2(0f, 0f);
        /// <summary> 移动X方向(仅碰撞效果有效) </summary>
        public float moveX = 0f;
        /// <summary> 移动Y方向(仅碰撞效果有效) </summary>
        public float moveY = 0f;

        /// <summary>
        /// Sets the protocol ID at construction, so DefaultPack has an ID to write even when
        /// nothing else has been assigned.
        /// </summary>
        public BattleSendBuff()
        {
            this.ID = ProtocolID.BattleSendBuff;
        }

        /// <summary>
        /// Factory for the binary form: creates a new instance, then runs the inherited Unpack on
        /// the given bytes.
        /// </summary>
        static public BattleSendBuff Load(byte[] UnpackData)
        {
            BattleSendBuff mySelf = new BattleSendBuff();

            mySelf.Unpack(UnpackData);

            return mySelf;
        }

        /// <summary>
        /// Factory for the text form written by DefaultToString: creates a new instance, then runs
        /// the inherited Parse on the string.
        /// </summary>
        static public BattleSendBuff Load(string p)
        {
            BattleSendBuff mySelf = new BattleSendBuff();

            mySelf.Parse(p);

            return mySelf;
        }

        /// <summary>
        /// With packID true the buffer starts with a 32-bit ID and the members follow. The reader's
        /// unpackID flag must match, or every later field is read from a position four bytes off.
        /// </summary>
        public override void DefaultPack(bool packID)
        {
            BinaryPacker Packer;

            Packer = new BinaryPacker();

            if (packID) Packer.PackU32((uint)ID);

            this.PackMembers(ref Packer);

            // Data holds the finished buffer and replaces whatever was packed before.
            Data = Packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
        {
            // Base members come first here, and UnpackMembers reads them first as well.
            base.PackMembers(ref packer);

            packer.Pack_byte(cKey);

            packer.Pack_byte(eEffect);

            packer.Pack_byte(eBuffType);

            packer.Pack_single(fContinueTime);

            packer.Pack_int32(iEffectAdd);

            packer.Pack_single(fEffectScale);

            packer.Pack_single(fEffectProbability);

            packer.Pack_byte(eClearBuffType);

            packer.Pack_int32(iEffectTotal);

            packer.Pack_single(fTriggerTime);

            packer.Pack_single(fTimeLeft);

            // The position is nested without its own ID (false), which matches
            // GetProtocolBase<fVector2>(false) in UnpackMembers.
            packer.PackProtocolBase(vFirstPos, false);

            packer.Pack_single(moveX);

            packer.Pack_single(moveY);
        }

        /// <summary>
        /// Reads the ID only when asked, then the members, in the same order DefaultPack wrote
        /// them.
        /// </summary>
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker;

            Unpacker = new BinaryUnpacker(UnpackData);

            if (unpackID) ID = (ProtocolID)Unpacker.GetU32();

            this.UnpackMembers(ref Unpacker);

            // UnpackedIndex is set to the reader's position after the last member.
            this.UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);

            // Each read must match the width and order of the write in PackMembers: three bytes, a
            // float, an int, two floats, a byte, an int, two floats, the vector, then two floats.
            cKey = Unpacker.Get_byte();

            eEffect = Unpacker.Get_byte();

            eBuffType = Unpacker.Get_byte();

            fContinueTime = Unpacker.Get_single();

            iEffectAdd = Unpacker.Get_int32();

            fEffectScale = Unpacker.Get_single();

            fEffectProbability = Unpacker.Get_single();

            eClearBuffType = Unpacker.Get_byte();

            iEffectTotal = Unpacker.Get_int32();

            fTriggerTime = Unpacker.Get_single();

            fTimeLeft = Unpacker.Get_single();

            // The decoded vector replaces the instance created by the field initialiser.
            vFirstPos = Unpacker.GetProtocolBase<fVector2>(false);

            moveX = Unpacker.Get_single();

            moveY = Unpacker.Get_single();

        }

        public override string DefaultToString()
        {

            string Result = base.DefaultToString();
            // A non-empty base part is wrapped as {base}, so DefaultParse can spot it by its
            // leading brace.
            if (Result != "") Result = "{" + Result + "},";

            // Bytes and ints are written as lowercase hex with no prefix. For example, 255 becomes
            // ff, 26 becomes 1a, and an int of -1 becomes ffffffff.
            Result += cKey.ToString("x") + ",";

            Result += eEffect.ToString("x") + ",";

            Result += eBuffType.ToString("x") + ",";

            // Floats use float.ToString() in decimal, not hex, so ParseFloat must read them in
            // decimal. The format uses the invariant culture's number settings.
            Result += fContinueTime.ToString(CultureInfo.InvariantCulture) + ",";

            Result += iEffectAdd.ToString("x") + ",";

            Result += fEffectScale.ToString(CultureInfo.InvariantCulture) + ",";

            Result += fEffectProbability.ToString(CultureInfo.InvariantCulture) + ",";

            Result += eClearBuffType.ToString("x") + ",";

            Result += iEffectTotal.ToString("x") + ",";

            Result += fTriggerTime.ToString(CultureInfo.InvariantCulture) + ",";

            Result += fTimeLeft.ToString(CultureInfo.InvariantCulture) + ",";

            // The vector is enclosed in braces so that its own comma-separated fields stay
            // grouped.
            Result += "{" + vFirstPos.ToString() + "}" + ",";

            Result += moveX.ToString(CultureInfo.InvariantCulture) + ",";

            // Every field ends with a comma, including the last one.
            Result += moveY.ToString(CultureInfo.InvariantCulture) + ",";

            return Result;
        }

        public override bool DefaultParse(ref string p)
        {
            // Empty text counts as success and leaves every field at its current value.
            if (p == "") return true;

            // A leading brace marks the base section. The base parser works on the text after the
            // brace, and p then moves past the first }, left in that text. So {b},ff,… continues
            // at ff,….
            if (p[0] == '{')
            {
                string tmp = p.Substring(1);
                if (base.DefaultParse(ref tmp))
                {
                    int offset = tmp.IndexOf("},");
                    if (offset >= 0) p = tmp.Substring(offset + 2);
                }
            }

            // Fields are read in the order DefaultToString writes them. The first helper that
            // returns false ends the parse, leaving earlier fields updated and later ones
            // unchanged.
            if (!ParseByte(ref p, ref cKey)) return false;

            if (!ParseByte(ref p, ref eEffect)) return false;

            if (!ParseByte(ref p, ref eBuffType)) return false;

            if (!ParseFloat(ref p, ref fContinueTime)) return false;

            if (!ParseInt(ref p, ref iEffectAdd)) return false;

            if (!ParseFloat(ref p, ref fEffectScale)) return false;

            if (!ParseFloat(ref p, ref fEffectProbability)) return false;

            if (!ParseByte(ref p, ref eClearBuffType)) return false;

            if (!ParseInt(ref p, ref iEffectTotal)) return false;

            if (!ParseFloat(ref p, ref fTriggerTime)) return false;

            if (!ParseFloat(ref p, ref fTimeLeft)) return false;

            // vFirstPos is passed as out, so it takes whatever object ParseProtocol assigns.
            if (!ParseProtocol<fVector2>(ref p, out vFirstPos)) return false;

            if (!ParseFloat(ref p, ref moveX)) return false;

            if (!ParseFloat(ref p, ref moveY)) return false;

            return true;
        }
    }
}
