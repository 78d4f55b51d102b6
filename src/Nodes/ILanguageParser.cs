/*
 * Declares a catalogable parser that reads text from a reader and returns a result shaped by
 * LanguageParseFlags.
 */
namespace Mirelio.Nodes;

using Talnovia.ServiceModel;

public interface ILanguageParser : ICatalogable
{
	object? Parse(TextReader inputText, LanguageParseFlags flags);
}
