/*
 * Declares an indenting text writer whose write methods return the writer so calls can be chained.
 */
namespace Mirelio.Nodes;

public interface IIndentTextWriter
{
	int IndentLevel { get; set; }
	void IndentAdd(int count, string chars);
	void IndentSub(int count);
	IIndentTextWriter WriteLine(string text);
	IIndentTextWriter Write(string text);
}
