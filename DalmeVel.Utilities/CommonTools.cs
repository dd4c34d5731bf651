/*
 * Computes a short MD5 digest as hex text.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace DalmeVel.Utilities
{
    public static class CommonTools
    {
        /// <summary>
        /// 16位MD5：取32位MD5十六进制串的中间16位（第5到第12字节）。
        /// </summary>
        public static string MD5Encrypt16(string value, Encoding encoding)
        {
            using (MD5 md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(encoding.GetBytes(value));
                // Bytes 4 to 11 of the 16-byte hash become 16 uppercase hex digits once the dashes
                // BitConverter inserts are removed.
                return BitConverter.ToString(hash, 4, 8).Replace("-", string.Empty);
            }
        }
    }
}
