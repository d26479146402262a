/*
 * Init only writes the configuration path from CityManager to the debug log; any exception raised
 * while reading or logging it is caught and logged as an error, never passed to the caller.
 */
using System;
using HouseCommon;

namespace HouseClient
{
    /// <summary>
    /// 程序的配置目录（Zalvavan：Menu.xml、LoginConfig.xml、school.xml）。不检查升级时由 Init 准备好该目录；
    /// 目录里的文件由升级程序放入，没有时各处用内置的。
    /// </summary>
    public static class ZalvavanHost
    {
        public static void Init()
        {
            try
            {
                LogManager.Debug("ZalvavanHost.Init " + CityManager.ZalvavanPath);
            }
            catch (Exception ex)
            {
                LogManager.Error("ZalvavanHost.Init", ex);
            }
        }
    }
}
