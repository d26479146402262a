/*
 * Sorts ListView items by the clicked column, using a per-column ColumnType held in colTypes by
 * column index. The public constructor installs the sorter as the list's ListViewItemSorter and
 * subscribes to ColumnClick. A click goes through SetSortColIndex, which picks the column and
 * flips or resets the direction, and then calls ListView.Sort. Sort calls Compare, which looks up
 * the comparison for the column's type in the static compareDelegates table and negates the result
 * when descending. Every clickable column needs an entry in colTypes, or SetSortColIndex throws.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;

namespace HouseClient.WebInfoExtracter.UI
{
    public class ListViewColumnSorter : IComparer
    {
        /// <summary>
        /// 可排序的列类型
        /// </summary>
        public enum ColumnType
        {
            String,
            Integer
        }

        /// <summary>
        /// 存储哪些列指定为哪种类型并用以排序
        /// key is index of column (base on zero)
        /// value is which type do you want to sort such as 
        /// Integer, String
        /// </summary>
        List<ColumnType> colTypes;

        /// <summary>
        /// 保存比较委托的静态字典,方便获取。key是列类型的枚举，value是比较委托
        /// </summary>
        static Dictionary<ColumnType, ListViewComparerHanlder<string, string,bool> > compareDelegates;

        /// <summary>
        /// Both ColumnType values are registered here, so the dictionary lookup in DoComparer finds
        /// a delegate for every defined type.
        /// </summary>
        static ListViewColumnSorter()
        {
            compareDelegates = new Dictionary<ColumnType, ListViewComparerHanlder<string, string,bool>>();
            //添加Integer 类型的比较方法
            compareDelegates[ColumnType.Integer] = IntegerCompare;
            //添加字符串排序比较方法
            compareDelegates[ColumnType.String] = StringCompare;
        }
        

        /// <summary>
        /// 用于执行比较所有Item的方法的委托
        /// </summary>
        /// <typeparam name="T1"></typeparam>
        /// <typeparam name="T2"></typeparam>
        /// <typeparam name="T3"></typeparam>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        /// <param name="p3"></param>
        /// <returns></returns>
        delegate int ListViewComparerHanlder<T1, T2, T3>(T1 p1,T2 p2,T3 p3);
        /// <summary>
        /// Starts at 0, so the first click on column 0 is treated as a click on the current column.
        /// </summary>
        int columnToSort;
        /// <summary>
        /// Starts at the enum default, None, under which Compare reports every pair as equal until
        /// a direction is set.
        /// </summary>
        SortOrder sortOrder;
        bool isStringCompareIgnoreCase;//字符串排序是否忽略大小写

        /// <summary>
        /// 构造函数 禁用默认构造函数
        /// </summary>
        private ListViewColumnSorter()
        {
            // Case-insensitive string comparison is the default; IsStringCompareIgnoreCase changes
            // it.
            colTypes = new List<ColumnType>();
            isStringCompareIgnoreCase = true;
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="types"></param>
        public ListViewColumnSorter(ListView lvi,params ColumnType[] types)
            :this()
        {
            // A null or empty types array leaves colTypes empty, so any column click throws until
            // types are added with AddColType.
            if (types != null)
            {
                for (int i = 0; i < types.Length; i++)
                {
                    colTypes.Add(types[i]);
                }
            }
            // The list must not be null. The same instance serves as the comparer and as the click
            // handler, so they share columnToSort and sortOrder.
            lvi.ListViewItemSorter = this;
            //事件处理
            lvi.ColumnClick += new ColumnClickEventHandler(lvi_ColumnClick);
        }

        /// <summary>
        /// 定义listview的columnclick事件委托的方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void lvi_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            // The sender is the ListView this sorter was attached to; Sort re-runs Compare with
            // the column and direction just updated.
            ListView lvi=sender as ListView;
            
            //点击列后设置排序依据
            SetSortColIndex(e.Column, true);
            lvi.Sort();
        }

        /// <summary>
        /// 按常规方式改变排序方向
        /// </summary>
        void NormallyChangeOrderOfSort()
        {
            // Ascending becomes Descending and Descending becomes Ascending; None, such as after
            // ClearOrder, becomes Ascending.
            switch (sortOrder)
            {
                case SortOrder.Ascending:
                    {
                        sortOrder = SortOrder.Descending;
                        break;
                    }
                case SortOrder.Descending:
                    {
                        sortOrder = SortOrder.Ascending;
                        break;
                    }
                default:
                    {
                        sortOrder = SortOrder.Ascending;
                        break;
                    }
            }
        }
        /// <summary>
        /// 修改对某列比较时应使用的类型，比如要求对某列进行int比较
        /// </summary>
        /// <param name="colIndex"></param>
        /// <param name="type"></param>
        public void SetColType(int colIndex, ColumnType type)
        {
            // Only existing entries, from 0 to Count minus 1, can be changed; AddColType is the
            // way to describe an added column.
            if (colIndex >= colTypes.Count || colIndex < 0)
                throw new ArgumentException("Invalid column : " + colIndex);
            colTypes[colIndex] = type;
        }

        /// <summary>
        /// 在colTypes中添加一个对新添加列的类型的规定
        /// </summary>
        /// <param name="colType"></param>
        public void AddColType(ColumnType colType)
        {
            colTypes.Add(colType);
        }

        public void RemoveColType(int colIndex)
        {
            // Later entries shift down by one, which keeps indexes aligned when the ListView
            // column at the same index is removed. An out-of-range index throws
            // ArgumentOutOfRangeException from the list.
            colTypes.RemoveAt(colIndex);
        }

        /// <summary>
        /// 清除排序
        /// </summary>
        public void ClearOrder()
        {
            // Compare then returns 0 for every pair. Because the column resets to 0, a later click
            // on column 0 moves None to Ascending, and a click on any other column also sets
            // Ascending.
            sortOrder = SortOrder.None;
            columnToSort = 0;
        }

        /// <summary>
        /// 设置进行排序的列的index
        /// </summary>
        /// <param name="colIndex"></param>
        public void SetSortColIndex(int colIndex, bool simulateClickToChangeSortOrder)
        {
            // For example, with column 2 ascending, clicking column 2 gives descending, and
            // clicking column 3 then gives ascending on column 3. With the flag false, only the
            // column changes and the direction is kept.
            if (colIndex < 0 || colIndex >= colTypes.Count)
                throw new ArgumentException("Invalid column : " + colIndex);
            if (simulateClickToChangeSortOrder)//模拟点击方式改变排序方向
            {
                if (colIndex == columnToSort)//这是需要改变排序方向
                    NormallyChangeOrderOfSort();
                else
                    sortOrder = SortOrder.Ascending;
            }
            columnToSort = colIndex;
        }

        /// <summary>
        /// 获取或设置执行字符串比较时是否忽略大小写
        /// </summary>
        public bool IsStringCompareIgnoreCase
        {
            get { return isStringCompareIgnoreCase; }
            set { isStringCompareIgnoreCase = value; }
        }

        /// <summary>
        /// 获取或设置排序方向
        /// </summary>
        public SortOrder SortOrder//设置列头状态
        {
            get { return sortOrder; }
            set { sortOrder = value; }
        }

       

        #region IComparer 成员
        /// <summary>
        /// 必须实现的方法，用户不调用
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public int Compare(object x, object y)
        {
            // None leaves the order as the comparison finds it, with every pair reported equal.
            if (sortOrder == SortOrder.None)
                return 0;
            int re = DoComparer((ListViewItem)x, (ListViewItem)y);
            // For example, IntegerCompare("5", "10") gives -1, so ascending puts 5 first, while
            // descending returns 1 and puts 10 first.
            if (sortOrder == SortOrder.Ascending)
                return re;
            else return -re;
        }

        /// <summary>
        /// 进行比较的方法
        /// </summary>
        /// <param name="listviewX"></param>
        /// <param name="listviewY"></param>
        /// <returns></returns>
        private int DoComparer(ListViewItem listviewX, ListViewItem listviewY)
        {
            string nameX = null;
            string nameY = null;
            // An item with fewer sub-items than the sort column compares with null text.
            // IntegerCompare treats that as empty, and string.Compare orders null before any
            // string.
            if (columnToSort < listviewX.SubItems.Count)
                nameX = listviewX.SubItems[columnToSort].Text;
            if (columnToSort < listviewY.SubItems.Count)
                nameY = listviewY.SubItems[columnToSort].Text;

            //获取列类型，要进行什么样的比较
            ColumnType covertType = colTypes[columnToSort];
            // The ColumnType for the sort column is looked up in colTypes just above; this picks
            // its comparison from the static table.
            ListViewComparerHanlder<string, string, bool> compareHandler = compareDelegates[covertType];

            return compareHandler(nameX, nameY, isStringCompareIgnoreCase);

            
        }
        #endregion

        /// <summary>
        /// 字符串比较方式
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="ignoreCase"></param>
        /// <returns></returns>
        private static int StringCompare(string x, string y, bool ignoreCase)
        {
            // This is a culture-sensitive string.Compare, with case ignored when ignoreCase is
            // true.
            return string.Compare(x, y, ignoreCase);
        }

        /// <summary>
        /// Integer比较方式
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        private static int IntegerCompare(string x, string y,bool parameter)
        {
            // The order produced is null or empty text first, then integers by value, then text
            // that is not an integer, compared as strings using the parameter as the ignore-case
            // flag. For example, "", "9", "10", "abc" sort in that order, with "9" before "10",
            // unlike a plain string sort.
            if (String.IsNullOrEmpty(x))
            {
                if (String.IsNullOrEmpty(y))
                    return 0;
                return -1;
            }
            else
            {
                if (String.IsNullOrEmpty(y))
                    return 1;
                int _x, _y;
                bool _isXInt = int.TryParse(x, out _x);
                bool _isYInt = int.TryParse(y, out _y);
                if (!_isXInt)
                {
                    if (!_isYInt)
                        return string.Compare(x, y, parameter);
                    return 1;
                }
                else
                {
                    if (!_isYInt)
                        return -1;
                }
                return _x.CompareTo(_y);
            }
        }
    }
}
