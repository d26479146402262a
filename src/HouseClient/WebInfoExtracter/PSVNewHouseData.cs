/*
 * Declares the callback that carries four change flags and a static field holding the handler; it
 * stays null until assigned.
 */
namespace HouseClient.WebInfoExtracter
{
    /// <summary>服务器版个人房源有了新房源：哪几类（出租、出售、求租、求购）有变化。</summary>
    public delegate void PSVNewHouseDataChangeDelegate(bool isRentChange, bool isSellChange, bool isToHireChange, bool isToBuyChange);

    /// <summary>
    /// 服务器版个人房源的新房源通知（主窗体挂上，据此提醒）。只有服务器提供个人房源（PSVManager.SupportPerhouse）时才会有；
    /// 本程序的服务器不提供。
    /// </summary>
    public static class PSVNewHouseData
    {
        public static PSVNewHouseDataChangeDelegate PSVNewHouseDataChangeHandler;
    }
}
