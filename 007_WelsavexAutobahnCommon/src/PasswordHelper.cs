/*
 * Reversibly encodes strings. Encrypt shifts each character up by 8 and puts the result between
 * two fixed marker strings, padded on each side with 15 to 24 shifted letters. Dencrypt finds the
 * markers and shifts the characters between them back down.
 */
using System;
using System.Security;
namespace Welsavex.Autobahn.Common
{
    public class PasswordHelper
    {

        public static string Encrypt(string text)
        {
            string temp = "";
            int random = 0;
            Random ran = new Random();
            string scrambleAlphabet = "asdfghjklmnbvcxzqwertyuiop";
            // The upper bound of Next is exclusive, so the padding is 15 to 24 characters long and
            // stays inside the 26-letter alphabet.
            random = ran.Next(15, 25);
            for (int i = 0; i < random; i++)
            {
                temp = temp + (char)(scrambleAlphabet[i] + 10 - 2);
            }
            temp = temp + "Fr55$%*6ggyju";
            for (int i = 0; i < text.Length; i++)
            {
                random = ran.Next(0, 25);
                // Each character moves up by 8; for example, 'a' becomes 'i'.
                temp = temp + (char)(text[i] + 10 - 2);
            }
            temp = temp + "l|$5f^@r%rEW|ff";
            random = ran.Next(12, 25);
            random = ran.Next(15, 25);
            for (int i = 0; i < random; i++)
            {
                temp = temp + (char)(scrambleAlphabet[i] + 10 - 2);
            }
            return temp;
        }


        public static string Dencrypt(string text)
        {
            // The start marker is 13 characters long, so l1 points at the first encoded character
            // and l2 is the payload length; if l2 is 0 or less, the result is empty.
            int l1 = text.IndexOf("Fr55$%*6ggyju") + 13;
            int l2 = text.IndexOf("l|$5f^@r%rEW|ff") - l1;
            string temp = "";
            if (l2 > 0)
            {
                string t1 = string.Empty;
                t1 = text.Substring(l1, l2);
                for (int i = 0; i < t1.Length; i++)
                {
                    temp = temp + ((char)(t1[i] - 10 + 2));
                }
            }
            return temp;
        }
    }
}
