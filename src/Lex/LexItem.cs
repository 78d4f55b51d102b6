namespace Mirelio.Lex;

using System.Xml.Linq;

/// <summary>
/// A lexer item that matches text from a start index.
/// </summary>
public interface ILexItem
{
	string Name { get; }
	// Questo è comune a tutti i nodi
	int ItemId { get; set; }
	// Questo fa il vero lavoro di analisi
	int Match(string text, int startIndex, int length, ref int state);
	void Load(XElement element);
}

public enum ScanDirection
{
	Whole,
	Up,
	Down
}
