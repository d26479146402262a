/*
 * Keeps the current user's customer private messages in one shared instance backed by an XML file
 * in the user folder. Initial loads the file and sorts the messages by receive time. Add appends a
 * message and rewrites the whole file. The path is worked out on each use.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using HouseCommon;

namespace HouseClient
{
    /// <summary>
    /// 房客帮帮：网站上客户发来的私信，保存在用户目录的 ImMessage.xml。Initial 读入 PostInfos。
    /// </summary>
    public class ImMessageHelper
    {
        private static readonly ImMessageHelper _instance = new ImMessageHelper();

        public static ImMessageHelper Instance
        {
            get { return _instance; }
        }

        private ImMessageHelper()
        {
            PostInfos = new List<ImMessageItem>();
        }

        /// <summary>私信（按收到的时间）</summary>
        public List<ImMessageItem> PostInfos { get; private set; }

        private static string FilePath
        {
            // Recomputed on every access, so after the user folder changes it points to the new
            // user's file.
            get { return Path.Combine(CityManager.UserPath, "ImMessage.xml"); }
        }

        /// <summary>
        /// 读入当前用户保存的私信
        /// </summary>
        public void Initial()
        {
            List<ImMessageItem> list = new List<ImMessageItem>();
            try
            {
                if (File.Exists(FilePath))
                {
                    using (FileStream fs = File.OpenRead(FilePath))
                    {
                        list = (List<ImMessageItem>)new XmlSerializer(typeof(List<ImMessageItem>)).Deserialize(fs);
                    }
                }
            }
            catch (Exception ex)
            {
                // A missing or unreadable file leaves an empty list. The error is logged instead
                // of stopping startup.
                LogManager.Error("ImMessageHelper.Initial", ex);
            }
            // Sorted oldest first. Messages added later are appended without sorting again.
            list.Sort((a, b) => a.RecvTime.CompareTo(b.RecvTime));
            PostInfos = list;
        }

        /// <summary>
        /// 加入收到的私信并保存
        /// </summary>
        public void Add(ImMessageItem item)
        {
            PostInfos.Add(item);
            // File.Create truncates, so the file always holds the full current list.
            using (FileStream fs = File.Create(FilePath))
            {
                new XmlSerializer(typeof(List<ImMessageItem>)).Serialize(fs, PostInfos);
            }
        }
    }
}
