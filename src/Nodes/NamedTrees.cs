/*
 * Builds generic trees whose nodes hold a value and an optional type name, with the child
 * collection keeping each child's parent link in step with insert, remove, set and clear. Children
 * are reached through Nodes, which creates the collection on first use, while Elements, Parent and
 * the value indexer work on node values. ToString draws the tree as text with box-drawing
 * connectors, one node per line.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;

namespace Mirelio.Nodes
{
    public class TreeNodeCollection<T> : Collection<TreeNode<T>>
    {
        protected TreeNode<T> _owner;

        public TreeNodeCollection(TreeNode<T> owner)
        {
            _owner = owner;
        }

        protected override void InsertItem(int index, TreeNode<T> item)
        {
            item._parent = _owner;
            base.InsertItem(index, item);
        }

        protected override void RemoveItem(int index)
        {
            this[index]._parent = null;
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            foreach (TreeNode<T> node in this)
                node._parent = null;
            base.ClearItems();
        }

        /// <summary>
        /// The replaced node loses its parent link and the new one gets the owner, so nodes taken
        /// out of the collection no longer point back to it.
        /// </summary>
        protected override void SetItem(int index, TreeNode<T> item)
        {
            this[index]._parent = null;
            item._parent = _owner;
            base.SetItem(index, item);
        }
    }

    public class TreeNode<T> :
        ITree<TreeNode<T>>,
        ILeaf<TreeNode<T>>,
        IFormattable
    {
        /// <summary>
        /// Set by TreeNodeCollection when the node is added to or removed from a child list; null
        /// marks a root.
        /// </summary>
        protected internal TreeNode<T> _parent;
        protected TreeNodeCollection<T> _elements;
        public string NodeType;
        public T Value;

        public TreeNode() { }

        public TreeNode(T value)
        {
            Value = value;
        }

        public TreeNode(T value, string nodeType)
        {
            Value = value;
            NodeType = nodeType;
        }

        /// <summary>
        /// Lets a node stand in for its value and a value become a new parentless node, so values
        /// can be added to Nodes directly.
        /// </summary>
        public static implicit operator T(TreeNode<T> node)
        {
            return node.Value;
        }

        public static implicit operator TreeNode<T>(T value)
        {
            return new TreeNode<T>(value);
        }

        public TreeNode<T> this[T value]
        {
            get
            {
                if (_elements == null)
                    throw new Exception("Tree node has not child nodes.");
                // Single throws when no child or more than one child has an equal value; values
                // are compared with object.Equals.
                return _elements.Single(a => object.Equals(a.Value, value));
            }
        }

        public bool IsRoot
        {
            get { return _parent == null; }
        }

        public bool HasElements
        {
            // False both when no child collection exists yet and when it is empty.
            get { return _elements != null && _elements.Any(); }
        }

        /// <summary>
        /// Gives the parent's value, or default(T) at a root; ParentNode gives the parent node
        /// itself.
        /// </summary>
        public T Parent
        {
            get { return _parent == null ? default(T) : _parent.Value; }
        }

        public IEnumerable<T> Elements
        {
            get { return _elements == null ? Enumerable.Empty<T>() : _elements.Select(a => a.Value); }
        }

        public TreeNodeCollection<T> Nodes
        {
            get
            {
                if (_elements == null)
                    _elements = new TreeNodeCollection<T>(this);
                return _elements;
            }
        }

        public TreeNode<T> ParentNode
        {
            get { return _parent; }
        }

        #region ITree<TreeNode<T>> Members

        /// <summary>
        /// These explicit interface versions expose child and parent nodes rather than their
        /// values.
        /// </summary>
        IEnumerable<TreeNode<T>> ITree<TreeNode<T>>.Elements
        {
            get { return _elements == null ? Enumerable.Empty<TreeNode<T>>() : _elements; }
        }

        #endregion

        #region ILeaf<TreeNode<T>> Members

        TreeNode<T> ILeaf<TreeNode<T>>.Parent
        {
            get { return _parent; }
        }

        #endregion

        public sealed override string ToString()
        {
            return ToString("I ", null);
        }

        public string ToString(string format)
        {
            return ToString(format, null);
        }

        public string ToString(string format, IFormatProvider formatProvider)
        {
            char indentChar = ' ';
            if (format != null && format.StartsWith("I") && format.Length == 2)
            {
                indentChar = format[1];
            }

            StringBuilder result = new StringBuilder();
            ToString(result, indentChar, false, 0);
            return result.ToString();
        }

        /// <summary>
        /// Each line gets level - 1 "│  " segments, then └── for the last child or ├── otherwise,
        /// and the root gets none. A root A with children B and C, where C has child D, prints A,
        /// ├──B, └──C and │  └──D on four lines.
        /// </summary>
        protected void ToString(StringBuilder result, char indentChar, bool lastItem, int level)
        {
            if (level > 0)
            {
                for (int i = 0; i < level - 1; i++)
                {
                    result.Append("│  ");
                }

                if (lastItem)
                {
                    result.Append("└──");
                }
                else
                {
                    result.Append("├──");
                }
            }
            result.AppendLine(Value == null ? "<null>" : Value.ToString());

            if (HasElements)
            {
                for (int i = 0; i < _elements.Count; i++)
                {
                    _elements[i].ToString(result, indentChar, i == _elements.Count - 1, level + 1);
                }
            }
        }
    }
}
