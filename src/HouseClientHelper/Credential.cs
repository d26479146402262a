/*
 * Packs the current user's id and password as u=…&p=…, AES-encrypts the string with a fixed key
 * and URL-encodes it; TryDecode decrypts such a string and parses both fields back.
 */
using HouseClient;
using System.Web;

namespace HouseClientHelper
{
    public class Credential
    {
        //原文用于前台验证
        public static string Encode()
        {
            string data = string.Format("u={0}&p={1}", HouseGlobal.CurrentUser.UserId, HouseGlobal.CurrentUser.Password);
            data = AESHelper.Encode(data, "YOUR_AES_KEY");
            data = HttpUtility.UrlEncode(data);
            return data;
        }

        /// <summary>
        /// Returns true only when the decrypted text yields an integer between u= and &amp; and a
        /// password after p=, e.g. u=12&amp;p=abc gives 12 and abc; no URL decoding happens here.
        /// </summary>
        public static bool TryDecode(string c, out int userId, out string password)
        {
            bool rs = false;
            userId = 0;
            password = string.Empty;
            if (!string.IsNullOrEmpty(c))
            {
                c = AESHelper.Decode(c, "YOUR_AES_KEY");

                string tmp = string.Empty;
                if (CrawlHelper.TrySubString1(c, "u=", "&", ref tmp) && int.TryParse(tmp, out userId)
                    && CrawlHelper.TrySubString1(c, "p=", "", ref password))
                {
                    rs = true;
                }
            }
            return rs;
        }

    }
}
