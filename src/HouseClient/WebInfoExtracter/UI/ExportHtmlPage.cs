/*
 * Builds one self-contained HTML page from export results grouped by SpiderType, with four tabs
 * for Rent, Sell, ToHire and ToBuy. ExportHtml writes the page shell and embedded script, asks
 * GetSpiderTypeCount for each tab's count, then calls GetDataHtml for each type in that fixed
 * order. GetDataHtml renders one table per RemindHouseInfo and invokes the shared static
 * ExportItemOverHandler after each one, so a listener sees progress arrive type by type in the
 * same order. The dictionary may be null or lack types; those tabs then show zero and stay empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;

namespace HouseClient.WebInfoExtracter.UI
{
    public class ExportHtmlPage
    {
        /// <summary>
        /// Invoked directly, without a null check, once per exported item, so it has to be assigned
        /// before ExportHtml runs whenever any of the four types has items.
        /// </summary>
        public static Action<SpiderType> ExportItemOverHandler;

        /// <summary>
        /// A null value becomes an empty string; anything else goes through ToString and then HTML
        /// encoding, so for example "&lt;b&gt;&amp;" becomes "&amp;lt;b&amp;gt;&amp;amp;". It is
        /// used for both attribute values and cell text.
        /// </summary>
        private static string HtmlText(object value)
        {
            return value == null ? string.Empty : WebUtility.HtmlEncode(value.ToString());
        }

        /// <summary>
        /// 获取该类型的总数
        /// </summary>
        /// <param name="type"></param>
        /// <param name="dic"></param>
        /// <returns></returns>
        static int GetSpiderTypeCount(SpiderType type, Dictionary<SpiderType, ExportProcess> dic)
        {
            int result = 0;
            // A null dictionary or a missing type both give 0, which becomes the number in
            // brackets on the tab label, such as "[0]".
            if (dic != null && dic.ContainsKey(type))
            {
                result = dic[type].RemindHouseInfoList.Count;
            }
            return result;
        }

        /// <summary>
        /// 获取数据HTML内容
        /// </summary>
        /// <param name="spiderType"></param>
        /// <param name="dic"></param>
        /// <returns></returns>
        static string GetDataHtml(SpiderType type, Dictionary<SpiderType, ExportProcess> dic)
        {
            StringBuilder html = new StringBuilder();
            // If the dictionary is null or has no entry for this type, nothing is appended and the
            // matching div in ExportHtml stays empty.
            if (dic != null && dic.ContainsKey(type))
            {
                foreach (RemindHouseInfo remindHouseInfo in dic[type].RemindHouseInfoList)
                {
                    // KeywordEx has to be built before its TitleHTML, HouseInfoHTML and
                    // AddressHTML are read below. Those three fragments are appended as is, rather
                    // than through HtmlText, so they carry their own markup into the page.
                    remindHouseInfo.CreateKeywordEx(string.Empty);
                    html.Append("   <hr />");

                    // Each listing gets a 950px table with the id Table_ followed by HouseId, a
                    // url attribute holding the page URL, and inline mouse handlers that tint the
                    // row while the pointer is over it.
                    html.Append("   <table id=\"Table_" + HtmlText(remindHouseInfo.HouseId) + "\" title=\"点击链接查看房源\" onmouseover=\"this.style.backgroundColor='#d2ffa6'\" onmouseout=\"this.style.backgroundColor=''\" cellspacing=\"0\" cellpadding=\"0\" url=\"" + HtmlText(remindHouseInfo.PageURL) + "\" style=\"width: 950px;font-size: 12px;\">");
                    html.Append("       <tr>");
                    html.Append("           <td style=\"width: 340px;\">");
                    html.Append("               <span name=\"Title\" href=\"" + HtmlText(remindHouseInfo.PageURL) + "\" houseId=\"" + HtmlText(remindHouseInfo.HouseId) + "\" class=\"title\">" + remindHouseInfo.KeywordEx.TitleHTML + "</span>");
                    html.Append("           </td>");
                    html.Append("           <td style=\"width: 160px;\">");
                    html.Append("               " + remindHouseInfo.KeywordEx.HouseInfoHTML);
                    html.Append("           </td>");
                    html.Append("           <td style=\"width: 260px;\">");
                    html.Append("               " + remindHouseInfo.KeywordEx.AddressHTML);
                    html.Append("           </td>");
                    html.Append("           <td style=\"width: 105px;\">");
                    html.Append("               " + HtmlText(remindHouseInfo.PublishTime));
                    html.Append("           </td>");
                    html.Append("           <td>");
                    // SpiderWebsite is dereferenced here, so every exported item must have it set.
                    html.Append("               <font color=\"Gray\">" + HtmlText(remindHouseInfo.SpiderWebsite.WebsiteName) + "</font>");
                    html.Append("           </td>");
                    html.Append("       </tr>");
                    html.Append("       <tr>");
                    html.Append("           <td colspan=\"5\">");
                    // The contact row prefers the phone-number image when its URL is present and
                    // otherwise shows the plain number in large red text. When both are empty, the
                    // cell is left blank and the contact name is left out as well.
                    if (!string.IsNullOrEmpty(remindHouseInfo.ContacterTelNOImgUrl))
                    {
                        html.AppendFormat("电话:<img src=\"{0}\" width=\"145\" height=\"18\" style=\"margin-top: 5px;\"/>", HtmlText(remindHouseInfo.ContacterTelNOImgUrl));
                        html.AppendFormat("&nbsp;联系人: {0}", HtmlText(remindHouseInfo.Contacter));
                    }
                    else if (!string.IsNullOrEmpty(remindHouseInfo.ContacterTelNO))
                    {
                        html.AppendFormat("电话:<font style=\"font-size: 20px;color:red;\">{0}</font>", HtmlText(remindHouseInfo.ContacterTelNO));
                        html.AppendFormat("&nbsp;联系人: {0}", HtmlText(remindHouseInfo.Contacter));
                    }
                    html.Append("           </td>");
                    html.Append("       </tr>");
                    html.Append("   </table>");

                    // The callback fires after the item's table is complete. For a type with N
                    // items it is called N times with that type, letting the caller compare the
                    // calls against the count from GetSpiderTypeCount.
                    ExportItemOverHandler(type);
                }
            }
            return html.ToString();
        }

        /// <summary>
        /// HTML导出
        /// </summary>
        /// <param name="dic"></param>
        /// <returns></returns>
        public static string ExportHtml(Dictionary<SpiderType, ExportProcess> dic)
        {
            StringBuilder html = new StringBuilder();
            html.Append(@"");
            html.Append("<html>");
            html.Append("    <head>");
            html.Append("        <title>个人房源导出文件</title>");
            html.Append("        <script>");
            // showData first resets all four links to the unselected style and hides their divs,
            // then highlights the chosen pair. The keys "rent", "sell", "tohire" and "tobuy" must
            // match the onclick arguments and the a_ and div_ ids written further down.
            html.Append("            function showData(type) {");
            html.Append("               var selectA;");
            html.Append("               var selectDiv;");
            html.Append("               var aRent = document.getElementById(\"a_Rent\");");
            html.Append("               var divRent = document.getElementById(\"div_Rent\");");
            html.Append("               var aSell = document.getElementById(\"a_Sell\");");
            html.Append("               var divSell = document.getElementById(\"div_Sell\");");
            html.Append("               var aToHire = document.getElementById(\"a_ToHire\");");
            html.Append("               var divToHire = document.getElementById(\"div_ToHire\");");
            html.Append("               var aToBuy = document.getElementById(\"a_ToBuy\");");
            html.Append("               var divToBuy = document.getElementById(\"div_ToBuy\");");
            html.Append("               setTypeControl(aRent, divRent, false);");
            html.Append("               setTypeControl(aSell, divSell, false);");
            html.Append("               setTypeControl(aToHire, divToHire, false);");
            html.Append("               setTypeControl(aToBuy, divToBuy, false);");
            html.Append("               switch (type) {");
            html.Append("                   case \"rent\":");
            html.Append("                       selectA = aRent;");
            html.Append("                       selectDiv = divRent;");
            html.Append("                       break;");
            html.Append("                   case \"sell\":");
            html.Append("                       selectA = aSell;");
            html.Append("                       selectDiv = divSell;");
            html.Append("                       break;");
            html.Append("                   case \"tohire\":");
            html.Append("                       selectA = aToHire;");
            html.Append("                       selectDiv = divToHire;");
            html.Append("                       break;");
            html.Append("                   case \"tobuy\":");
            html.Append("                       selectA = aToBuy;");
            html.Append("                       selectDiv = divToBuy;");
            html.Append("                       break;");
            html.Append("               }");
            html.Append("               setTypeControl(selectA, selectDiv, true);");
            html.Append("           }");
            html.Append("           function setTypeControl(a, div, select) {");
            html.Append("               if (select) {");
            html.Append("                   a.style.color = \"blue\";");
            html.Append("                   a.style.fontWeight = \"bold\";");
            html.Append("                   a.style.fontSize = \"16px\";");
            html.Append("                   div.style.display = \"block\";");
            html.Append("               }");
            html.Append("               else {");
            html.Append("                   a.style.color = \"green\";");
            html.Append("                   a.style.fontWeight = \"normal\";");
            html.Append("                   a.style.fontSize = \"13px\";");
            html.Append("                   div.style.display = \"none\";");
            html.Append("               }");
            html.Append("           }");
            html.Append("       </script>");
            html.Append("   </head>");
            html.Append("   <body>");
            html.Append("       <div id=\"container\">");
            html.Append("           <div style=\"margin-left: 10px;\">");
            // The initial styles reproduce showData('rent'): the Rent link starts bold, blue and
            // 16px and div_Rent starts displayed, while the other three start green, normal and
            // hidden. Each label shows its count, such as 出租[12].
            html.Append("               <a id=\"a_Rent\" onclick=\"showData('rent')\" href=\"#\" style=\"margin-left: 10px; font-weight: bold; color: Blue; font-size: 16px;\">出租[" + GetSpiderTypeCount(SpiderType.Rent, dic) + "]</a>");
            html.Append("               <a id=\"a_Sell\" onclick=\"showData('sell')\" href=\"#\" style=\"margin-left: 10px; font-weight: normal; color: Green; font-size: 13px;\">出售[" + GetSpiderTypeCount(SpiderType.Sell, dic) + "]</a>");
            html.Append("               <a id=\"a_ToHire\" onclick=\"showData('tohire')\" href=\"#\" style=\"margin-left: 10px; font-weight: normal; color: Green; font-size: 13px;\">求租[" + GetSpiderTypeCount(SpiderType.ToHire, dic) + "]</a>");
            html.Append("               <a id=\"a_ToBuy\" onclick=\"showData('tobuy')\" href=\"#\" style=\"margin-left: 10px; font-weight: normal; color: Green; font-size: 13px;\">求购[" + GetSpiderTypeCount(SpiderType.ToBuy, dic) + "]</a>");
            html.Append("           </div>");
            html.Append("           <!-- 数据显示 -->");
            html.Append("           <div style=\"clear: both\">");
            html.Append("               <div style=\"margin-top: 20px; margin-left: 10px; font-size: 12px\" id=\"data\">");
            html.Append("                   <div id=\"div_Rent\" style=\"display: block\">");

            // The four GetDataHtml calls run in the order Rent, Sell, ToHire, ToBuy, which is also
            // the order in which progress callbacks are raised.
            html.Append(GetDataHtml(SpiderType.Rent, dic));

            html.Append("                   </div>");

            html.Append("                   <div id=\"div_Sell\" style=\"display: none\">");

            html.Append(GetDataHtml(SpiderType.Sell, dic));

            html.Append("                   </div>");
            html.Append("                   <div id=\"div_ToHire\" style=\"display: none\">");

            html.Append(GetDataHtml(SpiderType.ToHire, dic));

            html.Append("                   </div>");
            html.Append("                   <div id=\"div_ToBuy\" style=\"display: none\">");

            html.Append(GetDataHtml(SpiderType.ToBuy, dic));

            html.Append("                   </div>");
            html.Append("               </div>");
            html.Append("           </div>");
            html.Append("       </div>");
            html.Append("   </body>");
            html.Append("</html>");

            return html.ToString();
        }
    }
}
