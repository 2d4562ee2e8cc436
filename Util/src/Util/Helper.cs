/*
 * Static helpers that classify character codes, test interface implementation through reflection,
 * read a key field from an object, do small byte-array tasks, and convert between DateTime and a
 * count of whole seconds since 1 January 2000. Clock and FromClock share that epoch, and SameDay
 * on two counts converts both through FromClock first.
 */
namespace Util
{
    using System;
    using System.Reflection;

    public static class Helper
    {
        #region unicode
        private static readonly DateTime twepoch = new DateTime(year: 2000, month: 1, day: 1);

        public static bool IsValidChinese(int unicode) {
            // This range is the CJK Unified Ideographs block.
            return unicode >= 0x4e00 && unicode <= 0x9fff;
        }

        public static bool IsAlphabet(int unicode) {
            return (unicode >= 'a' && unicode <= 'z') ||
                   (unicode >= 'A' && unicode <= 'Z');
        }

        /// <summary>
        /// Only digits and the three punctuation marks pass, so letters return false here.
        /// </summary>
        public static bool IsValidLetter(int unicode) {
            return unicode >= '0' && unicode <= '9' ||
                   unicode == '.' ||
                   unicode == '-' ||
                   unicode == '_';
        }
        #endregion

        #region IReflect
        public static bool HasImplementedRawGeneric(System.Type type, System.Type generic)
        {
            // Generic interfaces are reduced to their open definition, so List<int> matches
            // typeof(IList<>), while non-generic interfaces are compared directly.
            return Array.Exists(type.GetInterfaces(), x => generic == (x.IsGenericType ? x.GetGenericTypeDefinition() : x));
        }
        #endregion

        #region Primary Key
        /// <summary>
        /// Uses the first public instance field unless a later one carries PrimaryKeyAttribute, and
        /// then the first such one wins. A type with no public fields makes fields[0] throw, and
        /// the cast to K unboxes, so K must match the field's type exactly.
        /// </summary>
        public static K CaculateKey<K>(object value)
        {
            var fields = value.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public);
            var kf = fields[0];
            for (int i = 1; i < fields.Length; i++)
            {
                var ka = fields[i].GetCustomAttributes(typeof(PrimaryKeyAttribute), true);
                if (ka.Length > 0)
                {
                    kf = fields[i];
                    break;
                }
            }

            return (K)kf.GetValue(value);
        }
        #endregion
        #region Copy

        private const int CopyThreshold = 12;

        public static void Swap<T>(ref T x, ref T y)
        {
            var tmp = x;
            x = y;
            y = tmp;
        }
        
        public static void Copy(
            byte[] src, int srcOffset,
            byte[] dst, int dstOffset,
            int count)
        {
            // Runs over 12 bytes use Buffer.BlockCopy, and shorter runs are copied byte by byte.
            if (count > CopyThreshold)
            {
                System.Buffer.BlockCopy(src, srcOffset, dst, dstOffset, count);
            }
            else
            {
                for (int i=srcOffset+count, si=srcOffset; si<i; si++)
                {
                    dst[dstOffset++] = src[si];
                }
            }
        }

        public static void Reverse(byte[] bytes)
        {
            // Swaps pairs from both ends inward, and the middle byte of an odd-length array stays
            // put.
            for (int x=0, y=bytes.Length-1; x<y; x++,y--)
            {
                var tmp = bytes[x];
                bytes[x] = bytes[y];
                bytes[y] = tmp;
            }
        }

        public static bool Compare(byte[] src, byte[] dst)
        {
            // Arrays of different lengths are unequal without scanning.
            if (src.Length == dst.Length)
            {
                for (int i=0; i<src.Length; i++)
                {
                    if (src[i] != dst[i]) return false;
                }

                return true;
            }

            return false;
        }
        #endregion
        #region Clock
        public static uint Clock(System.DateTime to)
        {
            // Integer division drops partial seconds, so 2000-01-02 00:00:01.9 gives 86401.
            return (uint)((to - twepoch).Ticks / System.TimeSpan.TicksPerSecond);
        }

        public static DateTime FromClock(long clock)
        {
            return twepoch.AddTicks(clock * System.TimeSpan.TicksPerSecond);
        }

        public static bool SameDay(long x, long y)
        {
            return SameDay(FromClock(x), FromClock(y));
        }

        public static bool SameDay(DateTime x, DateTime y)
        {
            // Compares only the calendar date and ignores the time of day.
            return x.Year == y.Year &&
                x.Month == y.Month &&
                x.Day == y.Day;
        }
        #endregion
    }
}
