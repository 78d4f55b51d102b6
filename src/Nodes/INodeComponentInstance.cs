/*
 * Declares the pairing of a component with its container and environment, plus an availability
 * check.
 */
namespace Mirelio.Nodes;

public interface INodeComponentInstance
{
	ICompositeNode Container { get; }
	INodeComponent Component { get; }
	NodeComponentEnvironment Environment { get; }
	bool IsAvailable();
}
