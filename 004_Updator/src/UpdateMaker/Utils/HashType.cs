/*
 * Enumerates three hash algorithm choices: MD5, SHA1 and SHA512.
 */
using System.Security.Cryptography;

namespace UpdateMaker.Utils
{
    public enum HashType
    {
        MD5,
        SHA1,
        SHA512,
    }
}
