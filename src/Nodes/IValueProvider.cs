/*
 * Declares an object that returns its value as a requested type.
 */
namespace Mirelio.Nodes;

public interface IValueProvider
{
	object Value(Type requiredType);
}
