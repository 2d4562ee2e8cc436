/*
 * Parses size tags by reading the digits after the 6-character "<size=" up to the first '>'. It
 * sets the style's size from them and returns the inner text. Encode wraps text in a size tag.
 */
using System.Text;
using System.Text.RegularExpressions;

namespace html
{
    public class FontSizeRegex : IRichRegex
    {
        public static readonly Regex regex = new Regex("<size=[0-9]*>(.*?)(</size>)", RegexOptions.IgnoreCase);

        public string Parse(Match match, TextContent old)
        {
            var sb = new StringBuilder();
            int idx = 6;
            for(; idx < match.Value.Length; ++idx)
            {
                if(match.Value[idx] == '>')
                {
                    int size;
                    // An empty or non-numeric size, as in "<size=>", leaves the inherited size.
                    // The returned text drops the 7-character "</size>".
                    if (int.TryParse(sb.ToString(), out size))
                    {
                        old.size = size;
                    }
                    // 跳过>
                    return match.Value.Substring(idx + 1, match.Value.Length - idx - 1 - 7);
                }
                sb.Append(match.Value[idx]);
            }
            return string.Empty;
        }
        public static StringBuilder Encode(StringBuilder sb, int fontSize) { return sb.Insert(0, "<size="+fontSize+">").Append("</size>"); }
    }
}
