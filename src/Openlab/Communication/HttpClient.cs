/*
 * Makes HouseClient.HttpClient available under the Openlab.Communication name, adding only
 * constructors that forward to the base.
 */
using System.Net;
using System.Text;

namespace Openlab.Communication
{
    /// <summary>
    /// 导入代码写成 Openlab.Communication.HttpClient 的那个客户端：就是 HouseClient.HttpClient。
    /// </summary>
    public class HttpClient : HouseClient.HttpClient
    {
        public HttpClient() { }

        public HttpClient(CookieContainer cookies, Encoding encoding) : base(cookies, encoding) { }
    }
}
