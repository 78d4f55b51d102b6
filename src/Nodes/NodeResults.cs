/*
 * Holds query results either as a mix of nodes and plain values or as a node sequence alone.
 * NodeMixedResult flattens whatever is appended, descending into nested results and into
 * collections other than strings, and tracks whether every item is a node. Its node view is built
 * on the first call to Nodes, with plain values wrapped through ConstantNode.Create, and after
 * that later appends keep the view in step. NodeMultipleResult wraps an existing sequence lazily
 * and drops nulls.
 */
using Mirelio.Nodes;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Mirelio.Nodes
{
    public class NodeMixedResult : INodeResult, IValueProvider, IEnumerable
    {
        #region Initialize
        protected List<object> _result;
        protected List<INode> _resultNodesList;
        /// <summary>
        /// Null until Nodes is first called; from then on Append also adds to _resultNodesList.
        /// </summary>
        protected IEnumerable<INode> _resultNodes;

        /// <summary>
        /// Stays true only while every stored item is an INode; an empty result therefore counts as
        /// nodes only.
        /// </summary>
        protected bool _containsOnlyNodes;

        public NodeMixedResult()
        {
            _result = new List<object>();
            _containsOnlyNodes = true;
        }

        public NodeMixedResult(object value) : this()
        {
            Append(value);
        }

        public void Append(object item)
        {
            // Nulls are ignored, so they never appear in Items or Nodes.
            if (item == null)
            {
                return;
            }
            // The order of checks matters: a nested mixed result contributes its raw items, so
            // plain values stay plain; any other INodeResult contributes its nodes; other
            // collections are flattened item by item, except strings, which are IEnumerable of
            // char.
            NodeMixedResult mixed = item as NodeMixedResult;
            if (mixed != null)
            {
                this.Append(mixed._result);
                return;
            }
            INodeResult nodeResult = item as INodeResult;
            if (nodeResult != null)
            {
                this.Append(nodeResult.Nodes());
                return;
            }
            IEnumerable collection = item as IEnumerable;
            if (collection != null && !(collection is string))
            {
                foreach (object value in collection)
                {
                    this.Append(value);
                }
                return;
            }
            _result.Add(item);
            if (!(item is INode))
            {
                _containsOnlyNodes = false;
            }
            // Keeps the node view built by Nodes in step with new items.
            if (_resultNodes != null)
            {
                AppendNodes(item);
            }
        }


        /// <summary>
        /// Plain values are wrapped through ConstantNode.Create, so the value 5 becomes a constant
        /// node named Integer.
        /// </summary>
        private void AppendNodes(object item)
        {
            if (item == null)
            {
                return;
            }
            IEnumerable collection = item as IEnumerable;
            if (collection != null && !(collection is string))
            {
                foreach (object value in collection)
                {
                    this.AppendNodes(value);
                }
                return;
            }
            INodeResult nodeResult = item as INodeResult;
            if (nodeResult != null)
            {
                this.AppendNodes(nodeResult.Nodes());
                return;
            }
            INode node = item as INode;
            if (node != null)
            {
                _resultNodesList.Add(node);
                return;
            }
            _resultNodesList.Add(ConstantNode.Create(item));
        }
        #endregion

        #region INodeResult Members

        public INode SingleNode()
        {
            // Exactly one node is required; zero or several nodes give null instead of an
            // exception.
            if (Nodes().CountMaxTwo() != 1)
            {
                return null;
            }
            return Nodes().First();
        }

        public IEnumerable<INode> Nodes()
        {
            if (_resultNodes == null)
            {
                if (_containsOnlyNodes)
                {
                    // A list of its own, so later appends reach it through AppendNodes.
                    _resultNodes = _resultNodesList = _result.Cast<INode>().ToList();
                }
                else
                {
                    // Mixed items are converted one by one, with plain values becoming constant
                    // nodes.
                    _resultNodesList = new List<INode>();
                    foreach (object item in _result)
                    {
                        AppendNodes(item);
                    }
                    _resultNodes = _resultNodesList;
                }
            }            
            return _resultNodes;
        }

        public IList<object> Items()
        {
            return _result;
        }

        /// <summary>
        /// For INode the converted node view is returned, so plain values appear as constant nodes;
        /// for any other T, only stored items of that type are returned.
        /// </summary>
        public IEnumerable<T> Items<T>()
        {
            if (typeof(T) == typeof(INode))
            {
                return (IEnumerable<T>)this.Nodes();
            }
            return _result.OfType<T>();
        }

        /// <summary>
        /// requiredType is ignored: no items give null, one item gives that item, and several give
        /// the live item list.
        /// </summary>
        public object Value(Type requiredType)
        {
            if (_result.Count == 0)
            {
                return null;
            }
            if (_result.Count == 1)
            {
                return _result[0];
            }
            return _result;
        }

        /// <summary>
        /// Returns true if the result contains at most one item or
        /// if it contains only objects of type INode.
        /// </summary>
        public bool HasSingleValue
        {
            get { return _result.Count <= 1 || _containsOnlyNodes; }
        }

        public bool IsEmpty
        {
            get 
            {
                // True when nothing non-null has been appended.
                return _result == null || _result.Count == 0;
            }
        }

        public bool HasOnlyNodes
        {
            get { return _containsOnlyNodes; }
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            // Enumerates the raw items, not the node view.
            return _result.GetEnumerator();
        }

        #endregion
    }

    public class NodeMultipleResult : INodeResult, IValueProvider, IEnumerable<INode>
    {
        protected IEnumerable<INode> _nodes;
        public NodeMultipleResult(IEnumerable<INode> nodes)
        {
            if (nodes == null)
            {
                throw new ArgumentException("'nodes' cannot be null", "nodes");
            }
            // The filter is lazy, so the source is read anew on every enumeration and nulls are
            // skipped each time.
            this._nodes = nodes.Where(a => a != null);
        }

        #region INodeResult Members

        public IEnumerable<INode> Nodes()
        {
            return _nodes;
        }

        public INode SingleNode()
        {
            // Single throws on zero or several nodes, unlike NodeMixedResult.SingleNode, which
            // returns null.
            return _nodes.Single();
        }

        public object Value(Type requiredType)
        {
            // Only types the filtered sequence can be assigned to, such as IEnumerable<INode> or
            // object, are accepted; any other type throws NotSupportedException.
            if (requiredType != null && !requiredType.IsAssignableFrom(_nodes.GetType()))
            {
                throw new NotSupportedException();
            }            
            return _nodes.NullOneOrMany();
        }

        public bool HasSingleValue
        {
            get { return _nodes.CountMaxTwo() <= 1; }
        }
        #endregion

        #region IEnumerable<INode> Members

        public IEnumerator<INode> GetEnumerator()
        {
            return _nodes.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _nodes.GetEnumerator();
        }

        #endregion

        public bool IsEmpty
        {
            // Any stops at the first non-null node.
            get { return (_nodes == null || !_nodes.Any()); }
        }

        public bool HasOnlyNodes
        {
            get { return true; }
        }
    }
}
