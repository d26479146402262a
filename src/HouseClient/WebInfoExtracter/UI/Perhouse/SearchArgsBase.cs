/*
 * Base for one search condition. It picks its raw value out of a split URL by position, and
 * subclasses build HTML, the selected chip and a SQL fragment from that value.
 */
namespace HouseClient.WebInfoExtracter.UI.Perhouse
{
    using System.Collections.Generic;

    public abstract class SearchArgsBase
    {
        public string IndexValue;
        public string SearchArgsUrlFormat;
        public HtmlControlTypeEnum HtmlControlType;

        /// <summary>
        /// The runtime class name, which is also the placeholder, such as "{SpiderTypeArgs}", that
        /// subclasses replace in SearchArgsUrlFormat.
        /// </summary>
        public virtual string ArgsName
        {
            get
            {
                string name = this.GetType().Name;
                return name;
            }
        }

        /// <summary>
        /// 提取索引相关的值
        /// </summary>
        public virtual void ExtractIndexValue(string source, string[] items, int index)
        {
            // A missing position yields "0"; for example, items {"1","3"} with index 2 gives "0".
            if (items.Length > 0 && items.Length >= index + 1)
            {
                IndexValue = items[index];
            }
            else
            {
                IndexValue = "0";
            }
        }

        public System.Collections.Generic.List<SpiderType> SupportedSpiderType = new System.Collections.Generic.List<SpiderType>();

        public abstract string OutputHtml();

        public abstract string OutputSelectedHtml();

        public abstract string OutputSql();
    }
}
