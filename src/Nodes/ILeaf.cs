/*
 * Declares self-referencing covariant tree contracts: a leaf knows its parent, and a tree also
 * lists its child elements.
 */
namespace Mirelio.Nodes;

public interface ILeaf<out T> where T : ILeaf<T>
{
	T Parent { get; }
}


public interface ITree<out T> : ILeaf<T> where T : ITree<T>
{
	IEnumerable<T> Elements { get; }
}
