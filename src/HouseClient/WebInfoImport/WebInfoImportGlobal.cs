/*
 * Builds, once per process, the list of import sites open to the current user's city, and answers
 * whether a site key is on it. The static constructor asks HouseAreaManager.CheckSite about each
 * of nine known keys in a fixed order. For each key that is allowed, it adds an ImportWebsite with
 * its own new sub-type list. The list is never rebuilt afterwards, so a later change of user or
 * city is not reflected. ContainsWebsit scans whatever the constructor produced.
 */
using HouseClient.WebInfoExtracter;
using System.Collections.Generic;
using HouseCommon;

namespace HouseClient.WebInfoImport
{
    public class WebInfoImportGlobal
    {
        private static List<ImportWebsite> _websiteList = null;
        /// <summary>
        /// Returns the field itself rather than a copy, so callers that add or remove entries
        /// change what ContainsWebsit sees.
        /// </summary>
        public static List<ImportWebsite> WebsiteList
        {
            get
            {
                return _websiteList;
            }
        }
        /// <summary>
        /// Runs once, when the class is first used; HouseGlobal.CurrentUser must already be set
        /// then, because its City is read here for every check.
        /// </summary>
        static WebInfoImportGlobal()
        {
            _websiteList = null;
            _websiteList = new List<ImportWebsite>();

            // Sites are added in the order checked here: solvinor, privilin, sinaleju, 58vip,
            // 58agent, ganjivip, ganjiagent, focusagent, qfang, minus any that CheckSite rejects.
            // That is the order any display built from the list will show.
            if (HouseAreaManager.CheckSite("solvinor", HouseGlobal.CurrentUser.City))
            {
                List<HouseDataSubType> subTypeList;

                subTypeList = new List<HouseDataSubType>();
                // Only solvinor, 58vip and ganjivip offer offices and shops; the rest offer
                // residential only.
                subTypeList.Add(HouseDataSubType.Residence);
                subTypeList.Add(HouseDataSubType.Shop);
                subTypeList.Add(HouseDataSubType.Office);
                // The key given here is the one ImportCreateManager.Create switches on, so both
                // must stay spelled the same.
                _websiteList.Add(new ImportWebsite("solvinor", "安居客", subTypeList));
            }

            if (HouseAreaManager.CheckSite("privilin", HouseGlobal.CurrentUser.City))
            {
                List<HouseDataSubType> subTypeList;
                subTypeList = new List<HouseDataSubType>();
                subTypeList.Add(HouseDataSubType.Residence);
                _websiteList.Add(new ImportWebsite("privilin", "搜房帮", subTypeList));
            }

            if (HouseAreaManager.CheckSite("sinaleju", HouseGlobal.CurrentUser.City))
            {
                List<HouseDataSubType> subTypeList;
                subTypeList = new List<HouseDataSubType>();
                subTypeList.Add(HouseDataSubType.Residence);
                _websiteList.Add(new ImportWebsite("sinaleju", "新浪乐居", subTypeList));
            }

            if (HouseAreaManager.CheckSite("58vip", HouseGlobal.CurrentUser.City))
            {
                List<HouseDataSubType> subTypeList;
                subTypeList = new List<HouseDataSubType>();
                subTypeList.Add(HouseDataSubType.Residence);
                subTypeList.Add(HouseDataSubType.Shop);
                subTypeList.Add(HouseDataSubType.Office);
                _websiteList.Add(new ImportWebsite("58vip", "58网邻通", subTypeList));
            }

            if (HouseAreaManager.CheckSite("58agent", HouseGlobal.CurrentUser.City))
            {
                List<HouseDataSubType> subTypeList;
                subTypeList = new List<HouseDataSubType>();
                subTypeList.Add(HouseDataSubType.Residence);
                _websiteList.Add(new ImportWebsite("58agent", "58经纪人", subTypeList));
            }

            if (HouseAreaManager.CheckSite("ganjivip", HouseGlobal.CurrentUser.City))
            {
                List<HouseDataSubType> subTypeList;
                subTypeList = new List<HouseDataSubType>();
                subTypeList.Add(HouseDataSubType.Residence);
                subTypeList.Add(HouseDataSubType.Shop);
                subTypeList.Add(HouseDataSubType.Office);
                _websiteList.Add(new ImportWebsite("ganjivip", "赶集推广", subTypeList));
            }

            if (HouseAreaManager.CheckSite("ganjiagent", HouseGlobal.CurrentUser.City))
            {
                List<HouseDataSubType> subTypeList;
                subTypeList = new List<HouseDataSubType>();
                subTypeList.Add(HouseDataSubType.Residence);
                _websiteList.Add(new ImportWebsite("ganjiagent", "赶集经纪人", subTypeList));
            }

            if (HouseAreaManager.CheckSite("focusagent", HouseGlobal.CurrentUser.City))
            {
                List<HouseDataSubType> subTypeList;
                subTypeList = new List<HouseDataSubType>();
                subTypeList.Add(HouseDataSubType.Residence);
                _websiteList.Add(new ImportWebsite("focusagent", "焦点经纪人", subTypeList));
            }

            if (HouseAreaManager.CheckSite("qfang", HouseGlobal.CurrentUser.City))
            {
                List<HouseDataSubType> subTypeList;
                subTypeList = new List<HouseDataSubType>();
                subTypeList.Add(HouseDataSubType.Residence);
                _websiteList.Add(new ImportWebsite("qfang", "Q房网", subTypeList));
            }
        }

        /// <summary>
        /// Linear scan with FFHelper.EqualsString; returns true at the first entry whose Key
        /// matches, and false when nothing matches or the list is empty.
        /// </summary>
        public static bool ContainsWebsit(string websiteKey)
        {
            foreach (ImportWebsite website in _websiteList)
            {
                if (FFHelper.EqualsString(website.Key, websiteKey))
                {
                    return true;
                }
            }
            return false;
        }

    }
}
