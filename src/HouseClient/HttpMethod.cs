/*
 * Request methods that HousePostData.UploadData can use.
 */
namespace HouseClient
{
    /// <summary>HousePostData.UploadData 用的请求方法。</summary>
    public enum HttpMethod
    {
        POST
    }
}
