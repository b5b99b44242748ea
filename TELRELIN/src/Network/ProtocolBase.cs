/*
 * Base type for messages that are written to and read from bytes and also round-tripped through a
 * text form. Pack and Unpack forward to the virtual DefaultPack and DefaultUnpack, which do
 * nothing here, so a derived type supplies the byte layout and sets UnpackedIndex, which
 * BinaryUnpacker.GetProtocolBase reads afterwards. On the text side, ArrayToString writes each
 * element followed by a comma inside brackets. The Parse* and ParseArray helpers take that text
 * back one token at a time from the front of a string passed by ref. Integer tokens are
 * hexadecimal, floats and doubles use the invariant culture, and nested protocols are wrapped in
 * braces.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Globalization;

namespace TELRELIN.Network
{
    /// <summary>
    /// プロトコルの親クラスです。継承して下さい。
    /// </summary>
    /// <example>
    /// 次元が０と１の配列がある。
    /// (string name, uint[] vector, byte[][] polylines)
    /// public class SamplePacket : ProtocolBase
    /// {
    ///     public string name;
    ///     public UInt32[] vector;
    ///     public byte[][] polylines;
    /// 
    ///     public override void PackMembers(ref BinaryPacker packer)
    ///     {
    ///         packer.Put_ushort((ushort)name.Length);
    ///         packer.PutString(name);
    /// 
    ///         packer.Put_ushort((ushort)vector.Length);
    ///         foreach (UInt32 v in vector)
    ///             packer.Put_uint(v);
    /// 
    ///         packer.Put_ushort((ushort)polylines.Length);
    ///         foreach (byte[] bA in polylines)
    ///         {
    ///             packer.Put_ushort((ushort)bA.Length);
    ///             foreach (byte b in bA)
    ///                 packer.Put_byte(b);
    ///         }
    ///     }
    /// 
    ///     public override void UnpackMembers(ref BinaryUnpacker unpacker)
    ///     {
    ///         byte[] temp = unpacker.GetArray_byte();
    ///         name = ASCIIEncoding.UTF8.GetString(temp);
    /// 
    ///         vector = unpacker.GetArray_uint();
    ///     
    ///         ushort length = unpacker.Get_ushort();
    ///         polylines = new byte[length][];
    ///         for (int i = 0; i &lt; length; i++)
    ///         {
    ///             polylines[i] = unpacker.GetArray_byte();
    ///         }
    ///     }
    /// }
    /// </example>
    public class ProtocolBase
    {
        /// <summary>
        /// プロトコルID
        /// </summary>
        public ProtocolID ID { get; set; }

        /// <summary>
        /// パック
        /// </summary>
        public byte[] Data;

        /// <summary>
        /// Number of bytes the last Unpack consumed from the buffer it was given. It stays 0 unless
        /// a derived Unpack sets it, and BinaryUnpacker moves its cursor by this amount after a
        /// nested read.
        /// </summary>
        public int UnpackedIndex { get; set; }

        /// <summary>
        /// 送信結果
        /// </summary>
        public NetworkError SendResult = NetworkError.None;

        public static ProtocolID UnpackProtocolID(byte[] UnpackData)
        {
            // Reads the first 4 bytes of the buffer, so the ID must be the first field, and
            // BitConverter throws if fewer than 4 bytes are present. The cast accepts any 32-bit
            // value, whether or not ProtocolID defines it.
            BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);

            return (ProtocolID)unpacker.GetU32();
        }

        public void Pack()
        {
            // The parameterless form always includes the ID; the bool overload is the one derived
            // types override.
            Pack(true);
        }

        public virtual void Pack(bool packID)
        {
            // Only forwards to DefaultPack, which is empty here, so a type that overrides neither
            // leaves Data as it was.
            DefaultPack(packID);
        }

        public virtual void DefaultPack(bool packID)
        {
        }

        /// <summary>
        /// パック用のメソッド
        /// </summary>
        public virtual void PackMembers(ref BinaryPacker packer)
        {
        }

        public void Unpack(byte[] UnpackData)
        {
            // Like Pack(), the single-argument form expects the ID at the start of the data.
            Unpack(UnpackData, true);
        }

        public virtual void Unpack(byte[] UnpackData, bool unpackID)
        {
            DefaultUnpack(UnpackData, unpackID);
        }

        public virtual void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
        }

        /// <summary>
        /// アンパック用のメソッド
        /// </summary>
        public virtual void UnpackMembers(ref BinaryUnpacker unpacker)
        {
        }

        /// <summary>
        /// Empty, and no other method here calls it; it does something only when a derived type
        /// overrides it.
        /// </summary>
        public virtual void Unpack(byte[] UnpackData, uint offset)
        {
        }

        public override string ToString()
        {
            // The text comes from DefaultToString, which ArrayToString(ProtocolBase[]) also relies
            // on through this method; the base returns an empty string.
            return DefaultToString();
        }

        public virtual string DefaultToString()
        {
            return "";
        }

        /// <summary>
        /// パックされた状態の文字列をパースしてプロトコルを復元します。
        /// （文字列にしたデータの復元に使用できます。）
        /// </summary>
        /// <param name="p">パースするパックされた文字列</param>
        /// <returns>パックを展開できれば true</returns>
        public virtual bool Parse(string p)
        {
            // p is a by-value parameter here, so DefaultParse consumes only this local copy and
            // the caller's string keeps its contents. The base DefaultParse consumes nothing and
            // returns true.
            return DefaultParse(ref p);
        }

        public virtual bool DefaultParse(ref string p)
        {
            return true;
        }

        public static string ArrayToString(byte[] values)
        {
            // Output shape: each element in lowercase hex followed by a comma, so {10, 255}
            // becomes "[a,ff,]" and an empty array gives "[]". The ParseArray overloads expect
            // this trailing comma after every element.
            string arrayString = "[";
            foreach (byte v in values)
            {
                arrayString += v.ToString("x") + ",";
            }
            return arrayString + "]";
        }

        public static string ArrayToString(UInt16[] values)
        {
            string arrayString = "[";
            foreach (UInt16 v in values)
            {
                arrayString += v.ToString("x") + ",";
            }
            return arrayString + "]";
        }

        public static string ArrayToString(UInt32[] values)
        {
            string arrayString = "[";
            foreach (UInt32 v in values)
            {
                arrayString += v.ToString("x") + ",";
            }
            return arrayString + "]";
        }

        public static string ArrayToString(UInt64[] values)
        {
            string arrayString = "[";
            foreach (UInt64 v in values)
            {
                arrayString += v.ToString("x") + ",";
            }
            return arrayString + "]";
        }

        public static string ArrayToString(SByte[] values)
        {
            string arrayString = "[";
            foreach (SByte v in values)
            {
                // Hex formatting of a signed value prints its two's-complement bits, so -1 becomes
                // "ff". ParseArray(out SByte[]) reads "ff" as 255 through ParseLong, and the cast
                // back to SByte gives -1 again.
                arrayString += v.ToString("x") + ",";
            }
            return arrayString + "]";
        }

        public static string ArrayToString(Int16[] values)
        {
            string arrayString = "[";
            foreach (Int16 v in values)
            {
                arrayString += v.ToString("x") + ",";
            }
            return arrayString + "]";
        }

        public static string ArrayToString(Int32[] values)
        {
            string arrayString = "[";
            foreach (Int32 v in values)
            {
                arrayString += v.ToString("x") + ",";
            }
            return arrayString + "]";
        }

        public static string ArrayToString(Int64[] values)
        {
            string arrayString = "[";
            foreach (Int64 v in values)
            {
                // -1 prints as "ffffffffffffffff", which Int64.TryParse with HexNumber reads back
                // as -1, so long values round-trip.
                arrayString += v.ToString("x") + ",";
            }
            return arrayString + "]";
        }

        /// <summary>
        /// Floats and doubles use the invariant culture, as do ParseFloat and ParseDouble.
        /// </summary>
        public static string ArrayToString(float[] values)
        {
            string arrayString = "[";
            foreach (float v in values)
            {
                arrayString += v.ToString(CultureInfo.InvariantCulture) + ",";
            }
            return arrayString + "]";
        }

        public static string ArrayToString(double[] values)
        {
            string arrayString = "[";
            foreach (double v in values)
            {
                arrayString += v.ToString(CultureInfo.InvariantCulture) + ",";
            }
            return arrayString + "]";
        }

        public static string ArrayToString(string[] values)
        {
            string arrayString = "[";
            foreach (string v in values)
            {
                // Strings are written as they are. ParseString ends a value at its first comma, so
                // text that contains a comma is read back as more than one element.
                arrayString += v + ",";
            }
            return arrayString + "]";
        }

        public static string ArrayToString(DateTime[] values)
        {
            string arrayString = "[";
            foreach (DateTime v in values)
            {
                // Uses the pattern ParseTime expects, so values round-trip to the second;
                // fractional seconds and Kind are not written.
                arrayString += v.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture) + ",";
            }
            return arrayString + "]";
        }

        public static string ArrayToString(ProtocolBase[] values)
        {
            string arrayString = "[";
            foreach (ProtocolBase v in values)
            {
                // Each object becomes "{text},". ParseProtocol reads it back by dropping the
                // opening brace and then skipping past the next "},".
                arrayString += "{" + v.ToString() + "},";
            }
            return arrayString + "]";
        }

        /////////////////////////////////////////////////
        ///
        /// Parse
        /// 
        /////////////////////////////////////////////////

        protected static bool ParseBool(ref string p, ref bool value)
        {
            // An empty remainder or a '}' means the enclosing object has no more fields. The
            // method returns true and leaves both value and p unchanged, so the field keeps
            // whatever it already held.
            if (p == "" || p[0] == '}') return true;

            // A token runs up to the first comma; l < 1 rejects both a missing comma and an empty
            // token such as ",".
            int l = p.IndexOf(',');
            if (l < 1) return false;

            long r;
            // The token is read as hexadecimal, so "a," sets true, "0," sets false, and p then
            // starts just after the comma.
            if (!long.TryParse(p.Substring(0, l), NumberStyles.HexNumber , null, out r)) return false;

            value = (r != 0);

            p = p.Substring(l + 1);

            return true;
        }

        protected static bool ParseString(ref string p, ref string value)
        {
            if (p == "" || p[0] == '}') return true;

            // Unlike the numeric parsers, l may be 0 here, so ",rest" reads an empty string and
            // leaves "rest".
            int l = p.IndexOf(',');
            if (l < 0) return false;

            value = p.Substring(0, l);

            p = p.Substring(l + 1);

            return true;
        }

        protected static bool ParseFloat(ref string p, ref float value)
        {
            if (p == "" || p[0] == '}') return true;

            int l = p.IndexOf(',');
            if (l < 1) return false;

            // Invariant-culture decimal parse; if it fails, value may already have been set to 0
            // through the out argument before false is returned.
            if (!float.TryParse(p.Substring(0, l), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out value)) return false;

            p = p.Substring(l + 1);

            return true;
        }

        protected static bool ParseDouble(ref string p, ref double value)
        {

            if (p == "" || p[0] == '}') return true;

            int l = p.IndexOf(',');
            if (l < 1) 
                return false;

            // AllowThousands never sees a comma, because the token was already cut at the first
            // comma. Because value is an out argument, a failed parse may already have overwritten
            // it before false is returned.
            if (!Double.TryParse(p.Substring(0, l), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out value))
                return false;

            p = p.Substring(l + 1);

            return true;
        }

        protected static bool ParseByte(ref string p, ref byte value)
        {
            if (p == "" || p[0] == '}') return true;

            int l = p.IndexOf(',');
            if (l < 1) return false;

            long r;
            // Example: "1ff," parses to r = 511, and the byte cast keeps the low 8 bits (in the
            // default unchecked context), giving 255.
            if (!long.TryParse(p.Substring(0, l), NumberStyles.HexNumber, null, out r)) return false;

            value = (byte)r;

            p = p.Substring(l + 1);

            return true;
        }

        protected static bool ParseSByte(ref string p, ref SByte value)
        {

            if (p == "" || p[0] == '}') return true;

            int l = p.IndexOf(',');
            if (l < 1) 
                return false;

            long r;
            if (!long.TryParse(p.Substring(0, l), NumberStyles.HexNumber, null, out r)) 
                return false;

            // "ff," gives r = 255 and the cast gives -1, which is the text ArrayToString(SByte[])
            // writes for -1.
            value = (SByte)r;

            p = p.Substring(l + 1);

            return true;
        }

        protected static bool ParseUShort(ref string p, ref UInt16 value)
        {
            if (p == "" || p[0] == '}') return true;

            int l = p.IndexOf(',');
            if (l < 1) return false;

            long r;
            if (!long.TryParse(p.Substring(0, l), NumberStyles.HexNumber, null, out r)) return false;

            value = (UInt16)r;

            p = p.Substring(l + 1);

            return true;
        }

        protected static bool ParseShort(ref string p, ref Int16 value)
        {

            if (p == "" || p[0] == '}') return true;

            int l = p.IndexOf(',');
            if (l < 1) 
                return false;

            long r;
            if (!long.TryParse(p.Substring(0, l), NumberStyles.HexNumber, null, out r)) return false;

            value = (Int16)r;

            p = p.Substring(l + 1);

            return true;
        }

        protected static bool ParseUInt(ref string p, ref UInt32 value)
        {
            if (p == "" || p[0] == '}') return true;

            int l = p.IndexOf(',');
            if (l < 1) return false;

            long r;
            if (!long.TryParse(p.Substring(0, l), NumberStyles.HexNumber, null, out r)) return false;

            // Up to 16 hex digits fit in the long; the cast keeps the low 32 bits, so "ffffffff,"
            // gives 4294967295.
            value = (UInt32)r;

            p = p.Substring(l + 1);

            return true;
        }

        protected static bool ParseInt(ref string p, ref Int32 value)
        {
            if (p == "" || p[0] == '}') return true;

            int l = p.IndexOf(',');
            if (l < 1) return false;

            long r;
            if (!long.TryParse(p.Substring(0, l), NumberStyles.HexNumber, null, out r)) return false;

            // "ffffffff," gives r = 4294967295 and the cast gives -1, which matches what
            // ArrayToString(Int32[]) writes for -1.
            value = (Int32)r;

            p = p.Substring(l + 1);

            return true;
        }

        protected static bool ParseULong(ref string p, ref UInt64 value)
        {
            if (p == "" || p[0] == '}') return true;

            int l = p.IndexOf(',');
            if (l < 1) return false;

            UInt64 r;
            // Parsed directly as UInt64, so every value up to UInt64.MaxValue is read without
            // going through a cast.
            if (!UInt64.TryParse(p.Substring(0, l), NumberStyles.HexNumber, null, out r)) return false;

            value = r;

            p = p.Substring(l + 1);

            return true;
        }

        protected static bool ParseLong(ref string p, ref Int64 value)
        {
            if (p == "" || p[0] == '}') return true;

            int l = p.IndexOf(',');
            if (l < 1) return false;

            // Parses straight into value through out, so a failed parse may already have set it to
            // 0 before false is returned.
            if (!Int64.TryParse(p.Substring(0, l), NumberStyles.HexNumber, null, out value)) return false;

            p = p.Substring(l + 1);

            return true;
        }

        protected static bool ParseTime(ref string p, ref DateTime value)
        {
            if (p == "" || p[0] == '}') return true;

            int l = p.IndexOf(',');
            if (l < 1) return false;

            // Only the exact pattern ArrayToString(DateTime[]) writes is accepted. On failure
            // TryParseExact has already set value to DateTime.MinValue.
            if (!DateTime.TryParseExact(p.Substring(0, l), "yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out value)) return false;

            p = p.Substring(l + 1);

            return true;
        }

        public static bool ParseProtocol<T>(ref string p, out T value) where T : ProtocolBase, new()
        {
            // A new T is assigned first, so value is never null, even when the method returns
            // false or the field is absent.
            value = new T();

            if (p == "" || p[0] == '}') return true;
            if (p[0] != '{') return false;

            // Drops the '{' so DefaultParse starts at the first field.
            p = p.Substring(1);

            if (!value.DefaultParse(ref p)) return false;

            // After DefaultParse has consumed the fields, the next "}," closes this object. If no
            // "}," is found, p stays where DefaultParse left it. The base DefaultParse consumes
            // nothing, so for it this skips to the first "}," in the text.
            int l = p.IndexOf("},");
            if (l >= 0)
                p = p.Substring(l + 2);

            return true;
        }

        public static bool ParseArray(ref string p, out bool[] values)
        {
            // values is set before any check, so callers get a non-null array on every path,
            // including failure.
            values = new bool[0];

            // An absent field, meaning the end of the text or a '}', gives an empty array and
            // true.
            if (p == "" || p[0] == '}') return true;
            if (p[0] != '[') return false;

            List<bool> list = new List<bool>();

            p = p.Substring(1);

            // Each element must end with a comma. A '}' before ']' makes the method return false.
            // If the text ends before any ']' the loop stops, and the elements read so far are
            // returned with true.
            while (p != "" && p[0] != ']')
            {
                if (p[0] == '}') return false;
                long n = 0;
                // Bools are read as hex longs, and any nonzero value means true, the same rule
                // ParseBool uses.
                if (!ParseLong(ref p, ref n)) return false;

                list.Add(n != 0);
            }

            values = list.ToArray();

            // Example: "[1,0,],next" yields {true, false} and leaves p as "next"; the closing
            // bracket and one following comma are removed.
            if (p != "" && p[0] == ']') p = p.Substring(1);
            if (p != "" && p[0] == ',') p = p.Substring(1);

            return true;
        }

        public static bool ParseArray(string p, out bool[] values)
        {
            // The by-value overloads parse a copy, so the caller's string keeps its contents.
            return ParseArray(ref p, out values);
        }

        public static bool ParseArray(ref string p, out string[] values)
        {
            values = new string[0];

            if (p == "" || p[0] == '}') return true;
            if (p[0] != '[') return false;

            List<string> list = new List<string>();

            p = p.Substring(1);

            while (p != "" && p[0] != ']')
            {
                if (p[0] == '}') return false;
                string n = "";
                // Empty elements are allowed here, so "[,x,]" yields {"", "x"}.
                if (!ParseString(ref p, ref n)) return false;

                list.Add(n);
            }

            values = list.ToArray();

            if (p != "" && p[0] == ']') p = p.Substring(1);
            if (p != "" && p[0] == ',') p = p.Substring(1);

            return true;
        }

        public static bool ParseArray(string p, out string[] values)
        {
            return ParseArray(ref p, out values);
        }

        public static bool ParseArray(ref string p, out float[] values)
        {
            values = new float[0];

            if (p == "" || p[0] == '}') return true;
            if (p[0] != '[') return false;

            List<float> list = new List<float>();

            p = p.Substring(1);

            while (p != "" && p[0] != ']')
            {
                if (p[0] == '}') return false;
                float n = 0;
                // Each element goes through ParseFloat, so it uses the invariant culture and must
                // be non-empty.
                if (!ParseFloat(ref p, ref n)) return false;

                list.Add(n);
            }

            values = list.ToArray();

            if (p != "" && p[0] == ']') p = p.Substring(1);
            if (p != "" && p[0] == ',') p = p.Substring(1);

            return true;
        }

        public static bool ParseArray(string p, out float[] values)
        {
            return ParseArray(ref p, out values);
        }

        public static bool ParseArray(ref string p, out double[] values)
        {
            values = new double[0];

            if (p == "" || p[0] == '}') return true;
            if (p[0] != '[') return false;

            List<double> list = new List<double>();

            p = p.Substring(1);

            while (p != "" && p[0] != ']')
            {
                if (p[0] == '}') return false;
                double n = 0;
                if (!ParseDouble(ref p, ref n)) return false;

                list.Add(n);
            }

            values = list.ToArray();

            if (p != "" && p[0] == ']') p = p.Substring(1);
            if (p != "" && p[0] == ',') p = p.Substring(1);

            return true;
        }

        public static bool ParseArray(string p, out double[] values)
        {
            return ParseArray(ref p, out values);
        }

        public static bool ParseArray(ref string p, out byte[] values)
        {
            values = new byte[0];

            if (p == "" || p[0] == '}') return true;
            if (p[0] != '[') return false;

            List<byte> list = new List<byte>();

            p = p.Substring(1);

            while (p != "" && p[0] != ']')
            {
                if (p[0] == '}') return false;
                long n = 0;
                // Elements go through ParseLong and are then cast, so "[1ff,]" gives the single
                // byte 255, the low 8 bits.
                if (!ParseLong(ref p, ref n)) return false;

                list.Add((byte)n);
            }

            values = list.ToArray();

            if (p != "" && p[0] == ']') p = p.Substring(1);
            if (p != "" && p[0] == ',') p = p.Substring(1);

            return true;
        }

        public static bool ParseArray(string p, out byte[] values)
        {
            return ParseArray(ref p, out values);
        }

        public static bool ParseArray(ref string p, out SByte[] values)
        {
            values = new SByte[0];

            if (p == "" || p[0] == '}') return true;
            if (p[0] != '[') return false;

            List<SByte> list = new List<SByte>();

            p = p.Substring(1);

            while (p != "" && p[0] != ']')
            {
                if (p[0] == '}') return false;
                long n = 0;
                if (!ParseLong(ref p, ref n)) return false;

                list.Add((SByte)n);
            }

            values = list.ToArray();

            if (p != "" && p[0] == ']') p = p.Substring(1);
            if (p != "" && p[0] == ',') p = p.Substring(1);

            return true;
        }

        public static bool ParseArray(string p, out SByte[] values)
        {
            return ParseArray(ref p, out values);
        }

        public static bool ParseArray(ref string p, out UInt16[] values)
        {
            values = new UInt16[0];

            if (p == "" || p[0] == '}') return true;
            if (p[0] != '[') return false;

            List<UInt16> list = new List<UInt16>();

            p = p.Substring(1);

            while (p != "" && p[0] != ']')
            {
                if (p[0] == '}') return false;
                long n = 0;
                if (!ParseLong(ref p, ref n)) return false;

                list.Add((UInt16)n);
            }

            values = list.ToArray();

            if (p != "" && p[0] == ']') p = p.Substring(1);
            if (p != "" && p[0] == ',') p = p.Substring(1);

            return true;
        }

        public static bool ParseArray(string p, out UInt16[] values)
        {
            return ParseArray(ref p, out values);
        }

        public static bool ParseArray(ref string p, out Int16[] values)
        {
            values = new Int16[0];

            if (p == "" || p[0] == '}') return true;
            if (p[0] != '[') return false;

            List<Int16> list = new List<Int16>();

            p = p.Substring(1);

            while (p != "" && p[0] != ']')
            {
                if (p[0] == '}') return false;
                long n = 0;
                if (!ParseLong(ref p, ref n)) return false;

                list.Add((Int16)n);
            }

            values = list.ToArray();

            if (p != "" && p[0] == ']') p = p.Substring(1);
            if (p != "" && p[0] == ',') p = p.Substring(1);

            return true;
        }

        public static bool ParseArray(string p, out Int16[] values)
        {
            return ParseArray(ref p, out values);
        }

        public static bool ParseArray(ref string p, out UInt32[] values)
        {
            values = new UInt32[0];

            if (p == "" || p[0] == '}') return true;
            if (p[0] != '[') return false;

            List<UInt32> list = new List<UInt32>();

            p = p.Substring(1);

            while (p != "" && p[0] != ']')
            {
                if (p[0] == '}') return false;
                long n = 0;
                if (!ParseLong(ref p, ref n)) return false;

                list.Add((UInt32)n);
            }

            values = list.ToArray();

            if (p != "" && p[0] == ']') p = p.Substring(1);
            if (p != "" && p[0] == ',') p = p.Substring(1);

            return true;
        }

        public static bool ParseArray(string p, out UInt32[] values)
        {
            return ParseArray(ref p, out values);
        }

        public static bool ParseArray(ref string p, out Int32[] values)
        {
            values = new Int32[0];

            if (p == "" || p[0] == '}') return true;
            if (p[0] != '[') return false;

            List<Int32> list = new List<Int32>();

            p = p.Substring(1);

            while (p != "" && p[0] != ']')
            {
                if (p[0] == '}') return false;
                long n = 0;
                if (!ParseLong(ref p, ref n)) return false;

                list.Add((Int32)n);
            }

            values = list.ToArray();

            if (p != "" && p[0] == ']') p = p.Substring(1);
            if (p != "" && p[0] == ',') p = p.Substring(1);

            return true;
        }

        public static bool ParseArray(string p, out Int32[] values)
        {
            return ParseArray(ref p, out values);
        }

        public static bool ParseArray(ref string p, out UInt64[] values)
        {
            values = new UInt64[0];

            if (p == "" || p[0] == '}') return true;
            if (p[0] != '[') return false;

            List<UInt64> list = new List<UInt64>();

            p = p.Substring(1);

            while (p != "" && p[0] != ']')
            {
                if (p[0] == '}') return false;
                UInt64 n = 0;
                // ParseULong is used instead of ParseLong so that the unsigned value is read
                // directly into n.
                if (!ParseULong(ref p, ref n)) return false;

                list.Add(n);
            }

            values = list.ToArray();

            if (p != "" && p[0] == ']') p = p.Substring(1);
            if (p != "" && p[0] == ',') p = p.Substring(1);

            return true;
        }

        public static bool ParseArray(string p, out UInt64[] values)
        {
            return ParseArray(ref p, out values);
        }

        public static bool ParseArray(ref string p, out Int64[] values)
        {
            values = new Int64[0];

            if (p == "" || p[0] == '}') return true;
            if (p[0] != '[') return false;

            List<Int64> list = new List<Int64>();

            p = p.Substring(1);

            while (p != "" && p[0] != ']')
            {
                if (p[0] == '}') return false;
                long n = 0;
                if (!ParseLong(ref p, ref n)) return false;

                list.Add(n);
            }

            values = list.ToArray();

            if (p != "" && p[0] == ']') p = p.Substring(1);
            if (p != "" && p[0] == ',') p = p.Substring(1);

            return true;
        }

        public static bool ParseArray(string p, out Int64[] values)
        {
            return ParseArray(ref p, out values);
        }

        public static bool ParseArray(ref string p, out DateTime[] values)
        {
            values = new DateTime[0];

            if (p == "" || p[0] == '}')
                return true;
            if (p[0] != '[')
                return false;

            List<DateTime> list = new List<DateTime>();

            p = p.Substring(1);

            while (p != "" && p[0] != ']')
            {
                if (p[0] == '}') return false;
                DateTime n = DateTime.MinValue;
                // Each element must match ParseTime's exact pattern, or the whole array read
                // fails.
                if (!ParseTime(ref p, ref n)) return false;

                list.Add(n);
            }

            values = list.ToArray();

            if (p != "" && p[0] == ']') p = p.Substring(1);
            if (p != "" && p[0] == ',') p = p.Substring(1);

            return true;
        }

        public static bool ParseArray(string p, out DateTime[] values)
        {
            return ParseArray(ref p, out values);
        }

        public static bool ParseArray<T>(ref string p, out T[] values) where T : ProtocolBase, new()
        {
            values = new T[0];

            if (p == "" || p[0] == '}') return true;
            if (p[0] != '[') return false;

            List<T> list = new List<T>();

            p = p.Substring(1);

            while (p != "" && p[0] != ']')
            {
                T t;
                // Each element must start with '{'; ParseProtocol then consumes it, up to and
                // including its closing "},".
                if (p[0] != '{') return false;
                if (!ParseProtocol<T>(ref p, out t)) return false;

                list.Add(t);
            }

            values = list.ToArray();

            if (p != "" && p[0] == ']') p = p.Substring(1);
            if (p != "" && p[0] == ',') p = p.Substring(1);

            return true;
        }

        public static bool ParseArray<T>(string p, out T[] values) where T : ProtocolBase, new()
        {
            return ParseArray<T>(ref p, out values);
        }
    }
}
