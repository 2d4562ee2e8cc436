/*
 * Defines small serializable vector and rectangle value types used for layout. Both compare
 * componentwise with exact float equality and print with invariant culture. The y axis points up,
 * so a rectangle's y is its top edge and it extends down by h.
 */
using System;
using System.Globalization;
using UnityEngine;

namespace html
{
    [Serializable]
    public struct HTVec2D
    {
        public float x;
        public float y; //y axis is from bottom to top

        public HTVec2D(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
        public static bool operator ==(HTVec2D x, HTVec2D y)
        {
            return x.x == y.x && x.y == y.y;
        }
        public static bool operator !=(HTVec2D x, HTVec2D y)
        {
            return !(x == y);
        }
        public override int GetHashCode()
        {
            // Combining with bitwise AND keeps equal vectors at equal hashes.
            return x.GetHashCode() & y.GetHashCode();
        }
        public override bool Equals(object obj)
        {
            return obj is HTVec2D && this == (HTVec2D)obj;
        }
        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "(X:{0} Y:{1})", x, y);
        }
    }

    [Serializable]
    public struct HTRect
    {
        public float x; //left
        public float y; //top
        public float w; //width
        public float h; //height

        public HTVec2D pos { get { return new HTVec2D(x, y); } }
        public HTVec2D size { get { return new HTVec2D(w, h); } }

        public HTRect(float x, float y, float w, float h)
        {
            this.x = x;
            this.y = y;
            this.w = w;
            this.h = h;
        }

        public static bool operator ==(HTRect x, HTRect y)
        {
            return x.x == y.x && x.y == y.y && x.w == y.w && x.h == y.h;
        }
        public static bool operator !=(HTRect x, HTRect y)
        {
            return !(x == y);
        }
        public override int GetHashCode()
        {
            return pos.GetHashCode() & size.GetHashCode();
        }
        public override bool Equals(object obj)
        {
            return obj is HTRect && this == (HTRect)obj;
        }
        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "(X:{0} Y:{1} W:{2} H:{3})", x, y, w, h);
        }

        public bool ContainPoint(HTVec2D p)
        {
            // The left and top edges are inclusive and the right and bottom exclusive. For x 0, y
            // 10, w 5, h 4, points with x in [0,5) and y in [6,10) are inside.
            return p.x >= x && p.x < x + w && p.y >= y - h && p.y < y;
        }
    }
}
