/*
 * An abstract random source: subclasses supply the raw Next variants, and the base class builds
 * ranged draws, shuffles, distinct picks and weighted selection on top of them. Weighted selection
 * walks cumulative weights until the running sum passes a random draw below their total.
 */
namespace Util
{
    using System;
    using System.Collections.Generic;

    public abstract class IRandom
    {
        public abstract long persudoSeed { get; }

        public abstract int Next();
        public abstract int Next(int upperBound);
        public abstract bool NextBool();
        public abstract long NextLong();

        /// <summary>
        /// Takes the remainder of Next(int.MaxValue) by the span. Range(3, 7) reduces by 4 and
        /// yields 3 to 6. Equal bounds make the modulo divide by zero and throw.
        /// </summary>
        public int Range(int lowerBound, int upperBound) {
            return (this.Next(int.MaxValue) % (upperBound - lowerBound)) + lowerBound;
        }

        /// <summary>
        /// Swaps each position i with position i + Next(Count - i), which is never before i, so an
        /// element that is already placed is not moved again.
        /// </summary>
        public void Shuffle<T>(IList<T> option)
        {
            for (int i=0; i<option.Count; i++)
            {
                var t = option[i];
                var n = i + this.Next(option.Count - i);
                option[i] = option[n];
                option[n] = t;
            }
        }

        /// <summary>
        /// count is clamped to between 0 and max - min. Between(0, 5, 10) therefore returns five
        /// values, and without duplicates these are 0 to 4 in random order.
        /// </summary>
        public int[] Between(int min, int max, int count, bool allowDuplicate = false)
        {
            if (count > max - min)
            {
                count = max - min;
            }

            if (count < 0) { count = 0; }

            var result = new int[count];
            if (count > 0)
            {
                var container = new List<int>(count);
                for (int i = min; i < max; i++)
                {
                    container.Add(i);
                }

                for (int i = 0; i < count; i++)
                {
                    var index = this.Range(0, container.Count);
                    result[i] = container[index];
                    if (allowDuplicate == false)
                    {
                        // Removing the drawn value keeps later picks distinct; with allowDuplicate
                        // the pool stays full.
                        container.RemoveAt(index);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Returns an index with probability in proportion to its weight. For weights {1, 3}, a
        /// draw of 0 picks index 0 and a draw of 1 to 3 picks index 1. A total weight of 0 makes
        /// Range throw.
        /// </summary>
        public int Select<T>(IList<T> total, Func<T,int> scale)
        {
            int totalScale = 0;
            for (int i=0; i<total.Count; i++) {
                totalScale += scale(total[i]);
            }

            int fate = this.Range(0, totalScale);

            totalScale = 0;
            for (int i=0; i<total.Count; i++)
            {
                totalScale += scale(total[i]);
                if (totalScale > fate) 
                {
                    return i;
                }
            }

            return 0;
        }

        /// <summary>
        /// Draws count times with replacement and appends each pick to result; the total weight is
        /// computed once.
        /// </summary>
        public void DuplicateSelect<T>(List<T> result, int count, IList<T> total, Func<T,int> scale) 
        {
            int totalScale = 0;
            for (int i=0; i<total.Count; i++) {
                totalScale += scale(total[i]);
            }

            for (int c=0; c<count; c++)
            {
                int fate = this.Range(0, totalScale);

                int tmp = 0;
                for (int i=0; i<total.Count; i++)
                {
                    tmp += scale(total[i]);
                    if (tmp > fate) 
                    {
                        result.Add(total[i]);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// When count reaches total.Count, every item is added and the whole result list is
        /// shuffled, including any items it already held. Otherwise weighted picks are removed from
        /// a copy so none repeats.
        /// </summary>
        public void NoDuplicateSelect<T>(List<T> result, int count, IList<T> total, Func<T,int> scale) 
        {
            if (count >= total.Count)
            {
                for (int i=0; i<total.Count; i++) result.Add(total[i]);
                this.Shuffle(result);
            }
            else
            {
                var tmpOption = new List<T>(total);
                for (int c=0; c<count; c++)
                {
                    var index = this.Select(tmpOption, scale);
                    result.Add(tmpOption[index]);
                    tmpOption.RemoveAt(index);
                }
            }
        }
    }

}
