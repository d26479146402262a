/*
 * Decides whether to show the user one of two daily alerts: one for having no website accounts,
 * one for VIP renewal. Both methods check the same dated marker file under the user's log folder.
 * If the marker exists, the method returns false. Asking with record set creates the marker, so
 * once either alert is recorded, both stay silent for the rest of that day.
 */
using System;
using System.IO;
using System.Web;
using System.Xml.XPath;
using ThoughtWorks.QRCode.Codec;
using Gipmis.Client.Utils;
using Openlab.Utils;
using HouseCommon;

namespace HouseClient
{
    public class LeadManager
    {
        
        /// <summary>
        /// Returns true only when today's marker is absent and no posting site has any user; an
        /// empty site list also counts as having no account.
        /// </summary>
        public static bool IsAlertEditWebstieAccount(bool record)
        {
            bool result = false;
            try
            {
                string file = string.Empty;
                file = Path.Combine(CityManager.UserPath, "log");
                // The name carries the local date, so a fresh marker is needed each calendar day.
                file = Path.Combine(file, string.Format("shownr_{0}.log", DateTime.Now.ToString("yyyy-MM-dd")));
                if (!File.Exists(file))
                {
                    bool bHasAccount = false;
                    foreach (PostWebSite site in PostWebSiteManager.Instance.WebSiteList)
                    {
                        if ((site.SiteUsers != null) && (site.SiteUsers.Count > 0))
                        {
                            bHasAccount = true;
                            break;
                        }
                    }
                    if (!bHasAccount)
                    {
                        result = true;
                        if (record)
                        {
                            // The marker is created only when record is true, so a call that only
                            // checks leaves the alert available for a later call.
                            File.Create(file).Close();
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                // Any failure is logged and the method returns false.
                LogManager.Error("IsAlertEditWebstieAccount", exp);
            }

            return result;
        }

        /// <summary>
        /// Alerts every non-VIP user; a VIP is alerted only within three days of the expiry time,
        /// in either direction.
        /// </summary>
        public static bool IsAlertRenew(bool record, out bool isVIP, out int pastDays)
        {
            bool result = false;
            isVIP = false;
            pastDays = 0;
            try
            {
                string file = string.Empty;
                file = Path.Combine(CityManager.UserPath, "log");
                file = Path.Combine(file, string.Format("shownr_{0}.log", DateTime.Now.ToString("yyyy-MM-dd")));
                if (!File.Exists(file))
                {
                    //VIP判断
                    DateTime vipExpired = DateTime.MinValue;
                    if (PostWebSiteManager.CheckCurrentUserIsVIP(ref vipExpired))
                    {
                        TimeSpan ts1 = new TimeSpan(HouseGlobal.SrvDateTime.Ticks);
                        TimeSpan ts2 = new TimeSpan(vipExpired.Ticks);
                        // Duration makes the gap absolute: expiry 1.5 days ahead or behind gives
                        // Days 1, so the alert shows with pastDays 2.
                        TimeSpan tsCount = ts1.Subtract(ts2).Duration();

                        if (tsCount.Days < 3)
                        {
                            result = true;
                            isVIP = true;
                            pastDays = tsCount.Days + 1;//过去的天数
                        }
                    }
                    else
                    {
                        //如果不是VIP，则提示
                        result = true;
                        // pastDays stays 0 here.
                        isVIP = false;
                    }

                    if (result)
                    {
                        if (record)
                        {
                            File.Create(file).Close();
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                // The result keeps any value set before the failure, so a failed marker write can
                // still return true.
                LogManager.Error("IsAlertRenew", exp);
            }

            return result;
        }
    }
}
