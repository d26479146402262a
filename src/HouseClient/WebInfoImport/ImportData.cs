/*
 * Collects scraped listing entries for one import run and steps through the ones chosen for
 * import. Add files each entry into RentList or SellList by its type, and GetViewDataList reads
 * those lists back by type, with an optional keyword filter. TryImportNext and CurrImportItem walk
 * SelectList with a cursor that starts before the first item. One static lock guards list access
 * for every instance.
 */
using HouseClient.WebInfoExtracter;
using System;
using System.Collections.Generic;

namespace HouseClient.WebInfoImport
{
    public class ImportData
    {
        /// <summary>
        /// Cursor into SelectList: -1 means no item has been taken yet, and ImportOverCount reports
        /// the cursor plus one.
        /// </summary>
        int currImportIndex;
        public List<ImportDataItem> RentList;
        public List<ImportDataItem> SellList;

        public List<ImportDataItem> SelectList;

        public ImportDataItem CurrImportItem
        {
            get
            {
                lock (_Lock)
                {
                    // An index out of range, including the starting -1, gives null.
                    if (currImportIndex >= 0 && SelectList.Count > currImportIndex)
                    {
                        return SelectList[currImportIndex];
                    }
                }
                return null;
            }
        }

        public bool IsOver
        {
            get
            {
                // Over once the cursor is on the last item: with 3 selected and the cursor at 2, 2
                // + 1 >= 3 holds. An empty SelectList is over from the start.
                return (currImportIndex + 1) >= SelectList.Count;
            }
        }

        public int ImportOverCount
        {
            get
            {
                return currImportIndex + 1;
            }
        }

        public int ImportAllCount
        {
            get
            {
                return SelectList.Count;
            }
        }

        public ImportData()
        {
            currImportIndex = -1;
            RentList = new List<ImportDataItem>();
            SellList = new List<ImportDataItem>();
            SelectList = new List<ImportDataItem>();
        }

        /// <summary>
        /// Static, so every ImportData instance shares this one lock.
        /// </summary>
        static object _Lock = new object();
        public void Add(ImportDataItem item)
        {
            lock (_Lock)
            {
                // Entries whose type is neither Rent nor Sell are dropped.
                if (item.ViewData.Type == HouseDataType.Rent)
                {
                    RentList.Add(item);
                }
                else if (item.ViewData.Type == HouseDataType.Sell)
                {
                    SellList.Add(item);
                }
            }
        }

        public bool TryImportNext()
        {
            if (IsOver)
            {
                return false;
            }
            else
            {
                currImportIndex++;
                return true;
            }
        }

        public List<ImportDataItem> GetViewDataList(HouseDataType type, string keyword)
        {
            List<ImportDataItem> list = new List<ImportDataItem>();
            // Any type other than Rent reads SellList.
            List<ImportDataItem> vdList = type == HouseDataType.Rent ? RentList : SellList;
            if (string.IsNullOrEmpty(keyword))
            {
                // With no keyword the stored list itself is returned, not a copy, so changes to
                // the result reach RentList or SellList.
                list = vdList;
            }
            else
            {
                if (vdList != null)
                {
                    lock (_Lock)
                    {
                        foreach (ImportDataItem vd in vdList)
                        {
                            // A match is a case-sensitive substring test on the short info text.
                            if (vd.ViewData.SimpleInfo.Contains(keyword))
                            {
                                list.Add(vd);
                            }
                        }
                    }
                }
            }
            return list;
        }
    }

    public class ImportDataItem
    {
        public ViewData ViewData;
        public HouseData HouseData;
    }

    public class ViewData
    {
        public string Id;
        public string Url;
        public string SimpleInfo;
        /// <summary>
        /// 子类型
        /// </summary>
        public HouseDataSubType SubType;
        public HouseDataType Type;
        public ViewData()
        {
            // Each entry gets a fresh GUID id and defaults to the House subtype.
            Id = Guid.NewGuid().ToString();
            SubType = HouseDataSubType.House;
        }
    }
}
