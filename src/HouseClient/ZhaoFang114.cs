/*
 * Logs an agent account into a property listing site and publishes one sale or rental listing per
 * call through the site's form and AJAX endpoints. LoginProc posts credentials and then visits the
 * agent pages in order, so that later requests run in a logged-in session. PostHouseData loads the
 * agent form into curPage, and GetAreaInfo writes the matched community into that same page,
 * adding the community first if it is missing. It then fills the listing fields, posts them,
 * uploads up to ten images, registers the image lists and finishes with one more request. Each
 * outcome ends in LoginCallback, ItemPostStop or PostNext.
 */
using Newtonsoft.Json;
using Openlab.Utils.Html;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using System.Web;

namespace HouseClient
{
    /// <summary>
    /// Site-specific poster; HousePostBase supplies PostHelper, CurrentHouseData, CurUrl, _ran and
    /// the PostNext, ItemPostStop and LoginCallback hooks used here.
    /// </summary>
    public class ZhaoFang114 : HousePostBase
    {
        private string loginUrl = "http://sz.114zhaofang.com/login.html";
        /// <summary>
        /// Prefix for log entries so errors from this poster can be told apart.
        /// </summary>
        private string Tag = "114zhaofang.";
        /// <summary>
        /// Form being built for the current request. WirteAreaInfo writes into it, so it must hold
        /// the listing form before GetAreaInfo runs.
        /// </summary>
        private HousePostWebPage curPage = null;
        /// <summary>
        /// The sale and rental form pages are both the entry point for posting and the referer for
        /// every follow-up request.
        /// </summary>
        private string sellUrl = "http://my.114zhaofang.com/Agent/housesell.aspx";
        private string rentUrl = "http://my.114zhaofang.com/Agent/houserental.aspx";
        public ZhaoFang114()
            : base(Encoding.UTF8)
        {
        }

        /// <summary>
        /// Fetches the login page first, then posts the credentials to the AJAX handler with that
        /// page as referer.
        /// </summary>
        protected override void LoginProc()
        {
            // msg is only reused as a variable here; the out parameter of PostForm overwrites it.
            string msg = PostHelper.DownloadString(loginUrl);
            curPage = new HousePostWebPage();
            string url = "http://sz.114zhaofang.com/Ajax/User/Handler.ashx";
            // Form fields the handler expects: operation code 1, no saved login, then user name
            // and password.
            curPage.SetValue("operate", "1");
            curPage.SetValue("saveUserInfo", "0");
            curPage.SetValue("uname", CurrentSiteUser.UserName);
            curPage.SetValue("upwd", CurrentSiteUser.Password);
            PostHelper.PostForm(url, loginUrl, curPage, null, out msg);
            if (!string.IsNullOrEmpty(msg))
            {
                // Success is detected by the JSON text loginResult equal to "0", without parsing.
                if (msg.Contains("loginResult\":\"0\""))
                {

                    // Visits the agent area root and then its main page, each with the previous
                    // page as referer, before reporting success.
                    CurUrl = GetContextUrl("http://my.114zhaofang.com/", "/Agent/");
                    PostHelper.DownloadString(CurUrl, loginUrl);

                    PostHelper.DownloadString("http://my.114zhaofang.com/Agent/main.aspx", CurUrl);

                    LoginCallback(true, string.Empty);
                }
                else
                {
                    // On failure the response is parsed as JSON and its returnDescription becomes
                    // the failure reason.
                    Hashtable ht = JSON.JsonDecode(msg) as Hashtable;
                    LoginCallback(false, ht["returnDescription"].ToString());
                }
            }
            else
            {
                // An empty response is reported as a network or service problem.
                LoginCallback(false, "请确认网络连接是否正确，并且检查服务是否打开");
            }
        }

       
        /// <summary>
        /// Treats the session as logged in when the sale form page contains the community-name
        /// label.
        /// </summary>
        public override bool CheckLogin()
        {
            return CheckLogin(sellUrl, "小区名称：");
        }

        /// <summary>
        /// One region from the site's region script: its id, its display text, and a map from plate
        /// name to plate id.
        /// </summary>
        class AreaInfo
        {
            public string Text;
            public string Id;
            public Dictionary<string, string> SubList;
        }

        /// <summary>
        /// Region cache. Null means it has not been loaded yet or the last load failed.
        /// </summary>
        private List<AreaInfo> _areaList = null;
        /// <summary>
        /// Loads the region list once and reuses it on later posts. On any exception the cache goes
        /// back to null, so the next post tries again.
        /// </summary>
        private void InitialAreaInfo()
        {
            if (_areaList==null)
            {
                try
                {
                    _areaList = new List<AreaInfo>();
                    string html = PostHelper.DownloadString("http://my.114zhaofang.com/js/Params/regionPlates.js");
                    string json = null;
                    // The script assigns a JSON array to hRegions; the text between "hRegions="
                    // and the next ";" is decoded as that array.
                    CrawlHelper.TrySubString(html, "hRegions=", ";", out json);
                    ArrayList list = JSON.JsonDecode(json) as ArrayList;
                    foreach (var obj in list)
                    {
                        AreaInfo info = new AreaInfo();
                        info.SubList = new Dictionary<string, string>();
                        Hashtable ht = obj as Hashtable;
                        info.Id = ht["REGIONID"].ToString();
                        info.Text = ht["REGIONNAME"].ToString();
                        ArrayList subList = ht["PLATES"] as ArrayList;
                        foreach (var sub in subList)
                        {
                            Hashtable subHt = sub as Hashtable;
                            // Plates are keyed by name, so if a name repeats, the later plate id
                            // replaces the earlier one.
                            info.SubList[subHt["PLATENAME"].ToString()] = subHt["PLATEID"].ToString();
                        }
                        _areaList.Add(info);
                    }
                }
                catch (Exception ex)
                {
                    LogManager.Error(Tag + "InitialAreaInfo:" + ex.ToString());
                    _areaList = null;
                }
            }
        }

        /// <summary>
        /// Looks up the house's community by name. When it is found, its id, name, year and
        /// property type are copied into curPage. When it is missing and isAdd is false, a new
        /// community is submitted and the lookup runs once more with isAdd true. A non-empty msg
        /// tells the caller to stop this listing.
        /// </summary>
        private void GetAreaInfo(bool isAdd, out string msg)
        {
            msg = null;
            // The community name is URL-encoded with the site's encoding, and the query URL is
            // sent as its own referer.
            string url = "http://my.114zhaofang.com/Ajax/AgentHouseSell.ashx?optype=15&community="+ HttpUtility.UrlEncode(CurrentHouseData.AreaName, PostHelper.HtmEncoding) + "&time=11";
            string json = PostHelper.DownloadString(url, url);
            bool isExist = false;
            if (!string.IsNullOrEmpty(json))
            {
                Hashtable list = JSON.JsonDecode(json) as Hashtable;
                if (list != null)
                {
                    ArrayList arr = list["DataSet"] as ArrayList;
                    if (arr != null && arr.Count > 0)
                    {
                        // DataSet is an array whose first element is the array of matching rows;
                        // only the first row is used.
                        arr = arr[0] as ArrayList;
                        if (arr.Count > 0)
                        {
                            //COMMNAME":"华威财富华庭","COMMID":"6549075",
                            //"PROPERTYTYPE":"0","OPENINGTIME":"2006\/9\/29"
                            Hashtable ht = arr[0] as Hashtable;
                            isExist = true;
                            // Keeps only the year part of OPENINGTIME: for the sample value
                            // 2006/9/29 the text before the first "/" gives "2006".
                            string time = ht["OPENINGTIME"].ToString();
                            WirteAreaInfo(ht["COMMID"].ToString(), ht["COMMNAME"].ToString()
                                , time.Substring(0, time.IndexOf("/")), ht["PROPERTYTYPE"].ToString());
                        }
                    }
                }
            }
            // isAdd is true only on the retry after adding, so the add step runs at most once per
            // post.
            if (!isExist&&!isAdd)
            {
                // Adding a community needs a region id, so a failed region load ends the lookup
                // here with an error message.
                if (_areaList == null)
                {
                    msg = "获取区域信息失败";
                    return;
                }
                // Loads the add-community form with the lookup URL as referer, then sets the build
                // year, the name and operation code 1.
                json = PostHelper.DownloadString("http://my.114zhaofang.com/Agent/agentcheckcomm.aspx", url);
                HousePostWebPage page = HousePostWebPage.Create(json);
                page.SetValue("pcreateyear", CurrentHouseData.HouseAge.ToString());
                page.SetValue("pcommname", CurrentHouseData.AreaName);
                page.SetValue("optype", "1");

                // These optional community details are sent as empty strings.
                List<string> fieldList = new List<string>(new string[]{
                    "pbuildingcount",
                    "phousecount",
                    "pparkingspaces",
                    "parea",
                    "pconstructionarea",
                    "pgreenrate",
                    "pparkingspaces",
                    "pvolumerate",
                    "paddress",
                    "pdevname",
                    "ppropcompname",
                    "pdepict",
                    "pcommalias",
                    "ppropertycosts"
                });

                foreach(string name in fieldList){
                    page.SetValue(name, string.Empty);
                }
                string isLift = null;
                // Buildings over seven floors count as having a lift: FloorNum 8 gives "1" and
                // FloorNum 7 gives "2".
                if (CurrentHouseData.HouseFloor.FloorNum > 7)
                {
                    isLift = "1";
                }
                else
                {
                    isLift = "2";
                }
                page.SetValue("dlisElevator", isLift);
                string regionId = null;
                string plateId = null;
                // The first region whose text contains the house's Wymc value supplies the region
                // id, and its plates supply the plate id.
                foreach (var info in _areaList)
                {
                    if (CrawlHelper.ContainsString(info.Text, CurrentHouseData.Wymc))
                    {
                        regionId = info.Id;
                        plateId = GetCommonId(info);
                        break;
                    }
                }
                // With no matching region, the first region in the list and its plate are used
                // instead.
                if (string.IsNullOrEmpty(regionId))
                {
                    regionId = _areaList[0].Id;
                    plateId = GetCommonId(_areaList[0]);
                }
                page.SetValue("pregionId", regionId);
                page.SetValue("pplateId", plateId);
                page.SetValue("piselevator", "2");
                // The endpoint path is resolved against the current page URL, which also serves as
                // referer.
                string postUrl = GetContextUrl(CurUrl, "/Ajax/AgentCommModify.ashx");
                PostHelper.PostForm(postUrl, CurUrl, page, null, out json);
                // A response containing "-1" is taken as the community being accepted, and the
                // lookup is repeated. Any other response ends with an add-failure message.
                if (!json.Contains("-1"))
                {
                    msg = "添加小区失败";
                }
                else
                {
                    GetAreaInfo(true, out msg);
                }
            }
            // Whenever the first lookup misses, msg ends up non-empty. The retry either sets its
            // own message or returns none, and in that case this outer call sets the
            // pending-review message. The listing is therefore not posted until the community is
            // found on a first lookup.
            if (string.IsNullOrEmpty(msg) && !isExist)
            {
                msg = "小区已添加，请等待管理员审核。";
            }
        }

        /// <summary>
        /// Defaults to the first plate's id and switches to the first plate whose name contains the
        /// house's CommName. An empty plate map gives null.
        /// </summary>
        private string GetCommonId(AreaInfo info)
        {
            string id = null;
            foreach (var item in info.SubList)
            {
                if (string.IsNullOrEmpty(id))
                {
                    id = item.Value;
                }
                if (CrawlHelper.ContainsString(item.Key, CurrentHouseData.CommName))
                {
                    id = item.Value;
                    break;
                }
            }
            return id;
        }

        /// <summary>
        /// Fills the community fields of the listing form from a lookup row.
        /// </summary>
        private void WirteAreaInfo(string areaId, string areaName, string year, string type)
        {
            curPage.SetValue("commId", areaId);
            curPage.SetValue("htbCommunityName", areaName);
            curPage.SetValue("pcreateyear", year);
            curPage.SetValue("ppropertytype", type);
        }

        /// <summary>
        /// Loads the sale or rental form, resolves the community, fills and posts the listing,
        /// uploads and registers images, then sends a final request and reports the result.
        /// </summary>
        protected override void PostHouseData()
        {
            // May leave the cache null; GetAreaInfo reports that only if the community has to be
            // added.
            InitialAreaInfo();
            CurUrl = CurrentHouseData.DataType == HouseDataType.Sell ? sellUrl : rentUrl;
            string body = PostHelper.DownloadString(CurUrl, CurUrl);
            // The community-name label shows that the agent form was served. Otherwise the page is
            // mined for an error message.
            if (body.Contains("小区名称："))
            {
                // The page body is wrapped in a single form element before its fields are
                // collected.
                body = string.Format("<form>{0}</form>", body);
                curPage = HousePostWebPage.Create(body);
                string msg;
                GetAreaInfo(false, out msg);
                if (!string.IsNullOrEmpty(msg))
                {
                    PostNext(msg);
                }
                else
                {
                    #region 装修

                    var baseHd = curPage.GetFieldByName("hcbdecoration");
                    string fitment = CurrentHouseData.ShortGanjiFitmentType;
                    // The short fitment labels "简" and "中" are both posted as the "普" option.
                    // Other labels are matched as they are.
                    switch (fitment)
                    {
                        case "简":
                        case "中":
                            fitment = "普";
                            break;
                    }
                    // Checks the radio button whose following text matches, then reads back the
                    // value of whichever radio is checked. This gives an empty string if none
                    // matched.
                    curPage.SelectRadioByNextText(baseHd.Ele, fitment, -1);
                    string decoration = GetRadioValue("hcbdecoration");
                    #endregion

                    #region 房屋朝向
                    var bfx = curPage.GetFieldByName("hcbtoward");
                    curPage.SelectRadioByNextText(bfx.Ele, CurrentHouseData.HouseOri, 0);
                    string toward = GetRadioValue("hcbtoward");
                    #endregion

                    curPage.SetValue("optype", "1");
                    curPage.SetValue("pfloor", CurrentHouseData.HouseFloor.ProFloor.ToString());
                    curPage.SetValue("ptotalfloor", CurrentHouseData.HouseFloor.FloorNum.ToString());
                    curPage.SetValue("parea", CurrentHouseData.BuildArea.ToString());
                    curPage.SetValue("proom", CurrentHouseData.HouseType.RoomCount.ToString());
                    curPage.SetValue("phall", CurrentHouseData.HouseType.OfficeCount.ToString());
                    curPage.SetValue("ptoilet", CurrentHouseData.HouseType.ToiletCount.ToString());
                    curPage.SetValue("pcreateyear", CurrentHouseData.HouseAge.ToString());
                    curPage.SetValue("pdecoration", decoration);
                    curPage.SetValue("ptoward", toward);
                    curPage.SetValue("pregister", "2");
                    // The title is cut to at most 30 characters.
                    curPage.SetValue("ptitle", CrawlHelper.SubString(CurrentHouseData.Title, 30));
                    curPage.SetValue("pdesc", CurrentHouseData.Content);
                    curPage.SetValue("pprice", CurrentHouseData.Price.ToString());
                    if (CurrentHouseData.DataType == HouseDataType.Sell)
                    {
                        // The already-rented flag is "1" only when IsRent is exactly "是", and "2"
                        // otherwise.
                        curPage.SetValue("pisRental", CurrentHouseData.IsRent == "是" ? "1" : "2");
                        curPage.SetValue("prentalprice", "0");
                        curPage.SetValue("hcbMoban", "0");
                        curPage.SetValue("pisurgent", "2");
                        // The house code is "SZFC" followed by a random number from 1000000 up to,
                        // but not including, 99999999.
                        curPage.SetValue("phouseCode", "SZFC" + _ran.Next(1000000, 99999999).ToString());
                    }
                    else
                    {
                        // Single rentals send "2" for the roommate flag; every other rent type
                        // sends "1".
                        if (CurrentHouseData.RentData.RentType == RentType.Single)
                        {
                            curPage.SetValue("pisroommate", "2");
                        }
                        else
                        {
                            curPage.SetValue("pisroommate", "1");
                        }
                        curPage.SetValue("prentalpay", CurrentHouseData.RentData.Payment.PayNum.ToString());
                        curPage.SetValue("prentaldeposit", CurrentHouseData.RentData.Payment.DepositNum.ToString());
                        curPage.SetValue("pminperiod", "0");
                        // Included amenities are sent as one comma-separated list.
                        curPage.SetValue("prentalconfig", string.Join(",", CurrentHouseData.RentData.HouseHave.ToArray()));
                        curPage.SetValue("ptakehandbag", "1");
                        curPage.SetValue("pmoban", "0");
                    }
                    string urlSuffix = CurrentHouseData.DataType == HouseDataType.Sell ?
                        "/Ajax/AgentHouseSell.ashx" : "/Ajax/AgentHouseRental.ashx";
                    string postUrl = GetContextUrl(CurUrl, urlSuffix);
                    PostHelper.PostForm(postUrl, CurUrl, curPage, null, out body);
                    if (!string.IsNullOrEmpty(body))
                    {
                        Hashtable ht = JSON.JsonDecode(body) as Hashtable;
                        // A returnVal of "-1" means rejection with returnDesc as the reason. Any
                        // other value is the new house id that the image steps use.
                        if (ht["returnVal"].ToString() == "-1")
                        {
                            PostNext(ht["returnDesc"].ToString());
                        }
                        else
                        {
                            string houseid = ht["returnVal"].ToString();
                            // The image page path depends on the listing type and is resolved
                            // against the current page.
                            string imageUrl = CurrentHouseData.DataType == HouseDataType.Sell ?
                              string.Format("houseselluppic.aspx?houseid={0}&rtype=2&htype=1&isnewhouse=2&tiptype=1", houseid)
                            : string.Format("houserentaluppic.aspx?houseid={0}&rtype=2&htype=2&isnewhouse=2&tiptype=1", houseid);
                            imageUrl = GetContextUrl(CurUrl, imageUrl);
                            body = PostHelper.DownloadString(imageUrl, CurUrl);

                            HtmlDocument html = HtmlDocument.Create(body);
                            // The two folder parts and the upload address come from hidden inputs
                            // on the image page. The address gets an http scheme if it has none.
                            string path1 = html.GetElementById("hvimgListone").GetAttributeString("value", string.Empty);
                            string path2 = html.GetElementById("hvimgListtwo").GetAttributeString("value", string.Empty);
                            string filesrc = html.GetElementById("huploadurl").GetAttributeString("value", string.Empty);
                            if (!filesrc.StartsWith("http://"))
                            {
                                filesrc = "http://"+filesrc;
                            }
                            
                            List<HouseImage> sList = CurrentHouseData.AllImages;
                            // Only the first ten images are uploaded.
                            if (sList.Count > 10)
                            {
                                sList = sList.GetRange(0, 10);
                            }
                            // A fresh form with operation code 5 replaces curPage to register the
                            // uploaded images against the house id.
                            curPage = new HousePostWebPage();
                            curPage.SetValue("optype", "5");
                            curPage.SetValue("houseid", houseid);
                            curPage.SetValue("housetype", CurrentHouseData.DataType == HouseDataType.Sell ? "1" : "2");
                            curPage.SetValue("pregister", "2");
                            StringBuilder sb1 = new StringBuilder();
                            StringBuilder sb2 = new StringBuilder();
                            StringBuilder sb3 = new StringBuilder();
                            foreach (var img in sList)
                            {
                                Dictionary<string, string> textFileds = new Dictionary<string, string>();
                                textFileds["Filename"] = Path.GetFileName(img.LocalImage);
                                // Each upload names its target folder from the two path parts read
                                // from the image page.
                                textFileds["folder"] = "/Agent/" + path1 + "/" + path2;
                                textFileds["fileext"] = "*.jpg;*.png;*.gif;*.bmp";
                                textFileds["Upload"] = "Submit Query";
                                string url = UploadImage(img, textFileds, null, filesrc, CurUrl, "Filedata",
                                    "application/octet-stream");
                                // Uploads that return nothing, or anything other than an http URL,
                                // are left out of the lists.
                                if (!string.IsNullOrEmpty(url))
                                {
                                    if (url.StartsWith("http://"))
                                    {
                                        // Drops everything from the first "&" and inserts "!a3"
                                        // before the extension. For example, ".../b.jpg&k=1"
                                        // becomes ".../b!a3.jpg".
                                        url = url.Substring(0, url.IndexOf("&"));
                                        int mark = url.LastIndexOf(".");
                                        url = url.Substring(0, mark) + "!a3" + url.Substring(mark);
                                        // isFirst is 1 only for the first entry added to each of
                                        // the three lists.
                                        int isFirst = 0;
                                        //数据户型图
                                        if (img.ImageType == HouseImageEnum.HuXing)
                                        {
                                            if (sb1.Length == 0)
                                            {
                                                isFirst = 1;
                                            }
                                            // Floor-plan entries take the form url|title|0|first,
                                            // each ending with a comma.
                                            sb1.Append(url.Trim() + "|" + img.Title + "|0|" + isFirst + ",");
                                        }
                                        else if (img.ImageType == HouseImageEnum.Wy)
                                        {
                                            if (sb2.Length == 0)
                                            {
                                                isFirst = 1;
                                            }
                                            // Entries of type Wy have no middle field:
                                            // url|title|first.
                                            sb2.Append(url.Trim() + "|" + img.Title + "|" + isFirst + ",");
                                        }
                                        else
                                        {
                                            //小区图
                                            if (sb3.Length == 0)
                                            {
                                                isFirst = 1;
                                            }
                                            // All other images count as community images, in the
                                            // form url|title|15|first.
                                            sb3.Append(url.Trim() + "|" + img.Title + "|15|" + isFirst + ",");
                                        }
                                    }
                                }
                            }
                            // The floor-plan, Wy and community lists go into their own fields, and
                            // the system image and delete fields stay empty.
                            curPage.SetValue("pindoorimg", sb1.ToString());
                            curPage.SetValue("pimgfile", sb2.ToString());
                            curPage.SetValue("pcommidimg", sb3.ToString());
                            curPage.SetValue("psyscimmidimg", string.Empty);
                            curPage.SetValue("psysindoorimg", string.Empty);
                            curPage.SetValue("picindoor", string.Empty);
                            curPage.SetValue("picComm", string.Empty);
                            curPage.SetValue("delImageList", string.Empty);
                            // Registration goes to the sale handler for both listing types; the
                            // housetype field set above ("1" sale, "2" rental) tells them apart.
                            PostHelper.PostForm(GetContextUrl(CurUrl, "/Ajax/AgentHouseSell.ashx"), CurUrl, curPage, null, out body);
                            ht = JSON.JsonDecode(body) as Hashtable;
                            if (ht["returnVal"].ToString() == "-1")
                            {
                                PostNext(ht["returnDesc"].ToString());
                            }
                            else
                            {
                                // The public detail URL reported on success differs for sale and
                                // rental listings.
                                string url = "http://sz.114zhaofang.com/esf/houseSellDetail.html?HouseId=" + houseid;
                                string type = "1";
                                if (CurrentHouseData.DataType == HouseDataType.Rental)
                                {
                                    type = "2";
                                   url = "http://sz.114zhaofang.com/zuf/houseRentalDetail.html?HouseId=" + houseid;
                                }
                                // A final request with operate=13 and the listing type, sent with
                                // an empty cache-busting parameter.
                                string escalUrl = "http://my.114zhaofang.com/Ajax/AgentHouserManage.ashx?houseId=" + houseid +
                                    "&operate=13&operateType=" + type + "&_=";

                                body = PostHelper.DownloadString(escalUrl, CurUrl);
                                // A response containing the success text or "true" finishes the
                                // item with its URL and id. Otherwise the item is reported as
                                // published, with the response appended.
                                if (body.Contains("成功") || body.Contains("true"))
                                {
                                    ItemPostStop(HousePostStatus.Create(true, url, houseid));
                                }
                                else
                                {
                                    PostNext("发布成功," + body.Trim());
                                }
                            }
                        }
                    }
                    else
                    {
                        // An empty response to the listing post is reported as a network or
                        // service problem.
                        PostNext("请确认网络连接是否正确，并且检查服务是否打开");
                    }
                }
            }
            else
            {
                // Any other page is logged, and a readable message is taken from it.
                string msg = GetErrorMsg(body, "PostHouseData:");
                PostNext(msg);
            }
        }

        /// <summary>
        /// Returns the value of the first checked radio with this name in curPage, or an empty
        /// string if none is checked.
        /// </summary>
        private string GetRadioValue(string name)
        {
            foreach (TextField field in curPage.GetFieldsByName(name))
            {
                if (field.Checked)
                {
                    return field.FieldValue;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Logs the whole body, then tries each message source in turn: a single-quoted alert, a
        /// double-quoted alert, the first span whose CSS class starts with "c_", the page title,
        /// and finally the generic form error.
        /// </summary>
        private string GetErrorMsg(string body, string tag)
        {
            string msg = null;
            LogManager.Error(Tag + tag + body);
            if (string.IsNullOrEmpty(msg))
            {
                CrawlHelper.TrySubString(body, "alert('", "'", out msg);
            }
            if (string.IsNullOrEmpty(msg))
            {
                CrawlHelper.TrySubString(body, "alert(\"", "\"", out msg);
            }
            if (string.IsNullOrEmpty(msg))
            {
                HtmlDocument html = HtmlDocument.Create(body);
                foreach (HtmlElement element in html.GetElementsByTagName("span"))
                {
                    if (element.CssClass.StartsWith("c_"))
                    {
                        msg = element.Text.Trim();
                        break;
                    }
                }
                if (string.IsNullOrEmpty(msg))
                {
                    List<HtmlElement> list = html.GetElementsByTagName("title");
                    if (list.Count > 0)
                    {
                        msg = list[0].Text.Trim();
                    }
                }
                if (string.IsNullOrEmpty(msg))
                {
                    msg = StringResource.FormError;
                }
            }
            return msg;
        }

    }
}
