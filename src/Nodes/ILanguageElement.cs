/*
 * Declares a language element that exposes a language name and a DeriveNode.
 */
namespace Mirelio.Nodes;

using ParserNet;

public interface ILanguageElement
{
	string LanguageName { get; }
	DeriveNode ParseNode { get; }
}
