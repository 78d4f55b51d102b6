/*
 * Wraps exactly one non-null node as a node result, so a single node can be enumerated and asked
 * for its value like any other result.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Mirelio.Nodes
{
    public class NodeSingleResult :
        INodeResult,
        IValueProvider
    {
        protected INode[] _node;

        public NodeSingleResult(INode node)
        {
            if (node == null)
                throw new ArgumentException("'node' cannot be null", "node");
            // Kept in a one-element array so Nodes and both enumerators can hand out the array
            // directly.
            _node = new INode[1] { node };
        }

        #region INodeResult Members

        public IEnumerable<INode> Nodes()
        {
            return _node;
        }

        public INode SingleNode()
        {
            return _node[0];
        }

        #endregion

        #region IValueProvider Members

        public object Value(Type requiredType)
        {
            // A null requiredType accepts anything; otherwise the node's runtime type must be
            // assignable to it, or NotSupportedException is thrown. The node itself is returned,
            // not its Value.
            if (requiredType != null && !requiredType.IsAssignableFrom(_node[0].GetType()))
                throw new NotSupportedException();

            return _node[0];
        }

        public bool HasSingleValue 
        {
            get { return true; }
        }

        #endregion

        #region IEnumerable<INode> Members

        public IEnumerator<INode> GetEnumerator()
        {
            return _node.Cast<INode>().GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _node.GetEnumerator();
        }
        
        #endregion

        #region INodeResult Members


        public bool IsEmpty 
        {
            get { return _node == null; }
        }

        public bool HasOnlyNodes 
        {
            get { return true; }
        }

        #endregion
    }
}
