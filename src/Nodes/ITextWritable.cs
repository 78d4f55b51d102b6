/*
 * Declares an object that writes its own text form into an indenting writer.
 */
namespace Mirelio.Nodes;

public interface ITextWritable
{
	void WriteTo(IIndentTextWriter writer);
}
