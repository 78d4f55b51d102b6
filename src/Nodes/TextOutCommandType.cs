/*
 * Enumerates kinds of text output commands: none, line, tab, and section start and end.
 */
namespace Mirelio.Nodes;

public enum TextOutCommandType
{
	None,
	Line,
	Tab,
	SectionStart,
	SectionEnd
}
