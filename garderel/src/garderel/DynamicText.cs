/*
 * Reveals rich text in a UI Text one character at a time. Start parses the markup into styled
 * segments against the component's own font settings and allows 0.1 seconds per visible character.
 * Each Update rebuilds the visible prefix, adding markup only where a segment's style differs from
 * the component's. ForceDone jumps straight to the full text.
 */
using System.Text;
using System.Collections.Generic;
using System.Linq;
using garderel;
using html;
using UnityEngine;
using UnityEngine.UI;
using Util;

namespace garderel
{
    public class DynamicText
    {
        public string text;
        public float timePassed = 0;
        public float timeTotal = 0;
        public Text comp;
        public bool done;

        private TextContent tp;
        private List<IContent> segments;
        private int length;

        public void Start(string text, Text comp)
        {
            this.text = text;
            this.comp = comp;
            done = false;

            Color32 c = comp.color;
            tp = PoolObj<TextContent>.Alloc();
            tp.color = HTColor.RGBA(c.r, c.g, c.b, c.a);
            tp.size = comp.fontSize;
            tp.style = (HTFontStyle)comp.fontStyle;
            length = 0;
            segments = Parser.Rich(text, tp.Clone());

            for (int i = 0; i < segments.Count; ++i)
            {
                TextContent t = segments[i] as TextContent;
                if (t != null) length += t.text.Length;
            }
            // For example, 20 visible characters take 2 seconds; text with none still gets 0.1
            // seconds, so Update never divides by zero.
            timeTotal = (length > 0 ? length : 1) * 0.1f;
            timePassed = 0;
        }

        public void ForceDone()
        {
            // A zero total makes the next Update mark the text done and show the raw string.
            timeTotal = 0;
            Update(1.0f);
        }
        
        public void Update(float deltaTime)
        {
            timePassed += deltaTime;
            done = timePassed >= timeTotal;
            if (!comp) return;
            if (done)
            {
                comp.text = text;
            }
            else
            {
                // n characters are revealed: 20 characters after 0.5 of 2 seconds gives n = 5; the
                // first segment that does not fit whole is cut and the loop stops.
                int n = Mathf.RoundToInt(length * timePassed / timeTotal);
                StringBuilder sb = new StringBuilder();
                int offset = 0;
                for (int i = 0; i < segments.Count; ++i)
                {
                    TextContent t = segments[i] as TextContent;
                    if (t != null)
                    {
                        if (offset + t.text.Length <= n)
                        {
                            sb.Append(Encode(t.text, tp, t));
                            offset += t.text.Length;
                        }
                        else if (n - offset > 0)
                        {
                            sb.Append(Encode(t.text.Substring(0, n - offset), tp, t));
                            break;
                        }
                    }
                }
                comp.text = sb.ToString();
            }
        }

        /// <summary>
        /// Returns the text unchanged for the base style; otherwise wraps it in tags for the bold,
        /// italic, underline, size or color the segment adds over the component.
        /// </summary>
        private string Encode(string text, TextContent src, TextContent dst)
        {
            if (src == dst) return text;
            StringBuilder sb = new StringBuilder(text);
            if (!src.Mask(HTFontStyle.Bold) && dst.Mask(HTFontStyle.Bold)) sb = BoldRegex.Encode(sb);
            if (!src.Mask(HTFontStyle.Italic) && dst.Mask(HTFontStyle.Italic)) sb = ItalicRegex.Encode(sb);
            if (!src.Mask(HTFontStyle.Underline) && dst.Mask(HTFontStyle.Underline)) sb = UnderlineRegex.Encode(sb);
            if (src.size != dst.size) sb = FontSizeRegex.Encode(sb, dst.size);
            if (src.color != dst.color) sb = ColorRegex.Encode(sb, dst.color);
            return sb.ToString();
        }
    }
}
