/*
 * Entry point of the UI test program; Main ignores its arguments and only writes an error message
 * to the console.
 */
namespace HouseClient
{
    using System;
    using System.Windows.Forms;
    using HouseClientUIControls;
    using mshtml;

    /// <summary>
    /// UI 测试用的桌面端程序
    /// </summary>
    static class Program
    {
        /// <summary>
        /// 桌面程序的主体
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Console.WriteLine("Error args.");
        }
    }
}
