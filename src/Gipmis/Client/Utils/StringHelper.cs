using System.Text;

namespace Gipmis.Client.Utils
{
    public static class StringHelper
    {
        /// <summary>
        /// 每个字节两位大写十六进制，如 {0x1F, 0xA0} 为 "1FA0"
        /// </summary>
        public static string ToHexString(byte[] bytes)
        {
            StringBuilder sb = new StringBuilder(bytes.Length * 2);
            foreach (byte b in bytes)
            {
                sb.Append(b.ToString("X2"));
            }
            return sb.ToString();
        }
    }
}
