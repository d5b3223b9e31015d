using System;

namespace SensorControl.Common
{
    /// <summary>
    /// Multi-byte readers take the most significant byte first, and throw IndexOutOfRangeException
    /// when startIndex + len runs past data.
    /// </summary>
    public static class TypeChange
    {
      
        /// <summary>
        /// 高位字节被最先发送
        /// 字节数组转换成int型数据
        /// </summary>
        /// <param name="data"></param> 字节数组
        /// <param name="startIndex"></param> 起始index
        /// <param name="len"></param> 转换为int的字节长度
        /// <returns></returns>   int
        public static int BytesToInt32(byte[] data, int startIndex, int len)
        {
            int result = 0;
            
            for (int i = startIndex; i < startIndex + len; i++)
            {
                // Weight is 256^(bytes remaining after i), so {0x01,0x02} gives 1*256 + 2 = 258.
                // Four bytes with a top byte of 0x80 or more overflow int and wrap negative;
                // Math.Pow goes through double before the cast.
                int temp = data[i] * (int)Math.Pow(256, startIndex + len - i - 1);
                result += temp;
            }
            return result;
        }
        /// <summary>
        /// 高位字节被最先发送
        /// 字节数组转换成uint64型数据
        /// </summary>
        /// <param name="data">字节数组</param>
        /// <param name="startIndex">起始位</param>
        /// <param name="len">转换为ulong的字节长度</param>
        /// <returns></returns>
        public static UInt64 BytesToUlong(byte[] data, int startIndex, int len)
        {
            UInt64 result = 0;
            
            for (int i = startIndex; i < startIndex + len; i++)
            {
                // Each byte shifts earlier ones up by 8 bits; with len over 8 the leading bytes
                // fall off the top.
                result <<= 0x8;
                result |= data[i];
            }
            return result;
        }
        /// <summary>
        /// 高位字节被最先发送
        /// 字节数组转换成uint32型数据
        /// </summary>
        /// <param name="data">字节数组</param>
        /// <param name="startIndex">起始位</param>
        /// <param name="len">转换为uint的字节长度</param>
        /// <returns></returns>
        public static uint BytesToUInt32(byte[] data, int startIndex, int len)
        {
            uint result = 0;

            for (int i = startIndex; i < startIndex + len; i++)
            {
                // With len over 4 only the last four bytes remain in the result.
                result <<= 0x8;
                result |= data[i];
            }
            return result;
        }
        /// <summary>
        /// 高位字节被首先发送
        /// 两个字节转换为short型数据
        /// </summary>
        /// <param name="data">字节数组</param>
        /// <param name="startIndex">起始index</param>
        /// <returns></returns>
        public static short TwoBytesToInt16(byte[] data,  int startIndex)
        {
            short result = 0;
            // The sum is 0..65535 as int; the cast to short makes values of 0x8000 and up
            // negative, so {0xFF,0xFE} gives -2.
            result += (short)(data[startIndex] * 0x100 + data[startIndex + 1]);
            return result;

        }
        /// <summary>
        /// 高位字节被首先发送
        /// 两个字节转换为ushort型数据
        /// </summary>
        /// <param name="data"></param> 字节数组
        /// <param name="startIndex"></param>  起始index
        /// <returns></returns>              ushort
        public static ushort TwoBytesToUInt16(byte[] data, int startIndex)
        {
            UInt16 result = 0;
            result += (ushort)(data[startIndex] * 0x100 + data[startIndex + 1]);
            return result;
        }
        /// <summary>
        /// 高位字节被首先发送
        /// 两个字节转换为int型数据
        /// </summary>
        /// <param name="data"></param> 字节数组
        /// <param name="startIndex"></param>  起始index
        /// <returns></returns>              int
        public static int TwoBytesToInt32(byte[] data, int startIndex)
        {
            int result = 0;
            // No sign handling here: {0xFF,0xFE} gives 65534, unlike TwoBytesToInt16.
            result += (data[startIndex] * 0x100 + data[startIndex + 1]);
            return result;
        }
        /// <summary>
        /// 将单字节ASCII十六进制字符转换成整数
        /// </summary>
        /// <param name="c"></param> ASCII字符
        /// <returns></returns>  整数
        public static int CharToInt(char c)
        {
            int result = 0;

            // Lowercase 'a'-'f' and any other character give 0, not an error.
            if (c >= '0' && c <= '9') result = c - '0';
            else if (c >= 'A' && c <= 'F') result = c - 'A' + 0xa;
            return result;
        }
        /// <summary>
        /// 字符串空格隔开转换成16进制字节
        /// </summary>
        /// <param name="str"></param> ASCII字符
        /// <returns></returns>  byte[]
        public static byte[] StringToBytes(string str)
        {
            str = str.Replace(" ", "");
            int sLen = str.Length;
            byte[] retArrayByte = new byte[sLen / 2];
            // Odd-length input, after spaces are removed, gives an empty array rather than an
            // exception; empty input also gives an empty array.
            if (sLen % 2 == 1) return new byte[0];
            for (int m = 0; m < sLen; m += 2)
            {
                string cRet = str.Substring(m, 2);
                // Each pair is parsed as base 16 ("1A" gives 26); a non-hex pair throws
                // FormatException.
                retArrayByte[m / 2] = Convert.ToByte(Convert.ToInt32(cRet, 16));
            }

            return retArrayByte;
        }


    }
}
