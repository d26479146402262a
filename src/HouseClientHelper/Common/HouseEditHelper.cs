/*
 * Static helpers for the posting editor. Two methods send protobuf requests to the school manager
 * handler and one posts a customer form, each on a newly started thread. Another rotates a bitmap.
 * The school methods build the URL from ServerHost plus the CouldHelper-processed path. They
 * deliver the result to the callback through Control.Invoke, so it runs on that control's UI
 * thread. After logging any exception they deliver null instead. The customer update calls its
 * callback directly on the worker thread, passing a success flag and the server's reply text.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using HouseClient;
using System.Drawing;
using Partner.Common;
namespace HouseClientHelper.Common
{
    /// <summary>
    /// 发帖编辑辅助函数
    /// </summary>
    public class HouseEditHelper
    {
        /// <summary>
        /// Public delegate slot taking a HouseData and a bool. It stays null until some caller
        /// assigns it.
        /// </summary>
        public static HouseClient.Action<HouseData, bool> AddHouseDataHandler;
        /// <summary>
        /// 获取学校信息
        /// </summary>
        public static void GetSchoolList(SchoolQuery req, Control c, System.Action<SchoolResult> callback)
        {
            // A dedicated thread keeps the blocking HTTP call off the UI thread. The method
            // returns immediately, and the result arrives only through the callback.
            Thread t = new Thread(new ThreadStart(() =>
            {
                try
                {
                    string url = StringResource.ServerHost + HouseClient.CouldAres.CouldHelper.
                        GetRequestUrl("/Handler/SchoolManager.ashx?a=g");
                    SchoolResult result = ProtobufHttpHelper.Post<SchoolQuery, SchoolResult>(url, req);
                    // Invoke on a disposed control throws. The check skips the callback when the
                    // form was closed while the request was running.
                    if (!c.IsDisposed)
                    {
                        // Invoke blocks this worker until the callback finishes on the control's
                        // thread.
                        c.Invoke(callback, result);
                    }
                }
                catch (Exception ex)
                {
                    LogManager.Error("HouseEditHelper.GetSchoolList", ex);
                    if (!c.IsDisposed)
                    {
                        // The null is wrapped in an object array because a bare null would bind to
                        // the params array itself rather than becoming the single argument.
                        c.Invoke(callback, new object[] { null });
                    }
                }
            }));
            t.Start();
        }
        /// <summary>
        /// 旋转图片，为了防止exif旋转图片
        /// </summary>
        public static Bitmap Rotate(Bitmap b, int angle)
        {
            // The remainder keeps the sign, so -90 stays -90. The rotation below then uses 450,
            // which is equivalent.
            angle = angle % 360;
            //弧度转换
            double radian = angle * Math.PI / 180.0;
            double cos = Math.Cos(radian);
            double sin = Math.Sin(radian);
            //原图的宽和高
            int w = b.Width;
            int h = b.Height;
            // Width and height of the box that encloses the rotated image. Example: w=100, h=50,
            // angle=90 gives cos≈0 and sin=1, so W=max(|0-50|,|0+50|)=50 and
            // H=max(|100-0|,|100+0|)=100. The casts truncate the fractions.
            int W = (int)(Math.Max(Math.Abs(w * cos - h * sin), Math.Abs(w * cos + h * sin)));
            int H = (int)(Math.Max(Math.Abs(w * sin - h * cos), Math.Abs(w * sin + h * cos)));

            //目标位图
            Bitmap dsImage = new Bitmap(W, H);
            Graphics g = Graphics.FromImage(dsImage);
            g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Bilinear;
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            //计算偏移量
            Point Offset = new Point((W - w) / 2, (H - h) / 2);

            //构造图像显示区域：让图像的中心与窗口的中心点一致
            Rectangle rect = new Rectangle(Offset.X, Offset.Y, w, h);
            Point center = new Point(rect.X + rect.Width / 2, rect.Y + rect.Height / 2);

            g.TranslateTransform(center.X, center.Y);
            // GDI+ rotates clockwise for positive angles, so 360-angle turns the image
            // counter-clockwise by angle about the centre.
            g.RotateTransform(360 - angle);

            //恢复图像在水平和垂直方向的平移
            g.TranslateTransform(-center.X, -center.Y);
            g.DrawImage(b, rect);

            //重至绘图的所有变换
            g.ResetTransform();
            g.Save();
            g.Dispose();
            return dsImage;
        }
/// <summary>
        /// 更新学校信息
        /// </summary>
        public static void UpdateSchoolInfo(SchoolInfo sc, Control c, System.Action<SchoolInfo> callback)
        {
            Thread t = new Thread(new ThreadStart(() =>
            {
                try
                {
                    string url = StringResource.ServerHost + HouseClient.CouldAres.CouldHelper.
                        GetRequestUrl("/Handler/SchoolManager.ashx?a=u");
                    // The server replies with an integer ID, which is stored on the same
                    // SchoolInfo object that the callback then receives.
                    sc.Id = ProtobufHttpHelper.Post<SchoolInfo, int>(url, sc);
                    if (!c.IsDisposed)
                    {
                        c.Invoke(callback, sc);
                    }
                }
                catch (Exception ex)
                {
                    LogManager.Error("HouseEditHelper.GetSchoolList", ex);
                    if (!c.IsDisposed)
                    {
                        c.Invoke(callback, new object[] { null });
                    }
                }
            }));
            t.Start();
        }

        /// <summary>
        /// 更新客户信息
        /// </summary>
        public static void UpdateCustomerInfo(Dictionary<string, string> dict, HouseClient.Action<bool,string> callback)
        {
            // The callback runs on this worker thread. Callers that touch controls must marshal to
            // the UI thread themselves.
            Thread t = new Thread(new ThreadStart(() =>
            {
                HousePostData postData = new HousePostData(System.Text.Encoding.UTF8, new HttpClient());
                // The current user's ID is appended to the query before CouldHelper processes the
                // full URL.
                string url = StringResource.ServerHost + "JQApp/CustomerInfo.aspx?act=1&uid=" + HouseGlobal.CurrentUser.UserId.ToString();
                url = HouseClient.CouldAres.CouldHelper.GetRequestUrl(url);
                HousePostWebPage form = new HousePostWebPage(); 
                foreach (KeyValuePair<string, string> d in dict)
                {
                    form.SetValue(d.Key, d.Value);
                }
                string page = string.Empty;
                postData.PostForm(url, form, ref page);
                try
                {
                    // A reply of exactly "0" counts as success. Any other text, empty included, is
                    // reported as failure with that text as the message.
                    if (page == "0")
                    {
                        callback(true,string.Empty);
                    }
                    else
                    {
                        callback(false,page);
                    }
                }
                catch
                {
                   
                }
            }));
            t.Start();
        }
    }
}
