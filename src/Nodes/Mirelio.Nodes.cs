/*
 * Implements tree nodes, each with a name, a set of typed tags, a value and child nodes. BaseNode
 * loads its value, types and children lazily through overridable Load methods, and bit flags in
 * _state make each loader run at most once; NameContentNode and NameValueNode set those flags
 * ahead of time for content they are given. ConstantNode wraps one value, infers a type name from
 * its runtime type and can convert the value to a requested type. GenericNode is a mutable
 * container that collects children through AppendChild and may become their parent.
 */
using Talnovia.ServiceModel;
using System;
using System.Collections.Generic;
using System.Extension;
using System.Linq;
using System.Text;

#region common

namespace Mirelio.Nodes
{
    #region common

    public class NodeComponentEnvironment
    {
    }

    public abstract class BaseNode : ServiceObject, INode
    {
        /// <summary>
        /// Bit flags recording which lazy parts of a node are already loaded; they are combined in
        /// _state.
        /// </summary>
        [Flags]
        protected enum NodeState
        {
            None = 0,
            ValueLoaded = 0x01,
            ChildNodesLoaded = 0x02,
            TypesLoded = 0x04,
        }

        protected NodeState _state;

        protected INode _parent;
        protected NodeType[] _types;
        /// <summary>
        /// Filled by LoadChildNodes on the first ChildNodes call or set by a subclass; it may be a
        /// lazy sequence, which is then enumerated anew on every query.
        /// </summary>
        protected IEnumerable<INode> _childNodes;
        
        protected object _value;

        #region INode Members

        public abstract string Name { get; }

        public virtual INode Parent
        {
            get { return _parent; }
            set { _parent = value; }
        }

        public virtual IEnumerable<INode> ChildNodes(string name, string[] types)
        {
            if ((_state & NodeState.ChildNodesLoaded) == 0)
            {
                // The flag is set before the loader runs, so the loader is called at most once,
                // even if it throws.
                _state |= NodeState.ChildNodesLoaded;
                _childNodes = LoadChildNodes();
            }
            // Each call filters the cached children again by the given name and types.
            return _childNodes.Where(a => a.IsOfNameAndAllTypes(name, types));
        }

        public IEnumerable<NodeType> Types()
        {
            if ((_state & NodeState.TypesLoded) == 0)
            {
                _state |= NodeState.TypesLoded;
                // Copied to an array once, so the types stay fixed after the first call.
                _types = LoadTypes().ToArray();
            }
            return _types;
        }

        public virtual object Value
        {
            get
            {
                if ((_state & NodeState.ValueLoaded) == 0)
                {
                    _state |= NodeState.ValueLoaded;
                    // A null returned by LoadValue is cached as well, because the flag, not the
                    // value, records that loading happened.
                    _value = LoadValue();
                }
                return _value;
            }
            set
            {
                // Setting the value marks it loaded, so a later read keeps the assigned value.
                _state |= NodeState.ValueLoaded;
                _value = value;
            }
        }

        /// <summary>
        /// Children can only be added if a subclass overrides this.
        /// </summary>
        public virtual void AppendChild(INode node, NodeParentDisposition parentDisposition)
        {
            throw new NotSupportedException();
        }
        #endregion

        protected virtual object LoadValue()
        {
            return null;
        }

        /// <summary>
        /// By default a node has a single level-0 type named after itself.
        /// </summary>
        protected virtual IEnumerable<NodeType> LoadTypes()
        {
            return new NodeType[] {
                    new NodeType() { Level = 0, Name = this.Name }
                    };
        }

        protected virtual IEnumerable<INode> LoadChildNodes()
        {
            return Enumerable.Empty<INode>();
        }
    }

    /// <summary>
    /// Leaf node holding one value; when no name is given, its name and types are derived from the
    /// value's runtime type on first use.
    /// </summary>
    public class ConstantNode : ServiceObject, INode, IValueProvider
    {
        protected object _value;
        protected INode _parent;
        protected NodeType[] _types;
        protected string _name;
        protected bool _typesLoaded;

        public ConstantNode(object value)
        {
            // An empty name makes Name and Types infer one from the value later.
            _name = string.Empty;
            this.Value = value;
        }

        public ConstantNode(object value, string name)
        {
            _name = name;
            this.Value = value;
        }

        #region INode Members

        public string Name
        {
            get
            {
                // If the value's type is not recognised, _name stays empty and inference runs
                // again on every read.
                if (string.IsNullOrEmpty(_name))
                {
                    LoadName();
                }
                return _name;
            }
        }

        public INode Parent
        {
            get
            {
                return _parent;
            }
            set
            {
                _parent = value;
            }
        }

        public IEnumerable<INode> ChildNodes(string name, string[] types)
        {
            return Enumerable.Empty<INode>();
        }

        public IEnumerable<NodeType> Types()
        {
            // Loading types may also set _name, through LoadName.
            if (!_typesLoaded)
            {
                LoadTypes();
            }
            _typesLoaded = true;
            return _types;
        }

        public virtual object Value
        {
            get { return _value; }
            set
            {
                _value = value;
            }
        }

        public void AppendChild(INode node, NodeParentDisposition parentDisposition)
        {
            throw new NotSupportedException();
        }

        #endregion

        #region IValueProvider Members

        object IValueProvider.Value(Type requiredType)
        {
            // Converts only when the stored value is not already assignable: nested value
            // providers are unwrapped first, then IConvertible values go through
            // Convert.ChangeType, which throws when no conversion exists; a stored "42" requested
            // as int returns 42.
            if (requiredType != null && _value != null && !requiredType.IsAssignableFrom(_value.GetType()))
            {
                object result = _value;
                while (result is IValueProvider)
                {
                    result = ((IValueProvider)result).Value(requiredType);
                }
                if (result is IConvertible)
                {
                    return Convert.ChangeType(result, requiredType);
                }
                return result;
            }
            return _value;
        }
        #endregion

        #region Object Overrides

        /// <summary>
        /// Name "x" with value 5 gives "x = 5"; an unnamed null gives "&lt;null&gt;".
        /// </summary>
        public override string ToString()
        {
            StringBuilder toStr = new StringBuilder();
            if (!string.IsNullOrEmpty(_name))
            {
                toStr.Append(_name).Append(" = ");
            }
            if (_value == null)
            {
                toStr.Append("<null>");
            }
            else
            {
                toStr.Append(_value);
            }
            return toStr.ToString();            
        }
        #endregion

        protected virtual void LoadTypes()
        {
            LoadName();
        }

        /// <summary>
        /// A set name becomes the single level-0 type; otherwise the value 3.5 gives the name Real
        /// and one Real type, while an unrecognised value gets an empty type array and no name.
        /// </summary>
        protected void LoadName()
        {
            if (!string.IsNullOrEmpty(_name))
            {
                _types = new NodeType[] {
                    new NodeType() { Level = 0, Name = this.Name }
                    };
                return;
            }

            string name = null;
            if (_value is string || _value is char)
            {
                name = "String";
            }
            else if (_value is short || _value is int || _value is long || _value is byte || _value is ushort || _value is uint || _value is ulong || _value is sbyte)
            {
                name = "Integer";
            }
            else if (_value is decimal || _value is float || _value is double)
            {
                name = "Real";
            }
            else if (_value is bool)
            {
                name = "Boolean";
            }
            else if (_value is TextOutCommand)
            {
                name = "OutCommand";
            }

            if (name != null)
            {
                _types = new NodeType[] { new NodeType() { Level = 0, Name = name} };
                _name = name;
                return;
            }
            _types = new NodeType[0];
        }

        /// <summary>
        /// Used by NodeMixedResult to wrap plain values as nodes; because it is a public static
        /// field, replacing it changes how every such caller wraps values.
        /// </summary>
        public static Func<object, ConstantNode> Create = new Func<object, ConstantNode>((object obj) => { return new ConstantNode(obj); });
    }

    /// <summary>
    /// Mutable node that gets its children through AppendChild; its value falls back to the child
    /// list when no value is set.
    /// </summary>
    public class GenericNode : ServiceObject, INode
    {
        /// <summary>
        /// Null until the first AppendChild; ChildNodes treats null as having no children.
        /// </summary>
        protected List<INode> _childNodes;
        protected string _name;
        protected NodeType[] _types;
        protected object _value;

        /// <summary>
        /// Applied by AppendChild when a child is appended with NodeParentDisposition.UseDeafault.
        /// </summary>
        protected NodeParentDisposition _childrenParentDisposition;
        #region Initialize
        public GenericNode(string name, NodeParentDisposition childrenParentDisposition)
        {
            _name = name;
            _childrenParentDisposition = childrenParentDisposition;
        }

        public GenericNode(string name, IEnumerable<NodeType> types, object value, NodeParentDisposition childrenParentDisposition)
        {
            _name = name;
            _types = types.ToArray();
            _value = value;
            _childrenParentDisposition = childrenParentDisposition;
        }
        #endregion

        #region INode Members

        public string Name
        {
            get { return _name; }
        }

        public INode Parent
        {
            get;
            set;
        }

        public IEnumerable<INode> ChildNodes(string name, string[] types)
        {
            if (_childNodes == null)
            {
                return Enumerable.Empty<INode>();
            }
            IEnumerable<INode> iter = _childNodes;
            if (!string.IsNullOrEmpty(name))
            {
                // Names are compared exactly and ordinally; a null or empty name matches every
                // child.
                iter = iter.Where(a => a.Name == name);
            }
            if (types != null && types.Length > 0)
            {
                // A child matches only if its type names include every requested type.
                iter = iter.Where(a => a.Types().Select(b => b.Name).ContainsAll(types));
            }
            return iter;
        }

        public IEnumerable<NodeType> Types()
        {
            // Without explicit types, the node's name becomes its single level-0 type and is
            // cached; with no name either, the result is empty.
            if (_types == null && !string.IsNullOrEmpty(_name))
            {
                _types = new NodeType[] {
                        new NodeType() { Name = _name, Level = 0 }
                    };
            }
            if (_types != null)
            {
                return _types;
            }
            return Enumerable.Empty<NodeType>();
        }

        public void AppendChild(INode node, NodeParentDisposition parentDispositon)
        {
            if (_childNodes == null)
            {
                _childNodes = new List<INode>();
            }
            // Nothing checks for duplicates, so the same node can be added twice.
            _childNodes.Add(node);
            // UseDeafault falls back to the disposition chosen at construction.
            NodeParentDisposition disposition = parentDispositon == NodeParentDisposition.UseDeafault ? _childrenParentDisposition : parentDispositon;
            // With UseDeafault or Override the child's Parent is replaced by this node; any other
            // disposition leaves the existing parent.
            if (disposition == NodeParentDisposition.UseDeafault || disposition == NodeParentDisposition.Override)
            {
                node.Parent = this;
            }
        }

        object INode.Value
        {
            get
            {
                // An explicit value wins; otherwise the live child list is returned (null before
                // any append), so callers see later appends.
                if (_value != null)
                {
                    return _value;
                }
                return _childNodes;
            }
            set
            {
                _value = value;
            }
        }
        #endregion
    }


    public class NameContentNode : BaseNode
    {
        readonly string _name;
        /// <summary>
        /// Children are supplied here, and ChildNodesLoaded is set so LoadChildNodes never runs.
        /// </summary>
        public NameContentNode(string name, IEnumerable<INode> content, INode parent) : base()
        {
            _name = name;
            _parent = parent;
            _childNodes = content;
            // Only children without a parent are adopted, so a node that already has a parent
            // keeps it; a lazy content sequence is enumerated here and again on every query.
            foreach (INode node in content)
            {
                if (node.Parent == null)
                {
                    node.Parent = this;
                }
            }
            _state |= NodeState.ChildNodesLoaded;
        }


        public override string Name
        {
            get { return _name; }
        }
    }

    public class NameValueNode : BaseNode
    {
        readonly string _name;
        public NameValueNode(string name, object value, INode parent)
        {
            _parent = parent;
            _name = name;
            _value = value;
            // Setting ValueLoaded keeps LoadValue from replacing the supplied value, even when
            // that value is null.
            _state |= NodeState.ValueLoaded;
        }

        public override string Name
        {
            get { return _name; }
        }
    }
    #endregion

}
#endregion
