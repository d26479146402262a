/*
 * Defines an entry point whose Main ignores its arguments and returns immediately.
 */
namespace Hubei
{
    class Program
    {
        static void Main(string[] args)
        {

        }
    }
}
