/*
 * Program entry point; Main ignores its arguments and does nothing.
 */
namespace GuangDongSites2
{
    internal class Program
    {
        private static void Main(string[] args)
        {
        }
    }
}
