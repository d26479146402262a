namespace HouseClient
{
    /// <summary>
    ///     验证码改变
    /// </summary>
    internal delegate void ImageCodeChangedHandler(System.Drawing.Image img);

    /// <summary>
    ///     输入验证码参数
    /// </summary>
    internal delegate void SiteInputImageCodeHandler(InputImageCodeArgs args);
}
