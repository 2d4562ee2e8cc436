/*
 * Rewrites flagged text items in place for the vocabulary screen. Regular checks each text item
 * for a leading flag. A word flag is stripped and the text recolored, a speech flag turns the rest
 * into phonetic symbols in brackets with the same color, and a content flag is only stripped.
 * Items without a flag, and items that are not text, are left as they are.
 */
using System.Text;
using UnityEngine;

namespace html
{
    public class Preprocess
    {
        public const string wordFlag = "`1`";
        public const string speechFlag = "`2`";
        public const string contentFlag = "`3`";

        static HTColor color = HTColor.Parse("#465799");
        /// <summary>
        /// A shared builder, reset before each use.
        /// </summary>
        static StringBuilder sb = new StringBuilder();

        private enum TxtType
        {
            None,
            Word,
            Speech,
            Content,
        }
        /// <summary>
        /// Builds a 28 by 28 image named "dj_01" whose link carries the given text.
        /// </summary>
        private static ImagContent Speaker(string text)
        {
            var img = Util.PoolObj<ImagContent>.Alloc();
            img.name = "dj_01";
            img.link = text;
            img.width = 28;
            img.height = 28;
            return img;
        }
        public static void Regular(HtmlContent content)
        {
            for(int i = 0; i < content.contents.Count; ++i)
            {
                var text = content.contents[i] as TextContent;
                if (text != null)
                {
                    if (text.text.StartsWith(wordFlag))
                    {
                        text.text = text.text.Substring(wordFlag.Length);
                        text.color = color;
                    }
                    else if (text.text.StartsWith(speechFlag))
                    {
                        // "`2`hElo" becomes "[həlo]". If nothing follows the flag, the text
                        // becomes empty with no brackets.
                        sb.Length = 0;
                        string map = PhoneticMap(text.text.Substring(speechFlag.Length));
                        if (map.Length > 0)
                        {
                            sb.Append("[").Append(map).Append("]");
                        }
                        text.text = sb.ToString();
                        text.color = color;
                    }
                    else if (text.text.StartsWith(contentFlag))
                    {
                        text.text = text.text.Substring(contentFlag.Length);
                    }
                }
            }
        }

        /// <summary>
        /// Swaps each ASCII code character for a phonetic symbol one for one, so the length is
        /// kept. '7' and '9' give the same mark and 'C' and 'R' the same vowel, while unlisted
        /// characters pass through unchanged.
        /// </summary>
        static string PhoneticMap(string src)
        {
            var chars = src.ToCharArray();
            for(int i = 0; i < chars.Length; ++i)
            {
                switch (chars[i])
                {
                    case '^': chars[i] = 'ɡ'; break;
                    case '5': chars[i] = 'ˈ'; break;
                    case '7': chars[i] = 'ˌ'; break;
                    case '9': chars[i] = 'ˌ'; break;
                    case '\\': chars[i] = 'ɜ'; break;
                    case 'A': chars[i] = 'æ'; break;
                    case 'B': chars[i] = 'ɑ'; break;
                    case 'C': chars[i] = 'ɔ'; break;
                    case 'E': chars[i] = 'ə'; break;
                    case 'F': chars[i] = 'ʃ'; break;
                    case 'I': chars[i] = 'ɪ'; break;
                    case 'J': chars[i] = 'ʊ'; break;
                    case 'N': chars[i] = 'ŋ'; break;
                    case 'Q': chars[i] = 'ʌ'; break;
                    case 'R': chars[i] = 'ɔ'; break;
                    case 'T': chars[i] = 'ð'; break;
                    case 'U': chars[i] = 'u'; break;
                    case 'V': chars[i] = 'ʒ'; break;
                    case 'W': chars[i] = 'θ'; break;
                }
            }
            return new string(chars);
        }
    }
}
