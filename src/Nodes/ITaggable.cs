/*
 * Declares an object that accepts tag nodes and enumerates the tags attached to it.
 */
namespace Mirelio.Nodes;

public interface ITaggable
{
	void AppendTag(INode tagNode);
	IEnumerable<INode> Tags();
}
