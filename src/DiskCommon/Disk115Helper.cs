using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Serialization;
using HouseClient;
using HouseCommon;

namespace DiskCommon
{
    /// <summary>
    /// 云盘房源包
    /// </summary>
    public static class Disk115Helper
    {
        /// <summary>
        /// 当前用户用云盘保存房源
        /// </summary>
        public static bool Enabled
        {
            get { return HouseGlobal.CurrentUser != null && HouseGlobal.CurrentUser.SaveModel == HouseSaveMode.CouldDisk; }
        }

        /// <summary>
        /// 房源包里的房源数据（EncrypHouseDataHelper.GetHouseDataXml 写的 DES 加密的 XML）转成房源；读不出时为 null
        /// </summary>
        public static HouseData Parse(byte[] buf)
        {
            try
            {
                // 与 EncrypHouseDataHelper.GetHouseDataXml 加密用的密钥相同（DESFileHelper：取前 8 字节作密钥和向量）
                byte[] k = new byte[8];
                byte[] kb = Encoding.UTF8.GetBytes("ENCRYPTION_KEY_PLACEHOLDER");
                Array.Copy(kb, k, Math.Min(kb.Length, k.Length));
                using (var des = new DESCryptoServiceProvider())
                using (ICryptoTransform t = des.CreateDecryptor(k, k))
                {
                    byte[] xml = t.TransformFinalBlock(buf, 0, buf.Length);
                    using (MemoryStream ms = new MemoryStream(xml))
                    {
                        return (HouseData)new XmlSerializer(typeof(HouseData)).Deserialize(ms);
                    }
                }
            }
            catch (Exception ex)
            {
                DiskLogManager.Error("Disk115Helper.Parse", ex);
                return null;
            }
        }
    }
}
