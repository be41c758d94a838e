using System;
using System.Text;

namespace Utility
{
    /// <summary>
    /// Int32 and string fields of the network messages, in BitConverter's byte order.
    /// </summary>
    public class ByteUtil
    {
        public static int bytesToint32(byte[] bytes)
        {
            return BitConverter.ToInt32(bytes, 0);
        }

        public static int bytesToint32(byte[] bytes, int startIndex)
        {
            return BitConverter.ToInt32(bytes, startIndex);
        }

        public static byte[] int32Tobytes(int value)
        {
            return BitConverter.GetBytes(value);
        }

        public static byte[] string2bytes(string str)
        {
            return Encoding.UTF8.GetBytes(str);
        }

        /// <summary>
        /// Decodes bytes[start] up to, not including, bytes[end].
        /// </summary>
        public static string bytes2string(byte[] bytes, int start, int end)
        {
            return Encoding.UTF8.GetString(bytes, start, end - start);
        }
    }
}
