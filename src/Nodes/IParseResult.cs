/*
 * Declares a parse result that reports whether it is only partial.
 */
namespace Mirelio.Nodes
{
    public interface IParseResult
	{
		bool IsPartial { get; }
	}
}
