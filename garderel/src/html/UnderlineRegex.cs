/*
 * Parse marks the style underlined and returns what lies between the 3-character "<u>" and the
 * 4-character "</u>". Encode wraps a builder's text in those tags.
 */
using System.Text;
using System.Text.RegularExpressions;

namespace html
{
    public class UnderlineRegex : IRichRegex
    {
        public static readonly Regex regex = new Regex("<u>(.*?)(</u>)", RegexOptions.IgnoreCase);

        public string Parse(Match match, TextContent def)
        {
            def.style |= HTFontStyle.Underline;
            return match.Value.Substring(3, match.Value.Length - (3 + 4));
        }

        public static StringBuilder Encode(StringBuilder sb) { return sb.Insert(0, "<u>").Append("</u>"); }
    }
}
