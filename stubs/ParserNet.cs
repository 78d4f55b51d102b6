// Stand-in for the outside ParserNet: only the type this library names.
namespace ParserNet;

/// <summary>
/// A node of a parse tree; no member of it is used here.
/// </summary>
public class DeriveNode
{
}
