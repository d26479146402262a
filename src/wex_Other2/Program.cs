/*
 * Declares an empty entry point and an empty static helper.
 */
namespace wex_Other2
{
    public class Program
    {
        private static void Main(string[] args)
        {
        }

        public static void Hi()
        {
        }
    }
}
