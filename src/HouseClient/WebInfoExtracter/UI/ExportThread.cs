/*
 * Runs a house-listing export on a background thread: Start resets the shared per-type dictionary
 * and launches Exec, which loads listings for each requested SpiderType, keeps those published
 * within WithinTime, and renders them to HTML at FileSavePath. The static settings and the three
 * handlers must be assigned before Start. Progress goes out through LoadDataOverHandler, then
 * ExportItemOverHandler for each finished item, then ExportOverHandler with the success flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
namespace HouseClient.WebInfoExtracter.UI
{
    public class ExportThread
    {
        private static Thread _Thread; 
        private static Dictionary<SpiderType, ExportProcess> _ExportData; 
        public static string FileSavePath; 
        public static WithinTime WithinTime;
        public static List<SpiderType> ExportSpiderTypeList;

        public static LoadDataOver LoadDataOverHandler;
        public static ExportItemOver ExportItemOverHandler;
        public static ExportOver ExportOverHandler;
         
        public static void Start() {
            _ExportData = new Dictionary<SpiderType, ExportProcess>();
            _Thread = new Thread(Exec);
            _Thread.Priority = ThreadPriority.Normal;
            _Thread.IsBackground = true;
            _Thread.Start();
        }
        /// <summary>
        /// Does nothing if Start was never called; any exception from aborting is logged rather
        /// than thrown.
        /// </summary>
        public static void Stop() {
            try {  
                if (_Thread != null) {
                    _Thread.Abort();
                }
            }
            catch (Exception ex) {
                RemindLogManager.Error(ex.ToString());
            } 
        }
        private static void Exec() {
            // Success flag passed to ExportOverHandler. An early return for a null type list still
            // reports true, because the finally block runs.
            Boolean b = true;
            try
            {
                if (ExportSpiderTypeList == null)
                {
                    return;
                }
                HouseList.SearchArgs args;
                List<RemindHouseInfo> list;
                List<RemindHouseInfo> values;
                foreach (SpiderType spiderType in ExportSpiderTypeList)
                {
                    args = new HouseList.SearchArgs();
                    args.SpiderTypeArgs.SpiderType = spiderType;
                    args.HouseArgs.IsSimple = 0;
                    // Requests one page of up to 99999 rows, so one query returns the whole set
                    // for this type.
                    args.PagerArgs.PageSize = 99999;
                    // If a type appears twice in the list, its existing entry is reused and its
                    // house list is replaced by the later query.
                    if (!_ExportData.ContainsKey(spiderType))
                    {
                        _ExportData[spiderType] = new ExportProcess();
                    }
                    list = new List<RemindHouseInfo>();
                    values = DataAccess.GetHouseInfoList(args);
                    if (values != null)
                    {
                        foreach (var item in values)
                        {
                            // WithinTime.GetDateTime() is evaluated for each item; only listings
                            // published at or after that cutoff are kept.
                            if (item.PublishTime >= WithinTime.GetDateTime())
                            {
                                list.Add(item);
                            }
                        }
                    }
                    _ExportData[spiderType].RemindHouseInfoList = list;
                }
                // A null handler here throws, which lands in the catch block and reports failure.
                LoadDataOverHandler(_ExportData);
                ExportHtmlPage.ExportItemOverHandler = (st) =>
                {
                    // Increments the per-type counter, so a type with 3 listings reports (type, 3,
                    // 1), then (type, 3, 2), then (type, 3, 3).
                    _ExportData[st].OverCount = _ExportData[st].OverCount + 1;
                    ExportItemOverHandler(st, _ExportData[st].RemindHouseInfoList.Count, _ExportData[st].OverCount);
                };
                var strHtml = ExportHtmlPage.ExportHtml(_ExportData);
                if (System.IO.File.Exists(FileSavePath))
                {
                    System.IO.File.Delete(FileSavePath);
                }
                System.IO.File.WriteAllText(FileSavePath, strHtml, Encoding.UTF8);
            }
            catch (Exception ex)
            {
                b = false; 
                RemindLogManager.Error(ex.ToString());
            }
            finally {
                try
                {
                    // Guarded separately so that an exception in the completion handler is logged
                    // instead of escaping the thread.
                    ExportOverHandler(b);
                }
                catch (Exception ex)
                {
                    RemindLogManager.Error(ex.ToString());
                }
            }
        }

        /// <summary>
        /// Returns a fixed sheet label for the four known types and an empty string for any other
        /// value.
        /// </summary>
        public static string GetSheetNameBySpiderType(SpiderType spiderType)
        {
            string str = string.Empty;
            switch (spiderType)
            {
                case SpiderType.ForLease:
                    str = "出租房源";
                    break;
                case SpiderType.ForSale:
                    str = "出售房源";
                    break;
                case SpiderType.WantedBuy:
                    str = "求购房源";
                    break;
                case SpiderType.WantedLease:
                    str = "求租房源";
                    break;
            }
            return str;
        }

    }
}
