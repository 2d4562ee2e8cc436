/*
 * Tests of the html markup library: Parser.Load turning tags into text, image and newline items,
 * the layout of those items into rows through an IDevice, Parser.Rich reading Unity rich-text tags
 * with the Encode helpers writing them, the flags Preprocess.Regular rewrites, and DynamicText
 * typing text out. Device and Item measure and record instead of rendering, so positions can be
 * checked as plain numbers: 10 a letter unless the style sets a size, 20 a line and rows 50 wide.
 * Items and styles come from PoolObj and Free returns them, leaving the lists empty.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using garderel;
using html;
using UnityEngine;
using UnityEngine.UI;
using Util;
using Xunit;

namespace Tests.Components
{
    [Collection("Core")]
    public class HtmlTests : EngineTest
    {
        // A device measuring text at 10 a letter (or the style's size when set) and 20 a line, with rows 50 wide.
        class Device : IDevice
        {
            /// <summary>
            /// Every chunk NewChunk made, in order, so a test can read the layout row by row.
            /// </summary>
            public readonly List<Chunk> rows = new List<Chunk>();
            public uint align { get; set; }
            /// <summary>
            /// 50 is the row width and 20 the line height the layout works with.
            /// </summary>
            public HTVec2D metricSize { get { return new HTVec2D(50, 20); } }
            public HTVec2D contentSize { get; set; }
            public HTVec2D CaculateSize(string name, ImagContent def) { return new HTVec2D(def.width, def.height); }
            /// <summary>
            /// "abc" with no size set is 30 wide; with size 60 each letter is 60 wide.
            /// </summary>
            public HTVec2D CaculateSize(string text, TextContent def) { return new HTVec2D(text.Length * (def.size > 0 ? def.size : 10), 20); }
            public Chunk NewChunk(float y, HTHoriAlign halign)
            {
                var chunk = PoolObj<Chunk>.Alloc();
                chunk.Initialize(this, y, halign);
                rows.Add(chunk);
                // The content height grows to 20 − y for a new row at y, so a row at −40 makes it
                // 60.
                contentSize = new HTVec2D(contentSize.x, 20 - y);
                return chunk;
            }
            public void Render(HtmlContent content, HTVec2D window, HTVec2D pivot, TextWrapMode wrapMode) { }
            /// <summary>
            /// Hands back an Item holding the box, the text or image name and the link, so rows can
            /// be read and hit-tested.
            /// </summary>
            public IDraw Draw(HTVec2D pos, string text, TextContent def) { return new Item(pos, CaculateSize(text, def), text, def.link); }
            public IDraw Draw(HTVec2D pos, string name, ImagContent def) { return new Item(pos, CaculateSize(name, def), name, def.link); }
            public void Free(IDraw draw) { }
        }

        class Item : IDraw
        {
            HTRect m_box;
            public readonly string text;
            public Item(HTVec2D pos, HTVec2D size, string text, string link) { m_box = new HTRect(pos.x, pos.y, size.x, size.y); this.text = text; this.link = link; }
            public string link { get; }
            public HTVec2D size { get { return m_box.size; } }
            public HTRect Box(IDevice dev) { return m_box; }
            /// <summary>
            /// Moves the box by offset, which is how a row's alignment shifts its items.
            /// </summary>
            public void Relay(HTVec2D offset) { m_box.x += offset.x; m_box.y += offset.y; }
        }

        /// <summary>
        /// A pooled TextContent with only a font size, used as the base style for Rich and for
        /// direct drawing.
        /// </summary>
        static TextContent Style(int size)
        {
            var style = PoolObj<TextContent>.Alloc();
            style.size = size;
            return style;
        }

        [Fact]
        public void LoadTurnsMarkupIntoStyledItems()
        {
            var c = Parser.Load("<font face=\"Arial\" size=\"20\" color=\"#0000FF\"><b>B</b><i><u>IU</u></i></font><color color=\"#FF000080\">R</color>"
                + "<effect name=\"outline\" color=\"#00FF00\">O</effect><h1>H</h1><img src=\"icon\" type=\"raw\" width=\"8\" height=\"9\" fps=\"5\" id=\"2\"/>"
                + "<atlas src=\"ui\"></atlas>", null);
            var t = c.contents;
            var b = (TextContent)t[0];
            Assert.Equal("B", b.text);
            Assert.True(b.Mask(HTFontStyle.Bold));
            Assert.Equal("Arial", b.face);
            Assert.Equal(20, b.size);
            Assert.Equal(HTColor.RGBA(0, 0, 255, 255), b.color);
            var iu = (TextContent)t[1];
            Assert.True(iu.Mask(HTFontStyle.Italic | HTFontStyle.Underline));
            Assert.False(iu.Mask(HTFontStyle.Bold));
            // #FF000080 carries alpha 0x80, which is 128.
            Assert.Equal(HTColor.RGBA(255, 0, 0, 128), ((TextContent)t[2]).color);
            // The color tag sets no size, so it stays 0.
            Assert.Equal(0, ((TextContent)t[2]).size);
            Assert.Equal(HTTextEffect.Outline, ((TextContent)t[3]).effect);
            Assert.Equal(HTColor.RGBA(0, 255, 0, 255), ((TextContent)t[3]).effectColor);
            Assert.Equal("H", ((TextContent)t[4]).text);
            // The h1 text is followed by a NewlineContent item.
            Assert.IsType<NewlineContent>(t[5]);
            var img = (ImagContent)t[6];
            // type="raw" sets raw, and id is stored as idx.
            Assert.Equal(new object[] { "icon", true, 8, 9, 5, 2 }, new object[] { img.name, img.raw, img.width, img.height, img.fps, img.idx });
            Assert.Equal("ui", c.atlas);
            c.Free();
            Assert.Empty(c.contents);
        }

        [Fact]
        public void ContentIsLaidOutInAlignedRowsThatWrap()
        {
            var dev = new Device();
            // The attribute names and values are given in upper case.
            var c = Parser.Load("<p ALIGN=\"RIGHT\" VALIGN=\"TOP\">abcdefg</p><a href=\"go\">xy</a><img src=\"icon\" width=\"30\" height=\"20\"/>", null, dev);
            var text = (TextContent)c.contents[1];
            // align keeps the horizontal alignment in its low 16 bits and the vertical one in the
            // high bits.
            Assert.Equal(HTHoriAlign.Right, (HTHoriAlign)(text.align & 0xffff));
            Assert.Equal(HTVertAlign.VTop, (HTVertAlign)(text.align >> 16));

            Chunk row = null;
            // Each item's Draw takes the current row and returns the row the next item should
            // continue on.
            foreach (var item in c.contents) row = item.Draw(dev, row, TextWrapMode.MultiLine);
            // A 50-wide row holds five 10-wide letters, so "abcdefg" breaks after "abcde"; "fg"
            // and "xy" fill 40 of the next row, and the 30-wide image does not fit the 10 left, so
            // it starts a third row.
            Assert.Equal(new[] { "abcde", "fg xy", "icon" }, dev.rows.Select(r => string.Join(" ", r.objs.Select(o => ((Item)o).text))));
            // Each new row starts 20 below the last.
            Assert.Equal(new[] { 0f, -20f, -40f }, dev.rows.Select(r => r.pos.y));
            foreach (var r in dev.rows) r.Relay(new HTVec2D(100, 60), new HTVec2D());
            // The paragraph's rows go right, the image's row takes the device's alignment.
            Assert.Equal(new[] { 50f, 60f, 0f }, dev.rows.Select(r => r.pos.x));
            string link = null;
            // x 85 falls on "xy", which after the shift spans 80 to 100, so its link is reported;
            // at y −50 nothing in that row is hit.
            Assert.True(dev.rows[1].OnEvent(new HTVec2D(85, -30), d => link = d.link));
            Assert.Equal("go", link);
            Assert.False(dev.rows[1].OnEvent(new HTVec2D(85, -50), d => link = null));

            // Truncate keeps what fits in one new row, "abcde", and returns null.
            Assert.Null(text.Draw(dev, null, TextWrapMode.Truncate));
            Assert.Equal("abcde", ((Item)dev.rows.Last().objs.Single()).text);

            // Letters wider than a row take a row each.
            var wide = Style(60);
            wide.text = "ab";
            wide.Draw(dev, null, TextWrapMode.MultiLine);
            // Rows 0 to 2 are the layout above and row 3 the truncated one; each 60-wide letter is
            // wider than a 50 row, so each gets a row of its own.
            Assert.Equal(new[] { "a", "b" }, dev.rows.Skip(4).Select(r => ((Item)r.objs.Single()).text));
        }

        [Fact]
        public void RichSplitsUnityTagsAndEncodeWritesThem()
        {
            var items = Parser.Rich("a<b>b<i>c</i></b><color=#00FF00>d</color><size=30>e</size>f<e img/>g", Style(14));
            // <e img/> becomes an image item, whose missing text shows as the empty entry between
            // f and g.
            Assert.Equal("a b c d e f  g", string.Join(" ", items.Select(i => (i as TextContent)?.text)));
            var t = items.Select(i => i as TextContent).ToList();
            Assert.Equal(HTFontStyle.Normal, t[0].style);
            Assert.Equal(HTFontStyle.Bold, t[1].style);
            Assert.Equal(HTFontStyle.Bold | HTFontStyle.Italic, t[2].style);
            Assert.Equal(HTColor.RGBA(0, 255, 0, 255), t[3].color);
            Assert.Equal(30, t[4].size);
            // After </size> the text goes back to the base style's 14.
            Assert.Equal(14, t[5].size);
            Assert.Equal(20, ((ImagContent)items[6]).width);
            Parser.Free(items);
            Assert.Empty(items);

            // Each encoder wraps what it is given, so the one applied first, Underline, ends up
            // innermost.
            Assert.Equal("<b><i><u>x</u></i></b>", BoldRegex.Encode(ItalicRegex.Encode(UnderlineRegex.Encode(new StringBuilder("x")))).ToString());
            var green = HTColor.RGBA(0, 255, 0, 255);
            var encoded = ColorRegex.Encode(FontSizeRegex.Encode(new StringBuilder("x"), 30).ToString(), green);
            // The color is written with eight hex digits, alpha included.
            Assert.Equal("<color=#00FF00FF><size=30>x</size></color>", encoded);
            // Reading the encoded string back gives a single item with the same text, size and
            // color.
            var back = (TextContent)Parser.Rich(encoded, Style(14)).Single();
            Assert.Equal("x", back.text);
            Assert.Equal(30, back.size);
            Assert.Equal(green, back.color);
        }

        [Fact]
        public void PreprocessRewritesFlaggedItems()
        {
            // A backtick-number prefix flags an item for Preprocess.Regular.
            var c = Parser.Load("`1`word<br/>`2`hElo<br/>`3`body<br/>plain", null);
            Preprocess.Regular(c);
            var texts = c.contents.OfType<TextContent>().ToList();
            // Each prefix is stripped; the `2` item is rewritten into brackets as the assertion
            // shows.
            Assert.Equal(new[] { "word", "[həlo]", "body", "plain" }, texts.Select(t => t.text));
            var blue = HTColor.Parse("#465799");
            // Items flagged 1 and 2 take the color #465799; the `3` item and the plain one do not.
            Assert.Equal(new[] { true, true, false, false }, texts.Select(t => t.color == blue));
        }

        [Fact]
        public void DynamicTextTypesOutItsText()
        {
            var text = Make("typed", typeof(RectTransform), typeof(Text)).GetComponent<Text>();
            var typing = new DynamicText();
            // Tags are not counted: four visible letters at 0.1 s each give 0.4 s, and "xy" later
            // gives 0.2 s.
            typing.Start("ab<b>cd</b>", text);
            Near(0.4f, typing.timeTotal);
            typing.Update(0.2f);
            Assert.Equal("ab", text.text);
            typing.Update(0.1f);
            // The third letter falls inside <b>, and the tag is closed so the markup stays
            // balanced.
            Assert.Equal("ab<b>c</b>", text.text);
            typing.ForceDone();
            Assert.True(typing.done);
            Assert.Equal("ab<b>cd</b>", text.text);
            // Starting again resets the timing for the new text.
            typing.Start("xy", text);
            Near(0.2f, typing.timeTotal);
        }
    }
}
