/*
 * Encrypts a byte buffer with DES using a key built from the caller's string; the UTF-8 bytes are
 * cut or zero-padded to exactly 8.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace HouseCommon
{
    /// <summary>
    /// DES 加密文件内容（密钥由调用方给出）
    /// </summary>
    public static class DESFileHelper
    {
        /// <summary>
        /// 加密；密钥和向量取密钥 UTF8 字节的前 8 字节（不足补 0）
        /// </summary>
        public static byte[] EncryptFile(byte[] buf, string key)
        {
            // The array starts as eight zero bytes, so a key shorter than 8 UTF-8 bytes keeps
            // zeros in its tail; for example, a 3-byte key fills bytes 0–2 and leaves 3–7 at zero.
            byte[] k = new byte[8];
            byte[] kb = Encoding.UTF8.GetBytes(key);
            Array.Copy(kb, k, Math.Min(kb.Length, k.Length));
            using (var des = new DESCryptoServiceProvider())
            using (ICryptoTransform t = des.CreateEncryptor(k, k))
            {
                // With the provider's default CBC mode and PKCS7 padding, the output is the input
                // rounded up to the next multiple of 8; for example, 10 bytes become 16, and 16
                // bytes become 24.
                return t.TransformFinalBlock(buf, 0, buf.Length);
            }
        }
    }
}
