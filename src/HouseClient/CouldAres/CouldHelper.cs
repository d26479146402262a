using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using Partner.Common;

namespace HouseClient.CouldAres
{
    /// <summary>
    /// 云端房源（网络存储）：服务器 /Handler/HouseData.ashx 的客户端，另有共享。
    /// 异步调用按顺序在一个后台线程上执行，回调经 InvokeControl 回到界面线程。
    /// </summary>
    public static class CouldHelper
    {
        /// <summary>
        /// 回调在它的线程上执行；为 null 或已释放时在后台线程上直接执行
        /// </summary>
        public static Control InvokeControl = null;

        /// <summary>
        /// 列表查询（Search）的结果：(true, HouseListPage) 或 (false, null)
        /// </summary>
        public static System.Action<bool, object> Handler = null;

        /// <summary>
        /// 上次 SaveHouseData 失败是网络错误（而不是服务器拒绝）
        /// </summary>
        public static bool IsSaveError = false;

        private static readonly Queue<System.Action> _jobs = new Queue<System.Action>();
        private static Thread _worker = null;

        /// <summary>
        /// 给服务器地址加上当前用户参数
        /// </summary>
        public static string GetRequestUrl(string url)
        {
            int userId = HouseGlobal.CurrentUser == null ? 0 : HouseGlobal.CurrentUser.UserId;
            return url + (url.IndexOf('?') >= 0 ? "&" : "?") + "uid=" + userId + "&ischeck=1";
        }

        private static string Url(string action)
        {
            return StringResource.ServerHost + GetRequestUrl("/Handler/HouseData.ashx?a=" + action);
        }

        /// <summary>
        /// 启动后台线程
        /// </summary>
        public static void Start()
        {
            lock (_jobs)
            {
                if (_worker == null)
                {
                    _worker = new Thread(Run);
                    _worker.IsBackground = true;
                    _worker.Name = "CouldHelper";
                    _worker.Start();
                }
            }
        }

        /// <summary>
        /// 丢弃未执行的请求并停止后台线程（当前请求执行完后）
        /// </summary>
        public static void Clear()
        {
            lock (_jobs)
            {
                _jobs.Clear();
                _worker = null;
                Monitor.PulseAll(_jobs);
            }
        }

        private static void Run()
        {
            Thread me = Thread.CurrentThread;
            while (true)
            {
                System.Action job;
                lock (_jobs)
                {
                    while (_jobs.Count == 0 && _worker == me)
                    {
                        Monitor.Wait(_jobs);
                    }
                    if (_worker != me)
                    {
                        return;
                    }
                    job = _jobs.Dequeue();
                }
                try
                {
                    job();
                }
                catch (Exception ex)
                {
                    LogManager.Error("CouldHelper.Run", ex);
                }
            }
        }

        private static void Enqueue(System.Action job)
        {
            Start();
            lock (_jobs)
            {
                _jobs.Enqueue(job);
                Monitor.PulseAll(_jobs);
            }
        }

        private static void Callback(Delegate callback, params object[] args)
        {
            if (callback == null)
            {
                return;
            }
            Control c = InvokeControl;
            if (c != null && !c.IsDisposed && c.IsHandleCreated)
            {
                c.Invoke(callback, args);
            }
            else
            {
                callback.DynamicInvoke(args);
            }
        }

        /// <summary>
        /// 取完整房源（按 DbId）；失败时回调得到空列表
        /// </summary>
        public static void DownloadList(List<HouseData> list, System.Action<List<HouseData>> callback)
        {
            List<int> ids = list.ConvertAll(d => d.DbId);
            Enqueue(() =>
            {
                List<HouseData> ret = null;
                try
                {
                    ret = ProtobufHttpHelper.Post<List<int>, List<HouseData>>(Url("list"), ids);
                }
                catch (Exception ex)
                {
                    LogManager.Error("CouldHelper.DownloadList", ex);
                }
                Callback(callback, ret ?? new List<HouseData>());
            });
        }

        /// <summary>
        /// 取一条房源；失败或没有时回调得到 null
        /// </summary>
        public static void GetHouseData(int id, System.Action<HouseData> callback)
        {
            Enqueue(() =>
            {
                HouseData ret = null;
                try
                {
                    List<HouseData> list = ProtobufHttpHelper.Post<List<int>, List<HouseData>>(Url("list"), new List<int> { id });
                    if (list != null && list.Count > 0)
                    {
                        ret = list[0];
                    }
                }
                catch (Exception ex)
                {
                    LogManager.Error("CouldHelper.GetHouseData", ex);
                }
                Callback(callback, ret);
            });
        }

        /// <summary>
        /// 保存房源；回调 (true, HouseSaveResponse)，失败 (false, null) 并设置 IsSaveError
        /// </summary>
        public static void SaveHouseData(HouseData data, System.Action<bool, object> callback)
        {
            Enqueue(() =>
            {
                HouseSaveResponse ret = null;
                try
                {
                    ret = ProtobufHttpHelper.Post<HouseData, HouseSaveResponse>(Url("save"), data);
                    IsSaveError = false;
                }
                catch (WebException ex)
                {
                    // 没有应答（连不上、超时）算网络不稳定；服务器回了错误页则不算
                    IsSaveError = ex.Response == null;
                    LogManager.Error("CouldHelper.SaveHouseData", ex);
                }
                catch (Exception ex)
                {
                    IsSaveError = false;
                    LogManager.Error("CouldHelper.SaveHouseData", ex);
                }
                Callback(callback, ret != null, ret);
            });
        }

        /// <summary>
        /// 删除房源
        /// </summary>
        public static void Delete(List<int> list, System.Action callback)
        {
            List<int> ids = new List<int>(list);
            Enqueue(() =>
            {
                try
                {
                    ProtobufHttpHelper.Post<List<int>, int>(Url("del"), ids);
                }
                catch (Exception ex)
                {
                    LogManager.Error("CouldHelper.Delete", ex);
                }
                Callback(callback);
            });
        }

        /// <summary>
        /// 修改房源状态；回调 true 为成功
        /// </summary>
        public static void UpdateHouseStatus(HouseStatusArgs args, System.Action<bool> callback)
        {
            Enqueue(() =>
            {
                bool ok = false;
                try
                {
                    ok = ProtobufHttpHelper.Post<HouseStatusArgs, int>(Url("status"), args) > 0;
                }
                catch (Exception ex)
                {
                    LogManager.Error("CouldHelper.UpdateHouseStatus", ex);
                }
                Callback(callback, ok);
            });
        }

        /// <summary>
        /// 查询一页云端房源，结果交给 Handler；followCount 时另填跟进、带看次数
        /// </summary>
        public static void Search(HouseListReq req, bool followCount = false)
        {
            Enqueue(() =>
            {
                HouseListPage page = null;
                try
                {
                    page = ProtobufHttpHelper.Post<HouseListReq, HouseListPage>(Url("search"), req);
                    if (followCount && page != null && page.List != null)
                    {
                        HouseFollowUpM.SetFollowUpCount(page.List);
                    }
                }
                catch (Exception ex)
                {
                    LogManager.Error("CouldHelper.Search", ex);
                }
                Callback(Handler, page != null, page);
            });
        }

        /// <summary>
        /// 共享房源（同步）
        /// </summary>
        public static HouseShareAddResult SaveHouseShare(HouseShareAddArgs args)
        {
            string url = StringResource.ServerHost + GetRequestUrl("/Handler/HouseShare.ashx?a=add");
            return ProtobufHttpHelper.Post<HouseShareAddArgs, HouseShareAddResult>(url, args);
        }

        /// <summary>
        /// 校验共享对象的手机号（同步）：200 时带回对方姓名和Id，300 不是本系统用户
        /// </summary>
        public static HouseShareAddResult IsValidateShareMobileNo(string mobileNo)
        {
            string url = StringResource.ServerHost + GetRequestUrl("/Handler/HouseShare.ashx?a=check");
            return ProtobufHttpHelper.Post<string, HouseShareAddResult>(url, mobileNo);
        }
    }
}
