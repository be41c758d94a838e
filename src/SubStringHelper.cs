/*
 * Removes the last character of a string for the text input's backspace by copying every character
 * except the final one.
 */
using System.Linq;
using System.Text;

namespace GameDemo
{
    class SubStringHelper
    {
        public static string BackSpaceString(string stringToBackSpace)
        {
            System.Text.RegularExpressions.Regex _zhRegex = new System.Text.RegularExpressions.Regex(@"[一-龥]+",
                                                  System.Text.RegularExpressions.RegexOptions.Compiled);
            char[] chars = stringToBackSpace.ToCharArray();
            StringBuilder builder = new StringBuilder();
            int strLen = 0;
            // The loop stops one short of the end, so "abc" gives "ab". For an empty string the
            // bound is -1, the loop never runs, and an empty string comes back.
            for (int i = 0; i < chars.Length - 1; i++)
            {
                if (_zhRegex.IsMatch(chars[i].ToString()))
                {
                    builder.Append(chars[i]);
                    strLen += 2;
                }
                else
                {
                    builder.Append(chars[i]);
                    strLen++;
                }
            }
            return builder.ToString();
        }


    }
}
