// Stand-in for xxtea-dotnet (Xxtea): XXTEA (Corrected Block TEA) encryption of UTF-8 text, Base64 out.
using System;
using System.Text;

namespace Xxtea
{
    public static class XXTEA
    {
        const uint Delta = 0x9E3779B9;

        /// <summary>
        /// The text's UTF-8 bytes are packed little-endian into 32-bit words, zero padded, with
        /// the byte count as one more word; the key's UTF-8 bytes are cut or zero padded to 16.
        /// Empty text gives an empty string.
        /// </summary>
        public static string EncryptToBase64String(string data, string key)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(data);
            if (bytes.Length == 0)
            {
                return string.Empty;
            }
            uint[] v = new uint[(bytes.Length + 3) / 4 + 1];
            for (int i = 0; i < bytes.Length; i++)
            {
                v[i >> 2] |= (uint)bytes[i] << ((i & 3) << 3);
            }
            v[v.Length - 1] = (uint)bytes.Length;

            byte[] keyBytes = new byte[16];
            byte[] given = Encoding.UTF8.GetBytes(key);
            Array.Copy(given, keyBytes, Math.Min(given.Length, 16));
            uint[] k = new uint[4];
            for (int i = 0; i < 16; i++)
            {
                k[i >> 2] |= (uint)keyBytes[i] << ((i & 3) << 3);
            }

            Encrypt(v, k);

            byte[] result = new byte[v.Length * 4];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = (byte)(v[i >> 2] >> ((i & 3) << 3));
            }
            return Convert.ToBase64String(result);
        }

        /// <summary>
        /// 6 + 52 / n rounds over n (at least 2) words, each word mixed with both neighbours.
        /// </summary>
        static void Encrypt(uint[] v, uint[] k)
        {
            int n = v.Length;
            int rounds = 6 + 52 / n;
            uint sum = 0;
            uint z = v[n - 1];
            uint y;
            while (rounds-- > 0)
            {
                sum += Delta;
                uint e = (sum >> 2) & 3;
                int p;
                for (p = 0; p < n - 1; p++)
                {
                    y = v[p + 1];
                    z = v[p] += Mix(sum, y, z, p, e, k);
                }
                y = v[0];
                z = v[n - 1] += Mix(sum, y, z, p, e, k);
            }
        }

        static uint Mix(uint sum, uint y, uint z, int p, uint e, uint[] k)
        {
            return (((z >> 5) ^ (y << 2)) + ((y >> 3) ^ (z << 4))) ^ ((sum ^ y) + (k[(p & 3) ^ e] ^ z));
        }
    }
}
