/*
 * Packs a HouseData and its local image files into one XML document, and reads such a document
 * back into a HouseData with images stored on disk. GetHouseDataXml XML-serializes the HouseData,
 * encrypts the bytes with DESFileHelper, and writes them as a BinHex "data" element. It then
 * writes one "img" element holding the raw bytes and name of each image whose local file exists.
 * ParseHouseData walks the same layout: the "data" bytes go to Disk115Helper.Parse, and each later
 * "img" is written into a fresh folder under the city temp directory and sorted into one of three
 * image lists. Every blob carries a "len" attribute, which ParseCurBuffer uses to size its buffer.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using HouseCommon;
using System.IO;
using HouseClient;
using System.Xml.Serialization;

namespace DiskCommon
{
    /// <summary>
    /// 加密的房源数据辅助类
    /// </summary>
    public class EncrypHouseDataHelper
    {
        /// <summary>
        /// 处理文本
        /// </summary>
        /// <param name="xtr"></param>
        /// <returns></returns>
        static byte[] ParseCurBuffer(XmlTextReader xtr)
        {
            // The "len" attribute must hold the exact byte count written by GetHouseDataXml;
            // int.Parse throws if it is missing or not a number.
            int len = int.Parse(xtr.GetAttribute("len"));
            byte[] buf = new byte[len];
            xtr.ReadBinHex(buf, 0, buf.Length);
            return buf;
        }
        /// <summary>
        /// 数据转换成房源信息
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        public static HouseClient.HouseData ParseHouseData(byte[] bytes, out string path)
        {
            path = null;
            HouseClient.HouseData houseData = null;
            // Image files are numbered from 1 in document order, so two images with the same
            // stored name still get distinct files, such as "1_a.jpg" and "2_a.jpg".
            int imgIndex = 0;

            using (System.IO.MemoryStream ms = new System.IO.MemoryStream(bytes))
            {
                using (XmlTextReader xtr = new XmlTextReader(ms))
                {
                    // A null resolver stops the reader from fetching any external resource the
                    // document refers to.
                    xtr.XmlResolver = null;
                    string tempPath = System.IO.Path.Combine(CityManager.CurrentPath, "temp");
                    // Throws XmlException unless the first element is "root".
                    xtr.ReadStartElement("root");
                    while (xtr.Read())
                    {
                        // Elements are matched by name at any depth, so the "housedata" wrapper
                        // matches no case and is passed over.
                        string name = xtr.Name;
                        switch (name)
                        {
                            case "data":
                                byte[] buf = ParseCurBuffer(xtr);
                                // If Parse returns null, houseData stays null and every later
                                // "img" element is ignored.
                                houseData = Disk115Helper.Parse(buf);
                                if (houseData != null)
                                {
                                    // Image lists from the parsed data are emptied, because only
                                    // the images carried as "img" elements in this document are
                                    // kept.
                                    if (houseData.Images != null) houseData.Images.Clear();
                                    else houseData.Images = new List<HouseImage>();
                                    if (houseData.HouseTypeImages != null) houseData.HouseTypeImages.Clear();
                                    else houseData.HouseTypeImages = new List<HouseImage>();
                                    if (houseData.AreaImages != null) houseData.AreaImages.Clear();
                                    else houseData.AreaImages = new List<HouseImage>();

                                    // Each parse gets its own 32-hex-digit folder. It is created
                                    // only when the first image arrives, so with no images the
                                    // returned path names a folder that does not exist.
                                    path = System.IO.Path.Combine(tempPath, Guid.NewGuid().ToString("N"));
                                }
                                break;
                            case "img":
                                if (houseData != null)
                                {
                                    imgIndex++;
                                    // Path.GetFileName strips any directory part of the stored
                                    // name, so the file always lands directly in the new folder.
                                    string fileName = imgIndex.ToString() + "_" + Path.GetFileName(xtr.GetAttribute("name"));
                                    byte[] imgData = ParseCurBuffer(xtr);
                                    if (!Directory.Exists(path)) Directory.CreateDirectory(path);
                                    string filePath = Path.Combine(path, fileName);
                                    File.WriteAllBytes(filePath,imgData);
                                    //不知道是什么类型的图片
                                    HouseImage img = new HouseImage();
                                    // The list is chosen from the file name. A name containing 小区
                                    // goes to AreaImages, otherwise one containing 户型 goes to
                                    // HouseTypeImages, and any other name goes to Images; a name
                                    // with both words counts as an area image.
                                    img.LocalImage = filePath;
                                    //判断图集类型
                                    if (fileName.Contains("小区"))
                                    {
                                        img.ImageType = HouseImageEnum.Area;
                                        houseData.AreaImages.Add(img);
                                    }
                                    else if (fileName.Contains("户型"))
                                    {
                                        img.ImageType = HouseImageEnum.House;
                                        houseData.HouseTypeImages.Add(img);
                                    }
                                    else
                                    {
                                        img.ImageType = HouseImageEnum.Normal;
                                        houseData.Images.Add(img);
                                    }
                                }
                                break;
                        }
                    }
                }
            }

            return houseData;

        }
        /// <summary>
        /// 获取加密文件的数据
        /// </summary>
        /// <param name="d"></param>
        /// <returns></returns>
        public static byte[] GetHouseDataXml(HouseData d)
        {
            // A null HouseData gives null, not an empty document.
            if (d == null) return null;

            using (System.IO.MemoryStream ms = new System.IO.MemoryStream(128000))
            {
                XmlTextWriter xtw = new XmlTextWriter(ms, Encoding.UTF8);
                xtw.WriteStartDocument();
                xtw.WriteStartElement("root");
                xtw.WriteStartElement("housedata");

                HouseData data = d;
                List<HouseImage> imgs = data.AllImagesWithoutDefault;
                //房源信息
                xtw.WriteStartElement("data");
                byte[] buf = null;
                XmlSerializer xs = new System.Xml.Serialization.XmlSerializer(typeof(HouseData));
                using (System.IO.MemoryStream curMs = new System.IO.MemoryStream(4096))
                {
                    // Serializing into a separate stream lets the bytes be encrypted before they
                    // are written.
                    xs.Serialize(curMs, data);
                    buf = curMs.ToArray();
                }
                //加密
                buf = DESFileHelper.EncryptFile(buf, "ENCRYPTION_KEY_PLACEHOLDER");

                // The length is written before the BinHex text because attributes must come before
                // element content.
                xtw.WriteAttributeString("len", buf.Length.ToString());
                xtw.WriteBinHex(buf, 0, buf.Length);
                xtw.WriteEndElement();

                //添加跟着的图片
                foreach (HouseImage curImg in imgs)
                {
                    // Images whose local file is missing are skipped without notice, so the reader
                    // may get fewer images than the HouseData listed.
                    if (System.IO.File.Exists(curImg.LocalImage))
                    {
                        xtw.WriteStartElement("img");
                        buf = File.ReadAllBytes(curImg.LocalImage);
                        xtw.WriteAttributeString("len", buf.Length.ToString());
                        // HouseLocalName becomes the name the reader uses to choose the image
                        // list.
                        xtw.WriteAttributeString("name", curImg.HouseLocalName);
                        xtw.WriteBinHex(buf, 0, buf.Length);
                        xtw.WriteEndElement();
                    }
                }

                // These close "housedata" and then "root".
                xtw.WriteEndElement();
                xtw.WriteEndElement();

                xtw.WriteEndDocument();
                xtw.Flush();
                // Closing the writer also closes ms, but MemoryStream.ToArray still works on a
                // closed stream.
                xtw.Close();

                return ms.ToArray();
            }
        }
    }
}
