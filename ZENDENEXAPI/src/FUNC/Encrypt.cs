using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace ZENDENEX.FUNC
{
    /// <summary>
    /// 加密解密
    /// </summary>
    public static class Encrypt
    {
        #region MD5
        private static readonly int[] shifts =
        {
            7, 12, 17, 22, 7, 12, 17, 22, 7, 12, 17, 22, 7, 12, 17, 22,
            5, 9, 14, 20, 5, 9, 14, 20, 5, 9, 14, 20, 5, 9, 14, 20,
            4, 11, 16, 23, 4, 11, 16, 23, 4, 11, 16, 23, 4, 11, 16, 23,
            6, 10, 15, 21, 6, 10, 15, 21, 6, 10, 15, 21, 6, 10, 15, 21
        };

        private static readonly uint[] sines = MakeSines();

        private static uint[] MakeSines()
        {
            uint[] k = new uint[64];
            for (int i = 0; i < 64; i++)
            {
                k[i] = (uint)(long)Math.Floor(Math.Abs(Math.Sin(i + 1)) * 4294967296.0);
            }
            return k;
        }

        /// <summary>
        /// MD5 of the text's UTF-8 bytes as 32 lower-case hex digits. Written out here, as the
        /// phone's class library has no MD5 class.
        /// </summary>
        public static string MD5(string text)
        {
            byte[] message = Encoding.UTF8.GetBytes(text ?? string.Empty);
            // Padding: a 1 bit, zeros up to 56 bytes mod 64, then the bit length, little-endian.
            int length = ((message.Length + 8) / 64 + 1) * 64;
            byte[] data = new byte[length];
            Array.Copy(message, data, message.Length);
            data[message.Length] = 0x80;
            ulong bits = (ulong)message.Length * 8;
            for (int i = 0; i < 8; i++)
            {
                data[length - 8 + i] = (byte)(bits >> (8 * i));
            }

            uint a0 = 0x67452301, b0 = 0xefcdab89, c0 = 0x98badcfe, d0 = 0x10325476;
            uint[] m = new uint[16];
            for (int offset = 0; offset < length; offset += 64)
            {
                for (int i = 0; i < 16; i++)
                {
                    m[i] = BitConverter.ToUInt32(data, offset + i * 4);
                }
                uint a = a0, b = b0, c = c0, d = d0;
                for (int i = 0; i < 64; i++)
                {
                    uint f;
                    int g;
                    if (i < 16)
                    {
                        f = (b & c) | (~b & d);
                        g = i;
                    }
                    else if (i < 32)
                    {
                        f = (d & b) | (~d & c);
                        g = (5 * i + 1) % 16;
                    }
                    else if (i < 48)
                    {
                        f = b ^ c ^ d;
                        g = (3 * i + 5) % 16;
                    }
                    else
                    {
                        f = c ^ (b | ~d);
                        g = (7 * i) % 16;
                    }
                    uint sum = a + f + sines[i] + m[g];
                    a = d;
                    d = c;
                    c = b;
                    b = b + ((sum << shifts[i]) | (sum >> (32 - shifts[i])));
                }
                a0 += a;
                b0 += b;
                c0 += c;
                d0 += d;
            }

            StringBuilder hex = new StringBuilder();
            foreach (uint word in new uint[] { a0, b0, c0, d0 })
            {
                foreach (byte x in BitConverter.GetBytes(word))
                {
                    hex.Append(x.ToString("x2"));
                }
            }
            return hex.ToString();
        }
        #endregion

        /// <summary>
        /// Base64 to UTF-8 text; text that is not Base64 gives an empty string.
        /// </summary>
        public static string DecodeBase64(string base64)
        {
            try
            {
                byte[] bytes = Convert.FromBase64String(base64);
                return Encoding.UTF8.GetString(bytes, 0, bytes.Length);
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// AES (CBC, PKCS7) of the text's UTF-8 bytes, as Base64. Key and IV are derived from key
        /// with Rfc2898DeriveBytes (salt: the UTF-8 bytes of secretKey, 1000 rounds of SHA-1): the
        /// first 32 bytes are the key, the next 16 the IV.
        /// </summary>
        public static string EncryptAES(string plainText, string key, string secretKey)
        {
            using (Rfc2898DeriveBytes derive = new Rfc2898DeriveBytes(key, Encoding.UTF8.GetBytes(secretKey), 1000, HashAlgorithmName.SHA1))
            using (Aes aes = Aes.Create())
            {
                aes.Key = derive.GetBytes(32);
                aes.IV = derive.GetBytes(16);
                using (MemoryStream ms = new MemoryStream())
                {
                    using (CryptoStream cs = new CryptoStream(ms, aes.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        byte[] plain = Encoding.UTF8.GetBytes(plainText);
                        cs.Write(plain, 0, plain.Length);
                    }
                    return Convert.ToBase64String(ms.ToArray());
                }
            }
        }
    }
}
