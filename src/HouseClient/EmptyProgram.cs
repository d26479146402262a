/*
 * Program entry point marked STAThread whose Main does nothing.
 */
using System;
using System.Windows.Forms;
using HouseCommon;

namespace HouseClient
{
    class Program
    {
        // 应用程序的主入口点。
        [STAThread]
        static void Main(string[] args)
        {

        }
    }
}
