/*
 * Main and Hi both have empty bodies, so running the program does nothing.
 */
namespace wex_Other3
{
	public class Program
	{
		static void Main(string[] args)
		{
		}

		public static void Hi()
		{
		}
	}
}
