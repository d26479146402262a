
/*
 * Declares a factory delegate that returns a HousePostBase for a site key.
 */
namespace HouseClient
{
    public delegate HousePostBase ICreatePostBase(string siteKey);
}
