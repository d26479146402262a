/*
 * Scrambles a password by adding to each character the code of the matching userName character,
 * cycling through userName; Unche subtracts the same amounts, so it restores what Encrypt
 * produced.
 */
namespace HouseClient {
    internal class PwdHelper {
        public static string Encrypt(string pwd, string userName) {
            int length = userName.Length;
            int index = 0;
            string str = string.Empty;
            foreach (char ch in pwd) {
                // The char cast wraps past 65535, so Unche still undoes it; for example, 'a' (97)
                // with key 'b' (98) gives 195. An empty userName throws DivideByZeroException at
                // the first character.
                str = str + ((char) (ch + userName[index % length]));
                index++;
            }
            return str;
        }

        public static string Unche(string pwd, string userName) {
            int length = userName.Length;
            int index = 0;
            string str = string.Empty;
            foreach (char ch in pwd) {
                str = str + ((char) (ch - userName[index % length]));
                index++;
            }
            return str;
        }
    }
}
