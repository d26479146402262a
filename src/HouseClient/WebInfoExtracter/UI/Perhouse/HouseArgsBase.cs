/*
 * Holds an ordered list of choice items for one house search condition, plus the position of the
 * chosen item. Subclasses fill the list. SetIndex or SetCustomValue moves the selection, and
 * SelectedItem reads it back. SetCustomValue switches the selection to the custom item only when
 * it is given a positive bound.
 */
namespace HouseClient.WebInfoExtracter.UI.Perhouse
{
    using System;
    using System.Collections.Generic;
    using HouseClient.WebInfoExtracter;

    /// <summary>
    /// 出租/售搜索条件的值
    /// </summary>
    public abstract class HouseArgsBase : SearchArgsBase
    {
        /// <summary>
        /// Subclasses add items in Index order starting at 0, so an item's Index equals its list
        /// position.
        /// </summary>
        protected List<SelectItem> _selectItemList;

        public List<SelectItem> SelectItemList
        {
            get { return _selectItemList; }
        }

        /// <summary>
        /// Position of the selected item in _selectItemList; subclasses also write it from parsed
        /// URL values.
        /// </summary>
        protected int _index;

        public int Index
        {
            get { return _index; }
        }

        public HouseArgsBase()
            : base()
        {
            this._selectItemList = new List<SelectItem>();
        }

        public virtual void SetIndex(int index)
        {
            this._index = index;
            // Clears the custom item's range to -1/-1; with no positive bound, the index just set
            // is kept.
            SetCustomValue(-1, -1);
        }

        public virtual void SetCustomValue(int b, int e)
        {
            if (_selectItemList != null)
            {
                foreach (SelectItem item in _selectItemList)
                {
                    if (item.Type == SelectItemTypeEnum.Custom)
                    {
                        item.StartValue = b;
                        item.EndValue = e;

                        // Only a positive bound makes the custom item active. A negative start is
                        // stored as 0 and an end of 0 or less as open (-1), so "-5_100" becomes 0 to
                        // 100 and "80_" becomes 80 and up.
                        if (b > 0 || e > 0)
                        {
                            item.StartValue = b < 0 ? 0 : b;
                            item.EndValue = e <= 0 ? -1 : e;
                            _index = item.Index;
                        }
                    }
                }
            }
        }

        public SelectItem SelectedItem
        {
            get
            {
                // Indexes by position, so it throws when _index is outside the list.
                return _selectItemList[_index];
            }
        }

        public SelectItem CustomSelectedItem
        {
            get
            {
                if (_selectItemList != null)
                {
                    foreach (SelectItem item in _selectItemList)
                    {
                        if (item.Type == SelectItemTypeEnum.Custom)
                        {
                            return item;
                        }
                    }
                }
                return null;
            }
        }
    }
}
