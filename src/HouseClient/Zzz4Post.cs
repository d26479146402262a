/*
 * Posts a house listing for sale or rent to one listing website through a logged-in web session,
 * with the base class driving the calls to LoginProc, CheckLogin and PostHouseData. Login
 * downloads the login page, fills the form at index 2 and treats a script redirect in the reply as
 * success. Posting downloads the sell or rent form into the shared curPage, and GetAreaName
 * resolves or creates the residential compound id. It then fills fields row by row by their label
 * text, uploads photos and one floor plan, saves, and scrapes the listing link from the management
 * page. GetAreaName writes into curPage, so curPage must be loaded before it runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Openlab.Utils.Html;
using HousePostCommon;
using System.Text.RegularExpressions;

namespace HouseClient
{
    //居然网
    public class Zzz4Post:HousePostBase
    {
        /// <summary>
        /// Login page. It is also the base used to resolve the form action and the redirect target
        /// into absolute URLs.
        /// </summary>
        string loginUrl = "http://esf.zzz4.com/login/login.php";
        string Tag = "Zzz4Post.";
        /// <summary>
        /// Form being filled. LoginByType replaces it with the login form and PostHouseData with
        /// the listing form. GetAreaName writes the compound id into whichever form is loaded, so
        /// it must run after PostHouseData has set it.
        /// </summary>
        HousePostWebPage curPage = null;
        string sellUrl = "http://esf.zzz4.com/member/houseSale.php";
        string rentUrl = "http://esf.zzz4.com/member/houseRent.php";

        /// <summary>
        /// The base class gets the GB2312 encoding, the same encoding used again when GetAreaName
        /// URL-encodes the compound name.
        /// </summary>
        public Zzz4Post()
            : base(Encoding.GetEncoding("gb2312"))
        {
        }

     
        /// <summary>
        /// Reports its result only through LoginCallback: true when the reply to the posted form
        /// carries a document.location redirect, otherwise false with a message scraped from the
        /// page or a generic one.
        /// </summary>
        public void LoginByType()
        {
            // This downloaded page is then passed as the ref buffer of PostForm, so after the post
            // it holds the server's reply instead.
            string body = this.PostHelper.DownloadString(this.loginUrl);
           
            // Only the form at index 2 of the page is parsed; the page's other forms are ignored.
            string formHtml = HousePostWebPage.GetFormHtmlByIndex(body, 2);
            this.curPage = HousePostWebPage.Create(formHtml);
            // The "type" field is removed so the posted form does not carry it.
            this.curPage.Remove("type");
            // Both credentials go through CrawlHelper.SubString with a limit of 16 before they are
            // set.
            this.curPage.SetValue("username", CrawlHelper.SubString(this.CurrentSiteUser.UserName, 16));
            this.curPage.SetValue("passwd", CrawlHelper.SubString(this.CurrentSiteUser.Password, 16));
            // A missing action attribute gives an empty string, which GetContextUrl resolves
            // against the login page URL.
            string targetUrl = this.curPage.Form.GetAttributeString("action", string.Empty);
            targetUrl = HousePostBase.GetContextUrl(this.loginUrl, targetUrl);
            // CurUrl is passed as the second argument, and body receives the reply.
            PostHelper.PostForm(targetUrl, CurUrl, this.curPage, null, ref body);

            string url = null;
            // The quoted target of a document.location assignment in the reply is taken as the
            // page to open next.
            if (CrawlHelper.TrySubString(body, "document.location=\"", "\"", out url))
            {
                // The redirect target is downloaded so the session follows it before success is
                // reported; its content is not inspected.
                this.PostHelper.DownloadString(HousePostBase.GetContextUrl(this.loginUrl, url));
                LoginCallback(true, string.Empty);
            }
            else
            {
                // On failure the whole reply is logged, and the first div whose class contains
                // "reg_b123" supplies the error text.
                var doc = HtmlDocument.Create(body);
                string errMsg = null;
                 LogManager.Error(Tag + "LoginProc:" + body);
                foreach (var div in doc.GetElementsByTagName("div"))
                {
                    if (CrawlHelper.ContainsString(div.CssClass, "reg_b123"))
                    {
                        errMsg = div.Text.Trim();
                        break;
                    }
                }
                // When no such div exists, or its text is empty, the generic wrong-user message is
                // used.
                if (string.IsNullOrEmpty(errMsg))
                {
                    errMsg = StringResource.LoginErrorUser;
                }
                LoginCallback(false, errMsg);
            }
        }

        /// <summary>
        /// Builds an error message from a reply by taking the first non-empty text quoted in
        /// alert('…'), then alert("…"), then 'msg':'…'. A reply under 50 characters with none of
        /// these is used whole, trimmed, and anything else ends as the generic form error. The body
        /// is logged with the given tag in every case.
        /// </summary>
        string GetErrorMsg(string body,string tag)
        {
            string msg = null;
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
                CrawlHelper.TrySubString(body, "'msg':'", "'", out msg);
            }

            // Example: a reply of "  denied " (9 chars) becomes "denied", while a 200-character
            // page without an alert falls through to FormError.
            if (string.IsNullOrEmpty(msg) && body.Length < 50)
            {
                msg = body.Trim();
            }
            LogManager.Error(Tag + tag + body);
            if (string.IsNullOrEmpty(msg))
            {
                msg = StringResource.FormError;
            }
            return msg;
        }

        /// <summary>
        /// The base class's login hook; all the work is in LoginByType.
        /// </summary>
        protected override void LoginProc()
        {
            this.LoginByType();
        }

        /// <summary>
        /// Checked through the base overload with the sell page and the same listing-title label
        /// that PostHouseData looks for.
        /// </summary>
        public override bool CheckLogin()
        {
            return CheckLogin(sellUrl, "房源标题：");
        }

        /// <summary>
        /// Sets borough_id in curPage. It first queries the site's compound search with the area
        /// name. If that yields no id, it fills the add-compound dialog, posts a new compound and
        /// takes the id from the reply.
        /// </summary>
        void GetAreaName()
        {
            string boroughId = null;
            // The area name is URL-encoded in GB2312 and a random timestamp is appended to the
            // query.
            string body = this.PostHelper.DownloadString("http://esf.zzz4.com/member/ajax.php?action=getBoroughList&q=" + System.Web.HttpUtility.UrlEncode(CurrentHouseData.AreaName, Encoding.GetEncoding("gb2312")) + "&limit=150&timestamp=" + _ran.Next());
            if (!string.IsNullOrEmpty(body))
            {
                body = body.Trim();
                // Example: the reply "A Garden|12\nA Garden East|15" with AreaName "A Garden"
                // gives id 12 from the first line.
                string[] bs = body.Split('\n');
                List<string[]> list = new List<string[]>(bs.Length);
                // Each reply line is "name|id". Every line is examined. An exact name
                // match wins at once, and the other lines are kept for the partial match below.
                for (int i = 0; i < bs.Length; i++)
                {
                    string[] bss = bs[i].Split('|');
                    if (bss[0] == CurrentHouseData.AreaName)
                    {
                        boroughId = bss[1];
                        break;
                    }
                    else
                    {
                        list.Add(bss);
                    }
                }

                // Runs only when no exact match was found. The kept lines are checked in reply
                // order with ContainsString, and the first hit wins.
                if (string.IsNullOrEmpty(boroughId))
                {
                    foreach (var bss in list)
                    {
                        if (CrawlHelper.ContainsString(bss[0], CurrentHouseData.AreaName))
                        {
                            boroughId = bss[1];
                            break;
                        }
                    }
                }
            }

            if (!string.IsNullOrEmpty(boroughId))
            {
                this.curPage.SetValue("borough_id", boroughId);
            }
            else
            {
                // When no id was found, the add-compound dialog is downloaded and filled the way a
                // user would, mainly to read the option values it chooses.
                body = this.PostHelper.DownloadString(HousePostBase.GetContextUrl(CurUrl, "/member/addBorough.php?height=240&width=400&modal=true&rnd=" + _ran.Next()));
                if (!string.IsNullOrEmpty(body))
                {
                    var page = HousePostWebPage.Create(body);
                    page.SetValue("addBoroughName", CurrentHouseData.AreaName);
                    // The district select is chosen by the Wymc text, and its value then picks
                    // which sub-district list is loaded below.
                    page.SetSelectByText(page.GetFieldByName("addBoroughCityarea").Ele, CurrentHouseData.Wymc, 1);
                    // The sub-district options come back as a bare HTML fragment for the chosen
                    // district id.
                    string cHtml = this.PostHelper.DownloadString("http://esf.zzz4.com/areas.php?id=" + page.GetFieldByName("addBoroughCityarea").FieldValue);
                    // The fragment is wrapped in a form tag so that HousePostWebPage.Create can
                    // parse it as a form.
                    cHtml = "<form>" + cHtml + "</form>";
                    // The dialog's own sub-district field is dropped, and the value comes from the
                    // separately loaded fragment instead.
                    page.Remove("cityarea2_id");
                    var cpage = HousePostWebPage.Create(cHtml);
                    cpage.SetSelectByText(cpage.GetFieldByName("cityarea2_id").Ele, CurrentHouseData.CommName, 0);
                    page.SetSelectByText(page.GetFieldByName("addBoroughType").Ele, CurrentHouseData.SubTypeName, 0);
                    page.SetValue("addBoroughAddr", CurrentHouseData.Address);

                    // A fresh form carries only the five fields the save call posts, with values
                    // copied from the two parsed dialogs and the house data.
                    var bpage = new HousePostWebPage();
                    bpage.SetValue("borough_name", page.GetFieldByName("addBoroughName").FieldValue);
                    bpage.SetValue("cityarea_id", page.GetFieldByName("addBoroughCityarea").FieldValue);
                    bpage.SetValue("cityarea2_id", cpage.GetFieldByName("cityarea2_id").FieldValue);
                    bpage.SetValue("borough_address", CurrentHouseData.Address);
                    bpage.SetValue("borough_type", page.GetFieldByName("addBoroughType").FieldValue);

                    // These headers mark the post as an in-page XMLHttpRequest sent from the
                    // site's own origin.
                    var headers = new Dictionary<string, string>();
                    headers["X-Requested-With"] = "XMLHttpRequest";
                    headers["Origin"] ="http://esf.zzz4.com";
                    string borrowUrl = "http://esf.zzz4.com/member/addBorough.php?height=165&width=400&modal=true&rnd=0.7941750669851899";
                    // Keep-alive and UTF-8 encoding are switched on only for this one post. The
                    // previous encoding is saved, and both settings are restored right after it.
                    PostHelper.BrowseModel.KeepAlive = true;
                    var htools = this.PostHelper.HtmEncoding;
                    PostHelper.HtmEncoding = Encoding.UTF8;
                    PostHelper.PostForm(HousePostBase.GetContextUrl(CurUrl, "/member/ajax.php?action=saveBorough"), borrowUrl, bpage, headers, ref body);
                    PostHelper.HtmEncoding = htools;
                    PostHelper.BrowseModel.KeepAlive = false;
                    if (!string.IsNullOrEmpty(body))
                    {
                        // Only a reply of exactly two "|"-separated parts is used, and its first
                        // part becomes borough_id; any other reply leaves borough_id unset.
                        var bs = body.Split('|');
                        if (bs.Length == 2)
                        {
                            curPage.SetValue("borough_id", bs[0]);
                        }
                    }
                }
            }
        }
       
        /// <summary>
        /// Posts CurrentHouseData, and each path below ends with one ItemPostStop or PostNext call.
        /// The steps are: load the form, resolve the compound, fill the rows, upload images, save,
        /// then find the new listing's link.
        /// </summary>
        protected override void PostHouseData()
        {
            // CurUrl is set first because every later relative URL (uploads, save, manage page) is
            // resolved against it.
            this.CurUrl = CurrentHouseData.DataType == HouseDataType.Sell ? sellUrl : rentUrl;
            string body = this.PostHelper.DownloadString(this.CurUrl);
            if (!string.IsNullOrEmpty(body))
            {
                // The listing-title label shows that the real form came back. Any other page is
                // logged, and its alert text is reported.
                if (body.Contains("房源标题："))
                {
                    // The whole page is parsed into curPage before GetAreaName runs, because
                    // GetAreaName writes borough_id into it.
                    this.curPage = HousePostWebPage.Create(body);
                    GetAreaName();
                    // Fields are found by table row. Each row's text is tested against the label
                    // strings in order, and only the first matching branch fills that row.
                    foreach (var ele in curPage.Form.GetElementsByTagName("tr"))
                    {
                        string eleText = ele.Text;
                        if (!string.IsNullOrEmpty(eleText))
                        {
                            // Plain and non-breaking spaces are both stripped, so labels padded
                            // with &nbsp; still match.
                            eleText = eleText.Replace(" ", "").Replace("\u00A0", "");
                            if (eleText.Contains("房屋类型："))
                            {
                                var eleInputs = ele.GetElementsByTagName("input");
                                // The radio choice goes through the row's first input, matching
                                // the subtype name against the options' parent text.
                                curPage.SelectedRadioByParentText(eleInputs[0], CurrentHouseData.SubTypeName, 0);
                            }
                            else if (eleText.Contains("权："))
                            {
                                var sels = ele.GetElementsByTagName("select");
                                // This branch catches the row whose label ends in "权：" (the
                                // property-rights row) and picks the commodity-housing option,
                                // whatever the data says.
                                curPage.SetSelectByText(sels[0], "商品房", 1);
                            }
                            else if (eleText.Contains("楼层："))
                            {
                                var eleInputs = ele.GetElementsByTagName("input");
                                // The first input gets HouseFloor.ProFloor and the second gets
                                // HouseFloor.FloorNum.
                                curPage.SetFieldValue(eleInputs[0], CurrentHouseData.HouseFloor.ProFloor.ToString());
                                curPage.SetFieldValue(eleInputs[1], CurrentHouseData.HouseFloor.FloorNum.ToString());
                            }
                            else if (eleText.Contains("小区名称："))
                            {
                                curPage.SetValue("borough_name", CurrentHouseData.AreaName); 
                            }
                            else if (eleText.Contains("小区地址："))
                            {
                                curPage.SetValue("borough_addr", CurrentHouseData.Address);
                            }
                            else if (eleText.Contains("户型："))
                            {
                                var eleSelects = ele.GetElementsByTagName("select");
                                // The four selects are set by value in order: RoomCount,
                                // OfficeCount, ToiletCount, BalconyCount. For example, counts 3,
                                // 2, 1, 1 select the values "3", "2", "1", "1".
                                curPage.SetSelectByValue(eleSelects[0], CurrentHouseData.HouseType.RoomCount.ToString());
                                curPage.SetSelectByValue(eleSelects[1], CurrentHouseData.HouseType.OfficeCount.ToString());
                                curPage.SetSelectByValue(eleSelects[2], CurrentHouseData.HouseType.ToiletCount.ToString());
                                curPage.SetSelectByValue(eleSelects[3], CurrentHouseData.HouseType.BalconyCount.ToString());
                            }
                            else if (eleText.Contains("售价：") || eleText.Contains("租金："))
                            {
                                // Sale and rent forms label the price row differently, and both
                                // fill the first input with Price.
                                var eleInputs = ele.GetElementsByTagName("input");
                                curPage.SetFieldValue(eleInputs[0], CurrentHouseData.Price.ToString());
                            }
                            else if (eleText.Contains("面积："))
                            {
                                var eleInputs = ele.GetElementsByTagName("input");
                                curPage.SetFieldValue(eleInputs[0], CurrentHouseData.BuildArea.ToString());
                            }
                            else if (eleText.Contains("装修情况："))
                            {
                                var eleInputs = ele.GetElementsByTagName("input");
                                curPage.SelectedRadioByParentText(eleInputs[0], CurrentHouseData.ShortGanjiFitmentType,1);
                            }
                            else if (eleText.Contains("房源标题："))
                            {
                                var eleInputs = ele.GetElementsByTagName("input");
                                // The title is passed through SubString with a limit of 20.
                                curPage.SetFieldValue(eleInputs[0], CrawlHelper.SubString(CurrentHouseData.Title, 20));
                            }
                            else if (eleText.Contains("房源描述："))
                            {
                                var eleInputs = ele.GetElementsByTagName("input");
                                curPage.SetFieldValue(eleInputs[0], CurrentHouseData.CustomerContent);
                            }
                            else if (eleText.Contains("房龄："))
                            {
                                // House age may be rendered as a select or as an input. A select
                                // is preferred, and a row with neither is left as it is.
                                var eleInputs = ele.GetElementsByTagName("select");
                                if (eleInputs.Count > 0)
                                {
                                    curPage.SetFieldValue(eleInputs[0], CurrentHouseData.HouseAge.ToString());
                                }
                                else
                                {
                                    eleInputs = ele.GetElementsByTagName("input");
                                    if (eleInputs.Count > 0)
                                    {
                                        curPage.SetFieldValue(eleInputs[0], CurrentHouseData.HouseAge.ToString());
                                    }
                                }
                            }
                            else if (eleText.Contains("付款方式："))
                            {
                                var eleInputs = ele.GetElementsByTagName("select");
                                // The payment row gets house_deposit "5", whatever the listing
                                // data holds.
                                curPage.SetValue("house_deposit", "5");
                            }
                            else if (eleText.Contains("朝向："))
                            {
                                var eleInputs = ele.GetElementsByTagName("input");
                                curPage.SelectedRadioByParentText(eleInputs[0], CurrentHouseData.HouseOri, 1);
                            }
                            else if (eleText.Contains("房源特色："))
                            {
                                var eleInputs = ele.GetElementsByTagName("input");
                                // The features row is given one fixed feature text (convenient
                                // transport) rather than anything from the listing.
                                List<string> houseCharacters = new List<string>(new string[] { "交通便利" });
                                curPage.SelectedCheckboxByParentText(eleInputs[0], houseCharacters);
                            }
                            else if (eleText.Contains("房源配套："))
                            {
                                var eleInputs = ele.GetElementsByTagName("input");
                                // Amenities are read from RentData whichever listing type is being
                                // posted.
                                curPage.SelectedCheckboxByParentText(eleInputs[0], CurrentHouseData.RentData.HouseHave);
                            }
                        }
                    }
                    // belong is set to "3" after the loop, replacing any value the form was loaded
                    // with.
                    curPage.SetValue("belong", "3");

                    //上传房源图片
                    if (CurrentHouseData.Images.Count > 0 || HouseUserHelper.DefaultImage!=null)
                    {
                        // The listing's own photos are used when there are any; otherwise only the
                        // default image is uploaded.
                        List<HouseImage> uploadImages = new List<HouseImage>();

                        if (CurrentHouseData.Images.Count > 0)
                        {
                            uploadImages.AddRange(CurrentHouseData.Images.GetRange(0, CurrentHouseData.Images.Count));
                        }
                        else
                        {
                            uploadImages.Add(HouseUserHelper.DefaultImage);
                        }

                        // Sale and rent photos go to different upload targets, named in the query
                        // string.
                        string uploadUrl = CurrentHouseData.DataType == HouseDataType.Sell ? "/upload.php?action=doupload&to=uploadHousePicture|house|sell" : "/upload.php?action=doupload&to=uploadHousePicture|house|rent";
                        uploadUrl = HousePostBase.GetContextUrl(CurUrl, uploadUrl);

                        //用flash请求有不同的响应，下面就是flash的头
                        Dictionary<string, string> customHeaders = new Dictionary<string, string>();
                        // The same header dictionary is reused for every image in the loop.
                        customHeaders["User-Agent"] = "Shockwave Flash";
                        foreach (var img in uploadImages)
                        {
                            Dictionary<string, string> strParams = new Dictionary<string, string>();
                            // Filename is the local file's name, while filename is a fresh number
                            // string. It is the tick count followed by a random value from 100 to
                            // 998, so ticks 638000000000000000 and 417 give
                            // "638000000000000000417".
                            strParams["Filename"] = Path.GetFileName(img.LocalImage);
                            strParams["filename"] = DateTime.Now.Ticks.ToString() +_ran.Next(100,999).ToString();
                            strParams["submit"] = "上传";
               
                            // Each image is posted under the "uploadfile" field as
                            // application/octet-stream, with CurUrl as the referring page.
                            string nbody = base.UploadImage(img, strParams, customHeaders, uploadUrl, CurUrl, fileTag:"uploadfile", contentType: "application/octet-stream");
                            if (!string.IsNullOrEmpty(nbody) )
                            {
                                try
                                {
                                    // Only replies containing the upload-success text are parsed.
                                    // Other replies are skipped, and the listing is then posted
                                    // with fewer pictures.
                                    if (nbody.Contains("上传成功"))
                                    {
                                        string jsParamText = null;
                                        // The text after "parentForm." up to the first ";" is
                                        // parsed by ParseJsParam. Its first item is used as the
                                        // picture URL and its third as the thumbnail.
                                        CrawlHelper.TrySubString(nbody, "parentForm.", ";", out jsParamText);
                                        var paras = HouseHelper.Instance.ParseJsParam(jsParamText);
                                        // Three array-style fields are appended for each image, so
                                        // picture i's URL, description and thumbnail line up by
                                        // position.
                                        curPage.AddField(new TextField("house_picture_url[]", paras[0]));
                                        curPage.AddField(new TextField("house_picture_desc[]", img.Title));
                                        curPage.AddField(new TextField("house_picture_thumb[]", paras[2]));
                                    }
                                }
                                catch (Exception ero)
                                {
                                    // A reply that fails to parse is logged and that image is
                                    // dropped, so one bad upload does not stop the post.
                                    LogManager.Error(Tag + "PostHouseData:" , ero);
                                }
                            }
                        }
                    }


                    //上传户型图
                    if (CurrentHouseData.HouseTypeImages != null && CurrentHouseData.HouseTypeImages.Count>0)
                    {
                        // Floor plans use the drawing upload target, and this URL also serves as
                        // the referring page.
                        string uploadUrl = HousePostBase.GetContextUrl(CurUrl,"/upload.php?action=doupload&to=uploadHouseDrawing|borough|drawing");
                       
                        var uploadImages = CurrentHouseData.HouseTypeImages.GetRange(0, CurrentHouseData.HouseTypeImages.Count);
                        foreach (var img in uploadImages)
                        {
                            // Only a reply containing the success text is searched for the drawing
                            // URL.
                            string nbody = base.UploadImage(img, null,null, uploadUrl, uploadUrl, fileTag: "uploadfile", contentType: "image/pjpeg");
                            if (!string.IsNullOrEmpty(nbody) && nbody.Contains("成功"))
                            {
                                string url = null;
                                CrawlHelper.TrySubString(nbody, "uploadHouseDrawing('", "'", out url);
                                if (!string.IsNullOrEmpty(url))
                                {
                                    curPage.SetValue("house_drawing", url);
                                }
                            }
                            // The loop breaks after its first pass, so only the first floor-plan
                            // image is uploaded and house_drawing holds at most one URL.
                            break;
                        }
                    }

                    // The save target depends on the listing type. curPage, now holding all fields
                    // and pictures, is posted, and body is overwritten with the reply.
                    string saveUrl = HousePostBase.GetContextUrl(CurUrl, CurrentHouseData.DataType == HouseDataType.Sell ? "/member/houseSale.php?action=save" : "/member/houseRent.php?action=save");
                     PostHelper.PostForm(saveUrl, CurUrl, curPage, null, ref body);
                    if (!string.IsNullOrEmpty(body))
                    {
                        if (body.Contains("成功"))
                        {
                            string manageUrl = null;
                            // The manage page is the target of a .location redirect in the reply,
                            // or the default manage page for the listing type when there is none.
                            CrawlHelper.TrySubString(body, ".location=\"", "\"", out manageUrl);
                            if (string.IsNullOrEmpty(manageUrl))
                            {
                                manageUrl = CurrentHouseData.DataType == HouseDataType.Sell ? "manageSale.php" : "manageRent.php";
                            }
                            manageUrl = HousePostBase.GetContextUrl(CurUrl, manageUrl);
                            body = this.PostHelper.DownloadString(manageUrl, CurUrl);
                            CurUrl = manageUrl;
                            if (!string.IsNullOrEmpty(body))
                            {
                                // Listing links are searched only inside form index 2 of the
                                // manage page. The first href matching a digit followed by ".html"
                                // is taken as the new listing.
                                string contentBody = HousePostWebPage.GetFormHtmlByIndex(body, 2);
                                HtmlDocument doc = HtmlDocument.Create(contentBody);
                                Regex regex = new Regex(@"\d\.html");
                                string mUrl = null;
                                foreach (var a in doc.GetElementsByTagName("a"))
                                {
                                    string href = a.GetAttributeString("href", string.Empty);
                                    if (!string.IsNullOrEmpty(href) && regex.IsMatch(href))
                                    {
                                        mUrl = HousePostBase.GetContextUrl(CurUrl, href);
                                        break;
                                    }
                                }
                                string postId = null;
                                // The post id is the text between the first "-" and the next ".",
                                // so a path ending in "sale-12345.html" gives "12345" when no
                                // earlier "-" appears in the URL.
                                CrawlHelper.TrySubString(mUrl, "-", ".", out postId);
                                // Success carries the scraped listing URL and post id back to the
                                // base class.
                                ItemPostStop(HousePostStatus.Create(true, mUrl, postId)); //发布成功
                            }
                            else
                            {
                                // The save worked but the manage page came back empty, so this is
                                // reported as posted but with no address obtained.
                                PostNext("发布成功，但获取地址出错");
                            }
                        }
                        else
                        {
                            // The failure text is taken from a double-quoted alert, or else the
                            // generic form error is used.
                            string msg = null;
                            CrawlHelper.TrySubString(body, "alert(\"", "\"", out msg);
                            if (string.IsNullOrEmpty(msg))
                            {
                                msg = StringResource.FormError;
                            }
                             PostNext(msg);
                        }
                    }
                    else
                    {
                         // An empty reply to the save post is reported with the area error
                         // message.
                         PostNext(StringResource.AreaError);
                    }
                   
                }
                else
                {
                    // The unexpected page is logged before the alert text or the form error is
                    // reported.
                    LogManager.Error(Tag + "PostHouseData:" + body);
                    string msg = null;
                    if (!CrawlHelper.TrySubString(body, "alert(\"", "\"", out msg))
                    {
                        msg = StringResource.FormError;
                    }
                    PostNext(msg);
                }
            }
            else
            {
                 // An empty form download is reported with a message asking the user to check the
                 // network connection and whether the service is running.
                 PostNext("请确认网络连接是否正确，并且检查服务是否打开");
            }
        }
    }
}
