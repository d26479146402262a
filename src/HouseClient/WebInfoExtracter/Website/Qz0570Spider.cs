/*
 * Crawls one site's sale and rent list pages and turns each listing into a RemindHouseInfo.
 * NextpageInit sets the start and root URLs per type, GetInfoList reads one list page, and
 * GetNextPageUrl gives the following page. Both types share one list layout, so GetSellResults
 * reuses GetRentResults. GetInfo fills in a listing's details by reading its page through
 * Qz0570SpiderForBrowser.GetData and copying the result back.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Openlab.Utils.Html;
namespace HouseClient.WebInfoExtracter.Website
{
    [ClassDescription("泉州东方热线")]
    [ClassCategory(ClassCategoryEnum.SpecifyingSite)]
    [EditClass(EditClassEnum.WebWithWebForm)]
    public class Qz0570Spider : Spider
    {
        /// <summary>
        /// Pages are decoded as GB2312, and GetInfo passes the same encoding to CollectContext.
        /// </summary>
        public Qz0570Spider(SpiderKey spiderKey)
            : base(spiderKey)
        {
            _encode = Encoding.GetEncoding("gb2312");
        }

        /// <summary>
        /// Only Rent and Sale set URLs here, and other spider types keep what the base call set.
        /// RootUrl is the base used to make listing links absolute.
        /// </summary>
        protected override void NextpageInit(Listpager listpager)
        {
            base.NextpageInit(listpager);
                switch (listpager.Key.SpiderType)
                {
                    case SpiderType.Rent:
                        listpager.RootUrl = "http://www.0570.com/cz/";
                        listpager.ListPageStartUrl = "http://www.0570.com/search.php?chid=2&caid=4&mchid=1&page=1";
                        break;
                    case SpiderType.Sale:
                        listpager.RootUrl = "http://www.0570.com/cs/";
                        listpager.ListPageStartUrl = "http://www.0570.com/search.php?chid=3&caid=3&mchid=1&page=1";
                        break;
                }
        }
         
        /// <summary>
        /// The next list URL is built from the current URL's page query parameter with a step of 1.
        /// </summary>
        protected override string GetNextPageUrl(Listpager listpager)
        {
            string url = Listpagers.GetNextPageUrl(listpager.CurrPageUrl,"page",1);
            return url;
        }

        /// <summary>
        /// Any type other than Rent or Sale throws ArgumentException.
        /// </summary>
        protected override List<RemindHouseInfo> GetInfoList(Listpager listpager)
        {
            switch (listpager.Key.SpiderType)
            {
                case SpiderType.Rent:
                    return GetRentResults(listpager);
                case SpiderType.Sale:
                    return GetSellResults(listpager);
                default:
                    throw new ArgumentException(string.Format("Unsupport type {0}", listpager.Key.SpiderType));
            } 
        }

      public  List<RemindHouseInfo> GetRentResults(Listpager listpager)
        {
            List<RemindHouseInfo> infos = new List<RemindHouseInfo>();
            HtmlElement table = null;
            // Listings are the divs under the esfy div whose class is esfylist, and every other
            // div is skipped.
            if (OpenlabHtmlHelper.TryGetHtmlElement(listpager.CurrPageHtmlDoc, TryGetHEByTagEnum.ByCssClass, "div", "esfy", ref table))
            {
                foreach (HtmlElement item in table.GetElementsByTagName( "div"))
                {
                    if (item.CssClass.CompareString("esfylist") == false)
                    {
                        continue;
                    }
                    else
                    {
                        HtmlElement he = null;
                        // The item's first anchor gives the listing URL, made absolute against
                        // RootUrl, and the title from its title attribute.
                        if (OpenlabHtmlHelper.TryGetTopHtmlElement(item, "a", ref he))
                        {
                            RemindHouseInfo info2 = new RemindHouseInfo(listpager.Key);
                            string url = he.GetAttributeString("href", string.Empty).Trim();
                            info2.PageURL = FFHelper.GetAbsoluteUrl(url, listpager.RootUrl);
                            info2.Title = he.GetAttributeString("title", string.Empty);
                            HtmlElement hetmp = null;
                            // An item without an info div is dropped. The date is the span text
                            // inside it; without a span, the time two days before now is used
                            // instead. An item is kept only if TryParseTime accepts the value.
                            if (OpenlabHtmlHelper.TryGetHtmlElement(item, TryGetHEByTagEnum.ByCssClass, "div", "info", ref hetmp))
                            {
                                string tmp = string.Empty;
                                if (FFHelper.TrySubString3(hetmp.HTML, "<span>", "</span>", out tmp))
                                {
                                    if (PerDataExtracter.TryParseTime(tmp, ref info2))
                                    {
                                        infos.Add(info2);
                                    }
                                }
                                else
                                {
                                    DateTime dt = DateTime.Now;
                                    dt = dt.AddDays(-2);
                                    tmp = dt.ToString();
                                    if (PerDataExtracter.TryParseTime(tmp, ref info2))
                                    {
                                        infos.Add(info2);
                                    }
                                }
                            }

                        }
                        

                    }
                }
            }
            return infos;
        }

      /// <summary>
      /// Sale list pages share the rent layout, so the same reader serves both.
      /// </summary>
      public List<RemindHouseInfo> GetSellResults(Listpager listpager)
      {
          List<RemindHouseInfo> infos = GetRentResults(listpager);
          return infos;
      }

      protected  override RemindHouseInfo GetInfo(RemindHouseInfo info)
      {
           // The detail page is read into a fresh HouseData, which RemindHouseInfo.Adapter then
           // copies into info, passed by ref.
           CollectContext context = new CollectContext(info, this._encode); 
           HouseData d = new HouseData();
           Qz0570SpiderForBrowser.GetData(context, d);
           RemindHouseInfo.Adapter(d, ref info);
           return info;
      }
 
    }
}
