/*
 * Console entry point whose Main and Hi have empty bodies, so running it does nothing.
 */
using HouseClient.WebInfoExtracter.Website;
using System.Linq.Expressions;

namespace wex_All1
{
    public class Program
    {
        static void Main(string[] args)
        {
        }

        public static void Hi()
        { }
    }
}
