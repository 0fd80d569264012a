// Stand-in for the Paytm checksum library (no package is served for net48): signs a request
// body with the merchant key. Own scheme, not the vendor's: a random 4-character salt, then
// Base64 of the salt followed by HMAC-SHA256(key, body + "|" + salt).
using System;
using System.Security.Cryptography;
using System.Text;

namespace Paytm
{
    public static class Checksum
    {
        const string SaltChars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";

        public static string generateSignature(string body, string key)
        {
            byte[] random = new byte[4];
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create()) rng.GetBytes(random);
            StringBuilder salt = new StringBuilder();
            foreach (byte b in random) salt.Append(SaltChars[b % SaltChars.Length]);
            return generateSignature(body, key, salt.ToString());
        }

        static string generateSignature(string body, string key, string salt)
        {
            using (HMACSHA256 hmac = new HMACSHA256(Encoding.UTF8.GetBytes(key)))
            {
                byte[] hash = hmac.ComputeHash(Encoding.UTF8.GetBytes(body + "|" + salt));
                byte[] signed = new byte[salt.Length + hash.Length];
                Encoding.ASCII.GetBytes(salt, 0, salt.Length, signed, 0);
                Buffer.BlockCopy(hash, 0, signed, salt.Length, hash.Length);
                return Convert.ToBase64String(signed);
            }
        }
    }
}
