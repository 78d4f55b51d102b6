/*
 * Declares a resolver that finds one or many nodes by name relative to a context node. It lists
 * its resolver names and exposes a version number, with an event raised when that version changes.
 */
namespace Mirelio.Nodes;

public interface INodeResolver
{
	INode? ResolveSingleNode(string name, INode contextNode);
	IEnumerable<INode> ResolveNodes(string name, INode contextNode);
	IEnumerable<string> EnumResolverNames();
	int ResolverVersion { get; }
	event EventHandler ResolverVersionChanged;
}
