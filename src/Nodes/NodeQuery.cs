using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Extension;

namespace Mirelio.Nodes
{
    /// <summary>
    /// Provides extension methods for the INode framework</summary>
    public static class NodeQuery
    {
        /// <summary>
        /// Returns null for null input, the source itself when it already is an IList, a copied
        /// list for any other non-string enumerable, and a one-element array otherwise.
        /// </summary>
        public static IList ExtractList(this object source)
        {
            if (source == null)
                return null;

            // Source already implements IList
            {
                IList result = source as IList;
                if (result != null)
                    return result;
            }

            // Enumerable
            {
                IEnumerable lst = source as IEnumerable;
                // Strings are enumerable as chars but are treated as single values here.
                if (lst != null && !(source is string))
                {
                    List<object> result = new List<object>();
                    foreach(object obj in lst)
                       result.Add(obj);
                    return result;
                }
            }
            
            // Not Enumerable
            return new object[]{ source };
        }

        /// <summary>
        /// Same rules as the non-generic overload; a sequence whose items are not T fails at the
        /// Cast with an InvalidCastException.
        /// </summary>
        public static IList<T> ExtractList<T>(this object source)
        {
            if (source == null)
                return null;

            // Source already implements IList
            {
                IList<T> result = source as IList<T>;
                if (result != null)
                    return result;
            }

            // Enumerable
            {
                IEnumerable<T> lst = source as IEnumerable<T>;
                if (lst != null && !(source is string))
                    return lst.ToArray();
            }
            
            // Enumerable
            {
                IEnumerable lst = source as IEnumerable;
                if (lst != null && !(source is string))
                    return lst.Cast<T>().ToArray();
            }
            
            // Not Enumerable
            return new T[] { (T)source };
        }

        /// <summary>
        /// Flattens nested enumerables depth first into one list; for example, { 1, { 2, { 3 } },
        /// "ab" } gives { 1, 2, 3, "ab" }.
        /// </summary>
        public static IList ExtractAndLinearizeList(this object source)
        {
            ArrayList result = new ArrayList();
            ExtractAndLinearizeList(source, result);
            return result;
        }

        private static void ExtractAndLinearizeList(this object source, ArrayList result)
        {
            // Null items, including nulls nested inside enumerables, are dropped rather than
            // added.
            if (source == null)
                return;

            // Enumerable
            {
                IEnumerable lst = source as IEnumerable;
                if (lst != null && !(source is string))
                {
                    foreach (object obj in lst)
                        obj.ExtractAndLinearizeList(result);
                }
                else
                    result.Add(source);
            }
        }

        /// <summary>
        /// Stops enumerating at the second item, so the result is only ever 0, 1 or 2; this keeps
        /// lazy or long sequences cheap to classify.
        /// </summary>
        public static int CountMaxTwo(this IEnumerable source)
        {
            if (source == null)
                return 0;

            int count = 0;
            foreach (object obj in source)
                if (++count > 1)
                    return count;
            return count;
        }

        public static object FirstObject(this IEnumerable source)
        {
            foreach (object val in source)
                return val;
            return null;
        }

        /// <summary>
        /// Returns null for no items, the item itself for one, and a list for more, so callers can
        /// treat a single match as a plain value.
        /// </summary>
        public static object NullOneOrMany(this IEnumerable source)
        {
            // Get count
            int count = 0;
            // ICollection gives the count without enumerating; other sources are enumerated up to
            // two items, and again by FirstObject or ExtractList, so lazy sources run more than
            // once.
            ICollection collection = source as ICollection;
            if (collection != null)
                count = collection.Count;
            else
                count = CountMaxTwo(source);

            // Result
            if (count == 0)
                return null;
            else if (count == 1)
                return source.FirstObject();
            else
                return source.ExtractList();
        }

        public static object NullOneOrMany<T>(this IEnumerable<T> source)
        {
            // Get count
            int count = 0;
            ICollection collection = source as ICollection;
            if (collection != null)
                count = collection.Count;
            else
                count = CountMaxTwo(source);

            // Result
            if (count == 0)
                return null;
            else if (count == 1)
                return source.First();
            else
                return source.ExtractList<T>();
        }

        #region Sources

        /// <summary>
        /// Get parent nodes set</summary>
        /// <param name="source">Context nodes from whom parents are obtained</param>
        public static IEnumerable<INode> Parent(this IEnumerable<INode> source)
        {
            // The HashSet keeps each parent once even when several source nodes share it; the
            // order of the returned parents is not guaranteed.
            HashSet<INode> parents = new HashSet<INode>();
            foreach (INode node in source)
                if (node.Parent != null && !parents.Contains(node.Parent))
                    parents.Add(node.Parent);
            return parents;
        }

        /// <summary>
        /// Converts node values to an single result</summary>
        /// <param name="source">Nodes to apply getting value operation</param>
        /// <returns>Node result container</returns>
        public static INodeResult Value(this IEnumerable<INode> source)
        {
            // Values are appended in source order into one mixed result.
            NodeMixedResult result = new NodeMixedResult();
            foreach (INode node in source)
                result.Append(node.Value);
            return result;
        }

        #endregion

        #region Iterators

        /// <summary>
        /// Enumerates child nodes</summary>
        /// <param name="source">Context nodes to be iterated to read child nodes</param>
        /// <returns>Enumerable object</returns>
        public static IEnumerable<INode> ChildNodes(this IEnumerable<INode> source)
        {
            // These iterators are lazy, so the source and child lists are read only when the
            // result is enumerated.
            foreach (INode node in source)
                foreach (INode childNode in node.ChildNodes(null, null))
                    yield return childNode;
        }

        /// <summary>
        /// Enumerates child nodes</summary>
        /// <param name="source">Context nodes to be iterated to read child nodes</param>
        /// <param name="name">Name to look for on child nodes</param>
        /// <returns>Enumerable object</returns>
        public static IEnumerable<INode> ChildNodes(this IEnumerable<INode> source, string name)
        {
            foreach (INode node in source)
                foreach (INode childNode in node.ChildNodes(name, null))
                    yield return childNode;
        }
        
        /// <summary>
        /// Enumerates child nodes</summary>
        /// <param name="source">Context nodes to be iterated to read child nodes</param>
        /// <param name="name">Name to look for on child nodes</param>
        /// <param name="typeNames">Node types that must be satisfied grouped as logical and</param>
        /// <returns>Enumerable object</returns>
        public static IEnumerable<INode> ChildNodes(this IEnumerable<INode> source, string name, params string[] typeNames)
        {
            foreach (INode node in source)
                foreach (INode childNode in node.ChildNodes(name, typeNames))
                    yield return childNode;
        }

        /// <summary>
        /// Enumerates child nodes</summary>
        /// <param name="source">Context nodes to be iterated to read child nodes</param>
        /// <param name="typeNames">Node type names fo which node is instance of</param>
        /// <returns>Enumerable object that provides an enumerator over child nodes 
        /// that satisfy the type amongst all of type names</returns>
        public static IEnumerable<INode> ChildNodesOfType(this IEnumerable<INode> source, params string[] typeNames)
        {
            foreach (INode node in source)
                foreach (INode childNode in node.ChildNodes(null, typeNames))
                    yield return childNode;
        }

        /// <summary>
        /// Creates child instances AST if a node does not have it</summary>
        /// <param name="source">Child node to create its instances</param>
        /// <param name="arguments">Arguments to pass into instanciability method</param>
        /// <returns>Child instances AST</returns>
        public static IEnumerable<INode> CreateInstance(this IEnumerable<INode> source, params object[] arguments)
        {
            List<INode> result = new List<INode>();
            // Nodes that are not IInstanciableNode are passed through unchanged, so the result has
            // one entry per source node.
            foreach (INode node in source)
                result.Add(node.CreateInstance(arguments));
            return result;
        }

        public static INode CreateInstance(this INode source, object[] arguments)
        {
            IInstanciableNode instanciableNode = source as IInstanciableNode;
            if (instanciableNode != null)
                return instanciableNode.CreateInstance(arguments);

            return source;
        }

        #endregion

        #region Convertions

        /// <summary>
        /// Null gives an empty mixed result rather than null, so callers never need a null check.
        /// </summary>
        public static INodeResult ToResult(this INode source)
        {
            if (source == null)
                return new NodeMixedResult();
            return new NodeSingleResult(source);
        }

        public static INodeResult ToResult(this IEnumerable<INode> source)
        {
            if (source == null)
                return new NodeMixedResult();

            // Nulls are filtered out lazily; CountMaxTwo, First and NodeMultipleResult may each
            // enumerate the source again.
            source = source.Where(a => a != null);

            // Exactly one non-null node gives a single result; zero or two or more give a multiple
            // result.
            if (source.CountMaxTwo() == 1)
                return new NodeSingleResult(source.First());

            return new NodeMultipleResult(source);
        }

        #endregion

        #region Filters

        /// <summary>
        /// Recieves node sets and returns a set filtered by name</summary>
        /// <param name="source">Node set to be filtered by name</param>
        /// <param name="name">Name to look for among all nodes</param>
        /// <returns>Returns node set that satisfies name</returns>
        public static IEnumerable<T> WithName<T>(this IEnumerable<T> source, string name)
            where T : INode
        {
            return source.Where(a => a.Name == name);
        }

        /// <summary>
        /// Gets a node set with nodes that either their names or any of their types
        /// is equal to typeName</summary>
        /// <param name="source">Apply filter on this node set</param>
        /// <param name="typeName">Node set returned will only contain node whose names or
        /// any of their type names are equal to this name</param>
        /// <returns>This method does not entirely execute until a loop, enumerate or select
        /// operation is executted on the returned result.</returns>
        public static IEnumerable<T> OfType<T>(this IEnumerable<T> source, string typeName)
            where T : INode
        {
            return source.Where(a => a.Is(typeName));
        }

        public static IEnumerable<T> NotOfType<T>(this IEnumerable<T> source, string typeName)
            where T : INode
        {
            return source.Where(a => !a.Is(typeName));
        }

        #endregion

        #region Extensions

        /// <summary>
        /// Returns 0 when the node's own name matches, the Level of the first type with that name,
        /// or -1 when neither matches.
        /// </summary>
        public static int TypeLevel(this INode source, string typeName)
        {
            if (source.Name == typeName)
                return 0;
            var type = source.Types().FirstOrDefault(a => a.Name == typeName);
            if (type != null)
                return type.Level;
            return -1;
        }

        public static bool Is(this INode source, string typeName)
        {
            // A node counts as being of a type when its own name equals the type name, not only
            // when one of its Types matches.
            return source.Name == typeName || source.Types().Any(a => a.Name == typeName);
        }

        public static bool IsAnyOf(this INode source, params string[] typeNames)
        {
            // With an empty array IsAnyOf is false and IsAll is true.
            return typeNames.Any(a => Is(source, a));
        }

        public static bool IsAll(this INode source, params string[] typeNames)
        {
            return typeNames.All(a => Is(source, a));
        }

        public static bool IsOfNameAndAllTypes(this INode source, string name, params string[] typeNames)
        {
            // A null or empty name and a null or empty type list each match any node.
            return (string.IsNullOrEmpty(name) || source.Name == name) &&
                   (typeNames == null || typeNames.Length == 0 || IsAll(source, typeNames));
        }

        public static IEnumerable<INode> ChildNodesOfType(this INode source, params string[] typeNames)
        {
            return source.ChildNodes(null, typeNames);
        }

        public static INode Child(this INode source, string name)
        {
            return ChildNodes(source, name).FirstOrDefault();
        }

        public static IEnumerable<INode> ChildNodes(this INode source)
        {
            return source.ChildNodes(null, null);
        }

        public static IEnumerable<INode> ChildNodes(this INode source, string name)
        {
            return source.ChildNodes(name, null);
        }

        public static void AppendChild(this INode source, INode childNode)
        {
            source.AppendChild(childNode, NodeParentDisposition.UseDeafault);
        }

        public static void AppendChild(this INode source, IEnumerable<INode> childNodes)
        {
            foreach (INode childNode in childNodes)
                source.AppendChild(childNode, NodeParentDisposition.UseDeafault);
        }

        /// <summary>
        /// Builds the path from the root down, separated by backslashes; unnamed nodes are skipped,
        /// so root "A", an unnamed node and leaf "C" give "A\C".
        /// </summary>
        public static string Path(this INode source)
        {
            StringBuilder result = new StringBuilder();
            for (INode node = source; node != null; node = node.Parent)
            {
                if (!string.IsNullOrEmpty(node.Name))
                {
                    if (result.Length > 0)
                        result.Insert(0, '\\');
                    result.Insert(0, node.Name);
                }
            }
            return result.ToString();
        }

        public static INode Root(this INode source)
        {
            INode node = source;
            // Throws when source is null; the loop ends at the first node without a parent.
            while (node.Parent != null)
                node = node.Parent;
            return node;
        }

        /// <summary>
        /// Ancestors Axis; see http://www.w3.org/TR/xpath20/#dt-ancestor</summary>
        public static IEnumerable<INode> Ancestors(this INode source)
        {
            // The source node itself is not included; AncestorsOrSelf prepends it.
            INode curNode = source.Parent;
            while (curNode != null)
            {
                yield return curNode;
                curNode = curNode.Parent;
            }
        }

        public static IEnumerable<INode> AncestorsOrSelf(this INode source)
        {
            return SingleEnumerable.Create<INode>(source).Concat(source.Ancestors());
        }
        
        #endregion
    }
}
