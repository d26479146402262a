/*
 * Gathers static helpers for the house client: reflection readers for non-public members, an HTTP
 * sender, importers that turn CSV, Excel and text files into HouseData, protobuf serialization of
 * a house plus its thumbnail, and exporters that write houses as HTML tables for Excel or Word.
 * Import runs from ToDataTable or ExcelToDataSet into a DataTable, and ImportExcel then maps
 * header names onto HouseData fields. ExportExcel writes header names, most of which ImportExcel
 * recognises. None of the methods keep state between calls.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.IO;
using HouseClient;
using DiskCommon;

namespace HouseClient
{
    public static class DiskHelper
    {
        /// <summary>
        ///     取得私有变量
        /// </summary>
        public static T GetPrivateField<T>(object instance, string fieldname)
        {
            // Searches only non-public instance fields of the runtime type, so private fields
            // declared on a base class are not found; when no field matches, field is null and the
            // next line throws a NullReferenceException, and a value that is not a T throws
            // InvalidCastException.
            System.Reflection.BindingFlags flag = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
            Type type = instance.GetType();
            System.Reflection.FieldInfo field = type.GetField(fieldname, flag);
            return (T)field.GetValue(instance);
        }

        /// <summary>
        ///     取得公共变量
        /// </summary>
        public static T GetPublicProperty<T>(object instance, string fieldname)
        {
            // Looks up a public instance property on the runtime type; a missing name leaves prop
            // null so GetValue throws, and the value is cast or unboxed to T.
            System.Reflection.BindingFlags flag = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public;
            Type type = instance.GetType();
            System.Reflection.PropertyInfo prop = type.GetProperty(fieldname, flag);
            return (T)prop.GetValue(instance, null);
        }

        /// <summary>
        ///     取得私有变量
        /// </summary>
        public static T GetPrivateProperty<T>(object instance, string propertyname)
        {
            // Same lookup as GetPublicProperty, but over non-public instance properties.
            System.Reflection.BindingFlags flag = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
            Type type = instance.GetType();
            System.Reflection.PropertyInfo prop = type.GetProperty(propertyname, flag);
            return (T)prop.GetValue(instance, null);
        }

        /// <summary>
        ///     取得私有方法
        /// </summary>
        public static T GetRunMethodInfo<T>(object instance, string propertyname)
        {
            // The empty Type array restricts the match to a non-public instance method with no
            // parameters, which also keeps overloads from causing an AmbiguousMatchException; the
            // return value is cast to T, so a void method yields null and T must accept null.
            System.Reflection.BindingFlags flag = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
            Type type = instance.GetType();
            System.Reflection.MethodInfo info = type.GetMethod(propertyname, flag, null, new Type[] { }, null);
            return (T)info.Invoke(instance, null);
        }

        /// <summary>
        ///     post慢数据
        /// </summary>
        /// <param name="url">Url地址</param>
        /// <param name="bytes">请求的发送数据流</param>
        /// <param name="referer">用于设置requestHeader中的Referer字段</param>
        /// <returns>返回的响应</returns>
        public static System.Net.WebResponse DoPost(string url, byte[] bytes, string referer, Dictionary<string, string> dict, bool useProxy)
        {
            // Stays null when anything below throws, including an HTTP error status that
            // GetResponse raises as a WebException, so callers get null instead of an exception; a
            // non-null response belongs to the caller, who should close it.
            System.Net.WebResponse res = null;
            try
            {
                Uri webUrl = new Uri(url);
                System.Net.HttpWebRequest webrequest = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(webUrl);
                webrequest.Method = "POST";
                // Both the overall request and the stream reads and writes give up after 15000 ms,
                // i.e. 15 seconds.
                webrequest.ReadWriteTimeout = 15000;
                webrequest.Timeout = 15000;
                if (useProxy)
                {
                    webrequest.Proxy = System.Net.WebRequest.GetSystemWebProxy();
                }
                webrequest.ContentType = "application/x-www-form-urlencoded";
                // Sends the body at once instead of first waiting for a 100-Continue reply.
                webrequest.ServicePoint.Expect100Continue = false;
                webrequest.Referer = referer;
                webrequest.Accept = "application/x-shockwave-flash, image/gif, image/x-xbitmap, image/jpeg, image/pjpeg, application/vnd.ms-excel, application/vnd.ms-powerpoint, application/msword, application/x-silverlight, */*";
                webrequest.UserAgent = "Mozilla/4.0 (compatible; MSIE 7.0; Windows NT 5.1; .NET CLR 2.0.50727; CIBA)";
                // A null body turns the call into a GET; the method must change before
                // GetResponse, and the request stream is opened only for a POST because
                // GetRequestStream rejects a GET.
                if (bytes != null)
                {
                    System.IO.Stream stream = webrequest.GetRequestStream();
                    stream.Write(bytes, 0, bytes.Length);
                    // Closing the stream ends the body before the response is requested.
                    stream.Close();
                }
                else
                {
                    webrequest.Method = "GET";
                }
                res = webrequest.GetResponse();
            }
            catch (Exception e)
            {
                LogManager.Error("HouseHelper.DoPost Error" + url, e);
            }
            return res;
        }

        /// <summary>
        ///     导入房源
        /// </summary>
        public static DataTable ExcelToDataSet(string filename)
        {
            // Passes 1, RowCount, 1 and ColCount to the reader's indexer and returns the DataTable
            // it gives; the file is read through CsvStreamReader, not an Excel driver.
            var reader = new CsvStreamReader(filename);
            return reader[1, reader.RowCount, 1, reader.ColCount];
        }
        /// <summary>
        ///     Excel转DataSet
        /// </summary>
        /// <param name="filePath">文件的路径</param>
        public static DataSet ToDataTable(string filePath)
        {
            string strConn = "";
            string extension = Path.GetExtension(filePath);
            // A path without an extension returns null, and every other extension, not only .xlsx,
            // falls through to the ACE 12.0 provider below.
            if (string.IsNullOrEmpty(extension))
                return null;
            // The comparison is case-sensitive, so .XLS also goes to ACE; in both strings HDR=YES
            // takes the first row as column names and IMEX=1 reads mixed-type columns as text.
            if (extension == ".xls")
                strConn = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + filePath + ";;Extended Properties=\"Excel 8.0;HDR=YES;IMEX=1\"";
            else
                strConn = "Provider=Microsoft.ACE.OLEDB.12.0;Data Source=" + filePath + ";;Extended Properties=\"Excel 12.0;HDR=YES;IMEX=1\"";
            // {0} receives the sheet name from the schema table, which already carries its '$' and
            // any quotes.
            string strExcel = "Select * FROM [{0}]";
            System.Data.OleDb.OleDbConnection conn = null;
            System.Data.OleDb.OleDbDataAdapter adapter = null;
            DataTable tables = null;
            DataSet ds = new DataSet();
            try
            {
                conn = new System.Data.OleDb.OleDbConnection(strConn);
                conn.Open();
                string sheetName = "";
                // The restriction array asks only for entries of type TABLE, which for a workbook
                // are worksheets and named ranges.
                tables = conn.GetOleDbSchemaTable(System.Data.OleDb.OleDbSchemaGuid.Tables, new object[] { null, null, null, "TABLE" });
                adapter = new System.Data.OleDb.OleDbDataAdapter();
                for (int i = 0; i < tables.Rows.Count; i++)
                {
                    sheetName = (string)tables.Rows[i]["TABLE_NAME"];
                    // Keeps names without '$' and names that end in '$' once quotes are removed,
                    // e.g. Sheet1$ or 'My Sheet$', and skips names with '$' inside such as
                    // Sheet1$Print_Area.
                    if (!sheetName.Contains("$") || sheetName.Replace("'", "").EndsWith("$"))
                    {
                        // One adapter is reused and only its SelectCommand changes for each sheet.
                        adapter.SelectCommand = new System.Data.OleDb.OleDbCommand(String.Format(strExcel, sheetName), conn);
                        DataSet dstemp = new DataSet();
                        // Each sheet fills its own DataSet so its first table can be taken out on
                        // its own.
                        adapter.Fill(dstemp);
                        if (dstemp.Tables.Count > 0)
                        {
                            // A DataTable can belong to only one DataSet, so a copy is added; the
                            // index suffix keeps names unique, e.g. Sheet1$ at position 0 becomes
                            // Sheet1$0.
                            var copy = dstemp.Tables[0].Copy();
                            copy.TableName = sheetName + i.ToString();
                            ds.Tables.Add(copy);
                        }
                    }
                }

            }
            catch (System.Exception)
            {
            }
            finally
            {
                // conn is null if the constructor threw. Errors during reading are swallowed, so
                // the result can be partial or empty.
                if (conn != null && conn.State == ConnectionState.Open)
                {
                    conn.Close();
                    adapter.Dispose();
                    conn.Dispose();
                }
            }
            return ds;
        }
        /// <summary>
        ///     导入txt的房源
        /// </summary>
        public static HouseData ImportText(string path)
        {
            // The whole text is read only to test for the 小区 keyword; without it the method
            // returns null, and with it the file is read a second time line by line.
            var content = File.ReadAllText(path);
            HouseData data = null;
            if (content.Contains("小区"))
            {
                data = new HouseData();
                var lines = File.ReadAllLines(path);
                foreach (var line in lines)
                {
                    // Each line goes through GetTitle, whose result is tested below, and GetInfo,
                    // whose result is stored after its tabs are stripped.
                    var title = HouseData.GetTitle(line);
                    var info = HouseData.GetInfo(line).Replace("\t", "");
                    // Labels are tested in this order and the first keyword found wins, so a label
                    // holding both 总价 and 面积 sets only the price; a later line with the same label
                    // overwrites the earlier value.
                    if (title.Contains("小区"))
                    {
                        data.AreaName = info;
                    }
                    else if (title.Contains("总价"))
                    {
                        // A sale price leaves DataType as the new HouseData has it; only the rent
                        // labels below set Rent.
                        data.Price = data.GetPrice(info);
                    }
                    else if (title.Contains("月租") || title.Contains("租金"))
                    {
                        data.Price = data.GetPrice(info);
                        data.DataType = HouseDataType.Rent;
                    }
                    else if (title.Contains("面积"))
                    {
                        data.BuildArea = data.GetAreaSize(info);
                    }
                    else if (title.Contains("户型"))
                    {
                        data.HouseType = new HouseType(info);
                    }
                    else if (title.Contains("楼层"))
                    {
                        data.HouseFloor = HouseFloor.Create1(info);
                    }
                    else if (title.Contains("朝向"))
                    {
                        data.HouseOri = info;
                    }
                    else if (title.Contains("装修"))
                    {
                        data.FitmentType = info;
                    }
                    else if (title.Contains("年代"))
                    {
                        // TryParse writes 0 on failure, so an unreadable 年代 value resets HouseAge
                        // to 0 instead of keeping an earlier one.
                        int.TryParse(info, out data.HouseAge);
                    }
                    else if (title.Contains("备注"))
                    {
                        data.Content = info;
                    }
                }
            }
            // Null when the file lacks 小区; a file that has it but no other matching labels still
            // yields a HouseData.
            return data;
        }
        /// <summary>
        ///     导入excel
        /// </summary>
        public static List<HouseData> ImportExcel(DataTable dt, int start)
        {
            var finds = new List<HouseData>();
            // colCount holds the number of rows, not columns, and bounds the row loop.
            var colCount = dt.Rows.Count;
            // An empty table has no header row and no listings.
            if (colCount == 0)
            {
                return finds;
            }
            // Row 0 supplies the header names whenever start is above 0.
            var header = dt.Rows[0];
            // With start 1 and three rows, rows 1 and 2 become listings; with start 0 names come
            // from the column names and row 0 is read as a listing too.
            for (var i = start; i < colCount; i++)
            {
                var row = dt.Rows[i];
                var data = new HouseData();
                var colIndex = 0;
                var content = new StringBuilder();
                // colIndex pairs each column with its row cell and header cell, so it must advance
                // for every column, including the DBNull cells that are skipped.
                foreach (System.Data.DataColumn col in dt.Columns)
                {
                    // An empty cell sets nothing, so that field keeps the value the new HouseData
                    // starts with.
                    if (row[colIndex] != DBNull.Value)
                    {
                        string name = null;
                        if (start == 0)
                        {
                            name = col.ColumnName.Trim();
                        }
                        else
                        {
                            name = header[colIndex].ToString().Trim();
                        }
                        // Any header containing 月租, e.g. 月租(元), marks the listing as a rental even
                        // when the switch below finds no exact match.
                        if (name.Contains("月租"))
                        {
                            data.DataType = HouseDataType.Rent;
                        }
                        // Names must match exactly after trimming; unknown headers are ignored.
                        switch (name)
                        {
                            case "标题":
                                data.Title = row[colIndex].ToString();
                                break;
                            case "编号":
                            case "房源编号":
                                data.UserDefineCode = row[colIndex].ToString();
                                break;
                            case "总价":
                            case "月租":
                            case "价格":
                            case "租金":
                            case "报价":
                                var price = 0f;
                                // Only a readable value is taken, so when two price columns are
                                // present a later blank or unreadable one keeps the earlier price.
                                if (float.TryParse(row[colIndex].ToString(), out price))
                                {
                                    data.Price = price;
                                }
                                break;
                            case "小区":
                            case "楼盘名称":
                                data.AreaName = row[colIndex].ToString();
                                break;
                            case "房源类型":
                            case "类别":
                                // The first keyword found decides, so 别墅 wins over the later ones;
                                // a value with none of them leaves SubType unchanged.
                                var type = row[colIndex].ToString();
                                if (type.Contains("别墅"))
                                {
                                    data.SubType = HouseDataSubType.Villa;
                                }
                                else if (type.Contains("写字楼"))
                                {
                                    data.SubType = HouseDataSubType.SOHO;
                                }
                                else if (type.Contains("商铺"))
                                {
                                    data.SubType = HouseDataSubType.BussinessPlace;
                                }
                                else if (type.Contains("厂房"))
                                {
                                    data.SubType = HouseDataSubType.Plant;
                                }
                                else if (type.Contains("仓库"))
                                {
                                    data.SubType = HouseDataSubType.WareHouse;
                                }
                                else if (type.Contains("土地"))
                                {
                                    data.SubType = HouseDataSubType.Earth;
                                }
                                else if (type.Contains("车"))
                                {
                                    data.SubType = HouseDataSubType.ParkingPlace;
                                }
                                break;
                            case "面积":
                                var size = 0f;
                                // TryParse sets size to 0 on failure, so an unreadable area is
                                // stored as 0.
                                float.TryParse(row[colIndex].ToString(), out size);
                                data.BuildArea = size;
                                break;
                            case "栋座":
                            case "单元":
                            case "门号":
                            case "底价":
                            case "现状":
                            case "备注":
                            case "标签":
                                // These columns are gathered as name:value pairs separated by
                                // spaces, e.g. 栋座:3 单元:2, and go into CustomerData.Remark once the
                                // row is done.
                                if (content.Length > 0)
                                {
                                    content.Append(" ");
                                }
                                content.Append(name + ":" + row[colIndex].ToString());
                                if (name == "备注")
                                {
                                    // 备注 is also kept on its own in Content, besides the joined
                                    // text.
                                    data.Content = row[colIndex].ToString();
                                }
                                break;
                            case "户型":
                                // Column order matters: a 户型 column after 室, 厅 or the other counts
                                // replaces the HouseType they filled, while one before them is
                                // then adjusted by them.
                                data.HouseType = new HouseType(row[colIndex].ToString());
                                break;
                            case "室":
                                var room = 0;
                                if (int.TryParse(row[colIndex].ToString(), out room))
                                {
                                    // Writes into the current HouseType; an unreadable count
                                    // leaves it as it was.
                                    data.HouseType.RoomCount = room;
                                }
                                break;
                            case "厅":
                                var office = 0;
                                if (int.TryParse(row[colIndex].ToString(), out office))
                                {
                                    data.HouseType.OfficeCount = office;
                                }
                                break;
                            case "卫":
                                var toilet = 0;
                                if (int.TryParse(row[colIndex].ToString(), out toilet))
                                {
                                    data.HouseType.ToiletCount = toilet;
                                }
                                break;
                            case "厨":
                                var cookroom = 0;
                                if (int.TryParse(row[colIndex].ToString(), out cookroom))
                                {
                                    data.HouseType.CookroomCount = cookroom;
                                }
                                break;
                            case "阳台":
                                var blacony = 0;
                                if (int.TryParse(row[colIndex].ToString(), out blacony))
                                {
                                    data.HouseType.BalconyCount = blacony;
                                }
                                break;
                            case "总楼层":
                                var floor = 0;
                                if (int.TryParse(row[colIndex].ToString(), out floor))
                                {
                                    data.HouseFloor.FloorNum = floor;
                                }
                                break;
                            case "楼层":
                                var proFloor = 0;
                                if (int.TryParse(row[colIndex].ToString(), out proFloor))
                                {
                                    data.HouseFloor.ProFloor = proFloor;
                                }
                                else
                                {
                                    // A non-numeric floor is parsed by HouseFloor.Create1 into a
                                    // new HouseFloor, which drops any 总楼层 set from an earlier
                                    // column.
                                    data.HouseFloor = HouseFloor.Create1(row[colIndex].ToString());
                                }
                                break;
                            case "装修":
                                data.FitmentType = row[colIndex].ToString();
                                // 新装 is stored as 中装; other values are kept unchanged.
                                if (data.FitmentType == "新装")
                                {
                                    data.FitmentType = "中装";
                                }
                                break;
                            case "朝向":
                                data.HouseOri = row[colIndex].ToString();
                                break;
                            case "是否整租":
                                bool isAll = false;
                                // 合租 and 否 give RentType.Once; any other text, including an
                                // unexpected one, gives RentType.All.
                                if (row[colIndex].ToString() == "合租")
                                {
                                    isAll = false;
                                }
                                else
                                {
                                    isAll = row[colIndex].ToString() == "否" ? false : true;
                                }
                                if (!isAll)
                                {
                                    data.RentData.RentType = RentType.Once;
                                }
                                else
                                {
                                    data.RentData.RentType = RentType.All;
                                }
                                break;
                            case "年代":
                            case "房龄":
                                var age = 0;
                                if (int.TryParse(row[colIndex].ToString(), out age))
                                {
                                    data.HouseAge = age;
                                }
                                break;
                            case "区县":
                                data.Wymc = row[colIndex].ToString();
                                break;
                            case "板块":
                            case "片区名称":
                                data.CommName = row[colIndex].ToString();
                                break;
                            case "小区地址":
                            case "地址":
                                data.Address = row[colIndex].ToString();
                                break;
                            case "业主":
                            case "业主名":
                                data.CustomerData.Customer = row[colIndex].ToString();
                                break;
                            case "业主手机":
                            case "业主电话":
                            case "手机":
                                data.CustomerData.CustomerTel = row[colIndex].ToString();
                                break;
                            case "房产证号":
                                data.HouseCode = row[colIndex].ToString();
                                break;
                            case "配套设施":
                                var have = row[colIndex].ToString();
                                if (!string.IsNullOrEmpty(have))
                                {
                                    // Values are split on ',' without trimming and appended, so a
                                    // cell a, b adds a and a space-prefixed b.
                                    data.RentData.HouseHave.AddRange(have.Split(','));
                                }
                                break;
                        }
                    }
                    colIndex++;
                }
                // Remark is replaced for every row, so it becomes an empty string when none of the
                // gathered columns had values.
                data.CustomerData.Remark = content.ToString();
                finds.Add(data);
            }
            return finds;
        }
        /// <summary>
        ///     解析房源
        /// </summary>
        public static byte[] ParseHouseData(HouseData data, ref byte[] imgBuffer)
        {
            // Only the first image in the list is used for the thumbnail; with no images, or when
            // its file is missing, imgBuffer keeps whatever the caller passed in.
            var allImgs = data.AllImagesWithoutDefault;
            if (allImgs.Count > 0)
            {
                var imageObj = allImgs[0];
                if (File.Exists(imageObj.LocalImage))
                {
                    //生成小图  
                    var smallPath = Path.GetDirectoryName(imageObj.LocalImage);
                    // The thumbnail sits beside the source image and is named after DbId, e.g.
                    // small_42.jpg, so each house has one such file that is rebuilt on every call.
                    smallPath = Path.Combine(smallPath, "small_" + data.DbId + ".jpg");
                    if (File.Exists(smallPath))
                    {
                        File.Delete(smallPath);
                    }
                    // ImageDeal.SaveImage writes the small copy with the arguments 150 and 100,
                    // and its bytes are then read back from disk.
                    ImageDeal.SaveImage(imageObj.LocalImage, smallPath, 150, 100);
                    imgBuffer = File.ReadAllBytes(smallPath);
                }
            }
            // The house itself is serialized with protobuf whether or not a thumbnail was made.
            return Serialize<HouseData>(data);
        }

        /// <summary>
        ///     转换类
        /// </summary>
        public static byte[] Serialize<T>(T t)
        {
            // The stream from ProtoBufSerializer is disposed once its bytes have been copied into
            // the returned array.
            using (var memory = Partner.Common.ProtoBufSerializer.Serialize<T>(t))
            {
                return memory.ToArray();
            }
        }

        /// <summary>
        ///     编码文本
        /// </summary>
        static string EncoderCsv(string s)
        {
            // Drops tabs and line breaks so a value cannot split a tab-separated row; the pair
            // \r\n is removed before \n, so a lone \r is kept.
            return s.Replace("\t", "").Replace("\r\n", "").Replace("\n", "").Trim();
        }
        /// <summary>
        ///     追加列
        /// </summary>
        static string AppendColumn(string s)
        {
            if (!string.IsNullOrEmpty(s))
            {
                // Cuts the text at the first '<' so that markup cannot enter the cell, also when
                // the text starts with it.
                var sIndex = s.IndexOf('<');
                if (sIndex >= 0)
                {
                    s = s.Substring(0, sIndex);
                }
            }
            // A null or empty value gives an empty cell, and e.g. 3室<br> becomes <td>3室</td>.
            return "<td>" + s + "</td>";
        }

        /// <summary>
        ///     追加行
        /// </summary>
        static string AppendLine(string s)
        {
            if (!string.IsNullOrEmpty(s))
            {
                // A non-empty value is cleaned and ended with a tab and CRLF, so a, tab, b becomes
                // ab followed by tab and CRLF; an empty value yields only the terminator.
                s = EncoderCsv(s) + "\t\r\n";
                return s;
            }
            else
            {
                return "\t\r\n";
            }
        }
        /// <summary>
        ///     导出文本
        /// </summary>
        public static void ExportExcel(List<HouseData> ret, string fileName)
        {
            StringBuilder build = new StringBuilder();
            // The price header is "总价" when every listing is a sale, "月租" when every one is a
            // rental, and the neutral "价格" for a mixed list.
            var priceName = ret.TrueForAll(h => h.DataType == HouseDataType.Sell) ? "总价" : ret.TrueForAll(h => h.DataType != HouseDataType.Sell) ? "月租" : "价格";
            // For an empty list both TrueForAll checks return true, so the first one picks 总价 and
            // only the header row is written.
            var columns = "编号\t小区\t标题\t" + priceName + "\t钥匙\t户型\t楼层\t面积\t朝向\t装修\t年代\t状态\t区县\t板块\t小区地址\t房源类型\t业主\t业主手机\t备注\t产权\t支付方式\t结构\t添加时间";
            // The markup is HTML that Excel can open; the mso-number-format text style makes Excel
            // keep values such as codes and phone numbers as typed instead of converting them to
            // numbers.
            build.Append("<html>\r\n<head><title></title>\r\n    <style>\r\n        body,td\r\n        {\r\n            font-size:12px;\r\n            mso-number-format:'\\@';\r\n        }\r\n    tr\r\n    {\r\n        background-color:#ffffff; height:25px;\r\n    }\r\n    </style>\r\n</head>\r\n<body><table id='tabGrid' class='ui-jqgrid-htable' role='grid' style='width:100%' border='0' bgColor='#a6c9e2' cellSpacing='1' cellPadding='3'>\r\n    <tr>");

            // Header cells are written as they are, while data cells go through AppendColumn; the
            // 23 headers must stay in the same order as the 23 cells appended for each row.
            foreach (var item in columns.Split('\t'))
            {
                build.Append("<td>" + item + "</td>");
            }
            build.Append("</tr>");
            foreach (var house in ret)
            {
                build.Append("<tr>");
                build.Append(AppendColumn(house.UserDefineCode));
                build.Append(AppendColumn(house.AreaName));
                build.Append(AppendColumn(house.Title));
                build.Append(AppendColumn(house.Price.ToString()));
                // The key flag is written as the text true or false.
                build.Append(AppendColumn(house.IsHaveKey ? "true" : "false"));
                build.Append(AppendColumn(house.HouseType.ToString()));
                build.Append(AppendColumn(house.HouseFloor.ToString()));
                build.Append(AppendColumn(house.BuildArea.ToString()));
                build.Append(AppendColumn(house.HouseOri));
                build.Append(AppendColumn(house.FitmentType));
                build.Append(AppendColumn(house.HouseAge.ToString()));
                build.Append(AppendColumn(house.Status));
                build.Append(AppendColumn(house.Wymc));
                build.Append(AppendColumn(house.CommName));
                build.Append(AppendColumn(house.Address));
                build.Append(AppendColumn(house.SubTypeName));
                build.Append(AppendColumn(house.CustomerData.Customer));
                build.Append(AppendColumn(house.CustomerData.CustomerTel));
                // The 备注 column takes CustomerData.Remark, the joined text ImportExcel builds, not
                // Content.
                build.Append(AppendColumn(house.CustomerData.Remark));
                build.Append(AppendColumn(house.Privilege));
                build.Append(AppendColumn(house.RentData.Payment.ToString()));
                build.Append(AppendColumn(house.Jzjg));
                build.Append(AppendColumn(house.CreateTime.ToString("yyyy-MM-dd")));
                build.Append("</tr>");
            }
            build.Append("</table></body></html>");
            try
            {
                // Written as UTF-16 with its byte-order mark; any write error, such as a locked
                // file, is swallowed, so the caller cannot tell that nothing was saved.
                File.WriteAllText(fileName, build.ToString(), Encoding.Unicode);
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        ///     导出成word
        /// </summary>
        public static void ExportWord(List<HouseData> ret, string fileName)
        {
            // Builds an HTML document for Word with one block of table rows per house; values are
            // inserted directly, without AppendColumn, so markup in them is kept.
            StringBuilder build = new StringBuilder(@"<html>
<head><title></title>
    <style>
        body,td
        {
            font-size:12px
        }
    </style>
</head>
<body>");
            build.Append("<table border='0' id='tabGrid' tableName='zone'  guid='' group_Id='0' edittable='1' cellpadding='0' cellspacing='0' >");
            foreach (var data in ret)
            {
                var custom = string.Empty;
                var customerTel = string.Empty;
                // Customer name and phone fall back to empty strings when CustomerData is null or
                // they are empty.
                if (data.CustomerData != null)
                {
                    if (!string.IsNullOrEmpty(data.CustomerData.Customer))
                    {
                        custom = data.CustomerData.Customer;
                    }
                    if (!string.IsNullOrEmpty(data.CustomerData.CustomerTel))
                    {
                        customerTel = data.CustomerData.CustomerTel;
                    }
                }
                build.Append("<tr>");
                // Each house starts with a 1-pixel black line spanning all 11 columns, followed by
                // a label row, a value row, a phone and facilities row split 3 plus 8 columns, and
                // a remark row.
                build.Append("<td colspan='11' style='background-color:#000000;height:1px;'></td>");
                build.Append("</tr>");
                build.Append("<tr style='min-height:20px;'>");
                build.Append("<td style='width:80px'>编号</td>");
                build.Append("<td style='width:100px'>区域</td>");
                build.Append("<td style='width:60px'>楼型</td>");
                build.Append("<td style='width:100px'>楼盘名称</td>");
                build.Append("<td style='width:200px'>地址</td>");
                build.Append("<td style='width:70px'>面积</td>");
                build.Append("<td style='width:70px'>楼层</td>");
                build.Append("<td style='width:70px'>房型</td>");
                build.Append("<td style='width:70px'>报价</td>");
                build.Append("<td style='width:70px'>年份</td>");
                build.Append("<td style='width:70px'>联系人</td>");
                build.Append("</tr>");
                build.Append("<tr style='min-height:20px;'>");
                build.Append("<td>" + data.UserDefineCode + "</td>");
                // Wymc and CommName are joined without a separator into one 区域 cell.
                build.Append("<td>" + (data.Wymc + data.CommName) + "</td>");
                build.Append("<td>" + data.SubTypeName + "</td>");
                build.Append("<td>" + data.AreaName + "</td>");
                build.Append("<td>" + data.Address + "</td>");
                build.Append("<td>" + data.BuildArea.ToString() + "</td>");
                build.Append("<td>" + data.HouseFloor.ToString() + "</td>");
                build.Append("<td>" + data.HouseType.ToString() + "</td>");
                build.Append("<td>" + data.Price.ToString() + "</td>");
                build.Append("<td>" + data.HouseAge.ToString() + "</td>");
                build.Append("<td>" + custom + "</td>");
                build.Append("</tr>");
                build.Append("<tr style='min-height:20px;'>");
                build.Append("<td colspan='3'>联系电话 " + customerTel + "</td>");
                // Facilities come from RentData.HouseHave, the list ImportExcel fills from 配套设施.
                build.Append("<td colspan='8'>周边设施 " + string.Join(",", data.RentData.HouseHave.ToArray()) + "</td>");
                build.Append("</tr>");
                build.Append("<tr>");
                build.Append("<td colspan='11'>备　　注 " + data.ContentText + "</td>");
                build.Append("</tr>");
            }
            build.Append("</table></body></html>");
            // Written as UTF-8; unlike ExportExcel, a write error is not caught and reaches the
            // caller.
            File.WriteAllText(fileName, build.ToString(), Encoding.UTF8);
        }
    }
}
