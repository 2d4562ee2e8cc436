/*
 * Reads and writes color tags. Parse sets the style's color from the hex code and returns the text
 * inside the tag, and Encode wraps text in a color tag.
 */
using System.Text;
using System.Text.RegularExpressions;

namespace html
{
    public class ColorRegex : IRichRegex
    {
        public static readonly Regex regex = new Regex("(<color=#[a-fA-F0-9]{6}>(.*?)(</color>))|(<color=#[a-fA-F0-9]{8}>(.*?)(</color>))", RegexOptions.IgnoreCase);

        public string Parse(Match match, TextContent def)
        {
            int idx = match.Value.IndexOf('>');
            // The code runs from index 7, just after "<color=", through the hex digits, so the '#'
            // is kept. The tail drops the 8-character "</color>".
            def.color = HTColor.Parse(match.Value.Substring(7, idx - 7));
            return match.Value.Substring(0 + idx + 1, match.Value.Length - (8 + idx + 1));
        }

        public static StringBuilder Encode(StringBuilder sb, HTColor color) { return sb.Insert(0, "<color=" + color.To() + ">").Append("</color>"); }
        public static string Encode(string text, HTColor color) { 
            var sb = new StringBuilder(); 
            sb.Append("<color=").Append(color.To()).Append(">").Append(text).Append("</color>"); 
            return sb.ToString(); 
        }
    }
}
