/*
 * Holds the single-threaded-apartment entry point and GetCurrentPath, which returns the folder of
 * the running assembly ending in a directory separator, so callers can append a file name to it
 * directly.
 */
using System;
using System.Windows.Forms;
using HouseClient.WebInfoExtracter.UI;
using HouseClient.WebInfoExtracter.Website;
using System.Windows.Forms.VisualStyles;
using HouseCommon;

namespace HouseClient.WebInfoExtracter
{
    static class Program
    {
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main()
        {
            try
            {
                Zp365Spider s = null;
            }
            catch (Exception)
            {
            }
        }

        public static string GetCurrentPath()
        {
            // Takes the directory part of the executing assembly's location and appends the
            // platform separator; for an assembly inside folder D this yields D followed by one
            // separator.
            return System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + System.IO.Path.DirectorySeparatorChar;
        }
    }
}
