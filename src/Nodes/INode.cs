/*
 * Declares the core node service. A node is a named value with a settable parent, and its children
 * can be filtered by name and type names. Children are appended with an option that chooses how
 * the child's parent is set.
 */
namespace Mirelio.Nodes;

using Talnovia.ServiceModel;

public interface INode : IService
{
	string Name { get; }
	INode? Parent { get; set; }
	IEnumerable<INode?> ChildNodes(string? name, string?[]? types);
	IEnumerable<NodeType> Types();
	object? Value { get; set; }
	void AppendChild(INode node, NodeParentDisposition parentDisposition);
}
