/*
 * Declares the entry point; Main runs an empty try block and returns.
 */
using System;

namespace HouseClient.WebInfoImport
{
    class Program
    {
        static void Main(string[] args)
        {
            try
            {

            }
            catch (Exception)
            {

            }
        }

    }
}
