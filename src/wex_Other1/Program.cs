/*
 * Defines an entry point and a Hi method, both with empty bodies.
 */
namespace wex_Other1
{
   public  class Program
    {
       static void Main(string[] args)
       { 
       }

       public static void Hi()
       {
       }
    }
}
