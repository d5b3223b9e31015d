using System;
using System.Text;

namespace Dorvitec.Core
{
    /// <summary>
    /// Base64 of the UTF-8 text: the stored form of the password and of the hardware ID.
    /// </summary>
    public static class UBase64
    {
        public static string Encrypt(this string text)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
        }

        public static string Decrypt(this string text)
        {
            return Encoding.UTF8.GetString(Convert.FromBase64String(text));
        }
    }
}
