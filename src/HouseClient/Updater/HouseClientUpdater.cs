/*
 * Defines automatic or manual update modes and a callback reporting whether an upgrade is needed.
 */
namespace HouseClient.Updater
{
    public enum UpdateMode
    {
        Auto,
        Manual
    }
    public delegate void OnUpdater(bool needUpgrade);
}
