/*
 * Generates pseudo-random numbers with a 48-bit linear congruential generator. Each draw updates
 * the seed to seed*MULTIPLIER + ADDEND modulo 2^48 and returns its top bits. The typed Next
 * methods build ints, longs, bools, floats and doubles from those bits. NextGaussian derives
 * normally distributed values from pairs of doubles and caches the second value of each pair.
 */
using System;

namespace Util
{
    public class FastRandom : IRandom
    {
        static readonly object m_global = new object();
        private static long m_seedUniquifier = 8682522807148012L;
        private const long MULTIPLIER = 0x5DEECE66DL;
        private const long ADDEND = 0xBL;
        private const long MASK = (1L << 48) - 1;
        private const double DOUBLE_UNIT = 1.1102230246251565E-16;
        private long m_seed;

        public override long persudoSeed { get { return m_seed; } }

        double m_nextNextGaussian;
        bool m_haveNextNextGaussian = false;

        public FastRandom()
        {
            lock (m_global)
            {
                // The shared uniquifier changes under a lock for each unseeded instance, so two
                // instances created within the same clock tick still get different seeds.
                m_seedUniquifier *= 181783497276652981L;
                SetSeed(m_seedUniquifier ^ DateTime.Now.Ticks);
            }
        }

        public FastRandom(long seed)
        {
            SetSeed(seed);
        }

        void SetSeed(long seed)
        {
            // The seed is XORed with the multiplier and masked to 48 bits. A given seed reproduces
            // the same sequence.
            m_seed = (seed ^ MULTIPLIER) & MASK;
            m_haveNextNextGaussian = false;
        }

        int Process(int bits)
        {
            m_seed = (m_seed * MULTIPLIER + ADDEND) & MASK;
            // Example: with 32 bits the shift is 16, which keeps the top 32 of the 48 bits. The
            // top bit can land in the int sign bit, so the result can be negative.
            return (int)RightMove(m_seed, 48 - bits);
        }

        /// <summary>
        /// Emulates an unsigned right shift. The first one-bit shift is followed by clearing the
        /// sign bit, so a negative value gets zeros at the top instead of copies of the sign bit.
        /// </summary>
        public static long RightMove(long value, int pos)
        {
            if (pos != 0)
            {
                long mask = long.MaxValue;
                value >>= 1;
                value &= mask;
                value >>= (pos - 1);
            }

            return value;
        }

        public override int Next()
        {
            return Process(32);
        }

        public override int Next(int bound)
        {
           if (bound <= 0)
               throw new ArgumentOutOfRangeException();

           // Example: if Next returns -7 and bound is 5, -7 % 5 is -2, and adding 5 gives 3. The
           // result therefore lies in 0 to bound-1.
           int r = Next() % bound;
           if (r < 0)
           {
               r += bound;
           }
           return r;
        }

        public override long NextLong()
        {
            return ((long)Process(32) << 32) + Process(32);
        }

        public override bool NextBool()
        {
            return Process(1) != 0;
        }

        public float NextFloat()
        {
            return Process(24) / ((float)(1 << 24));
        }

        public double NextDouble()
        {
            // 26 plus 27 bits make a 53-bit integer, and DOUBLE_UNIT is 2^-53, so the result lies
            // in [0, 1).
            return (((long)(Process(26)) << 27) + Process(27))* DOUBLE_UNIT;
        }

        public double NextGaussian()
        {
           // The polar method produces values in pairs. The second value is cached for the next
           // call, and SetSeed discards it.
           if (m_haveNextNextGaussian)
           {
               m_haveNextNextGaussian = false;
               return m_nextNextGaussian;
           }
           else
           {
               double v1, v2, s;
               do
               {
                   v1 = 2 * NextDouble() - 1;   // between -1 and 1
                   v2 = 2 * NextDouble() - 1;   // between -1 and 1
                   s = v1 * v1 + v2 * v2;
               } while (s >= 1 || s == 0);
               // Points outside the unit circle or at the origin were rejected above, because the
               // log and the division need 0 < s < 1.
               double multiplier = System.Math.Sqrt(-2 * System.Math.Log(s) / s);
               m_nextNextGaussian = v2 * multiplier;
               m_haveNextNextGaussian = true;
               return v1 * multiplier;
           }
        }
    }
}
