/*
 * Reads values one after another from a byte array by moving a single cursor, index, forward by
 * the size of each value. Fixed-size numbers come from BitConverter at the cursor, so they use the
 * platform's byte order. Strings and arrays start with a 16-bit count read through GetU16. Nested
 * protocol objects are given the rest of the buffer and report back through UnpackedIndex how many
 * bytes they used. Nothing in the data marks a field's type, so callers must read fields in the
 * same order and with the same types as they were written.
 */
using System;
using System.Text;

namespace TELRELIN.Network
{
    /// <summary>
    /// バイナリデータを逆シリアライズするクラスです。
    /// </summary>
    public class BinaryUnpacker
    {
        /// <summary>
        /// Position of the next byte to read; every reader advances it by exactly the number of
        /// bytes it consumed.
        /// </summary>
        private int index = 0;
        private byte[] BinaryData;

        /// <summary>
        /// The setter takes any value. GetData, GetProtocolBase and the array readers check it
        /// through EnsureAvailable, while the scalar readers rely on the bounds checks of array
        /// indexing and BitConverter.
        /// </summary>
        public int Index
        {
            get { return index; }
            set { index = value; }
        }

        /// <summary>
        /// Total size of the attached buffer, not the bytes still unread; the unread count is
        /// Length minus Index.
        /// </summary>
        public int Length
        {
            get { return BinaryData.Length; }
        }

        public BinaryUnpacker(byte[] data)
        {
            Attach(data);
        }

        /// <summary>
        /// バイナリデータを関連付けます。
        /// </summary>
        public void Attach(byte[] data)
        {
            // Stores the array reference itself and rewinds to 0, so one unpacker can be pointed
            // at another message and read from its start.
            BinaryData = data;
            index = 0;
        }

        public bool GetBool()
        {
            // Any nonzero byte reads as true, so 0x01 and 0xFF both give true.
            return BinaryData[index++] != 0;
        }
        public byte GetU8()
        {
            return BinaryData[index++];
        }
        public UInt16 GetU16()
        {
            // BitConverter throws before the cursor moves if fewer than 2 bytes remain, so a
            // failed read leaves Index unchanged; the same holds for the other BitConverter
            // readers below.
            UInt16 data = BitConverter.ToUInt16(BinaryData, index);
            index += 2;
            return data;
        }
        public UInt32 GetU32()
        {
            UInt32 data = BitConverter.ToUInt32(BinaryData, index);
            index += 4;
            return data;
        }
        public UInt64 GetU64()
        {
            UInt64 data = BitConverter.ToUInt64(BinaryData, index);
            index += 8;
            return data;
        }
        
        public SByte GetS8()
        {
            // The byte is reinterpreted, not range-checked, so 0xFF reads as -1 and 0x80 as -128.
            return (SByte)BinaryData[index++];
        }
        public Int16 GetS16()
        {
            Int16 data = BitConverter.ToInt16(BinaryData, index);
            index += 2;
            return data;
        }
        public Int32 GetS32()
        {
            Int32 data = BitConverter.ToInt32(BinaryData, index);
            index += 4;
            return data;
        }
        public Int64 GetS64()
        {
            Int64 data = BitConverter.ToInt64(BinaryData, index);
            index += 8;
            return data;
        }

        public float GetFloat()
        {
            float data = BitConverter.ToSingle(BinaryData, index);
            index += 4;
            return data;
        }

        public Double GetDouble()
        {
            Double data = BitConverter.ToDouble(BinaryData, index);
            index += 8;
            return data;
        }

        public String GetString()
        {
            // Example: on a little-endian machine the bytes 03 00 61 62 63 give Length 3, then
            // GetData(3) returns "abc" and the cursor has moved 5 bytes. The count is in UTF-8
            // bytes, not characters, and its type caps it at 65535.
            UInt16 Length = GetU16();

            return Encoding.UTF8.GetString(GetData(Length));
        }

        public DateTime GetDateTime()
        {
            // The 8 bytes are a tick count; the DateTime constructor throws
            // ArgumentOutOfRangeException for ticks outside its range, and the result has an
            // unspecified Kind.
            DateTime data = new DateTime(BitConverter.ToInt64(BinaryData, index));
            index += 8;
            return data;
        }

        public T GetProtocolBase<T>(bool unpackID) where T : ProtocolBase, new()
        {
            // A count of 0 only checks that the cursor lies within the buffer; an index equal to
            // Length passes and yields an empty buffer.
            EnsureAvailable(0);
            int size = Length - index;

            // The protocol receives a copy that starts at offset 0 and holds everything after the
            // cursor, not only its own bytes.
            byte[] tempBuffer = new byte[size];
            Array.Copy(BinaryData, index, tempBuffer, 0, size);

            T protocol = new T();
            protocol.Unpack(tempBuffer, unpackID);
            // Moves the cursor by whatever the protocol recorded. ProtocolBase leaves
            // UnpackedIndex at 0, so a protocol that never sets it leaves the cursor where it was.
            index += protocol.UnpackedIndex;
            return protocol;
        }

        public T GetProtocolBase<T>() where T : ProtocolBase, new()
        {
            // A single-object read expects a leading protocol ID; GetArray_ProtocolBase passes
            // false instead.
            return GetProtocolBase<T>(true);
        }

        public byte[] GetData(int length)
        {
            // Checked before allocating, so a length larger than the unread bytes throws without
            // moving the cursor.
            EnsureAvailable(length);
            byte[] data = new byte[length];
            Buffer.BlockCopy(BinaryData, index, data, 0, length);
            index += length;
            return data;
        }

        private void EnsureAvailable(long count)
        {
            // count is a long so callers can pass count times element size without int overflow.
            // Comparing with Length - index avoids computing index + count. Example: with a
            // 10-byte buffer and index 8, a count of 2 passes and a count of 3 throws.
            if (count < 0 || index < 0 || index > BinaryData.Length || count > BinaryData.Length - index)
                throw new ArgumentOutOfRangeException("count");
        }

        public bool[] GetArray_bool()
        {
            UInt16 Length = GetU16();
            // Each bool takes one byte, so a count larger than the unread bytes is rejected before
            // the array is allocated.
            EnsureAvailable(Length);

            bool[] vals = new bool[Length];
            for (int i = 0; i < Length; ++i)
            {
                vals[i] = Get_boolean();
            }
            return vals;
        }
        public byte[] GetArray_byte()
        {
            UInt16 Length = GetU16();
            return GetData(Length);
        }

        public UInt16[] GetArray_ushort()
        {
            UInt16 Length = GetU16();
            // Each element takes 2 bytes; for example a count of 4 needs 8 unread bytes after the
            // prefix.
            EnsureAvailable((long)Length * 2);

            UInt16[] vals = new UInt16[Length];
            for (int i = 0; i < Length; ++i)
            {
                vals[i] = Get_ushort();
            }
            return vals;
        }

        public UInt32[] GetArray_uint()
        {
            UInt16 Length = GetU16();
            EnsureAvailable((long)Length * 4);

            UInt32[] vals = new UInt32[Length];
            for (int i = 0; i < Length; ++i)
            {
                vals[i] = Get_uint();
            }
            return vals;
        }

        public UInt64[] GetArray_ulong()
        {
            UInt16 Length = GetU16();
            EnsureAvailable((long)Length * 8);

            UInt64[] vals = new UInt64[Length];
            for (int i = 0; i < Length; ++i)
            {
                vals[i] = Get_ulong();
            }
            return vals;
        }

        public SByte[] GetArray_sbyte()
        {
            UInt16 Length = GetU16();
            EnsureAvailable(Length);

            SByte[] vals = new SByte[Length];
            for (int i = 0; i < Length; ++i)
            {
                vals[i] = Get_sbyte();
            }
            return vals;
        }

        public Int16[] GetArray_int16()
        {
            UInt16 Length = GetU16();
            EnsureAvailable((long)Length * 2);

            Int16[] vals = new Int16[Length];
            for (int i = 0; i < Length; ++i)
            {
                vals[i] = Get_short();
            }
            return vals;
        }

        public Int32[] GetArray_int()
        {
            UInt16 Length = GetU16();
            EnsureAvailable((long)Length * 4);

            Int32[] vals = new Int32[Length];
            for (int i = 0; i < Length; ++i)
            {
                vals[i] = Get_int();
            }
            return vals;
        }

        public Int64[] GetArray_long()
        {
            UInt16 Length = GetU16();
            EnsureAvailable((long)Length * 8);

            Int64[] vals = new Int64[Length];
            for (int i = 0; i < Length; ++i)
            {
                vals[i] = Get_long();
            }
            return vals;
        }

        /// <summary>
        /// Reads the same layout as GetArray_float.
        /// </summary>
        public float[] GetArray_single()
        {
            UInt16 Length = GetU16();
            EnsureAvailable((long)Length * 4);

            float[] vals = new float[Length];
            for (int i = 0; i < Length; ++i)
            {
                vals[i] = Get_float();
            }
            return vals;
        }

        public float[] GetArray_float()
        {
            UInt16 Length = GetU16();
            EnsureAvailable((long)Length * 4);

            float[] vals = new float[Length];
            for (int i = 0; i < Length; ++i)
            {
                vals[i] = Get_float();
            }
            return vals;
        }

        public double[] GetArray_double()
        {
            UInt16 Length = GetU16();
            EnsureAvailable((long)Length * 8);

            double[] vals = new double[Length];
            for (int i = 0; i < Length; ++i)
            {
                vals[i] = Get_double();
            }
            return vals;
        }

        public string[] GetArray_string()
        {
            UInt16 Length = GetU16();
            // Each string needs at least its own 2-byte prefix, so this rejects only counts that
            // cannot fit; each UTF-8 body is checked separately inside GetString.
            EnsureAvailable((long)Length * 2);

            string[] vals = new string[Length];
            for (int i = 0; i < Length; ++i)
            {
                vals[i] = Get_string();
            }
            return vals;
        }

        public DateTime[] GetArray_datetime()
        {
            UInt16 Length = GetU16();
            EnsureAvailable((long)Length * 8);

            DateTime[] vals = new DateTime[Length];
            for (int i = 0; i < Length; ++i)
            {
                vals[i] = Get_datetime();
            }
            return vals;
        }

        public T[] GetArray_ProtocolBase<T>() where T : ProtocolBase, new()
        {
            // There is no up-front size check because an element's size is known only after it
            // unpacks. Each element is read without a protocol ID (unpackID false).
            UInt16 Length = GetU16();

            T[] protocolArray = new T[Length];
            for (int i = 0; i < Length; ++i)
            {
                protocolArray[i] = GetProtocolBase<T>(false);
            }
            return protocolArray;
        }

        /// <summary>
        /// The Get_* methods from here on are alternate names that forward to the readers above, so
        /// either name reads the same bytes.
        /// </summary>
        public bool Get_boolean()
        {
            return GetBool();
        }
        public byte Get_byte()
        {
            return GetU8();
        }
        public byte Get_uint8()
        {
            return GetU8();
        }
        public UInt16 Get_ushort()
        {
            return GetU16();
        }
        public UInt16 Get_uint16()
        {
            return GetU16();
        }
        public UInt32 Get_uint()
        {
            return GetU32();
        }
        public UInt32 Get_uint32()
        {
            return GetU32();
        }
        public UInt64 Get_ulong()
        {
            return GetU64();
        }
        public SByte Get_sbyte()
        {
            return GetS8();
        }
        public Int16 Get_short()
        {
            return GetS16();
        }
        public Int16 Get_short16()
        {
            return GetS16();
        }
        public Int32 Get_int()
        {
            return GetS32();
        }
        public Int32 Get_int32()
        {
            return GetS32();
        }
        public Int64 Get_long()
        {
            return GetS64();
        }
        public Int64 Get_int64()
        {
            return GetS64();
        }
        public float Get_float()
        {
            return GetFloat();
        }
        public float Get_single()
        {
            return GetFloat();
        }
        public Double Get_double()
        {
            return GetDouble();
        }
        public String Get_string()
        {
            return GetString();
        }
        public DateTime Get_datetime()
        {
            return GetDateTime();
        }

        // for compatibility
        public SByte Get_int8()
        {
            return GetS8();
        }
        public Int16 Get_int16()
        {
            return GetS16();
        }
        public UInt64 Get_uint64()
        {
            return GetU64();
        }


        /// <summary>
        /// These forward to the array readers under other names; all but GetArray_int32 are
        /// internal.
        /// </summary>
        public Int32[] GetArray_int32()
        {
            return GetArray_int();
        }

        internal Int64[] GetArray_int64()
        {
            return GetArray_long();
        }

        internal UInt32[] GetArray_uint32()
        {
            return GetArray_uint();
        }

        internal UInt64[] GetArray_uint64()
        {
            return GetArray_ulong();
        }

        internal UInt16[] GetArray_uint16()
        {
            return GetArray_ushort();
        }
    }
}
