/*
 * Overrides the login and posting steps with empty bodies that do nothing.
 */
namespace HouseClient
{
    public class LanfwPost :HousePostBase
    {
              protected override void LoginProc()
        {

        }
              protected override void PostHouseData()
        {

        }
    }
}
