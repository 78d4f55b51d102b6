/*
 * Declares a prioritized component that runs against a composite node container in a given
 * environment and returns a bool.
 */
namespace Mirelio.Nodes;

public interface INodeComponent
{
	bool Execute(ICompositeNode container, NodeComponentEnvironment environment);
	int Priority { get; }
}
