/*
 * Hashes files into lowercase hex strings for package file lists, and parses and compares
 * System.Version values.
 */
using System;
using System.Linq;

using System.Security.Cryptography;
using System.Text;

namespace UpdateMaker.Utils
{
    /// <summary>
    /// 计算文件哈希值
    /// </summary>
    public static class Hasher
    {
        /// <summary>
        /// 计算文件的哈希值
        /// </summary>
        /// <param name="filePath">文件的绝对路径</param>
        /// <param name="algo">算法</param>
        /// <returns>计算所得的值</returns>
        public static string HashFile(string filePath, HashType algo)
        {
            // A missing file yields a text with a fresh Guid instead of a hash, so two missing
            // files never compare equal to each other or to a real hash.
            if (!System.IO.File.Exists(filePath)) return "not exist file " + filePath + " " + Guid.NewGuid();
            try
            {
                switch (algo)
                {
                    //计算MD5
                    case HashType.MD5:
                        using (System.IO.FileStream input = new System.IO.FileStream(filePath, System.IO.FileMode.Open, System.IO.FileAccess.Read))
                        using (var hash = MD5.Create())
                        {
                            return MakeHashString(hash.ComputeHash(input));
                        }
                    case HashType.SHA1:
                        using (System.IO.FileStream input = new System.IO.FileStream(filePath, System.IO.FileMode.Open, System.IO.FileAccess.Read))
                        using (var hash = SHA1.Create())
                        {
                            return MakeHashString(hash.ComputeHash(input));
                        }

                    case HashType.SHA512:
                        using (System.IO.FileStream input = new System.IO.FileStream(filePath, System.IO.FileMode.Open, System.IO.FileAccess.Read))
                        using (var hash = SHA512.Create())
                        {
                            return MakeHashString(hash.ComputeHash(input));
                        }
                    // Any other HashType value gives "", the same result as a failed read below.
                    default:
                        return "";
                }
            }
            catch (Exception e)
            {
                // Read or hashing errors show the exception in a message box and return "", so
                // callers get an empty hash rather than an exception.
                System.Windows.Forms.MessageBox.Show(e.ToString() + "\n:" + filePath);
                return "";
            }
        }

        /// <summary>
        /// 将二进制的哈希值计算成字符串
        /// </summary>
        /// <param name="hash">源</param>
        /// <returns>字符串</returns>
        private static string MakeHashString(byte[] hash)
        {
            var sb = new System.Text.StringBuilder();

            // Two hex digits per byte: an MD5 gives 32 characters, SHA1 gives 40 and SHA512 gives
            // 128.
            foreach (var b in hash) sb.Append(b.ToString("x2").ToLower());

            return sb.ToString();
        }

    }
    public static class VersionUtils
    {
        /// <summary>
        /// Returns null when strver is null, empty or not a valid version: "1.2.3" parses, but
        /// "1.x" gives null.
        /// </summary>
        public static Version ParseString(string strver)
        {
            Version outver;
            Version.TryParse(strver, out outver);
            return outver;
        }
        /// <summary>
        /// 必须保证Major，Minor相同才算兼容
        /// </summary>
        public static bool IsVersionCompatible(this Version left, Version right)
        {
            // Build and revision are ignored: 1.2.3 and 1.2.9 are compatible, but 1.2 and 1.3 are
            // not.
            if (left.Minor == right.Minor && left.Major == right.Major)
                return true;
            return false;
        }
    }
}
