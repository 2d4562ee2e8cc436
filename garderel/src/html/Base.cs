/*
 * Contracts for an HTML-like layout: IDevice measures text and images, opens chunks at a y
 * position with a horizontal alignment, creates and frees draw objects, and renders HtmlContent
 * into a window with a pivot and wrap mode. IContent draws into a Chunk and returns a Chunk, and
 * IRichRegex turns a regex match plus the previous TextContent into a string.
 */
using System.Text.RegularExpressions;

namespace html {
    public enum TextWrapMode {
        Overflow,
        Truncate,
        MultiLine
    }
    public interface IContent
    {
        Chunk Draw(IDevice dev, Chunk chunk, TextWrapMode wrapMode);
    }
    public interface IBoxer
    {
        HTRect Box(IDevice dev);
    }
    public interface IDraw : IBoxer
    {
        HTVec2D size { get; }
        void Relay(HTVec2D offset);
        string link { get; }
    }
    public interface IImageDraw : IDraw, IBoxer
    {
        void Draw(HTVec2D pos, string name, ImagContent def, IDevice dev);
    }
    public interface ITextDraw : IDraw, IBoxer
    {
        void Draw(HTVec2D pos, string text, TextContent def, IDevice dev);
    }
    public interface IDevice
    {
        uint align{ get; }
        HTVec2D metricSize { get; }
        HTVec2D contentSize { set; get; }
        HTVec2D CaculateSize(string name, ImagContent def);
        HTVec2D CaculateSize(string text, TextContent def);
        Chunk NewChunk(float y, HTHoriAlign halign);
        void Render(HtmlContent content, HTVec2D window, HTVec2D pivot, TextWrapMode wrapMode);
        IDraw Draw(HTVec2D pos, string text, TextContent def);
        IDraw Draw(HTVec2D pos, string text, ImagContent def);
        /// <summary>
        /// Draw objects returned by either Draw overload can be handed back here.
        /// </summary>
        void Free(IDraw draw);
    }


    public interface IRichRegex
    {
        string Parse(System.Text.RegularExpressions.Match match, TextContent old);
    }


}
