/*
 * LINQ-style helpers for joining items into text, checking that all items are present, and
 * comparing sequences element by element with a caller-supplied comparer.
 */
using System.Collections.Generic;
using System.Linq;

namespace System.Extension
{
    public static class EnumerableExtension
    {
        public static string Concat<T>(this IEnumerable<T> source, string separator)
        {
            // The source is enumerated twice, here and below. Example: 1, 2, 3 with separator -
            // gives 1-2-3.
            if (!source.Any())
                return "";

            return source.ToArray().Select(a => a.ToString()).Aggregate((a, b) => a + separator + b);
        }

        public static bool ContainsAll<T>(this IEnumerable<T> source, IEnumerable<T> target)
        {
            // An empty target gives true; each target item costs a scan of source.
            foreach (var item in target)
            {
                if (!source.Contains(item))
                    return false;
            }

            return true;
        }

        public static bool StartsWithSequence<T>(this IEnumerable<T> source, IEnumerable<T> target, Func<T,T,bool> comparer)
        {
            using var thisEnumerator = source.GetEnumerator();
            using var targetEnumerator = target.GetEnumerator();

            // Both enumerators advance together. Running out of target first means every target
            // item matched, so an empty target gives true and a target longer than source fails.
            while (true)
            {
                var thisHasNext = thisEnumerator.MoveNext();
                var targetHasNext = targetEnumerator.MoveNext();

                if (!targetHasNext)
                    return true;

                if (!thisHasNext)
                    return false;

                if (!comparer(thisEnumerator.Current, targetEnumerator.Current))
                    return false;
            }
        }

        public static bool SequenceEqual<T>(this IEnumerable<T> source, IEnumerable<T> target, Func<T, T, bool> comparer)
        {
            using var thisEnumerator = source.GetEnumerator();
            using var targetEnumerator = target.GetEnumerator();

            while (true)
            {
                var thisHasNext = thisEnumerator.MoveNext();
                var targetHasNext = targetEnumerator.MoveNext();

                // Different lengths give false, and two empty sequences give true.
                if (thisHasNext != targetHasNext)
                    return false;

                if (!thisHasNext)
                    break;

                if (!comparer(thisEnumerator.Current, targetEnumerator.Current))
                    return false;
            }

            return true;
        }
    }
}
