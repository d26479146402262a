/*
 * Holds one selectable import site: its key, a display name and the sub-types it can import.
 * ToString returns the name, so anything that formats it as text shows the name.
 */
using System.Collections.Generic;

namespace HouseClient.WebInfoImport
{
    public class ImportWebsite
    {
        public string Key;
        public string Name;
        public List<HouseDataSubType> SupportSubTypeList;

        public ImportWebsite(string key, string name, List<HouseDataSubType> supportSubTypeList)
        {
            Key = key;
            Name = name;
            SupportSubTypeList = supportSubTypeList;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
