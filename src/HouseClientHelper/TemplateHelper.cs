/*
 * Keeps a local XML cache of the user's content templates and syncs it with the server over
 * protobuf HTTP posts. The public download, sync and update methods each run their work through
 * PostThreadManager and hand results back by calling Invoke on InvokeControl, so that control must
 * be set before any of them runs. GetTemplateVer sends the cache's ver time to the server, stores
 * the returned template headers without content, and reports the re-read cache. DownloadItem,
 * DownloadList and UpdateTemplate store full templates, content included. SetDefaultTemplate edits
 * the def flags directly on the caller's thread.
 */
using System;
using System.Collections.Generic;
using System.Text;
using HouseCommon;
using System.Xml;
using HouseClientHelper;
using System.IO;
using ProtoBuf;
using Partner.Common;
using System.Windows.Forms;
using HouseClient;
using HouseClient.CouldAres;


namespace HouseClientHelper
{
    public class TemplateHelper
    {
        /// <summary>
        /// Set by Init on first use and then kept, so a later change of CityManager.UserPath does
        /// not move the file.
        /// </summary>
        private static string filePath = null;

 
        /// <summary>
        /// Invoke blocks the worker thread until the callback has run on this control's thread;
        /// when the control is disposed the callback is skipped and the caller hears nothing.
        /// </summary>
        public static Control InvokeControl = null;


        private static void Init()
        {
            if(string.IsNullOrEmpty(filePath))
            {
                filePath = Path.Combine(CityManager.UserPath, "template.xml");
            }
        }

        /// <summary>
        /// 得到本地模板
        /// </summary>
        /// <returns></returns>
        private static List<TemplateItem> GetAllTemplate(ref DateTime maxVer)
        {
            // Returns null when the file is missing or fails to load, in which case it is deleted;
            // otherwise one item per child of the root, possibly none.
            Init();


            if (File.Exists(filePath))
            {
                XmlDocument doc = new XmlDocument();
                try
                {
                    doc.Load(filePath);
                }
                catch
                {
                    File.Delete(filePath);
                }

                if (doc.DocumentElement != null)
                {
                    List<TemplateItem> ret = new List<TemplateItem>();
                    XmlElement root = doc.DocumentElement;
                    // The root "ver" holds the UpdateTime of the template a server sync saved last,
                    // at second resolution. When it is missing, maxVer keeps the caller's value.
                    if (root.GetAttribute("ver").Length > 0)
                    {
                        maxVer = DateTime.Parse( root.GetAttribute("ver"));
                    }
                    foreach (XmlNode node in root.ChildNodes)
                    {
                        XmlElement tNode = node as XmlElement;
                        TemplateItem t = new TemplateItem();

                        // id and dt are required: an empty one makes the parse throw and ends the
                        // whole read.
                        t.Id = int.Parse(tNode.GetAttribute("id"));
                        t.Title = tNode.GetAttribute("tit");
                        t.ConType = tNode.GetAttribute("tp");
                        // def is optional and read only from this file; isDefault carries no
                        // ProtoMember, so it is never sent to or received from the server.
                        if (tNode.GetAttribute("def").Length > 0)
                        {
                            t.isDefault = int.Parse(tNode.GetAttribute("def"));
                        }
                        t.UpdateTime = DateTime.Parse(tNode.GetAttribute("dt"));

                        if (tNode.GetAttribute("uid").Length > 0)
                        {
                            t.UserId = int.Parse(tNode.GetAttribute("uid"));
                        }
                        if (tNode.GetAttribute("oldDt").Length > 0)
                        {
                            t.OldTime = DateTime.Parse(tNode.GetAttribute("oldDt"));
                        }
                        if (tNode.FirstChild != null)
                        {
                            // Content comes from the first child, the CDATA section Save writes
                            // when isUpdateAll is true.
                            t.ContentHtml = tNode.FirstChild.InnerText;
                        }
                        ret.Add(t);
                    }
                    return ret;
                }
            }
            return null;
        }


        /// <summary>
        /// Inserts or rewrites the t node with temp.Id; isUpdateAll true marks a full template with
        /// content, false marks a header from a server sync.
        /// </summary>
        private static void Save(TemplateItem temp, bool isUpdateAll)
        {
            Init();

            XmlDocument doc = new XmlDocument();
            XmlElement root = null;

            if (File.Exists(filePath))
            {
                try
                {
                    doc.Load(filePath);
                }
                catch
                {
                    File.Delete(filePath);
                }
            }

            if (doc.DocumentElement != null)
            {
                root = doc.DocumentElement;
            }
            else
            {
                root = doc.CreateElement("root");
                doc.AppendChild(root);
            }

            // Looks only at direct children of the root with a matching id attribute.
            XmlNode node = root.SelectSingleNode("t[@id='" + temp.Id.ToString() + "']");
            XmlElement tNode = null;
            if (node == null)
            {
                tNode = doc.CreateElement("t");
                tNode.SetAttribute("id", temp.Id.ToString());
                root.AppendChild(tNode);
            }
            else
            {
                tNode = node as XmlElement;
                // RemoveAll drops every attribute and child. The "def" flag is put back; unless
                // isUpdateAll is set, the cached content and "oldDt" are lost.
                string def = tNode.GetAttribute("def");
                tNode.RemoveAll();
                tNode.SetAttribute("id", temp.Id.ToString());
                if (def.Length > 0)
                {
                    tNode.SetAttribute("def", def);
                }
            }
            const string formart = "yyyy-MM-dd HH:mm:ss";
            tNode.SetAttribute("tit", temp.Title);
            // dt is stored to the second in this format, and GetAllTemplate parses it back with
            // DateTime.Parse.
            tNode.SetAttribute("dt", temp.UpdateTime.ToString(formart));
            tNode.SetAttribute("tp", temp.ConType);
            
            // uid is always written, 0 included.
            tNode.SetAttribute("uid", temp.UserId.ToString());

            // Set only by a server sync, from the template saved last, not the newest one. After a
            // server sync, ver is the time of the final item in the list.
            if (!isUpdateAll)
            {
                root.SetAttribute("ver", temp.UpdateTime.ToString(formart));
            }
            if (isUpdateAll)
            {
                XmlNode htmlNode = doc.CreateCDataSection(temp.ContentHtml);
                tNode.AppendChild(htmlNode);
                // oldDt records the UpdateTime of the stored content; since a sync rewrite removes
                // both, a node with oldDt holds content as of that time.
                tNode.SetAttribute("oldDt", temp.UpdateTime.ToString(formart));
            }
            // The whole file is rewritten on every call.
            Save(doc);
          
        }

        /// <summary>
        /// With isDefault true, the node with t.Id gets def 1 and every other node def 0, so at
        /// most one default remains; with false only that node is cleared. An id not in the file
        /// changes no node, though the file is still rewritten.
        /// </summary>
        public static void SetDefaultTemplate(TemplateItem t, bool isDefault)
        {
            Init();

            XmlDocument doc = new XmlDocument();
            XmlElement root = null;

            if (File.Exists(filePath))
            {
                try
                {
                    doc.Load(filePath);
                }
                catch
                {
                    File.Delete(filePath);
                }
            }

            if (doc.DocumentElement != null)
            {
                root = doc.DocumentElement;
            }
            else
            {
                root = doc.CreateElement("root");
                doc.AppendChild(root);
            }
            if (isDefault)
            {
                foreach (XmlNode xn in root.ChildNodes)
                {
                    XmlElement e = xn as XmlElement;
                    if (e.GetAttribute("id") == t.Id.ToString())
                    {
                        e.SetAttribute("def", "1");
                    }
                    else
                    {
                        e.SetAttribute("def", "0");
                    }
                }
            }
            else
            {
                XmlNode node0 = root.SelectSingleNode("t[@id='" + t.Id.ToString() + "']");

                XmlElement temp = null;

                if (node0 != null)
                {
                    temp = node0 as XmlElement;

                    temp.SetAttribute("def", "0");
                }
            }
            Save(doc);
        }

        /// <summary>
        /// Overwrites the file at filePath as indented UTF-8; callers run Init first so the path is
        /// set.
        /// </summary>
        private static void Save(XmlDocument doc)
        {
            using (XmlTextWriter xmlTextWriter = new XmlTextWriter(filePath, Encoding.UTF8))
            {
                xmlTextWriter.Formatting = Formatting.Indented;
                doc.Save(xmlTextWriter);
            }
        }

        /// <summary>
        /// 向服务器保存模板, 0表示没成功
        /// </summary>
        /// <param name="item"></param>
        /// <param name="callback"></param>
        public static void UpdateTemplate(TemplateItem item, Action<int> callback)
        {
            PostThreadManager.Instace.GetUseThread(delegate()
            {
                try
                {
                    string srvHost = StringResource.ServerHost;

                    // Stamped with the server clock so the cached "dt" compares against server
                    // times.
                    item.UpdateTime = HouseGlobal.SrvDateTime;
                    string url = CouldHelper.GetRequestUrl("/Handler/TemplateManager.ashx?action=3");
                    // This action's request URL has the &ischeck=1 part removed.
                    url = url.Replace("&ischeck=1", string.Empty);
                
                    int ret = ProtobufHttpHelper.Post<TemplateItem, int>(srvHost + url, item);
                    // A positive result is the server's id for the template, which is then cached
                    // with content; zero or below caches nothing but still reaches the callback.
                    if (ret > 0)
                    {
                        item.Id = ret;
                        Save(item, true);
                    }


                    
                    if(!InvokeControl.IsDisposed)
                    {
                        InvokeControl.Invoke(callback, ret);
                    }
                }
                catch (Exception ex)
                {
                    LogManager.Error("UpdateTemplate:" + ex.ToString());
                    if (!InvokeControl.IsDisposed)
                    {
                        // Any failure is reported as 0, the same as a refused save.
                        InvokeControl.Invoke(callback, 0);
                    }
                }
              
            }, new SiteUserInfo());


        }

        /// <summary>
        /// Fetches one template synchronously on the calling thread and caches it with content when
        /// the server returns one; returns null when the reply holds none.
        /// </summary>
        private static TemplateItem InnerGetTemplate(int id)
        {
            string srvHost = StringResource.ServerHost;
            string url = CouldHelper.GetRequestUrl("/Handler/TemplateManager.ashx?action=2");
            TemplateItemRet t = ProtobufHttpHelper.Post<int, TemplateItemRet>(srvHost + url, id);
            if (t.Ret != null)
            {
                Save(t.Ret, true);
            }
            return t.Ret;
        }

        /// <summary>
        /// 从服务器取得模板内容..,传了本地最新的ver，让服务端得到需要更新的表
        /// </summary>
        /// <param name="callback"></param>
        public  static void GetTemplateVer(Action<List<TemplateItem>> callback)
        {
            PostThreadManager.Instace.GetUseThread(delegate()
            {
                List<TemplateItem> ret = new List<TemplateItem>();
                try
                {

                    // Fallback used when the cache file has no ver; GetAllTemplate overwrites it
                    // only if the attribute is present.
                    DateTime ver = new DateTime(2014, 9, 9);
                    List<TemplateItem>  old = GetAllTemplate(ref ver);

                    // ver is stored to the second, so one second is added to step past the last
                    // saved template; a stored 10:00:05 is sent as 10:00:06.
                    ver = ver.AddSeconds(1);

                    string srvHost = StringResource.ServerHost;
                    string url =  CouldHelper.GetRequestUrl("/Handler/TemplateManager.ashx?action=1");
                    TemplateItemQueryArgs args = new TemplateItemQueryArgs();
                    args.Vers = ver;
                    args.UserId = HouseGlobal.CurrentUser.UserId;

                    TemplateItemList t = ProtobufHttpHelper.Post<TemplateItemQueryArgs, TemplateItemList>(srvHost + url, args);

                    if (t.List != null)
                    {

                        foreach (TemplateItem temp in t.List)
                        {
                            // Saving headers only drops each matching node's cached content and
                            // oldDt, and leaves ver at the time of the last item in the list.
                            Save(temp, false);
                        }

                        // Re-read so the callback gets the whole cache, including templates the
                        // server did not return.
                        old = GetAllTemplate(ref ver);

                        if (!InvokeControl.IsDisposed)
                        {
                            InvokeControl.Invoke(callback, old);
                        }

                    }
                    else
                    {
                        if (!InvokeControl.IsDisposed)
                        {
                            // With no list, the earlier read is passed on, which is null when no
                            // cache file exists.
                            InvokeControl.Invoke(callback, old);
                        }

                    }
                }
                catch (Exception ex)
                {
                    LogManager.Error("DownloadList:" + ex.ToString());
                    if (!InvokeControl.IsDisposed)
                    {
                        // On failure the callback gets an empty list, not null.
                        InvokeControl.Invoke(callback, ret);
                    }
                }

            },  new SiteUserInfo());
        }

        /// <summary>
        /// 取一个指定模板
        /// </summary>
        /// <param name="id"></param>
        /// <param name="callback"></param>
        public static void DownloadItem(int id, Action<TemplateItem> callback)
        {
            PostThreadManager.Instace.GetUseThread(delegate()
            {
                TemplateItem ret = null;
                try
                {
                    ret = InnerGetTemplate(id);
                    if (ret != null)
                    {
                        // OldTime is set only on the returned object: Save writes oldDt from
                        // UpdateTime, and InnerGetTemplate has already cached this item once.
                        ret.OldTime = ret.UpdateTime;
                        Save(ret, true);
                    }
                    if (!InvokeControl.IsDisposed)
                    {
                        InvokeControl.Invoke(callback, ret);
                    }
                }
                catch (Exception ex)
                {
                    LogManager.Error("DownloadList:" + ex.ToString());
                    if (!InvokeControl.IsDisposed)
                    {
                        // ret is null here unless the failure came after the fetch.
                        InvokeControl.Invoke(callback, ret);
                    }
                }
            }, new SiteUserInfo());
        }

        /// <summary>
        /// 取多个指定模板,执行完成后刷新界面
        /// </summary>
        /// <param name="list"></param>
        /// <param name="callback"></param>
        public static void DownloadList(List<int> list, Action<List<TemplateItem>> callback)
        {
            PostThreadManager.Instace.GetUseThread(delegate()
            {
                List<TemplateItem> ret = new List<TemplateItem>();
                try
                {
                    // Templates are fetched one at a time; those the server lacks are skipped, and
                    // an error stops the loop, so the callback gets those fetched so far.
                    foreach (int id in list)
                    {
                        TemplateItem temp = InnerGetTemplate(id);
                        if (temp != null)
                        {
                            ret.Add(temp);
                        }
                    }
                    if (!InvokeControl.IsDisposed)
                    {
                        InvokeControl.Invoke(callback, ret);
                    }
                }
                catch (Exception ex)
                {
                    LogManager.Error("DownloadList:" + ex.ToString());
                    if (!InvokeControl.IsDisposed)
                    {
                        InvokeControl.Invoke(callback, ret);
                    }
                }
            }, new SiteUserInfo());
        }
    }

    /// <summary>
    /// 模板列表
    /// </summary>
    [ProtoContract]
    public class TemplateItemList
    {
        /// <summary>
        /// Field numbers 1 and 2 set the protobuf layout the server reply must match; changing them
        /// breaks decoding.
        /// </summary>
        [ProtoMember(1)]
        public int Id;

        [ProtoMember(2)]
        public List<TemplateItem> List = null;
    }

    /// <summary>
    /// 单个模板返回值
    /// </summary>
    [ProtoContract]
    public class TemplateItemRet
    {
        [ProtoMember(1)]
        public int Id;

        [ProtoMember(2)]
        public TemplateItem Ret = null;
        
    }

    /// <summary>
    /// 模板查询参数
    /// </summary>
    [ProtoContract]
    public  class TemplateItemQueryArgs
    {
        /// <summary>
        /// Vers is the cache's ver plus one second, as built by GetTemplateVer.
        /// </summary>
        [ProtoMember(1)]
        public DateTime Vers;

        [ProtoMember(2)]
        public int UserId;

    }
    

    /// <summary>
    /// 模板item
    /// </summary>
    [ProtoContract]
    public  class TemplateItem
    {
        /// <summary>
        /// id
        /// </summary>
        [ProtoMember(1)]
        public int Id;

        /// <summary>
        /// title
        /// </summary>
        [ProtoMember(2)]
        public string Title;

        /// <summary>
        /// content字段
        /// </summary>
        [ProtoMember(3)]
        public string ContentHtml;

        /// <summary>
        /// 内容类型
        /// </summary>
        [ProtoMember(4)]
        public string ConType;

        /// <summary>
        /// 修改时间(创建也属于修改)
        /// </summary>
        [ProtoMember(5)]
        public DateTime UpdateTime;

        /// <summary>
        /// 上次更新ContentHtml时间
        /// </summary>
        [ProtoMember(6)]
        public DateTime OldTime;

        /// <summary>
        /// 是否是默认模板
        /// </summary>
        public int isDefault = 0;

        /// <summary>
        /// 用户Id
        /// </summary>
        [ProtoMember(7)]
        public int UserId;
    }
}
