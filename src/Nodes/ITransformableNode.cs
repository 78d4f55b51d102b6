/*
 * Declares a node that checks for, and performs, conversion into nodes of a named target type.
 */
namespace Mirelio.Nodes;

using Talnovia.ServiceModel;

public interface ITransformableNode : INode, IService
{
	bool CanTransform(string targetType);
	IEnumerable<INode> Transform(string targetType);
}
