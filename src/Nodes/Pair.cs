/*
 * Holds two values of one type and lazily enumerates pairs drawn from an array.
 */
using System;
using System.Collections.Generic;

namespace Mirelio.Nodes
{
    public class Pair<T>
    {
        public T First;
        public T Second;
    }

    public static class ArrayExtender
    {
        /// <summary>
        /// Yields each pair of positions i &lt; j once: [a, b, c] gives (a, b), (a, c), (b, c).
        /// </summary>
        public static IEnumerable<Pair<T>> EnumCombinations<T>(this T[] source)
        {
            for (int i = 0; i < source.Length; i++)
                for (int j = i + 1; j < source.Length; j++)
                    yield return new Pair<T> { First = source[i], Second = source[j] };
        }

        /// <summary>
        /// Yields ordered pairs of elements not equal under object.Equals: [a, b] gives (a, b) and
        /// (b, a), and equal elements are never paired.
        /// </summary>
        public static IEnumerable<Pair<T>> EnumDispositions<T>(this T[] source)
        {
            foreach (T x in source)
                foreach (T y in source)
                    if (!object.Equals(x, y))
                        yield return new Pair<T> { First = x, Second = y };
        }
    }
}
