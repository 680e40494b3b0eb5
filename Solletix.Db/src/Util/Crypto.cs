/*
 * Hashes UTF-8 text with MD5 into a lower-case hex string, and checks a password by hashing it and
 * comparing the result with a stored hash.
 */
using System.Security.Cryptography;
using System.Text;

namespace Solletix.Util
{
    public static class Crypto
    {
        /// <summary>
        /// Returns the MD5 hash of the UTF-8 text as 32 lower-case hex digits.
        /// </summary>
        public static string Md5(string text)
        {
            using (MD5 md5 = MD5.Create())
            {
                StringBuilder hash = new StringBuilder();
                foreach (byte b in md5.ComputeHash(Encoding.UTF8.GetBytes(text)))
                {
                    // "x2" pads each byte to two lower-case hex digits, so byte 10 becomes "0a".
                    hash.Append(b.ToString("x2"));
                }
                return hash.ToString();
            }
        }

        public static bool ValidateMd5(string password, string hash)
        {
            // String equality is ordinal and case-sensitive, so a stored hash in upper case never
            // matches.
            return Md5(password) == hash;
        }
    }
}
