/*
 * Holds the pooled pieces that parsed markup turns into (text runs, images and line breaks) and
 * lays each one out on an IDevice. Each piece's Draw appends itself to a Chunk and returns the
 * chunk the next piece should continue on. A null return ends the line, and a null chunk passed in
 * makes the piece open a new one. Pieces derive from AutoRelease, and UnInitialize resets their
 * fields so they can be reused.
 */
using Util;

namespace html
{
    public class HtmlContent
    {
        public string atlas;
        public System.Collections.Generic.List<IContent> contents = new System.Collections.Generic.List<IContent>();
        public void Free()
        {
            this.atlas = string.Empty;
            Parser.Free(this.contents);
        }
    }

    public class TextContent : AutoRelease, IContent
    {
        public string face;
        public int size;
        public HTColor color;
        /// <summary>
        /// Only the low 16 bits are read, as the horizontal alignment of every chunk this piece
        /// opens.
        /// </summary>
        public uint align;
        public HTFontStyle style;

        public HTTextEffect effect;
        public HTColor effectColor;
        public int effectAmount;

        public string text;
        public string link;

        public override void UnInitialize()
        {
            this.face = string.Empty;
            this.size = 0;
            this.color = HTColor.clear;
            this.align = 0;
            this.style = HTFontStyle.Normal;

            this.effect = HTTextEffect.None;
            this.effectColor = HTColor.clear;
            // Reset to 1 rather than 0, unlike the other numeric fields.
            this.effectAmount = 1;

            this.text = string.Empty;
            this.link = string.Empty;
        }

        public TextContent Clone()
        {
            return Clone(string.Empty);
        }
        /// <summary>
        /// Allocates from the pool and copies all formatting and the link but takes the given text,
        /// so a piece split across lines keeps its style.
        /// </summary>
        public TextContent Clone(string text)
        {
            var clone = PoolObj<TextContent>.Alloc();
            clone.face = this.face;
            clone.size = this.size;
            clone.color = this.color;
            clone.align = this.align;
            clone.style = this.style;
            clone.effect = this.effect;
            clone.effectColor = this.effectColor;
            clone.effectAmount = this.effectAmount;
            clone.link = this.link;
            clone.text = text;
            return clone;
        }

        /// <summary>
        /// True only when every bit of m is set in style, not when just some are.
        /// </summary>
        public bool Mask(HTFontStyle m)
        {
            return (this.style & m) == m;
        }

        public Chunk Draw(IDevice dev, Chunk chunk, TextWrapMode wrapMode)
        {
            return this.Draw(dev, chunk, this.text, wrapMode);
        }

        /// <summary>
        /// Tries prefixes from the whole text down to the empty string and draws the longest one
        /// that fits beside chunk.w. For example, with metricSize.x 100, chunk.w 70 and characters
        /// 10 wide, "abcd" needs 40 and fails, while "abc" needs 30 and fits. "abc" is drawn, and
        /// "d" is handled by the wrap mode.
        /// </summary>
        Chunk Draw(IDevice dev, Chunk chunk, string text, TextWrapMode wrapMode)
        {
            if (chunk == null)
            {
                // A null chunk starts a fresh line at -contentSize.y.
                chunk = dev.NewChunk(-dev.contentSize.y, (HTHoriAlign)(this.align & 0xffff));
            }

            //横向划入，如果宽度不足就换行
            for (int i = text.Length; i >= 0; i--) //从后向前依次测试潜在字符串的宽度
            {
                var left = text.Substring(0, i);
                var size = dev.CaculateSize(left, this); //采集文本块尺寸
                // In Overflow the first test, the full text, always passes, so nothing is ever
                // split.
                // In MultiLine a row still empty takes the first character even when it is too
                // wide, so the rest moves on instead of the same text opening rows forever.
                if (wrapMode == TextWrapMode.Overflow || chunk.w + size.x <= dev.metricSize.x
                    || (wrapMode == TextWrapMode.MultiLine && i == 1 && chunk.w == 0))
                {
                    if (!string.IsNullOrEmpty(left))
                    {
                        chunk.DrawText(left, this);
                    }

                    var right = text.Substring(i); //剩余的字符串应另起一行
                    if (!string.IsNullOrEmpty(right))
                    {
                        switch (wrapMode)
                        {
                            case TextWrapMode.Overflow:
                                break;
                            case TextWrapMode.MultiLine:
                                // The next line sits one metricSize.y lower because y grows
                                // upward, and the recursion fits the remainder there.
                                chunk = dev.NewChunk(chunk.pos.y - dev.metricSize.y, (HTHoriAlign)(this.align & 0xffff));
                                return Draw(dev, chunk, right, wrapMode);
                            case TextWrapMode.Truncate:
                                // The fitting prefix has already been drawn, and the null ends the
                                // line.
                                return null;
                        }
                    }
                    return chunk;
                }
            }
            // Reached only when not even the empty prefix fits, and then none of the text is
            // drawn.
            return chunk;
        }
    }

    public class ImagContent : AutoRelease, IContent
    {
        public string name;
        public string link;
        public bool raw;
        public int width;
        public int height;
        public int fps;
        public int idx; //渲染帧
        public override void UnInitialize()
        {
            this.raw = false;
            this.width = 0;
            this.height = 0;
            this.fps = 0;
            this.idx = 0;
        }

        /// <summary>
        /// Measures the image by name and moves it whole. MultiLine opens a lower line and draws it
        /// there even if it is still too wide, Overflow draws it in place, and Truncate drops it
        /// and returns null. Alignment comes from dev.align, not from the piece.
        /// </summary>
        public Chunk Draw(IDevice dev, Chunk chunk, TextWrapMode wrapMode)
        {
            if (chunk == null)
            {
                chunk = dev.NewChunk(-dev.contentSize.y, (HTHoriAlign)(dev.align & 0xffff));
            }

            //横向划入，如果宽度不足就换行
            var size = dev.CaculateSize(this.name, this); //采集文本块尺寸
            if (chunk.w + size.x > dev.metricSize.x)
            {
                switch (wrapMode)
                {
                    case TextWrapMode.Overflow:
                        break;
                    case TextWrapMode.MultiLine:
                        chunk = dev.NewChunk(chunk.pos.y - dev.metricSize.y, (HTHoriAlign)(dev.align & 0xffff));
                        break;
                    case TextWrapMode.Truncate:
                        return null;
                }
            }
            chunk.DrawImage(this.name, this);
            return chunk;
        }
    }

    public class NewlineContent : AutoRelease, IContent
    {
        public override void UnInitialize()
        {
        }
        public Chunk Draw(IDevice dev, Chunk chunk, TextWrapMode wrapMode)
        {
            // Always null, so a following piece drawn with this result opens a new chunk.
            return null;
        }
    }
}
