/*
 * Turns markup into a flat list of content items. Load parses the markup with HtmlAgilityPack and
 * walks the node tree. Each node gets a copy of the inherited style, Visit applies the node's tag
 * to that copy or emits newline and image items, and leaf text becomes text items. Rich handles
 * inline tags by regex instead: Normal splits text around the first tag match, RegexDef moves that
 * tag into the style and recurses, and image tags become image items. Style copies are cloned per
 * branch, so one tag never leaks into its siblings.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using HtmlAgilityPack;
using UnityEngine;
using Util;

namespace html
{
    public class Parser
    {
        private class PR
        {
            public string pattern;
            public IRichRegex regex;
        }
        /// <summary>
        /// A device that measures every item as zero size, draws nothing and frees nothing. Load
        /// uses it when no device is given, so only the content list is built.
        /// </summary>
        private class DefaultDeviceImpl : IDevice
        {
            private List<Chunk> m_chunks = new List<Chunk>();

            public uint align { get; set; }
            public HTVec2D metricSize { get { return new HTVec2D(); } }
            public HTVec2D contentSize { get; set; }

            public HTVec2D CaculateSize(string name, ImagContent def)
            {
                return default(HTVec2D);
            }

            public HTVec2D CaculateSize(string text, TextContent def)
            {
                return default(HTVec2D);
            }

            public void Render(HtmlContent content, HTVec2D window, HTVec2D pivot,TextWrapMode wrapMode)
            {
                m_chunks.Clear();
            }

            /// <summary>
            /// Rows come from the pool and are kept in the list that Render clears.
            /// </summary>
            public Chunk NewChunk(float y, HTHoriAlign halign)
            {
                var chunk = PoolObj<Chunk>.Alloc();
                chunk.Initialize(this, y, halign);
                m_chunks.Add(chunk);
                return chunk;
            }

            public IDraw Draw(HTVec2D pos, string text, TextContent def)
            {
                return null;
            }

            public IDraw Draw(HTVec2D pos, string text, ImagContent def)
            {
                return null;
            }

            public void Free(IDraw draw) { }
        }
        // 规则
        private static readonly PR[] m_pr;
        private static readonly Regex m_image;
        private static readonly Regex m_rich;
        private static readonly Regex[] m_riches;
        private static IDevice m_defaultDevice;
        static Parser()
        {
            // Each rule pairs a pattern with the parser for its tag. The index ties m_riches[i] to
            // m_pr[i], so the two arrays must keep the same order.
            m_pr = new PR[]{
                new PR(){pattern = "<color=#[a-fA-F0-9]{8}>(.*?)(</color>)", regex = new ColorRegex()},
                new PR(){pattern = "<color=#[a-fA-F0-9]{6}>(.*?)(</color>)", regex = new ColorRegex()},
                new PR(){pattern = BoldRegex.regex.ToString(), regex = new BoldRegex()},
                new PR(){pattern = ItalicRegex.regex.ToString(), regex = new ItalicRegex()},
                new PR(){pattern = UnderlineRegex.regex.ToString(), regex = new UnderlineRegex()},
                new PR(){pattern = FontSizeRegex.regex.ToString(), regex = new FontSizeRegex()},
            };
            m_defaultDevice = new DefaultDeviceImpl();
            m_riches = new Regex[m_pr.Length];
            var sb = new StringBuilder();
            // Joins all patterns into one alternation, such as "(p0|p1|...|p5)", so m_rich finds
            // the earliest tag of any kind in one pass. m_riches keeps each pattern separate, to
            // tell afterwards which tag matched.
            for (int i = 0; i < m_pr.Length; i++)
            {
                if (i == 0) sb.Append('(');
                sb.Append(m_pr[i].pattern);
                if (i == m_pr.Length - 1) sb.Append(')');
                else sb.Append('|');
                m_riches[i] = new Regex(m_pr[i].pattern,RegexOptions.IgnoreCase);
            }
            m_rich = new Regex(sb.ToString(),RegexOptions.IgnoreCase);
            // Image tags take the form "<e ... />". Anything between "<e " and "/>" is matched but
            // not read.
            m_image = new Regex("<e (.*?)/>", RegexOptions.IgnoreCase);
        }
        public static HtmlContent Load(string markup, TextContent def, IDevice dev = null)
        {
            var content = new HtmlContent();
            // The string is markup text that is parsed directly. An empty one returns an empty
            // content.
            if (!string.IsNullOrEmpty(markup))
            {
                var document = new HtmlDocument();
                document.LoadHtml(markup);
                if (def == null)
                {
                    def = new TextContent();
                }
                // Without a device, the zero-size device above is used.
                if (dev == null) dev = m_defaultDevice;
                Parse(document.DocumentNode, def, dev, content);
            }
            return content;
        }
        
        // 富文本解析
        public static List<IContent> Rich(string txt, TextContent def)
        {
            var list = new List<IContent>();
            // Normal disposes the style it is given, so def is released by this call.
            Normal(txt, def, list);
            return list;
        }
        // 富文本释放
        public static void Free(IList<IContent> contexts)
        {
            // Returns every item to its pool, then empties the list so the items cannot be
            // released a second time through it.
            for (int i = 0; i < contexts.Count; ++i )
            {
                (contexts[i] as AutoRelease).Dispose();
            }
            contexts.Clear();
        }
        static void Parse(HtmlNode parent,TextContent def, IDevice dev, HtmlContent html)
        {
            if (parent.ChildNodes.Count > 0)
            {
                for (int i = 0; i < parent.ChildNodes.Count; ++i)
                {
                    var node = parent.ChildNodes[i];
                    // Each child works on its own clone, so its tag's changes reach its
                    // descendants but not its later siblings. The clone is disposed once the
                    // subtree is done.
                    var old = def.Clone();
                    Visit(node, old, dev, html);
                    Parse(node, old, dev, html);
                    old.Dispose();
                    // Headings end with a newline placed after their whole content.
                    switch(node.Name)
                    {
                        case "h1":
                        case "h2":
                        case "h3":
                        case "h4":
                        case "h5":
                        case "h6":
                            html.contents.Add(PoolObj<NewlineContent>.Alloc());
                            break;
                    }
                }
            }
            else
            {
                var txt = parent.InnerText;
                if (!string.IsNullOrEmpty(txt))
                {
                    // Splitting on both characters yields empty pieces: "a\r\nb" becomes "a", "",
                    // "b". Empty pieces are skipped and a newline goes only between kept pieces,
                    // giving a, newline, b.
                    var ps = txt.Split('\r', '\n');
                    bool first = true;
                    for(int i = 0; i < ps.Length; ++i)
                    {
                        var p = ps[i];
                        if (!string.IsNullOrEmpty(p))
                        {
                            if (first) first = false;
                            else html.contents.Add(new NewlineContent());
                            // Each piece is a clone of the current style carrying that text.
                            var ins = def.Clone();
                            ins.text = p;
                            html.contents.Add(ins);
                        }
                    }
                }
            }
        }

        static void Visit(HtmlNode no, TextContent def, IDevice dev, HtmlContent html)
        {
            switch (no.Name)
            {
                // spin and p only change alignment, and p also starts a new line before its
                // content.
                case "spin": ExctractAligns(def, no); break;
                case "p": html.contents.Add(new NewlineContent()); ExctractAligns(def, no); break;
                case "effect":
                    {
                        // The effect color is read only when a name is given. An unrecognized name
                        // keeps the old effect but still sets the color.
                        var name = no.GetAttributeValue("name", string.Empty);
                        if (!string.IsNullOrEmpty(name))
                        {
                            switch(name)
                            {
                                case "shadow": def.effect = HTTextEffect.Shadow; break;
                                case "outline": def.effect = HTTextEffect.Outline; break;
                            }
                            name = no.GetAttributeValue("color", string.Empty);
                            if(!string.IsNullOrEmpty(name))
                                def.effectColor = HTColor.Parse(name);
                        }
                    }
                    break;
                case "u": def.style |= HTFontStyle.Underline; break;
                case "strike":
                case "s": def.style |= HTFontStyle.Strike; break;
                case "code": break;
                case "b": def.style |= HTFontStyle.Bold; break;
                case "i": def.style |= HTFontStyle.Italic; break;
                // A missing href gives an empty link.
                case "a": def.link = no.GetAttributeValue("href", string.Empty); break;
                case "br":
                case "li":
                // These add their newline before the children's content, because Visit runs before
                // the recursion.
                case "div": html.contents.Add(PoolObj<NewlineContent>.Alloc()); break;

                case "font":
                    {
                        var face = no.GetAttributeValue("face", string.Empty);
                        // A missing face or color keeps the inherited one. Size is always
                        // overwritten, so a font tag without a size sets it to 0.
                        def.face = !string.IsNullOrEmpty(face) ? face : def.face;
                        def.size = Convert(no.GetAttributeValue("size", string.Empty));
                        face = no.GetAttributeValue("color", string.Empty);
                        def.color = !string.IsNullOrEmpty(face) ? HTColor.Parse(face) : def.color;
                    }
                    break;
                case "color":
                    {
                        var color = no.GetAttributeValue("color", string.Empty);
                        def.color = !string.IsNullOrEmpty(color) ? HTColor.Parse(color) : def.color;
                        break;
                    }
                case "atlas":
                    {
                        html.atlas = no.GetAttributeValue("src", string.Empty);
                    }
                    break;
                case "img":
                    {
                        var src = no.GetAttributeValue("src", string.Empty);
                        if(!string.IsNullOrEmpty(src))
                        {
                            var img = PoolObj<ImagContent>.Alloc();
                            img.name = no.GetAttributeValue("src", string.Empty);
                            img.link = no.GetAttributeValue("link", string.Empty);
                            // Any type other than "sprite", including an empty one, marks the
                            // image as raw. Missing numeric attributes become 0.
                            img.raw = no.GetAttributeValue("type", "sprite") != "sprite";
                            img.width = Convert(no.GetAttributeValue("width", string.Empty));
                            img.height = Convert(no.GetAttributeValue("height", string.Empty));
                            img.fps = Convert(no.GetAttributeValue("fps", string.Empty));
                            img.idx = Convert(no.GetAttributeValue("id", string.Empty));
                            html.contents.Add(img);
                        }
                    }
                    break;
            }
        }

        static int Convert(string value)
        {
            // An empty string gives 0. Non-numeric text makes int.Parse throw a FormatException,
            // which propagates out of Load.
            return !string.IsNullOrEmpty(value) ? int.Parse(value) : 0;
        }

        static void ExctractAligns(TextContent def, HtmlNode no)
        {
            var ha = no.GetAttributeValue("ALIGN", string.Empty);
            var va = no.GetAttributeValue("VALIGN", string.Empty);

            // Alignment is cleared first, so a spin or p without attributes drops the inherited
            // alignment. The horizontal align goes in the low 16 bits and the vertical in the high
            // 16 bits, and JUSTIFY is treated as CENTER.
            def.align = 0;
            if (!string.IsNullOrEmpty(ha))
            {
                switch (ha.ToUpperInvariant())
                {
                    case "CENTER": def.align |= (uint)HTHoriAlign.Center; break;
                    case "JUSTIFY": def.align |= (uint)HTHoriAlign.Center; break;
                    case "RIGHT": def.align |= (uint)HTHoriAlign.Right; break;
                    case "LEFT": def.align |= (uint)HTHoriAlign.Left; break;
                }
            }
            if (!string.IsNullOrEmpty(va))
            {
                switch (va.ToUpperInvariant())
                {
                    case "TOP": def.align |= (uint)HTVertAlign.VTop << 16; break;
                    case "BOTTOM": def.align |= (uint)HTVertAlign.VBottom << 16; break;
                    case "MIDDLE": def.align |= (uint)HTVertAlign.VCenter; break;
                }
            }
        }
        // 正则展开
        static void RegexDef(string txt, TextContent def, List<IContent> contents)
        {
            // Patterns are tried in rule order, and the first one matching at the start of the tag
            // text wins. Its parser moves the tag into def and returns the inner text, which
            // Normal expands again, so nested tags such as "<b><i>x</i></b>" are handled.
            for(int i = 0; i < m_riches.Length; ++i)
            {
                var match = m_riches[i].Match(txt);
                if (match.Success && match.Index == 0)
                {
                    txt = m_pr[i].regex.Parse(match, def);
                    Normal(txt, def, contents);
                    break;
                }
            }
        }

        // 常规文字
        static void Normal(string txt, TextContent def, List<IContent> contents)
        {
            // Normal owns def and disposes it at the end, and every recursive call gets its own
            // clone.
            if (string.IsNullOrEmpty(txt)) return;
            // For "x<b>y</b>z", the match "<b>y</b>" sits at index 1. "x" is made with the plain
            // style, "<b>y</b>" gives a bold "y", and "z" is parsed again with the plain style.
            var ma = m_rich.Match(txt);
            if (ma.Success)
            {
                // 先将第一个匹配之前的捋直
                Normal(txt.Substring(0, ma.Index), def.Clone(), contents);
                // 展开匹配项
                RegexDef(ma.Value, def.Clone(), contents);
                // 剩下的再推导一遍
                Normal(txt.Substring(ma.Index + ma.Length), def.Clone(), contents);
            }
            else
            {
                // Only text free of style tags is searched for images. Each image tag becomes an
                // image item 20 wide, and the text before it is made first.
                var maCollects = m_image.Matches(txt);
                if (maCollects.Count > 0)
                {
                    int idx = 0;
                    for (int i = 0; i < maCollects.Count; ++i)
                    {
                        ma = maCollects[i];
                        Make(txt.Substring(idx, ma.Index - idx), def.Clone(), contents);
                        var img = PoolObj<ImagContent>.Alloc();
                        img.width = 20;
                        contents.Add(img);
                        idx = ma.Index + ma.Length;
                    }
                    // Text after the last image is made only if some remains.
                    if (idx < txt.Length)
                    {
                        Make(txt.Substring(idx), def.Clone(), contents);
                    }
                }
                else
                {
                    Make(txt, def.Clone(), contents);
                }
            }

            def.Dispose();
        }

        static void Make(string content, TextContent def, List<IContent> contents)
        {
            // The item is a clone of the style carrying the given text.
            contents.Add(def.Clone(content));
        }
    }
}
