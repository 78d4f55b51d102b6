/*
 * Provides axis queries over trees whose nodes expose Elements and Parent: descendants, ancestors,
 * and preceding or following siblings with their subtrees. Every sequence is a lazy iterator, so
 * each enumeration walks the tree again and sees its current shape. Descendant queries recurse
 * between the single-node and collection overloads and yield depth-first pre-order; ancestor
 * queries only follow Parent links upward.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirelio.Nodes
{
    public static class ITreeExtension
    {
        #region Discendant
        /// <summary>
        /// Yields each child and then its subtree, in pre-order; target itself is excluded.
        /// </summary>
        public static IEnumerable<T> Discendant<T>(this T target) where T : ITree<T>
        {
            return target.Elements.DiscendantOrSelf();
        }

        public static IEnumerable<T> DiscendantOrSelf<T>(this T target) where T : ITree<T>
        {
            yield return target;
            foreach (T t in target.Discendant())
            {
                yield return t;
            }
        }
        #endregion

        #region Ancestor
        /// <summary>
        /// Cost grows with the depth of element, because the walk goes upward from element and not
        /// downward from target.
        /// </summary>
        public static bool IsAncestorOrSelfOf<T>(this T target, T element) where T : ILeaf<T>
        {
            return element.AncestorOrSelf().Contains(target);
        }

        public static IEnumerable<T> Ancestor<T>(this T target) where T : ILeaf<T>
        {
            T curElement = target.Parent;
            // A null Parent marks the root, and the root is yielded last.
            while (curElement != null)
            {
                yield return curElement;
                curElement = curElement.Parent;
            }
        }

        public static IEnumerable<T> AncestorOrSelf<T>(this T target) where T : ILeaf<T>
        {
            yield return target;
            foreach (T t in target.Ancestor())
            {
                yield return t;
            }
        }

        #endregion

        #region Preceding
        public static IEnumerable<T> PrecedingSibiling<T>(this T target) where T : ITree<T>
        {
            if (target.Parent == null)
            {
                return Enumerable.Empty<T>();
            }
            // Siblings are matched with Equals; if target is not among its parent's Elements,
            // every sibling is returned.
            return target.Parent.Elements.TakeWhile(a => !a.Equals(target));
        }

        /// <summary>
        /// Only earlier siblings and their subtrees, in document order; ancestors are not included.
        /// </summary>
        public static IEnumerable<T> Preceding<T>(this T target) where T : ITree<T>
        {
            return target.PrecedingSibiling().DiscendantOrSelf();
        }
        #endregion

        #region Following
        public static IEnumerable<T> FollowingSibiling<T>(this T target) where T : ITree<T>
        {
            if (target.Parent == null)
            {
                return Enumerable.Empty<T>();
            }
            // Skip(1) drops target itself; if target is not found among Elements, the result is
            // empty.
            return target.Parent.Elements.SkipWhile(a => !a.Equals(target)).Skip(1);
        }

        public static IEnumerable<T> Following<T>(this T target) where T : ITree<T>
        {
            return target.FollowingSibiling().DiscendantOrSelf();
        }
        #endregion

        #region collection extensions

        /// <summary>
        /// Descendants of each element, without the elements themselves.
        /// </summary>
        public static IEnumerable<T> Discendant<T>(this IEnumerable<T> target) where T : ITree<T>
        {
            foreach (T element in target)
            {
                foreach (T child in element.Discendant())
                {
                    yield return child;
                }
            }
        }

        public static IEnumerable<T> DiscendantOrSelf<T>(this IEnumerable<T> target) where T : ITree<T>
        {
            foreach (T element in target)
            {
                yield return element;
                foreach (T child in element.Discendant())
                {
                    yield return child;
                }
            }
        }
        #endregion
    }
}
