/*
 * An RGBA color with one byte per channel, read from and written as hex text.
 */
namespace html
{
    public struct HTColor
    {
        public byte r, g, b, a;

        /// <summary>
        /// All four channels are 0, which is the struct's default value, so the alpha is 0 as well.
        /// </summary>
        public static readonly HTColor clear = new HTColor();

        public static HTColor RGBA(byte r, byte g, byte b, byte a)
        {
            return new HTColor { r = r, g = g, b = b, a = a };
        }

        // "#RRGGBB" or "#RRGGBBAA"
        public static HTColor Parse(string text)
        {
            text = text.TrimStart('#');
            return RGBA(Hex(text, 0), Hex(text, 2), Hex(text, 4), text.Length >= 8 ? Hex(text, 6) : (byte)255);
        }

        static byte Hex(string text, int at)
        {
            return System.Convert.ToByte(text.Substring(at, 2), 16);
        }

        /// <summary>
        /// Always writes eight digits with the alpha included, so (255, 128, 0, 255) becomes
        /// "#FF8000FF", which Parse reads back as the same color.
        /// </summary>
        public string To()
        {
            return "#" + r.ToString("X2") + g.ToString("X2") + b.ToString("X2") + a.ToString("X2");
        }

        public static bool operator ==(HTColor x, HTColor y)
        {
            return x.r == y.r && x.g == y.g && x.b == y.b && x.a == y.a;
        }

        public static bool operator !=(HTColor x, HTColor y)
        {
            return !(x == y);
        }
    }
}
