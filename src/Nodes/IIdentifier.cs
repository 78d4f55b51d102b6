/*
 * Declares an object that supplies an identifier string through a method call.
 */
namespace Mirelio.Nodes;

public interface IIdentifier
{
	string Identifier();
}
