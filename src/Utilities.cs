/*
 * Small helpers of the namespace PELTELOR.ElreVia.Utilities that the plot code calls: a list type
 * and lazy sequence functions.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.Utilities
{
    /// <summary>
    /// A list that is filled with Add and read with foreach.
    /// </summary>
    public class LList<T> : List<T>
    {
    }

    public static class Fun
    {
        /// <summary>
        /// The elements of seq for which pred holds, in their order; evaluated lazily.
        /// </summary>
        public static IEnumerable<T> Filter<T>(Func<T, bool> pred, IEnumerable<T> seq)
        {
            return seq.Where(pred);
        }

        /// <summary>
        /// The elements of list from the last to the first.
        /// </summary>
        public static IEnumerable<T> Reversed<T>(IList<T> list)
        {
            return Enumerable.Reverse(list);
        }

        /// <summary>
        /// The elements of first, then those of second; lazy, so second may be endless.
        /// </summary>
        public static IEnumerable<T> Join<T>(IEnumerable<T> first, IEnumerable<T> second)
        {
            return first.Concat(second);
        }
    }
}
