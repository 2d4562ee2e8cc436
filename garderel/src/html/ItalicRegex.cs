/*
 * Parse marks the style italic and returns what lies between the 3-character "<i>" and the
 * 4-character "</i>". Encode wraps a builder's text in those tags.
 */
using System.Text;
using System.Text.RegularExpressions;

namespace html
{
    public class ItalicRegex : IRichRegex
    {
        public static readonly Regex regex = new Regex("<i>(.*?)(</i>)", RegexOptions.IgnoreCase);

        public string Parse(Match match,TextContent def)
        {
            def.style |= HTFontStyle.Italic;
            return match.Value.Substring(3, match.Value.Length - (3 + 4));
        }

        public static StringBuilder Encode(StringBuilder sb) { return sb.Insert(0, "<i>").Append("</i>"); }
    }
}
