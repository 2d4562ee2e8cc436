/*
 * Parse marks the style bold and returns what lies between the 3-character "<b>" and the
 * 4-character "</b>". Encode wraps a builder's text in those tags.
 */
using System.Text;
using System.Text.RegularExpressions;

namespace html
{
    public class BoldRegex : IRichRegex
    {
        public static readonly Regex regex = new Regex("<b>(.*?)(</b>)", RegexOptions.IgnoreCase);

        public string Parse(Match match, TextContent def)
        {
            def.style |= HTFontStyle.Bold;
            return match.Value.Substring(3, match.Value.Length - (3+4));
        }

        public static StringBuilder Encode(StringBuilder sb) { return sb.Insert(0, "<b>").Append("</b>"); }
    }
}
