using System;
using System.Security.Cryptography;
using System.Text;

namespace HouseClient
{
    /// <summary>
    /// AES 加密、解密文本（密钥由调用方给出）
    /// </summary>
    public static class AESHelper
    {
        /// <summary>
        /// 加密，返回 Base64
        /// </summary>
        public static string Encode(string text, string key)
        {
            using (Aes aes = Create(key))
            using (ICryptoTransform t = aes.CreateEncryptor())
            {
                byte[] buf = Encoding.UTF8.GetBytes(text);
                return Convert.ToBase64String(t.TransformFinalBlock(buf, 0, buf.Length));
            }
        }

        /// <summary>
        /// 解密 Encode 的结果
        /// </summary>
        public static string Decode(string text, string key)
        {
            using (Aes aes = Create(key))
            using (ICryptoTransform t = aes.CreateDecryptor())
            {
                byte[] buf = Convert.FromBase64String(text);
                return Encoding.UTF8.GetString(t.TransformFinalBlock(buf, 0, buf.Length));
            }
        }

        /// <summary>
        /// 密钥取 UTF8 字节，不足 32 字节补 0；向量为密钥的前 16 字节
        /// </summary>
        private static Aes Create(string key)
        {
            byte[] k = new byte[32];
            byte[] kb = Encoding.UTF8.GetBytes(key);
            Array.Copy(kb, k, Math.Min(kb.Length, k.Length));
            byte[] iv = new byte[16];
            Array.Copy(k, iv, 16);
            Aes aes = Aes.Create();
            aes.Key = k;
            aes.IV = iv;
            return aes;
        }
    }
}
