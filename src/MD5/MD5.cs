/*
 * Gives the MD5 fingerprint of a string value: set Value, read FingerPrint (the digest of the
 * value's UTF-8 bytes as 32 lower-case hex digits). The framework's MD5 does the hashing.
 */
using System;
using System.Text;

namespace MD5
{
    public class MD5
    {
        public string Value { get; set; }

        public string FingerPrint
        {
            get { return Convert.ToHexStringLower(System.Security.Cryptography.MD5.HashData(Encoding.UTF8.GetBytes(Value))); }
        }
    }
}
