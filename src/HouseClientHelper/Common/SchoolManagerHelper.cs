/*
 * Keeps a per-city list of schools in a local school.xml cache and keeps it in step with the
 * server through protobuf posts. UpdateSchool, Refresh and Delete hand their network work to
 * PostThreadManager.Instace.GetUseThread, then write the file through Save or DeleteAndSave.
 * GetSchoolList reads the file back by school type. The file has a root element whose ver
 * attribute records the last server version, with one slist per school type holding s elements
 * that carry id, name and ut. Callbacks reach the caller only through the control set by
 * SetInvokeContrl.
 */
using HouseClient;
using HouseClient.CouldAres;
using Partner.Common;
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.Windows.Forms;

namespace HouseClientHelper.Common
{
    /// <summary>
    /// 学校管理助手
    /// </summary>
    public class SchoolManagerHelper
    {
        /// <summary>
        /// Resolved on every access, so it follows HouseCommon.CityManager.ZalvavanPath if that
        /// value changes.
        /// </summary>
        public static string FilePath
        {
            get
            {
                return Path.Combine(HouseCommon.CityManager.ZalvavanPath, "school.xml");
            }
        }

        /// <summary>
        /// Control used to pass UpdateSchool callbacks through Invoke; while it is null or
        /// disposed, callbacks are dropped.
        /// </summary>
        private static Control _con = null;

        /// <summary>
        /// 需要设置一个控件
        /// </summary>
        /// <param name="c"></param>
        public static void SetInvokeContrl(Control c)
        {
            _con = c;
        }

        /// <summary>
        /// 更新学校信息
        /// </summary>
        /// <param name="sc"></param>
        public static void UpdateSchool(SchoolInfo sc, HouseClient.Action<bool, string> callback)
        {
            // A null school does nothing, and the callback is never called.
            if (sc != null)
            {
                PostThreadManager.Instace.GetUseThread(delegate()
                {
                    try
                    {
                        // The server time stamped here is written as the school's ut in Save.
                        sc.UpdateTime = HouseGlobal.SrvDateTime;
                        string host = StringResource.ServerHost;
                        string url = CouldHelper.GetRequestUrl("/Handler/SchoolManager.ashx?a=u");
                        int id = ProtobufHttpHelper.Post<SchoolInfo, int>(host + url, sc);
                        // A positive id means the server accepted the school, and it replaces
                        // sc.Id so the cached s element is keyed by the server's id. Any other
                        // value is reported as a duplicate name.
                        if (id > 0)
                        {
                            sc.Id = id;
                            // The current local version is passed back unchanged, so this single
                            // upsert does not move ver forward, and a later Refresh still asks
                            // from the earlier point.
                            Save(new List<SchoolInfo> { sc }, GetVers());
                            if (_con != null && !_con.IsDisposed)
                            {
                                // Control.Invoke runs the callback on the control's thread and
                                // blocks this worker until the callback returns.
                                _con.Invoke(callback, new object[] { true, string.Empty });
                            }
                        }
                        else
                        {
                            if (_con != null && !_con.IsDisposed)
                            {
                                _con.Invoke(callback, new object[] { false, "学校名称已经存在了" });
                            }
                        }
                    }
                    catch (Exception exc)
                    {
                        LogManager.Error("SchoolManagerHelper.Refresh:" + exc.ToString());
                        if (_con != null && !_con.IsDisposed)
                        {
                            _con.Invoke(callback, new object[] { false, "操作失败，请联系管理员" });
                        }
                    }
                }, new SiteUserInfo());
            }
        }

        /// <summary>
        /// 校验是否有更新
        /// </summary>
        /// <param name="lastVer"></param>
        public static void Refresh(DateTime lastVer)
        {
            // A missing, unreadable or ver-less cache gives DateTime.MinValue, so unless lastVer
            // is also MinValue, a fetch runs from MinValue.
            DateTime curVer = GetVers();
            if (lastVer != curVer)
            {
                PostThreadManager.Instace.GetUseThread(delegate()
                {
                    try
                    {
                        string host = StringResource.ServerHost;
                        string url = CouldHelper.GetRequestUrl("/Handler/SchoolManager.ashx?a=g");
                        SchoolQuery query = new SchoolQuery();
                        query.City = HouseGlobal.CurrentUser.City;
                        // Asks the server for changes since the local version, limited to the
                        // current user's city.
                        query.UpdateTime = curVer;
                        SchoolResult result = ProtobufHttpHelper.Post<SchoolQuery, SchoolResult>(host + url, query);
                        if (result != null)
                        {
                            // Save merges the returned schools into the file and records
                            // result.Ver as the new local version; when result.List is null,
                            // nothing is written.
                            Save(result.List, result.Ver);
                        }
                    }
                    catch (Exception exc)
                    {
                        LogManager.Error("SchoolManagerHelper.Refresh:"+exc.ToString());
                    }
                    
                }, new SiteUserInfo());
            }
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="id"></param>
        public static void Delete(int id)
        {
            // The local entry is removed once Post returns without throwing, whatever value Post
            // returns.
            PostThreadManager.Instace.GetUseThread(delegate()
            {
                try
                {
                    string host = StringResource.ServerHost;
                    string url = CouldHelper.GetRequestUrl("/Handler/SchoolManager.ashx?a=d");
                    SchoolInfo d = new SchoolInfo();
                    d.City = HouseGlobal.CurrentUser.City;
                    d.Id = id;
                    int res = ProtobufHttpHelper.Post<SchoolInfo, int>(host + url, d);
                    DeleteAndSave(id);
                }
                catch (Exception exc)
                {
                    LogManager.Error("SchoolManagerHelper.Refresh:" + exc.ToString());
                }

            }, new SiteUserInfo());
        }

        /// <summary>
        /// 获取最新的
        /// </summary>
        /// <returns></returns>
        public static List<SchoolInfo> GetSchoolList(int schoolType)
        {
            // Returns an empty list when the file is missing or has no slist for this type.
            List<SchoolInfo> list = new List<SchoolInfo>();
            if (File.Exists(FilePath))
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(FilePath);
                if (doc.DocumentElement != null)
                {
                    var root = doc.DocumentElement;
                    // Matches the slist element that Save created for this SType value.
                    var schoolList = doc.DocumentElement.SelectSingleNode("slist[@type='"+schoolType+"']");
                    if (schoolList != null)
                    {
                        foreach (XmlNode item in schoolList.ChildNodes)
                        {
                            XmlElement ele = item as XmlElement;
                            SchoolInfo s = new SchoolInfo();
                            // int.Parse and DateTime.Parse throw on a missing or malformed
                            // attribute, as does doc.Load on a broken file; nothing here catches
                            // these, so the exception reaches the caller.
                            s.Id = int.Parse(ele.GetAttribute("id"));
                            s.Name = s.Name = ele.GetAttribute("name");
                            s.SType = schoolType;
                            s.UpdateTime = DateTime.Parse(ele.GetAttribute("ut"));
                            list.Add(s);
                        }
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// 从本地文件删除学校并保存
        /// </summary>
        /// <param name="id"></param>
        private static void DeleteAndSave(int id)
        {
            if (File.Exists(FilePath))
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(FilePath);
                var rootEle = doc.DocumentElement;
                // Each slist is searched in turn, and only the first s with this id is removed;
                // the file is saved even when no match is found.
                foreach (XmlNode item in rootEle.ChildNodes)
                {
                    var node = item.SelectSingleNode("s[@id='" + id + "']");
                    if (node != null)
                    {
                        item.RemoveChild(node);
                        break;
                    }
                }
                doc.Save(FilePath);
            }
        }

        /// <summary>
        /// 保存学校
        /// </summary>
        /// <param name="list"></param>
        /// <param name="ver"></param>
        private static void Save(List<SchoolInfo> list, DateTime ver)
        {
            // Loads the existing cache, or starts a new root element if the file is missing or has
            // no root.
            XmlDocument doc = new XmlDocument();
            XmlElement rootEle = null;
            if (File.Exists(FilePath))
            {
                doc.Load(FilePath);
                rootEle = doc.DocumentElement;
            }

            if (rootEle == null)
            {
                rootEle = doc.CreateElement("root");
                doc.AppendChild(rootEle);
            }
            // ver is written as yyyy-MM-dd HH:mm:ss, the same pattern used for ut; GetVers reads
            // it back with DateTime.TryParse.
            rootEle.SetAttribute("ver",ver.ToString("yyyy-MM-dd HH:mm:ss"));

            // When list is null, nothing is saved to disk, so the new ver stays in memory only.
            if (list != null)
            {
                foreach (var item in list)
                {
                    // Entries are upserted: the slist for the item's SType and the s for its Id
                    // are created when missing, and an existing s keeps its place while name and
                    // ut are overwritten. For example, saving Id 7 with SType 2 twice leaves one s
                    // id="7" under slist type="2", carrying the second name.
                    var slist = rootEle.SelectSingleNode("slist[@type='" + item.SType + "']");
                    if (slist == null)
                    {
                        var sele = doc.CreateElement("slist");
                        sele.SetAttribute("type", item.SType.ToString());
                        slist = sele;
                        rootEle.AppendChild(slist);
                    }
                    var node = slist.SelectSingleNode("s[@id='" + item.Id + "']");
                    var ele = node as XmlElement;
                    if (node == null)
                    {
                        ele = doc.CreateElement("s");
                        ele.SetAttribute("id", item.Id.ToString());
                        slist.AppendChild(ele);
                    }
                    ele.SetAttribute("name", item.Name);
                    ele.SetAttribute("ut", item.UpdateTime.ToString("yyyy-MM-dd HH:mm:ss"));
                }
                doc.Save(FilePath);
            }
        }

        /// <summary>
        /// 获取最后更新时间
        /// </summary>
        /// <returns></returns>
        private static DateTime GetVers()
        {
            // MinValue stands for no cached version; TryParse also leaves MinValue when ver is
            // missing or cannot be parsed.
            DateTime res = DateTime.MinValue;
            if (File.Exists(FilePath))
            {
                try
                {
                    XmlDocument doc = new XmlDocument();
                    doc.Load(FilePath);
                    if (doc.DocumentElement != null)
                    {
                        DateTime.TryParse(doc.DocumentElement.GetAttribute("ver"), out res);
                    }
                }
                catch (Exception exc)
                {
                    // A file that cannot be loaded is deleted, so the next Save rebuilds it from
                    // scratch and Refresh fetches again from MinValue.
                    File.Delete(FilePath);
                    LogManager.Error("SchoolManagerHelper.GetVers.Error:", exc);
                }
            }
            return res;
        }
    }
}
