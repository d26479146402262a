/*
 * Logs in to a house-listing site and fills and submits its sale or rental form from
 * CurrentHouseData, as a HousePostBase subclass. LoginProc fetches the login page, puts the
 * credentials into curPage and asks the user to type a captcha. InputImageCodeCallback then runs
 * SubmitLogin, which retries once as an enterprise account when the personal login fails for a
 * reason other than the captcha. PostHouseData downloads the form, matches table-row labels to
 * fields, walks the province, city, district and zone chain through GetSubList, uploads up to six
 * images, adds coordinates from CheckLatlng and posts. curPage, pId and pName persist between
 * calls on the same instance.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Collections;

namespace HouseClient
{
    public class XX37698Post : HousePostBase
    {
        public XX37698Post()
            : base(System.Text.Encoding.UTF8)
        {

        }
        private string loginUrl = "http://login.37698.cn/Login/Index";
        private string Tag = "XX37698Post.";
        /// <summary>
        /// Holds the hand-built login form during sign-in. PostHouseData replaces it with the
        /// parsed listing form, and both SubmitLogin and the posting code read and write it.
        /// </summary>
        private HousePostWebPage curPage = null;
        private string sellUrl = "http://house.37698.cn/TwoHandCenter/TwoHandAdd";
        private string rentUrl = "http://house.37698.cn/RentCenter/RentAdd";
        /// <summary>
        /// Maps a province name to its city names. LoginProc fills it, and PostHouseData reads it
        /// to pick the province when pId is not yet known.
        /// </summary>
        private Dictionary<string, List<string>> areaDict = new Dictionary<string, List<string>>();
        /// <summary>
        /// Found on the first post. Later posts on the same instance reuse pId without searching
        /// the province table again.
        /// </summary>
        private string pId = string.Empty;
        private string pName = string.Empty;
        private Dictionary<string, string> _dictAreaList = new Dictionary<string, string>();

        #region 应子类复写的方法
        
        protected override void LoginProc()
        {
            // With no login page, no login is attempted and DoNext is called instead.
            string html = PostHelper.DownloadString(loginUrl);
            if (!string.IsNullOrEmpty(html))
            {
                curPage = new HousePostWebPage();
                curPage.SetValue("userName", CurrentSiteUser.UserName);
                curPage.SetValue("passWord", CurrentSiteUser.Password);
                // userType starts as personaluser. SubmitLogin switches it once to enterpriseuser
                // when the personal login is refused.
                curPage.SetValue("userType", "personaluser");
                curPage.SetValue("isKeepPassWord", "1");

                #region 初始化context对应的值
                // The province table is rebuilt on every login. Assigning by key replaces any
                // earlier list stored under the same province.
                areaDict["安徽"] = new List<string>("合肥 安庆 蚌埠 亳州 巢湖 池州 滁州 阜阳 淮北 淮南 黄山 六安 马鞍山 宿州 铜陵 芜湖 宣城".Split(' '));
                areaDict["福建"] = new List<string>("福州 龙岩 南平 宁德 莆田 泉州 三明 厦门 漳州".Split(' '));
                areaDict["甘肃"] = new List<string>("兰州 白银 定西 甘南州 嘉峪关 金昌 酒泉 临夏州 陇南 平凉 庆阳 天水 武威 张掖".Split(' '));
                areaDict["广东"] = new List<string>("广州 潮州 东莞 佛山 河源 惠州 江门 揭阳 茂名 梅州 清远 汕头 汕尾 韶关 深圳 阳江 云浮 湛江 肇庆 中山 珠海".Split(' '));
                areaDict["广西"] = new List<string>("南宁 百色 北海 崇左 防城港 桂林 贵港 河池 贺州 来宾 柳州 钦州 梧州 玉林".Split(' '));
                areaDict["贵州"] = new List<string>("贵阳 安顺 毕节地区 六盘水 铜仁地区 遵义 黔西南州 黔东南州 黔南州".Split(' '));
                areaDict["海南"] = new List<string>("海口 三亚".Split(' '));
                areaDict["贵州"] = new List<string>("贵阳 安顺 毕节地区 六盘水 铜仁地区 遵义 黔西南州 黔东南州 黔南州".Split(' '));
                areaDict["河北"] = new List<string>("石家庄 保定 沧州 承德 邯郸 衡水 廊坊 秦皇岛 唐山 邢台 张家口".Split(' '));
                areaDict["河南"] = new List<string>("郑州 安阳 鹤壁 焦作 开封 洛阳 漯河 南阳 平顶山 濮阳 三门峡 商丘 新乡 信阳 许昌 周口 驻马店".Split(' '));
                areaDict["黑龙江"] = new List<string>("哈尔滨 大庆 大兴安岭地区 鹤岗 黑河 鸡西 佳木斯 牡丹江 七台河 齐齐哈尔 双鸭山 绥化 伊春".Split(' '));
                areaDict["湖北"] = new List<string>("武汉 鄂州 恩施 黄冈 黄石 荆门 荆州 潜江 神农架林区 十堰 随州 天门 仙桃 咸宁 襄阳 孝感 宜昌".Split(' '));
                areaDict["湖南"] = new List<string>("长沙 常德 郴州 衡阳 怀化 娄底 邵阳 湘潭 湘西州 益阳 永州 岳阳 张家界 株洲".Split(' '));
                areaDict["江苏"] = new List<string>("南京 常州 淮安 连云港 南通 苏州 宿迁 泰州 无锡 徐州 盐城 扬州 镇江".Split(' '));
                areaDict["江西"] = new List<string>("南昌 抚州 赣州 吉安 景德镇 九江 萍乡 上饶 新余 宜春 鹰潭".Split(' '));
                areaDict["吉林"] = new List<string>("长春 白城 白山 吉林市 辽源 四平 松原 通化 延边".Split(' '));
                areaDict["辽宁"] = new List<string>("沈阳 鞍山 本溪 朝阳 大连 丹东 抚顺 阜新 葫芦岛 锦州 辽阳 盘锦 铁岭 营口".Split(' '));
                areaDict["内蒙古"] = new List<string>("呼和浩特 阿拉善盟 包头 巴彦淖尔 赤峰 鄂尔多斯 呼伦贝尔 通辽 乌海 乌兰察布 锡林郭勒盟 兴安盟".Split(' '));
                areaDict["宁夏"] = new List<string>("银川 固原 石嘴山 吴忠 中卫".Split(' '));
                areaDict["青海"] = new List<string>("西宁 果洛州 海东地区 海北州 海南州 海西州 黄南州 玉树州".Split(' '));
                areaDict["山东"] = new List<string>("济南 滨州 东营 德州 菏泽 济宁 莱芜 聊城 临沂 青岛 日照 泰安 威海 潍坊 烟台 枣庄 淄博".Split(' '));
                areaDict["山西"] = new List<string>("太原 长治 大同 晋城 晋中 临汾 吕梁 朔州 忻州 阳泉 运城".Split(' '));
                areaDict["陕西"] = new List<string>("西安 安康 宝鸡 汉中 商洛 铜川 渭南 咸阳 延安 榆林".Split(' '));
                areaDict["四川"] = new List<string>("成都 阿坝州 巴中 达州 德阳 甘孜州 广安 广元 乐山 凉山州 泸州 南充 眉山 绵阳 内江 攀枝花 遂宁 雅安 宜宾 资阳 自贡".Split(' '));
                areaDict["西藏"] = new List<string>("拉萨 阿里地区 昌都地区 林芝地区 那曲地区 日喀则地区 山南地区".Split(' '));
                areaDict["新疆"] = new List<string>("乌鲁木齐 阿拉尔 阿克苏地区 阿勒泰地区 巴音郭楞 博尔塔拉州 昌吉州 哈密地区 和田地区 喀什地区 克拉玛依 克孜勒苏州 石河子 塔城地区 图木舒克 吐鲁番地区 五家渠 伊犁州".Split(' '));
                areaDict["云南"] = new List<string>("昆明 保山 楚雄州 大理州 德宏州 迪庆州 红河州 丽江 临沧 怒江州 普洱 曲靖 昭通 文山 西双版纳 玉溪".Split(' '));
                areaDict["浙江"] = new List<string>("杭州 湖州 嘉兴 金华 丽水 宁波 衢州 绍兴 台州 温州 舟山".Split(' '));
                #endregion 

                // Login does not continue here. The captcha image goes to the user, and
                // SubmitLogin runs only once InputImageCodeCallback receives the typed code.
                UserInputImageCode(new InputImageCodeArgs(this, ReGetImageCode(), "请输入登录验证码"));
            }
            else
            {
                DoNext();
            }
        }
        public override void InputImageCodeCallback(string imageCode, Action<bool, string> callback)
        {
            // When already logged in, the callback is stored, but neither SubmitLogin nor the
            // callback runs here.
            InputImageCodeCallbackHandler = callback;
            if (!_isLogin)
            {
                SubmitLogin(imageCode);
            }
        }
        private void SubmitLogin(string imgCode)
        {
            // An empty code keeps the earlier verifyCode. The enterprise retry relies on this,
            // passing string.Empty so the same code is resubmitted.
            if (!string.IsNullOrEmpty(imgCode))
            {
                curPage.SetValue("verifyCode", imgCode);
            }
            #region 第一步:登录
            string url = "http://login.37698.cn/Login/VerificationLogin";
            url = GetContextUrl(loginUrl, url);
            string body = null;
            PostHelper.PostForm(url, loginUrl, curPage, null, ref body);
            if (!string.IsNullOrEmpty(body))
            {
                // Success is recognised only by the literal JSON fragment "isReturn":true in the
                // reply.
                if (body.Contains("\"isReturn\":true"))
                {
                    if (InputImageCodeCallbackHandler != null)
                    {
                        // The captcha callback hears that the code was accepted and is then
                        // cleared, so it fires at most once per submission.
                        InputImageCodeCallbackHandler(true, string.Empty);
                        InputImageCodeCallbackHandler = null;
                    }

                    LoginCallback(true, string.Empty);
                }
                else
                {
                    string errStr = string.Empty;
                    errStr = GetErrorMessage(body, "SubmitLogin:");

                    // A message that mentions the captcha goes back to the captcha callback with
                    // false, so the user can type another code. LoginCallback is not called on
                    // this path.
                    if (errStr.Contains("验证码") && InputImageCodeCallbackHandler != null)
                    {
                        InputImageCodeCallbackHandler(false, errStr);
                        InputImageCodeCallbackHandler = null;
                    }
                    else
                    {
                        //进行个人账号的判断:先以个人账号进行登录，不成功，再以企业账号登陆
                        if (curPage.GetFieldByName("userType").FieldValue == "personaluser")
                        {
                            // The retry recurses at most one level. On the second pass userType is
                            // already enterpriseuser, so a further failure takes the else branch.
                            curPage.SetValue("userType", "enterpriseuser");
                            SubmitLogin(string.Empty);
                        }
                        else
                        {
                            if (InputImageCodeCallbackHandler != null)
                            {
                                // The captcha callback gets true because the failure was not about
                                // the code. The real outcome and message go to LoginCallback.
                                InputImageCodeCallbackHandler(true, string.Empty);
                                InputImageCodeCallbackHandler = null;
                            }
                            LoginCallback(false, errStr);
                        }
                    }
                }
            }
            else
            {
                // An empty reply neither confirms nor refuses the login, and DoNext is called.
                DoNext();
            }
            #endregion
        }
        public override Image ReGetImageCode()
        {
            string url = "http://login.37698.cn/Login/Img";
            return PostHelper.GetImage(url, url, null);
        }
        public override void ReGetImageCode(System.Action<System.Drawing.Image> callback)
        {
            // Fetches the image synchronously and hands it straight to the callback on the calling
            // thread.
            callback(ReGetImageCode());
        }
        /// <summary>
        /// 返回错误附加信息，返回null的时候为正确登录
        /// </summary>
        /// <param name="body"></param>
        private string GetErrorMessage(string body, string flag)
        {
            // Tries each source in order until one gives text: the profile-incomplete notice, a
            // single-quoted alert, the whole body when shorter than 50 characters, a double-quoted
            // alert, a JSON msg value, then the first p inside a div with class ts_div. If none
            // gives text, the body is logged and the generic form error is returned. Example: a
            // body containing alert('abc') gives abc.
            string errStr = null;

            //地区不明确
            if (body.Contains("完善资料"))
            {
                errStr = "请您登录网页完善信息后再发布";
            }
            else
            {
                CrawlHelper.TrySubString(body, "alert('", "'", ref errStr);
                if (string.IsNullOrEmpty(errStr) && body.Length < 50)
                {
                    errStr = body;
                }

                if (string.IsNullOrEmpty(errStr))
                {
                    CrawlHelper.TrySubString(body, "alert(\"", "\"", ref errStr);
                }

                if (string.IsNullOrEmpty(errStr))
                {
                    CrawlHelper.TrySubString(body, "\"msg\":\"", "\"", ref errStr);
                }
                
                if (string.IsNullOrEmpty(errStr))
                {
                    var doc = Openlab.Utils.Html.HtmlDocument.Create(body);
                    var divEles = doc.GetElementsByTagName("div");
                    foreach (var div in divEles)
                    {
                        if (div.CssClass == "ts_div")
                        {
                            var pEles = div.GetElementsByTagName("p");
                            errStr = pEles[0].Text.Trim();
                            break;
                        }
                    }

                    if (string.IsNullOrEmpty(errStr))
                    {
                        errStr = StringResource.FormError;

                        LogManager.Error(Tag + flag + ":" + body);
                    }
                }
            }
            return errStr;
        }
        /// <summary>
        /// 检查是否登录状态,
        /// </summary>
        /// <returns></returns>
        public override bool CheckLogin()
        {
            // A session counts as logged in when the sale form page contains the title label 房源标题,
            // the same marker PostHouseData checks.
            return base.CheckLogin(sellUrl, "房源标题");
        }
        protected override void PostHouseData()
        {
            // Second-hand listings use the sale form. Every other data type uses the rental form.
            base.CurUrl = CurrentHouseData.DataType == HouseDataType.SecondHand ? sellUrl : rentUrl;
            #region 1.上传图片
            if (CurrentHouseData.DataType == HouseDataType.SecondHand)
            {
                // A sale listing with no images stops here with a message. Rentals may post
                // without images.
                if (CurrentHouseData.AllImages.Count == 0)
                {
                    PostNext("二手房请至少上传一张图片");
                    return;
                }
            }
            string body = PostHelper.DownloadString(CurUrl, CurUrl);
            Thread.Sleep(2000);
            #endregion
            // The title label shows that the form loaded in a live session. Any other page is
            // treated as an error, and its message is extracted.
            if (body.Contains("房源标题"))
            {
                #region 2.所需填充的数据
                // Builds curPage from the form at index 1 of the page, replacing the login form.
                string formHtml = HousePostWebPage.GetFormHtmlByIndex(body, 1);
                curPage = HousePostWebPage.Create(formHtml);

                foreach (var tr in curPage.Form.GetElementsByTagName("tr"))
                {
                    // Labels are compared with ordinary and non-breaking spaces removed, so "房源
                    // 标题" still matches 房源标题.
                    string trtxt = tr.Text.Replace(" ", "").Replace("\u00A0", "");
                    if (string.IsNullOrEmpty(trtxt))
                    {
                        continue;
                    }
                    // Each row takes the first branch whose label it contains. The order of the
                    // tests therefore decides the branch when a row's text holds more than one
                    // label.
                    if (trtxt.Contains("房源标题"))
                    {
                        var inputEles = tr.GetElementsByTagName("input");
                        // The title is cut to 25 characters by CrawlHelper.SubString before it is
                        // filled in.
                        curPage.SetFieldValue(inputEles[0], CrawlHelper.SubString(CurrentHouseData.Title, 25));
                    }
                    else if (trtxt.Contains("所属区域"))
                    {
                        var selectEles = tr.GetElementsByTagName("select");

                        #region 先获取市的配置信息
                        string city = HouseGlobal.CurrentUser.City;

                        // pName comes from the areaDict entry whose city list holds the user's
                        // city, either exactly or through CrawlHelper.ContainsString. With no
                        // match, the city name itself becomes the province name.
                        if (string.IsNullOrEmpty(pId))
                        {
                            foreach (var pair in areaDict)
                            {
                                if (pair.Value.Contains(city))
                                {
                                    pName = pair.Key;
                                    break;
                                }
                                foreach (var citys in pair.Value)
                                {
                                    if (CrawlHelper.ContainsString(citys, city))
                                    {
                                        pName = pair.Key;
                                        break;
                                    }
                                }
                            }
                            if (string.IsNullOrEmpty(pName))
                            {
                                pName = city;
                            }
                            //设置省的信息
                            curPage.SetSelectByText(curPage.GetFieldByHtmlElement(selectEles[0]).Ele, pName, 1);
                            // After choosing the province by its text, the select's value is kept
                            // as pId. It is the parent id for the city lookup and for later posts.
                            pId = curPage.GetFieldByHtmlElement(selectEles[0]).FieldValue;
                        }
                        else
                        {
                            // Later posts set the province select from the stored value directly.
                            curPage.SetFieldValue(selectEles[0], pId);
                        }
                        #endregion

                        #region 获取城市配置信息
                        string cityName = CurrentHouseData.Wymc;
                        string commName = CurrentHouseData.CommName;

                        // When the user's city stood in as the province name, each search moves
                        // down one level. Wymc picks the city, CommName the district, and CommName
                        // again the zone. Otherwise the user's city picks the city, Wymc the
                        // district and CommName the zone.
                        if (pName == HouseGlobal.CurrentUser.City)
                        {
                            city = CurrentHouseData.Wymc;
                            cityName = CurrentHouseData.CommName;
                        }

                        string childName = string.Empty;
                        string cid = string.Empty;
                        // Looks up the first level below the province. A failed or empty lookup
                        // stops the post with a message.
                        Dictionary<string, string> childList = GetSubList(pId, "PkAreatypeprovince", ref childName);
                        if (childList == null)
                        {
                            PostNext("获取城市信息失败");
                            return;
                        }
                        // The first entry is set as a default. It is replaced by the first entry
                        // whose text contains the search name, and if none does, the first entry
                        // stays selected.
                        foreach (var item in childList)
                        {
                            if (string.IsNullOrEmpty(cid))
                            {
                                curPage.SetValue(childName, item.Value);
                                cid = item.Value;
                            }
                            if (CrawlHelper.ContainsString(item.Key, city))
                            {
                                curPage.SetValue(childName, item.Value);
                                cid = item.Value;
                                break;
                            }
                        }

                        string expectedName = string.Empty;
                        // The district and zone levels follow the same default-then-match rule. A
                        // null list here ends the chain quietly, and the post goes on with what
                        // was set.
                        childList = GetSubList(cid, childName, ref expectedName);
                        if (childList != null)
                        {
                            cid = string.Empty;
                            foreach (var item in childList)
                            {
                                if (string.IsNullOrEmpty(cid))
                                {
                                    cid = item.Value;
                                }
                                if (CrawlHelper.ContainsString(item.Key, cityName))
                                {
                                    cid = item.Value;
                                    break;
                                }
                            }
                            if (!string.IsNullOrEmpty(cid))
                            {
                                curPage.SetValue(expectedName, cid);
                                string nextName = string.Empty;
                                childList = GetSubList(cid, expectedName, ref nextName);
                                if (childList != null)
                                {
                                    cid = string.Empty;
                                    foreach (var item in childList)
                                    {
                                        if (string.IsNullOrEmpty(cid))
                                        {
                                            cid = item.Value;
                                        }

                                        if (CrawlHelper.ContainsString(item.Key, commName))
                                        {
                                            cid = item.Value;
                                            break;
                                        }
                                    }

                                    if (!string.IsNullOrEmpty(cid))
                                    {
                                        curPage.SetValue(nextName, cid);
                                    }
                                }
                            }
                        }
                        #endregion
                    }
                    else if (trtxt.Contains("小区名称"))
                    {
                        var inputEles = tr.GetElementsByTagName("input");
                        curPage.SetFieldValue(inputEles[0], CurrentHouseData.AreaName);
                    }
                    else if (trtxt.Contains("详细地址"))
                    {
                        var inputEles = tr.GetElementsByTagName("input");
                        curPage.SetFieldValue(inputEles[0], CurrentHouseData.Address);
                    }
                    else if (trtxt.Contains("户型"))
                    {
                        var selectEles = tr.GetElementsByTagName("select");
                        var houseType = CurrentHouseData.HouseType;

                        // Room counts above 5 are sent as option value 7. For example, 6 rooms
                        // submits 7, while 3 rooms submits 3.
                        string room = houseType.RoomCount > 5 ? "7" : houseType.RoomCount.ToString();

                        curPage.SetFieldValue(selectEles[0], room);
                        var inputEles = tr.GetElementsByTagName("input");

                        curPage.SetFieldValue(inputEles[0], houseType.OfficeCount.ToString());
                        curPage.SetFieldValue(inputEles[1], houseType.ToiletCount.ToString());
                    }
                    else if (trtxt.Contains("面积"))
                    {
                        var inputEles = tr.GetElementsByTagName("input");

                        curPage.SetFieldValue(inputEles[0], CurrentHouseData.BuildArea.ToString());
                    }
                    else if (trtxt.Contains("售价"))
                    {
                        var inputEles = tr.GetElementsByTagName("input");
                        curPage.SetFieldValue(inputEles[0], CurrentHouseData.Price.ToString());
                    }
                    else if (trtxt.Contains("房屋类型"))
                    {
                        var selectEles = tr.GetElementsByTagName("select");
                        curPage.SetSelectByText(selectEles[0], CurrentHouseData.SubTypeName, 1);
                        curPage.SetSelectByText(selectEles[1], CurrentHouseData.ShortGanjiFitmentType, 2);
                    }
                    else if (trtxt.Contains("朝向"))
                    {
                        var selectEles = tr.GetElementsByTagName("select");
                        curPage.SetSelectByText(selectEles[0], CurrentHouseData.ShortHouseOri, 1);

                        // The second select in this row is filled only when the row has one.
                        if (selectEles.Count > 1)
                        {
                            curPage.SetSelectByText(selectEles[1], CurrentHouseData.Jzjg, 1);
                        }
                    }
                    else if (trtxt.Contains("物业费用"))
                    {
                        var inputEles = tr.GetElementsByTagName("input");
                        curPage.SetFieldValue(inputEles[0], CurrentHouseData.PropFee.ToString());
                    }
                    else if (trtxt.Contains("楼层"))
                    {
                        var inputEles = tr.GetElementsByTagName("input");
                        curPage.SetFieldValue(inputEles[0], CurrentHouseData.HouseFloor.ProFloor.ToString());
                        curPage.SetFieldValue(inputEles[1], CurrentHouseData.HouseFloor.FloorNum.ToString());
                    }
                    else if (trtxt.Contains("产权"))
                    {
                        var selectEles = tr.GetElementsByTagName("select");
                        curPage.SetSelectByText(selectEles[0], CurrentHouseData.PrivilegeYear, 1);
                        curPage.SetSelectByText(selectEles[1], CurrentHouseData.Privilege, 1);
                    }
                    else if (trtxt.Contains("年代"))
                    {
                        var inputEles = tr.GetElementsByTagName("input");
                        curPage.SetFieldValue(inputEles[0], CurrentHouseData.HouseAge.ToString());
                    }
                    else if (trtxt.Contains("租金"))
                    {
                        var inputEles = tr.GetElementsByTagName("input");
                        curPage.SetFieldValue(inputEles[0], CurrentHouseData.Price.ToString());

                        var selectEles = tr.GetElementsByTagName("select");
                        curPage.SetSelectByText(selectEles[0], CurrentHouseData.RentData.Payment.To58String(), 3);
                    }
                    else if (trtxt.Contains("房屋配置"))
                    {
                        var inputEles = tr.GetElementsByTagName("input");
                        curPage.SelectedCheckboxByParentText(inputEles[0], CurrentHouseData.RentData.HouseHave, true);
                    }
                    else if (trtxt.Contains("地图："))
                    {
                        var inputEles = tr.GetElementsByTagName("input");
                        curPage.SetFieldValue(inputEles[1], CurrentHouseData.MapInfo);
                    }
                    else if (trtxt.Contains("房源描述"))
                    {
                        var inputEles = tr.GetElementsByTagName("input");
                        // The description is set by the field name Housedetail, not through this
                        // row's inputs.
                        curPage.SetValue("Housedetail", CurrentHouseData.Content);
                    }
                }
                // A houseFace field anywhere in the form also gets the orientation, separately
                // from the row loop.
                var face = curPage.GetFieldByName("houseFace");
                if (face != null)
                {
                    curPage.SetSelectByText(face.Ele, CurrentHouseData.ShortHouseOri, 1);
                }

                // These fields are set by name after the row loop, so they override anything the
                // loop wrote to the same names. The capacity field is always set to the agent
                // option.
                curPage.SetValue("Housefeature", CurrentHouseData.Traffic);
                curPage.SetValue("content", Content);
                curPage.SetValue("contactPerson", DisplayName);
                curPage.SetValue("phoneNumber", MobileNo);
                curPage.SetValue("capacity", "我是经纪人");
                #endregion

                #region 相册
                var imageList = CurrentHouseData.AllImages;
                // Only the first six images are uploaded. For example, with nine images, images 1
                // to 6 are sent.
                if (imageList.Count > 6)
                {
                    imageList = imageList.GetRange(0, 6);
                }

                string imgUrl = "http://house.37698.cn/UEditorFor/net/imageUp.ashx";
                Dictionary<string, string> collection = new Dictionary<string, string>();
                collection["dir"] = "1";
                collection["Isalbum"] = "true";
                collection["sWidth"] = "200";
                collection["sHeight"] = "300";
                collection["zoomOut"] = "true";
                collection["MsgType"] = CurrentHouseData.DataType == HouseDataType.SecondHand ? "OldHouse" : "RentHouse";
                collection["MaxSize"] = "6";
                collection["id"] = "undefined";
                collection["Upload"] = "Submit Query";

                // Every upload reuses the same collection and overwrites the three file-name keys.
                // A five-second pause comes before each upload.
                foreach (var img in imageList)
                {
                    collection["Filename"] = Path.GetFileName(img.LocalImage);
                    collection["fileName"] = Path.GetFileName(img.LocalImage);
                    collection["pictitle"] = Path.GetFileName(img.LocalImage);
                    Thread.Sleep(5000);
                    var ret = UploadImage(img, collection, null, imgUrl, "http://house.37698.cn/UEditorFor/dialogs/image/imageUploader.swf", "upfile", "application/octet-stream");
                    if (!string.IsNullOrEmpty(ret))
                    {
                        string id = string.Empty, guid = string.Empty;
                        // The reply must contain both quoted values. If either is missing, that
                        // image is uploaded but not attached to the form.
                        if (CrawlHelper.TrySubString(ret, "'guid':'", "'", ref id) && CrawlHelper.TrySubString(ret, "'id':'", "'", ref guid))
                        {
                            var guidEle = curPage.GetFieldByName("guid");
                            var nameEle = curPage.GetFieldByName("imgPks");

                            // The first accepted image also triggers a TopImg request with its
                            // value, then starts both lists. Later images are appended, so each
                            // list ends with a comma, for example "a,b," after two images.
                            if (guidEle == null || string.IsNullOrEmpty(guidEle.FieldValue))
                            {
                                HousePostWebPage page = new HousePostWebPage();
                                PostHelper.PostForm("http://house.37698.cn/UploadImg/TopImg?nowGuid=" + id, page, ref body);

                                curPage.SetValue("guid", id + ",");
                                curPage.SetValue("imgPks", guid + ",");
                            }
                            else
                            {
                                guidEle.FieldValue = guidEle.FieldValue + id + ",";
                                nameEle.FieldValue = nameEle.FieldValue + guid + ",";
                            }
                        }
                    }
                }
                #endregion
                //税费添加
                curPage.SetValue("secondTaxes", "税费自理");
                Thread.Sleep(20000);
                //配置信息添加
                if (string.IsNullOrEmpty(CurrentHouseData.Traffic))
                {
                    // Housefacility falls back to a fixed phrase when Traffic is empty.
                    curPage.SetValue("Housefacility", "交通便利");
                }
                else
                {
                    curPage.SetValue("Housefacility", CurrentHouseData.Traffic);
                }
                //添加x,y坐标
                string latlng = CheckLatlng();
                // CheckLatlng always returns two parts joined by a comma, so index 1 exists. The
                // first part keeps its leading letter as the table gives it.
                string[] xyArr = latlng.Split(',');
                curPage.SetValue("Longitude", xyArr[0]);
                curPage.SetValue("Latitude", xyArr[1]);
                string postUrl = curPage.Form.GetAttributeString("action", string.Empty);
                // The form is posted to its own action attribute, resolved against the form page
                // by GetContextUrl.
                postUrl = GetContextUrl(CurUrl, postUrl);

                // KeepAlive is switched on only for the final submit and switched off again right
                // after it.
                PostHelper.BrowseModel.KeepAlive = true;

                PostHelper.PostForm(postUrl, CurUrl, curPage, null, ref body);
                PostHelper.BrowseModel.KeepAlive = false;

                if (!string.IsNullOrEmpty(body))
                {
                    // Success is recognised by a script redirect to a site-relative path. The
                    // path's id parameter becomes the listing id, and the path is made absolute
                    // for the status. Example: location.href='/x?id=5' gives id 5.
                    if (body.Contains("location.href='/"))
                    {
                        string postedUrl = string.Empty;
                        CrawlHelper.TrySubString(body, "location.href='", "'", ref postedUrl);

                        string detailId = HouseHelper.Instance.GetUrlParamByName(postedUrl, "id");
                        postedUrl = GetContextUrl(CurUrl, postedUrl);
                        ItemPostStop(HousePostStatus.Create(true, postedUrl, detailId));
                    }
                    else
                    {
                        // Any other reply is turned into an error message, and posting moves on to
                        // the next item.
                        string errInfo = GetErrorMessage(body, "PostHouseData 2:");
                        PostNext(errInfo);
                    }
                }
                else
                {
                    PostNext("请确认网络连接是否正确，并且检查服务是否打开");
                }
            }
            else
            {
                string errInfo = GetErrorMessage(body, "PostHouseData:");
                PostNext(errInfo);
            }
        }
        #endregion
        //获取子区域的信息
        private Dictionary<string, string> GetSubList(string cId, string curName, ref string nextName)
        {
            // Maps the current field name to the next one in the chain: province, city, district,
            // zone. For any other name, nextName is left unchanged.
            switch (curName)
            {
                case "PkAreatypeprovince":
                    nextName = "Areatypecity";
                    break;
                case "Areatypecity":
                    nextName = "Areatypedistrict";
                    break;
                case "Areatypedistrict":
                    nextName = "AreatypeZone";
                    break;
            }
            Dictionary<string, string> dictValueInfo = null;
            string url = "http://house.37698.cn/JSon/GetCity?id=" + cId;
            string body=PostHelper.DownloadString(url, url);
            // The reply must decode to a JSON array of objects with Text and Value. An empty or
            // non-array reply returns null, which callers treat as the end of the chain. Duplicate
            // Text keys keep the last Value.
            var dataValueInfo = JSON.JsonDecode(body) as ArrayList;
            if (dataValueInfo != null && dataValueInfo.Count > 0)
            {
                dictValueInfo = new Dictionary<string, string>();
                foreach (var item in dataValueInfo)
                {
                    var valueInfo = item as Hashtable;
                    dictValueInfo[valueInfo["Text"].ToString()] = valueInfo["Value"].ToString();
                }
            }
            return dictValueInfo;
        }
        private string CheckLatlng()
        {
            // Default used when the user's city has no entry in the table.
            string xylag = "b119.127219,36.727946";
            Dictionary<string, string> dictS = new Dictionary<string, string> {
            { "潍坊","b119.127219,36.727946"},
            { "淄博","b118.068584,36.800293"},
            { "珠海","b113.562447,22.256915"},
            { "长春","b125.313642,43.898338"},
            { "南宁","b108.297234,22.806493"},
            { "昆明","b102.714601,25.049153"},
            { "银川","b106.206479,38.502621"},
            { "鞍山","b123.007763,41.118744"},
            { "福州","b119.330221,26.047125"},
            { "杭州","b120.160087,30.295828"},
            { "温州","b120.690635,28.002838"},
            { "济南","b117.022919,36.67086"} ,
            { "石家庄","b114.522082,38.048958"},
            { "中山","b113.409304,22.517804"},
            { "上海","b121.491241,31.242555"},
            { "泉州","b118.600362,24.901652"},
            { "北京","b116.349472,39.913053"},
            { "海口","b110.330802,20.022071"},
            { "常州","b119.981861,31.771397"},
            { "苏州","b120.619907,31.317987"},
            { "包头","b109.846239,40.647119"},
            { "泸州","b105.432975,28.89378"},
            { "柳州","b109.451866,24.330271"},
            { "烟台","b121.309555,37.536562"},
            { "西安","b108.953098,34.2778"},
            { "惠州","b114.431535,23.114105"},
            { "重庆","b106.530635,29.544606"},
            { "株洲","b113.131695,27.827433"},
            { "深圳","b114.025974,22.546054"},
            { "清远","b113.040773,23.698469"},
            { "赣州","b114.951755,25.833557"},
            { "江门","b113.078125,22.575117"},
            { "盐城","b120.148872,33.379862"},
            { "太原","b112.550864,37.890277"},
            { "龙岩","b117.017997,25.078685"},
            { "青岛","b120.384428,36.105215"},
            { "南阳","b112.542842,33.01142"},
            { "长沙","b112.979353,28.213478"},
            { "东莞","b113.763434,23.043024"},
            { "三亚","b109.522771,18.257776"},
            { "菏泽","b115.46336,35.26244"},
            { "呼和浩特","b111.660351,40.828319"},
            { "徐州","b117.188107,34.271553"},
            { "唐山","b118.183451,39.650531"},
            { "金华","b119.654624,29.095041"},
            { "湛江","b110.365067,21.257463"},
            { "郑州","b113.649644,34.75661"},
            { "北海","b109.122628,21.472718"},
            { "沈阳","b123.441343,41.802434"},
            { "南京","b118.778074,32.057236"},
            { "厦门","b118.103886,24.489231"},
            { "宁德","b119.542082,26.656527"},
            { "成都","b104.067923,30.679943"},
            { "佛山","b113.134026,23.035095"},
            { "吉林","b126.564544,43.871988"},
            { "玉溪","b102.545068,24.370447"},
            { "淮南","b117.018639,32.642812"},
            { "内江","b105.077116,29.605962"},
            { "安康","b109.038045,32.70437"},
            { "威海","b122.114978,37.528472"},
            { "宜昌","b111.310981,30.732758"},
            { "开封","b114.362853,34.799186"},
            { "常德","b111.707616,29.052225"},
            { "泰安","b117.107417,36.185922"},
            { "南昌","b115.893528,28.689578"},
            { "丽江","b100.229628,26.875351"},
            { "晋城","b112.882317,35.501656"},
            { "桂林","b110.301452,25.274207"},
            { "乌鲁木齐","b87.595602,43.840302"},
            { "本溪","b123.783236,41.295601"},
            { "南通","b120.903553,32.017972"},
            { "自贡","b104.779197,29.343983"},
            { "宜宾","b104.633019,28.769675"},
            { "曲靖","b103.801511,25.516682"},
            { "贵阳","b106.718879,26.595055"},
            { "兰州","b103.823305,36.064226"},
            { "凉山","b102.259591,27.892393"},
            { "保定","b115.49481,38.886565"},
            { "遂宁","b105.582351,30.507005"},
            { "荆州","b112.236328,30.337304"},
            { "衡阳","b112.571638,26.896199"},
            { "扬州","b119.421418,32.38628"},
            { "漳州","b117.676205,24.517065"},
            { "防城港","b108.381148,21.690564"},
            { "临沂","b118.340768,35.072409"},
            { "衢州","b118.883855,28.947523"},
            { "天津","b117.210813,39.14393"},
            { "莆田","b119.034289,25.445775"},
            { "娄底","b112.009008,27.739251"},
            { "丹东","b124.355683,40.023546"},
            { "廊坊","b116.703602,39.518611"}
            };
            string res=string.Empty;
            // Looks the city up by exact name only, so a city spelled differently from its table
            // key falls back to the default.
            if(dictS.TryGetValue(HouseGlobal.CurrentUser.City,out res)){
                xylag = res;
            }
            return xylag;
        }
    }
}
