/*
 * Bundles what one image upload needs and sends it: Upload puts the image into a form page as its
 * only file field, named PicName with ContentType, and has the given HousePostData post that page
 * to Url with Referer.
 */
using HouseClient;
using Openlab.Utils.Html;

namespace UploadImage
{
    /// <summary>
    /// 向网站上传一张房源图片：上传地址、文件字段名、Content-Type、Referer，以及图片所属表单的编号（FormId，供调用者用）。
    /// </summary>
    public class SuperUploadImage
    {
        public SuperUploadImage(HouseImage img, string url, string picName, string contentType, string referer, string formId)
        {
            Image = img;
            Url = url;
            PicName = picName;
            ContentType = contentType;
            Referer = referer;
            FormId = formId;
        }

        public HouseImage Image { get; private set; }

        public string Url { get; private set; }

        /// <summary>文件字段名</summary>
        public string PicName { get; private set; }

        public string ContentType { get; private set; }

        public string Referer { get; private set; }

        public string FormId { get; private set; }

        /// <summary>
        /// 以 multipart/form-data 上传，返回网站的应答
        /// </summary>
        public string Upload(HousePostData post)
        {
            HousePostWebPage page = new HousePostWebPage();
            page.AddField(new FileTextField(null, Image, PicName, ContentType));
            // The reply is null if UploadImages leaves this unset.
            string body = null;
            post.UploadImages(Url, Referer, page, null, ref body);
            return body;
        }
    }
}
