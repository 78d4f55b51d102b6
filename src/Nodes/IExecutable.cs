/*
 * Declares an object that runs with a variable list of nullable arguments and may return a value.
 */
namespace Mirelio.Nodes;

public interface IExecutable
{
	object? Execute(params object?[] arguments);
}
