/*
 * Names a node type at a level; two instances are equal when both name and level match, and the
 * hash combines the same two fields so equal instances hash alike.
 */
using System;
using Talnovia.ServiceModel;

namespace Mirelio.Nodes
{
    public class NodeType
    {
        public string Name;
        public int Level;

        #region Object Overrides
        public override string ToString()
        {
            return string.Format("{0} - {1}", Name, Level);
        }

        public override bool Equals(object obj)
        {
            NodeType type = obj as NodeType;
            if (type == null)
            {
                return false;
            }
            return type.Name == this.Name && type.Level == this.Level;
        }

        public override int GetHashCode()
        {
            // A null Name adds nothing, so only Level is hashed.
            int hash = Level.GetHashCode();
            if (Name != null)
            {
                hash ^= Name.GetHashCode();
            }
            return hash;
        }
        #endregion
    }
}
