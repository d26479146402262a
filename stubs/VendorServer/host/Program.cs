// Starts the vendor's-server stand-in (stubs/VendorServer/VendorServer.cs) for a run; not part of HouseClient.
using System;
using System.IO;
using System.Threading;

namespace Stubs.Vendor
{
    public static class Program
    {
        /// <summary>
        /// VendorServerHost [配置文件，默认 vendor.xml] [端口，默认 8087，即 StringResource.ServerHost 的默认地址]
        /// </summary>
        public static void Main(string[] args)
        {
            string config = args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "vendor.xml");
            int port = args.Length > 1 ? int.Parse(args[1]) : 8087;
            using (VendorServer server = new VendorServer(VendorConfig.Load(config), port))
            {
                Console.WriteLine("vendor stand-in at " + server.BaseUrl);
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
