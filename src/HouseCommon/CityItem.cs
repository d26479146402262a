/*
 * A tree of named items with full-pinyin and initial-letter fields that converts to and from
 * nested Hashtables. ToHashTable and GetChildList call each other to turn children into an
 * ArrayList of Hashtables. Crate and GetCityList call each other to rebuild the tree, linking each
 * child to its Parent.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace HouseCommon
{
    /// <summary>
    /// 城市项
    /// </summary>
    public class CityItem
    {
        /// <summary>
        /// 名称
        /// </summary>
        public string Text;
        /// <summary>
        /// 全拼音
        /// </summary>
        public string Pingyin;
        /// <summary>
        /// 首字母
        /// </summary>
        public string PyHead;
        /// <summary>
        /// 父亲节点
        /// </summary>
        public CityItem Parent;

        public List<CityItem> ChildList;

        public Hashtable ToHashTable()
        {
            var ht = new Hashtable();
            ht["Text"] = Text;
            ht["Pingyin"] = Pingyin;
            ht["PyHead"] = PyHead;
            // _refreshTime stays at MinValue until Update is called, so items never updated carry
            // no "Refresh" key.
            if (_refreshTime>DateTime.MinValue)
            {
                ht["Refresh"] = _refreshTime.ToShortDateString();
            }
            // The key is written only when ChildList is non-null; Crate leaves ChildList null when
            // the key is absent.
            if (ChildList!=null)
            {
                ht["ChildList"] = GetChildList(ChildList);
            }
            return ht;
        }

        public void Update()
        {
            _refreshTime = DateTime.Now;
        }
        /// <summary>
        /// 是否可更新
        /// </summary>
        bool CanRefresh
        {
            get
            {
                // Becomes true once a month has passed since Update, e.g. updated March 10,
                // refreshable after April 10; it is also true before any Update.
                if (_refreshTime.AddMonths(1)<DateTime.Now)
                {
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// 刷新时间
        /// </summary>
        private DateTime _refreshTime = DateTime.MinValue;

        public CityItem GetChild(string childText)
        {
            CityItem item = null;
            // Returns null for empty text, no children or no match; the first exact match wins.
            if (!string.IsNullOrEmpty(childText) && ChildList != null)
            {
                foreach (CityItem i in ChildList)
                {
                    if (i.Text==childText)
                    {
                        item = i;
                        break;
                    }
                }
            }
            return item;
        }

        public static CityItem Crate(Hashtable ht,CityItem parent)
        {
            // Text, Pingyin and PyHead must be present and non-null, or ToString throws; the
            // values are trimmed.
            var item = new CityItem
                         {Text = ht["Text"].ToString().Trim(),
                         Pingyin = ht["Pingyin"].ToString().Trim(),
                         PyHead = ht["PyHead"].ToString().Trim(),Parent = parent};
            if (ht["ChildList"]!=null)
            {
                // Children get the new item as Parent.
                item.ChildList = GetCityList(ht["ChildList"] as ArrayList,item);
            }
            return item;
        }

        public static List<CityItem> GetCityList(ArrayList list,CityItem parent)
        {
            var cityList = new List<CityItem>();
            foreach (object o in list)
            {
                // A non-Hashtable element becomes null through "as", and Crate then throws.
                var city = Crate(o as Hashtable,parent);
                cityList.Add(city);
            }
            return cityList;
        }
        public static ArrayList  GetChildList(List<CityItem> list)
        {
            var arr = new ArrayList();
            // A null list yields an empty ArrayList.
            if (list != null)
            {
                foreach (CityItem t in list)
                {
                arr.Add(t.ToHashTable());
                }
            }
            return arr;
        }
    }
}
