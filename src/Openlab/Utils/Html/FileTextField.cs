using HouseClient;

namespace Openlab.Utils.Html
{
    /// <summary>
    /// 表单的文件字段：上传一张房源图片；字段值为图片的本地文件路径。
    /// </summary>
    public class FileTextField : TextField
    {
        /// <param name="ele">字段来自的 file 元素；手工加的字段为 null</param>
        /// <param name="image">要上传的图片</param>
        /// <param name="name">字段名</param>
        /// <param name="contentType">上传时的 Content-Type，如 image/pjpeg</param>
        public FileTextField(HtmlElement ele, HouseImage image, string name, string contentType)
            : base(name, image == null ? string.Empty : image.LocalImage, TextFieldType.File)
        {
            Ele = ele;
            Image = image;
            ContentType = contentType;
        }

        /// <summary>要上传的图片。</summary>
        public HouseImage Image { get; private set; }

        /// <summary>上传时的 Content-Type。</summary>
        public string ContentType { get; private set; }
    }
}
