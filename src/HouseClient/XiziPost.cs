/*
 * Automates an agent account on a house-listing site: it logs in by filling and posting the login
 * form, then publishes sale or rent listings by downloading a publish form, filling each labelled
 * field from CurrentHouseData, uploading up to six images and submitting. It can also delete or
 * refresh a listing by sending direct requests with CurDataRefId. State is shared through fields:
 * curPage holds the form being filled, curDoc the parsed form HTML, and wymcId, commonId and
 * address hold the area lookup results. PostHouseData must set curDoc and curPage before
 * GetAreaInfo and SelectDropDown use them. Outcomes go back to the base class through
 * LoginCallback, ItemPostStop or PostNext.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Openlab.Utils.Html;
using HouseCommon;
using Openlab.Utils;

namespace HouseClient
{
    public class XiziPost : HousePostBase
    {
        private string loginUrl = "http://house.xizi.com/index.php?m=agent&c=user_center&a=login";
        /// <summary>
        /// Prefix for log entries, so errors from this class can be found in the shared log.
        /// </summary>
        private string Tag = "XiziPost.";
        /// <summary>
        /// Publish-form URL templates: {0} is filled with "sale" or "rent", and the atype value
        /// picks the property kind (residential, shop, office or other).
        /// </summary>
        private string sellUrl = "http://house.xizi.com/index.php?m=agent&c=user_center&a=publishAdd&t={0}&atype=81";
        private string shopUrl = "http://house.xizi.com/index.php?m=agent&c=user_center&a=publishAdd&t={0}&atype=96";
        private string officeUrl = "http://house.xizi.com/index.php?m=agent&c=user_center&a=publishAdd&t={0}&atype=97";
        private string otherUrl = "http://house.xizi.com/index.php?m=agent&c=user_center&a=publishAdd&t={0}&atype=98";

        /// <summary>
        /// Form currently being filled; each operation replaces it before use, so fields from an
        /// earlier request are not posted again.
        /// </summary>
        private HousePostWebPage curPage = null;
        /// <summary>
        /// District id, community id and address found by GetAreaInfo; they are reset at the start
        /// of each lookup.
        /// </summary>
        private string wymcId = null;
        private string commonId = null;
        private string address = null;
        /// <summary>
        /// Parsed HTML of the publish form, kept so GetAreaInfo and the field loop can find
        /// dropdown containers by id.
        /// </summary>
        private HtmlDocument curDoc = null;

        /// <summary>
        /// Passes the GB2312 encoding to the base class.
        /// </summary>
        public XiziPost() :base(Encoding.GetEncoding("gb2312"))
        {
        }

        protected override void LoginProc()
        {
            // The login URL serves as both the address and the referrer of the first download.
            CurUrl = loginUrl;
            string html = PostHelper.DownloadString(CurUrl, CurUrl);
            curPage = HousePostWebPage.Create(html);
            curPage.SetValue("login_name", CurrentSiteUser.UserName);
            curPage.SetValue("login_password", CurrentSiteUser.Password);
            // The form's action may be relative, so it is resolved against the login page URL
            // before posting.
            string uri = curPage.Form.GetAttributeString("action", string.Empty);
            uri = GetContextUrl(CurUrl, uri);
            // PostForm writes the response body back into html through ref, so the check below
            // reads the server's reply, not the login page.
            PostHelper.PostForm(uri, CurUrl, curPage, null, ref html);
            // Success is judged only by a fixed success marker in the reply; any other reply is
            // treated as a failed login.
            if (html.Contains("登录成功"))
            {
                LoginCallback(true, string.Empty);
            }
            else
            {
                string err = GetErrorMessage(html, "LoginProc");
                LoginCallback(false, err);
            }
        }

        /// <summary>
        /// Pulls a readable error from a reply page. It first looks for a dl whose class is exactly
        /// "txtlink", then for the first div whose class contains "content". If neither gives text,
        /// it returns the generic form error and logs the whole body under Tag plus the caller's
        /// tag.
        /// </summary>
        private string GetErrorMessage(string body, string tag)
        {
            string err = null;
            HtmlDocument doc = HtmlDocument.Create(body);
            foreach (var elem in doc.GetElementsByTagName("dl"))
            {
                if (elem.CssClass == "txtlink")
                {
                    err = elem.Text.Trim();
                    break;
                }
            }
            if (string.IsNullOrEmpty(err))
            {
                foreach (var elem in doc.GetElementsByTagName("div"))
                {
                    if (elem.CssClass.ContainsString("content"))
                    {
                        err = elem.Text.Trim();
                        break;
                    }
                }
            }
            if (string.IsNullOrEmpty(err))
            {
                err = StringResource.FormError;
                LogManager.Error(Tag + tag+":"+body);
            }
            return err;
        }

        /// <summary>
        /// Passes the sale publish page and a field label from that form to the base overload.
        /// </summary>
        public override bool CheckLogin()
        {
            return CheckLogin(string.Format(sellUrl, "sale"), "楼盘名称：");
        }

        /// <summary>
        /// Fills wymcId, commonId and address for the listing. It first searches the site by
        /// AreaName and takes the "hid" of the li whose text equals the name exactly. That id then
        /// fetches JSON holding parentid, areaid and address. If no parent id results, it falls
        /// back to choosing the district in the form's dropdown and then a community from the
        /// sub-area list.
        /// </summary>
        public void GetAreaInfo()
        {
            var html = PostHelper.DownloadString("http://house.xizi.com/index.php?m=house&c=index&a=searchpy&ifagent=1&t=1&keywords=" + CurrentHouseData.AreaName, CurUrl);
            string id = null;
            if (!string.IsNullOrEmpty(html))
            {
                var doc = HtmlDocument.Create(html);
                foreach (var li in doc.GetElementsByTagName("li"))
                {
                    if (li.Text == CurrentHouseData.AreaName)
                    {
                        id = li.GetAttributeString("hid", string.Empty);
                        break;
                    }
                }
            }
            // Cleared so values from the previous listing never carry over when the lookup finds
            // nothing.
            wymcId = null;
            commonId = null;
            address = null;
            if (!string.IsNullOrEmpty(id))
            {
                html = PostHelper.DownloadString("http://house.xizi.com/index.php?m=agent&c=user_center&a=public_ajax_getnewhouseinfo&id=" + id);
                var hash = JSON.JsonDecode(html) as System.Collections.Hashtable;
                if (hash != null)
                {
                    wymcId = hash["parentid"].ToString();
                    commonId = hash["areaid"].ToString();
                    address = hash["address"].ToString();
                }
            }
            // The fallback reads curDoc, so it works only after PostHouseData has parsed the
            // publish form.
            if (string.IsNullOrEmpty(wymcId))
            {
                var div = curDoc.GetElementById("area_select");
                // The district name loses its "区" suffix before matching. If nothing matches, the
                // item at index 1 is chosen.
                wymcId = SelectDropDown(div, CurrentHouseData.Wymc.Replace("区", string.Empty), 1);
                html = PostHelper.DownloadString("http://house.xizi.com/index.php?m=agent&c=user_center&a=public_ajax_areamenu&pid=" + wymcId, CurUrl);
                var hash = JSON.JsonDecode(html) as System.Collections.Hashtable;
                Dictionary<string, string> allValue = new Dictionary<string, string>();
                // The decoded Hashtable is copied into a string dictionary. Hashtable enumeration
                // order is not the server's order, so "first" below means first as enumerated.
                foreach (var item in hash)
                {
                    System.Collections.DictionaryEntry og = (System.Collections.DictionaryEntry)item;
                    allValue[og.Key.ToString()] = og.Value.ToString();
                }
                // def keeps the first key seen and is used when no sub-area name contains
                // CommName.
                string def = null;
                foreach (var item in allValue)
                {
                    if (string.IsNullOrEmpty(def))
                    {
                        def = item.Key;
                    }
                    if (item.Value.ContainsString(CurrentHouseData.CommName))
                    {
                        commonId = item.Key;
                        break;
                    }
                }
                if (string.IsNullOrEmpty(commonId))
                {
                    commonId = def;
                }
            }
        }

        /// <summary>
        /// Chooses an option in a list-based dropdown and writes its "val" into the first input
        /// inside div. It tries an exact text match, then a contains match, then the item at
        /// defIndex, where -1 means the last item. For example, with three items and no match,
        /// defIndex -1 becomes 2. The chosen value is returned.
        /// </summary>
        private string SelectDropDown(HtmlElement div, string text, int defIndex)
        {
            var lis = div.GetElementsByTagName("li");
            string val = null;
            foreach (var li in lis)
            {
                if (li.Text == text)
                {
                    val = li.GetAttributeString("val", string.Empty);
                    break;
                }
            }
            if (string.IsNullOrEmpty(val))
            {
                foreach (var li in lis)
                {
                    if (li.Text.ContainsString(text))
                    {
                        val = li.GetAttributeString("val", string.Empty);
                        break;
                    }
                }
            }
            if (string.IsNullOrEmpty(val))
            {
                if (defIndex == -1)
                {
                    defIndex = lis.Count - 1;
                }
                val = lis[defIndex].GetAttributeString("val", string.Empty);
            }
            curPage.SetFieldValue(div.GetElementsByTagName("input")[0], val);
            return val;
        }

        protected override void PostHouseData()
        {
            // Only SellHouse maps to "sale"; every other data type posts as "rent".
            string postType = CurrentHouseData.DataType == HouseDataType.SellHouse ? "sale" : "rent";
            string url = null;
            // Relies on the enum order of HouseDataSubType: values below Shop use the residential
            // form, and values after Office use the "other" form.
            if (CurrentHouseData.SubType < HouseDataSubType.Shop)
            {
                url = sellUrl;
            }
            else if (CurrentHouseData.SubType == HouseDataSubType.Shop)
            {
                url = shopUrl;
            }
            else if (CurrentHouseData.SubType == HouseDataSubType.Office)
            {
                url = officeUrl;
            }
            else
            {
                url = otherUrl;
            }
            CurUrl = string.Format(url, postType);
            string html = PostHelper.DownloadString(CurUrl, CurUrl);
            // The publish page holds several forms; the one picked by index 6 is parsed on its
            // own, and its form element becomes curPage.
            string form = HousePostWebPage.GetFormHtmlByIndex(html, 6);
            curDoc = HtmlDocument.Create(form);
            curPage = new HousePostWebPage(curDoc.GetElementsByTagName("form")[0]);
            // Area lookup runs only for subtypes up to Office; the "other" kind skips it and
            // leaves the area fields as they were.
            if (CurrentHouseData.SubType <= HouseDataSubType.Office)
            {
                this.GetAreaInfo();
            }
            // Each dt label containing a full-width colon is paired with its next dd sibling. The
            // walk skips nodes that are not elements, such as whitespace text, until a dd is found
            // or the siblings run out.
            var dts = curPage.Form.GetElementsByTagName("dt");
            Dictionary<HtmlElement, HtmlElement> allInput = new Dictionary<HtmlElement, HtmlElement>();
            foreach (var dt in dts)
            {
                if (dt.Text.Contains("："))
                {
                    var next = dt.Next;
                    while (true)
                    {
                        if (next is HtmlElement)
                        {
                            var elem = next as HtmlElement;
                            if (elem.Name.ToLower() == "dd")
                            {
                                allInput[dt] = elem;
                                break;
                            }
                        }
                        if (next != null)
                        {
                            next = next.Next;
                        }
                        else
                        {
                            LogManager.Error("aaa");
                            break;
                        }
                    }
                }
            }
            // info[endtime] is set to a fixed value before the labelled fields are filled.
            curPage.SetValue("info[endtime]", "2592000");
            // Labels are matched with Contains, so the order of the branches matters. A label with
            // "房屋类型：" also contains "类型：", and "所在楼层：" also contains "楼层：", so the longer label is
            // tested first to reach its own branch.
            foreach (var dl in allInput)
            {
                var text = dl.Key.Text;
                if (text.Contains("名称："))
                {
                    var datas = dl.Value.GetElementsByTagName("input");
                    curPage.SetFieldValue(datas[0], CurrentHouseData.AreaName);
                }
                else if (text.Contains("地址："))
                {
                    var datas = dl.Value.GetElementsByTagName("input");
                    // The address from the area lookup wins; the listing's own address is used
                    // only when the lookup gave none.
                    curPage.SetFieldValue(datas[0], string.IsNullOrEmpty(address) ? CurrentHouseData.Address : address);
                }
                else if (text.Contains("区域："))
                {
                    // The area dd holds two inputs, the district id first and the community id
                    // second.
                    var datas = dl.Value.GetElementsByTagName("input");
                    curPage.SetFieldValue(datas[0], wymcId);
                    curPage.SetFieldValue(datas[1], commonId);
                }
                else if (text.Contains("房屋类型："))
                {
                    var datas = dl.Value.GetElementsByTagName("input");
                    curPage.SelectRadioByNextText(datas[0], "公寓", -1);
                }
                else if (text.Contains("类型："))
                {
                    // The office and shop type choices fill the dropdown with id "htype_select",
                    // falling back to its first item.
                    var select = curDoc.GetElementById("htype_select");
                    if (CurrentHouseData.SubType == HouseDataSubType.Office)
                    {
                        SelectDropDown(select, CurrentHouseData.OfficeData.Type, 0);
                    }
                    else if (CurrentHouseData.SubType == HouseDataSubType.Shop)
                    {
                        SelectDropDown(select, CurrentHouseData.ShopData.Type, 0);
                    }
                }
                else if (text.Contains("租房形式："))
                {
                    var datas = dl.Value.GetElementsByTagName("input");
                    curPage.SelectRadioByNextText(datas[0], CurrentHouseData.RentData.RentTypeString, 0);
                }
                else if (text.Contains("所在楼层："))
                {
                    var datas = dl.Value.GetElementsByTagName("input");
                    curPage.SetFieldValue(datas[0], CurrentHouseData.HouseFloor.ProFloor.ToString());
                }
                else if (text.Contains("楼层："))
                {
                    var datas = dl.Value.GetElementsByTagName("input");
                    // The general floor field takes two inputs: the floor of the unit and the
                    // total floor count.
                    curPage.SetFieldValue(datas[0], CurrentHouseData.HouseFloor.ProFloor.ToString());
                    curPage.SetFieldValue(datas[1], CurrentHouseData.HouseFloor.FloorNum.ToString());
                }
                else if (text.Contains("面积："))
                {
                    var datas = dl.Value.GetElementsByTagName("input");
                    curPage.SetFieldValue(datas[0], CurrentHouseData.BuildArea.ToString());
                }
                else if (text.Contains("户型："))
                {
                    var datas = dl.Value.GetElementsByTagName("input");
                    HouseType ht = CurrentHouseData.HouseType;
                    var select = curDoc.GetElementById("htype_select");
                    // The room count is converted with CovertIntToToUpper to match the dropdown
                    // text, falling back to the last option. The remaining counts go to inputs 1
                    // to 3.
                    SelectDropDown(select, CrawlHelper.CovertIntToToUpper(ht.RoomCount), -1);
                    curPage.SetFieldValue(datas[1], ht.OfficeCount.ToString());
                    curPage.SetFieldValue(datas[2], ht.ToiletCount.ToString());
                    curPage.SetFieldValue(datas[3], ht.BalconyCount.ToString());
                }
                else if (text.Contains("租金：") || text.Contains("售价："))
                {
                    var datas = dl.Value.GetElementsByTagName("input");
                    curPage.SetFieldValue(datas[0], CurrentHouseData.Price.ToString());
                }
                else if (text.Contains("管理费："))
                {
                    var datas = dl.Value.GetElementsByTagName("input");
                    // A failure while setting the management fee is caught, so the rest of the
                    // form is still filled and posted.
                    try
                    {
                        curPage.SetFieldValue(datas[0], CurrentHouseData.PropFee.ToString());
                    }
                    catch
                    { 
                    
                    }
                }
                else if (text.Contains("房龄："))
                {
                    var datas = dl.Value.GetElementsByTagName("input");
                    curPage.SetFieldValue(datas[0], CurrentHouseData.HouseAge.ToString());
                }
                else if (text.Contains("装修情况："))
                {
                    var datas = dl.Value.GetElementsByTagName("input");
                    // Fitment and orientation radios pass 2 as the fallback index.
                    curPage.SelectRadioByNextText(datas[0], CurrentHouseData.ShortGanjiFitmentType, 2);
                }
                else if (text.Contains("朝向："))
                {
                    var datas = dl.Value.GetElementsByTagName("input");
                    curPage.SelectRadioByNextText(datas[0], CurrentHouseData.HouseOri, 2);
                }
                else if (text.Contains("配套："))
                {
                    var datas = dl.Value.GetElementsByTagName("input");
                    curPage.SelectedCheckboxByNextText(datas[0], CurrentHouseData.RentData.HouseHave);
                }
                else if (text.Contains("联系电话："))
                {
                    var datas = dl.Value.GetElementsByTagName("input");
                    // The phone number goes to the last input in the dd rather than the first.
                    curPage.SetFieldValue(datas[datas.Count - 1], MobileNo);
                }
                else if (text.Contains("联系人："))
                {
                    var datas = dl.Value.GetElementsByTagName("input");
                    curPage.SetFieldValue(datas[0], DisplayName);
                }
                else if (text.Contains("标题："))
                {
                    var datas = dl.Value.GetElementsByTagName("input");
                    // The title is passed through SubString(30) before it is set.
                    curPage.SetFieldValue(datas[0], CurrentHouseData.Title.SubString(30));
                }
                else if (text.Contains("描述："))
                {
                    var datas = dl.Value.GetElementsByTagName("textarea");
                    curPage.SetFieldValue(datas[0], CurrentHouseData.Content);
                }
            }
            string filePath=null;
            // The upload auth key is cut from the publish page between the marker "'8','" and the
            // next quote.
            CrawlHelper.TrySubString(html, "'8','", "'", ref filePath);
            var images = CurrentHouseData.AllImages;
            // At most six images are uploaded; for example, nine images leave only the first six.
            if (images.Count > 6)
            {
                images = images.GetRange(0, 6);
            }
            html = PostHelper.DownloadString("http://house.xizi.com/index.php?m=attachment&c=attachments&a=swfupload&args=50,jpg|jpeg|png|bmp,1&module=content&catid=8&authkey=" + filePath, CurUrl);
            string compress = null;
            // The uploader page's post_params object is cut out up to "}," without the closing
            // brace, which is then appended so the text decodes as JSON. For example, " {a:1},"
            // yields " {a:1" and then " {a:1}".
            CrawlHelper.TrySubString(html, "post_params:", "},", ref compress);
            compress += "}";
            var json = JSON.JsonDecode(compress) as System.Collections.Hashtable;
            var posts = new Dictionary<string, string>();
            var upload = HousePostBase.GetContextUrl(CurUrl, "/index.php?m=attachment&c=attachments&a=swfupload&dosubmit=1");
            // Every upload carries the fixed Upload field, each key from post_params, and a
            // Filename that is updated for each image.
            posts["Upload"] = "Submit Query";
            foreach (var prop in json)
            {
                System.Collections.DictionaryEntry og = (System.Collections.DictionaryEntry)prop;
                posts[og.Key.ToString()] = og.Value.ToString();
            }
            foreach (var image in images)
            {
                posts["Filename"] = System.IO.Path.GetFileName(image.LocalImage);
                var url2 = UploadImage(image, posts, null, upload, CurUrl, "Filedata", "application/octet-stream");
                if (!string.IsNullOrEmpty(url2))
                {
                    // The upload reply is split on commas and the second part is used as the
                    // stored path, so "x,/p/a.jpg" gives "/p/a.jpg".
                    string pathUrl = url2.Split(',')[1];
                    curPage.AddField(new TextField("pictureurls_url[]", pathUrl));
                    curPage.AddField(new TextField("picture_url[]", pathUrl));
                    curPage.AddField(new TextField("pictureurls_alt[]", image.Title));
                    // The thumbnail is set only from the first image that uploads successfully;
                    // later images leave it unchanged.
                    var field = curPage.GetFieldByName("info[thumb]");
                    if (field == null || string.IsNullOrEmpty(field.FieldValue))
                    {
                        curPage.SetValue("info[thumb]", pathUrl);
                    }
                }
            }
            var postUrl = curPage.Form.GetAttributeString("action", string.Empty);
            postUrl = RepairUrl(CurUrl, postUrl);
            PostHelper.PostForm(postUrl, CurUrl, curPage, null, ref html);
            if (!string.IsNullOrEmpty(html))
            {
                // On success, the link whose text contains "这里" leads to a page that lists the
                // item. The first link there with an "id" query parameter supplies the data id and
                // the view URL reported to ItemPostStop.
                if (html.Contains("发布成功"))
                {
                    var doc2 = HtmlDocument.Create(html);
                    string dataId = null;
                    string returnUrl = null;
                    string viewUrl = null;
                    foreach (var elem in doc2.GetElementsByTagName("a"))
                    {
                        if (elem.Text.ContainsString("这里"))
                        {
                            viewUrl = elem.GetAttributeString("href", string.Empty);
                            break;
                        }
                    }
                    viewUrl = RepairUrl(CurUrl, viewUrl);
                    html = PostHelper.DownloadString(viewUrl, CurUrl);
                    doc2 = HtmlDocument.Create(html);
                    foreach (var elem in doc2.GetElementsByTagName("a"))
                    {
                        viewUrl = elem.GetAttributeString("href", string.Empty);
                        string pid = HouseHelper.Instance.GetUrlParamByName(viewUrl, "id");
                        if (!string.IsNullOrEmpty(pid))
                        {
                            dataId = pid;
                            returnUrl = RepairUrl(CurUrl, viewUrl);
                            break;
                        }
                    }
                    ItemPostStop(HousePostStatus.Create(true, returnUrl, dataId));
                }
                else
                {
                    string err = GetErrorMessage(html, "Post");
                    PostNext(err);
                }
            }
            else
            {
                // An empty reply is reported as a network or service problem instead of being
                // parsed for an error.
                PostNext("请确认网络连接是否正确，并且检查服务是否打开");
            }
        }

        /// <summary>
        /// Builds an absolute URL from a base and a link. If the base has a query and the link
        /// starts with "?", the link replaces the query, so "a/index.php?m=x" with "?m=y" gives
        /// "a/index.php?m=y". Other links are resolved with GetContextUrl. A base without "?" is
        /// simply concatenated.
        /// </summary>
        private string RepairUrl(string url1, string url2)
        {
            if (url1.IndexOf('?') > -1)
            {
                if (url2.StartsWith("?"))
                {
                    return url1.Substring(0, url1.IndexOf('?')) + url2;
                }
                else
                {
                    return GetContextUrl(url1, url2);
                }
            }
            else
            {
                return url1 + url2;
            }
        }

        protected override bool RemoteDeleteHouseData()
        {
            // Without a remote id there is nothing to delete, so no request is sent.
            if (string.IsNullOrEmpty(CurDataRefId))
                return false;
            var url = string.Empty;
            if (CurrentHouseData.DataType == HouseDataType.SellHouse)
                url = "http://house.xizi.com/index.php?m=agent&c=user_center&a=public_ajax_recycle&id=" + CurDataRefId + "&t=sale&act=supply";
            else
                url = "http://house.xizi.com/index.php?m=agent&c=user_center&a=public_ajax_recycle&id=" + CurDataRefId + "&t=rent&act=supply";
            var posturl = string.Empty;
            // An empty page is posted, so the request carries only the query string.
            curPage = new HousePostWebPage();
            PostHelper.PostForm(url, url, curPage, null, ref posturl);
            if (!string.IsNullOrEmpty(posturl))
            {
                // Deletion counts as done only if the reply holds the success marker; every other
                // reply, including an empty one, is logged and returns false.
                if (posturl.Contains("操作成功"))
                {
                    return true;
                }
            }
            LogManager.Error(Tag + "RemoteDeleteHouseData:" + posturl);
            return false;
        }

        /// <summary>
        /// Turns the result of RemoteDeleteHouseData into the base class's finish or next-item
        /// callbacks.
        /// </summary>
        protected override void DeleteHouseData()
        {
            if (RemoteDeleteHouseData())
            {
                ItemPostStop(HousePostStatus.Create(true, "删除成功", string.Empty));
            }
            else
            {
                PostNext("删除失败");
            }
        }

        protected override void RefreshHouseData()
        {
            // A time value built from the tick count since 1970 is sent as the uptime parameter.
            var HttpTime = CrawlHelper.SubString((DateTime.Now - new DateTime(1970, 1, 1)).Ticks.ToString(), 10);
            var url = string.Empty;
            if (CurrentHouseData.DataType == HouseDataType.SellHouse)
                url = "http://house.xizi.com/index.php?m=agent&c=user_center&a=public_user_publish_ref&id=" + CurDataRefId + "&t=sale" + "&uptime=" + HttpTime;
            else
                url = "http://house.xizi.com/index.php?m=agent&c=user_center&a=public_user_publish_ref&id=" + CurDataRefId + "&t=rent" + "&uptime=" + HttpTime;
            var posturl = string.Empty;
            curPage = new HousePostWebPage();
            PostHelper.PostForm(url, url, curPage, null, ref posturl);
            if (!string.IsNullOrEmpty(posturl))
            {
                // The reply is matched as raw text: state 1 means refreshed, state 4 means it is
                // too early to refresh, and anything else counts as a failure.
                if (posturl.Contains("\"state\":1"))
                {
                    ItemPostStop(HousePostStatus.Create(true, "刷新成功", string.Empty));
                }
                else if (posturl.Contains("\"state\":4"))
                {
                    PostNext("还未到刷新的时间！");
                }
                else
                {
                    PostNext("刷新失败");
                }
            }
            else
            {
                PostNext("刷新失败");
            }
        }
    }
}
