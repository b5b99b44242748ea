using System;
using System.Text;
using System.IO;

namespace TELRELIN.Network
{
    /// <summary>
    /// Writes values in BitConverter byte order, which is the machine's order; the reader must use
    /// the same order.
    /// </summary>
    public class BinaryPacker
    {
        MemoryStream m_Stream;
        public BinaryPacker()
        {
            m_Stream = new MemoryStream(16);
        }

        /// <summary>
        /// 获取将要发送的 byte 流。
        /// </summary>
        public byte[] GetBuffer()
        {
            // Returns a copy of only the written bytes, so later packing does not change arrays
            // already returned.
            return m_Stream.ToArray();
        }

        public void PackData(byte[] value)
        {
            PackData(value, value.Length);
        }
        /// <summary>
        /// length must not exceed value.Length; the stream throws otherwise.
        /// </summary>
        public void PackData(byte[] value, int length)
        {
            m_Stream.Write(value, 0, length);
        }

        /// <summary>
        /// 将一个 8-bit 的 bool 值打包成 byte。
        /// </summary>
        public void PackBool(bool value)
        {
            PackData(BitConverter.GetBytes(value), 1);
        }

        /// <summary>
        /// 将一个无符号的 8-bit byte 值打包。
        /// </summary>
        public void PackU8(byte value)
        {
            // Writes the first byte of a two-byte value, which holds the value only when the
            // machine is little-endian.
            PackData(BitConverter.GetBytes((ushort)value), 1);
        }
        /// <summary>
        /// 将一个无符号的 16-bit byte 值打包。
        /// </summary>
        public void PackU16(ushort value)
        {
            PackData(BitConverter.GetBytes(value));
        }
        /// <summary>
        /// 将一个无符号的 32-bit byte 值打包。
        /// </summary>
        public void PackU32(uint value)
        {
            PackData(BitConverter.GetBytes(value));
        }
        /// <summary>
        /// 将一个无符号的 64-bit byte 值打包。
        /// </summary>
        public void PackU64(ulong value)
        {
            PackData(BitConverter.GetBytes(value));
        }


        /// <summary>
        /// 将一个有符号的 8-bit byte 值打包。
        /// </summary>
        public void PackS8(sbyte value)
        {
            PackData(BitConverter.GetBytes((short)value), 1);
        }
        /// <summary>
        /// 将一个有符号的 16-bit byte 值打包。
        /// </summary>
        public void PackS16(short value)
        {
            PackData(BitConverter.GetBytes(value));
        }
        /// <summary>
        /// 将一个有符号的 32-bit byte 值打包。
        /// </summary>
        public void PackS32(int value)
        {
            PackData(BitConverter.GetBytes(value));
        }
        /// <summary>
        /// 将一个有符号的 64-bit byte 值打包。
        /// </summary>
        public void PackS64(long value)
        {
            PackData(BitConverter.GetBytes(value));
        }


        /// <summary>
        /// 将一个 float 值打包。
        /// </summary>
        public void PackFloat(float value)
        {
            PackData(BitConverter.GetBytes(value));
        }
        public void PackDouble(double value)
        {
            PackData(BitConverter.GetBytes(value));
        }
        /// <summary>
        /// 将一个字符串 byte 值打包。
        /// </summary>
        public void PackString(string value)
        {
            // The length prefix is the UTF-8 byte count, not the character count; strings of 65536
            // bytes or more get a wrapped prefix but all bytes are still written. A null string
            // throws.
            byte[] rawData = Encoding.UTF8.GetBytes(value);
            PackU16((ushort)rawData.Length);
            PackData(rawData);
        }
        /// <summary>
        /// 将一个 DateTime 结构体打包。
        /// </summary>
        public void PackDateTime(DateTime value)
        {
            // Stored as 8-byte ticks; the DateTime kind is not written.
            PackData(BitConverter.GetBytes(value.Ticks));
        }


        /// <summary>
        /// 将一个协议消息打包。(首个字段是 2 byte 的类型 ID)
        /// </summary>
        public void PackProtocolBase(ProtocolBase protocol, bool packID)
        {
            // Pack fills protocol.Data, so it must run before Data is copied.
            protocol.Pack(packID);
            PackData(protocol.Data);
        }
        public void PackProtocolBase(ProtocolBase protocol)
        {
            PackProtocolBase(protocol, true);
        }


        /// <summary>
        /// 将一个 byte 数组打包，前面是 2 byte 的数组长度。
        /// </summary>
        public void PackArray(byte[] values)
        {
            // Every array length prefix is a 16-bit count, so more than 65535 elements give a
            // wrapped count.
            PackU16((ushort)values.Length);
            PackData(values);
        }
        /// <summary>
        /// 将一个无符号的 16-bit byte 数组打包，前面是 2 byte 的数组长度。
        /// </summary>
        public void PackArray(ushort[] values)
        {
            PackU16((ushort)values.Length);
            for (int i = 0; i < values.Length; ++i)
            {
                ushort value = values[i];
                PackData(BitConverter.GetBytes(value));
            }
        }
        /// <summary>
        /// 将一个无符号的 32-bit byte 数组打包，前面是 2 byte 的数组长度。
        /// </summary>
        public void PackArray(uint[] values)
        {
            PackU16((ushort)values.Length);
            for (int i = 0; i < values.Length; ++i)
            {
                uint value = values[i];
                PackData(BitConverter.GetBytes(value));
            }
        }
        /// <summary>
        /// 将一个无符号的 64-bit byte 数组打包，前面是 2 byte 的数组长度。
        /// </summary>
        public void PackArray(ulong[] values)
        {
            PackU16((ushort)values.Length);
            for (int i = 0; i < values.Length; ++i)
            {
                ulong value = values[i];
                PackData(BitConverter.GetBytes(value));
            }
        }

        /// <summary>
        /// 将一个 8-bit byte 数组打包，前面是 2 byte 的数组长度。
        /// </summary>
        public void PackArray(sbyte[] values)
        {
            PackU16((ushort)values.Length);
            for (int i = 0; i < values.Length; ++i)
            {
                sbyte value = values[i];
                PackData(BitConverter.GetBytes((short)value), 1);
            }
        }
        /// <summary>
        /// 将一个 16-bit byte 数组打包，前面是 2 byte 的数组长度。
        /// </summary>
        public void PackArray(short[] values)
        {
            PackU16((ushort)values.Length);
            for (int i = 0; i < values.Length; ++i)
            {
                short value = values[i];
                PackData(BitConverter.GetBytes(value));
            }
        }
        /// <summary>
        /// 将一个 32-bit byte 数组打包，前面是 2 byte 的数组长度。
        /// </summary>
        public void PackArray(int[] values)
        {
            PackU16((ushort)values.Length);
            for (int i = 0; i < values.Length; ++i)
            {
                int value = values[i];
                PackData(BitConverter.GetBytes(value));
            }
        }
        /// <summary>
        /// 将一个 64-bit byte 数组打包，前面是 2 byte 的数组长度。
        /// </summary>
        public void PackArray(long[] values)
        {
            PackU16((ushort)values.Length);
            for (int i = 0; i < values.Length; ++i)
            {
                long value = values[i];
                PackData(BitConverter.GetBytes(value));
            }
        }

        /// <summary>
        /// 将一个 float 数组打包，前面是 2 byte 的数组长度。
        /// </summary>
        public void PackArray(float[] values)
        {
            PackU16((ushort)values.Length);
            for (int i = 0; i < values.Length; ++i)
            {
                float value = values[i];
                PackData(BitConverter.GetBytes(value));
            }
        }
        public void PackArray(double[] values)
        {
            PackU16((ushort)values.Length);
            for (int i = 0; i < values.Length; ++i)
            {
                double value = values[i];
                PackData(BitConverter.GetBytes(value));
            }
        }

        /// <summary>
        /// 将一个 string 数组打包，前面是 2 byte 的数组长度。
        /// </summary>
        public void PackArray(string[] values)
        {
            PackU16((ushort)values.Length);
            for (int i = 0; i < values.Length; ++i)
            {
                string value = values[i];
                PackString(value);
            }
        }
        /// <summary>
        /// 将一个 DateTime 数组打包，前面是 2 byte 的数组长度。
        /// </summary>
        public void PackArray(DateTime[] values)
        {
            PackU16((ushort)values.Length);
            for (int i = 0; i < values.Length; ++i)
            {
                DateTime value = values[i];
                PackDateTime(value);
            }
        }

        /// <summary>
        /// 将一个 协议 数组打包，前面是 2 byte 的数组长度。
        /// </summary>
        public void PackArray(ProtocolBase[] values)
        {
            PackU16((ushort)values.Length);
            for (int i = 0; i < values.Length; ++i)
            {
                var value = values[i];
                // Elements are written without their type ID, so the reader must already know the
                // element type.
                PackProtocolBase(value, false);
            }
        }


        /// <summary>
        /// 将一个 8-bit 的 bool 值打包到 byte 流。
        /// </summary>
        public void Pack_boolean(bool value)
        {
            PackBool(value);
        }


        /// <summary>
        /// 将一个无符号的 8-bit byte 值打包到 byte 流。
        /// </summary>
        public void Pack_byte(byte value)
        {
            PackU8(value);
        }
        /// <summary>
        /// 将一个无符号的 16-bit byte 值打包到 byte 流。
        /// </summary>
        public void Pack_ushort(ushort value)
        {
            PackU16(value);
        }
        /// <summary>
        /// 将一个无符号的 16-bit byte 值打包到 byte 流。
        /// </summary>
        public void Pack_uint16(ushort value)
        {
            PackU16(value);
        }
        /// <summary>
        /// 将一个无符号的 32-bit byte 值打包到 byte 流。
        /// </summary>
        public void Pack_uint(uint value)
        {
            PackU32(value);
        }
        /// <summary>
        /// 将一个无符号的 32-bit byte 值打包到 byte 流。
        /// </summary>
        public void Pack_uint32(uint value)
        {
            PackU32(value);
        }
        /// <summary>
        /// 将一个无符号的 64-bit byte 值打包到 byte 流。
        /// </summary>
        public void Pack_ulong(ulong value)
        {
            PackU64(value);
        }
        /// <summary>
        /// 将一个无符号的 64-bit byte 值打包到 byte 流。
        /// </summary>
        public void Pack_uint64(ulong value)
        {
            PackU64(value);
        }

        /// <summary>
        /// 将一个有符号的 8-bit byte 值打包到 byte 流。
        /// </summary>
        public void Pack_sbyte(sbyte value)
        {
            PackS8(value);
        }
        /// <summary>
        /// 将一个有符号的 16-bit byte 值打包到 byte 流。
        /// </summary>
        public void Pack_short(short value)
        {
            PackS16(value);
        }
        /// <summary>
        /// 将一个有符号的 16-bit byte 值打包到 byte 流。
        /// </summary>
        public void Pack_int16(short value)
        {
            PackS16(value);
        }
        /// <summary>
        /// 将一个有符号的 32-bit byte 值打包到 byte 流。
        /// </summary>
        public void Pack_int(int value)
        {
            PackS32(value);
        }
        /// <summary>
        /// 将一个有符号的 32-bit byte 值打包到 byte 流。
        /// </summary>
        public void Pack_int32(int value)
        {
            PackS32(value);
        }
        /// <summary>
        /// 将一个有符号的 64-bit byte 值打包到 byte 流。
        /// </summary>
        public void Pack_long(long value)
        {
            PackS64(value);
        }
        /// <summary>
        /// 将一个有符号的 64-bit byte 值打包到 byte 流。
        /// </summary>
        public void Pack_int64(long value)
        {
            PackS64(value);
        }

        /// <summary>
        /// 将一个 float 值打包到 byte 流。
        /// </summary>
        public void Pack_float(float value)
        {
            PackFloat(value);
        }
        /// <summary>
        /// 将一个 float 值打包到 byte 流。
        /// </summary>
        public void Pack_single(float value)
        {
            PackFloat(value);
        }
        /// <summary>
        /// 将一个 double 值打包到 byte 流。
        /// </summary>
        public void Pack_double(double value)
        {
            PackDouble(value);
        }

        /// <summary>
        /// 将一个字符串 byte 值打包到 byte 流。
        /// </summary>
        public void Pack_string(string value)
        {
            PackString(value);
        }
        /// <summary>
        /// 将一个 DateTime 结构体打包到 byte 流。
        /// </summary>
        public void Pack_datetime(DateTime value)
        {
            PackDateTime(value);
        }
    }
}
