/*
 * Process entry point that passes the command-line arguments straight to HouseClient.Program.Run.
 */
using System;
#region 引入类库命名空间   HouseStart_s
using HouseClient;
#endregion

namespace HouseStart
{
    class Program
    {
        /// <summary>
        /// Runs the main thread in a COM single-threaded apartment.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            HouseClient.Program.Run(args);
        }
    }
    }
