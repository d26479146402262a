/*
 * Entry point with an empty Main; running it does nothing.
 */
namespace Zenbeno
{
    class Program
    {
        static void Main(string[] args)
        {
        }
    }
}
