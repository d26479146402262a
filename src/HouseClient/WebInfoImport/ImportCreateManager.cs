/*
 * Maps an import-site key to a new importer for that site. The keys match those registered in
 * WebInfoImportGlobal, and each branch passes the key on to the importer's constructor. The
 * solvinor, 58vip and ganjivip importers also receive the sub-type list, which decides which
 * listing categories they crawl.
 */
using System.Collections.Generic;

namespace HouseClient.WebInfoImport
{
    public class ImportCreateManager
    {
        public static WebInfoImportBase Create(string key, List<HouseDataSubType> subTypeList)
        {
            WebInfoImportBase spider = null;
            switch (key)
            {
                case "privilin":
                    spider = new Website.PrivilinImport(key);
                    break;
                case "solvinor":
                    spider = new Website.SolvinorImport2(key, subTypeList);
                    break;
                case "sinaleju":
                    spider = new Website.SylerioImport(key);
                    break;
                case "58vip":
                    spider = new Website.TC58vipImport(key, subTypeList);
                    break;
                case "58agent":
                    spider = new Website.TC58agentImport(key);
                    break;
                case "ganjivip":
                    spider = new Website.GanjiVipImport(key, subTypeList);
                    break;
                case "ganjiagent":
                    spider = new Website.GanjiagentImport(key);
                    break;
                case "focusagent":
                    spider = new Website.FocusImport(key);
                    break;
                case "qfang":
                    spider = new Website.QfangImport(key);
                    break;
            }
            // Stays null for any key not listed above, including one that differs only in letter
            // case, since a switch on a string compares exactly.
            return spider;
        }
    }
}
