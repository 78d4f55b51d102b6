/*
 * Declares a node service that creates new node instances from a sequence of arguments.
 */
namespace Mirelio.Nodes;

using Talnovia.ServiceModel;

public interface IInstanciableNode : INode, IService
{
	INode CreateInstance(IEnumerable<object?> arguments);
}
