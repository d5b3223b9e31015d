/*
 * Computes a lowercase hex digest of a file's contents using MD5, SHA-1 or SHA-512, as chosen by
 * HashType. HashFile opens the file read-only and streams it through the chosen algorithm. It then
 * passes the digest bytes to MakeHashString, which formats them as text.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Windows.Forms;
namespace UpdateMaker.Utils
{
    public enum HashType
    {
        MD5,
        SHA1,
        SHA512,
    }
    public static class Hasher
    {
        public static string HashFile(string filePath, HashType algo)
        {
            // A missing file yields a message ending in a fresh Guid. The text therefore differs
            // on every call and never equals another result or a real digest.
            if (!File.Exists(filePath))
                return "not exist file " + filePath + " " + Guid.NewGuid();
            try
            {
                switch (algo)
                {
                    case HashType.MD5:
                        using (FileStream fileStreamMD5 =
                            new FileStream(filePath, FileMode.Open, FileAccess.Read))
                        {
                            using (MD5 md5 = MD5.Create())
                            {
                                var md5hashs = md5.ComputeHash(fileStreamMD5);
                                return MakeHashString(md5hashs);
                            }
                        }
                    case HashType.SHA1:
                        using (FileStream fileStreamSHA1 =
                            new FileStream(filePath, FileMode.Open, FileAccess.Read))
                        {
                            using (SHA1 sha1 = SHA1.Create())
                            {
                                var sha1hashs = sha1.ComputeHash(fileStreamSHA1);
                                return MakeHashString(sha1hashs);
                            }
                        }
                    case HashType.SHA512:
                        using (FileStream fileStreamMD5 =
                            new FileStream(filePath, FileMode.Open, FileAccess.Read))
                        {
                            using (SHA512 sha512 = SHA512.Create())
                            {
                                var sha512hashs = sha512.ComputeHash(fileStreamMD5);
                                return MakeHashString(sha512hashs);
                            }
                        }
                    // A value outside the three listed algorithms gives an empty string, the same
                    // result as a failed read.
                    default:
                        return "";
                }
            }
            catch (Exception ex)
            {
                // An error while opening or reading the file is shown in a modal message box,
                // which blocks until dismissed. The method then returns an empty string.
                MessageBox.Show(ex.ToString() + "\n:" + filePath);
                return "";
            }
        }
        /// <summary>
        /// Each byte becomes two hex digits, so 0x0A gives "0a". MD5, SHA-1 and SHA-512 digests
        /// therefore give 32, 40 and 128 characters.
        /// </summary>
        private static string MakeHashString(byte[] hash)
        {
            System.Text.StringBuilder strB = new System.Text.StringBuilder();
            foreach (byte h in hash)
                strB.Append(h.ToString("x2").ToLower());
            return strB.ToString();
        }
    }
}
