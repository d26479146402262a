/*
 * Holds the filter state of a house-listing search page and round-trips it through a query string.
 * ReSet rebuilds a URL template from the incoming parameters, splits the decoded s value on dashes
 * so that each registered search arg can read its value, and then gives each arg a URL in which
 * its own segment is a named placeholder. OutputHtml and OutputSql then walk the same args,
 * keeping only those that support the selected spider type, to render the filter panel and to join
 * SQL fragments. Create returns an instance that has already been reset with an empty query.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using HouseCommon;
using Partner.Perhouse.Task.Common;

namespace HouseClient.WebInfoExtracter.UI.Perhouse
{

    public class PerhouseSearchArgs
    {
        /// <summary>
        /// Each instance has one generator, and every ReSet draws a new r value from it.
        /// </summary>
        Random _ran = new Random();

        /// <summary>
        /// Holds a template of the form s={0}&amp;r=NNNNNN&amp;key=value..., where {0} is later
        /// filled with the dash-joined segments in SetSearchArgsUrlFormat.
        /// </summary>
        public string UrlFormat;
        public CityItem City;
        public PerRegion PerRegion;
        /// <summary>
        /// PagerArgs is created but never registered in SearchArgsDic, so ReSet, OutputHtml and
        /// OutputSql in this class do not touch it.
        /// </summary>
        public PagerArgs PagerArgs;
        public SpiderTypeArgs SpiderTypeArgs;
        public HouseOfWymcArgs HouseOfWymcArgs;
        public HouseOfSellPriceArgs HouseOfSellPriceArgs;
        public HouseOfRentPriceArgs HouseOfRentPriceArgs;
        public HouseOfAreaArgs HouseOfAreaArgs;
        public HouseOfSubTypeArgs HouseOfSubTypeArgs;
        public HouseOfTypeArgs HouseOfTypeArgs;
        public HouseOfFloorArgs HouseOfFloorArgs;
        public HouseOfFitmentTypeArgs HouseOfFitmentTypeArgs;
        public HouseOfWebsiteArgs HouseOfWebsiteArgs;
        public HouseOfDataYearArgs HouseOfDataYearArgs;
        public HouseOfKeyword HouseOfKeyword;

        /// <summary>
        /// Maps each arg's SearchPageIndexEnum value to the arg. That key is the index passed to
        /// ExtractIndexValue, and the s segments are built by enumerating this dictionary.
        /// </summary>
        Dictionary<int, SearchArgsBase> SearchArgsDic;

        /// <summary>
        /// 初始化类
        /// </summary>
        /// <param name="city"></param>
        /// <param name="perRegion"></param>
        public PerhouseSearchArgs(CityItem city, PerRegion perRegion)
        {
            City = city;
            PerRegion = perRegion;

            PagerArgs = new PagerArgs();
            SpiderTypeArgs = new SpiderTypeArgs();
            // Only the property-name args and the website args receive the city.
            HouseOfWymcArgs = new HouseOfWymcArgs(City);
            HouseOfSellPriceArgs = new HouseOfSellPriceArgs();
            HouseOfRentPriceArgs = new HouseOfRentPriceArgs();
            HouseOfAreaArgs = new HouseOfAreaArgs();
            HouseOfSubTypeArgs = new HouseOfSubTypeArgs();
            HouseOfTypeArgs = new HouseOfTypeArgs();
            HouseOfFloorArgs = new HouseOfFloorArgs();
            HouseOfFitmentTypeArgs = new HouseOfFitmentTypeArgs();
            HouseOfWebsiteArgs = new HouseOfWebsiteArgs(City);
            HouseOfDataYearArgs = new HouseOfDataYearArgs();
            HouseOfKeyword = new HouseOfKeyword();

            // Each arg is registered under its SearchPageIndexEnum value, and Add throws if an
            // enum value is used twice.
            SearchArgsDic = new Dictionary<int, SearchArgsBase>();
            //保证序号一致
            SearchArgsDic.Add((int)SearchPageIndexEnum.SpiderType, SpiderTypeArgs);
            SearchArgsDic.Add((int)SearchPageIndexEnum.Wymc, HouseOfWymcArgs);
            SearchArgsDic.Add((int)SearchPageIndexEnum.PriceOfSell, HouseOfSellPriceArgs);
            SearchArgsDic.Add((int)SearchPageIndexEnum.PriceOfRent, HouseOfRentPriceArgs);
            SearchArgsDic.Add((int)SearchPageIndexEnum.Area, HouseOfAreaArgs);
            SearchArgsDic.Add((int)SearchPageIndexEnum.UseType, HouseOfSubTypeArgs);
            SearchArgsDic.Add((int)SearchPageIndexEnum.HouseType, HouseOfTypeArgs);
            SearchArgsDic.Add((int)SearchPageIndexEnum.Floor, HouseOfFloorArgs);
            SearchArgsDic.Add((int)SearchPageIndexEnum.FitmentType, HouseOfFitmentTypeArgs);
            SearchArgsDic.Add((int)SearchPageIndexEnum.Website, HouseOfWebsiteArgs);
            SearchArgsDic.Add((int)SearchPageIndexEnum.DataYear, HouseOfDataYearArgs);
            SearchArgsDic.Add((int)SearchPageIndexEnum.Keyword, HouseOfKeyword);
        }

        /// <summary>
        /// 创建类对象
        /// </summary>
        /// <param name="city"></param>
        /// <param name="perRegion"></param>
        /// <returns></returns>
        public static PerhouseSearchArgs Create(CityItem city, PerRegion perRegion)
        {
            // The constructor only builds the args, and ReSet is what sets UrlFormat and each
            // SearchArgsUrlFormat. With empty input the split yields one empty piece, which is
            // skipped. UrlFormat therefore becomes just s={0}&r=NNNNNN, and every arg extracts
            // from an empty s.
            PerhouseSearchArgs obj = new PerhouseSearchArgs(city, perRegion);
            obj.ReSet(string.Empty);
            return obj;
        }

        /// <summary>
        /// 根据字符串值重设各种属性
        /// </summary>
        /// <param name="pvalue"></param>
        public void ReSet(string pvalue)
        {
            // The order matters. ExtractValue must fill each arg's IndexValue before
            // SetSearchArgsUrlFormat reads it, and UrlFormat must exist before that last step
            // formats into it.
            CrateUrlFormat(pvalue);
            ExtractValue(pvalue);
            SetSearchArgsUrlFormat();
        }

        /// <summary>
        /// 创建URL格式
        /// </summary>
        /// <param name="pvalue"></param>
        void CrateUrlFormat(string pvalue)
        {
            // The upper bound of Next is exclusive, so r is a six-digit number from 100000 to
            // 999998.
            int ran = _ran.Next(100000, 999999);
            string format = pvalue;

            // The doubled braces leave a literal {0} for the s segments, so ran 123456 gives
            // s={0}&r=123456. The copy of pvalue assigned just above is overwritten here.
            format = string.Format("s={{0}}&r={0}", ran);

            Dictionary<string, string> dic = new Dictionary<string, string>();
            // When a key appears twice, the later value overwrites the earlier one. Empty pieces,
            // such as those from a trailing &, are skipped.
            foreach (string s in pvalue.Split('&'))
            {
                if (string.IsNullOrEmpty(s)) continue;

                string pkey = s.Split('=')[0];
                string pval = s.Split('=')[1];
                dic[pkey] = pval;
            }

            foreach (KeyValuePair<string, string> pair in dic)
            {
                // s is rebuilt from the args and r is regenerated, while page is dropped from the
                // template. Every other parameter is carried over with its value URL-encoded, so
                // s=1-2&page=3&city=bj yields s={0}&r=NNNNNN&city=bj.
                if (FFHelper.EqualsString(pair.Key, "s")) continue;
                if (FFHelper.EqualsString(pair.Key, "page")) continue;
                if (FFHelper.EqualsString(pair.Key, "r")) continue;
                format += string.Format("&{0}={1}", pair.Key, HttpUtility.UrlEncode(pair.Value));
            }

            UrlFormat = format;
        }

        /// <summary>
        /// 根据字符串提取值
        /// </summary>
        void ExtractValue(string pvalue)
        {
            string sValue = string.Empty;
            Dictionary<string, string> dic = new Dictionary<string, string>();
            foreach (string s in pvalue.Split('&'))
            {
                if (string.IsNullOrEmpty(s)) continue;

                string pkey = s.Split('=')[0];
                string pval = s.Split('=')[1];
                dic[pkey] = pval;
            }

            foreach (KeyValuePair<string, string> pair in dic)
            {
                // Because dic keys are unique, at most one s entry exists. Without one, sValue
                // stays empty.
                if (FFHelper.EqualsString(pair.Key, "s"))
                {
                    //解析 s 的值
                    sValue = HttpUtility.UrlDecode(pair.Value);

                    break;
                }
            }

            // For example, s=2-0-15 decodes to 2-0-15 and splits into "2", "0" and "15". Each arg
            // receives the raw string, this array and its own enum key.
            string[] strIndexArray = (sValue ?? string.Empty).Split('-');

            foreach (KeyValuePair<int, SearchArgsBase> pair in SearchArgsDic)
            {
                pair.Value.ExtractIndexValue(sValue, strIndexArray, pair.Key);
            }
        }

        /// <summary>
        /// Gives each registered arg a URL in which its own segment of s is the placeholder
        /// {ArgsName}, while every other segment keeps its current IndexValue.
        /// </summary>
        void SetSearchArgsUrlFormat()
        {
            //给每个控件增加URL格式
            foreach (KeyValuePair<int, SearchArgsBase> pair in SearchArgsDic)
            {
                List<string> list = new List<string>();
                foreach (KeyValuePair<int, SearchArgsBase> pair2 in SearchArgsDic)
                {
                    if (pair.Key == pair2.Key)
                    {
                        //这里是占位的，不用转URL码
                        list.Add(string.Format("{{{0}}}", pair2.Value.ArgsName));
                    }
                    else
                    {
                        // Only the keyword's IndexValue is URL-encoded, and the other values are
                        // inserted unchanged.
                        if (pair2.Value is HouseOfKeyword)
                            list.Add(HttpUtility.UrlEncode(pair2.Value.IndexValue));
                        else
                            list.Add(pair2.Value.IndexValue);
                    }
                }

                // For example, take three args with values 1, 0 and abc, where the current arg is
                // second and has ArgsName area. The result is s=1-{area}-abc&r=NNNNNN plus the
                // carried-over parameters, and every arg shares the same r within one ReSet.
                string url = string.Format(this.UrlFormat, string.Join("-", list.ToArray()));

                pair.Value.SearchArgsUrlFormat = url;
            }
        }

        /// <summary>
        /// 输出搜索列表
        /// </summary>
        /// <returns></returns>
        public string OutputHtml()
        {
            StringBuilder selected = new StringBuilder();

            StringBuilder sb = new StringBuilder();

            sb.Append("<div class=\"seltion-cont\">");

            foreach (KeyValuePair<int, SearchArgsBase> obj in SearchArgsDic)
            {
                // The first pass renders link-style (A) controls one after another. Only args
                // whose SupportedSpiderType contains the current spider type appear, and each one
                // rendered also adds its selected-state markup to the summary.
                if (obj.Value.HtmlControlType == HtmlControlTypeEnum.A)
                {
                    if (obj.Value.SupportedSpiderType.Contains(SpiderTypeArgs.SpiderType))
                    {
                        sb.Append(obj.Value.OutputHtml());

                        selected.Append(obj.Value.OutputSelectedHtml());
                    }
                }
            }


            // The second pass groups Select-type controls inside one row labelled 其他. That row is
            // emitted even when no select control qualifies.
            sb.Append("<dl class=\"selitem selitem-area lh24 clearfix\">");
            sb.Append("        <dt>其他:</dt>");
            sb.Append("        <dd>");
            foreach (KeyValuePair<int, SearchArgsBase> obj in SearchArgsDic)
            {
                if (obj.Value.HtmlControlType == HtmlControlTypeEnum.Select)
                {
                    if (obj.Value.SupportedSpiderType.Contains(SpiderTypeArgs.SpiderType))
                    {
                        sb.Append(obj.Value.OutputHtml());

                        selected.Append(obj.Value.OutputSelectedHtml());
                    }
                }
            }
            sb.Append("        </dd>");
            sb.Append("    </dl>");

            // The keyword box is rendered after the grid without checking its spider-type support.
            sb.Append(HouseOfKeyword.OutputHtml());

            sb.Append("</div>");

            // Whether the summary block appears depends only on the selected markup gathered in
            // the two passes. HouseOfKeyword.OutputSelectedHtml is added only inside this block.
            if (selected.Length > 0)
            {
                sb.Append("<div class=\"ui-search-filter clearfix clear\">");
                sb.Append("   <div class=\"ui-search-filter-title\">已选条件:</div>");
                sb.Append("   <div class=\"ui-search-filter-cont\">");
                sb.Append("       <ul class=\"ui-search-filter-opts\">");
                sb.Append(selected);

                sb.Append(HouseOfKeyword.OutputSelectedHtml());

                sb.Append("       </ul>");
                sb.Append("   </div>");
                sb.Append("</div>");
            }

            return sb.ToString();
        }

        /// <summary>
        /// 输出查询语句
        /// </summary>
        /// <returns></returns>
        public string OutputSql()
        {
            // Fragments are joined in a fixed order with nothing between them, so any joining text
            // has to come from the fragments themselves. SpiderTypeArgs and HouseOfDataYearArgs
            // contribute nothing here.
            StringBuilder sb = new StringBuilder();

            //子类型
            if(HouseOfSubTypeArgs.SupportedSpiderType.Contains(SpiderTypeArgs.SpiderType))
                sb.Append(HouseOfSubTypeArgs.OutputSql());

            //售价
            if (HouseOfSellPriceArgs.SupportedSpiderType.Contains(SpiderTypeArgs.SpiderType))
                sb.Append(HouseOfSellPriceArgs.OutputSql());

            //租价
            if (HouseOfRentPriceArgs.SupportedSpiderType.Contains(SpiderTypeArgs.SpiderType))
                sb.Append(HouseOfRentPriceArgs.OutputSql());

            //建筑面积
            if (HouseOfAreaArgs.SupportedSpiderType.Contains(SpiderTypeArgs.SpiderType))
                sb.Append(HouseOfAreaArgs.OutputSql());

            //户型
            if (HouseOfTypeArgs.SupportedSpiderType.Contains(SpiderTypeArgs.SpiderType))
                sb.Append(HouseOfTypeArgs.OutputSql());

            //楼层
            if (HouseOfFloorArgs.SupportedSpiderType.Contains(SpiderTypeArgs.SpiderType))
                sb.Append(HouseOfFloorArgs.OutputSql());

            //装修
            if (HouseOfFitmentTypeArgs.SupportedSpiderType.Contains(SpiderTypeArgs.SpiderType))
                sb.Append(HouseOfFitmentTypeArgs.OutputSql());

            //物业名称
            if (HouseOfWymcArgs.SupportedSpiderType.Contains(SpiderTypeArgs.SpiderType))
            {
                //如果有关键键则不用，因为关键字要提前匹配
                if (string.IsNullOrEmpty(HouseOfKeyword.IndexValue))
                    sb.Append(HouseOfWymcArgs.OutputSql());
            }

            //网站来源
            if (HouseOfWebsiteArgs.SupportedSpiderType.Contains(SpiderTypeArgs.SpiderType))
                sb.Append(HouseOfWebsiteArgs.OutputSql());

            //关键字
            if (HouseOfKeyword.SupportedSpiderType.Contains(SpiderTypeArgs.SpiderType))
                sb.Append(HouseOfKeyword.OutputSql());

            // The result is an empty string when no arg applies or every fragment is empty.
            return sb.ToString();
        }
    }
}
