/*
 * Declares a service that pulls text, nodes, or typed single values or arrays out of an arbitrary
 * value, with combinable flags controlling text extraction.
 */
namespace Mirelio.Nodes;

using Talnovia.ServiceModel;

[Flags]
public enum ExtractTextFlags
{
	None						= 0,
	CollapseWhiteSpaces			= 0x1
}

public interface IValueExtractor : IService
{
	string? ExtractText(object? value, ExtractTextFlags flags);
	IEnumerable<INode> ExtractNodes(object value);
	INode? ExtractSingleNode(object? value);
	object? ExtractSingleValue(object? value, Type valueType);
	object[] ExtractValues(object? value, Type elementType);
}
